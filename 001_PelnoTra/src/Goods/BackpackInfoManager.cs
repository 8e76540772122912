/*
 * Keeps the client-side copy of the player's containers (bag, equip bag, gem bag, dressed slots,
 * recycle and others up to Item_Location_Count) and keeps it in step with server messages. Each
 * container is a BackpackInfo that holds two maps: items by uid (m_goodsOfUid) and items by slot
 * index (m_goodsOfIndex). GS2U_InitSlot must arrive first, because it creates the containers that
 * every later init, add, update, move and delete handler looks up. After each change to the data,
 * the code emits Game.Sig.goods signals so the UI can redraw single slots or a whole container.
 * Static arrays hold item-use cooldowns, per-slot dressed equipment force and bag-sort times.
 * Separate paths drive the "new item" markers, the bag-full prompts and the choice of which
 * healing item to use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;
using PelroTo;

namespace Goods
{
    public class BackpackInfoManager : Singleton<BackpackInfoManager>
    {
        #region static
        /// <summary>
        /// Sorts initial item lists by item ID ascending, then by stack size descending. Because
        /// RealAdd places items into the first empty slot in list order, this order becomes the
        /// slot order. For example, (5,10), (3,1), (5,20) sorts to (3,1), (5,20), (5,10).
        /// </summary>
        private class ItemIndexComparer : IComparer<Network.Messages.NormalItemInfo>
        {
            public int Compare(Network.Messages.NormalItemInfo x, Network.Messages.NormalItemInfo y)
            {
                // Casting the uint difference to int gives a negative result when x's ID is
                // smaller, so IDs come out ascending.
                if (x.m_itemID != y.m_itemID)
                    return (int)(x.m_itemID - y.m_itemID);
                return y.m_itemSum - x.m_itemSum;
            }
        }

        /// <summary>
        /// Sorts initial equipment lists by config Type ascending, then ItemLevel descending, then
        /// quality descending, then item ID ascending. If either item has no Equipment config, the
        /// items are ordered by ID only.
        /// </summary>
        private class EquipIndexComparer : IComparer<Network.Messages.EquipItemInfo>
        {
            public int Compare(Network.Messages.EquipItemInfo x, Network.Messages.EquipItemInfo y)
            {
                Database.Equipment xd = Database.Equipment.Get((int)x.m_itemID);
                Database.Equipment yd = Database.Equipment.Get((int)y.m_itemID);
                if (xd != null && yd != null)
                {
                    if (xd.Type == yd.Type)
                    {
                        if (xd.ItemLevel == yd.ItemLevel)
                        {
                            if (x.m_quality == y.m_quality)
                            {
                                return (int)(x.m_itemID - y.m_itemID);
                            }
                            return y.m_quality - x.m_quality;
                        }
                        return yd.ItemLevel - xd.ItemLevel;
                    }
                    return xd.Type - yd.Type;
                }
                // Used when either config lookup fails, so items without config still get a fixed
                // order.
                return (int)(x.m_itemID - y.m_itemID);
            }
        }
        //装备件属性排序，序号从小到大
        public class BpAttributeComparer : IComparer<Info>
        {
            /// <summary>
            /// Orders attribute entries by m_propType. Within the same type, it orders by the
            /// BattlePropInfo sequence. If either BattlePropInfo lookup fails, it compares by type
            /// only, which gives 0 for equal types.
            /// </summary>
            public int Compare(Info x, Info y)
            {
                Database.BattlePropInfo bx = Database.BattlePropInfo.Get(x.m_propKey);
                Database.BattlePropInfo by = Database.BattlePropInfo.Get(y.m_propKey);
                if (x.m_propType == y.m_propType && bx != null && by != null)
                {
                    return bx.sequence - by.sequence;
                }
                return x.m_propType - y.m_propType;
            }
        }
        #endregion


        /// <summary>
        /// Minimum gap in seconds between two use-item requests sent by SendPlayerUseItem, measured
        /// against the static useTime.
        /// </summary>
        private const float waitTime = 0.5f;
        public const float sortWaitTime = 5f;
        /// <summary>
        /// Maps a container type, stored as int and keyed through byte casts, to its BackpackInfo.
        /// It is filled only by the GS2U_InitSlot handler and emptied on uninitialize.
        /// </summary>
        private Dictionary<int, BackpackInfo> m_backpackDic = new Dictionary<int, BackpackInfo>();
        private Network.NetMessageReg m_msgReg;
        /// <summary>
        /// Last bag-full state pushed to the main panel. BackPackFullSet compares against it so the
        /// UI is only told about changes.
        /// </summary>
        private bool isFull;

        public BackpackInfoManager()
            : base()
        {

        }

        /// <summary>
        /// Consistency check over every container. It counts occupied index slots below
        /// m_openedCount and logs an error when that count differs from the number of uid entries.
        /// The two maps should always hold the same items.
        /// </summary>
        public void TestForCheck()
        {
            for (int i = 0; i < (int)ContainerType.Item_Location_Count; ++i)
            {
                BackpackInfo info = GetBackpackInfoByType((ContainerType)i);
                if (info != null)
                {
                    int index_num = 0;

                    for (int j = 0; j < info.m_openedCount; ++j)
                    {
                        if (info.m_goodsOfIndex[(byte)j] != null)
                        {
                            index_num++;
                        }
                    }

                    if (index_num != info.m_goodsOfUid.Count)
                    {
                        ULogFile.sharedInstance.LogError(((ContainerType)i).ToString() + "---数量不一致！---uid数量为： " + info.m_goodsOfUid.Count + "            index数量为：： " + index_num);
                    }
                }
            }
        }

        /// <summary>
        /// Free slots are opened slots minus items held, for example 40 opened with 37 items gives
        /// 3. A container that does not exist reports int.MaxValue, so callers that compare against
        /// a threshold treat it as having plenty of room.
        /// </summary>
        public int GetBackpackLaveNumByType(ContainerType type)
        {
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info != null)
            {
                return info.m_openedCount - info.m_goodsOfUid.Count;
            }
            return int.MaxValue;
        }

        /// <summary>
        /// Returns null when the container has not been created by GS2U_InitSlot yet. Nearly every
        /// method here checks for that.
        /// </summary>
        public BackpackInfo GetBackpackInfoByType(ContainerType type)
        {
            BackpackInfo info = null;
            if (m_backpackDic != null)
            {
                m_backpackDic.TryGetValue((byte)type, out info);
            }
            return info;
        }

        public GoodsInfoBase GetGoodsByUID(ContainerType type, ulong uid)
        {
            GoodsInfoBase item = null;
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info != null && info.m_goodsOfUid != null)
            {
                info.m_goodsOfUid.TryGetValue(uid, out item);
            }
            return item;
        }

        /// <summary>
        /// Searches every container type in enum order, starting at 0, and returns the first match.
        /// A uid present in two containers resolves to the one with the lower type value.
        /// </summary>
        public GoodsInfoBase GetGoodsByUID(ulong uid)
        {
            for (int i = 0, max = (int)ContainerType.Item_Location_Count; i < max; i++)
            {
                GoodsInfoBase info = GetGoodsByUID((ContainerType)i, uid);
                if (info != null) return info;
            }

            return null;
        }

        public GoodsInfoBase GetGoodsByIndex(ContainerType aType, byte index)
        {
            GoodsInfoBase item = null;
            BackpackInfo info = GetBackpackInfoByType(aType);
            if (info != null && info.m_goodsOfIndex != null)
            {
                info.m_goodsOfIndex.TryGetValue(index, out item);
            }
            return item;
        }

        /// <summary>
        /// Matches on the config ID (m_id), not on the uid. With several items of the same ID, the
        /// one returned depends on dictionary enumeration order.
        /// </summary>
        public GoodsInfoBase GetGoodsByID(ContainerType type, uint id)
        {
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info != null && info.m_goodsOfUid != null)
            {
                foreach (GoodsInfoBase goods in info.m_goodsOfUid.Values)
                {
                    if (goods != null && goods.m_id == id)
                    {
                        return goods;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the item by config ID, then asks the character panel's equip view for the
        /// GameObject at that item's slot index. Returns null if the item is not held or the panel
        /// is not open.
        /// </summary>
        public GameObject GetBagObjById(ContainerType type, uint id)
        {
            GoodsInfoBase goods = GetGoodsByID(type, id);
            if (goods != null)
            {
                CharacterPanel panel = Singleton<SinglePanelMgr>.Instance.GetCharacter();
                if (panel != null && panel.roleEquipPanel != null)
                {
                    return panel.roleEquipPanel.GetGameobjectById(type, goods.m_index);
                }
            }
            return null;
        }

        /// <summary>
        /// Collects equipment from the equip bag whose quality is at least the given value. Locked
        /// items are always left out.
        /// </summary>
        public List<EquipInfo> GetEquipList(int quality)
        {
            List<EquipInfo> equipList = new List<EquipInfo>();
            BackpackInfo info = GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
            if (info != null && info.m_goodsOfUid != null)
            {
                foreach (GoodsInfoBase goods in info.m_goodsOfUid.Values)
                {
                    EquipInfo equip = goods as EquipInfo;
                    if (equip != null && equip.m_quality >= quality && !equip.isLock) equipList.Add(equip);
                }
            }
            return equipList;
        }

        /// <summary>
        /// Dressed equipment comes first in the list, followed by everything in the equip bag.
        /// Locked items are included, unlike the other overloads.
        /// </summary>
        public List<EquipInfo> GetEquipList(bool isContainDress = true)
        {
            List<EquipInfo> equipList = new List<EquipInfo>();
            if (isContainDress)
            {
                BackpackInfo info = GetBackpackInfoByType(ContainerType.Item_Location_Dress);
                if (info != null)
                {
                    if (info != null && info.m_goodsOfUid != null)
                    {
                        foreach (GoodsInfoBase goods in info.m_goodsOfUid.Values)
                        {
                            EquipInfo equip = goods as EquipInfo;
                            if (equip != null) equipList.Add(equip);
                        }
                    }
                }
            }

            BackpackInfo equipBagInfo = GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
            if (equipBagInfo != null)
            {
                if (equipBagInfo != null && equipBagInfo.m_goodsOfUid != null)
                {
                    foreach (GoodsInfoBase goods in equipBagInfo.m_goodsOfUid.Values)
                    {
                        EquipInfo equip = goods as EquipInfo;
                        if (equip != null) equipList.Add(equip);
                    }
                }
            }
            return equipList;
        }

        /// <summary>
        /// Returns every unlocked equip-bag item with the given config ID.
        /// </summary>
        public List<EquipInfo> GetEquipListById(int id)
        {
            List<EquipInfo> equipList = new List<EquipInfo>();
            BackpackInfo info = GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
            if (info != null && info.m_goodsOfUid != null)
            {
                foreach (GoodsInfoBase goods in info.m_goodsOfUid.Values)
                {
                    EquipInfo equip = goods as EquipInfo;
                    if (equip != null && equip.m_id == id && !equip.isLock) equipList.Add(equip);
                }
            }
            return equipList;
        }

        /// <summary>
        /// Includes only entries that are ItemInfo. Equipment stored in the general bag is skipped.
        /// </summary>
        public List<ItemInfo> GetItemList()
        {
            List<ItemInfo> itemList = new List<ItemInfo>();
            BackpackInfo info = GetBackpackInfoByType(ContainerType.Item_Location_Bag);
            if (info != null && info.m_goodsOfUid != null)
            {
                foreach (GoodsInfoBase goods in info.m_goodsOfUid.Values)
                {
                    ItemInfo item = goods as ItemInfo;
                    if (item != null) itemList.Add(item);
                }
            }
            return itemList;
        }

        /// <summary>
        /// Filters bag items by their Item config: useType must equal type and the config level
        /// must be at or below level. A subType of 0 matches any useParam1, and any other value
        /// must equal useParam1. Items with no config are skipped.
        /// </summary>
        public List<ItemInfo> GetItemList(int type, int subType, int level)
        {
            List<ItemInfo> itemList = new List<ItemInfo>();
            BackpackInfo info = GetBackpackInfoByType(ContainerType.Item_Location_Bag);
            if (info != null && info.m_goodsOfUid != null)
            {
                foreach (GoodsInfoBase goods in info.m_goodsOfUid.Values)
                {
                    ItemInfo item = goods as ItemInfo;
                    if (item != null)
                    {
                        Database.Item itemConfig = Database.Item.Get((int)item.m_id);
                        if (itemConfig != null && itemConfig.useType == type && itemConfig.level <= level)
                        {
                            if (subType == 0 || itemConfig.useParam1 == subType)
                            {
                                itemList.Add(item);
                            }
                        }
                    }
                }
            }
            return itemList;
        }

        public List<GoodsInfoBase> GetBaseInfo(ContainerType type)
        {
            List<GoodsInfoBase> bagList = new List<GoodsInfoBase>();
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info != null && info.m_goodsOfUid != null)
            {
                foreach (GoodsInfoBase goods in info.m_goodsOfUid.Values)
                {
                    if (goods != null) bagList.Add(goods);
                }
            }
            return bagList;
        }

        public int GetItemCountInBag(int id)
        {
            return GetItemCountInBag(id, ContainerType.Item_Location_Bag);
        }

        /// <summary>
        /// Adds up m_count over every stack with the given config ID in the container, so split
        /// stacks are combined. For example, stacks of 20 and 7 give 27.
        /// </summary>
        public int GetItemCountInBag(int id, ContainerType type)
        {
            uint count = 0;
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info != null && info.m_goodsOfUid != null)
            {
                foreach (GoodsInfoBase goods in info.m_goodsOfUid.Values)
                {
                    ItemInfo item = goods as ItemInfo;
                    if (item != null && item.m_id == id)
                    {
                        count += item.m_count;
                    }
                }
            }
            // The total is summed as uint and cast to int on return.
            return (int)count;
        }
        //needGetSame 是否计算相同功效的物品  如绑定金币加上金币、绑定钱券加上钱券
        public static int GetItemNum(int type, int itemId, bool needGetSame = false)
        {
            int count = 0;
            if (type == 1)
            {
                PelnoTra.RolePropertyComponent property = PelnoTra.LPersistentData.props;
                if (property != null)
                {
                    if (needGetSame)
                    {
                        switch (itemId)
                        {
                            case (int)WealthType.BindGold:
                                count += property.GetBaseProp<int>(RoleDefine.GetRoleBaseAtrByWealthy(WealthType.BindGold));
                                count += property.GetBaseProp<int>(RoleDefine.GetRoleBaseAtrByWealthy(WealthType.Gold));
                                break;
                            case (int)WealthType.BindDiamond:
                                count += property.GetBaseProp<int>(RoleDefine.GetRoleBaseAtrByWealthy(WealthType.BindDiamond));
                                count += property.GetBaseProp<int>(RoleDefine.GetRoleBaseAtrByWealthy(WealthType.Diamond));
                                break;
                            default:
                                // Without a paired currency, the single matching wealth property
                                // is used, the same as when needGetSame is false.
                                count = property.GetBaseProp<int>(RoleDefine.GetRoleBaseAtrByWealthy((WealthType)itemId));
                                break;
                        }
                    }
                    else
                    {
                        count = property.GetBaseProp<int>(RoleDefine.GetRoleBaseAtrByWealthy((WealthType)itemId));
                    }
                }
            }
            else
            {
                count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemId);
            }
            return count;
        }

        /// <summary>
        /// Counts dressed pieces whose Equipment config has TierBonusID equal to the argument, not
        /// pieces whose item ID equals it. Items without config are not counted.
        /// </summary>
        public int GetEquipCount(int id)
        {
            int count = 0;
            BackpackInfo info = GetBackpackInfoByType(ContainerType.Item_Location_Dress);
            if (info != null && info.m_goodsOfUid != null)
            {
                foreach (GoodsInfoBase goods in info.m_goodsOfUid.Values)
                {
                    if (goods != null)
                    {
                        Database.Equipment equipConfig = Database.Equipment.Get((int)goods.m_id);
                        if (equipConfig != null && equipConfig.TierBonusID == id)
                        {
                            count += 1;
                        }
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Passes every equip-bag item, together with the given level, to the equipment guide
        /// panel. The panel decides which ones to suggest.
        /// </summary>
        public void CheckCanDressEquip(int lv)
        {
            BackpackInfo info = GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag);
            if (info != null && info.m_goodsOfUid != null)
            {
                foreach (GoodsInfoBase goods in info.m_goodsOfUid.Values)
                {
                    EquipInfo equip = goods as EquipInfo;
                    if (equip != null)
                    {
                        Guide.EquipmentGuidePanel.AddEquipInfo(equip, lv);
                    }
                }
            }
        }

        /// <summary>
        /// Places an item in a container and returns the slot it took, or null if there was no
        /// room. Dressed equipment always goes to the slot equal to its config Type, provided that
        /// slot is below m_openedCount, and replaces whatever map entry was there. Other containers
        /// use the first slot whose entry is missing or null.
        /// </summary>
        private byte? GoodsDicAdd(ContainerType type, GoodsInfoBase item)
        {
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info == null || item == null)
            {
                return null;
            }
            if (type == ContainerType.Item_Location_Dress)
            {
                Database.Equipment equipConfig = Database.Equipment.Get((int)item.m_id);
                if (equipConfig != null)
                {
                    if (equipConfig.Type < info.m_openedCount)
                    {
                        item.m_index = (byte)equipConfig.Type;
                        info.m_goodsOfIndex[item.m_index] = item;
                        info.m_goodsOfUid[item.m_uid] = item;
                        BackPackFullSet(true);
                        // Records the dressed piece's force under its slot index. RealDelete and
                        // UninitializeData reset it.
                        equipForce[item.m_index] = (item as EquipInfo).equipForce;
                        return item.m_index;
                    }
                }
            }
            else
            {
                // Scans from slot 0 upward, so new items fill gaps before later slots. Since the
                // loop stops at m_openedCount, a full container returns null.
                for (byte index = 0; index < info.m_openedCount; index++)
                {
                    GoodsInfoBase empty = null;
                    info.m_goodsOfIndex.TryGetValue(index, out empty);
                    if (empty == null)
                    {
                        item.m_index = index;
                        info.m_goodsOfIndex[index] = item;
                        info.m_goodsOfUid[item.m_uid] = item;
                        BackPackFullSet(true);
                        return index;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces an existing item, found by uid, with the freshly built object while keeping its
        /// slot index, so both maps point at the new instance. If the uid is unknown and isAdd is
        /// true, the item is placed like a new one. Otherwise null is returned and nothing changes.
        /// </summary>
        private byte? GoodsDicUpdate(ContainerType type, GoodsInfoBase item, bool isAdd)
        {
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info == null || item == null)
            {
                return null;
            }
            
            GoodsInfoBase temp = null;
            info.m_goodsOfUid.TryGetValue(item.m_uid, out temp);
            if (temp != null)
            {
                if (type == ContainerType.Item_Location_Dress)
                {
                    equipForce[temp.m_index] = (item as EquipInfo).equipForce;
                }
                item.m_index = temp.m_index;
                info.m_goodsOfIndex[item.m_index] = item;
                info.m_goodsOfUid[item.m_uid] = item;
                return temp.m_index;
            }
            else if (isAdd)
            {
                return GoodsDicAdd(type, item);
            }
            return null;
        }

        /// <summary>
        /// Clears the slot by storing null rather than removing the key, so later slot scans still
        /// find the key with an empty value. The uid entry is removed. Returns the freed slot
        /// index, or null if the uid was not held.
        /// </summary>
        private byte? GoodsDicDelete(BackpackInfo backpack, ulong uid)
        {
            if (backpack == null)
            {
                return null;
            }
            GoodsInfoBase goods = null;
            backpack.m_goodsOfUid.TryGetValue(uid, out goods);
            if (goods != null)
            {
                backpack.m_goodsOfIndex[goods.m_index] = null;
                backpack.m_goodsOfUid.Remove(uid);
                BackPackFullSet(false);
                return goods.m_index;
            }
            return null;
        }
        #region 接收服务器消息
        /// <summary>
        /// Rebuilds every container from scratch. Capacity comes from the slot entry at index type
        /// minus one: m_max is the total and m_used is the number of opened slots. Each opened slot
        /// is pre-seeded with a null entry. It must run before the item and equipment init
        /// messages, which need these containers.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_InitSlot msg)
        {
            if (msg == null) return;
            m_backpackDic.Clear();
            for (byte type = (byte)ContainerType.Item_Location_Bag; type < (byte)ContainerType.Item_Location_Count; type++)
            {
                BackpackInfo backpack = new BackpackInfo();
                backpack.m_allCount = msg.m_slots[type - 1].m_max;
                backpack.m_openedCount = msg.m_slots[type - 1].m_used;
                for (byte index = 0; index < backpack.m_openedCount; index++)
                {
                    backpack.m_goodsOfIndex[index] = null;
                }
                m_backpackDic.Add(type, backpack);
            }
        }

        /// <summary>
        /// Full replacement of a container's item contents. The true flag clears the old data,
        /// sorts, and sends one update-all signal.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_InitItem msg)
        {
            if(msg != null) RealAdd(msg.m_type, msg.m_items, true);
        }

        private void OnNetMessage(Network.Messages.GS2U_InitEquip msg)
        {
            if(msg != null) RealAdd(msg.m_type, msg.m_items, true);
        }

        /// <summary>
        /// Rebuilds the recycle container by walking its slots from the highest index down to 0.
        /// RealAdd on the recycle container pushes existing entries up one slot before inserting at
        /// 0, so this order lands each entry on its own server slot. For example, with 3 slots
        /// holding A, B, C, the adds go C, then B, then A, ending as A at 0, B at 1, C at 2.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_InitRecycle msg)
        {
            if (msg != null)
            {
                byte type = (byte)ContainerType.Item_Location_Recycle;
                BackpackInfo recycle = GetBackpackInfoByType(ContainerType.Item_Location_Recycle);
                if (recycle != null)
                {
                    int initCount = recycle.m_openedCount - 1;
                    for (int i = initCount; i >= 0; --i)
                    {
                        InitAddRecycle(type, i, msg);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the server entry whose m_slot equals index, searching plain items first and
        /// equipment second, and adds it. If neither list has an entry for that slot, nothing is
        /// added.
        /// </summary>
        private void InitAddRecycle(byte type, int index, Network.Messages.GS2U_InitRecycle msg)
        {
            if (msg.m_items != null)
            {
                for (int j = 0; j < msg.m_items.Count; ++j)
                {
                    if (msg.m_items[j].m_slot == index)
                    {
                        ItemInfo item = new ItemInfo(msg.m_items[j].m_item);
                        RealAdd(type, item);
                        return;
                    }
                }
            }

            if (msg.m_equips != null)
            {
                for (int k = 0; k < msg.m_equips.Count; ++k)
                {
                    if (msg.m_equips[k].m_slot == index)
                    {
                        EquipInfo item = new EquipInfo(msg.m_equips[k].m_equip);
                        RealAdd(type, item);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Marks qualifying items as new and merges the items into the bag, adding any unknown uid.
        /// This happens before any prompt. A nonzero m_code delays the chat prompt and the
        /// free-slot warning by 2 seconds and starts a drop effect; code 0 shows them at once.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_AddNormalItemToBag msg)
        {
            if (msg != null)
            {
                AddAndBroadcast(msg);
                RealUpdate(msg.m_type, msg.m_items, true);
                if (msg.m_code != 0)
                {
                    Action action = () =>
                    {
                        ControlPrompt(msg);
                        GoodsLaveNumber(msg.m_type);
                    };
                    Root.PostCall(action, 2f);
                    Singleton<ItemDropEffect>.Instance.MarkCharacterItemDrop(msg.m_code, msg.m_items);
                }
                else
                {
                    ControlPrompt(msg);
                    GoodsLaveNumber(msg.m_type);
                }
            }
        }

        /// <summary>
        /// With code 0, the prompt, the data add and the free-slot warning all happen immediately.
        /// With a nonzero code, all three, including adding the equipment to the container, run
        /// only after the 2-second delay, while the drop effect starts now.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_AddEquipItemToBag msg)
        {
            if (msg != null)
            {
                if (msg.m_code == 0)
                {
                    ControlPrompt(msg);
                    RealAdd(msg.m_type, msg.m_items);
                    GoodsLaveNumber(msg.m_type);
                }
                else
                {
                    Action action = () =>
                    {
                        ControlPrompt(msg);
                        RealAdd(msg.m_type, msg.m_items);
                        GoodsLaveNumber(msg.m_type);
                    };
                    Root.PostCall(action, 2f);
                    Singleton<ItemDropEffect>.Instance.MarkCharacterEquipItemDrop(msg.m_code, msg.m_items);
                }
            }
        }

        /// <summary>
        /// Removes each listed uid from the container named by m_type.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_DeleteGoods msg)
        {
            if (msg != null)
            {
                RealDelete(msg.m_type, msg.m_goodsUIDs);
            }
        }

        /// <summary>
        /// Moving into the dressed container takes the swap path in DressEquip. Any other move
        /// deletes the item from the source and adds the same object to the target. The target then
        /// gives it a new slot index and is checked for low space.
        /// </summary>
        private void OnNetMessage(Network.Messages.MoveGoods msg)
        {
            if (msg == null) return;
            if (msg.m_target == (byte)ContainerType.Item_Location_Dress)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.EquipWuLing2), null, null, 0, MsgPriority.Low, true);
                DressEquip(msg);
            }
            else
            {
                // The object is fetched before the delete because RealDelete removes it from the
                // source maps.
                GoodsInfoBase goods = GetGoodsByUID((ContainerType)msg.m_source, msg.m_itemUID);
                List<ulong> uidList = new List<ulong>();
                uidList.Add(msg.m_itemUID);
                RealDelete(msg.m_source, uidList);
                if (goods != null)
                {
                    RealAdd(msg.m_target, goods);
                    GoodsLaveNumber(msg.m_target);
                }
            }
        }

        /// <summary>
        /// Stack changes for plain items. Because isAdd is true, a uid not yet held is placed as a
        /// new item.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_UpdateNormalItem msg)
        {
            if (msg != null) RealUpdate(msg.m_type, msg.m_items, true);
        }

        /// <summary>
        /// Equipment updates use isAdd false, so an update for a uid the container does not hold is
        /// ignored. After the data changes, improve and recast operations play their effects and
        /// sound; enchant plays nothing.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_UpdateEquipItem msg)
        {
            if (msg == null)
                return;

            RealUpdate(msg.m_type, msg.m_items, false);

            switch ((EquipUpdateOperate)msg.m_operate)
            {
                case EquipUpdateOperate.Improve:
                    VFXManager.Instance.PlayAt("ui/g_10", new Vector3(0f, 0f, 0f), LayerUtils.UITop);
                    EventSound.play(EventSound.TEvent.EquipImprove);
                    break;
                case EquipUpdateOperate.Recast:
                    VFXManager.Instance.PlayAt("ui/g_21", new Vector3(0f, 0f, 0f), LayerUtils.UITop);
                    EventSound.play(EventSound.TEvent.EquipImprove);
                    break;
                case EquipUpdateOperate.Enchant:

                    break;
            }
        }

        /// <summary>
        /// Adds newly opened slots to the container's count and re-evaluates the bag-full flag in
        /// the clearing direction. The new slot indexes get no pre-seeded entries. The signal is
        /// emitted before the count changes.
        /// </summary>
        private void OnNetMessage(Network.Messages.OpenNewBagSlot msg)
        {
            BackpackInfo backpack = GetBackpackInfoByType((ContainerType)msg.m_bagType);
            Game.Sig.goods.emit_AddBagSlot(msg.m_bagType, msg.m_openNum);
            backpack.m_openedCount += msg.m_openNum;
            BackPackFullSet(false);
        }

        /// <summary>
        /// The equipment could be in the equip bag or dressed, so both containers are searched by
        /// uid. Any match gets its price set, its enhancement list replaced with the message's
        /// props, and a one-slot update signal.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_EquipEnhancedProp msg)
        {
            for (int i = 0; i < 2; ++i)
            {
                ContainerType containerType = ContainerType.Item_Location_Count;
                switch (i)
                {
                    case 0:
                        containerType = ContainerType.Item_Location_Equip_Bag;
                        break;
                    case 1:
                        containerType = ContainerType.Item_Location_Dress;
                        break;
                    default:
                        break;
                }
                GoodsInfoBase goods = GetGoodsByUID(containerType, msg.m_equipUID);
                EquipInfo info = goods as EquipInfo;
                if (info != null && msg.m_enProps != null)
                {
                    info.price = msg.m_price;
                    info.improInfo.Clear();
                    for (int j = 0; j < msg.m_enProps.Count; ++j)
                    {
                        Info inInfo = new Info();
                        inInfo.m_propKey = msg.m_enProps[j].m_propKey;
                        inInfo.m_propValue = msg.m_enProps[j].m_propValue;
                        info.improInfo.Add(inInfo);
                    }
                    Game.Sig.goods.emit_GoodsUpdateOne((byte)containerType, info.m_index);
                }
            }
        }

        /// <summary>
        /// Starts the cooldown for the item's cd group, if it has one. The config value is
        /// multiplied by 1000 before storing, so a value of 30 becomes 30000 milliseconds. For
        /// items with useType 3, it also warns once the count from ItemCheck.GetUseNum is 5 or
        /// below.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_SingleUseItem msg)
        {
            if (msg != null)
            {
                Database.Item itemConfig = Database.Item.Get((int)msg.m_itemID);
                if (itemConfig != null && itemConfig.cdGroup > 0)
                {
                    Database.ItemCDandCount itemCount = Database.ItemCDandCount.Get(itemConfig.cdGroup);
                    if (itemCount != null)
                    {
                        uint time = (uint)(itemCount.value * 1000);
                        SetItemUseTime((ushort)itemConfig.cdGroup, time);
                        Game.Sig.goods.emit_ItemCD(1, (ushort)itemConfig.cdGroup);
                    }

                    if (itemConfig.useType == 3)
                    {
                        uint costNum = ItemCheck.GetUseNum();
                        if (costNum <= 5)
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                                string.Format(Locale.TextManager.GetText_S(Locale.TextDef.SilkNotEnougthRemain), costNum), null, null, 0,
                                MsgPriority.Low, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets each cd group's remaining cooldown as sent by the server, overwriting the client's
        /// own values.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_UseItem msg)
        {
            if (msg != null)
            {
                if (msg.m_vctUseItem != null)
                {
                    for (int i = 0, max = msg.m_vctUseItem.Count; i < max; ++i)
                    {
                        SetItemUseTime(msg.m_vctUseItem[i].m_itemGroupID, msg.m_vctUseItem[i].m_remainCDTime);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the lock flag on the held item, if found. The tips view and the character equip
        /// panel are updated either way, since they are keyed by uid.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_LockGoods msg)
        {
            if (msg != null)
            {
                GoodsInfoBase goods = GetGoodsByUID((ContainerType)msg.m_bagType, msg.m_goodsUID);
                if (goods != null)
                {
                    goods.isLock = msg.m_isLocked;
                }
                //更新tips信息
                UICommon.BaseTips.Instance.SetLockInfo(msg.m_goodsUID, msg.m_isLocked);
                //更新装备界面信息
                CharacterPanel panel = Singleton<SinglePanelMgr>.Instance.GetCharacter();
                if (panel != null && panel.roleEquipPanel != null)
                {
                    panel.roleEquipPanel.ChangeSellBtn(msg.m_goodsUID, msg.m_isLocked);
                }
            }
        }

        /// <summary>
        /// Applies the recast to the stored equipment first, then lets an open ImprovePanel refresh
        /// from the same message.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_EquipRecastProp msg)
        {
            if (msg != null)
            {
                RecastEquip(msg);
                ImprovePanel panel = Game.GlobalUI.sharedInstance.TryGet<ImprovePanel>(Game.GlobalUI.GroupId.Default);
                if (panel != null)
                {
                    panel.RecastEquip(msg);
                }
            }
        }

        /// <summary>
        /// Looks for the equipment among dressed items first, then in the equip bag. On the first
        /// recast, when replacetimes is 0, the item becomes bound and the affix matching
        /// m_beforeAffiexID has its m_propType set to 4. Later recasts only update the stored
        /// recast count.
        /// </summary>
        public void RecastEquip(Network.Messages.GS2U_EquipRecastProp msg)
        {
            if (msg == null)
            {
                return;
            }
            GoodsInfoBase goods = GetGoodsByUID(ContainerType.Item_Location_Dress, msg.m_equipUID);
            if (goods == null)
            {
                goods = GetGoodsByUID(ContainerType.Item_Location_Equip_Bag, msg.m_equipUID);
            }
            EquipInfo info = goods as EquipInfo;
            if (info != null)
            {
                if (info.replacetimes == 0 && info.info != null)
                {
                    info.isBind = true;
                    for (int i = 0; i < info.info.Count; ++i)
                    {
                        if (info.info[i].m_affixId == msg.m_beforeAffiexID)
                        {
                            info.info[i].m_propType = 4;
                            break;
                        }
                    }
                }
                info.replacetimes = msg.m_recastCount;
            }
        }

        private void OnNetMessage(Network.Messages.GS2U_GetEssenceNum msg)
        {
            if (msg != null)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                    string.Format(Locale.TextManager.GetText_S(Locale.TextDef.GetEssenceNum), msg.m_goldenEssence, msg.m_purpleEssence), null, null, 0,
                    MsgPriority.Low, true);
            }
        }

        /// <summary>
        /// Opens the gained-goods display straight from the message.
        /// </summary>
        private void OnNetMessage(Network.Messages.GS2U_UseItemGainGoodsTips msg)
        {
            ItemShowPanel.Open(msg);
        }
        #endregion

        #region 操作数据
        /// <summary>
        /// Deletes each uid in turn. The item's new-marker is cleared before the data removal,
        /// while its data is still present. Dressed slots also reset their stored force. In the
        /// recycle container, later entries slide down one slot to close the gap; for example,
        /// deleting slot 1 of A, B, C moves C to slot 1, leaving slot 2 empty. Other containers
        /// signal a delete plus a redraw of the freed slot.
        /// </summary>
        private void RealDelete(byte type, List<ulong> uidList)
        {
            if (uidList != null)
            {
                ContainerType bagType = (ContainerType)type;
                BackpackInfo backpack = GetBackpackInfoByType(bagType);
                byte? del = null;
                for (int i = 0; i < uidList.Count; ++i)
                {
                    DelGoodsPrompt(bagType, backpack, uidList[i], false);
                    del = GoodsDicDelete(backpack, uidList[i]);
                    if (del != null)
                    {
                        if (bagType == ContainerType.Item_Location_Dress)
                        {
                            equipForce[del.Value] = 0;
                        }
                        if (bagType == ContainerType.Item_Location_Recycle)
                        {
                            // Stops at the first empty slot above the gap. The last slot redrawn
                            // is the one left empty after the shift.
                            for (int j = del.Value; j < backpack.m_openedCount; ++j)
                            {
                                GoodsInfoBase goods = null;
                                backpack.m_goodsOfIndex.TryGetValue((byte)(j + 1), out goods);
                                if (goods != null)
                                {
                                    goods.m_index = (byte)(j);
                                    backpack.m_goodsOfIndex[(byte)(j)] = goods;
                                    backpack.m_goodsOfIndex[(byte)(j + 1)] = null;
                                    Game.Sig.goods.emit_GoodsUpdateOne(type, (byte)(j));
                                }
                                else
                                {
                                    Game.Sig.goods.emit_GoodsUpdateOne(type, (byte)(j));
                                    // Breaking here ends only the shift walk; the remaining uids
                                    // in the same message are still processed.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            Game.Sig.goods.emit_GoodsDelete(uidList[i]);
                            Game.Sig.goods.emit_GoodsUpdateOne(type, del.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a single item and signals its slot, unless aIsDelOldAll is set; bulk init sends one
        /// update-all afterwards instead. The recycle container behaves like a stack: entries move
        /// up one slot, slot 0 is cleared, and the first-empty search then puts the new item at 0.
        /// </summary>
        private void RealAdd(byte type, GoodsInfoBase goods, bool aIsDelOldAll = false)
        {
            if (goods == null) return;
            byte? index = null;

            if (type == (byte)ContainerType.Item_Location_Recycle)
            {
                BackpackInfo backback = GetBackpackInfoByType(ContainerType.Item_Location_Recycle);
                // Walks from the top slot down so each entry moves into a slot that has already
                // been moved out. An entry that was in the top slot is overwritten in the index
                // map.
                for (byte i = (byte)(backback.m_openedCount - 1); i > 0; i--)
                {
                    GoodsInfoBase movedGoods = null;
                    backback.m_goodsOfIndex.TryGetValue((byte)(i - 1), out movedGoods);
                    if (movedGoods != null)
                    {
                        movedGoods.m_index = i;
                        backback.m_goodsOfIndex[i] = movedGoods;
                        Game.Sig.goods.emit_GoodsUpdateOne(type, i);
                    }
                }
                backback.m_goodsOfIndex[0] = null;
            }
            index = GoodsDicAdd((ContainerType)type, goods);

            if (index != null && !aIsDelOldAll)
            {
                Game.Sig.goods.emit_GoodsUpdateOne(type, index.Value);
            }
        }

        /// <summary>
        /// Turns a server list into item or equipment objects, depending on the list's runtime
        /// element type, and adds them. In init mode the container is emptied and the list sorted
        /// first, so the sort order becomes the slot order. Only equipment added outside init mode
        /// is offered to the equipment guide panel.
        /// </summary>
        private void RealAdd(byte type, IList aList, bool aIsDelOldAll = false)
        {
            List<Network.Messages.NormalItemInfo> itemInfoList = aList as List<Network.Messages.NormalItemInfo>;
            List<Network.Messages.EquipItemInfo> equipInfoList = aList as List<Network.Messages.EquipItemInfo>;
            BackpackInfo info = GetBackpackInfoByType((ContainerType)type);
            if (aList == null || (itemInfoList == null && equipInfoList == null) || info == null)
            {
                return;
            }
            if (aIsDelOldAll)
            {
                if (info.m_goodsOfUid != null)
                    info.m_goodsOfUid.Clear();
                for (byte index = 0; index < info.m_openedCount; index++)
                {
                    info.m_goodsOfIndex[index] = null;
                }

                if (itemInfoList != null)
                {
                    // The incoming list is sorted in place, so the caller's message list is
                    // reordered.
                    itemInfoList.Sort(new ItemIndexComparer());
                }
                else if (equipInfoList != null)
                {
                    equipInfoList.Sort(new EquipIndexComparer());
                }
            }
            if (itemInfoList != null)
            {
                for (int index = 0; index < aList.Count; index++)
                {
                    ItemInfo goods = new ItemInfo(itemInfoList[index]);
                    RealAdd(type, goods, aIsDelOldAll);
                }
            }
            else if (equipInfoList != null)
            {
                for (int index = 0; index < aList.Count; index++)
                {
                    EquipInfo goods = new EquipInfo(equipInfoList[index]);
                    RealAdd(type, goods, aIsDelOldAll);
                    if (!aIsDelOldAll && goods != null)
                    {
                        Guide.EquipmentGuidePanel.AddEquipInfo(goods, 0);
                    }
                }
            }
            else
            {
                return;
            }
            if (aIsDelOldAll)
            {
                Game.Sig.goods.emit_GoodsUpdateAll(type);
            }
        }

        /// <summary>
        /// Updates each entry through GoodsDicUpdate and signals the slot it ended up in. A null
        /// entry in the list stops the whole loop, so entries after it are not processed.
        /// </summary>
        private void RealUpdate(byte type, IList aList, bool isAdd)
        {
            List<Network.Messages.NormalItemInfo> itemInfoList = aList as List<Network.Messages.NormalItemInfo>;
            List<Network.Messages.EquipItemInfo> equipInfoList = aList as List<Network.Messages.EquipItemInfo>;
            if (itemInfoList == null && equipInfoList == null)
            {
                return;
            }
            byte? index = null;
            for (int i = 0; i < aList.Count; ++i)
            {
                if (itemInfoList != null && itemInfoList[i] != null)
                {
                    ItemInfo goods = new ItemInfo(itemInfoList[i]);
                    index = GoodsDicUpdate((ContainerType)type, goods, isAdd);
                }
                else if (equipInfoList != null && equipInfoList[i] != null)
                {
                    EquipInfo goods = new EquipInfo(equipInfoList[i]);
                    index = GoodsDicUpdate((ContainerType)type, goods, isAdd);
                }
                else
                {
                    return;
                }
                if (index != null)
                {
                    Game.Sig.goods.emit_GoodsUpdateOne(type, index.Value);
                }
            }
        }

        //穿戴装备
        private void DressEquip(Network.Messages.MoveGoods msg)
        {
            if(msg == null) return;

            BackpackInfo backpack = GetBackpackInfoByType((ContainerType)msg.m_source);
            BackpackInfo dress = GetBackpackInfoByType((ContainerType)msg.m_target);
            GoodsInfoBase oldDressGoods = null;
            GoodsInfoBase goods = null;
            backpack.m_goodsOfUid.TryGetValue(msg.m_itemUID, out goods);
            if (goods == null)
            {
                return;
            }
            // The uid is removed from the source before the config check. If there is no config or
            // the slot is out of range, the item is dropped from the source uid map without being
            // dressed.
            backpack.m_goodsOfUid.Remove(msg.m_itemUID);

            Database.Equipment equipConfig = Database.Equipment.Get((int)goods.m_id);
            byte? msgIndex = null;
            if (equipConfig != null && equipConfig.Type < dress.m_openedCount)
            {
                // Read before the slot is overwritten, so the piece being replaced can be swapped
                // back.
                dress.m_goodsOfIndex.TryGetValue((byte)equipConfig.Type, out oldDressGoods);
                //装备穿上之后成为绑定物品，使能装备替换功能
                goods.isBind = true;
                msgIndex = goods.m_index;
                goods.m_index = (byte)equipConfig.Type;
                dress.m_goodsOfIndex[goods.m_index] = goods;
                dress.m_goodsOfUid[goods.m_uid] = goods;
                equipForce[goods.m_index] = (goods as EquipInfo).equipForce;
                Game.Sig.goods.emit_GoodsUpdateOne((byte)ContainerType.Item_Location_Dress, goods.m_index);
            }

            if (oldDressGoods != null && msgIndex != null)
            {
                oldDressGoods.m_index = msgIndex.Value;
                backpack.m_goodsOfIndex[oldDressGoods.m_index] = oldDressGoods;
                backpack.m_goodsOfUid[oldDressGoods.m_uid] = oldDressGoods;
                dress.m_goodsOfUid.Remove(oldDressGoods.m_uid);
            }
            else
            {
                backpack.m_goodsOfIndex[msgIndex.Value] = null;
                BackPackFullSet(false);
            }
            // The redraw signal always names the equip bag, whichever container the item came
            // from.
            Game.Sig.goods.emit_GoodsUpdateOne((byte)ContainerType.Item_Location_Equip_Bag, msgIndex.Value);
        }

        //更改物品技能cd
        private void SetItemUseTime(ushort itemGroupID, uint remainCDTime)
        {
            long time = DateTime.Now.Ticks / 10000;
            itemCd[itemGroupID] = time + remainCDTime;
        }

        /// <summary>
        /// Sends a use request only if four gates pass in order: at least 0.5 s since the last sent
        /// request, the item's cd group expired, the player's level meets the item level, and the
        /// player's career matches. Failed cooldown, level or career checks show a prompt when
        /// needPrompt is set. useTime updates only after a request is actually sent.
        /// </summary>
        public static void SendPlayerUseItem(ulong uid, int id, ushort num, bool needPrompt)
        {
            Database.Item itemConfig = Database.Item.Get(id);
            // The throttle runs before the config lookup result is checked, so an unknown ID is
            // rate-limited as well.
            if (Time.time - useTime < waitTime)//wait
            {
                return;
            }
            if (itemConfig != null)
            {
                if (itemConfig.cdGroup != 0)
                {
                    long time = DateTime.Now.Ticks / 10000;
                    if (time < itemCd[itemConfig.cdGroup])
                    {
                        if (needPrompt)
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.ItemCding), null, null, 0,
                            MsgPriority.Low, true);
                        }
                        return;
                    }
                }

                if (!ItemCheck.CheckLevel(itemConfig.level))
                {
                    if (needPrompt)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.LevelNtEnougth), null, null, 0,
                         MsgPriority.Low, true);
                    }
                    return;
                }

                if (!ItemCheck.CheckItemCareer(itemConfig.usePlayerClass))
                {
                    if (needPrompt)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.CareerNtMatch), null, null, 0,
                       MsgPriority.Low, true);
                    }
                    return;
                }

                if (itemConfig.usesound != null)
                {
                    EventSound.play(itemConfig.usesound);
                }
                Network.Messages.U2GS_UseItem useItem = new Network.Messages.U2GS_UseItem();
                useItem.m_itemUID = uid;
                useItem.m_useNum = num;
                Network.Networker.Instance.SendMessage(useItem);
                useTime = Time.time;
            }
        }

        #endregion
        #region 初始化与服务器通信

        /// <summary>
        /// Registers every server message handler on one NetMessageReg, which stays in m_msgReg
        /// until Uninitialize disposes it. Three dependent singletons are also initialized.
        /// </summary>
        public override void Initialize()
        {
            m_msgReg = new Network.NetMessageReg(new KeyValuePair<Network.MessageType, Network.NetMessageHandler>[]{
                Network.NetMessageReg.Bind<Network.Messages.GS2U_InitSlot>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_InitItem>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_InitEquip>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_InitRecycle>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_AddNormalItemToBag>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_AddEquipItemToBag>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_UpdateNormalItem>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_UpdateEquipItem>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_SingleUseItem>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_UseItem>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.MoveGoods>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_DeleteGoods>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.OpenNewBagSlot>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_EquipEnhancedProp>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_LockGoods>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_EquipRecastProp>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_GetEssenceNum>(OnNetMessage),
                Network.NetMessageReg.Bind<Network.Messages.GS2U_UseItemGainGoodsTips>(OnNetMessage),
            });
            Singleton<UICommon.BaseTips>.Instance.Initialize();
            Singleton<ItemDropEffect>.Instance.Initialize();
            Singleton<EquipStartManager>.Instance.Initialize();
        }

        /// <summary>
        /// Unregisters the handlers, drops all container data and shuts down the same three
        /// singletons.
        /// </summary>
        public override void Uninitialize()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            m_backpackDic.Clear();
            Singleton<UICommon.BaseTips>.Instance.Uninitialize();
            Singleton<ItemDropEffect>.Instance.Uninitialize();
            Singleton<EquipStartManager>.Instance.Uninitialize();
        }

        /// <summary>
        /// Clears per-player data: containers, the full flag, cooldown expiries, sort times and
        /// dressed force. Handlers stay registered. The static arrays are shared by every instance.
        /// </summary>
        public void UninitializeData()
        {
            m_backpackDic.Clear();
            isFull = false;

            //清空cd---下线数据
            for (int i = 0; i < itemCd.Length; ++i)
            {
                itemCd[i] = 0;
            }

            for (int i = 0; i < sortBackpackTime.Length; ++i)
            {
                sortBackpackTime[i] = 0;
            }

            for (int i = 0; i < equipForce.Length; ++i)
            {
                equipForce[i] = 0;
            }

            //新物品数据清空
            Singleton<EquipStartManager>.Instance.UninitializeData();
        }
        #endregion
        #region 细节数据---背包整理cd
        //背包整理cd，使用物品cd
        public static long[] itemCd = new long[14];
        //时装装配战力
        public static int[] equipForce = new int[8];
        /// <summary>
        /// One entry per container type, indexed by the enum value. The stored times are whatever
        /// SetBagSortTime receives.
        /// </summary>
        private static float[] sortBackpackTime = new float[(int)ContainerType.Item_Location_Count];

        /// <summary>
        /// Time.time of the last sent use request, which SendPlayerUseItem's 0.5 s throttle checks
        /// against.
        /// </summary>
        private static float useTime = 0;

        public static bool bagStyle = false;

        /// <summary>
        /// Returns the value last stored by SetBagSortTime for this container, or 0 after
        /// UninitializeData.
        /// </summary>
        public float GetBagSortTime(ContainerType type)
        {
            return sortBackpackTime[(int)type];
        }

        public void SetBagSortTime(ContainerType type, float time)
        {
            sortBackpackTime[(int)type] = time;
        }
        #endregion
        #region 新物品管理
        /// <summary>
        /// Set once any item is marked new. HaveNewGoods checks the per-container lists only while
        /// this is true, and SetBagFalse clears it.
        /// </summary>
        private bool bagNew = false;

        //单个包裹的新物品全部取消，用于开启界面
        public void SetBagFalse()
        {
            bagNew = false;
            MainPrompt.SetPrompt(TMenuType.Bag, false);
        }

        /// <summary>
        /// With isAll, reports whether the container has any new item; otherwise it checks the
        /// given uid. A missing container reports false.
        /// </summary>
        public bool GoodsIsNew(ContainerType type, ulong uid, bool isAll = false)
        {
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info != null)
            {
                return isAll ? info.newList.Count > 0 : info.newList.Contains(uid);
            }
            return false;
        }

        /// <summary>
        /// Resolves the slot to its item's uid and clears that marker, or all markers when isAll is
        /// set. An empty slot or missing container does nothing.
        /// </summary>
        public void DelGoodsPrompt(ContainerType type, byte index, bool isAll = false)
        {
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info == null || info.m_goodsOfIndex[index] == null)
            {
                return;
            }
            ulong uid = info.m_goodsOfIndex[index].m_uid;
            DelGoodsPrompt(type, info, uid, isAll);
        }

        public void DelGoodsPromptByUid(ContainerType type, ulong uid)
        {
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info == null)
            {
                return;
            }
            DelGoodsPrompt(type, info, uid, false);
        }

        /// <summary>
        /// Clearing everything turns the container's tab prompt off. Removing one uid recomputes
        /// the tab prompt from what remains. The main-menu bag prompt is always recomputed
        /// afterwards.
        /// </summary>
        private void DelGoodsPrompt(ContainerType type, BackpackInfo info, ulong uid, bool isAll)
        {
            List<ulong> newList = info.newList;
            if (isAll)
            {
                newList.Clear();
                Game.Sig.goods.emit_BagPrompt((byte)type, false);
            }
            else if (newList.Contains(uid))
            {
                newList.Remove(uid);
                Game.Sig.goods.emit_BagPrompt((byte)type, HaveNewGoods(type));
            }

            bool isHaveNew = HaveNewGoods();
            MainPrompt.SetPrompt(TMenuType.Bag, isHaveNew);
        }

        //"主界面背包button新物品提示更新
        private bool HaveNewGoods()
        {
            // Only the general bag, equip bag and gem bag count for the main-menu prompt, and only
            // while bagNew is set.
            if (bagNew)
            {
                ContainerType[] type = new ContainerType[3] 
                {
                        ContainerType.Item_Location_Bag,
                        ContainerType.Item_Location_Equip_Bag,
                        ContainerType.Item_Location_Gem_Bag
                };
                for (int i = 0; i < 3; ++i)
                {
                    if (HaveNewGoods(type[i]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //"背包界面背包页签新物品提示更新"
        private bool HaveNewGoods(ContainerType type)
        {
            BackpackInfo info = GetBackpackInfoByType(type);
            if (info != null && info.newList.Count > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region 奖励物品提示信息
        /// <summary>
        /// Uses the first entry whose Item config exists as the item for the chat prompt, with the
        /// message's total added count. If no entry has a config, the prompt gets null.
        /// </summary>
        private void ControlPrompt(Network.Messages.GS2U_AddNormalItemToBag item)
        {
            if (item == null || item.m_items == null) return;
            Database.Item itemRes = null;
            for (int i = 0; i < item.m_items.Count; i++)
            {
                if (item.m_items[i] != null)
                {
                    itemRes = Database.Item.Get((int)item.m_items[i].m_itemID);
                    if (itemRes != null)
                    {
                        break;
                    }
                }
            }
            ChatPanel.GoodsPrompt(itemRes, (int)item.m_addNum);
        }

        /// <summary>
        /// Marks each received piece as new and posts a chat prompt with its quality. For pieces
        /// whose config has need_equipit equal to 1, it also starts a coroutine that queues the
        /// equipment display.
        /// </summary>
        private void ControlPrompt(Network.Messages.GS2U_AddEquipItemToBag item)
        {
            if (item == null || item.m_items == null) return;
            BackpackInfo info = GetBackpackInfoByType((ContainerType)item.m_type);
            if (info == null) return;
            List<ulong> newList = info.newList;
            for (int i = 0; i < item.m_items.Count; i++)
            {
                if (item.m_items[i] != null)
                {
                    AddAndBroadcast(newList, item.m_type, item.m_items[i].m_itemUID);
                    Database.Equipment qui = Database.Equipment.Get((int)item.m_items[i].m_itemID);
                    if (qui != null)
                    {
                        ChatPanel.GoodsPrompt(qui, (int)item.m_items[i].m_quality);

                        if (qui.need_equipit == 1)
                        {
                            Common.Root.coro.StartCoroutine(DisplayEquipGuidePanelAfterShowTalk(item, i));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the two NPC show panels once, then yields each end of frame while either
        /// looked-up reference is non-null. After that it queues an equipment display built from
        /// the i-th piece of the message.
        /// </summary>
        private IEnumerator DisplayEquipGuidePanelAfterShowTalk(Network.Messages.GS2U_AddEquipItemToBag item, int i)
        {
            NewMission.NpcShowOnePanel showOnePanel = Singleton<UIManager>.Instance.FindUISceneByType<NewMission.NpcShowOnePanel>();
            NewMission.NpcShowTwoPanel showTwoPanel = Singleton<UIManager>.Instance.FindUISceneByType<NewMission.NpcShowTwoPanel>();

            while (showOnePanel != null || showTwoPanel != null)
            {
                yield return new WaitForEndOfFrame();
            }

            ShowEffectNeedInfo showInfo = new ShowEffectNeedInfo();
            showInfo.type = ShowType.EquipmentPanel;
            showInfo.equipInfo = new EquipInfo(item.m_items[i]);
            ShowEffectUIController.Instance.AddShowType(showInfo);
        }
        #endregion
        #region 新物品管理逻辑---棘手

        /// <summary>
        /// Only items whose Item config has needwar equal to 1 get a new-marker; other plain items
        /// are added without one.
        /// </summary>
        private void AddAndBroadcast(Network.Messages.GS2U_AddNormalItemToBag msg)
        {
            BackpackInfo info = GetBackpackInfoByType((ContainerType)msg.m_type);
            if (info != null && info.newList != null && msg.m_items != null)
            {
                for (int i = 0; i < msg.m_items.Count; ++i)
                {
                    if (msg.m_items[i] != null)
                    {
                        Database.Item res = Database.Item.Get((int)msg.m_items[i].m_itemID);
                        if (res != null && res.needwar == 1)
                        {
                            AddAndBroadcast(info.newList, msg.m_type, msg.m_items[i].m_itemUID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The main-menu prompt is switched on at the first marker. A uid already marked is not
        /// added again and does not re-signal its tab.
        /// </summary>
        private void AddAndBroadcast(List<ulong> newList, byte type, ulong uid)
        {
            if (!bagNew)
            {
                bagNew = true;
                MainPrompt.SetPrompt(TMenuType.Bag, bagNew);
            }
            if (newList.Contains(uid))
            {
                return;
            }
            newList.Add(uid);
            Game.Sig.goods.emit_BagPrompt(type, true);
        }
        #endregion
        #region 提交背包空位不足提示
        /// <summary>
        /// For the general, equip and gem bags, warns when 1 to 5 free slots remain, with the count
        /// shown. At exactly 0 it shows a different message and plays the bag-full sound. Other
        /// container types get no prompt.
        /// </summary>
        private void GoodsLaveNumber(byte type)
        {
            int freeSlots = 0;
            switch ((ContainerType)type)
            {
                case ContainerType.Item_Location_Bag:
                    freeSlots = GetBackpackLaveNumByType(ContainerType.Item_Location_Bag);
                    if (freeSlots > 0 && freeSlots <= 5)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.BagLaveFewNumber), freeSlots), null, null, 0,
                        MsgPriority.Low, true);
                    }
                    if (freeSlots == 0)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.BagLaveZeroNumber), null, null, 0,
                        MsgPriority.Low, true);
                        EventSound.Play(EventSound.TEvent.BagFill, ItemCheck.GetCareer);
                    }
                    break;
                case ContainerType.Item_Location_Equip_Bag:
                    freeSlots = GetBackpackLaveNumByType(ContainerType.Item_Location_Equip_Bag);
                    if (freeSlots > 0 && freeSlots <= 5)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.BagLaveFewNumber2), freeSlots), null, null, 0,
                        MsgPriority.Low, true);
                    }
                    if (freeSlots == 0)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.BagLaveZeroNumber2), null, null, 0,
                       MsgPriority.Low, true);
                        EventSound.Play(EventSound.TEvent.BagFill, ItemCheck.GetCareer);
                    }
                    break;
                case ContainerType.Item_Location_Gem_Bag:
                    freeSlots = GetBackpackLaveNumByType(ContainerType.Item_Location_Gem_Bag);
                    if (freeSlots > 0 && freeSlots <= 5)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.BagLaveFewNumber3), freeSlots), null, null, 0,
                        MsgPriority.Low, true);
                    }
                    if (freeSlots == 0)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.BagLaveZeroNumber3), null, null, 0,
                        MsgPriority.Low, true);
                        EventSound.Play(EventSound.TEvent.BagFill, ItemCheck.GetCareer);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region 背包满提示
        /// <summary>
        /// Sends the full state to the main panel only when it changes. Adds can only turn it on
        /// and removals or new slots can only turn it off. The flag still changes when the main
        /// panel is not found, so that change is not shown later.
        /// </summary>
        private void BackPackFullSet(bool isAdd)
        {
            if (isAdd)
            {
                if (!isFull && BackPackIsfull())
                {
                    isFull = true;
                    MainPanel mainpanel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
                    if (mainpanel != null)
                    {
                        isFull = true;
                        mainpanel.m_mainLeft.SetBackPack(isFull);
                    }
                }
            }
            else
            {
                if (isFull && !BackPackIsfull())
                {
                    isFull = false;
                    MainPanel mainpanel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
                    if (mainpanel != null)
                    {
                        isFull = false;
                        mainpanel.m_mainLeft.SetBackPack(isFull);
                    }
                }
            }
        }

        /// <summary>
        /// Any of the three bags having 5 or fewer free slots counts as full. For example, 4 free
        /// in the general bag gives true even if the others are empty. A missing bag reports
        /// int.MaxValue and so never causes full.
        /// </summary>
        public bool BackPackIsfull()
        {
            bool bagStyle = GetBackpackLaveNumByType(ContainerType.Item_Location_Bag) > 5;
            bool gemStyle = GetBackpackLaveNumByType(ContainerType.Item_Location_Gem_Bag) > 5;
            bool equipStyle = GetBackpackLaveNumByType(ContainerType.Item_Location_Equip_Bag) > 5;
            if (bagStyle && gemStyle && equipStyle)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 药物使用
        /// <summary>
        /// Cached pick from GetUseItem, reused while it is still held with a positive count.
        /// </summary>
        GoodsInfoBase curItem;
        /// <summary>
        /// The getter reads the preferred item ID from server settings under the key shown, and
        /// returns 0 if no value is found. The setter ignores the value and only drops the cached
        /// pick so it is chosen again.
        /// </summary>
        public int curItemId
        {
            get
            {
                uint itemId = 0;
                GameSettingData.Instance.TryGetServerDataFromDict((ushort)35002, out itemId);
                return (int)itemId;
            }
            set
            {
                curItem = null;
            }
        }

        /// <summary>
        /// Returns the cached item if its uid is still in the general bag with a positive count.
        /// Otherwise it scans again.
        /// </summary>
        public GoodsInfoBase GetUseItemInfo()
        {
            if (curItem != null)
            {
                ItemInfo goods = (BackpackInfoManager.Instance.GetGoodsByUID(ContainerType.Item_Location_Bag, curItem.m_uid)) as ItemInfo;
                if (goods != null && goods.m_count > 0)
                {
                    return curItem;
                }
            }

            return GetUseItem();
        }

        /// <summary>
        /// Runs a pairwise contest over every matching bag item, keeping the winner each time. The
        /// result is null if no item has a positive count.
        /// </summary>
        GoodsInfoBase GetUseItem()
        {
            curItem = null;
            List<ItemInfo> hp = BackpackInfoManager.Instance.GetItemList(3, 1, ItemCheck.GetLevel);//补hpitem
            for (int i = 0; i < hp.Count; i++)
            {
                curItem = CompareItem(curItem, hp[i]);
            }

            return curItem;
        }
        /// <summary>
        /// 对比前后两个物品的优先级，返回优先级高的物品
        /// </summary>
        GoodsInfoBase CompareItem(GoodsInfoBase curItem, GoodsInfoBase compareItem)
        {
            // A null, identical or empty challenger never wins.
            if (compareItem == null || curItem == compareItem || (compareItem as ItemInfo).m_count <= 0)
            {
                return curItem;
            }
            // If the current pick is null or empty, the final line returns the challenger.
            if (curItem != null && (curItem as ItemInfo).m_count > 0)
            {
                // The preferred ID wins over everything else. Between two items that both have it,
                // a bound one is kept; when neither is bound, the current one stays.
                if (curItem.m_id == curItemId)
                {
                    if (curItem.isBind)
                    {
                        return curItem;
                    }
                    if (compareItem.m_id == curItemId && compareItem.isBind)
                    {
                        return compareItem;
                    }
                    return curItem;
                }
                else
                {
                    if (compareItem.m_id == curItemId)
                    {
                        return compareItem;
                    }
                    // Otherwise the higher useParam4 wins; for example, 200 against 300 picks the
                    // challenger. On a tie, a bound current item stays, then a bound challenger
                    // wins. Two unbound items fall through to the challenger, as do items with
                    // missing configs.
                    Database.Item ci = Database.Item.Get((int)curItem.m_id);
                    Database.Item coi = Database.Item.Get((int)compareItem.m_id);
                    if (ci != null && coi != null)
                    {
                        if (ci.useParam4 < coi.useParam4)
                        {
                            return compareItem;
                        }
                        else if (ci.useParam4 == coi.useParam4)
                        {
                            if (curItem.isBind)
                            {
                                return curItem;
                            }
                            if (compareItem.isBind)
                            {
                                return compareItem;
                            }
                        }
                        else
                        {
                            return curItem;
                        }
                    }
                }
            }
            return compareItem;
        }
        #endregion
    }
}
