// Stand-in for Unity's MonoBehaviour, coroutines (Coroutine, WaitForSeconds, CustomYieldInstruction) and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnableSent;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        public static void print(object message) { Debug.Log(message); }

        // Runs the routine at once up to its first yield, as Unity does. An inactive object cannot start one.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        internal void StopAllCoroutines() { foreach (Coroutine co in coroutines.ToArray()) co.Stop(); }

        // Finds the method by name on the next timer check after the delay (private methods too).
        public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        float waitUntil;
        int stepFrame;
        CustomYieldInstruction waitCustom;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        // Called by the frame loop.
        internal bool Ready()
        {
            if (done || stepFrame == Time.frameCount) return false;
            if (waitCustom != null && waitCustom.keepWaiting) return false;
            return Time.time >= waitUntil;
        }

        internal void Step()
        {
            waitCustom = null; waitUntil = 0; stepFrame = Time.frameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                else if (y is CustomYieldInstruction cy) waitCustom = cy;
                else if (y is IEnumerator nested) { stack.Push(nested); continue; }
                // A yielded Coroutine only waits one frame here, while Unity resumes this routine
                // once that coroutine has finished.
                return;
            }
        }
    }
}
