// Stand-in for Unity's coroutine scheduler and yield instructions (engine not available here): a
// coroutine runs to its first yield at once, then resumes in the frame phase its yield asks for.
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
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    internal static class Coroutines
    {
        internal enum Phase { FixedUpdate, Update, EndOfFrame }
        static readonly List<Coroutine> all = new List<Coroutine>();

        internal static void Clear() => all.Clear();

        internal static void Start(Coroutine co)
        {
            all.Add(co);
            Step(co);
        }

        static Phase PhaseOf(object w) =>
            w is WaitForFixedUpdate ? Phase.FixedUpdate : w is WaitForEndOfFrame ? Phase.EndOfFrame : Phase.Update;

        internal static void Resume(Phase phase)
        {
            foreach (var co in all.ToArray())
            {
                if (co.done) { all.Remove(co); continue; }
                if (co.owner.destroyed) { co.Stop(); all.Remove(co); continue; }
                if (PhaseOf(co.waiting) != phase || !Ready(co)) continue;
                Step(co);
                if (co.done) all.Remove(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waiting;
            switch (w)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Engine.Report(e);
                    co.Stop();
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waiting = y;
                if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                return;
            }
        }
    }
}
