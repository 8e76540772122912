using System;
using System.Collections;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Behaviour only used to host coroutines.
    /// </summary>
    public class RootCoroutine : MonoBehaviour
    {
    }

    /// <summary>
    /// The object every client service hangs under. It lives across scene loads and lends its
    /// behaviours to code that needs to start coroutines or run delayed calls.
    /// </summary>
    public static class Root
    {
        public const int LoadingCoroCount = 3;

        static GameObject m_node = null;
        static RootCoroutine m_coro = null;
        static RootCoroutine[] m_loadingCoros = new RootCoroutine[0];

        public static GameObject node
        {
            get
            {
                Initialize();
                return m_node;
            }
        }

        public static Transform root
        {
            get { return node.transform; }
        }

        public static RootCoroutine coro
        {
            get
            {
                Initialize();
                return m_coro;
            }
        }

        /// <summary>
        /// Hosts for resource loading coroutines, so stopping one host leaves the others running.
        /// </summary>
        public static MonoBehaviour[] loadingCoros
        {
            get
            {
                Initialize();
                return m_loadingCoros;
            }
        }

        /// <summary>
        /// Creates the root object once; later calls keep it.
        /// </summary>
        public static void Initialize()
        {
            if (m_node != null)
            {
                return;
            }
            m_node = new GameObject("[Root]");
            UnityEngine.Object.DontDestroyOnLoad(m_node);
            m_coro = m_node.AddComponent<RootCoroutine>();

            m_loadingCoros = new RootCoroutine[LoadingCoroCount];
            for (int i = 0; i < LoadingCoroCount; ++i)
            {
                GameObject go = new GameObject("[LoadingCoro" + i + "]");
                go.transform.parent = m_node.transform;
                m_loadingCoros[i] = go.AddComponent<RootCoroutine>();
            }
        }

        /// <summary>
        /// Runs a load callback; a throwing callback is logged so the loader goes on.
        /// </summary>
        public static void RunAction(Action<UnityEngine.Object> action, UnityEngine.Object obj)
        {
            if (action == null)
            {
                return;
            }
            try
            {
                action(obj);
            }
            catch (Exception ex)
            {
                ULogFile.sharedInstance.LogException(ex);
            }
        }

        public static void RunAction(Action<UnityEngine.Object, AssetBundle> action, UnityEngine.Object obj, AssetBundle bundle)
        {
            if (action == null)
            {
                return;
            }
            try
            {
                action(obj, bundle);
            }
            catch (Exception ex)
            {
                ULogFile.sharedInstance.LogException(ex);
            }
        }

        public static void RunAction<T>(Action<T> action, T arg)
        {
            if (action == null)
            {
                return;
            }
            try
            {
                action(arg);
            }
            catch (Exception ex)
            {
                ULogFile.sharedInstance.LogException(ex);
            }
        }

        public static void RunAction<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            if (action == null)
            {
                return;
            }
            try
            {
                action(arg1, arg2, arg3);
            }
            catch (Exception ex)
            {
                ULogFile.sharedInstance.LogException(ex);
            }
        }

        /// <summary>
        /// Calls the action after the given seconds on the root's coroutine host.
        /// </summary>
        public static void PostCall(Action action, float delay)
        {
            if (action == null)
            {
                return;
            }
            coro.StartCoroutine(_PostCall(action, delay));
        }

        static IEnumerator _PostCall(Action action, float delay)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            else
            {
                yield return null;
            }
            action();
        }
    }
}
