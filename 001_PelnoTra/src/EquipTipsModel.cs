/*
 * Data holder for one equipment tooltip: BaseTips fills it from the equipment instance (EquipInfo)
 * and its database row, then passes it to EquipTips for display; itemLevel and itemPrice start at
 * 1 and timeDesc starts empty until filled.
 */
using Goods;
using System.Collections.Generic;
using UICommon;
using UnityEngine;

public class EquipTipsModel
{
    public EquipInfo equipInfo;
    public int classId;                         //* 套装ID
    public int classCount;                      //* 套装装备个数
    public string itemName;                     //* 装备名字
    public string itemType;                     //* 装备类型
    public string itemDesc;                     //* 装备说明
    public int itemLevel = 1;                   //* 装备等级
    public int itemClasee;                      //* 装备职业
    public int itemQuality;                     //* 装备品质
    public bool isBind;                         //* 绑定
    public BaseTips.EquipOtherInfo curEquipInfo;//* 对比
    public List<Goods.Info> itemInfo;           //* 装备数据信息
    public GameObject clickObj;
    public string timeDesc = string.Empty;
    public int itemPrice = 1;                   //* 物品销售价格
}
