using PelnoTra;
using PelroTo;
using UnityEngine;


namespace PelnoTra
{
    public enum PetType
    {
        /// <summary>
        /// UnDefine is -1 so that 0 means SystemPet.
        /// </summary>
        UnDefine = -1,
        SystemPet = 0,
        SkillPet,
    }

    public enum RoleState
    {
        /// <summary>
        /// Undefined holds 0, so a default-initialised field reads as no state.
        /// </summary>
        Undefined=0,
        Invincible,    //!< 无敌
        PKProtect,     //!< PK保护
        Dizzy,         //!< 眩晕
        Freeze,        //!< 冰冻
        Deform,        //!< 变形
        Silence,       //!< 沉默
        Disarm,        //!< 缴械
        Blur,          //!< 模糊
        TransformTo,   //!< 技能变前
        TransformBack, //!< 技能变后
        Immunity,      //!< 免疫
        MonsterWalk,   //!< 怪物走路
        MonsterRun,    //!< 怪物跑步
        Repel,         //!< 击退
        Catch,         //!< 擒拿
        RedName,       //!< 红名
        NoMove,        //!< 不可移动
        /// <summary>
        /// Count equals the number of states before it, which suits it as an array size; new states
        /// go above it.
        /// </summary>
        Count,         //！< 角色状态数量
        // The size of the state-pair table.
        kMaxPriority = Count,
    }

    public enum SkillStateType
    {
        UNKNOW = 0,
        SPELL,
        SPRINT,
        USESTATE,
        MISSILE,
        RESULT,
        /// <summary>
        /// COUNT is the number of skill state kinds and must stay last.
        /// </summary>
        COUNT,
    }

    /// <summary>
    /// How one priority state stands to another: the second may join the first, may not, or
    /// replaces it.
    /// </summary>
    public enum EStateTransAbleFlag : byte
    {
        TF_ENABLE = 0,
        TF_NO_ENABLE,
        TF_MUTEX,
    }

    internal enum StateTransType
    {
        /// <summary>
        /// NoMutex is the zero value, so an unset transition type means no mutual exclusion.
        /// </summary>
        NoMutex = 0,
        NoTrans,
        CanTrans,
    }
}
