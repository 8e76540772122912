namespace PelroTo
{
    /// <summary>
    /// Moves a current value toward a destination value at a fixed speed (units per second), e.g.
    /// an entity's facing angle in radians. Update advances it and stops exactly on the
    /// destination.
    /// </summary>
    public class Interpolator_Linear
    {
        private float m_cur;
        private float m_dest;
        private float m_speed;

        public void SetSpeed(float speed)
        {
            m_speed = speed;
        }

        public float GetSpeed()
        {
            return m_speed;
        }

        public float Get()
        {
            return m_cur;
        }

        public float GetDest()
        {
            return m_dest;
        }

        // Sets the value at once: current and destination both.
        public void Set(float value)
        {
            m_cur = value;
            m_dest = value;
        }

        public void SetCur(float value)
        {
            m_cur = value;
        }

        public void SetDest(float value)
        {
            m_dest = value;
        }

        public void Update(float elapsedTime)
        {
            float step = m_speed * elapsedTime;
            float diff = m_dest - m_cur;
            if (diff > step)
            {
                m_cur += step;
            }
            else if (diff < -step)
            {
                m_cur -= step;
            }
            else
            {
                m_cur = m_dest;
            }
        }
    }
}
