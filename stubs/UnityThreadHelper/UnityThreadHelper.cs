// Stand-in for the UnityThreadHelper library (threading helper for Unity): a component on one
// object that runs, on the engine's frame loop, the actions other threads hand to its Dispatcher.
// Only what the client calls: UnityThreadHelper.EnsureHelper(), UnityThreadHelper.Dispatcher and
// Dispatcher.Dispatch(Action).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityThreading
{
    /// <summary>
    /// A queue of actions; any thread may add, ProcessTasks runs them on the thread that calls it
    /// (the frame loop's).
    /// </summary>
    public class Dispatcher
    {
        readonly Queue<Action> m_tasks = new Queue<Action>();

        public void Dispatch(Action action)
        {
            if (action == null)
            {
                return;
            }
            lock (m_tasks)
            {
                m_tasks.Enqueue(action);
            }
        }

        public int TaskCount
        {
            get
            {
                lock (m_tasks)
                {
                    return m_tasks.Count;
                }
            }
        }

        /// <summary>
        /// Runs the actions queued so far, in order; an action that throws is logged and the rest
        /// still run.
        /// </summary>
        public void ProcessTasks()
        {
            while (true)
            {
                Action next;
                lock (m_tasks)
                {
                    if (m_tasks.Count == 0)
                    {
                        return;
                    }
                    next = m_tasks.Dequeue();
                }
                try
                {
                    next();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }
}

public class UnityThreadHelper : MonoBehaviour
{
    static UnityThreadHelper s_instance;
    static readonly UnityThreading.Dispatcher s_dispatcher = new UnityThreading.Dispatcher();

    /// <summary>
    /// Makes the helper object once (kept across scene loads); later calls do nothing.
    /// </summary>
    public static void EnsureHelper()
    {
        if (s_instance != null)
        {
            return;
        }
        GameObject go = new GameObject("[UnityThreadHelper]");
        DontDestroyOnLoad(go);
        s_instance = go.AddComponent<UnityThreadHelper>();
    }

    public static UnityThreading.Dispatcher Dispatcher
    {
        get { return s_dispatcher; }
    }

    void Update()
    {
        s_dispatcher.ProcessTasks();
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}
