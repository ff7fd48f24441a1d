// Stand-in for UnityEngine's Mesh (Unity engine, not available here): keeps the vertex data set on
// it; nothing is uploaded or drawn.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Mesh()
        {
            Clear();
        }

        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }
        public Color32[] colors32 { get; set; }
        public int[] triangles { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            uv2 = new Vector2[0];
            colors32 = new Color32[0];
            triangles = new int[0];
        }

        // Nothing is uploaded, so there is no buffer to optimise.
        public void MarkDynamic()
        {
        }

        // Bounds are not kept; nothing here needs them.
        public void RecalculateBounds()
        {
        }
    }
}
