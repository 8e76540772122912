using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// One pool of reusable T objects per type. The type sets how an object is made
    /// (CreateInstance), readied on Allocate (CtorFunc), cleaned on Free (DtorFunc), dropped when
    /// the pool is swept (ReleaseFunc) and sized (ElementSizeFunc); the pool registers its sweep
    /// with SimplePoolSweeper.
    /// </summary>
    public class SimplePool<T> where T : class
    {
        public static Func<T> CreateInstance;
        public static Action<T> CtorFunc;
        public static Action<T> DtorFunc;
        public static Action<T> ReleaseFunc;
        /// <summary>
        /// Bytes one object holds, for GetTotalSize.
        /// </summary>
        public static Func<T, int> ElementSizeFunc;

        static SimplePool<T> ms_sharedInstance;

        Stack<T> m_free = new Stack<T>();

        public static SimplePool<T> sharedInstance
        {
            get
            {
                if (ms_sharedInstance == null)
                {
                    ms_sharedInstance = new SimplePool<T>();
                    SimplePoolSweeper.Register(ms_sharedInstance.Sweep);
                }
                return ms_sharedInstance;
            }
        }

        /// <summary>
        /// A free object if there is one, else a new one; CtorFunc runs on it either way.
        /// </summary>
        public T Allocate()
        {
            T obj = m_free.Count > 0 ? m_free.Pop() : _Create();
            if (CtorFunc != null)
            {
                CtorFunc(obj);
            }
            return obj;
        }

        /// <summary>
        /// Gives the object back (DtorFunc runs on it) and clears the caller's reference.
        /// </summary>
        public void Free(ref T obj)
        {
            if (obj == null)
            {
                return;
            }
            if (DtorFunc != null)
            {
                DtorFunc(obj);
            }
            m_free.Push(obj);
            obj = null;
        }

        /// <summary>
        /// Makes objects until count are free.
        /// </summary>
        public void Preload(int count)
        {
            while (m_free.Count < count)
            {
                m_free.Push(_Create());
            }
        }

        /// <summary>
        /// Bytes held by the free objects, as ElementSizeFunc counts them (0 without it).
        /// </summary>
        public int GetTotalSize()
        {
            int total = 0;
            if (ElementSizeFunc != null)
            {
                foreach (T obj in m_free)
                {
                    total += ElementSizeFunc(obj);
                }
            }
            return total;
        }

        /// <summary>
        /// Drops every free object, running ReleaseFunc on each.
        /// </summary>
        public void Sweep()
        {
            while (m_free.Count > 0)
            {
                T obj = m_free.Pop();
                if (ReleaseFunc != null)
                {
                    ReleaseFunc(obj);
                }
            }
        }

        static T _Create()
        {
            return CreateInstance != null ? CreateInstance() : Activator.CreateInstance<T>();
        }
    }
}
