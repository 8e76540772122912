using UnityEngine;

namespace EasyMath
{
    /// <summary>
    /// The flight of a floating combat number on the HUD, in UI units from where it starts, by
    /// normalized time 0..1: it flies out along the angle (radians, 0 = right, pi/2 = up),
    /// slowing down, over BaseDistance times the distance factor; it fades out over the last
    /// 40% of the time, and starts large and shrinks to the scale factor over the first 15%.
    /// Outside 0..1 nothing is updated (the Update methods return false).
    /// </summary>
    public class PreSettingAnimeCurve
    {
        public const float BaseDistance = 100.0f;
        protected const float FadeStart = 0.6f;
        protected const float PopTime = 0.15f;
        protected const float PopScale = 1.8f;

        protected float m_curveTime;
        protected float m_angle;
        protected float m_distanceFactor;
        protected float m_scaleFactor;
        protected Vector2 m_direction;

        public PreSettingAnimeCurve(float curveTime, float angle, float distanceFactor, float scaleFactor)
        {
            m_curveTime = curveTime;
            m_angle = angle;
            m_distanceFactor = distanceFactor;
            m_scaleFactor = scaleFactor;
            m_direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
        }

        public float curveTime { get { return m_curveTime; } }

        protected static bool InRange(float normalizedTime)
        {
            return normalizedTime >= 0.0f && normalizedTime <= 1.0f;
        }

        public virtual bool UpdatePos(float normalizedTime, ref Vector2 pos)
        {
            if (!InRange(normalizedTime))
            {
                return false;
            }
            float eased = 1.0f - (1.0f - normalizedTime) * (1.0f - normalizedTime);
            pos = m_direction * (BaseDistance * m_distanceFactor * eased);
            return true;
        }

        public virtual bool UpdateAlpha(float normalizedTime, ref float alpha)
        {
            if (!InRange(normalizedTime))
            {
                return false;
            }
            alpha = normalizedTime <= FadeStart ? 1.0f : (1.0f - normalizedTime) / (1.0f - FadeStart);
            return true;
        }

        public virtual bool UpdateScale(float normalizedTime, ref float scale)
        {
            if (!InRange(normalizedTime))
            {
                return false;
            }
            if (normalizedTime < PopTime)
            {
                scale = m_scaleFactor * Mathf.Lerp(PopScale, 1.0f, normalizedTime / PopTime);
            }
            else
            {
                scale = m_scaleFactor;
            }
            return true;
        }
    }

    /// <summary>
    /// Flies out along the angle like the base curve, rising in an arc on the way.
    /// </summary>
    public class PreSettingAnimeCurveUpgrade : PreSettingAnimeCurve
    {
        private const float ArcHeight = 30.0f;

        public PreSettingAnimeCurveUpgrade(float curveTime, float angle)
            : base(curveTime, angle, 1.0f, 1.0f)
        {
        }

        public override bool UpdatePos(float normalizedTime, ref Vector2 pos)
        {
            if (!base.UpdatePos(normalizedTime, ref pos))
            {
                return false;
            }
            pos.y += 4.0f * ArcHeight * normalizedTime * (1.0f - normalizedTime);
            return true;
        }
    }

    /// <summary>
    /// Rises along the angle at an even speed, reaching the full distance after upTime seconds of
    /// the curve time and staying there.
    /// </summary>
    public class PreSettingAnimeCurve_UP : PreSettingAnimeCurve
    {
        private float m_upShare;

        public PreSettingAnimeCurve_UP(float curveTime, float angle, float upTime)
            : base(curveTime, angle, 1.0f, 1.0f)
        {
            m_upShare = curveTime > 0.0f ? Mathf.Clamp01(upTime / curveTime) : 1.0f;
        }

        public override bool UpdatePos(float normalizedTime, ref Vector2 pos)
        {
            if (!InRange(normalizedTime))
            {
                return false;
            }
            float share = m_upShare > 0.0f ? Mathf.Clamp01(normalizedTime / m_upShare) : 1.0f;
            pos = m_direction * (BaseDistance * share);
            return true;
        }
    }

    public static class MathTools
    {
        /// <summary>
        /// Wraps text in an NGUI color code: the low 24 bits of color are RRGGBB, e.g. 0xff0000
        /// with "hi" gives "[ff0000]hi[-]".
        /// </summary>
        public static string DecodeUInt32ToString(string str, int color)
        {
            return string.Format("[{0:x6}]{1}[-]", color & 0xFFFFFF, str);
        }

        /// <summary>
        /// The signed distance of value from target, seen from the target's side: 0 at the
        /// target, growing as value moves away.
        /// </summary>
        public static float UnilateralCloseTo(float target, float value)
        {
            return value - target;
        }

        /// <summary>
        /// The on-screen direction from one world point to another as a unit vector, kept in the
        /// upper half (y not below 0); straight up when the two points fall on the same spot or
        /// there is no camera.
        /// </summary>
        public static Vector2 WorldPosToScreenDegree_Limited(Vector3 fromPos, Vector3 toPos)
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return Vector2.up;
            }
            Vector3 from = camera.WorldToScreenPoint(fromPos);
            Vector3 to = camera.WorldToScreenPoint(toPos);
            Vector2 dir = new Vector2(to.x - from.x, to.y - from.y);
            if (dir.y < 0.0f)
            {
                dir.y = 0.0f;
            }
            if (dir.sqrMagnitude < 0.000001f)
            {
                return Vector2.up;
            }
            return dir.normalized;
        }
    }
}
