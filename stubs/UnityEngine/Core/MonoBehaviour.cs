// Stand-in for UnityEngine.MonoBehaviour: the player loop calls its messages by name; Invoke and coroutines run on the engine's clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();


        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return StartCoroutine((IEnumerator)Engine.Call(this, methodName, value));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines) if (c.Root == routine) c.done = true; }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines) if (c.MethodName == methodName) c.done = true; }

        public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A running coroutine: a stack of enumerators and the instruction the top one waits on.
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeAt;
        internal bool done;
        internal IEnumerator Root { get; }
        internal string MethodName { get; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Root = routine;
            MethodName = routine?.GetType().Name;
            if (MethodName != null && MethodName.StartsWith("<")) MethodName = MethodName.Substring(1, MethodName.IndexOf('>') - 1);
            if (routine == null) done = true; else stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                switch (waitingOn)
                {
                    case null: return true;
                    case WaitForSeconds _: return Time.time >= resumeAt;
                    case Coroutine c: return c.done;
                    case AsyncOperation a: return a.isDone;
                    default: return true;
                }
            }
        }

        // Runs the coroutine to its next yield.
        internal void Step()
        {
            waitingOn = null;
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingOn = y;
                if (y is WaitForSeconds s) resumeAt = Time.time + s.seconds;
                return;
            }
            done = true;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is a fixed 0.9 until isDone and then 1, where Unity reports the load's progress
        /// rising toward 0.9.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}
