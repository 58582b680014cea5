// Stand-in for UnityEngine.MonoBehaviour (engine not available here): coroutines and Invoke run by the Engine frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal List<Engine.Invocation> m_Invokes = new List<Engine.Invocation>();

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            // When no method has that name, GetMethod gives null and the Invoke call throws a
            // NullReferenceException. Unity instead logs an error that the coroutine couldn't be
            // started.
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.m_Done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in m_Coroutines)
                if (co.m_Root == routine) co.m_Done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines) co.m_Done = true;
        }

        public void Invoke(string methodName, float time)
        {
            m_Invokes.Add(new Engine.Invocation(methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_Invokes.Add(new Engine.Invocation(methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke() { m_Invokes.Clear(); }

        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.Method == methodName); }

        public bool IsInvoking(string methodName) { return m_Invokes.Exists(i => i.Method == methodName); }

        public bool IsInvoking() { return m_Invokes.Count > 0; }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal bool Done { get { return m_Done; } }

        bool Waiting()
        {
            switch (m_Wait)
            {
                case null: return false;
                case WaitForSeconds w: return Time.time < w.m_Until;
                case WaitForSecondsRealtime r: return Time.realtimeSinceStartup < r.m_Until;
                case Coroutine c: return !c.m_Done;
                case CustomYieldInstruction y: return y.keepWaiting;
                case WWW www: return !www.isDone;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        // Runs the routine until its next yield; called when started and once a frame after Update.
        internal void Step()
        {
            if (m_Done) return;
            if (Waiting()) return;
            m_Wait = null;
            while (m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSecondsRealtime wr) wr.m_Until = Time.realtimeSinceStartup + wr.m_Seconds;
                if (y is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds ws) ws.m_Until = Time.time + ws.m_Seconds;
                m_Wait = y;
                if (y is Coroutine || y is CustomYieldInstruction || y is WWW || y is AsyncOperation)
                {
                    if (!Waiting()) { m_Wait = null; continue; }
                }
                return;
            }
            m_Done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        internal float m_Until;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal float m_Seconds;
        internal float m_Until;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_Until; } }
    }

    /// <summary>
    /// Step has no case for this type, so the routine resumes at the next frame's Step after
    /// Update. Unity resumes it at the end of the current frame.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Like any yield Step has no case for, this resumes at the next frame's Step. Unity resumes
    /// the routine after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        /// <summary>
        /// Progress only jumps from 0 to 1 here. Unity reports values in between while the
        /// operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
