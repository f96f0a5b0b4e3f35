// Stand-in for Unity's coroutine scheduler and yield instructions (WaitForSeconds, WaitUntil, AsyncOperation...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0)
                {
                    until = Time.realtimeSinceStartupAsDouble + waitTime;
                }
                if (Time.realtimeSinceStartupAsDouble < until - 1e-6)
                {
                    return true;
                }
                until = -1;
                return false;
            }
        }
    }

    // Done once isDone is true; subclasses override isDone or call Complete().
    public class AsyncOperation : YieldInstruction
    {
        bool done;
        Action<AsyncOperation> completedHandlers;

        public virtual bool isDone => done;
        /// <summary>
        /// Progress is only 0 or 1 in this stub, while Unity reports in-between values while an
        /// operation such as a scene load runs.
        /// </summary>
        public virtual float progress => isDone ? 1f : 0f;
        /// <summary>
        /// This value is stored here, but this stub's scene loading ignores it and completes the
        /// operation anyway. In Unity, setting it to false holds a scene load at progress 0.9 until
        /// it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    completedHandlers += value;
                }
            }
            remove { completedHandlers -= value; }
        }

        protected void Complete()
        {
            done = true;
            Action<AsyncOperation> handlers = completedHandlers;
            completedHandlers = null;
            handlers?.Invoke(this);
        }

        internal void CompleteInternal() => Complete();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            Frame,
            Seconds,
            EndOfFrame,
            Child,
            Async,
            Custom,
        }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int resumeFrame;
        internal double resumeTime;
        internal Coroutine child;
        internal bool ownsChild;
        internal AsyncOperation operation;
        internal CustomYieldInstruction custom;

        internal void Stop()
        {
            done = true;
            if (ownsChild && child != null)
            {
                child.Stop();
            }
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> active = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            active.Add(co);
            Advance(co);
            return co;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            co.child = null;
            co.ownsChild = false;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.done)
            {
                return;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            object yielded = co.routine.Current;
            co.resumeFrame = Time.frameCount + 1;
            co.wait = Coroutine.Wait.Frame;
            // WaitForFixedUpdate, null and any other value not matched below keep the default
            // one-frame wait and resume in the next Update pass. Unity resumes WaitForFixedUpdate
            // after the next FixedUpdate step instead.
            switch (yielded)
            {
                case WaitForSeconds w:
                    co.wait = Coroutine.Wait.Seconds;
                    co.resumeTime = Time.timeAsDouble + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.wait = Coroutine.Wait.EndOfFrame;
                    co.resumeFrame = Engine.inFrame ? Time.frameCount : Time.frameCount + 1;
                    break;
                case Coroutine c:
                    co.wait = Coroutine.Wait.Child;
                    co.child = c;
                    break;
                case AsyncOperation op:
                    co.wait = Coroutine.Wait.Async;
                    co.operation = op;
                    break;
                case CustomYieldInstruction cy:
                    co.wait = Coroutine.Wait.Custom;
                    co.custom = cy;
                    break;
                case IEnumerator nested:
                    co.wait = Coroutine.Wait.Child;
                    co.child = Start(co.owner, nested);
                    co.ownsChild = true;
                    break;
            }
        }

        // Resumes every coroutine whose wait is over: the frame pass (endOfFrame false) or the end-of-frame pass.
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in active.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.isDestroyed)
                {
                    co.done = true;
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
            // A coroutine waiting on one that just finished continues in the same pass, like Unity.
            bool progressed = !endOfFrame;
            while (progressed)
            {
                progressed = false;
                foreach (Coroutine co in active.ToArray())
                {
                    if (!co.done && co.wait == Coroutine.Wait.Child && co.child != null && co.child.done && Time.frameCount >= co.resumeFrame)
                    {
                        Advance(co);
                        progressed = true;
                    }
                }
            }
            active.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait == Coroutine.Wait.EndOfFrame)
            {
                return endOfFrame && Time.frameCount >= co.resumeFrame;
            }
            if (endOfFrame || Time.frameCount < co.resumeFrame)
            {
                return false;
            }
            switch (co.wait)
            {
                case Coroutine.Wait.Seconds:
                    return Time.timeAsDouble >= co.resumeTime - 1e-6;
                case Coroutine.Wait.Child:
                    return co.child == null || co.child.done;
                case Coroutine.Wait.Async:
                    return co.operation.isDone;
                case Coroutine.Wait.Custom:
                    try
                    {
                        return !co.custom.keepWaiting;
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        co.done = true;
                        return false;
                    }
                default:
                    return true;
            }
        }

        internal static void Clear()
        {
            active.Clear();
        }
    }
}
