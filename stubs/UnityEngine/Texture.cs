// Stand-in for UnityEngine's Texture, Texture2D and RenderTexture (Unity engine, not available
// here): art is missing, so a texture is a blank placeholder that only keeps its size (0 x 0 unless
// set); nothing is drawn into a render texture and ReadPixels copies no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        // A blank placeholder (missing art).
        internal Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        /// <summary>The target that GL draws into and ReadPixels reads (null: the screen).</summary>
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height)
        {
            RenderTexture texture = new RenderTexture();
            texture.width = width;
            texture.height = height;
            return texture;
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }
}
