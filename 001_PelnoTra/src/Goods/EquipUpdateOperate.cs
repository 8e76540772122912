using Common;
using EquipmentDefine;

/// <summary>
/// 装备升级附加行为
/// </summary>
namespace Goods
{
	/// <summary>
	/// Starts at 1, so 0 never names an operation.
	/// </summary>
	public enum EquipUpdateOperate
	{
		Improve = 1,	// 装备升级
		Recast = 2,		// 装备重铸
		Enchant = 3,	// 附魔操作
	}
}
