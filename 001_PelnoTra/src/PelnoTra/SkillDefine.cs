/// <summary>
/// 技能类型
/// </summary>
public enum SkillType
{
    /// <summary>
    /// Begin shares value 0 with Passive, so a switch cannot list both.
    /// </summary>
    Begin = 0,
    Passive = 0,			// 被动技能
    Instant = 1,			// 瞬发技能
    Spell = 2,				// 吟唱技能(读条技能)
    Guide = 3,				// 引导技能(X次瞬发技能)
    SubInstant = 4,			// 二次瞬发技能(能量技能)
    TargetTouch = 5,		// 目标接触
    NotTargetTouch = 6,		// 非目标接触
    BeTargetTouch = 7,		// 被目标接触
    ReleaseSkillTouch = 8,  // 释放技能接触被动
    DeadTouch = 9,			//死亡接触被动 
    BuffCall = 10,			// buff释放技能被动
    KillTouch = 11,
    /// <summary>
    /// End is implicit and equals 12, one past KillTouch.
    /// </summary>
    End
}

public enum SkillUse
{
    /// <summary>
    /// Use is 0, so a skill counts toward the score unless it is marked otherwise.
    /// </summary>
    Use = 0,			// 评分使用
    NoUse = 1,			// 评分不使用
}

/// <summary>
/// 技能分类，被动技能都属于系统技能
/// </summary>
public enum SkillClass
{
    /// <summary>
    /// Values are explicit from 1, so 0 never names a class.
    /// </summary>
    Kngiht = 1,		// 骑士
    Wizard = 2,		// 魔法师
    Assassin = 3,	// 刺客
    Reaper = 4,		// 死神
    Monster = 5,	// 怪物技能
    Pet = 6,		// 宠物技能
    Guild = 7,		// 公会技能
    Item = 8,		// 道具技能
    System = 9,		// 系统技能
    Transform = 10,	// 变身技能
    AfterTransform = 11, // 转身后技能
	Mount = 12,		// 坐骑技能
	Diamond	= 13,	// 钻石技能
	GodWeapon = 14, // 神兵技能
}

/// <summary>
/// 技能的角标
/// </summary>
internal enum skillicon
{
    /// <summary>
    /// undefine is 0, so no mark is shown by default.
    /// </summary>
    undefine = 0,
    Appear = 1,
    Disappear = 2
}

/// <summary>
/// 技能标记类型
/// </summary>
public enum SkillTypeMark
{
    /// <summary>
    /// Undefine is 4 and is not the zero value; Talent comes after it.
    /// </summary>
    Active = 0,
    Passive = 1,
    TransformSkill = 2,
    GodWeapon = 3,
    Undefine = 4,
    Talent = 5,
    InitiativeSkill = Active,
}

internal enum SkillNewMark
{
    /// <summary>
    /// New is -1 rather than 0, so an unset value reads as neither mark.
    /// </summary>
    New = -1,
    Old = 1,
}

/// <summary>
/// 技能变化类型
/// </summary>
public enum SkillChangeType
{
    /// <summary>
    /// Error is 2 and is kept apart from the two real changes.
    /// </summary>
    Add = 0,
    Delete = 1,
    Error = 2,
}

/// <summary>
/// 技能槽状态
/// </summary>
internal enum SlotState
{
    /// <summary>
    /// levellock is 0, so a slot reads as locked until it is set.
    /// </summary>
    levellock = 0,
    empty = 1,
    equiped = 2,
}

public enum TrigerTarget
{
    /// <summary>
    /// Values from 0 to 3 are fixed and explicit.
    /// </summary>
    UnconcernedSkill = 0,
    MainTarget = 1,
    UnconcernedOwer = 2,
    SkillOwer = 3,
}

public enum SkillSchool
{
	/// <summary>
	/// Chaos is 0, so an unset school reads as mixed.
	/// </summary>
	Chaos = 0,		// 混乱属性（老的物理和魔法都为这个）
	Physics = 1,	// 物理属性
	Magic = 2,		// 魔法技能
}

public enum SpellInterrupt
{
	/// <summary>
	/// Default is 0, so an unset field uses the skill's own rule.
	/// </summary>
	Default = 0,		// 技能默认的计算方式
	CannotMove = 1,		// 不能移动
	CanMove = 2,		// 能移动	
}


