using UnityEngine;

namespace Common
{
    /// <summary>
    /// Frames per second, measured over half-second windows. Update is called once a frame.
    /// </summary>
    public static class FPSCounter
    {
        const float UpdateInterval = 0.5f;

        static float m_accumTime = 0;
        static int m_frames = 0;
        static float m_fps = 0;

        public static float fps
        {
            get { return m_fps; }
        }

        public static void Update()
        {
            m_accumTime += Time.unscaledDeltaTime;
            ++m_frames;
            if (m_accumTime >= UpdateInterval)
            {
                m_fps = m_frames / m_accumTime;
                m_accumTime = 0;
                m_frames = 0;
            }
        }
    }
}
