// Stand-in for the Unity engine: coroutines and the things they wait on
// (YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
// EngineLoop resumes them each frame; a yielded IEnumerator runs nested, a yielded Coroutine is waited for.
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
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> m_IsDone;
        bool m_Done;

        public AsyncOperation() { }
        internal AsyncOperation(bool done) { m_Done = done; }

        public bool isDone => m_Done || (m_IsDone != null && m_IsDone());
        /// <summary>
        /// Progress is only ever 0 or 1 in this stub, while Unity reports fractional progress as
        /// the operation runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        /// <summary>
        /// Priority is only stored here and affects nothing, whereas Unity uses it to order queued
        /// asynchronous operations.
        /// </summary>
        public int priority { get; set; }
        internal void SetDone() { m_Done = true; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_MethodName;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        object m_Wait;
        int m_YieldFrame;
        float m_ResumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Root = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Finish()
        {
            m_Done = true;
            m_Stack.Clear();
            m_Wait = null;
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (m_Done) return false;
            object w = m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (Time.frameCount <= m_YieldFrame) return false;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= m_ResumeAt;
            if (w is Coroutine c) return c.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WWW www) return www.isDone;
            return true;
        }

        /// <summary>Runs the routine until it yields something to wait on, or ends.</summary>
        internal void Resume()
        {
            m_Wait = null;
            while (m_Stack.Count > 0 && !m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (m_Done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (cur is Coroutine c && c.m_Done) continue;
                m_Wait = cur;
                m_YieldFrame = Time.frameCount;
                if (cur is WaitForSeconds ws) m_ResumeAt = Time.time + ws.m_Seconds;
                return;
            }
            Finish();
        }
    }
}
