// Stand-in for the Unity engine: MonoBehaviour and coroutines. A coroutine runs at once to its
// first yield; null or 0 waits a frame, WaitForSeconds a time, WaitForEndOfFrame to the frame's
// end, an AsyncOperation or another coroutine until it is done.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }
        /// <summary>
        /// Starts even when the object is inactive; Unity refuses to start a coroutine on an
        /// inactive object and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this };
            c.stack.Push(routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private object waiting;
        private int resumeFrame;
        private float resumeTime;

        internal bool Ready(bool endOfFrame)
        {
            if (waiting is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (waiting is AsyncOperation op) return op.isDone;
            if (waiting is Coroutine other) return other.done;
            if (waiting is WaitForSeconds) return Time.time >= resumeTime;
            return Time.frameCount >= resumeFrame;
        }

        internal void Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                waiting = top.Current;
                if (waiting is IEnumerator nested) { stack.Push(nested); continue; }
                resumeFrame = Time.frameCount + 1;
                if (waiting is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                return;
            }
            done = true;
            EngineHost.coroutines.Remove(this);
        }
    }
}
