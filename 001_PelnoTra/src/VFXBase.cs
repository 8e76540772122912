/*
 * Base for pooled effect components, holding the lifecycle state, a per-spawn instance id, speed
 * and size factors and a LOD level, while subclasses supply Play, Stop and Finish. ChangeState
 * reports state changes to the listener and, on Finished, to onFinish. OnSpawned and OnDespawned
 * reset these fields around pool use. While enabled, Update watches the lossy x scale and lets
 * subclasses react through OnUpdateScale.
 */
using UnityEngine;
using System;
using PelroTo;

public abstract class VFXBase : MonoBehaviour
{
    public const float MaxLifeTime = 30f;
    public const uint InvalidId = 0u;

    #region Protected Fields
    /// <summary>
    /// 程序自动缓存，请勿指定
    /// </summary>
    [SerializeField]
    protected Transform m_transform;
    protected float m_time;
    protected VFXState m_state;
    protected uint m_instId;
    protected IVFXStateListener m_listener;
    protected Action<VFXBase> m_onFinish;
    protected bool m_playOnce = true;

    protected float m_speedScale = 1f;
    protected float m_scaleSize = 1f;
    protected float m_transformScale = 1f;
    protected int m_vfxLOD = 3;

    #endregion
    #region Public Properties
    public Transform transform { get { return m_transform; } }
    public float time { get { return m_time; } }
    public float speedScale { get { return m_speedScale; } }
    public float scaleSize { get { return m_scaleSize; } }
    public uint id { get { return m_instId; } }
    public VFXState state { get { return m_state; } }
    public Action<VFXBase> onFinish { get { return m_onFinish; } set { m_onFinish = value; } }
    /// <summary>
    /// Switching listeners unlinks the old one and links the new one under the current id, and
    /// assigning the same listener again unlinks and then relinks it.
    /// </summary>
    public IVFXStateListener listener
    {
        get { return m_listener; }
        set
        {
            if (m_listener != null) m_listener.VFX_OnUnlink(m_instId);
            m_listener = value;
            if (m_listener != null) m_listener.VFX_OnLink(m_instId);
        }
    }
    #endregion

    /// <summary>
    /// Ids come from a shared counter that is pre-incremented, so the first id handed out is 1,
    /// which differs from InvalidId.
    /// </summary>
    public void ReGenInstId() { m_instId = ++_InstanceIdGen; }
    #region Public Properties / LGD-1549
    public int levelOfDetail { get { return m_vfxLOD; } set { m_vfxLOD = value; } }
    #endregion

    public abstract bool Play(bool playOnce = true, bool notify = true, bool tickNow = true);
    public abstract bool Stop(bool notify = true);
    public abstract bool Finish(bool notify = true);

    #region Protected Methods
    /// <summary>
    /// Returns false with no side effects when the state is unchanged. onFinish fires on entering
    /// Finished even when notify is false; only the listener call depends on notify.
    /// </summary>
    protected bool ChangeState(VFXState state, bool notify = true)
    {
        if (m_state != state)
        {
            var oldState = m_state;
            m_state = state;
            if (notify && m_listener != null) m_listener.VFX_StateChanged(m_instId, m_state, oldState);

            if (m_state == VFXState.Finished && m_onFinish != null) m_onFinish(this);
            return true;
        }
        return false;
    }
    void Awake()
    {
        if (m_transform == null) m_transform = GetComponent<Transform>();
    }
    #endregion
    #region Pooling
    private static uint _InstanceIdGen = 0u;

    public virtual void CacheComponents()
    {
        if (m_transform == null) m_transform = GetComponent<Transform>();
    }

    /// <summary>
    /// Resetting only when the state isn't New keeps a repeated spawn call from issuing a second
    /// id. If the component is disabled, enabling it runs OnEnable, which calls ResetScale;
    /// otherwise ResetScale is called directly, so the scale is reapplied once either way before
    /// OnCreate.
    /// </summary>
    internal void OnSpawned()
    {
        if (m_state != VFXState.New)
        {
            m_time = 0f;
            m_onFinish = null;
            m_state = VFXState.New;
            m_playOnce = true;
            m_instId = ++_InstanceIdGen;

            if (!enabled) enabled = true;
            else ResetScale();

            OnCreate();
        }
    }

    internal void OnDespawned()
    {
        if (m_state != VFXState.Invalid)
        {
            OnRelease();
            // The field is cleared directly rather than through the listener property, so no
            // VFX_OnUnlink call is made here.
            m_listener = null;
            m_instId = InvalidId;
            m_onFinish = null;
            m_state = VFXState.Invalid;
        }
    }
    #endregion

    #region Virtual Methods
    protected virtual bool OnCreate() { return true; }
    protected virtual void OnRelease() { }
    public virtual void Tick(float deltaTime) { m_time += deltaTime; }
    public virtual void SetSpeedScale(float f) { m_speedScale = f; }
    public virtual void SetScaleSize(float f) { m_scaleSize = f; }
    public virtual void SetLODAutomatically() { levelOfDetail = 3; }
    #endregion

    public void SetLookAt(Vector3 tagPos)
    {
        if (m_transform == null || m_transform.position == tagPos) return;
        m_transform.rotation = Quaternion.LookRotation(tagPos - m_transform.position);
    }

    void OnEnable()
    {
        ResetScale();
    }

    public void Update()
    {
        _UpdateScale();
    }

    public void ResetScale()
    {
        // When the subclass reports nothing to rescale, the component disables itself, which also
        // stops the per-frame checks in Update.
        if (!_UpdateScale(true)) enabled = false;
    }

    /// <summary>
    /// Only the x axis of the lossy scale is compared, with a 0.0001 tolerance: a change from 1 to
    /// 1.00005 is ignored, while 1 to 1.001 triggers OnUpdateScale. Returns true when nothing
    /// changed.
    /// </summary>
    protected bool _UpdateScale(bool force = false)
    {
        var s = m_transform.lossyScale.x;
        if (force || (Mathf.Abs(m_transformScale - s) > 0.0001f))
        {
            m_transformScale = s;
            return OnUpdateScale();
        }
        return true;
    }

    protected virtual bool OnUpdateScale() { return false; }
}
