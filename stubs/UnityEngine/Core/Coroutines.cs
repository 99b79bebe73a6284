// Stand-in for the Unity engine (coroutines, yield instructions, Invoke): written from the project's callers.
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
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    // A load finishes at once in the stand-in.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone
        {
            // A coroutine that yields a load therefore resumes on the next frame, as after yield
            // return null, whereas Unity waits until the load ends.
            get { return true; }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Custom,
            Async,
            Child
        }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_Frame;
        internal float m_Until;
        internal CustomYieldInstruction m_Custom;
        internal AsyncOperation m_Async;
        internal Coroutine m_Child;
        internal List<Coroutine> m_Waiters;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || owner.m_GameObject == null)
                return null;
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            return StartNested(owner, routine, methodName);
        }

        static Coroutine StartNested(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_All.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.m_Done)
                return;
            object current;
            try
            {
                if (!c.m_Routine.MoveNext())
                {
                    Finish(c);
                    return;
                }
                current = c.m_Routine.Current;
            }
            catch (Exception e)
            {
                Debug.LogException(e, c.m_Owner);
                Finish(c);
                return;
            }
            if (c.m_Done)
                return;
            c.m_Frame = Time.frameCount;
            c.m_Custom = null;
            c.m_Async = null;
            c.m_Child = null;
            if (current == null)
                c.m_Wait = Coroutine.Wait.NextFrame;
            else if (current is WaitForSeconds ws)
            {
                c.m_Wait = Coroutine.Wait.Seconds;
                c.m_Until = Time.time + ws.m_Seconds;
            }
            else if (current is WaitForEndOfFrame)
                c.m_Wait = Coroutine.Wait.EndOfFrame;
            else if (current is CustomYieldInstruction custom)
            {
                c.m_Wait = Coroutine.Wait.Custom;
                c.m_Custom = custom;
                try
                {
                    // The engine asks at once (this starts WaitForSecondsRealtime's clock); resuming waits a frame.
                    bool unused = custom.keepWaiting;
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                }
            }
            else if (current is AsyncOperation op)
            {
                c.m_Wait = Coroutine.Wait.Async;
                c.m_Async = op;
            }
            else if (current is Coroutine child)
                WaitFor(c, child);
            else if (current is IEnumerator nested)
                WaitFor(c, StartNested(c.m_Owner, nested, null));
            else
                c.m_Wait = Coroutine.Wait.NextFrame;
        }

        static void WaitFor(Coroutine c, Coroutine child)
        {
            if (child.m_Done)
            {
                c.m_Wait = Coroutine.Wait.NextFrame;
                return;
            }
            c.m_Wait = Coroutine.Wait.Child;
            c.m_Child = child;
            if (child.m_Waiters == null)
                child.m_Waiters = new List<Coroutine>();
            child.m_Waiters.Add(c);
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            var waiters = c.m_Waiters;
            c.m_Waiters = null;
            if (waiters == null)
                return;
            foreach (var w in waiters)
            {
                if (!w.m_Done && w.m_Wait == Coroutine.Wait.Child && w.m_Child == c)
                    Step(w);
            }
        }

        internal static void RunUpdate()
        {
            foreach (var c in s_All.ToArray())
            {
                if (c.m_Done || c.m_Frame >= Time.frameCount)
                    continue;
                bool ready;
                switch (c.m_Wait)
                {
                    case Coroutine.Wait.NextFrame:
                        ready = true;
                        break;
                    case Coroutine.Wait.Seconds:
                        ready = Time.time >= c.m_Until;
                        break;
                    case Coroutine.Wait.Custom:
                        try
                        {
                            ready = !c.m_Custom.keepWaiting;
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e, c.m_Owner);
                            ready = true;
                        }
                        break;
                    case Coroutine.Wait.Async:
                        ready = c.m_Async.isDone;
                        break;
                    default:
                        ready = false;
                        break;
                }
                if (ready)
                    Step(c);
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        internal static void RunEndOfFrame()
        {
            foreach (var c in s_All.ToArray())
            {
                if (!c.m_Done && c.m_Wait == Coroutine.Wait.EndOfFrame)
                    Step(c);
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in s_All)
            {
                if (c.m_Owner == (object)owner && !c.m_Done && match(c))
                    c.m_Done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            Stop(owner, c => true);
        }

        internal static void Clear()
        {
            s_All.Clear();
        }
    }

    internal static class Invokes
    {
        sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
            public bool Cancelled;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (owner.m_Destroyed)
                return;
            s_Entries.Add(new Entry { Owner = owner, Method = method, Time = UnityEngine.Time.time + Math.Max(0f, time), Repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var e in s_Entries)
            {
                if (e.Owner == (object)owner && (method == null || e.Method == method))
                    e.Cancelled = true;
            }
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        internal static void Run()
        {
            foreach (var e in s_Entries.ToArray())
            {
                if (e.Cancelled || e.Owner.m_Destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (e.Time > UnityEngine.Time.time)
                    continue;
                if (e.Repeat > 0f)
                    e.Time += e.Repeat;
                else
                    e.Cancelled = true;
                if (!Engine.CallByName(e.Owner, e.Method, null))
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
            }
            s_Entries.RemoveAll(e => e.Cancelled);
        }

        internal static void Clear()
        {
            s_Entries.Clear();
        }
    }
}