/// <summary>
/// 技能飞行类型
/// </summary>
public enum SkillFlyType
{
	/// <summary>
	/// None is 0, so an unset field means no flight.
	/// </summary>
	None		= 0,
	Missile 	= 1,	// 弹道
	Absorb		= 2,	// 直接吸收(目前貌似还没用到)
}

/// <summary>
/// 技能弹道类型
/// </summary>
public enum SkillMissileSfxMode
{
	/// <summary>
	/// The mode numbers in the comments are each value plus one.
	/// </summary>
	TargetOne				= 0,	// 1.发射一个特效飞向一个目标
	Sputter					= 1,	// 2.进溅效果，有主目标，特效飞向主目标的同时在其周围固定距离创建其他aoe目标
	MultTarget				= 2,	// 3.发射多个特效，每个特效飞向一个目标
	ChainLightning			= 3,	// 4.发射一个特效，飞向目标后弹跳，依次弹跳到多个目标
	ChainLightningTogether	= 4,	// 5.连环闪电2，发射N个特效，反复来回飞向同一个目标
}

public enum SkillPanelState
{
    /// <summary>
    /// Only two states, 0 and 1.
    /// </summary>
    NomalState = 0,//0为正常状态
    HangUpState = 1//1为挂机状态
}

public enum RoleType
{
	/// <summary>
	/// Count is 9, one past Carrier.
	/// </summary>
	None		= 0,
	Player 		= 1, // 玩家
	Npc			= 2, // Npc
	Monster		= 3, // 怪物
	Collection	= 4, // 采集物
	UseItem		= 5, // 使用物品产生的Role
    Team        = 6, // 军团
	Pet			= 7, // 宠物
	Carrier		= 8,//特殊载体Role
	Count		= 9,
};


namespace PelnoTra
{
/// <summary>
/// 采集物类型
/// </summary>
public enum CollectType
{
	/// <summary>
	/// Numbering starts at 1, so 0 never names a collect type.
	/// </summary>
	CollectType = 1,		//采集
	UseItemType = 2,		//使用道具类型
	DropItemType = 3,		//掉落物品类型
	GuildCannonType = 4,	//公会大炮
	CrossServe1Type = 5,	//跨服战采集类型
	CrossServe2Type = 6,
	CrossServe3Type = 7,
	GuildResident = 8,		// 公会母巢
	GuildResidentCollect = 9,// 公会母巢采集物
}

public enum BuffEffectType
{
	/// <summary>
	/// Value 10 is unused; BuffEffectCount is 26, one past the highest effect.
	/// </summary>
	BuffEffectCommon					= 0,	// 通用
	BuffEffectInvincible				= 1,	// 无敌
	BuffEffectDizzy						= 2,	// 眩晕
	BuffEffectFreeze 					= 3,	// 冻结
	BuffEffectDeform					= 4,	// 变形
	BuffEffectSilence					= 5,	// 沉默
	BuffEffectDisarm					= 6,	// 缴械
	BuffEffectSlowdown					= 7,	// 减速
	BuffEffectPKProtect					= 8,	// PK保护效果
	BuffEffectTriggeSkill				= 9,	// 出发一个技能的成果，只能是第一个技能的加成效果
	BuffEffectRedName					= 11,	// 红名
	BuffEffectHurtToHp					= 12,	// 伤害转化为Hp
	BuffEffectChangeHp					= 13,	// 改变血量
	BuffEffectChangeMp					= 14,	// 改变蓝量
	BuffEffectBlur						= 15,	// 模糊受击效果
	BuffEffectAbsorb					= 16,	// 吸收伤害
	BuffEffectTransform					= 17,	// 变身效果
	BuffEffectTransSkill				= 18,	// 变身技能效果
	BuffEffectModifyPower				= 19,	// 增减玩家军团总战力
	BuffEffectImmunity					= 20,	// 免疫效果
	BuffEffectImmunityPos				= 21,	// 免疫全身效果
	BuffEffectNoControl					= 22,	// 不受控制
	BuffEffectCallSkill					= 23,	// buff释放技能
	BuffEffectNoMove					= 24,	// buff锁定不可移动
	BuffEffectSneer						= 25,	// 嘲讽
	BuffEffectCount						= 26

};
}

