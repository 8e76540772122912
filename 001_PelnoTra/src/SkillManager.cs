/*
 * Loads skill definitions into SkillProtoClient records and a table of per-level money costs, then
 * answers lookups and classification questions about skills. Initialize must run first: it resets
 * both dictionaries and fills them, the prototypes from Database.Skill rows and the costs from the
 * Lua table skillmoneycost. Overloads that take a skill id resolve it through GetSkillProto and
 * pass the possibly null prototype on to the prototype-based overload. Uninitialize clears and
 * nulls both dictionaries, after which GetSkillProto returns null.
 */
using System;
using Common;
using System.Collections.Generic;

public class SkillManager : Singleton<SkillManager> {
	/// <summary>
	/// Folder prefix that FixVFXPath puts in front of effect names when needRootPath is true; for
	/// example, "fx_hit" becomes "VFX/fx_hit".
	/// </summary>
	public const string Root = "VFX" ;
	///<summary>SkillProto的集合，以skillId为标识</summary>
	private Dictionary<uint, SkillProtoClient> m_skillProtos;

	/// <summary>
	/// Cost records are keyed by a running index from 0 to m_maxSkill - 1 in load order, not by
	/// skill id, so GetSkillCost has to scan them to match id and level.
	/// </summary>
	private Dictionary<uint, SkillMoneyCost> m_skillMoneyCost;
	/// <summary>
	/// Number of cost records loaded; it stays 0 if the Lua table fails to load or has no keys.
	/// </summary>
	private uint m_maxSkill;

	/// <summary>
	/// Resets m_maxSkill and replaces both dictionaries before loading, so a second Initialize
	/// rebuilds the data instead of adding to it.
	/// </summary>
	public override void Initialize()
	{
		m_maxSkill = 0;
		m_skillProtos = new Dictionary<uint, SkillProtoClient>();
        m_skillMoneyCost = new Dictionary<uint, SkillMoneyCost>();
		LoadSkillProtos();
        LoadSkillMoneyCost();
	}

	/// <summary>
	/// Both properties expose the live dictionaries, which become null after Uninitialize.
	/// </summary>
	public Dictionary<uint, SkillProtoClient> skillProtos { get { return m_skillProtos; } }
    public Dictionary<uint, SkillMoneyCost> skillMoneyCost { get { return m_skillMoneyCost; } }

	public override void Uninitialize()
	{
		if (m_skillProtos != null)
		{
			m_skillProtos.Clear();
			m_skillProtos = null;
		}
    
		if(m_skillMoneyCost != null)
		{
			 m_skillMoneyCost.Clear();
			 m_skillMoneyCost = null;
		}
											  
	}

	/// <summary>
	/// Returns null both for an unknown id and after Uninitialize.
	/// </summary>
	public SkillProtoClient GetSkillProto(uint skillID)
	{
		SkillProtoClient skill = null;

		if (m_skillProtos != null && m_skillProtos.TryGetValue(skillID, out skill))
		{
			return skill;
		}
		return null;
	}

	public void GetSkillVFXPath(uint skillID, List<string> vfxPathList, bool needRootPath = false)
	{
		SkillProtoClient szSkillP = GetSkillProto(skillID);
		GetSkillVFXPath(szSkillP, vfxPathList, needRootPath);
	}

	/// <summary>
	/// Passes the sprint, attack, be-attack, prepare and absorb effect names of the prototype
	/// through StringUtils.AddNotRepeatList. A null prototype, such as one resolved from an unknown
	/// id by the other overload, adds nothing.
	/// </summary>
	public void GetSkillVFXPath(SkillProtoClient skillP, List<string> vfxPathList, bool needRootPath = false)
	{
		if (skillP != null) {
			StringUtils.AddNotRepeatList (vfxPathList,FixVFXPath(skillP.m_sprintSfx, needRootPath));
			StringUtils.AddNotRepeatList (vfxPathList,FixVFXPath(skillP.m_attackSfx , needRootPath));
			StringUtils.AddNotRepeatList (vfxPathList,FixVFXPath(skillP.m_beAttackSfx , needRootPath));
			StringUtils.AddNotRepeatList (vfxPathList,FixVFXPath(skillP.m_prepareSfx , needRootPath));
			StringUtils.AddNotRepeatList (vfxPathList,FixVFXPath(skillP.m_absorbSfx , needRootPath));

		}
	}

