using UnityEngine;

namespace EasyMath
{
    /// <summary>
    /// A move from a start point to a target point over a fixed time, eased on its own on the
    /// ground plane (x, z) and on the height (y); it can also run a scale from one value to
    /// another over the same time.
    /// </summary>
    public class ComplexCurve
    {
        public enum iTweenType
        {
            Linear,
            EaseInCubic,
            easeInCubic,
            easeOutCubic,
            easeInOutCubic,
            easeInOutQuintic,
        }

        private float m_totalCurveTime;
        private float m_elapsedTime;
        private Vector3 m_startPos;
        private Vector3 m_targetPos;
        private iTweenType m_horizontalType;
        private iTweenType m_verticalType;
        private float m_scaleFrom = 1.0f;
        private float m_scaleTo = 1.0f;

        public ComplexCurve(float totalCurveTime, Vector3 startPos, Vector3 targetPos, iTweenType horizontalType, iTweenType verticalType)
        {
            m_totalCurveTime = totalCurveTime;
            m_startPos = startPos;
            m_targetPos = targetPos;
            m_horizontalType = horizontalType;
            m_verticalType = verticalType;
        }

        public void ResetTargetVector(Vector3 targetPos)
        {
            m_targetPos = targetPos;
        }

        public void ResetScale(float from, float to)
        {
            m_scaleFrom = from;
            m_scaleTo = to;
        }

        private float normalizedTime
        {
            get { return m_totalCurveTime > 0.0f ? Mathf.Clamp01(m_elapsedTime / m_totalCurveTime) : 1.0f; }
        }

        /// <summary>
        /// Advances the curve; null once the total time has been reached.
        /// </summary>
        public Vector3? UpdateCurvePosByDeltaTime(float deltaTime)
        {
            if (m_elapsedTime >= m_totalCurveTime)
            {
                return null;
            }
            m_elapsedTime += deltaTime;
            float t = normalizedTime;
            float h = Ease(m_horizontalType, t);
            float v = Ease(m_verticalType, t);
            return new Vector3(
                m_startPos.x + (m_targetPos.x - m_startPos.x) * h,
                m_startPos.y + (m_targetPos.y - m_startPos.y) * v,
                m_startPos.z + (m_targetPos.z - m_startPos.z) * h);
        }

        // The scale at the time reached so far.
        public float UpdateScale()
        {
            return m_scaleFrom + (m_scaleTo - m_scaleFrom) * normalizedTime;
        }

        public static float Ease(iTweenType type, float t)
        {
            switch (type)
            {
                case iTweenType.EaseInCubic:
                case iTweenType.easeInCubic:
                    return t * t * t;
                case iTweenType.easeOutCubic:
                    t -= 1.0f;
                    return t * t * t + 1.0f;
                case iTweenType.easeInOutCubic:
                    if (t < 0.5f)
                    {
                        return 4.0f * t * t * t;
                    }
                    t = 2.0f * t - 2.0f;
                    return 0.5f * t * t * t + 1.0f;
                case iTweenType.easeInOutQuintic:
                    if (t < 0.5f)
                    {
                        return 16.0f * t * t * t * t * t;
                    }
                    t = 2.0f * t - 2.0f;
                    return 0.5f * t * t * t * t * t + 1.0f;
                default:
                    return t;
            }
        }
    }
}
