using UnityEngine;

namespace EasyMath
{
    /// <summary>
    /// A path from a start point to a target point run over a fixed time (missiles and other
    /// flying effects). The point at normalized time t is start + (target - start) * t plus the
    /// curve's own offset from EvaluateCurve, given in the curve's frame: x to the right, y up,
    /// z forward toward the target, with x and y turned by the rotation (radians) about the
    /// forward axis. This base curve is an arc whose top is a quarter of the distance high.
    /// </summary>
    public class ConstCurve
    {
        protected float m_totalCurveTime;
        protected float m_elapsedTime;
        protected float m_normalizedTime;
        protected float m_rotation;
        protected Vector3 m_startPos;
        protected Vector3 m_targetPos;
        protected Vector3 m_targetVector;

        public ConstCurve(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation = 0.0f)
        {
            m_totalCurveTime = totalCurveTime;
            m_rotation = rotation;
            m_startPos = startPos;
            ResetTargetVector(targetPos);
        }

        public float getCurveLifeTime { get { return m_totalCurveTime; } }

        /// <summary>
        /// Aims the rest of the curve at a new target; with startPos the curve also starts over
        /// from there (the time already run is kept).
        /// </summary>
        public virtual void ResetTargetVector(Vector3 targetPos, Vector3? startPos = null)
        {
            if (startPos.HasValue)
            {
                m_startPos = startPos.Value;
            }
            m_targetPos = targetPos;
            m_targetVector = m_targetPos - m_startPos;
        }

        /// <summary>
        /// Advances the curve; null once the total time is reached (the curve has ended).
        /// </summary>
        public virtual Vector3? UpdateCurvePosByDeltaTime(float deltaTime)
        {
            Vector3? targetPos = null;
            if ((deltaTime + m_elapsedTime) < m_totalCurveTime)
            {
                m_elapsedTime += deltaTime;
                m_normalizedTime = m_elapsedTime / m_totalCurveTime;
                targetPos = UpdateCurvePosByNormalizedTime(m_normalizedTime);
            }
            return targetPos;
        }

        public virtual Vector3? UpdateCurvePosByNormalizedTime(float normalizedTime)
        {
            if (normalizedTime < 0.0f || normalizedTime > 1.0f)
            {
                return null;
            }
            return m_startPos + m_targetVector * EvaluateTime(normalizedTime) + CurveToWorld(EvaluateCurve(normalizedTime));
        }

        // The share of the way to the target covered at normalized time t.
        protected virtual float EvaluateTime(float normalizedTime)
        {
            return normalizedTime;
        }

        // The offset from the straight line at normalized time t, in the curve's frame.
        protected virtual Vector3 EvaluateCurve(float normalizedTime)
        {
            float height = m_targetVector.magnitude * 0.25f;
            return new Vector3(0.0f, 4.0f * height * normalizedTime * (1.0f - normalizedTime), 0.0f);
        }

        protected Vector3 CurveToWorld(Vector3 offset)
        {
            Vector3 forward = m_targetVector.sqrMagnitude > 0.0f ? m_targetVector.normalized : Vector3.forward;
            Vector3 right = Vector3.Cross(Vector3.up, forward);
            if (right.sqrMagnitude < 0.000001f)
            {
                right = Vector3.right;
            }
            right.Normalize();
            Vector3 up = Vector3.Cross(forward, right);
            float cos = Mathf.Cos(m_rotation);
            float sin = Mathf.Sin(m_rotation);
            float x = offset.x * cos - offset.y * sin;
            float y = offset.x * sin + offset.y * cos;
            return right * x + up * y + forward * offset.z;
        }

        // Releases what the curve created; the base curve holds nothing.
        public virtual void Clear()
        {
        }
    }

    /// <summary>
    /// A straight line from start to target.
    /// </summary>
    public class Straightline : ConstCurve
    {
        private float m_speed;

        public Straightline(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float speed)
            : base(totalCurveTime, startPos, targetPos, 0.0f)
        {
            m_speed = speed;
        }

        protected override Vector3 EvaluateCurve(float normalizedTime)
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// The arc of the base curve, its plane turned by the rotation.
    /// </summary>
    public class UVNAxisCurve_Rainbow : ConstCurve
    {
        public UVNAxisCurve_Rainbow(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation = 0.0f)
            : base(totalCurveTime, startPos, targetPos, rotation)
        {
        }
    }

    /// <summary>
    /// A low arc flown slowly at first and faster toward the target.
    /// </summary>
    public class UVNAxisCurve_Accelerate : ConstCurve
    {
        public UVNAxisCurve_Accelerate(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation = 0.0f)
            : base(totalCurveTime, startPos, targetPos, rotation)
        {
        }

        protected override float EvaluateTime(float normalizedTime)
        {
            return normalizedTime * normalizedTime;
        }

        protected override Vector3 EvaluateCurve(float normalizedTime)
        {
            float t = EvaluateTime(normalizedTime);
            float height = m_targetVector.magnitude * 0.15f;
            return new Vector3(0.0f, 4.0f * height * t * (1.0f - t), 0.0f);
        }
    }

    /// <summary>
    /// Winds left and right of the line, two full waves, narrowing to the target.
    /// </summary>
    public class UVNAxisCurve_Serpentine : ConstCurve
    {
        public UVNAxisCurve_Serpentine(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation = 0.0f)
            : base(totalCurveTime, startPos, targetPos, rotation)
        {
        }

        protected override Vector3 EvaluateCurve(float normalizedTime)
        {
            float width = m_targetVector.magnitude * 0.1f;
            float x = width * Mathf.Sin(normalizedTime * Mathf.PI * 4.0f) * (1.0f - normalizedTime);
            return new Vector3(x, 0.0f, 0.0f);
        }
    }

    /// <summary>
    /// Spirals about the line, two turns, the circle shrinking to the target.
    /// </summary>
    public class UVNAxisCurve_Cyclone : ConstCurve
    {
        public UVNAxisCurve_Cyclone(float totalCurveTime, Vector3 startPos, Vector3 targetPos, float rotation = 0.0f)
            : base(totalCurveTime, startPos, targetPos, rotation)
        {
        }

        protected override Vector3 EvaluateCurve(float normalizedTime)
        {
            float radius = m_targetVector.magnitude * 0.1f * Mathf.Sin(normalizedTime * Mathf.PI);
            float angle = normalizedTime * Mathf.PI * 4.0f;
            return new Vector3(radius * Mathf.Cos(angle) - radius, radius * Mathf.Sin(angle), 0.0f);
        }
    }
}
