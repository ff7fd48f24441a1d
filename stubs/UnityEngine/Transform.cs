// Stand-in for UnityEngine's Transform (Unity engine, not available here): the object tree (parent,
// children, Find) and plain local position, rotation and scale. The world position is the parent's
// position plus the local one; rotation and scale are kept, not composed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localEulerAngles;

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get { return _localEulerAngles; }
            set { _localEulerAngles = value; localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 position
        {
            get { return p is null ? localPosition : p.position + localPosition; }
            set { localPosition = p is null ? value : value - p.position; }
        }

        public Transform parent { get { return p; } }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (!(p is null)) p.children.Remove(this);
            p = parent;
            if (!(parent is null)) parent.children.Add(this);
            if (worldPositionStays) position = world;
            gameObject.Refresh();
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>The child of that name, or the descendant at a path like "a/b".</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) child.SetParent(null, true);
        }
    }
}
