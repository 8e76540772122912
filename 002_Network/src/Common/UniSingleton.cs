using UnityEngine;

namespace Common
{
    /// <summary>
    /// One behaviour of type T on its own object under the root, made by Create and removed by
    /// Destroy. A T that derives from this class gets OnInitialize after Create and
    /// OnUninitialize before Destroy.
    /// </summary>
    public class UniSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T m_instance = null;

        public static T Instance
        {
            get { return m_instance; }
        }

        public static T Create()
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("[" + typeof(T).Name + "]");
                go.transform.parent = Root.root;
                m_instance = go.AddComponent<T>();
                UniSingleton<T> self = m_instance as UniSingleton<T>;
                if (self != null)
                {
                    self.OnInitialize();
                }
            }
            return m_instance;
        }

        public static void Destroy()
        {
            if (m_instance != null)
            {
                UniSingleton<T> self = m_instance as UniSingleton<T>;
                if (self != null)
                {
                    self.OnUninitialize();
                }
                Object.Destroy(m_instance.gameObject);
                m_instance = null;
            }
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnUninitialize()
        {
        }
    }
}
