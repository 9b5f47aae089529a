// Stand-in for Unity's engine (part 5: coroutines and the yield instructions).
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

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 to 1 when the load completes, without the intermediate values
        /// Unity reports.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal object wait;
        internal long waitFrame;
        internal double waitUntil;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    /// The coroutine scheduler: run to the first yield at start, then resumed by Engine.Frame.
    static class Coroutines
    {
        internal static List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!Alive(owner))
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        static bool Alive(MonoBehaviour b)
        {
            return !b.destroyed && b.go != null && !b.go.destroyed && !b.go.isAsset && b.go.activeInHierarchy;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in running.ToArray())
                if (c.owner == (object)owner && !c.finished && match(c)) c.finished = true;
        }

        internal static void StopOwner(MonoBehaviour owner) { Stop(owner, c => true); }

        /// Runs the coroutine until it yields something to wait for, or ends.
        static void Step(Coroutine co)
        {
            while (!co.finished)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    Engine.LogException(ex);
                    co.finished = true;
                    return;
                }
                if (co.finished) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Complete(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.wait = y;
                co.waitFrame = Engine.inFrame ? Engine.frameCount : Engine.frameCount - 1;
                // The deadline is in Engine.time, which steps by a fixed FrameTime per frame. A
                // wait therefore ends on a whole frame of simulated time rather than being
                // measured on a real clock as in Unity.
                if (y is WaitForSeconds) co.waitUntil = Engine.time + ((WaitForSeconds)y).seconds;
                Coroutine other = y as Coroutine;
                if (other != null && !other.finished) other.waiters.Add(co);
                return;
            }
        }

        static void Complete(Coroutine co)
        {
            co.finished = true;
            foreach (Coroutine w in co.waiters.ToArray())
                if (!w.finished && w.wait == co && Alive(w.owner)) { w.wait = null; Step(w); }
        }

        static bool Ready(Coroutine co)
        {
            if (Engine.frameCount <= co.waitFrame) return false;
            object w = co.wait;
            if (w is WaitForEndOfFrame) return false;
            if (w is WaitForSeconds) return Engine.time + 1e-6 >= co.waitUntil;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).finished;
            return true;
        }

        /// The frame's coroutine pass (after Update).
        internal static void Resume()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.finished) continue;
                if (!Alive(co.owner)) { co.finished = true; continue; }
                if (Ready(co)) Step(co);
            }
            running.RemoveAll(c => c.finished);
        }

        /// The end-of-frame pass: resumes what waited for WaitForEndOfFrame before it began.
        internal static void EndOfFrame()
        {
            foreach (Coroutine co in running.FindAll(c => c.wait is WaitForEndOfFrame))
            {
                if (co.finished) continue;
                if (!Alive(co.owner)) { co.finished = true; continue; }
                Step(co);
            }
            running.RemoveAll(c => c.finished);
        }
    }
}
