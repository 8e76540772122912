/*
 * Builds a display-only EquipInfo for an equipment id from its database row. It sets a fixed
 * quality or one derived from the row's quality type, adds base properties scaled by the quality
 * bonus and special affixes from the unique tier, then computes force and sorts the attributes.
 * BaseTips uses it for tooltips shown from an id rather than an owned item.
 */
using System.Collections.Generic;
using Goods;
using Database;

namespace UICommon
{
    /// <summary>
    /// 生成物品
    /// </summary>
    public class EquipProduced
    {
        public EquipProduced() { }

        /// <summary>
        /// 生成装备
        /// </summary>
        /// <param name="equipId"></param>
        /// <param name="equipQuality">装备品质，为负数时品质根据DB数据生成</param>
        /// <returns></returns>
        public static EquipInfo ProduceEquip(int equipId, int equipQuality, bool isBind)
        {
            // Stays null, and is returned as null, when the id has no database row.
            EquipInfo equip = null;
            Database.Equipment dbEquip = Equipment.Get(equipId);
            if (dbEquip != null)
            {
                equip = new EquipInfo();
                equip.isBind = isBind;
                equip.m_id = (uint)equipId;
                equip.m_randomPropsCount = dbEquip.propsCount;
                // A negative equipQuality takes the quality from the row's QualityType through
                // GetEquipQuality.
                equip.m_quality = (byte)(equipQuality >= 0 ? equipQuality : GetEquipQuality(dbEquip.QualityType));
                equip.replacetimes = 0;
                equip.info = new List<Goods.Info>();

                // The multiplier is 1 plus the quality's improvement, e.g. an improvement of 0.2
                // scales a Min of 100 to 120.
                float qManual = GoodsValue.GetQualityImprove(equip.m_quality) + 1;
                //淬炼属性
                AddBaseProps(dbEquip.PropType1, dbEquip.Min1, qManual, equip.info);
                AddBaseProps(dbEquip.PropType2, dbEquip.Min2, qManual, equip.info);
                AddBaseProps(dbEquip.PropType3, dbEquip.Min3, qManual, equip.info);
                AddBaseProps(dbEquip.PropType4, dbEquip.Min4, qManual, equip.info);
                AddBaseProps(dbEquip.PropType5, dbEquip.Min5, qManual, equip.info);
                //特殊属性（包括套装）
                AddParticualProps(dbEquip.UniqTierID, dbEquip.ItemLevel, equip.info);

                // Force is computed once all properties are in place, and the list is then sorted
                // with the backpack's attribute comparer.
                equip.equipForce = (int)ForceCalculator.GetEquipForce(equip);
                equip.info.Sort(new BackpackInfoManager.BpAttributeComparer());
            }
            return equip;
        }

        #region 计算函数
        /// <summary>
        /// Maps QualityType 0, 1, 2 and 3 to quality 0, 4, 5 and 3; any other type gives 0.
        /// </summary>
        static int GetEquipQuality(int type)
        {
            int quality = 0;
            switch (type)
            {
                case 0:
                    quality = 0;
                    break;
                case 1:
                    quality = 4;
                    break;
                case 2:
                    quality = 5;
                    break;
                case 3:
                    quality = 3;
                    break;
            }
            return quality;
        }

        static void AddBaseProps(int key, int value, float qualityImpro, List<Goods.Info> info)
        {
            if (key != 0 && value != 0)
            {
                Goods.Info attr = new Goods.Info();
                attr.m_propType = (int)GoodsValue.AttributeKind.Basic;
                attr.m_propKey = key;
                attr.m_propValue = value * qualityImpro;
                info.Add(attr);
            }
        }

        /// <summary>
        /// Affixes are looked up at the equipment's item level and missing ones are skipped; each
        /// entry takes the affix Min as its value and the affix id, and a nonzero MulityOrPlus sets
        /// m_calcType.
        /// </summary>
        static void AddParticualProps(int uniqTierID, int equipLv, List<Goods.Info> info)
        {
            if (uniqTierID != 0)
            {
                UniqTierProperty uniqProp = UniqTierProperty.Get(uniqTierID);
                if (uniqProp != null && uniqProp.uniqAffixs != null)
                {
                    for (int i = 0; i < uniqProp.uniqAffixs.Length; i++)
                    {
                        EquipAffixes affix = EquipAffixes.GetByIdAndLevel(uniqProp.uniqAffixs[i], equipLv);
                        if (affix != null)
                        {
                            Goods.Info attr = new Goods.Info();
                            attr.m_propType = (int)GoodsValue.AttributeKind.Special;
                            attr.m_propKey = affix.PropType;
                            attr.m_propValue = affix.Min;
                            attr.m_affixId = (ushort)uniqProp.uniqAffixs[i];
                            attr.m_calcType = affix.MulityOrPlus != 0 ? true : false;
                            info.Add(attr);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
