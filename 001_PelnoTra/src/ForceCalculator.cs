/*
 * Computes an equipment piece's power value. The base power of the Battlepower row for the item
 * level is scaled by quality. For each affix whose prop type is 2 to 4, equipaddpower is added in
 * proportion to m_propValue / Max2. The total is multiplied by the equipment's battlepower_add.
 * Any failed lookup leaves 0.
 */
using Database;
using Goods;
using UICommon;

public class ForceCalculator
{
    /// <summary>
    /// Inclusive range of m_propType values that add affix power.
    /// </summary>
    private const int addPropsBegin = 2;
    private const int addPropsEnd = 4;
    /// <summary>
    /// 计算一件装进的战力
    /// </summary>
    /// <param name="equip"></param>
    /// <returns></returns>
    public static float GetEquipForce(EquipInfo equip)
    {
        float force = 0;
        if (equip != null)
        {
            Database.Equipment equipItem = Database.Equipment.Get((int)(equip.m_id));

            if (equipItem != null)
            {

                Battlepower equipForce = Battlepower.Get(equipItem.ItemLevel);

                if (equipForce != null)
                {
                    // Example: base power 100 and a quality improve of 0.2 give 120. An affix at
                    // its Max2 value with equipaddpower 40 brings that to 160, and battlepower_add
                    // 1.5 makes 240.
                    float qualityImprove = GoodsValue.GetQualityImprove(equip.m_quality) + 1;
                    force += equipForce.equipbasepower * qualityImprove;
                    var equipInfo = equip.info;
                    if (equipInfo != null)
                    {
                        for (int i = 0; i < equipInfo.Count; i++)
                        {
                            if (equipInfo[i].m_propType >= addPropsBegin && equipInfo[i].m_propType <= addPropsEnd)
                            {
                                EquipAffixes item = Database.EquipAffixes.GetByIdAndLevel((int)equipInfo[i].m_affixId, equipItem.ItemLevel);
                                if (item != null)
                                {
                                    force += equipForce.equipaddpower * (equipInfo[i].m_propValue / item.Max2);
                                }
                            }
                        }
                    }
                }
                // Also runs when no Battlepower row was found, in which case force is still 0.
                force *= equipItem.battlepower_add;
            }
        }
        return force;
    }

    /// <summary>
    /// 追加参数计算战力函数,一般和数据库对接使用
    /// </summary>
    /// <param name="equipId"></param>
    /// <param name="equipQuality"></param>
    /// <param name="isBind"></param>
    /// <returns></returns>
    public static float GetEquipForce(int equipId, int equipQuality, bool isBind)
    {
        // Builds an EquipInfo through EquipProduced and scores it with the overload above.
        return GetEquipForce(EquipProduced.ProduceEquip(equipId, equipQuality, isBind));
    }
}
