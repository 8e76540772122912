/*
 * Plain data holder for one skill's client-side settings: costs, targeting and area, cooldowns,
 * casting and interrupt rules, damage types, and the names of the animations, effects and sounds
 * it plays. It has no behaviour of its own; every value is set by whatever fills it.
 * SkillCache.SetHpPercent fetches one from SkillManager by skill id and only checks that it exists
 * before splitting hit percentages.
 */
using System;
using System.Collections.Generic;
using Common;

public class SkillProtoClient
{
    public uint m_skillID;
    public SkillClass m_skillClass;
    public int m_baseLevel;
    public int m_nextLevelPlus;
    public int m_studySkill;
    public int m_maxLevel;
    public uint m_level;
    public uint m_maxCount;
    public int m_coutTime;
    public int m_moneyCost;
    public int m_credit;
    public int m_skillTree;
    public int m_weaponNeed;
    public float m_manaCost;
    public float m_energyCost;
    public float m_courageCost;
    public bool m_aggressivity;
    public SkillSchool m_school;
    public TargetSearchType m_targetSearchType;
    public TargetType m_targetType;
    public float m_range;
    public AOEType m_isAoe;
    public float m_aoeRange;
    public float m_aoeAngle;
    public int m_aoeMaxAffect;
    public float m_cd;
    public int m_baseCd;
    public int m_cdGrounp;
    public int m_globalCD;
    public SkillType m_skillType;
    public int m_misc;
    public float m_triggerChangce;
    public DataTable m_triggerType;
    public int m_triggerCondition;
    public int m_triggerTarget;
    public int m_createAoe;
    public int m_castDuration;
    public bool m_canHasteCast;
    public SpellInterrupt m_spellInterrupt;
    public bool m_combatCast;
    public int m_durationTimes;
    public bool m_castStep;
    public int m_effectTimes;
    public DamageType m_damageType;
    public PlusDamageType m_plusDamageType;
    public int m_skillHate;
    public HitSpec m_hitSpec;
    public int m_useSpec;
    public string m_skillName;
    public string m_skillDesc;
    public string m_skillIcon;
    public string m_action;
    public string m_prepareAction;
    public string m_prepareSfx;
    public float m_prepareSfxScal;
    public string m_prepareSfxSlot;
    public string m_sprintAction;
    public string m_sprintSfx;
    public float m_sprintSfxScal;
    public string m_sprintSfxSlot;
    public string m_attackSfx;
    public float m_attackSfxScal;
    public float m_attackSfxTime;
    public string m_missileSfx;
    public float m_missileSfxScal;
    public string m_missileSfxSlot;
    public string m_beAttackSfx;
    public float m_beAttackSfxScal;
    public string m_SkillBeAtkSlots;
    public float m_SkillMissileSpeed;
    public UInt32 m_SkillMissileSfxType;
    public UInt32 m_skillMissileSfxMode;
    public int m_beAttackSfxNum;
    public string m_absorbSfx;
    public float m_absorbSfxScal;
    public string m_absorbSlot;
    public string m_atkSound;
    public float m_baseAccelerator;
    public UInt32 m_comboGroupId;
    public UInt32 m_hidden;
    public int m_cast_shake;
    public int m_hit_shake;
    public UInt32 m_confictGroup;
    /// <summary>
    /// SkillCache reads effect ids from Database.Skill.Effects rather than from this field.
    /// </summary>
    public DataTable m_effects;
    public int m_cdFactor;
    public int m_costFactor;
    public int m_castFactor;
    public int m_afterCast;
    public int m_bossAlert;
    public bool m_isHandClick;
    public int m_isNeedAtSound;
    public string m_skillMoveAnimation;
    private List<string> _m_attackSfxSlots;
    public bool m_isLowestPriority;
    public bool m_noUse;

    /// <summary>
    /// Plain get/set over the private list; no copy is made, so a caller that changes the returned
    /// list changes this object.
    /// </summary>
    public List<string> m_attackSfxSlots { get { return _m_attackSfxSlots; } set { _m_attackSfxSlots = value; } }

    /// <summary>
    /// Pairs each sound name with an integer delay for the charge, action, prepare, missile,
    /// be-attacked and absorb stages.
    /// </summary>
    public struct SFXCfg
    {
        public string ChargeSound;
        public int ChargeDelay;
        public string ActionSound;
        public int ActionDelay;
        public string PrepareSound;
        public int PrepareDelay;
        public string MissileSound;
        public int MissileDelay;
        public string BeAtkSound;
        public int BeAtkDelay;
        public string AbsorbSound;
        public int AbsorbDelay;
    }

    // 配表数据 
    public DataTable m_skillData;
    // 需要使用的技能条件
    public DataTable m_autoSkillCondition;
    /// <summary>
    /// 技能编辑器下载音效配表
    /// </summary>
    public SFXCfg m_sfxCfg;
}
