/*
 * Moves an effect toward a fixed point or a tracked transform during Tick at m_speed units per
 * second, turning to face the travel direction. It finishes when it gets close enough or when a
 * step would carry it past the target, and Finish then places it exactly on the target position.
 * OnRelease clears the target for pooled reuse.
 */
using UnityEngine;
using PelroTo;

public class VFXBaseMissile : VFXffect
{
    #region
    protected Transform m_target;
    protected Vector3 m_targetPosition = Vector3.zero;
    public float m_speed = 20;
    private const float EpsilonDistance = 0.001f;
    #endregion
    public VFXBaseMissile() : base()
    {
    }
    #region
    /// <summary>
    /// 切换target为took时使用
    /// </summary>
    /// <param name="target"></param>
    public bool SetTargetPosition(Vector3 target)
    {
        // While a target transform is set this returns false and changes nothing, because Tick
        // replaces the position with that transform's position on every frame.
        if (m_target == null)
        {
            m_targetPosition = target;
            UpdateDirection();
            return true;
        }
        return false;
    }

    protected override void OnRelease()
    {
        m_target = null;
        m_targetPosition = Vector3.zero;
    }
    #endregion
    #region new
    public bool SetTargetObject(Transform target)
    {
        m_target = target;
        if (m_target != null) m_targetPosition = m_target.position;
        UpdateDirection();
        return true;
    }
    #endregion

    public override bool Finish(bool notify)
    {
        var ret = base.Finish(notify);
        // The snap happens after base.Finish, so the listener and onFinish run while the missile
        // is still at its last stepped position.
        m_transform.position = m_targetPosition;
        return ret;
    }

    public override void Tick(float deltaTime)
    {
        if (m_target != null) m_targetPosition = m_target.position;

        Vector3 d = (m_targetPosition - m_transform.position);
        float l = d.sqrMagnitude;
        // The threshold is compared with the squared distance, so the missile finishes within
        // about 0.032 units, the square root of 0.001.
        if (l < EpsilonDistance)
        {
            Finish(true);
            return;
        }
        float i = 1f / Mathf.Sqrt(l);
        d *= i;

        // For example, speed 20 and deltaTime 0.05 advance the missile one unit along the
        // normalized direction.
        Vector3 pos = m_transform.position + d * m_speed * deltaTime;
        Vector3 oldPos = m_transform.position;

        UpdateDirection(d);

        // The dot uses all three axes. A positive dot means this step has
        // not passed the target; otherwise the missile finishes and Finish snaps it onto the
        // target.
        if (Vector3.Dot(pos - m_targetPosition, oldPos - m_targetPosition) > 0f)
        {
            m_transform.position = pos;
        }
        else
        {
            Finish(true);
        }
    }
    /// <summary>
    /// 矢量到四元素
    /// </summary>
    /// <param name="dir"></param>
    private void UpdateDirection(Vector3 dir)
    {
        m_transform.rotation = Quaternion.LookRotation(dir);
    }

    private void UpdateDirection()
    {
        m_transform.rotation = Quaternion.LookRotation(m_targetPosition - m_transform.position);
    }
}