public enum PlusDamageType	//技能造成额外伤害效果类型
{
	/// <summary>
	/// None is 0, so an unset type means no extra damage.
	/// </summary>
	None = 0,	//无附加伤害
	Holy = 1,	//神圣伤害
	Physical = 2,//物理伤害
	Shadow = 3,	//暗影伤害
	Elemental = 4,//元素伤害
	Chaos = 5//混乱伤害
}

namespace PelnoTra
{
public enum BuffShowTime
{
	/// <summary>
	/// OnCreate is 0 and is the default when unset.
	/// </summary>
	OnCreate = 0, // 添加到Role上显示
	OnSkillHit = 1, // 技能命中显示
}

public enum FSMPrepareType
{
	/// <summary>
	/// COUNT is implicit and equals 4.
	/// </summary>
	UNKNOW = 0,
	USESKILL = 1,
	USEITEM,
	COLLECT,
	COUNT,
};
}

public enum TNodeType
{
	/// <summary>
	/// None is -1; extended node kinds start at 100 so they never collide with the basic kinds.
	/// </summary>
	None		= -1,
	Text		= 0,	// 文本节点
	Player		= 1,	// 玩家节点
	Item		= 2,	// 装备类物品节点
	Image		= 3,	// 图片节点
	Position	= 4,	// 导航节点
	Equipment	= 5,	// 装备节点
	Private		= 6,	// 私聊节点
	Audio		= 7,	// 语音节点
	Team		= 8,

	PlayerEx	= 100,
	TextEx		= 101,
	ImageEx		= 102,
	ChannelEx	= 103,
	TextColor   = 104,
	Word=105,
	Receiver = 106,
	SenderColor = 107,
	Refresh = 108,
};

public enum TFriendType
{
    /// <summary>
    /// None is -1 so that 0 to Count-1 can index the friend lists directly.
    /// </summary>
    EFriendType_None = -1,
    EFriendType_Friend = 0, 	    //好友 范围内，无限制
    EFriendType_Temp = 1,  		    //临时好友 临时会话添加 范围内，限制50
    EFriendType_Black = 2, 		    //黑名单  范围内，限制50
    EFriendType_Nearby = 3, 	    //附近玩家 无限制。需排除 临时会话、好友、黑名单。
    EFriendType_Count = 4,
    GameFriend = EFriendType_Friend,
};

/// <summary>
/// 军团的类型
/// </summary>
public enum TeamType
{
    /// <summary>
    /// NormalTeam is 0, so an unset team reads as a player team.
    /// </summary>
    NormalTeam = 0,//正常军团，一般为玩家所有
    SystemTeam = 1,//系统军团，怪物所有
    PartnerTeam = 2
}

/// <summary>
/// 伙伴关系
/// </summary>
public enum PartnerRelation
{
    /// <summary>
    /// TeamLeader is 9, leaving 2 to 8 unused.
    /// </summary>
    Undefine = -1,  //未定义
    Member = 0,     //成员
    Self = 1,       //自己
    TeamLeader = 9, //军团长
}

/// <summary>
/// StateLogic 状态
/// </summary>
public enum HUDShowType
{
    /// <summary>
    /// None is 0 and the later values are implicit.
    /// </summary>
    None = 0,
    DarkLand,
    CrossServerBattle,
}

	// 宠物状态
	public enum PetState
	{
		/// <summary>
		/// Count is 4, one past Follow.
		/// </summary>
		NONE	= 0,
		Active	= 1,	// 主动
		Passive	= 2,	// 被动
		Follow	= 3,	// 跟随
		Count	= 4,
	}

	// 宠物召唤状态
	public enum PetCallState
	{
		/// <summary>
		/// Count is 3, one past CallBack.
		/// </summary>
		NONE	= 0,
		CallOut	= 1,
		CallBack	= 2,
		Count	= 3,
	}

// 武器类型
public enum WeaponType
{
	/// <summary>
	/// Values 1 to 4 are main-hand types and 5 to 8 are off-hand types.
	/// </summary>
	NoNeed				= 0,	// 不用设置
	MainHandSword		= 1,	// 主手剑类
	MainHandWand		= 2,	// 主手杖类	
	MainHandSickle		= 3,	// 主手镰类
	MainHandDoubleKnife	= 4,	// 主手双刀类
	SecondHandShield	= 5,	// 副手盾类
	SecondHandSphere	= 6,	// 副手球类
	SecondHandStone		= 7,	// 副手石类
	SecondHandShortSpines = 8,	// 副手短刺类
}

