/*
 * Defines three effect types. VFXEffectTraction stretches a line object between two transforms
 * each frame, turning toward the target and growing the line at a fixed speed. VFXMissile moves an
 * effect along a curve toward a target transform on each Tick and finishes itself on a time limit,
 * on arrival or when the curve ends. VFXPlayer is a component that owns a BindVFXContainer bound
 * to its own transform. It forwards play and stop calls and switches its Update off when the
 * container's Update returns zero.
 */
using UnityEngine;
using PelroTo.VFX;
using PelroTo;
using Common;
using Database;


public class VFXEffectTraction : VFXffect{

    /// <summary>
    /// The line's z scale is length divided by this ratio, so a length of 11 gives scale 1 and 22
    /// gives 2.
    /// </summary>
    private const float lengthScaleRatio = 11.0f;

    //牵引线
    public GameObject m_tractionLine = null;
    private float m_length;                                 //牵引线长度
    private Vector3 m_dir;                                 
    private Transform m_fromTarget = null;                  //起始位置
    private Transform m_ToTarget = null;                    //目标位置
    private TractionType m_type;    
    /// <summary>
    /// Growth per second of the line length; a 0.05 second frame adds 1.
    /// </summary>
    private float speed = 20.0f;                            //牵引特效伸长速度
    private float m_maxLineLength = 0f;                     //最大长度

    public enum TractionType{
        None,
        Penetrate,
        Unpenetrate,
    }

    public float Length {
        get { return m_length; }
        set { m_length = value; }
    }

    /// <summary>
    /// 自定义长度
    /// </summary>
    /// <param name="length"></param>
    public void SetMaxLineLength(float length)
    {
        m_maxLineLength = length;
    }

    public void SetTractionType(TractionType type)
    {
        m_type = type;
    }
    
    /// <summary>
    /// Call after SetTractionType, since the type picks how targets are resolved. Penetrate keeps
    /// the given transforms, Unpenetrate looks up the p_m_handr slot on the source and slot_hit on
    /// the target, and None leaves the old targets in place.
    /// </summary>
    public void SetTarget(Transform from, Transform to)
    {
        if (m_type == TractionType.Penetrate)
        {
            m_fromTarget = from;
            m_ToTarget = to;
        }
        else if (m_type == TractionType.Unpenetrate)
        {
            m_fromTarget = SlotTool.GetSlotTransform(from.transform, "p_m_handr");
            m_ToTarget = SlotTool.GetSlotTransform(to.transform, "slot_hit");
        }
    }

    public void ReleaseTarget()
    {
        m_fromTarget = null;
        m_ToTarget = null;
    }

    //计算方向
    void CalculateDirection()
    {
        if (m_ToTarget != null && m_fromTarget != null)
        {
            m_dir = m_ToTarget.position - m_fromTarget.position;
        }
           
    }

    /// <summary>
    /// 设置默认长度（如外部触发行为）
    /// </summary>
    public void ReSetTractionLength()
    {
        // Only the displayed scale is reset; m_length keeps its value, so the next length update
        // rescales the line from it.
        if (m_tractionLine != null)
            m_tractionLine.transform.localScale = new Vector3(1, 1, 0);
        else
            ULogFile.sharedInstance.LogError("Traction Line Is Null~~!!");
    }

    //计算长度
    void CalculateLength()
    {
        switch (m_type)
        {
            case TractionType.Penetrate:
                // The check comes before the increment, so growth stops once the length has passed
                // m_maxLineLength, which can be by up to one frame's step.
                if (m_length <= m_maxLineLength)
                {
                    //长度增加
                    m_length += speed * Time.deltaTime;
                    SetLineScale();
                }
                break;
            case TractionType.Unpenetrate:
                //计算长度
                var dirDis = m_dir.magnitude;
                // The line grows toward the current source-to-target distance and is capped there:
                // distance 5, length 4.9 and a 0.02 second frame would reach 5.3 and is clamped to
                // 5. If the targets come closer than the current length, it drops to the distance
                // at once.
                if (dirDis - m_length > 0)
                {
                    //长度增加
                    m_length += speed * Time.deltaTime;
                    m_length = (m_length > dirDis) ? dirDis : m_length;
                    SetLineScale();
                }
                else
                {
                    m_length = dirDis;
                    SetLineScale();
                }
                break;
            default:
                break;
        }
    }

    void SetLineScale()
    {
        if (m_tractionLine != null)
            m_tractionLine.transform.localScale = new Vector3(1, 1, m_length / lengthScaleRatio);
        else
            ULogFile.sharedInstance.LogError("Traction Line Is Null~~!!");
    }

