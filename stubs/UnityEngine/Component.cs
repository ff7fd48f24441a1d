// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity engine, not available
// here): a component belongs to one GameObject; a behaviour can be enabled; a MonoBehaviour gets
// Unity's messages (Awake, OnEnable, Start, Update, ...) by name and runs coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awake;     // Awake has run
        internal bool started;   // Start has run (for an Animator: its first frame)

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (awake && go.live) Player.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return go.activeInHierarchy && enabledValue; } }

        internal void Activate()
        {
            if (!awake)
            {
                awake = true;
                Player.Send(this, "Awake");
            }
            if (enabledValue && go.live && !destroyed) Player.Send(this, "OnEnable");
        }

        internal void Deactivate()
        {
            if (awake && enabledValue) Player.Send(this, "OnDisable");
            Player.StopCoroutines(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
    }
}
