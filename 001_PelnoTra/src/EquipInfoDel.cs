/// <summary>
/// Called with the equipment picked in EquipSelectPanel.
/// </summary>
public delegate void EquipInfoDel(Goods.EquipInfo info);
