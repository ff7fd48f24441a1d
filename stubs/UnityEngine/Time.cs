// Stand-in for UnityEngine's Time (Unity engine, not available here): a fixed step of 1/30 s times
// timeScale per frame, so runs repeat exactly. Player.Frame moves the clock on.
namespace UnityEngine
{
    public static class Time
    {
        internal static int frame;
        internal static double now;

        public static float deltaTime { get { return 1f / 30f * timeScale; } }
        public static float time { get { return (float)now; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return frame; } }
    }
}
