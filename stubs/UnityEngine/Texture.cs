// Stand-in for UnityEngine's Texture and Texture2D (Unity engine, not available here): art is
// missing, so a texture is a blank placeholder that only keeps its size (0 x 0 unless set).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
    }
}