    private static string FixVFXPath(string prefabPath, bool needRootPath)
    {
        if (!needRootPath) return prefabPath;
        return string.Format("{0}/{1}", SkillManager.Root, prefabPath);
    }

	public void GetSkillSoundName(uint skillID, List<string> soundNameList)
	{
		SkillProtoClient szSkillP = GetSkillProto(skillID);
		GetSkillSoundName(szSkillP, soundNameList);
	}

	/// <summary>
	/// Collects the six sound names from m_sfxCfg in the same way; a null prototype adds nothing.
	/// </summary>
	public void GetSkillSoundName(SkillProtoClient skillP, List<string> soundNameList)
	{
		if (skillP != null)
		{
			StringUtils.AddNotRepeatList(soundNameList, skillP.m_sfxCfg.ChargeSound);
			StringUtils.AddNotRepeatList(soundNameList, skillP.m_sfxCfg.ActionSound);
			StringUtils.AddNotRepeatList(soundNameList, skillP.m_sfxCfg.PrepareSound);
			StringUtils.AddNotRepeatList(soundNameList, skillP.m_sfxCfg.MissileSound);
			StringUtils.AddNotRepeatList(soundNameList, skillP.m_sfxCfg.BeAtkSound);
			StringUtils.AddNotRepeatList(soundNameList, skillP.m_sfxCfg.AbsorbSound);
		}
	}
	
	public uint GetNormalAttackTypeID()
	{
		return 0;
	}

	/// <summary>
	/// Collects every record whose SkillID matches by walking indexes 0 to m_maxSkill - 1, then
	/// returns the first of those with the requested level, or null. For example, with records for
	/// skill 7 at levels 1 and 2, GetSkillCost(7, 2) returns the second record and GetSkillCost(7,
	/// 3) returns null.
	/// </summary>
	public SkillMoneyCost GetSkillCost(uint skillID, uint level)
	{
		List<SkillMoneyCost> targetMoneyCost = new List<SkillMoneyCost>();
		for(int i = 0; i < m_maxSkill; ++i)
		{
		     if(m_skillMoneyCost[(uint)i].SkillID == skillID)
			 {
			 	targetMoneyCost.Add(m_skillMoneyCost[(uint)i]);
			 }
		}

		if(targetMoneyCost != null)
		{
			SkillMoneyCost single = null;
			for(int j = 0;j < targetMoneyCost.Count;++j)
			{
				if(targetMoneyCost[j].Level == level)
				{
					single = targetMoneyCost[j];
					return single;
				}
			}
			
		}
		return null;
	}

	/// <summary>
	/// 判断是否是普通攻击技能
	/// </summary>
	/// <param name="skillID"></param>
	/// <returns></returns>
	public bool IsNormalAttackSkill(uint skillID)
	{
		// Answers true for every id without consulting the prototypes.
		return true;
	}

    /// <summary>
    /// Reads skillmoneycost as a table of skill ids, each holding a table of levels, and queries
    /// each entry by a path string. For example, skill 3 at level 2 is read from
    /// "skillmoneycost[3][2]", and its Money1 becomes Money. Entries get consecutive indexes in
    /// key-then-level order, and m_maxSkill ends as their total.
    /// </summary>
    private void LoadSkillMoneyCost()
    {
        UniLuax.LuaDatabase DB = UniLuax.LuaDatabase.sharedInstance;
		string szTable = "skillmoneycost";
		if (DB.Load(szTable))
		{
			var L = DB.GetLuaState();
			var keys = DB.GetDatasetIKeys(szTable);
			if (keys.Count > 0)
			{
                uint MoneyCountIndex = 0;
                for (int i = 0; i < keys.Count; ++i)
                {
					var skillLevels = DB.GetTableIKeys(string.Format("{0}[{1}]", szTable, keys[i]));
					for (int j = 0; j < skillLevels.Count; ++j)
					{
						SkillMoneyCost skillcost = new SkillMoneyCost();
						using (var q = DB.CreateQuery(string.Format("{0}[{1}][{2}]", szTable, keys[i], skillLevels[j])))
						{						    
                            skillcost.SkillID = (uint)keys[i];
							skillcost.Level = (uint)skillLevels[j];
							skillcost.Money = (uint)q.GetInt("Money1");
							m_skillMoneyCost.Add(MoneyCountIndex, skillcost);
                            MoneyCountIndex++;
					    }
				    } 
                }
                m_maxSkill = MoneyCountIndex;
            }
		}
		// Runs whether or not Load succeeded.
		DB.Unload(szTable);
    }
    