public enum ShowType
{
    /// <summary>
    /// Values run from 0 to 5 with no gaps.
    /// </summary>
    NPCDialogBoxPanel	= 0,    // 对话面板
    TaskCompleted		= 1,    // 任务完成
    LevelUp				= 2,    // 玩家等级提升
    ChapterCompleted	= 3,    // 副本结束
    EquipmentPanel		= 4,    // 装备获取
	ForceChange			= 5,	// 武力值变化
}

/// <summary>
/// 角色属性
/// </summary>
public enum RolebaseAttribute
{
	// code define in rucksack.proto PropType
	PubProp_Start = 0,

    GuildID = 1,//公会ID
    GuildLevel = 2,//公会等级
    GuildName = 3,//公会名称
    TeamID = 4,//军团ID 
    GroupID = 5,//合服后的编号即奖励发放的联盟编号

    /// <summary>
    /// _FashionBegin and _FashionEnd share values with the first and last fashion slots, so the
    /// range 6 to 8 is inclusive.
    /// </summary>
    _FashionBegin = 6,
    FashionMajorHand    = 6,	//主手时装id
	FashionMinorHand    = 7,	//副手时装id
	FashionClothes      = 8,	//衣服时装id
	_FashionEnd = 8,

    TitleSlot1 = 9,
    TitleSlot2 = 10,
    TitleSlot3 = 11,
    TitleColorSlot = 12,
    TitleFloorSlot = 13,
    /// <summary>
    /// 钻石技能水晶等级
    /// </summary>
    DiamondSpriteLevel = 14,
    /// <summary>
    /// 时装激活标识
    /// </summary>
    FashionFlag = 15,

	PetReborn = 16,//宠物转生
	/// <summary>
	/// 限时称号
	/// </summary>
	LimiteTitle = 17,

    /// <summary>
    /// 翅膀等级
    /// </summary>
    WingLevel = 18,

	DarknessCamp = 19,

	/// <summary>
	/// PubProp_End is 20, one past the last public property.
	/// </summary>
	PubProp_End = 20,



    /// <summary>
    /// Private properties sit from 10000; 10012 is unused; PriProp_End is 10022, one past the last.
    /// </summary>
    PriProp_Start = 10000,
    PriProp_Reputation = 10001,
    PriProp_Achieve = 10002,
    PriProp_Honor = 10003,						// PK声望 [声望竞技场的发奖	 是本次转生获得的最大值]
    PriProp_CopyMapDropOdd = 10004,			// 副本掉落的概率
    PriProp_RoleCreateTime = 10005,			// 角色创建时间(暂时给前端查询注册时间/角色年龄)
    PriProp_CopyMapDropMax = 10006,			// 副本掉落最大的数量
    PriProp_PetSkillLucky = 10007,			// 宠物吸收幸运
    PriProp_PreRecharge = 10008,				// 首冲
    PriProp_PlayerForce = 10009,				//玩家战力
    PriProp_LoopTaskProcess = 10010, // 圆环任务进度
    PripProp_PlayerKillValue = 10011, //杀戮值	
    PriProp_PetForce = 10013, //宠物战力
    PriProp_PlayerKpNum = 10014,				// 战斗点赞计数
    PriProp_WingExp = 10015,					// 人物羽毛经验
    PriProp_ArenaValue = 10016,				// 竞技场积分/段位
    PriProp_OnLineTime = 10017,				// 在线时间
    PriProp_OnLineReward = 10018,				// 在线领取序列
    PriProp_DailySignIn = 10019,				// 每天签到
    PriProp_DailySignInReward = 10020,		    // 签到奖励序列
    PriProp_GMSwitch = 10021,					// gm开关

    PriProp_End = 10022,

	OldAttribute = 20000,

    /// <summary>
    /// Old attributes are offsets from 20000; for example Level is 20006.
    /// </summary>
    Code = OldAttribute + 1,
	RoleID = OldAttribute + 2, // RoleID
    Name = OldAttribute + 3,	 //角色名字
    M_x = OldAttribute + 4,	//坐标
    M_y = OldAttribute + 5,

