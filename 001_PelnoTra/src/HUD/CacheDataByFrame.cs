using UnityEngine;

namespace Common.CommonHelper
{
    /// <summary>
    /// Holds one value made by the create method and refreshed by the set method at most once a
    /// frame: the first read in a frame refreshes it, later reads in the same frame return it as
    /// it is.
    /// </summary>
    public class CacheDataByFrame<T> where T : class
    {
        public delegate T CreateMethod();
        public delegate void SetMethod(T data);

        private CreateMethod m_create;
        private SetMethod m_set;
        private T m_data = null;
        private int m_frame = -1;

        public CacheDataByFrame(CreateMethod create, SetMethod set)
        {
            m_create = create;
            m_set = set;
        }

        public T GetCacheData_SetMethod()
        {
            if (m_data == null && m_create != null)
            {
                m_data = m_create();
                m_frame = -1;
            }
            int frame = Time.frameCount;
            if (m_data != null && m_frame != frame)
            {
                m_frame = frame;
                if (m_set != null)
                {
                    m_set(m_data);
                }
            }
            return m_data;
        }
    }
}
