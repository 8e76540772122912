using System;
using System.Collections.Generic;

namespace Common.CommonHelper
{
    /// <summary>
    /// Container helpers, and dictionaries that can be walked in insertion order with cached
    /// delegates (no enumerator garbage per walk).
    /// </summary>
    public static class ContainerUtils
    {
        /// <summary>
        /// Sets the value under the key, adding the key when it is new.
        /// </summary>
        public static void DictionaryAdd<K, V>(IDictionary<K, V> dict, K key, V value)
        {
            dict[key] = value;
        }

        /// <summary>
        /// Adds the item unless the list holds it already.
        /// </summary>
        public static bool ListAddUnique<T>(List<T> list, T item)
        {
            if (list.Contains(item))
            {
                return false;
            }
            list.Add(item);
            return true;
        }

        /// <summary>
        /// Puts the value at the index, first growing the list with fill up to that index.
        /// </summary>
        public static void ListAddToTagIndex<T>(List<T> list, int index, T value, T fill)
        {
            while (list.Count <= index)
            {
                list.Add(fill);
            }
            list[index] = value;
        }

        /// <summary>
        /// Every value of the enum, in value order.
        /// </summary>
        public static T[] GetEnumTypeToArray<T>()
        {
            return (T[])Enum.GetValues(typeof(T));
        }

        /// <summary>
        /// Keys kept in insertion order next to a dictionary. Removing a key only blanks its slot
        /// in the order; Trim closes the gaps, so indices run 0..Count-1 again.
        /// </summary>
        public class DictionaryOptimised<K, V>
        {
            protected Dictionary<K, V> m_values = new Dictionary<K, V>();
            protected List<K> m_keys = new List<K>();
            protected List<bool> m_removed = new List<bool>();
            protected int m_removedCount = 0;

            public int Count
            {
                get { return m_values.Count; }
            }

            /// <summary>
            /// The ordered keys; call Trim first when removed slots must not show.
            /// </summary>
            public List<K> keys
            {
                get
                {
                    Trim();
                    return m_keys;
                }
            }

            public Dictionary<K, V> values
            {
                get { return m_values; }
            }

            /// <summary>
            /// Reads a present key; setting works as Add.
            /// </summary>
            public V this[K key]
            {
                get { return m_values[key]; }
                set { Add(key, value); }
            }

            public bool ContainsKey(K key)
            {
                return m_values.ContainsKey(key);
            }

            public bool TryGetValue(K key, out V value)
            {
                return m_values.TryGetValue(key, out value);
            }

            /// <summary>
            /// Adds the pair at the end of the order; a key already present gets the new value and
            /// keeps its place.
            /// </summary>
            public void Add(K key, V value)
            {
                if (!m_values.ContainsKey(key))
                {
                    m_keys.Add(key);
                    m_removed.Add(false);
                }
                m_values[key] = value;
            }

            public bool Remove(K key)
            {
                if (!m_values.Remove(key))
                {
                    return false;
                }
                EqualityComparer<K> cmp = EqualityComparer<K>.Default;
                for (int i = 0; i < m_keys.Count; ++i)
                {
                    if (!m_removed[i] && cmp.Equals(m_keys[i], key))
                    {
                        m_removed[i] = true;
                        ++m_removedCount;
                        break;
                    }
                }
                return true;
            }

            /// <summary>
            /// Removes every pair the predicate returns true for; true if any was removed.
            /// </summary>
            public bool Remove(Func<K, V, bool> predicate)
            {
                int count = 0;
                for (int i = 0; i < m_keys.Count; ++i)
                {
                    if (m_removed[i])
                    {
                        continue;
                    }
                    K key = m_keys[i];
                    if (predicate(key, m_values[key]))
                    {
                        m_values.Remove(key);
                        m_removed[i] = true;
                        ++m_removedCount;
                        ++count;
                    }
                }
                return count > 0;
            }

            /// <summary>
            /// Removes the pair at the index of the order (as counted after Trim).
            /// </summary>
            public bool RemoveAt(int index)
            {
                Trim();
                if (index < 0 || index >= m_keys.Count)
                {
                    return false;
                }
                m_values.Remove(m_keys[index]);
                m_keys.RemoveAt(index);
                m_removed.RemoveAt(index);
                return true;
            }