    Level = OldAttribute + 6,                //等级
    Camp = OldAttribute + 7,                  //国家（阵营）
    Career = OldAttribute + 8,                  //职业
    Vip = OldAttribute + 9,
    Exp = OldAttribute + 10,                 //当前经验
    Hp = OldAttribute + 11,                 //hp
    HpPerecnt = OldAttribute + 12,		  //血量百分比(不同步至服务器)
    Mp = OldAttribute + 13,                 //MP
    MpPerecnt = OldAttribute + 14,		  //蓝量百分比(不同步至服务器)
    Sp = OldAttribute + 15,                 //体力
    MaxSp = OldAttribute + 16,                  //最大体力

    Gold = OldAttribute + 17,                 //铜钱
    BindGold = OldAttribute + 18,                   //绑定铜钱
    Diamond = OldAttribute + 19,                 //钻石
    Prestige = OldAttribute + 20,               //声望
    Honor = OldAttribute + 21,                 //功勋点
    BindDiamond = OldAttribute + 22,                   //绑定钻石
    Integral = OldAttribute + 23,			 // 积分钱币
    PurpleEssence = OldAttribute + 24,		 // 紫色精华
    GoldenEssence = OldAttribute + 25,		 // 金色精华
    MagicCrystal = OldAttribute + 26,		 // 魔晶石
    UnionContrib = OldAttribute + 27,         //军团贡献值
    LogicScale = OldAttribute + 28,			 // 逻辑尺度 - 战斗No-Base

    PKMode = OldAttribute + 29, 				 //0: 和平模式, 1: 组队模式, 2: 惩戒模式, 3: 追捕模式
    MountModelID = OldAttribute + 30,           //载体ID

    PerformanceHpPer = OldAttribute + 31,		// extern use
    PerformanceHp = OldAttribute + 32,		    // extern use

    CurEnergy = OldAttribute + 33,  //gamemap use, udp 广播			

    PlaneID = OldAttribute + 34, //地图唯一ID

    MaxExp = OldAttribute + 35, 
    CurCourage = OldAttribute + 36, //当前的勇气值
    MaxCourage = OldAttribute + 37,

    PripProp_PlayerExploit = OldAttribute + 38, //战功
    EquipWingModelID = OldAttribute + 39,           //背部翅膀的ID
    ServerName = OldAttribute + 40,           //服务器名字--DestRoleInfo 说明character分支请求这个数据，300000范围里有定义
    /// <summary>
    /// __EquipRefiningBegin shares 20041 with WeaponRefining; __EquipRefiningEnd is 20049, one past
    /// TrousersRefining, so the range excludes its end.
    /// </summary>
    __EquipRefiningBegin = OldAttribute + 41,//装备打造的开始！
    WeaponRefining = OldAttribute + 41,    //主手栏武器打造等级
    OffhandRefining = OldAttribute + 42,    //副手栏武器打造等级
    BreastplateRefining = OldAttribute + 43,    //铠甲栏铠甲打造等级
    BootRefining = OldAttribute + 44,    //靴子栏靴子打造等级
    RingRefining = OldAttribute + 45,    //戒子栏戒子打造等级
    NecklaceRefining = OldAttribute + 46,    //项链栏项链打造等级
    HelmetRefining = OldAttribute + 47,    //头盔栏头盔打造等级
    TrousersRefining = OldAttribute + 48,    //裤子栏裤子打造等级
    __EquipRefiningEnd = OldAttribute + 49,    //装备打造的结束！
    /// <summary>
    /// Count is 20050, one past the refining end marker.
    /// </summary>
    Count = OldAttribute + 50,

	/// <summary>
	/// Other names callers use for the entries above: the end marker, the base of the refining
	/// levels, the five title slots, the fashion range and the packed wing value.
	/// </summary>
	__Attribute_End = Count,
	RefiningWeapon = WeaponRefining,
	Title1 = TitleSlot1,
	Title5 = TitleFloorSlot,
	TitleSlot5 = TitleFloorSlot,
	HairID = _FashionBegin,
	SneakerID = _FashionEnd,
	WingModelID = WingLevel,
}

public enum SelectType
{
    /// <summary>
    /// Count is 3, one past OtherEquips.
    /// </summary>
    All = 0, //主要是用于战斗力比较 now in use （1）
    ContainAddAttribute = 1, //用于比较物品使用，战斗力包含AddAttribute,  now in use (3)
    OtherEquips = 2, //客户端服务器需要请求其他人装备属性展示（2）
    Count = 3,
}
