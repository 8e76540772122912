// Stand-in for the UnityRandom library (namespace URandom): a seeded random source and the
// shuffle bag the client draws from. Only what the client calls.
using System.Collections.Generic;

namespace URandom
{
    public class UnityRandom
    {
        private readonly System.Random m_random;

        public UnityRandom(int seed)
        {
            m_random = new System.Random(seed);
        }

        public ShuffleBagCollection<float> ShuffleBag(float[] values)
        {
            return new ShuffleBagCollection<float>(m_random, values);
        }
    }

    /// <summary>
    /// Draws the given values in random order without putting them back; when all have been
    /// drawn the bag is full again.
    /// </summary>
    public class ShuffleBagCollection<T>
    {
        private readonly System.Random m_random;
        private readonly List<T> m_items;
        private int m_left;

        public ShuffleBagCollection(System.Random random, IEnumerable<T> items)
        {
            m_random = random;
            m_items = new List<T>(items);
            m_left = m_items.Count;
        }

        public int Count => m_items.Count;

        public T Next()
        {
            if (m_left <= 0)
            {
                m_left = m_items.Count;
            }
            int pick = m_random.Next(m_left);
            m_left--;
            T item = m_items[pick];
            m_items[pick] = m_items[m_left];
            m_items[m_left] = item;
            return item;
        }
    }
}
