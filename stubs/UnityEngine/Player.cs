// Stand-in for the Unity player (Unity engine, not available here; this class is not Unity API):
// the host's handle on the engine (scene list, frame loop, key presses, placeholders for unset
// fields) and the bookkeeping behind Object, GameObject and MonoBehaviour (messages by reflection,
// coroutines, destroying and copying objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Scene name -> builder (the host fills it).</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Set once Application.Quit has run (after OnApplicationQuit).</summary>
        public static bool quit { get; internal set; }

        /// <summary>Raised at the start of every frame.</summary>
        public static event Action onFrame;

        internal static readonly List<GameObject> objects = new List<GameObject>();     // creation order
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();    // creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static bool inFrame;
        internal static string scene = "";
        internal static string nextScene;

        /// <summary>Destroys the scene's objects now and builds the named scene.</summary>
        public static void Load(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the scene list");
                return;
            }
            foreach (GameObject g in objects.ToArray())
                if (g.transform.p is null && !g.prefab) Kill(g);
            scene = name;
            build();
        }

        /// <summary>
        /// One frame: onFrame; Start (once) then Update for each active and enabled behaviour; coroutine
        /// steps; LateUpdate; OnGUI; end-of-frame coroutines; due Destroys; a pending LoadScene; then the
        /// clock moves on 1/30 s times Time.timeScale.
        /// </summary>
        public static void Frame()
        {
            HashSet<KeyCode> t = down; down = pressed; pressed = t; pressed.Clear();
            inFrame = true;
            onFrame?.Invoke();

            foreach (Behaviour b in behaviours.ToArray())
                if (Running(b) && !b.started)
                {
                    b.started = true;
                    if (b is Animator a) a.Begin();
                    else Send(b, "Start");
                }
            // No FixedUpdate is sent here, unlike Unity, which calls it on a fixed timestep
            // alongside Update.
            Each("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.waitFor == null && !c.endOfFrame && Time.frame >= c.frame && Time.now >= c.at) c.Step();
            Each("LateUpdate");
            // OnGUI is sent once a frame here; Unity sends it at least twice a frame, for layout
            // and repaint.
            Each("OnGUI");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.endOfFrame) { c.endOfFrame = false; c.Step(); }
            foreach (KeyValuePair<Object, double> d in doomed.ToArray())
                if (d.Value <= Time.now) { doomed.Remove(d); Kill(d.Key); }

            inFrame = false;
            if (nextScene != null)
            {
                string n = nextScene;
                nextScene = null;
                Load(n);
            }
            Time.frame++;
            Time.now += Time.deltaTime;
            down.Clear();
        }

        static bool Running(Behaviour b) { return !b.destroyed && b.enabledValue && b.go.live; }

        static void Each(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.started && Running(b)) Send(b, message);
        }

        /// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
        public static void Press(KeyCode key) { pressed.Add(key); }

        /// <summary>An object outside the scene (no Awake, Start or Update) to be copied by Instantiate.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        /// <summary>For tests: destroys everything, clock and frame back to 0, quit false, no keys, no scene.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                if (g.transform.p is null) Kill(g);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            doomed.Clear();
            pressed.Clear();
            down.Clear();
            inFrame = false;
            scene = "";
            nextScene = null;
            quit = false;
            Time.frame = 0;
            Time.now = 0;
            Time.timeScale = 1f;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        // ---- placeholders ----

        /// <summary>
        /// Gives each public field of a UnityEngine.Object type that is null (not NonSerialized or
        /// HideInInspector, type not abstract) a blank placeholder named after the field: a child object
        /// (plain for GameObject and Transform fields, else holding a component of that type, itself filled
        /// before its Awake), or a blank asset.
        /// </summary>
        public static void Fill(Component c) { Fill(c, new List<Type>()); }

        static void Fill(Component c, List<Type> chain)
        {
            if (chain.Count > 4) return;   // placeholders inside placeholders: a few levels only
            chain.Add(c.GetType());
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0
                    || f.IsDefined(typeof(HideInInspector), true) || chain.Contains(type) || !(f.GetValue(c) is null)) continue;
                // Unity leaves an unassigned reference equal to null; here it holds a live
                // placeholder, so a null check on it fails.
                f.SetValue(c, Placeholder(c.gameObject, f.Name, type, chain));
            }
            chain.RemoveAt(chain.Count - 1);
        }

        static Object Placeholder(GameObject owner, string name, Type type, List<Type> chain)
        {
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                Object asset = Blank(type);
                asset.name = name;
                return asset;
            }
            var g = new GameObject(name);
            g.SetActive(false);
            g.transform.SetParent(owner.transform, false);
            Object made = g;
            if (type == typeof(Transform)) made = g.transform;
            else if (type != typeof(GameObject))
            {
                Component c = g.AddComponent(type);
                Fill(c, chain);
                made = c;
            }
            g.SetActive(true);
            return made;
        }

        /// <summary>A blank object of an asset type (no art here).</summary>
        internal static Object Blank(Type type)
        {
            if (type.IsAbstract) return null;
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return (Object)(ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type));
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>Calls the behaviour's method of that name (private too, the most derived one): with the argument if it takes one.</summary>
        internal static void Send(Behaviour b, string name, object arg = null, bool hasArg = false)
        {
            if (!(b is MonoBehaviour)) return;
            Type type = b.GetType();
            MethodInfo[] m;
            if (!methods.TryGetValue((type, name), out m))
            {
                m = new MethodInfo[2];   // [0] takes nothing, [1] takes one argument
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = mi.GetParameters().Length;
                        if (mi.Name == name && n < 2 && !mi.ContainsGenericParameters && m[n] == null) m[n] = mi;
                    }
                methods[(type, name)] = m;
            }
            MethodInfo call = m[0];
            object[] args = null;
            if (m[1] != null && (hasArg || call == null))
            {
                Type p = m[1].GetParameters()[0].ParameterType;
                if (!hasArg) { call = m[1]; args = new[] { p.IsValueType ? Activator.CreateInstance(p) : null }; }
                else if (arg == null ? !p.IsValueType : p.IsInstanceOfType(arg)) { call = m[1]; args = new[] { arg }; }
            }
            if (call == null) return;
            object result = null;
            // An exception thrown by a message reaches the caller and ends the frame here; Unity
            // logs it and goes on with the next behaviour.
            try { result = call.Invoke(b, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            if (result is IEnumerator routine) ((MonoBehaviour)b).StartCoroutine(routine);
        }

        internal static void SendToObject(GameObject g, string name, object arg, bool hasArg)
        {
            if (!g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Send(b, name, arg, hasArg);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == owner) { c.done = true; coroutines.Remove(c); }
        }

        // ---- destroying ----

        internal static void DestroyLater(Object obj, float t)
        {
            if (!(obj is null)) doomed.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        /// <summary>Destroys now: OnDisable and OnDestroy to the behaviours, children too.</summary>
        internal static void Kill(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (g.dying) return;
                g.dying = true;
                foreach (Component c in g.components.ToArray())
                    if (!(c is Transform)) KillComponent(c);
                foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
                if (!(g.transform.p is null)) g.transform.p.children.Remove(g.transform);
                g.transform.p = null;
                g.live = false;
                g.destroyed = true;
                g.transform.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                // A Transform is skipped without a word here; Unity logs an error when asked to
                // destroy one.
                if (!(c is Transform)) KillComponent(c);
            }
            else obj.destroyed = true;
        }

        static void KillComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (c.go.live) b.Deactivate();
                else StopCoroutines(b);
                if (b.awake) Send(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.go.components.Remove(c);
            c.destroyed = true;
        }

        // ---- Instantiate ----

        /// <summary>
        /// Copies an object tree with its components (fields that Unity serializes: public or
        /// [SerializeField], references into the tree remapped to the copies), fills each component,
        /// then runs Awake and OnEnable as AddComponent does. An asset is copied field by field.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source is null)
            {
                Object twin = original.Twin();
                twin.name = original.name + "(Clone)";
                return twin;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, from.GetType(), map, 0);
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Value is Component made && !(made is Transform)) Fill(made);
            root.prefab = false;
            if (parent is null) root.Refresh();
            else root.transform.SetParent(parent, false);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name, true);
            g.activeSelfValue = source.activeSelfValue;
            g.layer = source.layer;
            g.tag = source.tag;
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var k = (Component)Activator.CreateInstance(c.GetType(), true);
                k.go = g;
                g.components.Add(k);
                if (k is Behaviour b)
                {
                    b.enabledValue = ((Behaviour)c).enabledValue;
                    behaviours.Add(b);
                }
                map[c] = k;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject copy = CopyTree(child.gameObject, map);
                copy.transform.SetParent(g.transform, false);
                copy.prefab = false;
            }
            return g;
        }

        // The fields Unity serializes, declared below Component/Behaviour/MonoBehaviour or object.
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && Serialized(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static bool Serialized(Type t)
        {
            // Any value type counts here; Unity serializes only primitives, enums, its own structs
            // and [Serializable] structs.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null plain-class field stays null in the copy; Unity's copy would hold a new
            // default instance.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map, depth));
                return copy;
            }
            if (depth > 7) return null;
            // The copy keeps the value's own class; Unity, without SerializeReference, rebuilds it
            // as the field's declared type.
            Type type = v.GetType();
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            object made = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, made, type, map, depth + 1);
            return made;
        }
    }
}
