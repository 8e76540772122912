/*
 * Shared state that the local player's behavior-tree nodes read and write: selection codes,
 * tap-to-move and joystick input, skill and attack targets, hang-up settings, an input-priority
 * history and a queue of mission sub-goals. Initialize must run first with a PlayerController,
 * since owner, the scene lookups and the PlayerPrefs keys all come from it; it subscribes to
 * Game.Sig events, and Uninitialize removes those handlers. Most getters clean up as they read: a
 * code whose entity is no longer in the scene is reset to 0, and a dead target is dropped or, in
 * auto-attack, replaced. Values come in Write_/Erase_ pairs, and EraseAll, EraseCombat and
 * EraseCurrCombat reset wider groups of them.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Network;
using PelroTo;
using BehaviorTree;
using PelnoTra.PlayerBT;
using Database;

namespace PelnoTra.PlayerBT
{
    public class Blackboard
    {
        /// <summary>
        /// Kinds of input kept in m_inputList; Undefine marks a cancelled slot that TrimInputList
        /// removes, and Normal is the result whenever too few other kinds are present.
        /// </summary>
        public enum InputPriorityType
	{
		Undefine	= 0,
		Normal		= 1,
		Move		= 2,
		UseSkill	= 3,
		/// <summary>
		/// NULL and Empty name the empty slot (Undefine); MoveAndUseSkill is its own kind.
		/// </summary>
		NULL = Undefine,
		Empty = Undefine,
		MoveAndUseSkill = 4,
	}

	/// <summary>
	/// Three-state int values stored in m_dataTable under DT_Flag_InteractiveWithObject;
	/// Erase_SelectObjectHandleFlag writes Flag_Nil.
	/// </summary>
	public const int Flag_Nil				= -1;
	public const int Flag_False			= 0;
	public const int Flag_True				= 1;

	public const int DT_Flag_InteractiveWithObject = 0;


	private const int						maxRepeatCounter = 10;
	/// <summary>
	/// Entity codes use 0 for none. m_curSelectedCode is the current pick, m_selectedCode remembers
	/// the previous pick so Write_ObjectSelected can count repeats in m_selectionCount, and
	/// m_displaySelectCode is the entity highlighted and reported to the server.
	/// </summary>
	private ulong							m_curSelectedCode;
	private ulong							m_selectedCode;
	private int								m_selectionCount;
	private ulong							m_displaySelectCode;
	private float							m_deltaTime;
	private bool							m_isAutoMiss = false;
    public bool                            IsAutoMoving
    {
        get { return m_isAutoMoving; }
        set { m_isAutoMoving = value; }
    }
    private bool m_isAutoMoving = false;

    private bool                            m_isOneKeyAutoMiss = false;

    //是否开启挂机任务逻辑
    public bool IsOneKeyAutoMiss
    {
        get { return m_isOneKeyAutoMiss ;}
        set { m_isOneKeyAutoMiss = value; }
    }

    //正在处理任务对象
    private bool                            m_isHandlingMissObj = false;

    public bool IsHandlingMissObj
    {
        get { return m_isHandlingMissObj; }
        set { m_isHandlingMissObj = value;}
    }

    private bool                            m_isWaitForAnswer = false;//正在等待服务器回复
    public bool IsWaitForAnswer
    {
        get { return m_isWaitForAnswer; }
        set { m_isWaitForAnswer = value; }
    }

    /// <summary>
    /// Codes of the current and the previous auto-mission target; 0 means none, and
    /// GetAutoMissTarget resolves the current one in the owner's scene.
    /// </summary>
    private ulong                           m_autoMissTargetCode;
    private ulong                           m_oldMissTargetCode;
	private bool							m_moveTouched;
	/// <summary>
	/// Shared by Write_MoveTo, which also sets m_moveTouched, and Write_AutoMoveTo, which does not;
	/// Vector3.zero is the cleared value.
	/// </summary>
	private Vector3							m_moveTarget = Vector3.zero;
	private float							m_radiusDistance;
	private bool							m_isDraging;
	private bool							m_isDragJustEnd;
	private bool							m_isFirstDrag;
    public float DeltaTime
    {
        get { return m_deltaTime; }
        set { m_deltaTime = value; }
    }
    /// <summary>
    /// The head of this queue is the active mission sub-goal; CheckGoleState tests it and
    /// SubGoleDequeue removes it and prepares the next one.
    /// </summary>
    private Queue<NewMission.SubGole>       m_queSubGole = new Queue<NewMission.SubGole>();

    public Queue<NewMission.SubGole> QueSubGole
    {
        get { return m_queSubGole; }
    }

    private PlayerController				m_controller;
	private LocalPlayer						m_owner;
	private Vector2							m_dragDirection						= Vector2.zero;
	private Common.DataTable				m_dataTable							= new Common.DataTable();

	//----- hang_up_type ------

	private float							m_waitTimeHang                      = 0.0f;
	/// <summary>
	/// m_waitTimeHang is the configured wait in seconds; m_waitTimeHangMark counts down from it in
	/// Tick while m_waitTimeHangOverBegin is true.
	/// </summary>
	private float							m_waitTimeHangMark                  = 0.0f;
	private bool							m_waitTimeHangOverBegin				= false;
	//是否在移动中，如果玩家不点击，直接走寻路操作，则将此turn掉，防止死循环重入
	private bool							m_isInMoveTo                        = false;
	//此标记判断如果在执行移动操作，如果收到了玩家的操作，将此标记改为false
	private bool							m_isMoveToBreakFlag                 = false;

	/// <summary>
	/// Recomputed from m_inputList by InputPriorityChange after every insert or cancel.
	/// </summary>
	protected InputPriorityType				m_inputTypePriority					= InputPriorityType.Normal;

	/// <summary>
	/// m_skillID decides the skill in use; m_skillProto is a cache that the skillProto getter
	/// reloads or drops to match it.
	/// </summary>
	private uint							m_skillID;
	private SkillProtoClient				m_skillProto;
	private bool							m_copyPathFinding					= true;
	private bool							m_autoAttack						= false;
	private bool							m_attackPlayerPriority				= false;
	private bool							m_breakSkillFlag					= false;
	/// <summary>
	/// Persisted per role through PlayerPrefs; read back by ReadTargetLockConf and saved by
	/// Write_LockedAttackFlag.
	/// </summary>
	private bool							m_lockedAttackFlag					= true;
	private bool							m_doubleSkillFlag					= true;
	private Character						m_lockedTarget;
	private Character						m_skillMainlyTarget;
	private Character						m_attackTarget;
	private uint							m_cacheSkillID;
	private bool							m_prevSkillMovedFlag				= false;

	private List<Character>					m_skillTargets						= new List<Character>();
	/// <summary>
	/// Input history from oldest to newest, capped at m_inputMaxLength entries; at least
	/// m_inputChangeBTValidCount entries that are neither Normal nor Undefine are needed before the
	/// priority leaves Normal.
	/// </summary>
	protected List<InputPriorityType>		m_inputList							= new List<InputPriorityType>();
	protected int							m_inputChangeBTValidCount			= 2;
	protected int							m_inputMaxLength					= 15;

    //string
	private string m_lockTargetKey = string.Empty;
	/// <summary>
	/// PlayerPrefs keys built by SetKey from the role id; they stay empty until a non-zero role id
	/// is known.
	/// </summary>
	private string m_attackPlayerKey = string.Empty;
	private string m_doubelSkillKey = string.Empty;


    /// <summary>
    /// Resets the stored code to 0 when the scene no longer holds that entity, so callers only ever
    /// get a live code or 0.
    /// </summary>
    public ulong curSelectedCode
    {
        get
        {
            if (m_curSelectedCode != 0 && m_controller.host.scene.FindEntity(m_curSelectedCode) == null)
            {
                m_curSelectedCode	= 0;
            }
            return m_curSelectedCode;
        }
    }

    /// <summary>
    /// Same cleanup as curSelectedCode, but returns the entity itself, or null when nothing is
    /// selected or the entity is gone.
    /// </summary>
    public PelroTo.Entity curSelected
    {
        get
        {
            if (m_curSelectedCode != 0)
            {
                PelroTo.Entity ret		= m_controller.host.scene.FindEntity(m_curSelectedCode);
                if (ret == null)
                {
                    m_curSelectedCode	= 0;
                }
                return ret;
            }
            return null;
        }
    }

    public int selectionCount
    {
        get { return m_selectionCount; }
    }

    /// <summary>
    /// Same cleanup as curSelectedCode, applied to the displayed selection.
    /// </summary>
    public ulong displaySelectCode
    {
        get
        {
            if (m_displaySelectCode != 0 && m_controller.host.scene.FindEntity(m_displaySelectCode) == null)
            {
                m_displaySelectCode	= 0;
            }
            return m_displaySelectCode;
        }
    }

    public PelroTo.Entity displaySelected
    {
        get
        {
            if (m_displaySelectCode != 0)
            {
                PelroTo.Entity ret		= m_controller.host.scene.FindEntity(m_displaySelectCode);
                if (ret == null)
                {
                    m_displaySelectCode	= 0;
                }
                return ret;
            }
            return null;
        }
    }

	public bool moveTouched
    {
        get { return m_moveTouched; }
    }

    public Vector3 moveTarget
    {
        get { return m_moveTarget; }
    }

	public float radiusDistance
    {
        get { return m_radiusDistance; }
    }

	public bool isDraging
    {
        get { return m_isDraging; }
    }

	/// <summary>
	/// Read-once flag: reading it clears it, so only the first reader after Write_JoystickCmd(dir,
	/// true) sees true.
	/// </summary>
	public bool isFirstDrag
    {
        get
        {
            bool ret		= m_isFirstDrag;
            m_isFirstDrag	= false;
            return ret;
        }
    }

	/// <summary>
	/// Unlike isFirstDrag, reading does not clear this; it stays true until Erase_JoystickCmdEnd
	/// runs.
	/// </summary>
	public bool isDragJustEnd
    {
        get
        {
            return m_isDragJustEnd;
        }
    }

	public Vector2 dragDirection
    {
        get { return m_dragDirection; }
    }

	public Common.DataTable dataTable
    {
        get { return m_dataTable; }
    }

	/// <summary>
	/// Drops both the controller and the owner once the host's model is gone; a controller with a
	/// null host is kept.
	/// </summary>
	public PlayerController controller
	{
		get
		{
			if(m_controller != null)
			{
				if(m_controller.host != null && m_controller.host.model == null)
				{
					m_controller = null;
					m_owner = null;
				}
			}

			return m_controller;
		}
	}
	/// <summary>
	/// Clears both references when the owner's model is gone, then rebuilds the owner from
	/// controller.host; the as-cast gives null when the host is not a LocalPlayer.
	/// </summary>
	public LocalPlayer owner
	{
		get
		{
			if(m_owner != null)
			{
				if(m_owner.model == null)
				{
					m_owner = null;
					m_controller = null;
				}
			}
			if(controller != null)
			{
				if(m_owner == null || m_owner != controller.host)
				{
					m_owner = controller.host as LocalPlayer;
				}
			}

			return m_owner;
		}
	}

    //-----hang_up_type ------

    public bool IsWaitTimeHangOver
	{
		// Also true before any countdown starts, since the mark starts at 0.
		get { return m_waitTimeHangMark <= 0.0f; }
	}
	/// <summary>
	/// true restarts the countdown from m_waitTimeHang; false zeroes it, so IsWaitTimeHangOver
	/// reads true at once.
	/// </summary>
	public void Write_WaitTimeHangOverBeginFlag(bool result)
	{
		m_waitTimeHangOverBegin = result;
		if(result == true)
		{
			m_waitTimeHangMark = m_waitTimeHang;
		}
		else
		{
			m_waitTimeHangMark = 0.0f;
		}
	}

	public bool isInMoveTo
	{
		get { return this.m_isInMoveTo; }
	}
	public void Write_MoveToFlag(bool value)
	{
		this.m_isInMoveTo = value;
	}

	/// <summary>
	/// Set by Write_JoystickCmd and by a repeated pick of a character in Write_ObjectSelected, so a
	/// running move-to can see that the player took over.
	/// </summary>
	public bool isMoveToBreakFlag
	{
		get { return m_isMoveToBreakFlag;}
	}

	public void Write_MoveToBreakFlag(bool value)
	{
		this.m_isMoveToBreakFlag = value;
	}


	//-------------------- UI info--------------------
    public int hasSelectObjectHandled
    {
        get { return m_dataTable.Get<int>(DT_Flag_InteractiveWithObject); }
    }

    #region Initialize
    /// <summary>
    /// The controller must be stored first because owner is derived from it. The owner must resolve
    /// to a LocalPlayer with a model here; otherwise owner is null and the role id read throws.
    /// With role id 0 the keys stay empty and RoleIdReceive fills them in later.
    /// </summary>
    public void Initialize(PlayerController c)
    {
        m_controller		= c;

        m_owner = controller.host as LocalPlayer;

        //任务监听器注册
        Game.Sig.mission.slot_UpdateAcceptTask += new Game.SigDef.UpdateAcceptTask(UpdateTargetAimCount);

        //监听移除事件，如果正在被选中则取消选中
        Game.Sig.scene.slot_Disapear += RoleDisapear;

        Game.Sig.property.slot_AttributeChange_UInt64 += RoleIdReceive;

        Game.Sig.scene.slot_RoleDead += OnRoleDead;

        ulong roleId = owner.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        if (roleId != 0)
        {
             SetKey(roleId);

            //read the player input settings
            ReadHangUpConf();
        }

		InitHangWaitingTimeFormDataBase();
    }

	private void InitHangWaitingTimeFormDataBase()
	{
		// The setup value is read in milliseconds and divided by 1000, so 5000 gives a 5-second
		// wait; with no setup entry the previous value is kept.
		GlobalSetup setup = GlobalSetup.Get("guaji_stay_time");
		if(setup != null)
		{
			float wait = setup.setpara.Get<float>(0)/1000;
			m_waitTimeHang = wait;
		}
	}

	private void ClearHangWaitingTime()
	{

		m_waitTimeHang = 0.0f;
	}


    /// <summary>
    /// Handles the role id arriving after Initialize, building the keys and then loading the saved
    /// settings.
    /// </summary>
    private void RoleIdReceive(Character character, RolebaseAttribute type, ulong value)
    {
        if(character.IsLocalPlayer() && type == RolebaseAttribute.RoleID)
        {
	        SetKey(value);
	        ReadHangUpConf();
        }
    }

    /// <summary>
    /// Each key is the role id in decimal followed by a suffix, e.g. 12345 gives "12345LockTarget";
    /// the builder is emptied between keys, and role id 0 leaves the keys unchanged.
    /// </summary>
    private void SetKey(ulong roleId)
    {
        if(roleId != 0)
        {
	        StringBuilder sb = Common.StringUtils.newStringBuilder;
	        string strRoleId = roleId.ToString();

	        sb.Append(strRoleId);
	        sb.Append("LockTarget");
	        m_lockTargetKey = sb.ToString();
	        sb.Remove(0, sb.Length);

	        sb.Append(strRoleId);
	        sb.Append("AttackPlayer");
	        m_attackPlayerKey = sb.ToString();
	        sb.Remove(0, sb.Length);

	        sb.Append(strRoleId);
	        sb.Append("DoubleSkill");
	        m_doubelSkillKey = sb.ToString();
        }
    }

    /// <summary>
    /// Each reader applies a stored value only when it is exactly "True" or "False"; otherwise the
    /// in-memory default is kept. Applying it goes through a Write_ method, which saves the value
    /// again.
    /// </summary>
    private void ReadHangUpConf()
    {
        ReadTargetLockConf();
        ReadAttackPlayerConf();
        ReadDoubleSkillConf();
    }

    private void ReadTargetLockConf()
    {
        // PlayerPrefs.GetString returns an empty string for a missing key, so an unsaved setting
        // changes nothing.
        string flag = PlayerPrefs.GetString(m_lockTargetKey.ToString());
        if (!string.IsNullOrEmpty(flag))
        {
            if (flag == true.ToString())
            {
                Write_LockedAttackFlag(true);
            }
            else if (flag == false.ToString())
            {
                Write_LockedAttackFlag(false);
            }
        }
    }

    private void ReadAttackPlayerConf()
    {
        string flag = PlayerPrefs.GetString(m_attackPlayerKey.ToString());

        if (!string.IsNullOrEmpty(flag))
        {
            if(flag == true.ToString())
            {
                Write_AttackPlayerPriority(true);
            }
            else if(flag == false.ToString())
            {
                Write_AttackPlayerPriority(false);
            }
        }
    }

    private void ReadDoubleSkillConf()
    {
        string flag = PlayerPrefs.GetString(m_doubelSkillKey.ToString());
        if(!string.IsNullOrEmpty(flag))
        {
            if (flag == true.ToString())
            {
                Write_DoubleSkillFlag(true);
            }
            else if (flag == false.ToString())
            {
                Write_DoubleSkillFlag(false);
            }
        }
    }

    /// <summary>
    /// A new delegate for the same instance method compares equal to the one added in Initialize,
    /// so -= removes it. Pending move, joystick input and the hang wait duration are cleared as
    /// well.
    /// </summary>
    public void Uninitialize()
    {
        //任务监听器取消注册
        Game.Sig.mission.slot_UpdateAcceptTask -= new Game.SigDef.UpdateAcceptTask(UpdateTargetAimCount);

        //监听移除事件，如果正在被选中则取消选中
        Game.Sig.scene.slot_Disapear -= RoleDisapear;

        Game.Sig.scene.slot_RoleDead -= OnRoleDead;

        Game.Sig.property.slot_AttributeChange_UInt64 -= RoleIdReceive;

        Erase_MoveTo();
        Erase_JoystickCmd();
        Erase_JoystickCmdEnd();

	 	ClearHangWaitingTime();
    }

    /// <summary>
    /// Stores the flag as bool.ToString ("True" or "False"), the form the readers compare against,
    /// and saves at once.
    /// </summary>
    private void WriteTargetLockConf()
    {
        PlayerPrefs.SetString(m_lockTargetKey, lockedAttackFlag.ToString());
        PlayerPrefs.Save();
    }

    private void WriteAttackPlayerConf()
    {
        PlayerPrefs.SetString(m_attackPlayerKey, attackPlayerPriority.ToString());
        PlayerPrefs.Save();
    }

    private void WriteDoubleSkillConf()
    {
        PlayerPrefs.SetString(m_doubelSkillKey, doubleSkillFlag.ToString());
        PlayerPrefs.Save();
    }

    #endregion

    #region "MoveTo"
	public void Write_MoveTo(Vector3 target)
	{
		m_moveTouched			= true;
		m_moveTarget			= target;
	}

    //UI调用
    public void Erase_MoveTo()
	{
		m_moveTouched			= false;
		m_moveTarget			= Vector3.zero;
	}

    #endregion

	/// <summary>
	/// Negative distances are clamped to 0.
	/// </summary>
	public void Write_RadiusDistance(float f)
	{
		m_radiusDistance		= f;
		if(m_radiusDistance < 0)
		{
			m_radiusDistance	= 0;
		}
	}

	/// <summary>
	/// Leaves the radius unchanged when CalculationSkillRange returns false; reading skillProto and
	/// skillMainlyTarget may reload the proto or drop a dead target first.
	/// </summary>
	public void Write_RadiusCombatDistance(float factor = 1.0f)
	{
		float distance;
		if(CombatUtil.CalculationSkillRange(skillProto, skillMainlyTarget, factor, out distance))
		{
			Write_RadiusDistance(distance);
		}
	}

	public void Erase_RadiusDistance()
	{
		m_radiusDistance		= 0;
	}

	public void Write_SelectObjectHandleFlag(int flag)
	{
		m_dataTable.Set<int>(DT_Flag_InteractiveWithObject, flag);
	}

	public void Erase_SelectObjectHandleFlag()
	{
		m_dataTable.Set<int>(DT_Flag_InteractiveWithObject, Flag_Nil);
	}

    /// <summary>
    /// Counts repeated picks of the same entity: picking A gives 1, A again gives 2, B gives 1.
    /// Erase_ObjectSelected zeroes the count but keeps m_selectedCode, so picking the same entity
    /// again goes from 0 to 1.
    /// </summary>
    public void Write_ObjectSelected(PelroTo.Entity e)
    {
        m_curSelectedCode = e.code; //e中记录了代码

        if (m_selectedCode != e.code)
        {
            if (e != null)
                m_selectionCount = 1;

            m_selectedCode = e.code;
        }
        else
        {
            ++m_selectionCount;
            // A repeated pick that qualifies as a character selection sets the break flag, which
            // interrupts a running move-to.
            if (IsSelectCharacter())
            {
                Write_MoveToBreakFlag(true);
            }
        }
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||: with DoubleSelect on, a Character must be picked at least
    /// twice; with it off, one pick is enough.
    /// </summary>
    public bool IsSelectCharacter()
    {
        return curSelected is Character && (selectionCount >= 2 && Common.Global.DoubleSelect || !Common.Global.DoubleSelect);
    }

    /// <summary>
    /// Ignores null, the player's own entity and the entity already shown. Otherwise it deselects
    /// the previous one, highlights the new one and tells the server which code is targeted.
    /// </summary>
    public void Write_DisplaySelected(PelroTo.Entity e)
    {
        if (e == null || e.code == owner.code || e.code == m_displaySelectCode)
        {
            return;
        }

        Erase_DisplaySelected();
        e.Select();
        m_displaySelectCode = e.code; //显示当前选中的对象

        Network.Messages.U2GS_SelectTarget msg = new Network.Messages.U2GS_SelectTarget();
        if (msg != null)
        {
            msg.m_code = e.code;
            Networker.Instance.SendMessage(msg); 
        }
    }

    /// <summary>
    /// Event handler: drops the highlight when the highlighted entity leaves the scene.
    /// </summary>
    private void RoleDisapear(ulong code)
    {
        if (code != 0 && code == m_displaySelectCode)
        {
            Erase_DisplaySelected();
        }
    }

    /// <summary>
    /// Event handler: drops the highlight when the highlighted character dies.
    /// </summary>
    private void OnRoleDead(Character character, Character.DeadInfo deadMsg)
    {
        if (character != null && character.code == m_displaySelectCode)
        {
            Erase_DisplaySelected();
        }
    }

	/// <summary>
	/// displaySelected may already have zeroed the code if the entity is gone, in which case there
	/// is nothing to deselect.
	/// </summary>
	public void Erase_DisplaySelected()//清空显示列表
	{
		PelroTo.Entity e = displaySelected;
		if (e != null)
		{
			e.Deselect();
		}
		m_displaySelectCode		= 0;
	}

	public void Erase_ObjectSelected()
	{
		m_curSelectedCode		= 0;
		m_selectionCount		= 0;
	}

	/// <summary>
	/// Raises the move-to break flag so that joystick input takes over from a running move-to.
	/// </summary>
	public void Write_JoystickCmd(Vector2 dir, bool isFirstDrag = false)
	{
		Write_MoveToBreakFlag(true);
		m_isDraging				= true;
		m_isFirstDrag			= isFirstDrag;
		m_dragDirection			= dir;
	}

	public void Erase_JoystickCmd()
	{
		m_isDraging				= false;
		m_isFirstDrag			= false;
		m_dragDirection			= Vector2.zero;
	}

	public void Write_JoystickCmdEnd()
	{
		m_isDragJustEnd			= true;
	}

	public void Erase_JoystickCmdEnd()
	{
		if (m_isDragJustEnd)
		{
			m_isDragJustEnd			= false;
		}
	}

	#region InputIndo

	public InputPriorityType inputTypePriority { get { return m_inputTypePriority; } }

	/// <summary>
	/// Undefine is ignored. Past 15 entries the oldest is dropped, e.g. a 16th insert removes index
	/// 0, and the priority is then recomputed.
	/// </summary>
	public void InsertInput(InputPriorityType type)
	{
		if(type != InputPriorityType.Undefine)
		{
			m_inputList.Add(type);
			TrimInputList();
			if(m_inputList.Count > m_inputMaxLength)							//防止数据越界
			{
				m_inputList.RemoveAt(0);
			}

			InputPriorityChange();
		}
	}

	/// <summary>
	/// Cancels only the newest entry of that type; CancelInputTypeAll cancels every entry of it.
	/// </summary>
	public void CancelInput(InputPriorityType type)
	{
		CancelInput(type , false);
		InputPriorityChange();
	}

	public void CancelInputTypeAll(InputPriorityType type)
	{
		CancelInput(type , true);
		InputPriorityChange();
	}

	/// <summary>
	/// The signal is emitted only when the priority actually changes; exceptions thrown by
	/// listeners are swallowed so the new priority stays stored.
	/// </summary>
	protected void InputPriorityChange()
	{
		InputPriorityType nowType = CheckNowType();
		if(m_inputTypePriority != nowType)
		{
			InputPriorityType preType = m_inputTypePriority;
			m_inputTypePriority = nowType;
			//触发事件
			try
			{
				Game.Sig.InputPriority.emit_InputPriorityChange((int)preType, (int)nowType);
			}
			catch(Exception)
			{

			}
		}
	}

	/// <summary>
	/// Scans from newest to oldest and marks matches as Undefine, then TrimInputList removes the
	/// marked slots.
	/// </summary>
	private void CancelInput(InputPriorityType type , bool isAll)
	{
		if(type != InputPriorityType.Undefine)
		{
			for(int index = m_inputList.Count - 1 ; index >= 0 ; --index)
			{
				if(m_inputList[index] == type)
				{
					m_inputList[index] = InputPriorityType.Undefine;
					if(!isAll)
					{
						break;
					}
				}
			}
			TrimInputList();
		}
	}

	/// <summary>
	/// Walking newest to oldest, the result is the newest entry that is neither Normal nor
	/// Undefine. The inner search's break leaves only that inner loop, so every such entry is
	/// added, duplicates included. Examples: [Move, Normal, UseSkill] gives UseSkill (two entries),
	/// [Normal, Move] gives Normal (one entry), [Move, Move] gives Move.
	/// </summary>
	private InputPriorityType CheckNowType()
	{
		InputPriorityType retType = InputPriorityType.Normal;
		List<InputPriorityType> validQue = null;						//如果有效元素数量 >= m_inputChangeBTValidCount就切换行为树

		for(int index = m_inputList.Count - 1 ; index >= 0 ; --index)
		{
			InputPriorityType type = m_inputList[index];
			if(type != InputPriorityType.Normal && type != InputPriorityType.Undefine)			//先暂时设置为Normal可输出最新的有效指令
			{
				if(retType == InputPriorityType.Normal)
				{
					retType = type;
				}
				//添加有效元素
				if(validQue == null)
				{
					validQue = new List<InputPriorityType>();
				}
				for(int i = 0 ; i < validQue.Count; i++)
				{
					if(type == validQue[i])
					{
						break;
					}
				}

				validQue.Add(type);
			}
		}

		if(validQue == null || validQue.Count < m_inputChangeBTValidCount)	//目前暂时只有两层，就是指如果要以优先级行为树来处理业务的话，至少需要连续两个相同的有效操作才行
		{
			retType = InputPriorityType.Normal;
		}
		return retType;
	}

	/// <summary>
	/// Indices are collected first and removed from the highest down, so earlier removals never
	/// shift indices still to be removed; [Move, Undefine, Undefine] removes index 2, then 1.
	/// </summary>
	private void TrimInputList()
	{
		List<int>			emptyIndex	= null;

		for(int index = 0 ; index < m_inputList.Count ; ++index)
		{
			if(m_inputList[index] == InputPriorityType.Undefine)
			{
				if(emptyIndex == null)
				{
					emptyIndex = new List<int>();
				}
				emptyIndex.Add(index);
			}
		}

		if(emptyIndex != null)
		{
			for(int index = emptyIndex.Count - 1 ; index >= 0 ; --index)
			{
				m_inputList.RemoveAt(emptyIndex[index]);
			}
		}
	}
	#endregion

	#region 外界插入信息
	/// <summary>
	/// Erase_AutoAttack runs before Erase_AttackTarget, so no replacement target is searched for.
	/// The data table is cleared and then given Flag_Nil. The mission queue, hang timer and saved
	/// settings are left unchanged.
	/// </summary>
	public void EraseAll()
	{
		m_dataTable.Clear();
		m_selectionCount						= 0;
		m_selectedCode			= 0;
		Erase_AutoMoveTo();
		Erase_MoveTo();
		Erase_RadiusDistance();
		Erase_SelectObjectHandleFlag();
		Erase_DisplaySelected();
		Erase_ObjectSelected();
		Erase_JoystickCmd();
		Erase_JoystickCmdEnd();

		Erase_UseSkillProto();
		Erase_AutoAttack();
		Erase_SkillTargets();
		Erase_CacheSkillID();
		Erase_LockedTarget();
		Erase_AttackTarget();
		Erase_PrevSkillMovedFlag();
		EraseAutoMissTarget();
	}

	/// <summary>
	/// Does nothing unless an attack target is stored. Auto-attack is switched off before
	/// EraseCurrCombat, so clearing the target does not pick a new one.
	/// </summary>
	public void EraseCombat()
	{
		if(m_attackTarget == null)
		{
			return;
		}

		Erase_AutoAttack();
		Erase_LockedTarget();
		EraseCurrCombat();
	}

	/// <summary>
	/// Auto-attack is left as it is, so Erase_AttackTarget may choose a new target using the skill
	/// proto still in place; the proto is cleared afterwards and the break-skill flag is raised.
	/// </summary>
	public void EraseCurrCombat()
	{
		Erase_AttackTarget();
		Erase_SkillTargets();
		Erase_CacheSkillID();
		Erase_UseSkillProto();
		Erase_PrevSkillMovedFlag();
		Write_BreakSkillFlag(true);
	}

	public void PreFrameErase()
	{
	}
	#endregion

	#region SkillArgs_Get
	/// <summary>
	/// Id 0 drops any cached proto; a non-zero id reloads the proto from SkillManager when none is
	/// cached or the cached one has a different id.
	/// </summary>
	public SkillProtoClient skillProto
	{
		get
		{
			if(m_skillID == 0 && m_skillProto != null)
			{
				Erase_UseSkillProto();
			}
			else if(m_skillID != 0)
			{
				if(m_skillProto == null || (m_skillID != m_skillProto.m_skillID))
				{
					m_skillProto = Singleton<SkillManager>.Instance.GetSkillProto(m_skillID);
				}
			}
			return m_skillProto;
		}
	}

	public bool copyPathFinding
	{
		get { return m_copyPathFinding; }
	}

	public void Write_CopyPathFinding(bool value)
	{
		m_copyPathFinding = value;
	}

	public bool autoAttack
	{
		get { return m_autoAttack; }
	}

	public bool attackPlayerPriority
	{
		get { return m_attackPlayerPriority; }
	}

    /// <summary>
    /// Each of these setters saves the new value to PlayerPrefs straight away, including when
    /// called while loading settings.
    /// </summary>
    public void Write_AttackPlayerPriority(bool isPlayerPrioritey)
    {
        m_attackPlayerPriority = isPlayerPrioritey;
        WriteAttackPlayerConf();//保存成功的设置
    }

	public bool breakSkillFlag
	{
		get { return m_breakSkillFlag; }
	}

	public void Write_BreakSkillFlag(bool isBreak)
	{
		m_breakSkillFlag = isBreak;
	}

	public bool lockedAttackFlag
	{
		get { return m_lockedAttackFlag; }
	}

	public void Write_LockedAttackFlag(bool isLock)
	{
		m_lockedAttackFlag = isLock;
        WriteTargetLockConf();
	}

	public bool doubleSkillFlag
	{
		get { return m_doubleSkillFlag; }
	}

	public void Write_DoubleSkillFlag(bool isDouble)
	{
		m_doubleSkillFlag = isDouble;
        WriteDoubleSkillConf();
    }

	/// <summary>
	/// Drops the lock when locking is disabled, or the target is dead, asleep or has no model.
	/// </summary>
	public Character lockedTarget
	{
		get
		{
			if(m_lockedTarget != null)
			{
				if(!m_lockedAttackFlag || m_lockedTarget.IsDeadOrSleep()
					|| m_lockedTarget.model == null)
				{
					Erase_LockedTarget();
				}
			}
			return m_lockedTarget;
		}
	}

	/// <summary>
	/// Looks up the code in the owner's scene; the lock is stored only while auto-attack and
	/// locking are both on.
	/// </summary>
	public void Write_LockedTarget(uint code)
	{
		if(autoAttack && m_lockedAttackFlag)
		{
			Character target		= owner.scene.Find<Character>(code);
			Write_LockedTarget(target);
		}
	}

	/// <summary>
	/// Null targets and the local player are never locked.
	/// </summary>
	public void Write_LockedTarget(Character target)
	{
		if(autoAttack && m_lockedAttackFlag && target != null && !target.IsLocal())
        {
			m_lockedTarget		= target;
        }
	}

	public void Erase_LockedTarget()
	{
		m_lockedTarget = null;
	}

	/// <summary>
	/// A dead or sleeping main target, or one without a transform, clears the whole skill-target
	/// list.
	/// </summary>
	public Character skillMainlyTarget
	{
		get
		{
			if(m_skillMainlyTarget != null)
			{
				if(m_skillMainlyTarget.IsDeadOrSleep() || m_skillMainlyTarget.transform == null)
				{
					Erase_SkillTargets();
				}
			}
			return m_skillMainlyTarget;
		}
	}

	public List<Character> skillTargets
	{
		get { return m_skillTargets; }
	}

	/// <summary>
	/// Returns the raw field without the checks or the automatic retargeting done by the
	/// attackTarget getter.
	/// </summary>
	public Character GetCurAttackTargetWithoutFind()
	{
		return m_attackTarget;
	}

	/// <summary>
	/// Reading can change state. A stored target is dropped if it is dead or asleep, or has no
	/// model while locking is on; when no target is stored and auto-attack is on,
	/// Erase_AttackTarget searches for a new one, which may also update the display selection and
	/// the lock.
	/// </summary>
	public Character attackTarget
	{
		get
		{
			if (m_attackTarget != null)
			{
				if ((m_attackTarget.model == null && m_lockedAttackFlag) ||
				    m_attackTarget.IsDeadOrSleep())
				{
					Erase_AttackTarget();
				}
			}
			else if (m_autoAttack)
			{
				Erase_AttackTarget();
			}
			return m_attackTarget;
		}
	}

	public uint cacheSkillID
	{
		get { return m_cacheSkillID; }
	}

	public bool prevSkillMovedFlag
	{
		get { return m_prevSkillMovedFlag; }
	}

	public void Write_UseSkillProto(uint id)
	{
		m_skillID		= id;
	}

	/// <summary>
	/// Ignored for a null proto or one with the same id as the current skill.
	/// </summary>
	public void Write_UseSkillProto(SkillProtoClient proto)
	{
		if(proto != null && proto.m_skillID != m_skillID)
		{
			m_skillProto = proto;
			m_skillID = proto.m_skillID;
		}
	}

	public void Erase_UseSkillProto()
	{
		m_skillProto = null;
		m_skillID = 0;
	}

	/// <summary>
	/// Clearing the attack target with auto-attack already on starts a search for a new target.
	/// </summary>
	public void Write_AutoAttack()
	{
		m_autoAttack = true;
		Erase_AttackTarget();
		Game.Sig.scene.emit_HangUpModelChange(owner);
	}

	public void Erase_AutoAttack()
	{
		m_autoAttack = false;
		Game.Sig.scene.emit_HangUpModelChange(owner);
	}

	/// <summary>
	/// A target whose code matches the current main target is skipped, so the list is not rebuilt.
	/// </summary>
	public void Write_SkillTargets(Character target)
	{
		if(target != null)
		{
			if(m_skillMainlyTarget != null && m_skillMainlyTarget.code == target.code)			//同一目标
			{
				//不处理
			}
			else
			{
				List<Character> list = new List<Character>();
				list.Add(target);
				Write_SkillTargets(list);
			}
		}
	}

	/// <summary>
	/// Rebuilds the list when there is no attack target, no main target, or the main target has a
	/// different code.
	/// </summary>
	public void Write_SkillTargets(uint target)
	{
		if(m_attackTarget == null ||
			m_skillMainlyTarget == null ||
			(m_skillMainlyTarget != null && m_skillMainlyTarget.code != target))
		{
			Character targetCharacter = owner.scene.Find<Character>(target);
			List<Character> list = new List<Character>();
			list.Add(targetCharacter);
			Write_SkillTargets(list);
		}
	}

	/// <summary>
	/// Empty or null input changes nothing. The first entry becomes the main target and, unless it
	/// is the player, also the attack target when it differs from the current one; all entries, the
	/// first included, go into m_skillTargets.
	/// </summary>
	public void Write_SkillTargets(List<Character> targets, bool isDisplayTarget = true)
	{
		if(targets == null || targets.Count == 0)
		{
			return;
		}

		Erase_SkillTargets();

		m_skillMainlyTarget = targets[0];

		if(m_skillMainlyTarget != null && m_skillMainlyTarget.code != owner.code)
		{
			if(attackTarget == null || m_skillMainlyTarget.code != attackTarget.code)
			{
				Write_AttackTarget(m_skillMainlyTarget, isDisplayTarget);
			}
        }

        for (int i = 0; i < targets.Count; ++i)
		{
			m_skillTargets.Add(targets[i]);
		}
	}


	public void Erase_SkillTargets()
	{
		m_skillTargets.Clear();
		m_skillMainlyTarget						= null;
	}

	public void Write_CacheSkillID(uint id)
	{
		m_cacheSkillID = id;
	}

	public void Erase_CacheSkillID()
	{
		m_cacheSkillID = 0u;
	}

	/// <summary>
	/// Does nothing for the same target or the owner; a new target is optionally displayed and,
	/// while locking is on, locked.
	/// </summary>
	public void Write_AttackTarget(Character target, bool isDisplay = true)
	{
		if(m_attackTarget == null || target != m_attackTarget)
		{
			if(target !=  owner)
			{
				m_attackTarget = target;
				if(isDisplay)
				{
					Write_DisplaySelected(target);
				}
				if(m_lockedAttackFlag)
				{
					Write_LockedTarget(target);
				}
			}
		}
	}

	/// <summary>
	/// Only fills an empty attack slot and never targets the owner.
	/// </summary>
	public void Write_AttackTarget(ulong target)
	{
		if(m_attackTarget == null  && target != owner.code)
		{
			Character targetCharacter = owner.scene.Find<Character>(target);
			Write_AttackTarget(targetCharacter);
		}
	}

	/// <summary>
	/// With auto-attack on, a replacement is chosen. Start from the displayed character. With
	/// player priority, if it is not another Player, take the nearest attackable target. A valid
	/// locked target overrides both. If the result is null, has no model, is dead or asleep, cannot
	/// be attacked, or does not fit the current skill, fall back to GetAttackableTarget.
	/// </summary>
	public void Erase_AttackTarget()
	{
		m_attackTarget			= null;
		if(m_autoAttack)
		{
			Character target			= null;
			if(displaySelected != null)
			{
				target				= displaySelected as Character;
			}

            if (attackPlayerPriority)
            {
                if (target == null || !(target is Player) || target.IsLocal())
                {
                    target			= CombatUtil.GetNearestAttackTarget(owner, null, 0, false, float.MaxValue, true);
                }
            }

            if(lockedTarget != null && m_lockedAttackFlag && CombatUtil.IsCanBeAttackMainTarget(owner, lockedTarget))
            {
                target = lockedTarget;
            }

            if (target == null || target.model == null
				|| target.IsDeadOrSleep() || !CombatUtil.IsCanBeAttackMainTarget(owner, target)
				|| (skillProto != null && !CombatUtil.IsSkillFitTarget(skillProto.m_skillID, target, owner)))
			{
				target				= CombatUtil.GetAttackableTarget(owner, skillProto);
			}

			if(target != null)
			{
				Write_AttackTarget(target);
				Write_LockedTarget(target);
			}
		}
	}

	/// <summary>
	/// Goes through the getters, so the check may clear dead targets or retarget first.
	/// </summary>
	public bool IsSkillTargetValid()
	{
		return attackTarget != null || skillMainlyTarget != null;
	}

	public void Write_PrevSkillMovedFlag()
	{
		m_prevSkillMovedFlag = true;
	}

	private void Erase_PrevSkillMovedFlag()
	{
		m_prevSkillMovedFlag = false;
	}
	#endregion

    /// <summary>
    /// Counts the mark down while a wait is active; on the first tick that finds it at or below 0
    /// the wait ends. With mark 1.0 and steps of 0.4: 0.6, 0.2, -0.2, then the next tick clears the
    /// flag.
    /// </summary>
    public void Tick(float deltaTime)
	{
		if(m_waitTimeHangOverBegin == true)
		{
			if(m_waitTimeHangMark > 0.0f)
			{
				m_waitTimeHangMark -= deltaTime;
			}
			else
			{
				m_waitTimeHangOverBegin = false;
			}
		}
	}

    /// <summary>
    /// false without an owner; otherwise reports whether the owner is in EntityState._Begin.
    /// </summary>
    public bool IsStopMoving()
    {
        if (owner == null)
        {
            return false;
        }
        return owner.IsXState(PelroTo.EntityState._Begin);
    }

	#region 任务相关
    /// <summary>
    /// Only a head goal of the aim-count kind is updated, from the first task process entry, so
    /// m_taskProcess must have at least one entry.
    /// </summary>
    public void UpdateTargetAimCount(Network.Messages.acceptedBaseTask missProcess)
    {
        if (QueSubGole.Count > 0)
        {
            var tmc = QueSubGole.Peek() as NewMission.TargetAimCountSubGole;
            if (tmc != null)
            {
                tmc.CurrCount = missProcess.m_taskProcess[0].m_aimCurCount;
            }
        }
    }

    /// <summary>
    /// Marks a head wait or auto-talk goal as done so that the next CheckGoleState dequeues it.
    /// </summary>
    public void RemoveWaitOrAutoTalkAfterOpenNpcDiaPanel(int missId)
    {
        if (QueSubGole.Count > 0)
        {
            var sg = QueSubGole.Peek();

            if (sg is NewMission.WaitSubGole || sg is NewMission.AutoTalkToNpcGole)
            {
                sg.State = NewMission.SubGoleState.Done;
            }
        }
    }

    /// <summary>
    /// Only the head goal is checked, so at most one goal is removed per call.
    /// </summary>
    public void CheckGoleState()
    {
        if (m_queSubGole.Count == 0)
            return;

        var sg = m_queSubGole.Peek();

        if (sg.DoGoleDoneCheck())
        {
            SubGoleDequeue(sg);
        }
    }

    /// <summary>
    /// Dequeue removes the head whatever sg is, so callers pass the current head, as CheckGoleState
    /// does. The next goal is then prepared: an NPC goal registers for the talk result, and a
    /// monster or collection goal makes the owner dismount.
    /// </summary>
    public void SubGoleDequeue(NewMission.SubGole sg)
    {
        sg.DoExit();

        m_queSubGole.Dequeue();

        if (m_queSubGole.Count > 0)
        {
            NewMission.TargetNpc tGole = m_queSubGole.Peek() as NewMission.TargetNpc;
            if (tGole != null)
            {
                tGole.DoRegTalkRestultMsg();
            }
            else if (m_queSubGole.Peek() is NewMission.TargetMonster || m_queSubGole.Peek() is NewMission.TargetCollection)
            {
                owner.RequestMountDown();
            }
        }
    }

    public void Write_AutoMissTarget(ulong targetCodel)
    {
        this.m_autoMissTargetCode = targetCodel;
    }

    public void EraseAutoMissTarget()
    {
        this.m_autoMissTargetCode = 0;
    }

    /// <summary>
    /// null when no code is set or the owner or its scene is missing.
    /// </summary>
    public PelroTo.Entity GetAutoMissTarget()
    {
        if (m_autoMissTargetCode != 0
            && owner != null
            && owner.scene != null)
        {
            return owner.scene.FindEntity(m_autoMissTargetCode);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Unlike Write_MoveTo, this leaves moveTouched unchanged.
    /// </summary>
    public void Write_AutoMoveTo(Vector3 target)
    {
        m_moveTarget = target;
    }

    public void Erase_AutoMoveTo()
    {
        m_moveTarget = Vector3.zero;
    }

    public void Clean_MissSubGoleQue()
    {
        m_queSubGole.Clear();
    }

    /// <summary>
    /// Requires an owner, whose current selection is cleared; EraseAutoMissTarget and the
    /// AutoMissTargetCode assignment both zero the same field.
    /// </summary>
    public void Clean_AllAutoMissFlag()
    {
        IsHandlingMissObj = false;
        EraseAutoMissTarget();
        Erase_SelectObjectHandleFlag();
        owner.ClearCurrentSelection();
        Clean_MissSubGoleQue();
        AutoMissTargetCode = 0;
        OldMissTargetCode = 0;
        IsWaitForAnswer = false;
    }

    /// <summary>
    /// If the head goal is not a monster goal, the whole queue is cleared and false returned;
    /// otherwise true while the ids match and that goal is not done.
    /// </summary>
    public bool IsDuringAutoMiss(int missid)
    {
        if (QueSubGole.Count == 0)
            return false;


        NewMission.TargetMonster monsterGole = QueSubGole.Peek() as NewMission.TargetMonster;
        if (monsterGole == null)
        {
            QueSubGole.Clear();
            return false;
        }

        if (monsterGole.Id != missid)
            return false;

        return !monsterGole.CheckIfDone();
    }

    public bool IsAutoMiss
    {
        get { return m_isAutoMiss; }
        set { m_isAutoMiss = value; }
    }

    public ulong AutoMissTargetCode
    {
        get { return m_autoMissTargetCode; }
        set { m_autoMissTargetCode = value; }
    }

    public ulong OldMissTargetCode
    {
        get { return m_oldMissTargetCode; }
        set
        {
            m_oldMissTargetCode = value;
        }
    }

    #endregion
}

}