	/// <summary>
	/// The Buff and SkillEffect tables are ensured loaded and all skill rows cached before the
	/// loop. Each row with data becomes one prototype keyed by its id, and Dictionary.Add throws if
	/// that id is already present.
	/// </summary>
	private void LoadSkillProtos()
	{
		Database.Buff.EnsureLoaded();
		Database.SkillEffect.EnsureLoaded();
		Database.Skill.CacheAll();
		List<int> keys = Database.Skill.GetKeys();
		if ( keys.Count > 0)
        { 
		for (int k = 0; k < keys.Count; k++)
		{
			SkillProtoClient skillP = new SkillProtoClient();
			Database.Skill skill = Database.Skill.Get(keys[k]);
			if (skill != null)
			{
				// Text columns use "0" to mean none, so each such value is stored as an empty
				// string; any other value is copied as is.
				string szCurStr = string.Empty;
				skillP.m_skillID = (uint)keys[k];
				szCurStr = skill.SkillName;
				skillP.m_skillName = (szCurStr != "0") ? szCurStr : string.Empty;				
				skillP.m_baseAccelerator= 0.0f;
				// m_baseAccelerator is set to 0 on the line above, so this test always passes and
				// every prototype ends with 1.0.
				if (skillP.m_baseAccelerator == 0.0f)
				{
					skillP.m_baseAccelerator = 1.0f;
				}

				szCurStr = skill.SkillIcon.ToString();
				skillP.m_skillIcon = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.SkillInfo;
				skillP.m_skillDesc = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.SkillAction;
				skillP.m_action = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.SkillPrepareAction.ToString();
				skillP.m_prepareAction = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.SkillPrepareSfx.ToString();
				skillP.m_prepareSfx = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.SkillPrepareSfxSlots;
				skillP.m_prepareSfxSlot = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.ChargeAction;
				skillP.m_sprintAction = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.ChargeSfx;
				skillP.m_sprintSfx = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.ChargeSfxSlots;
				skillP.m_sprintSfxSlot = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.SkillAttackSfx;
				skillP.m_attackSfx = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.SkillAttackSfxSlots;
				// Attack effect slots are split into a list by ParseDataStr; a "0" or empty value
				// gives a list holding one empty string.
				skillP.m_attackSfxSlots = ParseDataStr(szCurStr != "0" ? szCurStr : string.Empty);
				szCurStr = skill.SkillMissileSfx;
				skillP.m_missileSfx = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.SkillMissileSfxSlot;
				skillP.m_missileSfxSlot = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.SkillBeAtkSfx;
				skillP.m_beAttackSfx = (szCurStr != "0") ? szCurStr : string.Empty;
				skillP.m_beAttackSfxNum = (skill.SkillBeAtkSfxNum);
				szCurStr = skill.SkillBeAtkSlots;
				// Unlike the other text columns, the be-attack slot falls back to "slot_hit" for
				// both "0" and empty.
				skillP.m_SkillBeAtkSlots = (szCurStr != "0"&&szCurStr!=string.Empty) ? szCurStr : "slot_hit";

				szCurStr = skill.SkillAbsorbSfx.ToString();
				skillP.m_absorbSfx = (szCurStr != "0") ? szCurStr : string.Empty;
				szCurStr = skill.SkillAbsorbSfxSlot;
				skillP.m_absorbSlot = (szCurStr != "0") ? szCurStr : string.Empty;
				skillP.m_atkSound = (szCurStr != "0") ? szCurStr : string.Empty;
				skillP.m_skillClass = (SkillClass)(skill.SkillClass);
				//基础等级

				skillP.m_baseLevel = (skill.BaseLevel);
				//下一级法术编号	

				skillP.m_nextLevelPlus = (skill.NextLevelPlus);//后置技能

				skillP.m_studySkill = (skill.StudySkill);
				//技能最大等级	

				skillP.m_maxLevel = (skill.MaxLevel);
				//技能最大叠加数量	
				//最大个数
				skillP.m_maxCount = (uint)(skill.MaxCount);
				//干扰	
				skillP.m_coutTime = (skill.CountTime);
              
				// Money, credit and skill-tree requirements are not read from the row and stay 0.
				skillP.m_moneyCost = 0;
				skillP.m_credit =0;	                                 //极品值需求	
				skillP.m_skillTree = 0;//技能学习点需求	
				skillP.m_weaponNeed = skill.WeaponNeed;//武器要求	
				skillP.m_manaCost = skill.ManaCost;//魔法值消耗	
				skillP.m_energyCost = skill.CostEnergy;//能量消耗	
				skillP.m_courageCost= skill.CostCourage;//勇气消耗	
				// Integer flags here become true for any non-zero value; LowestPriority and Nouse
				// further down are true only when they equal exactly 1.
				skillP.m_aggressivity = ((skill.Aggressivity) == 0 ? false : true);//有害性判定
				skillP.m_school = (SkillSchool)(skill.SkillSchool);//技能系别	

				skillP.m_targetSearchType = (TargetSearchType)(skill.TargetSearch);//目标索引类型	
				skillP.m_targetType = (TargetType)(skill.TargetType);//目标类型	
				skillP.m_range = (skill.Ranger);//施法距离	
				skillP.m_isAoe = ((AOEType)(skill.Aoe));
				//最大AOE作用数	
				skillP.m_aoeMaxAffect = (skill.MaxEffectCount);
				skillP.m_aoeRange = (skill.AoeRange);
				skillP.m_aoeAngle = (skill.AoeAngle);
				// Both m_cd and m_baseCd start at the row's cooldown; SetSKillCDGroup may replace
				// both below.
				skillP.m_cd = skill.SkillCoolDown;
				skillP.m_baseCd = skill.SkillCoolDown;
				skillP.m_cdGrounp = (skill.SkillCoolDownGroup);		
				skillP.m_globalCD = skill.Skill_GlobeCoolDown;//全局冷却
				skillP.m_skillType = (SkillType)(skill.SkillType);//类型	
				skillP.m_misc = skill.Misc;//杂项
				skillP.m_triggerType = skill.TriggerType;//触发类型	
				skillP.m_triggerCondition = skill.Triggercondition;//触发条件	
				skillP.m_triggerTarget = skill.TriggerTarget;//触发目标
				skillP.m_createAoe = 0;//生成AOE 	
				skillP.m_castDuration = (skill.CastDuration);//法术咏唱时间	
				skillP.m_canHasteCast =((skill.HasteCast) == 0  ? false : true);//法术施法速度影响	
				skillP.m_spellInterrupt = (SpellInterrupt.Default);//蓄法爆发	
				skillP.m_combatCast =((skill.Combatcast) == 0  ? false : true);//是否战斗吟唱	
				skillP.m_durationTimes = skill.DurationTimes;//持续次数	
				skillP.m_castStep =((skill.CastStep) == 0  ? false : true);//分段施法	
				skillP.m_effectTimes = skill.EffectTimes;//作用次数	
				skillP.m_damageType = (DamageType)(skill.DamageType);		//伤害类型	
				skillP.m_plusDamageType = (PlusDamageType)(skill.PlusDamType);//附加伤害类型	
				skillP.m_skillHate = skill.Skill_Hate;//技能仇恨	
				skillP.m_hitSpec = (HitSpec)(skill.Hit_Spec);//命中类型
				skillP.m_useSpec = (skill.Use_Spec);//受用类型	

				skillP.m_SkillMissileSpeed = (skill.SkillMissileSpeed);//飞行速度	
				skillP.m_SkillMissileSfxType = ((uint)skill.SkillMissileSfxType); 		//是不是追踪类型	
				skillP.m_skillMissileSfxMode = ((uint)skill.SkillMissileSfxMode); 		//特效表现模式	
				skillP.m_comboGroupId = ((uint)skill.ComboID);	
				skillP.m_hidden = ((uint)skill.Hiden);	
				skillP.m_cast_shake = (skill.cast_shake);	
				skillP.m_hit_shake = (skill.hit_shake);
				skillP.m_skillData = (skill.SkillData);	

				skillP.m_cdFactor = skill.CDFactor;	
				skillP.m_costFactor = skill.CostFactor;	
				skillP.m_castFactor = skill.CastFactor;			

				skillP.m_effects = skill.Effects;

				skillP.m_confictGroup = ((uint)skill.ConflictSkill);

				skillP.m_sfxCfg.ChargeSound = skill.ChargeSound;
				skillP.m_sfxCfg.ChargeDelay = skill.ChargeDelay;
				skillP.m_sfxCfg.ActionSound = skill.ActionSound;
				skillP.m_sfxCfg.ActionDelay = skill.ActionDelay;
				skillP.m_sfxCfg.PrepareSound = skill.PrepareSound;
				skillP.m_sfxCfg.PrepareDelay = skill.PrepareDelay;
				skillP.m_sfxCfg.MissileSound = skill.MissileSound;
				skillP.m_sfxCfg.MissileDelay = skill.MissileDelay;
				skillP.m_sfxCfg.BeAtkSound = skill.BeAtkSound;
				skillP.m_sfxCfg.BeAtkDelay = skill.BeAtkDelay;
				skillP.m_sfxCfg.AbsorbSound = skill.AbsorbSound;
				skillP.m_sfxCfg.AbsorbDelay = skill.AbsorbDelay;

				skillP.m_afterCast = skill.AfterCast;
				skillP.m_bossAlert = skill.BossAlert;
				skillP.m_absorbSfxScal = skill.AbsorbSfxScal;
				skillP.m_attackSfxScal = skill.AttackSfxScal;
				skillP.m_beAttackSfxScal = skill.BeAtkSfxScal;
				skillP.m_missileSfxScal = skill.MissileSfxScal;
				skillP.m_prepareSfxScal =skill.PrepareSfxScal;
				skillP.m_sprintSfxScal = skill.ChargeSfxScal;
				skillP.m_attackSfxTime = skill.AttackSfxDur;
				skillP.m_isNeedAtSound = skill.noneed_atksd;
				skillP.m_skillMoveAnimation = skill.MoveAttack;
				skillP.m_isLowestPriority = (skill.LowestPriority  == 1 ? true:false);
				skillP.m_isHandClick = false;
				skillP.m_autoSkillCondition = skill.AutoSkillCondition;
				skillP.m_noUse = (skill.Nouse == 1 ? true : false);

				// Must run after m_cdGrounp and the cooldowns are set, since it overwrites the
				// cooldowns.
				SetSKillCDGroup(skillP);
				m_skillProtos.Add(skillP.m_skillID, skillP);
			}
		}
		}
	}

