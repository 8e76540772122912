/// <summary>
/// 物品操作限制
/// </summary>
public enum ItemOperate
{
	/// <summary>
	/// ItemOperate values are powers of two, so restrictions combine with bitwise OR. For example,
	/// NoDiscard | NoDeal is 9, and UnDefine (0) has no bit set.
	/// </summary>
	UnDefine	= 0,
	NoDiscard	= 1,
	NoResolve	= 2,
	NoStorage	= 4,
	NoDeal		= 8,
}

/// <summary>
/// 物品类型
/// </summary>
public enum ItemTypeDefine
{
	/// <summary>
	/// ItemTypeDefine has no gaps from 0 to 21, with 0 for an undefined type.
	/// </summary>
	UnDefine		= 0,
	Normal			= 1,
	Drug			= 2,
	Material		= 3,
	Gem				= 4,
	Task			= 5,
	Fashion			= 6,
	Mount			= 7,
	Package			= 8,
	Function		= 9,
	Food			= 10,
	PetEgg			= 11,
	DiamondCard		= 12,
	PowerImpro		= 13,
	TreasurePic		= 14,
	TitleCard		= 15,
	MonthCard		= 16,
	ModiGuidName	= 17,
	CallMonster		= 18,
	UseTargetItem	= 19,
	DivineCard		= 20,
	ModiRoleName	= 21,
}

/// <summary>
/// 物品使用类型
/// </summary>
public enum ItemUseType
{
	/// <summary>
	/// ItemUseType has no gaps from 0 to 26. ItemUse_Unknow at 0 is what a default value reads as.
	/// </summary>
	ItemUse_Unknow			= 0,
	ItemUse_DoNothing		= 1,
	ItemUse_Buff			= 2,
	ItemUse_HPMP			= 3,
	ItemUse_Skill			= 4,
	ItemUse_PetEgg			= 5,
	ItemUse_GetBindedGold	= 6,
	ItemUse_OpenGift		= 7,
	ItemUse_LiBao			= 8,
	ItemUse_GetTask			= 9,
	ItemUse_GetMoney		= 10,
	ItemUse_GetEXP			= 11,
	ItemUse_AddExpByLevel	= 12,
	ItemUse_MultyExp		= 13,
	ItemUse_MountSkin		= 14,
	ItemUse_ItemLvUp		= 15,
	ItemUse_ProMonster		= 16,
	ItemUse_FashionShow		= 17,
	ItemUse_GetPrestige		= 18,
	ItemUse_Treasure		= 19,
	ItemUse_TitleSystem		= 20,
	ItemUse_MonthCard		= 21,
	ItemUse_TitleEffect		= 22,
	ItemUse_LuckValue		= 23,
	ItemUse_DarkLandTP		= 24,
	ItemUse_ReduceKillValue	= 25,
	ItemUse_ModifyRoleName	= 26,
}
