// Stand-in for Unity's coroutines and yield instructions, with the scheduler the frame loop drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool atEndOfFrame;
        internal object awaited;

        internal Coroutine()
        {
        }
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

    public class AsyncOperation : YieldInstruction
    {
        private bool allowActivation = true;
        internal Action activate;

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation
        {
            get { return allowActivation; }
            set
            {
                allowActivation = value;
                if (value && progress >= 0.9f && !isDone && activate != null)
                {
                    Engine.Defer(activate);
                }
            }
        }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }

    /// <summary>Runs the coroutines of the engine stand-in.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutine.stack.Push(routine);
            running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine coroutine in running.Where(c => c.owner == (object)owner && match(c)).ToArray())
            {
                Finish(coroutine);
            }
        }

        /// <summary>Resumes the coroutines waiting for this point of the frame.</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine coroutine in running.ToArray())
            {
                if (!coroutine.done && coroutine.atEndOfFrame == endOfFrame && IsReady(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine)
        {
            if (coroutine.atEndOfFrame)
            {
                return true;
            }
            if (Time.frameCount < coroutine.resumeFrame || Time.time < coroutine.resumeTime)
            {
                return false;
            }
            switch (coroutine.awaited)
            {
                case Coroutine other:
                    return other.done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.atEndOfFrame = false;
            coroutine.awaited = null;
            coroutine.resumeTime = 0f;
            coroutine.resumeFrame = Time.frameCount + 1;
            while (!coroutine.done)
            {
                if (coroutine.stack.Count == 0)
                {
                    Finish(coroutine);
                    return;
                }
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.done)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        coroutine.resumeTime = Time.time + wait.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        coroutine.atEndOfFrame = true;
                        return;
                    case Coroutine other:
                        coroutine.awaited = other;
                        return;
                    case AsyncOperation operation:
                        coroutine.awaited = operation;
                        return;
                    case IEnumerator nested:
                        coroutine.stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.done = true;
            coroutine.stack.Clear();
            running.Remove(coroutine);
        }
    }
}