    void Rotate()
    {
        transform.rotation = Quaternion.LookRotation(m_dir);
    }

    /// <summary>
    /// Overwritten by the next Update whenever both targets are set.
    /// </summary>
    public void SetDirection(Vector3 dir)
    {
        m_dir = dir;
    }

	// Update is called once per frame
	void Update () {

        // Direction is computed before length because the Unpenetrate length reads this frame's
        // m_dir.
        if (m_fromTarget != null && m_ToTarget != null && m_type != TractionType.None)
        {
            CalculateDirection();
            
            Rotate();

            CalculateLength();

        }
	}
}


//===============================================================================================
/// <summary>
/// 导弹特效
/// </summary>
public class VFXMissile : VFXffect
{
    protected Transform m_target;
    /// <summary>
    /// A non-null curve replaces the lifetime with the curve's own; null keeps the current
    /// lifetime.
    /// </summary>
    public EasyMath.ConstCurve curve
    {
        set
        {
            m_constCurve = value;
            if (m_constCurve != null)
            {
                m_lifeTime = m_constCurve.getCurveLifeTime;
            }
        }
    }
    private float m_speed = 10;
    private float m_lifeTime = 0.5f;
    /// <summary>
    /// Time needed to cover the remaining distance at m_speed, refreshed each Tick while a target
    /// exists.
    /// </summary>
    private float m_epsilonLifeTime = 1f;
    
    protected Vector3 m_targetPosition = Vector3.zero;
    private Vector3 m_lastPosition = Vector3.zero;

    /// <summary>
    /// Compared with a squared distance, so arrival counts within about 0.0316 units.
    /// </summary>
    const float EpsilonDistanceSq = 0.001f;


    //导弹运动曲线，每次播放特效之前传入
    private EasyMath.ConstCurve m_constCurve = null;

    private EffectSettingTransition m_effectSettingTransition;

    public Vector3 position
    {
        get { return m_transform.position; }
    }


    protected override void OnRelease()
    {
        ClearData(true);
    }

    /// <summary>
    /// Setting m_time to 30 makes the next Tick reach the 30 cap and finish.
    /// </summary>
    public void FinishMissile()
    {
        m_time = 30;
    }

    /// <summary>
    /// Restores all defaults and clears and drops the curve.
    /// </summary>
    void ClearData(bool clearCurve = false)
    {
        m_speed = 10;
        m_lifeTime = 0.5f;
        m_epsilonLifeTime = 1f;
        m_time = 0;
        m_target = null;
        m_targetPosition = Vector3.zero;
        m_transform.position = Vector3.zero;
        m_lastPosition = Vector3.zero;
        m_effectSettingTransition = EffectSettingTransition.DEFAULT;
        if (m_constCurve != null)
        {
            m_constCurve.Clear();
            m_constCurve = null;
        }
    }

    /// <summary>
    /// Stores the target and its current position, then aims the effect at that position from
    /// wherever the effect is at that moment.
    /// </summary>
    bool SetTargetObject(Transform target)
    {

        m_target = target;

        if (m_target != null)
        {
            m_targetPosition = m_target.position;
        }

        UpdateDirection();
        return true;
    }


    /// <summary>
    /// Besides the base finish, resets all missile state and calls TR_PlayState(false).
    /// </summary>
    public override bool Finish(bool notify)
    {
        bool share = base.Finish(notify);
        ClearData();
        TR_PlayState(false);
        return share;
    }

    /// <summary>
    /// 重写导弹特效播放函数
    /// 支持速度传导
    /// </summary>
    /// <param name="playOnce"></param>
    /// <param name="notify"></param>
    /// <param name="tickNow"></param>
    /// <returns></returns>
    public override bool Play(bool playOnce = true, bool notify = true, bool tickNow = true)
    {
        // tickNow is forced to false, and the transition is armed so that CheckTransition calls
        // TR_PlayState(true) on the third Tick that runs to its end.
        bool share = base.Play(playOnce, notify, false);
        m_effectSettingTransition = EffectSettingTransition.SET_Transition;
        return share;
    }