            public void Clear()
            {
                m_values.Clear();
                m_keys.Clear();
                m_removed.Clear();
                m_removedCount = 0;
            }

            /// <summary>
            /// Drops the slots of removed keys from the order.
            /// </summary>
            public void Trim()
            {
                if (m_removedCount == 0)
                {
                    return;
                }
                int write = 0;
                for (int read = 0; read < m_keys.Count; ++read)
                {
                    if (!m_removed[read])
                    {
                        m_keys[write] = m_keys[read];
                        m_removed[write] = false;
                        ++write;
                    }
                }
                m_keys.RemoveRange(write, m_keys.Count - write);
                m_removed.RemoveRange(write, m_removed.Count - write);
                m_removedCount = 0;
            }

            /// <summary>
            /// The value at the index of the order (as counted after Trim).
            /// </summary>
            public bool TryGetElement(int index, ref V value)
            {
                Trim();
                if (index < 0 || index >= m_keys.Count)
                {
                    return false;
                }
                value = m_values[m_keys[index]];
                return true;
            }

            /// <summary>
            /// Index (as counted after Trim) of the first key that match accepts against the
            /// given key, or -1.
            /// </summary>
            public int GetKeyIndex(Func<K, K, bool> match, K key)
            {
                Trim();
                for (int i = 0; i < m_keys.Count; ++i)
                {
                    if (match(m_keys[i], key))
                    {
                        return i;
                    }
                }
                return -1;
            }

            public void ForEach(Action<K, V> action)
            {
                for (int i = 0; i < m_keys.Count; ++i)
                {
                    if (!m_removed[i])
                    {
                        K key = m_keys[i];
                        action(key, m_values[key]);
                    }
                }
            }

            /// <summary>
            /// Walks the pairs in order until func returns true.
            /// </summary>
            public void ForEach(Func<K, V, bool> func)
            {
                for (int i = 0; i < m_keys.Count; ++i)
                {
                    if (!m_removed[i])
                    {
                        K key = m_keys[i];
                        if (func(key, m_values[key]))
                        {
                            return;
                        }
                    }
                }
            }

            /// <summary>
            /// Puts the pairs in the order of their keys as the comparison ranks them.
            /// </summary>
            public void Sort(Comparison<K> comparison)
            {
                Trim();
                m_keys.Sort(comparison);
            }

            /// <summary>
            /// Walks the pairs in order, passing each one's position among the live pairs.
            /// </summary>
            public void ForEachIterator(Action<K, V, int> action)
            {
                int index = 0;
                for (int i = 0; i < m_keys.Count; ++i)
                {
                    if (!m_removed[i])
                    {
                        K key = m_keys[i];
                        action(key, m_values[key], index);
                        ++index;
                    }
                }
            }
        }

        /// <summary>
        /// Ordered dictionary for any value type.
        /// </summary>
        public class DictionaryOptimised_NormalType<K, V> : DictionaryOptimised<K, V>
        {
        }

        /// <summary>
        /// Ordered dictionary whose values are made on first request.
        /// </summary>
        public class DictionaryOptimised_NewType<K, V> : DictionaryOptimised<K, V> where V : new()
        {
            /// <summary>
            /// The value under the key; a new one is added when the key is missing.
            /// </summary>
            public void LazyCheckValue(K key, out V value)
            {
                if (!m_values.TryGetValue(key, out value))
                {
                    value = new V();
                    Add(key, value);
                }
            }
        }

        /// <summary>
        /// Holds one loaded object. GetCacheData loads it with the command when nothing is held
        /// or the decision says the held one may not be used; Release forgets it.
        /// </summary>
        public class CacheDataByCommand<T> where T : class
        {
            public delegate T CacheDataByCommandMethod();
            public delegate bool CacheDataDecision();

            CacheDataByCommandMethod m_method;
            CacheDataDecision m_decision;
            T m_data = null;

            public CacheDataByCommand(CacheDataByCommandMethod method, CacheDataDecision decision)
            {
                m_method = method;
                m_decision = decision;
            }

            public T GetCacheData()
            {
                bool useCache = m_data != null && (m_decision == null || m_decision());
                if (!useCache && m_method != null)
                {
                    m_data = m_method();
                }
                return m_data;
            }

            public void Release()
            {
                m_data = null;
            }
        }
    }
}
