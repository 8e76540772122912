namespace Common
{
    /// <summary>
    /// Hashes text to a uint below the given bound (a multiply-by-131 string hash), e.g. to count
    /// repeated chat messages by their hash.
    /// </summary>
    public class StringHashGen
    {
        public const uint DefaultMaxValue = 2147483647u;

        static StringHashGen ms_default = new StringHashGen(DefaultMaxValue);

        readonly uint m_maxValue;

        public StringHashGen(uint maxValue)
        {
            m_maxValue = maxValue;
        }

        public uint HashString(string str)
        {
            uint hash = 0;
            if (str != null)
            {
                for (int i = 0; i < str.Length; ++i)
                {
                    hash = unchecked(hash * 131u + str[i]);
                }
            }
            return m_maxValue == 0 ? hash : hash % m_maxValue;
        }

        public static uint DefaultHashString(string str)
        {
            return ms_default.HashString(str);
        }
    }
}