    public override void Tick(float deltaTime)
    {
        // Each tick builds or re-aims the path and refreshes the target position. It then finishes
        // on the 30 cap, the lifetime, near-arrival or the end of the curve; otherwise it moves
        // along the curve and advances the transition state.
        Vector3 curPosition = m_transform.position;

        if (m_target != null)
        {
            if (m_constCurve == null)
            {
                //没有约束曲线, 使用直线模式
                m_lifeTime = MathLib.GetDistance(ref m_targetPosition, ref curPosition) / m_speed;
                // Straight-line lifetime is distance over speed, clamped to 0.05–2: 15 units at
                // speed 10 gives 1.5, and 40 units gives 4, clamped to 2.
                m_lifeTime = Mathf.Clamp(m_lifeTime, 0.05f, 2.0f);
                m_constCurve = new EasyMath.Straightline(m_lifeTime, curPosition, m_targetPosition, 10.0f);
                // The new line starts its own clock, so time elapsed before it does not count.
                m_time = 0;
            }
            else
            {
                //修正曲线线路
                m_constCurve.ResetTargetVector(m_targetPosition, curPosition);
            }
                        
            // The curve was re-aimed with the previous target position; the fresh one read here is
            // used by the arrival checks below.
            m_targetPosition = m_target.position;
            m_epsilonLifeTime = MathLib.GetDistance(ref m_targetPosition, ref curPosition) / m_speed;
        }

        m_time += deltaTime;

        // The last test finishes when this frame alone would cover the remaining distance: 0.5
        // units at speed 10 needs 0.05, so a 0.06 frame ends the missile.
        if (m_time >= 30 || m_time >= m_lifeTime || deltaTime >= m_epsilonLifeTime)
        {
            Finish(true);
            return;
        }
        if ((m_targetPosition - curPosition).sqrMagnitude < EpsilonDistanceSq)
        {
            Finish(true);
            return;
        }

        if (m_constCurve != null)
        {
            // A null position from the curve ends the flight.
            Vector3? curvePos = m_constCurve.UpdateCurvePosByDeltaTime(deltaTime);

            //if time out, destroy and finish state.
            if (curvePos.HasValue)
            {
                m_lastPosition = curPosition;
                m_transform.position = curvePos.Value;
                UpdateDirection(m_transform.position - m_lastPosition);
            }
            else
            {
                Finish(true);
                return;
            }
        }

        CheckTransition();
    }

    void UpdateDirection(Vector3 dir)
    {
        m_transform.rotation = Quaternion.LookRotation(dir);
    }

    void UpdateDirection()
    {
        m_transform.rotation = Quaternion.LookRotation(m_targetPosition - m_transform.position);
    }

    /// <summary>
    /// 用于导弹类型特效的设置，需要指定类型信息，目的地，施放者
    /// </summary>
    /// <param name="missileSpeed">激活变换曲线速度</param>
    /// <param name="ownerTran">施展者</param>
    /// <param name="target">目标施展者</param>
    /// <param name="setCurve">作为参数传入提供速度在运动周期的特殊性</param>
    bool SetVFXMissileInfo(float missileSpeed, Transform ownerTran, Transform target, EasyMath.ConstCurve setCurve = default(EasyMath.ConstCurve))
    {
        // A zero speed or a missing transform makes the next Tick finish the missile, and the
        // method returns false.
        if (missileSpeed == 0.0f)
        {
            ULogFile.sharedInstance.LogWarning("MissileSpeed is 0!! force to Finish it");
            FinishMissile();
            return false;
        }
        if (target == null || ownerTran == null)
        {
            ULogFile.sharedInstance.LogWarning("Missile Target or Owner is NULL!! force to Finish it");
            FinishMissile();
            return false;
        }

        m_speed = missileSpeed;
        SetTargetObject(target);
        m_transform.position = ownerTran.position;
        
        // Without a curve, the lifetime is distance over speed, e.g. 12 units at speed 6 gives 2;
        // the first Tick with a target then replaces it with a clamped straight line.
        if (setCurve == null)
        {
            //计算生命周期,施法者是不变的位置，但是目标是变化量，导弹的生命周期要考虑目标的移动速度
            m_lifeTime = Vector3.Distance(position, target.position) / m_speed;
        }
        // Assigning through the property takes the curve's lifetime when a curve is given.
        curve = setCurve;
        return true;
    }