	/// <summary>
	/// 设置SKillCD组的值
	/// </summary>
	/// <param name="skillProto"></param>
	private void SetSKillCDGroup(SkillProtoClient skillProto)
	{
		// Group 0 means no group. A non-zero group that has a record replaces both cooldowns with
		// the group's time; if Database.SkillCDGroup has no record, the skill keeps its own
		// cooldown.
		if(skillProto.m_cdGrounp != 0)
		{
			Database.SkillCDGroup skillGroupData = Database.SkillCDGroup.Get(skillProto.m_cdGrounp);
			if(skillGroupData != null)
			{
				skillProto.m_cd = skillGroupData.time;
				skillProto.m_baseCd = skillGroupData.time;
			}
		}
	}

	/// <summary>
	/// 判断该技能是不是连击技能
	/// </summary>
	/// <returns><c>true</c>, if combo skill was ised, <c>false</c> otherwise.</returns>
	/// <param name="skillId">Skill identifier.</param>
	public  bool IsComboSkill(uint skillId)
	{
		SkillProtoClient skillProto = GetSkillProto (skillId);
		// An unknown id gives false, as does a prototype whose m_comboGroupId is 0.
		return (skillProto != null && skillProto.m_comboGroupId != 0);
    }
    
	/// <summary>
	/// 装载特效数据
	/// </summary>
	/// <returns></returns>
	private List<string> ParseDataStr(string str)
	{
		// Splits on comma, semicolon and pipe alike and keeps empty pieces, so "a,b|c" gives three
		// entries and "a,,b" gives a, an empty string and b.
		string[] szDatas = str.Split(new char[3] { ',', ';', '|' });
		List<string> rs = new List<string>();
		for(int i=0;i<szDatas.Length;i++)
		{
			rs.Add(szDatas[i]);
		}
		return rs;
	}

