// Stand-in for UnityEngine's Material and Shader (Unity engine, not available here): plain objects
// that draw nothing.

namespace UnityEngine
{
    public class Shader : Object
    {
        // Every shader name is known here: Find answers a blank shader of that name.
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    public class Material : Object
    {
        // A blank material (missing art, or a renderer's default).
        public Material()
        {
        }

        public Material(Shader shader)
        {
        }

        public void SetInt(string name, int value) { }
        public void SetTexture(string name, Texture value) { }
        public void SetTextureScale(string name, Vector2 value) { }

        // Nothing is drawn here; the pass is always ready.
        public bool SetPass(int pass) { return true; }
    }
}