    /// <summary>
    /// 用于导弹类型特效的设置，需要指定类型信息，目的地，施放者
    /// </summary>
    /// <param name="skillDef">导弹相关信息</param>
    /// <param name="ownerTran">施展者</param>
    /// <param name="targetTran">目标施展者</param>
    public bool SetVFXMissileInfo(SkillProtoClient skillDef, Transform ownerTran, Transform targetTran)
    {
        // Returns false without touching the missile if any argument is null. The end point falls
        // back from the skill's hit slot to the generic Hit slot to the target itself, and the
        // start point from the missile slot to the owner. The curve is chosen from the skill's
        // missile type and speed.
        if (skillDef != null && ownerTran != null && targetTran != null)
        {
            var tran = SlotTool.GetSlotTransform(targetTran, skillDef.m_SkillBeAtkSlots) ??
                       SlotTool.GetSlotTransform(targetTran, SlotTool.Slot.Hit) ?? targetTran;
            var tran1 = SlotTool.GetSlotTransform(ownerTran.transform, skillDef.m_missileSfxSlot) ?? ownerTran;
            Vector3 sourcePosition = tran1.position;
            Vector3 destPosition = tran.position;

            EasyMath.ConstCurve curve = PelnoTra.MissileCurveSelector.SelectCurve(skillDef.m_SkillMissileSfxType, sourcePosition, destPosition, skillDef.m_SkillMissileSpeed);

            return SetVFXMissileInfo(skillDef.m_SkillMissileSpeed, tran1, tran, curve);

        }
        else
            return false;
    }

    #region 扩展状态触发

    private enum EffectSettingTransition
    {
        DEFAULT,
        SET_Transition,
        WAIT_Transition,
        DO_Transition,
    }

    private void CheckTransition()
    {
        if (m_effectSettingTransition == EffectSettingTransition.DEFAULT)
        {
            return;
        }
        else if (m_effectSettingTransition == EffectSettingTransition.SET_Transition)
        {
            m_effectSettingTransition = EffectSettingTransition.WAIT_Transition;
            return;
        }
        else if (m_effectSettingTransition == EffectSettingTransition.WAIT_Transition)
        {
            m_effectSettingTransition = EffectSettingTransition.DO_Transition;
            return;
        }
        else if (m_effectSettingTransition == EffectSettingTransition.DO_Transition)
        {
            // State returns to DEFAULT before the call, so each Play switches the play state on
            // once.
            m_effectSettingTransition = EffectSettingTransition.DEFAULT;
            TR_PlayState(true);
            return;
        }
    }

    #endregion
}

//特效组件
public class VFXPlayer : MonoBehaviour
{
    private BindVFXContainer m_player;
    /// <summary>
    /// The container is bound to this component's transform on creation; Rebind repeats this after
    /// stopping the effects bound to the old one.
    /// </summary>
    void Awake()
    {
        m_player = new BindVFXContainer();
        m_player.Bind(transform);
    }

    public BindVFXContainer player
    {
        get { return m_player; }
    }

    public void Rebind()
    {
        if (transform != null) {
            if (m_player != null)
                m_player.StopAllBinded();
            m_player = new BindVFXContainer();
            m_player.Bind(transform);
        }
    }

    public bool SeparateBindedVFXId(uint id)
    {
        return m_player != null && m_player.SeparateBindedVFXId(id);
    }

    public bool Stop(uint id)
    {
        return m_player != null && m_player.Stop(id);
    }

    public void StopAll()
    {
        if (m_player != null)
            m_player.StopAll();
    }

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }

    public void StopAllBinded()
    {
        if (m_player != null)
            m_player.StopAllBinded();
    }

    void OnDestroy() 
    {
        // Stops the effects bound to this transform and drops the container, so later calls see a
        // null container.
        if (m_player != null) 
        {
            m_player.StopAllBinded();
            m_player = null;
        }
   }
    
	/// <summary>
	/// Disabling stops Unity from calling Update; Play sets enabled again before starting an
	/// effect.
	/// </summary>
	void Update()
	{
        // if no vfx is playing, stop the update.
        if( m_player != null && m_player.Update() == 0 )
			this.enabled = false;
	}


    public uint Play(string prefabPath, bool bind = false, Transform trans = null, Vector3? direction = null, 
		int layer = 0, float speedScale = 1.0f, float scaleSize = 1.0f, Vector3? localPosition = null, bool withRootPath = true, bool async = false)
    {
        // Returns 0 without a container; otherwise returns the container's effect id.
        if (m_player != null) 
        {
            this.enabled = true;
        	return m_player.Play(prefabPath, bind, trans, direction, layer, speedScale, scaleSize, localPosition, withRootPath, async);
        }
        
        return 0;
    }
    
    /// <summary>
    /// Lets a VFXPlayer be passed where a BindVFXContainer is expected, yielding its current
    /// container, which is null after OnDestroy.
    /// </summary>
    public static implicit operator BindVFXContainer(VFXPlayer _this)
    {
        return _this.m_player;
    }
}
