/*
 * Prepares a GameObject to draw one layer from a mesh built at runtime. Init finds or adds the
 * mesh filter and renderer, then gives the filter a new empty mesh and keeps it in `mesh`, marked
 * for frequent rewrites. Free destroys that mesh and the renderer's material, and it relies on the
 * components that Init cached.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class GameLayer : MonoBehaviour
    {
        public int layer = 0;
        public Mesh mesh;
        protected MeshFilter _meshFilter;
        protected MeshRenderer _meshRenderer;

        public virtual void Init()
        {
            _meshFilter = gameObject.GetComponent<MeshFilter>();
            if (!_meshFilter)
            {
                _meshFilter = gameObject.AddComponent<MeshFilter>();
            }
            _meshRenderer = gameObject.GetComponent<MeshRenderer>();
            if (!_meshRenderer)
            {
                _meshRenderer = gameObject.AddComponent<MeshRenderer>();
            }
            // Reading sharedMesh right after assigning a new mesh hands `mesh` that same new
            // instance, so later edits to `mesh` change what the filter draws.
            _meshFilter.mesh = new Mesh();
            mesh = _meshFilter.sharedMesh;
            mesh.name = "LayerMesh";
            mesh.MarkDynamic();
        }
        public virtual void Free()
        {
            NGUITools.Destroy(_meshRenderer.material);
            NGUITools.Destroy(_meshFilter.mesh);
        }
    }
}
