using Common;

namespace Goods
{
	/// <summary>
	/// 容器类型
	/// </summary>
    public enum ContainerType
    {
		/// <summary>
		/// Item_Location_Count is 10, one past the last real location, and must stay last.
		/// </summary>
		UnDefine						= 0,
        Item_Location_Bag				= 1,  // 包裹
        Item_Location_Storage			= 2,  // 仓库	
        Item_Location_Equip_Bag			= 3,  // 装备背包	
        Item_Location_Equip_Storage		= 4,  // 装备仓库
		Item_Location_Recycle			= 5,  // 物品回收员
		Item_Location_Dress				= 6,  // 物品装备	   
        Item_Location_Gem_Bag			= 7,  // 宝石
        Item_Location_Gem_Storage		= 8,  // 背包
		Item_Location_Gem_Dress			= 9,  // 镶嵌
		/// <summary>
		/// Other names the panels use for the locations above; none adds a location.
		/// </summary>
		Item_Location_Backpack = Item_Location_Bag,
		Item_Location_Equip_Backpack = Item_Location_Equip_Bag,
		Item_Location_Gem_Backpack = Item_Location_Gem_Bag,
		kBackpack = Item_Location_Equip_Bag,
		kReChargeBackpack = Item_Location_Dress,
		BAG_EQUIPMENT = Item_Location_Dress,
		Item_Location_Count				= 10,
    }

}
