// Stand-in for UnityEngine's Material and Shader (Unity engine, not available here): plain objects
// that keep the shader, ints, textures and texture scales set on them and draw nothing.
using System.Collections.Generic;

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
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> _textureScales = new Dictionary<string, Vector2>();

        // A blank material (missing art, or a renderer's default).
        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        public void SetInt(string name, int value) { _ints[name] = value; }
        public int GetInt(string name) { int v; return _ints.TryGetValue(name, out v) ? v : 0; }

        public void SetTexture(string name, Texture value) { _textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return _textures.TryGetValue(name, out t) ? t : null; }

        public void SetTextureScale(string name, Vector2 value) { _textureScales[name] = value; }
        public Vector2 GetTextureScale(string name) { Vector2 s; return _textureScales.TryGetValue(name, out s) ? s : Vector2.one; }

        // Nothing is drawn here; the pass is always ready.
        public bool SetPass(int pass) { return true; }
    }
}
