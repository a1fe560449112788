// Stand-in for Unity's coroutines and yield instructions, resumed by the headless player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal readonly string methodName;
        internal bool done;
        internal bool atEndOfFrame;
        float waitUntil = -1f;
        Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            root = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal void Resume()
        {
            if (done) return;
            if (waitingFor != null && !waitingFor.done) return;
            if (waitUntil >= 0f && Time.time < waitUntil) return;
            Step();
        }

        // Runs the routine up to its next yield, as Unity does when it starts or resumes one.
        internal void Step()
        {
            waitingFor = null;
            waitUntil = -1f;
            atEndOfFrame = false;
            while (!done)
            {
                if (owner.destroyed) { Stop(); return; }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                if (top is CustomYieldInstruction) return;
                object y = top.Current;
                if (y is WaitForSeconds w) { waitUntil = Time.time + w.seconds; return; }
                if (y is WaitForEndOfFrame) { atEndOfFrame = true; return; }
                if (y is Coroutine c) { waitingFor = c; return; }
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                // WaitForFixedUpdate, null and any other value end the step, and the routine then
                // waits only for the next Resume. Unity instead resumes a routine that yields
                // WaitForFixedUpdate after the next physics step.
                return;
            }
        }
    }
}
