// Stand-in for UnityEngine's ParticleSystem (Unity engine, not available here): a plain component
// that keeps its play state and settings and simulates nothing: Emit makes no particle, and
// GetParticles answers the particles last given to SetParticles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 rotation3D { get; set; }
            public float startSize { get; set; }
            public float startLifetime { get; set; }
            public Color32 startColor { get; set; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float lifetime { get; }
            public float startLifetime { get; }
        }

        private bool _playing;
        private Particle[] _particles = new Particle[0];

        public int maxParticles { get; } = 1000;
        public Color startColor { get; set; } = Color.white;

        public bool isPlaying { get { return _playing; } }
        public bool isStopped { get { return !_playing; } }

        public void Play() { _playing = true; }
        public void Play(bool withChildren) { _playing = true; }
        public void Stop() { _playing = false; }
        public void Stop(bool withChildren) { _playing = false; }

        // No particle outlives its frame here, so the system is alive only while it plays.
        public bool IsAlive() { return _playing; }

        public void Emit(int count) { }
        public void Emit(EmitParams emitParams, int count) { }

        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, _particles.Length);
            System.Array.Copy(_particles, particles, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _particles = new Particle[size];
            System.Array.Copy(particles, _particles, size);
        }
    }
}
