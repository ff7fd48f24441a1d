using System;
using UnityEngine;

namespace MiroLor
{
    /// <summary>
    /// Helpers over the object tree, enums and audio.
    /// </summary>
    public static class ShadowTools
    {
        public static void PlayAudioClip(AudioClip clip, float volume, float pan)
        {
            if (clip) AudioSource.PlayClipAtPoint(clip, new Vector3(pan, 0, 0), volume);
        }

        public static E ToEnum<E>(string value, E def) where E : struct
        {
            E result;
            return Enum.TryParse(value, true, out result) ? result : def;
        }

        public static void DestroyAllChildren(this GameObject go)
        {
            if (!go) return;
            for (int i = go.transform.childCount - 1; i >= 0; i--)
                UnityEngine.Object.Destroy(go.transform.GetChild(i).gameObject);
            go.transform.DetachChildren();
        }

        /// <summary>The first object of that name below go, at any depth.</summary>
        public static GameObject GetChildByName(GameObject go, string name)
        {
            if (!go) return null;
            foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
                if (child.gameObject != go && child.name == name) return child.gameObject;
            return null;
        }

        /// <summary>The object at the dotted path of child names below go, e.g. "Root.Child".</summary>
        public static GameObject GetChildByPath(GameObject go, string path)
        {
            Transform t = go ? go.transform : null;
            foreach (string name in path.Split('.'))
                t = t ? t.Find(name) : null;
            return t ? t.gameObject : null;
        }

        /// <summary>The limit when the value is less than it, else the value.</summary>
        public static float GetLimitedValueIfLess(float value, float limit) { return value < limit ? limit : value; }
        /// <summary>The limit when the value is greater than it, else the value.</summary>
        public static float GetLimitedValueIfGreater(float value, float limit) { return value > limit ? limit : value; }
    }
}
