namespace Common
{
    /// <summary>
    /// Smooths frame delta times: Get returns the mean of the last few frames added, so one long
    /// frame (a load hitch) is spread over the following updates instead of arriving at once.
    /// </summary>
    public class FrameTimeSmoother
    {
        public const int WindowSize = 5;

        float[] m_samples = new float[WindowSize];
        int m_count = 0;
        int m_next = 0;

        public void Clear()
        {
            m_count = 0;
            m_next = 0;
        }

        public FrameTimeSmoother Add(float deltaTime)
        {
            m_samples[m_next] = deltaTime;
            m_next = (m_next + 1) % WindowSize;
            if (m_count < WindowSize)
            {
                ++m_count;
            }
            return this;
        }

        /// <summary>
        /// Mean of the stored samples; 0 when none was added since Clear.
        /// </summary>
        public float Get()
        {
            if (m_count == 0)
            {
                return 0.0f;
            }
            float sum = 0.0f;
            for (int i = 0; i < m_count; ++i)
            {
                sum += m_samples[i];
            }
            return sum / m_count;
        }
    }
}
