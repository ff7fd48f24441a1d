// Stand-in for UnityEngine's GameObject (Unity engine, not available here): a named node of the
// object tree with its components and active flag. A behaviour gets Awake and OnEnable when its
// object is (or becomes) active in the loaded scene; objects made by Player.Prefab are outside it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool live;     // active in the loaded scene: its behaviours have had Awake/OnEnable
        internal bool prefab;   // (on a root) outside the scene
        internal bool dying;
        readonly Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            this.prefab = prefab;
            _transform = new Transform();
            _transform.go = this;
            components.Add(_transform);
            Player.objects.Add(this);
            Refresh();
        }

        public Transform transform { get { return _transform; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfValue && (_transform.p is null || _transform.p.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Refresh();
        }

        internal GameObject root
        {
            get
            {
                Transform t = _transform;
                while (!(t.p is null)) t = t.p;
                return t.gameObject;
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable where this object (and so its children) came into or left the live scene.</summary>
        internal void Refresh()
        {
            bool now = !dying && !destroyed && activeInHierarchy && !root.prefab;
            if (now == live) return;
            live = now;
            foreach (Component c in components.ToArray())
            {
                if (live != now) return;   // a message changed it again; that Refresh did the rest
                if (c is Behaviour b && !b.destroyed)
                {
                    if (now) b.Activate();
                    else b.Deactivate();
                }
            }
            foreach (Transform child in _transform.children.ToArray()) child.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (c is Behaviour b)
            {
                Player.behaviours.Add(b);
                if (live) b.Activate();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components) if (c is T t) found.Add(t);
            foreach (Transform child in _transform.children) child.gameObject.Collect(found, includeInactive);
        }

        /// <summary>Calls the method of that name on each behaviour of this object (if active), private ones too.</summary>
        public void SendMessage(string methodName) { Player.SendToObject(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Player.SendToObject(this, methodName, value, true); }

        /// <summary>
        /// The first active object of that name in the loaded scene; a name with '/' is a path
        /// ("parent/child", a leading '/' for a root object), as in Unity.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject g in Player.objects)
                if (g.live && g.OnPath(path)) return g;
            return null;
        }

        bool OnPath(string[] path)
        {
            Transform t = _transform;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (i == 0 && path[0] == "") return t is null;
                if (t is null || t.name != path[i]) return false;
                t = t.p;
            }
            return true;
        }
    }
}
