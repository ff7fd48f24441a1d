// Stand-in for UnityEngine's Animator (Unity engine, not available here): no clips play. The scene
// may give it clip events instead: SetInteger sends each of stateEvents (with the new value) and
// Play, or the first frame that the Animator is active, sends each of playEvents (no argument) as
// messages to the object's behaviours.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string[] stateEvents;
        public string[] playEvents;

        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
            if (stateEvents != null)
                foreach (string e in stateEvents) go.SendMessage(e, value);
        }

        public int GetInteger(string name)
        {
            int v;
            return ints.TryGetValue(name, out v) ? v : 0;
        }

        public void Play(string stateName) { Begin(); }

        internal void Begin()
        {
            if (playEvents != null)
                foreach (string e in playEvents) go.SendMessage(e);
        }
    }
}
