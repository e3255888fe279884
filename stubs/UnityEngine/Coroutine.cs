// Stand-in for Unity's coroutines (Unity engine): Coroutine, YieldInstruction, WaitForSeconds, AsyncOperation and the scheduler.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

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

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_Name;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_ResumeAt;
        internal int m_Frame;
        internal bool m_Done;
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// In this stub a plain AsyncOperation reports itself finished as soon as it is checked, so
        /// a coroutine that yields one resumes on the next tick; Unity's AsyncOperation keeps the
        /// coroutine waiting until the load or request it stands for has completed.
        /// </summary>
        internal virtual bool Done
        {
            get { return true; }
        }
    }
}

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (owner.gameObject.m_InScene && !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Name = name;
            co.m_Routine = routine;
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        // Stops the owner's coroutines that match (started under a name, or from an enumerator).
        internal static void Stop(MonoBehaviour owner, System.Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Running)
                if (co.m_Owner == (object)owner && match(co))
                    co.m_Done = true;
            s_Running.RemoveAll(co => co.m_Done);
        }

        internal static void StopAll(Component owner)
        {
            foreach (Coroutine co in s_Running)
                if (co.m_Owner == (object)owner)
                    co.m_Done = true;
            s_Running.RemoveAll(co => co.m_Done);
        }

        internal static void Clear()
        {
            s_Running.Clear();
        }

        // Resumes every coroutine whose wait is over (after Update, as Unity does).
        internal static void Tick()
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done || co.m_Frame >= Engine.FrameCount || !Ready(co))
                    continue;
                Advance(co);
            }
            s_Running.RemoveAll(co => co.m_Done);
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_Wait;
            if (w is WaitForSeconds)
                return Time.time >= co.m_ResumeAt;
            if (w is WWW)
                return ((WWW)w).isDone;
            if (w is AsyncOperation)
                return ((AsyncOperation)w).Done;
            if (w is Coroutine)
                return ((Coroutine)w).m_Done;
            return true;
        }

        static void Advance(Coroutine co)
        {
            co.m_Wait = null;
            while (!co.m_Done && co.m_Stack.Count > 0)
            {
                if (!Object.Alive(co.m_Owner))
                {
                    co.m_Done = true;
                    break;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.GetType().Name + ": " + e.Message + " (coroutine of " + co.m_Owner.GetType().Name + ")\n" + e.StackTrace);
                    co.m_Done = true;
                    if (Engine.ThrowScriptErrors)
                        throw;
                    break;
                }
                if (co.m_Done)
                    break;
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                co.m_Wait = y;
                co.m_Frame = Engine.FrameCount;
                if (y is WaitForSeconds)
                    co.m_ResumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
            co.m_Done = true;
        }
    }
}
