/*
 * Turns server item messages into client-side backpack records. EquipInfo and ItemInfo are each
 * built from one network message, and BackpackInfo indexes the records both by unique id and by
 * slot index. EquipInfo's constructor filters and sorts the equipment's properties before it
 * computes a force score from the finished object. The properties must therefore be in place
 * before ForceCalculator runs.
 */
using System;
using System.Collections.Generic;
using Network.Messages;
using Common;
using Database;


namespace Goods
{
    public class GoodsInfoBase
    {
        public ulong m_uid;
        public uint m_id;        
        public byte m_index;
        /// <summary>
        /// Stays -1 for instances made with the parameterless constructors; the message-based
        /// constructors overwrite it with the message's expiry time.
        /// </summary>
        public long endTime = -1;
        public bool isBind = false;
        public bool isLock = false;
    }

    public class EquipInfo : GoodsInfoBase
    {
        public byte m_quality;
        public uint replacetimes;
        public List<Info> info;
        public List<Info> improInfo;
        /// <summary>
        /// Neither constructor assigns price or m_randomPropsCount, so callers must fill them.
        /// </summary>
        public uint price;
        public int equipForce;
        public int[] m_randomPropsCount;

        public EquipInfo(EquipItemInfo equipInfo)
        {
            m_id = equipInfo.m_itemID;
            m_uid = equipInfo.m_itemUID;
            isBind = equipInfo.m_isBind;
            m_quality = equipInfo.m_quality;
            isLock = equipInfo.m_isLocked;
            replacetimes = equipInfo.m_recastNum;
            endTime = equipInfo.m_expiredTime;
            // improInfo starts empty here; only info is filled from the message.
            improInfo = new List<Info>();
            info = new List<Info>();
            if (equipInfo.m_equipProps != null)
            {
                for (int i = 0; i < equipInfo.m_equipProps.Count; i++)
                {
                    EquipPropInfo equipProps = equipInfo.m_equipProps[i];
                    // Null entries and properties whose value is exactly 0 are dropped, so three
                    // props with values 5, 0 and 12 yield two Info entries.
                    if (equipProps != null && equipProps.m_propValue != 0)
                    {
                        Info temp = new Info
                        {
                            m_propType = equipProps.m_propType,
                            m_propKey = equipProps.m_propKey,
                            m_propValue = equipProps.m_propValue,
                            m_calcType = equipProps.m_calcType,
                            m_affixId = equipProps.m_propAffix,
                        };

                        info.Add(temp);
                    }

                }

                // Sorting happens only when the message carried a property list; otherwise info
                // stays an empty list.
                info.Sort(new BackpackInfoManager.BpAttributeComparer());
            }

            // Must stay last: the force calculation receives this object only after every field
            // and the sorted info list are populated.
            equipForce = (int)ForceCalculator.GetEquipForce(this);
        }

        /// <summary>
        /// Leaves info and improInfo null.
        /// </summary>
        public EquipInfo() { }
    }

    public class Info
    {
        public byte m_propType;
        public int m_propKey;
        public bool m_calcType;
        public float m_propValue;
        public ushort m_affixId;
    }

    public class ItemInfo : GoodsInfoBase
    {
        public uint m_count;

        public ItemInfo(NormalItemInfo info)
        {
            m_id = info.m_itemID;
            m_uid = info.m_itemUID;
            m_count = info.m_itemSum;
            isBind = info.m_isBind;
            isLock = info.m_isLocked;
            endTime = info.m_expiredTime;
        }

        public ItemInfo() { }
    }
    /// <summary>
    /// v1.1 通过itemUid存储装备和物品的属性
    ///      通过装备和物品属性数据中的index找到其存储位置
    /// </summary>
    public class BackpackInfo
    {
        public byte m_allCount;                                                   //背包所有格子数
        public byte m_openedCount;                                                //背包已开启的格子数
        public Dictionary<ulong, GoodsInfoBase> m_goodsOfUid = new Dictionary<ulong, GoodsInfoBase>();  //按UID存储的属性
        public Dictionary<byte, GoodsInfoBase> m_goodsOfIndex = new Dictionary<byte, GoodsInfoBase>();  //按格子索引存储的属性 
        public List<ulong> newList = new List<ulong>();                                                 //新获得的装备或物品的UID
    }
}
