/*
 * Collects shared enums for fonts, targets, wealth, exchange, recharge, achievements, platform
 * actions, resources and object handle state, plus two callback delegates. Several enums give
 * aliases to existing values, so two names can share one number and compare equal.
 */
using Common;

public enum TBoldFontType
{
    None = -1,
    Button = 0,
    Corner,
    Icon,
    Title,
    Yellow,
    Default,
    Count,
    /// <summary>
    /// End is the same value as Count (6), one past Default.
    /// </summary>
    End = Count,
}


public enum TargetType			// 目标类型 
{
	All		= 0,		// 所有类型
	Player	= 1,		// 玩家
	Monster	= 2,		// 怪物
	Pet		= 3,		// 宠物
}

public enum TargetSearchType
{
	Enemy = 0,
	Self = 1,
	Master = 2,
	Pet = 3,
	EnemyCircleAOE = 4, 
	SelfPosEnemy = 5,
	Friend = 6,
	EnemySectorAOE = 7,
	EnemyLineSectorAOE = 8,	
	EnemyRectangleAOE = 9,
	EnemyLineRectangleAOE = 10,
	EnemyPosCircleAOE = 11,
	EnemyPosLineSectorAOE = 12,
	/// <summary>
	/// None is declared last but is -1, apart from the search kinds 0 to 12.
	/// </summary>
	None = -1,
}

public enum TragetDefine
{
	Undefine	= 0,
	Knight		= 1,
	Magician	= 2,
	Bravo		= 3,
	SoulReaper	= 4,
	Mechanic	= 5,
	/// <summary>
	/// TragetDefine skips 6, 7 and 9, so Count (14) is one past Atcion, not the number of entries.
	/// </summary>
	Pet			= 8,
	Npc			= 10,
	Monster		= 11,
	Boss		= 12,
	Atcion		= 13,
	Count		= 14,
}


public enum WealthType
{
    Gold = 1,				// 金币
    BindGold = 2,			// 绑定金币
    Diamond = 3,			// 钻石
    Prestige = 4,			// 声望
    Honor = 5,				// 荣誉
    BindDiamond = 6,        // 绑定钻石
	PurpleEssence = 7,		// 紫色精华
	GoldenEssence = 8,		// 金色精华
	Exploit = 9,			// 战功
	Integral = 10,			// 积分
	MagicCrystal = 11,		// 魔晶石
    /// <summary>
    /// Count is one past MagicCrystal (11). Values start at 1, so no member is 0.
    /// </summary>
    Count = 12,
}

/// <summary>
/// 资源兑换类型
/// </summary>
public enum ResExchangeType
{
	Undefine = 0,
	Normal,					// 普通类型请求
	MagicCrystal,			// 魔晶石兑换 
	/// <summary>
	/// None is another name for Undefine (0). Normal is 1 and MagicCrystal is 2.
	/// </summary>
	None = Undefine,
}

/// <summary>
/// 充值类型
/// </summary>
public enum TRechargeType
{
	cash = 0,	// 现金
	props = 1,	// 道具	现金购买道具
	packs = 2,	// 卡牌
	all = 3,
	cash2 = 4,	// 不享受首冲双倍 不享受折扣， 只有积分
}

public enum TRechargeEvent
{
	TryPay,
	SDKPayCallback,
	U2GS_ReqRecharge,
	GS2U_RespRechargeAck,
	GS2U_RequestRechargeHasGiftIDListAck,
}

/// <summary>
/// 成就类型
/// </summary>
public enum achievement_type
{
	/// <summary>
	/// The values are neither in order nor contiguous, and small codes mix with codes in the
	/// hundreds, so the enum cannot be treated as a dense range.
	/// </summary>
	Level				= 0,
	Sign				= 1,
	MisionNum			= 104,
	Goldcoins			= 204,
	integral			= 205,
	MountCollection		= 206,
	KillBoss			= 307,
	PetStar				= 3,
	KillMonster			= 309,
	Copyclearance		= 5,
	Strengthen			= 316,
	Recast				= 305,
	Gemstone			= 7,
	UploadPhoto			= 8,
	FriendImpression	= 9,
	LuckyCoin			= 10,
	ClickLike			= 510,
	JoinLegion			= 12,
	JoinSoulpartner		= 13,
	LatestFashion		= 209,
	FriendNum			= 210,
}

/// <summary>
/// 平台处理类型
/// </summary>
public enum PLATFORM_DEAL_TYPE
{
	PDT_NULL				= 0,
	PDT_USERCENTER			= 1,
	PDT_WEBBBS				= 2,
	PDT_WEBBACKUP			= 3,
	PDT_WEBTOTAL			= 4,
	PDT_TOTAL_CREATEROLE	= 5,
	PDT_TOTAL_ENTERGAME		= 6,
	PDT_LEVEL_CHANGE		= 7,
	PDT_GAME_ACTIVE			= 8,
	PDT_WEBURL				= 9,
	PDT_FB					= 10,
	PDT_BAHA				= 11,
	PDT_OFFICE				= 12,
	PDT_CUSTOMERCENTER		= 13,
	PDT_COMPLETED_TUTORIAL	= 14,
	/// <summary>
	/// PDT_MAX is one past PDT_COMPLETED_TUTORIAL.
	/// </summary>
	PDT_MAX					= 15,
}

/// <summary>
/// 资源类型
/// </summary>
public enum ResourceType
{
	Item		= 0,
	Equip		= 1,
	Skill		= 2,
	Public		= 3,
	Expression	= 4,
	Login		= 5,
	MainMenu	= 6,
	Tittle		= 7,
	Count		= 8,
	/// <summary>
	/// Pic and Icon reuse 0 and 1, so ResourceType.Pic equals ResourceType.Item, and converting
	/// such a value to text may give either name.
	/// </summary>
	Pic = Item,
	Icon = Equip,
}

public enum UObjectHandleState
{
	UNKNOW	= 0,
	LOADING	= 1,
	NORMAL	= 2,
	DELETE	= 3,
}

public delegate void OnTimeout();

/// <summary>
/// Handlers receive the two flags state and zWrite and return nothing.
/// </summary>
public delegate void OutlineEventHandler(bool state, bool zWrite);
