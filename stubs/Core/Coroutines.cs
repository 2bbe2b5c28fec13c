// Stand-in for Unity's coroutines and yield instructions (WaitForSeconds, WaitUntil, ...) and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Unity runs these as nested enumerators: MoveNext is asked once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_Until;
                if (!wait) Reset();
                return wait;
            }
        }

        public override void Reset() { m_Until = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        float m_WaitUntil;
        int m_Frame;

        Coroutine() { }

        // Runs to the first yield at once, as StartCoroutine does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            co.m_Stack.Push(routine);
            EngineHost.s_Coroutines.Add(co);
            co.Advance();
            return co;
        }

        void Advance()
        {
            m_Frame = Time.frameCount;
            m_Wait = null;
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); m_Done = true; break; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) Finish();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                if (y is Coroutine c && c.m_Done) continue;
                m_Wait = y;
                if (y is WaitForSeconds w) m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
        }

        // Whoever waits on this coroutine resumes as soon as it ends.
        void Finish()
        {
            m_Done = true;
            foreach (var other in EngineHost.s_Coroutines.ToArray())
                if (!other.m_Done && other.m_Wait == this) other.Advance();
        }

        bool Ready(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || m_Frame == Time.frameCount) return false;
            if (m_Wait is WaitForSeconds) return Time.time >= m_WaitUntil;
            if (m_Wait is Coroutine c) return c.m_Done;
            if (m_Wait is AsyncOperation op) return op.isDone;
            return true;
        }

        // After Update (null, WaitForSeconds, ...) or at the end of the frame (WaitForEndOfFrame).
        internal static void RunAll(bool endOfFrame)
        {
            var list = EngineHost.s_Coroutines;
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                var co = list[i];
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || co.m_Owner.m_Dying) co.m_Done = true;
                else if (co.Ready(endOfFrame)) co.Advance();
            }
            list.RemoveAll(co => co.m_Done);
        }
    }

    // Scene loads complete over the next frames: progress 0.9 after one frame, done on the next one
    // (held at 0.9 while allowSceneActivation is false).
    public class AsyncOperation : YieldInstruction
    {
        internal Action m_Action;
        Action<AsyncOperation> m_Completed;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else m_Completed += value; }
            remove { m_Completed -= value; }
        }

        internal void Tick()
        {
            if (isDone) return;
            if (progress < 0.9f) progress = 0.9f;
            else if (allowSceneActivation) Complete();
        }

        internal void Complete()
        {
            if (isDone) return;
            m_Action?.Invoke();
            progress = 1f;
            isDone = true;
            m_Completed?.Invoke(this);
        }
    }
}
