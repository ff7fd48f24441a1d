// Stand-in for UnityEngine's renderers and MeshFilter (Unity engine, not available here): plain
// components that keep their mesh and sorting order and draw nothing. Materials are missing art, so
// a renderer answers a blank one.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _sharedMaterial;

        public Material sharedMaterial
        {
            get
            {
                if (_sharedMaterial == null) _sharedMaterial = new Material();
                return _sharedMaterial;
            }
        }

        // Unity copies the shared material into the renderer's own on first use; here the one
        // material serves both.
        public Material material
        {
            get { return sharedMaterial; }
        }

        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        // As Unity: mesh and sharedMesh are the same mesh here (no per-filter copy).
        public Mesh mesh { get; set; }

        public Mesh sharedMesh
        {
            get { return mesh; }
        }
    }
}