	/// <summary>
	/// 判断技能类型是不是主动技能类型
	/// </summary>
	/// <returns><c>true</c>, if active skill was ised, <c>false</c> otherwise.</returns>
	/// <param name="skillType">Skill type.</param>
	public bool IsActiveSkill(SkillType skillType)
	{
		// Only Instant, Spell and Guide count as active; IsImmediateSkill relies on this.
		if(skillType == SkillType.Instant || skillType == SkillType.Spell || skillType == SkillType.Guide)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 判断该技能是否需要主武器
	/// </summary>
	/// <returns><c>true</c>, if need main weapon was ised, <c>false</c> otherwise.</returns>
	/// <param name="skillProto">Skill proto.</param>
	public bool IsNeedMainWeapon(SkillProtoClient skillProto)
	{
		if (skillProto != null)
		{
			// m_weaponNeed values 1 through 4 need the main weapon; any other value, or a null
			// prototype, gives false.
			if (skillProto.m_weaponNeed == 4 || skillProto.m_weaponNeed == 3 || skillProto.m_weaponNeed == 1 || skillProto.m_weaponNeed == 2)
			{
				return true;
			}
		}

		return false;
	}

	public bool IsTransformSkill(int skillID)
	{
		// Reads the database row directly rather than the loaded prototypes; SkillClass 10 and 11
		// both count.
		Database.Skill skill = Database.Skill.Get(skillID);
		return skill != null && (skill.SkillClass == 10 || skill.SkillClass == 11);
	}

	/// <summary>
	/// Determines whether this instance is skill need time save the specified skillId.
	/// </summary>
	/// <returns><c>true</c> if this instance is skill need time save the specified skillId; otherwise, <c>false</c>.</returns>
	/// <param name="skillId">Skill identifier.</param>
	public bool IsSkillNeedTimeSave(uint skillId)
	{
        // True only when the prototype exists and m_coutTime is above zero.
        if (m_skillProtos != null && m_skillProtos.ContainsKey(skillId))
        {
            SkillProtoClient skillProto = m_skillProtos[skillId];
            if(skillProto.m_coutTime > 0)
            {
                return true;
            }
         
        }
		return false;
	}

    public bool IsSkillNumberLimit(uint skillId)
    { 
        // True only when the prototype exists and m_maxCount is above zero.
        if (m_skillProtos != null && m_skillProtos.ContainsKey(skillId))
        {
            SkillProtoClient skillProto = m_skillProtos[skillId];
            if (skillProto.m_maxCount > 0)
            {
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// 判断技能是否需要主选目标
    /// </summary>
    /// <returns><c>true</c>, if skill need mainly target was ised, <c>false</c> otherwise.</returns>
    /// <param name="skillId">Skill identifier.</param>
    public bool IsSkillNeedMainlyTarget(uint skillId)
    {
        SkillProtoClient skillProto = GetSkillProto(skillId);
        return IsSkillNeedMainlyTarget(skillProto);
    }

    public bool IsSkillNeedMainlyTarget(SkillProtoClient skillProto)
    {
        bool isNeedTarget = false;
        if (skillProto != null)
        {
            // Any search type other than SelfPosEnemy, EnemySectorAOE and EnemyRectangleAOE needs
            // a chosen main target; a null prototype gives false.
            isNeedTarget = (skillProto.m_targetSearchType != TargetSearchType.SelfPosEnemy 
                           && skillProto.m_targetSearchType != TargetSearchType.EnemySectorAOE
                           && skillProto.m_targetSearchType != TargetSearchType.EnemyRectangleAOE);
        }       
        return isNeedTarget;
    }

    /// <summary>
    /// 判断该技能的搜索战术是不是基于最大伤害数目，即不排出目标的，如果允许排除目标的数目，要求返回false
    /// </summary>
    /// <returns><c>true</c>, if skill search target effect max select num was ised, <c>false</c> otherwise.</returns>
    /// <param name="skillProto">Skill proto.</param>
    public bool IsSkillSearchTargetEffectMaxSelectNum(SkillProtoClient skillProto)
    {
        // Only EnemyPosCircleAOE and EnemyPosLineSectorAOE count.
        return (skillProto.m_targetSearchType == TargetSearchType.EnemyPosCircleAOE
                || skillProto.m_targetSearchType == TargetSearchType.EnemyPosLineSectorAOE);
    }

	/// <summary>
	/// 判断是否是辅助技能（辅助技能不需要主武器）
	/// </summary>
	public bool IsAssistantSkill(uint skillId)
	{
		SkillProtoClient skill = GetSkillProto(skillId);
		return IsAssistantSkill(skill);
	}

	public bool IsAssistantSkill(SkillProtoClient skill)
	{
		// The Self, Pet, Master and Friend search types make a skill an assistant skill; a null
		// prototype gives false.
		return skill != null && (skill.m_targetSearchType == TargetSearchType.Self// 自身
			|| (skill.m_targetSearchType == TargetSearchType.Pet || skill.m_targetSearchType == TargetSearchType.Master) // 宠物
				|| skill.m_targetSearchType == TargetSearchType.Friend // 朋友
					);
	}

    /// <summary>
    /// 判断是否是攻击技能
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public bool? IsAttackSkill(uint skillId)
    {
        // Gives a three-way answer: null when the id has no prototype (including after
        // Uninitialize), false for the same four search types that IsAssistantSkill accepts, and
        // true for every other known skill.
        if (m_skillProtos!=null&&m_skillProtos.ContainsKey(skillId))
        {
            SkillProtoClient skill = m_skillProtos[skillId];
            if (skill.m_targetSearchType == TargetSearchType.Self
                 || ((skill.m_targetSearchType == TargetSearchType.Pet || skill.m_targetSearchType == TargetSearchType.Master)
                     || skill.m_targetSearchType == TargetSearchType.Friend))
            { 
            	return false;
            }
            return true;	               
        }

        return null;
    }

    public bool IsTriggerSkill(SkillProtoClient skillProto)
    {
        bool b = false;
        if (skillProto != null)
        {
            // The five touch types mark trigger skills; a null prototype gives false.
            if (skillProto.m_skillType == SkillType.BeTargetTouch || skillProto.m_skillType == SkillType.DeadTouch
                || skillProto.m_skillType == SkillType.NotTargetTouch || skillProto.m_skillType == SkillType.ReleaseSkillTouch
                || skillProto.m_skillType == SkillType.TargetTouch)
            {
                b = true;
            }
        }

        return b;
    }

    public bool IsImmediateSkill(SkillProtoClient skillProto)
    {
        if (skillProto != null)
        {
            // A global cooldown of -1 or any non-active type makes the skill immediate. So a Spell
            // with cooldown -1 is immediate, while a Spell with any other cooldown is not.
            if (skillProto.m_globalCD == -1 || !SkillManager.Instance.IsActiveSkill(skillProto.m_skillType))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断是否有碰撞或冲刺效果
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public uint IsHaveCatchOrSprintEffect(uint skillId)
    {
        return IsHaveCatchOrSprintEffect(GetSkillProto(skillId));
    }

	/// <summary>
	/// Returns 0, 1 or 2 from the first relevant effect. Only effect entries stored as doubles are
	/// read, each converted to an int effect id. The first effect of type 7 gives 1 when its Param1
	/// is 0 and 2 otherwise, the first of type 5 gives 1, and whichever comes first ends the scan.
	/// For example, effects [type 3, type 7 with Param1 0.5] give 2; no matching effect, no effects
	/// or a null prototype give 0.
	/// </summary>
	public uint IsHaveCatchOrSprintEffect(SkillProtoClient skillProto)
	{
		uint isCanCatch = 0;
		if (skillProto != null)
		{
			DataTable effectsData = skillProto.m_effects;
			if (effectsData != null)
			{
				for (int i = 0; i < effectsData.GetArrayCount(); i++)
				{
					if (effectsData.Contains(i, DataTable.DataType.Double))
					{
						int skillEffectId = (int)effectsData.Get<double>(i);
						Database.SkillEffect skillEffectLuaData = Database.SkillEffect.Get(skillEffectId);
						if (skillEffectLuaData != null)
						{
							if (skillEffectLuaData.EffectType == 7)
							{
								if (skillEffectLuaData.Param1 == 0.0f)
								{
									isCanCatch = 1;
								}
								else
								{
									isCanCatch = 2;
								}
								break;
							}
							else if (skillEffectLuaData.EffectType == 5)
							{
								isCanCatch = 1;
								break;
							}
						}
					}
				}
			}	
		}

		return isCanCatch;
	}
}
