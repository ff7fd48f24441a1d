// Stand-in for UnityEngine's Object (Unity engine, not available here): the base of every engine
// object, with Unity's null rules (a destroyed object equals null and is false as a bool), Destroy,
// Instantiate and the scene searches. The bookkeeping behind them is in Player.
using System;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : _name; }
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Same(a, b); }
        public static bool operator !=(Object a, Object b) { return !Same(a, b); }
        public override bool Equals(object other) { return (other is null || other is Object) && Same(this, other as Object); }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool Same(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }

        internal Object Twin() { return (Object)MemberwiseClone(); }

        /// <summary>Destroyed at the end of the frame, or t seconds of game time later.</summary>
        public static void Destroy(Object obj, float t = 0f) { Player.DestroyLater(obj, t); }
        public static void DestroyImmediate(Object obj) { Player.Kill(obj); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Player.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Player.Clone(original, parent); }

        /// <summary>The first such component on an active object of the loaded scene.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new System.Collections.Generic.List<T>();
            foreach (GameObject g in Player.objects.ToArray())
                if (g.live)
                    foreach (Component c in g.components)
                        if (c is T t) found.Add(t);
            return found.ToArray();
        }
    }

    public enum HideFlags
    {
        HideAndDontSave = 61
    }
}
