// Stand-in for UnityEngine's coroutine types (Unity engine, not available here): a Coroutine steps
// its IEnumerator in the frame loop (see Player.Frame). yield null waits for the next frame,
// WaitForSeconds for that much game time, WaitForEndOfFrame for this frame's end, and a nested
// IEnumerator or Coroutine until it has ended.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;          // runs again no earlier than this frame
        internal double at;          // ... and no earlier than this game time
        internal bool endOfFrame;
        internal Coroutine waitFor;

        internal Coroutine() { }

        internal void Step()
        {
            while (!done)
            {
                bool more;
                try { more = routine.MoveNext(); }
                catch { Finish(); throw; }
                if (!more) { Finish(); return; }

                object y = routine.Current;
                frame = Time.frame + (Player.inFrame ? 1 : 0);
                at = 0;
                if (y is WaitForSeconds w) at = Time.now + w.seconds;
                else if (y is WaitForEndOfFrame) endOfFrame = true;
                else if (y is IEnumerator nested) waitFor = Player.StartCoroutine(owner, nested);
                else if (y is Coroutine other) waitFor = other;
                if (waitFor == null || !waitFor.done) return;
                waitFor = null;   // it has already ended: go on at once
            }
        }

        void Finish()
        {
            done = true;
            Player.coroutines.Remove(this);
            foreach (Coroutine c in Player.coroutines.ToArray())
                if (c.waitFor == this) { c.waitFor = null; c.Step(); }
        }
    }
}
