/*
 * Singleton that turns requests to show a tooltip into the matching shared panel for items,
 * equipment or fashion. The public TipsPanelShow overloads resolve an item id, a database row,
 * backpack goods, a goods UID, a container slot or generated equipment into an ItemTipsModel or
 * EquipTipsModel. The private ItemTips, EquipTips and FashionTips methods close conflicting panels
 * through CloseAllTips before filling their panel. When a UID is not in the backpack, the click
 * context goes into the static clickInfo and a query is sent; the reply handlers registered by
 * Initialize show the result only if it matches that last click.
 */
using Database;
using Goods;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace UICommon
{
    public class BaseTips : Singleton<BaseTips>
    {
        /// <summary>
        /// Each panel field keeps the last panel of its kind, so CloseAllTips and SetLockInfo can
        /// reach it; the fields are not cleared when a panel closes.
        /// </summary>
        ItemTips m_itemTips;
        EquipTips m_equipTips;
        EquipTips m_compareTips;
        FashionTips m_fashionTips;
        NetMessageReg m_msgReg;
        /// <summary>
        /// Static and holding only the latest unresolved UID click: each new query overwrites it,
        /// so replies for earlier UIDs no longer match and are dropped.
        /// </summary>
        static ClickInfo clickInfo = new ClickInfo();

        public BaseTips() { }

        public override void Initialize()
        {
            // Binds the equipment and item query replies to the OnNetMessage overloads, which
            // finish the deferred UID lookup started in TipsPanelShow.
            m_msgReg = new NetMessageReg(
                NetMessageReg.Bind<GS2U_QueryEquipResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_QueryItemResult>(OnNetMessage)
                );
        }

        public override void Uninitialize()
        {
            // Nulling the field after Dispose makes a repeated Uninitialize do nothing.
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
        }

        void OnNetMessage(GS2U_QueryEquipResult msg)
        {
            // The reply is rebuilt into an EquipInfo and shown only when its uid equals the last
            // stored click; the panel always opens monopolizing because isMonopolize is not kept
            // in clickInfo.
            if (msg.m_equipInfo != null)
            {
                EquipInfo info = new EquipInfo(msg.m_equipInfo);
                if (clickInfo != null && info.m_uid == clickInfo.uid)
                {
                    TipsPanelShow(info, clickInfo.obj, clickInfo.btnOne, clickInfo.btnTwo, true);
                }
            }
        }

        void OnNetMessage(GS2U_QueryItemResult msg)
        {
            if (msg.m_itemInfo != null)
            {
                // Same uid matching as the equipment reply, applied to item results.
                ItemInfo info = new ItemInfo(msg.m_itemInfo);
                if (clickInfo != null && info.m_uid == clickInfo.uid)
                {
                    TipsPanelShow(info, clickInfo.obj, clickInfo.btnOne, clickInfo.btnTwo, true);
                }
            }
        }

        /// <summary>
        /// 设置装备锁定锁定，主要用于从服务器传回消息后实时刷新显示状态
        /// </summary>
        /// <param name="uid">装备唯一ID</param>
        /// <param name="isLock">装备锁定状态（true：锁定，false：解锁）</param>
        public void SetLockInfo(ulong uid, bool isLock)
        {
            // Updates only the main equipment panel, and only when it shows this uid; other uids
            // and the compare panel are left as they are.
            if (m_equipTips != null && m_equipTips.getUid == uid)
            {
                m_equipTips.SetLock(isLock);
            }
        }

        #region Show Tips
        void ItemTips(ItemTipsModel m, ButtonInformation one, ButtonInformation two, bool isMonopolize)
        {
            // The Item case closes the equipment and fashion panels but leaves a compare panel
            // open; the item panel itself is then fetched again from the shared group and
            // refilled.
            CloseAllTips(ItemType.Item);
            m_itemTips = Game.GlobalUI.sharedInstance.Get<ItemTips>(Game.GlobalUI.GroupId.Default, 0);
            if (m_itemTips != null)
            {
                m_itemTips.SetInfo(m, one, two);
                // Non-monopolizing tips switch off the panel's BoxCollider, so the panel no longer
                // catches clicks.
                if (!isMonopolize)
                {
                    m_itemTips.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }

        void EquipTips(EquipTipsModel m, ButtonInformation one, ButtonInformation two, bool isMonopolize, bool isCompare = false)
        {
            // Normal mode closes the other kinds and refills the shared main panel; compare mode
            // closes nothing, opens a separate EquipTips scene into m_compareTips and leaves the
            // main panel in place, and isMonopolize has no effect there.
            if (!isCompare)
            {
                CloseAllTips(ItemType.Equipment);
                m_equipTips = Game.GlobalUI.sharedInstance.Get<EquipTips>(Game.GlobalUI.GroupId.Default, 0);
                if (m_equipTips != null)
                {
                    m_equipTips.SetInfo(m, one, two, true);
                    if (!isMonopolize)
                    {
                        m_equipTips.GetComponent<BoxCollider>().enabled = false;
                    }
                }
            }
            else
            {
                m_compareTips = Common.UIManager.Instance.OpenScene<EquipTips>("UI/Panel/UIToos/EquipTipsPanel", true);
                if (m_compareTips != null)
                {
                    m_compareTips.SetInfo(m, one, two, false);
                }
            }
        }

        void FashionTips(GameObject posObj, int career, Fashion.FashionData data, bool isMonopolize)
        {
            CloseAllTips(ItemType.Fashion);
            m_fashionTips = Game.GlobalUI.sharedInstance.Get<FashionTips>(Game.GlobalUI.GroupId.Default, 0);
            if (m_fashionTips != null)
            {
                m_fashionTips.SetInfo(posObj, career, data);
                if (!isMonopolize)
                {
                    m_fashionTips.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Closes every kind except the one about to be shown: the default Count closes all four
        /// panels, Equipment closes item, fashion and compare, Item closes equipment and fashion,
        /// and Fashion closes item and equipment; any other type closes nothing. The requested kind
        /// stays open because its caller refills the same instance.
        /// </summary>
        public void CloseAllTips(ItemType type = ItemType.Count)
        {
            switch (type)
            {
                case ItemType.Count:
                    if (m_itemTips != null)
                        Common.UIManager.Instance.CloseScene(m_itemTips, true);
                    if (m_equipTips != null)
                        Common.UIManager.Instance.CloseScene(m_equipTips, true);
                    if (m_fashionTips != null)
                        Common.UIManager.Instance.CloseScene(m_fashionTips, true);
                    if (m_compareTips != null)
                        Common.UIManager.Instance.CloseScene(m_compareTips, true);
                    break;
                case ItemType.Equipment:
                    if (m_itemTips != null)
                        Common.UIManager.Instance.CloseScene(m_itemTips, true);
                    if (m_fashionTips != null)
                        Common.UIManager.Instance.CloseScene(m_fashionTips, true);
                    if (m_compareTips != null)
                        Common.UIManager.Instance.CloseScene(m_compareTips, true);
                    break;
                case ItemType.Item:
                    if (m_equipTips != null)
                        Common.UIManager.Instance.CloseScene(m_equipTips, true);
                    if (m_fashionTips != null)
                        Common.UIManager.Instance.CloseScene(m_fashionTips, true);
                    break;
                case ItemType.Fashion:
                    if (m_itemTips != null)
                        Common.UIManager.Instance.CloseScene(m_itemTips, true);
                    if (m_equipTips != null)
                        Common.UIManager.Instance.CloseScene(m_equipTips, true);
                    break;
            }
        }

        /// <summary>
        /// 道具类提示（只显示，不存储数据）
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="cliObj"></param>
        /// <param name="isBind"></param>
        /// <param name="buttonOne"></param>
        /// <param name="buttonTwo"></param>
        /// <param name="isMonopolize">独占不可点击</param>
        public void TipsPanelShow(int itemId, GameObject cliObj, bool isBind = false, ButtonInformation buttonOne = null,
            ButtonInformation buttonTwo = null, bool isMonopolize = true)
        {
            // Ids with no Item row show nothing.
            Item item = Item.Get(itemId);
            if (item != null)
            {
                TipsPanelShow(item, cliObj, isBind, buttonOne, buttonTwo, isMonopolize);
            }
        }

        public void TipsPanelShow(Item item, GameObject cliObj, bool isBind = false, ButtonInformation buttonOne = null,
            ButtonInformation buttonTwo = null, bool isMonopolize = true)
        {
            if (item == null)
                return;

            ItemTipsModel model = new ItemTipsModel();
            SetItem(model, item);
            model.clickObj = cliObj;
            model.isBind = isBind;
            // Passing -1 makes GetTimeDesc use the database useful life, since a bare database
            // item has no end time.
            model.timeDesc = GetTimeDesc(-1, item.usefulLife);

            ItemTips(model, buttonOne, buttonTwo, isMonopolize);
        }

        /// <summary>
        /// 道具类提示（显示即存储数据）
        /// </summary>
        /// <param name="goods"></param>
        /// <param name="cliObj"></param>
        /// <param name="one"></param>
        /// <param name="two"></param>
        /// <param name="isMonopolize">独占不可点击</param>
        public void TipsPanelShow(GoodsInfoBase goods, GameObject cliObj, ButtonInformation one = null,
            ButtonInformation two = null, bool isMonopolize = true)
        {
            if (goods == null)
                return;

            // Equipment is tested first; goods of neither type show nothing.
            EquipInfo equip = goods as EquipInfo;
            ItemInfo item = goods as ItemInfo;

            if (equip != null)
            {
                // A null otherInfo makes EquipTipsPanelShow build the comparison context from the
                // current career and star level.
                EquipTipsPanelShow(equip, cliObj, one, two, isMonopolize, null);
            }
            else if (item != null)
            {
                ItemTipsPanelShow(item, cliObj, one, two, isMonopolize);
            }
        }

        /// <summary>
        /// 通过物品UID查询（Show Only）
        /// </summary>
        /// <param name="goodId">GoodsUID</param>
        /// <param name="cliObj">GameObject</param>
        /// <param name="buttonOne">buton one</param>
        /// <param name="buttonTwo">button Two</param>
        public void TipsPanelShow(ulong goodId, GameObject cliObj, ButtonInformation buttonOne = null,
            ButtonInformation buttonTwo = null, bool isMonopolize = true)
        {
            // Unlike the overload with roleCode, a UID missing from the backpack simply shows
            // nothing here.
            GoodsInfoBase goods = BackpackInfoManager.Instance.GetGoodsByUID(goodId);
            if (goods == null)
            {
                return;
            }
            TipsPanelShow(goods, cliObj, buttonOne, buttonTwo, isMonopolize);
        }

        public void TipsPanelShow(ulong goodId, ulong roleCode, GameObject cliObj, ButtonInformation buttonOne = null,
            ButtonInformation buttonTwo = null, bool isMonopolize = true)
        {
            GoodsInfoBase goods = BackpackInfoManager.Instance.GetGoodsByUID(goodId);
            // Not in the local backpack: store the click, then ask the server for this equipment
            // under the given role id; OnNetMessage opens the panel when the matching reply
            // arrives. isMonopolize is not stored.
            if (goods == null)
            {
                clickInfo.uid = goodId;
                clickInfo.obj = cliObj;
                clickInfo.btnOne = buttonOne;
                clickInfo.btnTwo = buttonTwo;
                U2GS_QueryEquipByUID msg = new U2GS_QueryEquipByUID();
                msg.m_equipUID = goodId;
                msg.m_roleID = roleCode;
                Networker.Instance.SendMessage(msg);
                return;
            }
            TipsPanelShow(goods, cliObj, buttonOne, buttonTwo, isMonopolize);
        }

        /// <summary>
        /// 通过物品索引查询（Show Only）
        /// </summary>
        /// <param name="type">包裹类型</param>
        /// <param name="sortId">位置索引</param>
        /// <param name="cliObj">点击对象</param>
        /// <param name="buttonOne">按钮一</param>
        /// <param name="buttonTwo">按钮二</param>
        /// <param name="isMonopolize">独占不可点击</param>
        public void TipsPanelShow(ContainerType type, byte sortId, GameObject cliObj
            , UIButtonType buttonOne = UIButtonType.None, UIButtonType buttonTwo = UIButtonType.None,
                            bool isMonopolize = true)
        {
            GoodsInfoBase goods = BackpackInfoManager.Instance.GetGoodsByIndex(type, sortId);
            if (goods == null)
            {
                return;
            }
            // Both buttons are built from the same container type and goods.
            ButtonInformation btn1 = BaseButton.Instance.GetUIButton(buttonOne, type, goods);
            ButtonInformation btn2 = BaseButton.Instance.GetUIButton(buttonTwo, type, goods);

            TipsPanelShow(goods, cliObj, btn1, btn2, isMonopolize);
        }

        /// <summary>
        /// Shows equipment generated from database data rather than an owned instance; a negative
        /// equipQuality lets EquipProduced derive quality from the database, and an unknown id
        /// yields null, so nothing is shown.
        /// </summary>
        public void TipsPanelShow(int equipId, int equipQuality, bool isBind, GameObject cliObj)
        {
            EquipInfo equip = EquipProduced.ProduceEquip(equipId, equipQuality, isBind);
            EquipTipsPanelShow(equip, cliObj, null, null, true, null);
        }

        /// <summary>
        /// 装备类提示（Show Only）
        /// </summary>
        /// <param name="equip">装备信息</param>
        /// <param name="cliObj">物体对象</param>
        /// <param name="one">左侧按钮</param>
        /// <param name="two">右侧按钮</param>
        /// <param name="isMonopolize">独占</param>
        public void EquipTipsPanelShow(EquipInfo equip, GameObject cliObj, ButtonInformation one, ButtonInformation two,
            bool isMonopolize, EquipOtherInfo otherInfo = null, bool isCompare = false)
        {
            if (equip == null)
                return;

            EquipTipsModel model = new EquipTipsModel();
            model.equipInfo = equip;
            // dbEquip may be null; the lifetime then falls back to 0 and the star lookup uses type
            // 0.
            Database.Equipment dbEquip = Equipment.Get((int)equip.m_id);
            model.clickObj = cliObj;
            model.timeDesc = GetTimeDesc(equip.endTime, dbEquip != null ? dbEquip.usefulLife : 0);
            // Instance data must go first: it creates model.itemInfo as a new list copied from the
            // equipment's attributes, and the database SetEquip below appends skill entries only
            // when that list exists. The copy keeps those skill entries out of the EquipInfo's own
            // list.
            SetEquip(model, equip, otherInfo != null ? otherInfo : new EquipOtherInfo(ItemCheck.GetCareer
                                    , EquipStartManager.Instance.GetStarLvByType(dbEquip != null ? (byte)dbEquip.Type : (byte)0)));
            SetEquip(model, dbEquip);

            EquipTips(model, one, two, isMonopolize, isCompare);
        }

        /// <summary>
        /// 道具类提示（Show With DB）
        /// </summary>
        /// <param name="item"></param>
        /// <param name="cliObj"></param>
        /// <param name="one"></param>
        /// <param name="two"></param>
        /// <param name="isMonopolize">独占不可点击</param>
        public void ItemTipsPanelShow(ItemInfo item, GameObject cliObj, ButtonInformation one, ButtonInformation two, bool isMonopolize)
        {
            if (item != null)
            {
                ItemTipsModel model = new ItemTipsModel();

                Item dbitem = Item.Get((int)item.m_id);
                model.clickObj = cliObj;
                model.timeDesc = GetTimeDesc(item.endTime, dbitem != null ? dbitem.usefulLife : 0);
                // The database row sets only item and the instance sets only isBind and the count,
                // so the order of these two calls does not matter.
                SetItem(model, dbitem);
                SetItem(model, item);

                ItemTips(model, one, two, isMonopolize);
            }
        }

        public void FashionTipsShow(GameObject cliObj, int career, Fashion.FashionData data, bool isMonopolize = true)
        {
            FashionTips(cliObj, career, data, isMonopolize);
        }

        #region Set Tips Modle
        void SetEquip(EquipTipsModel model, Database.Equipment info)
        {
            if (info != null)
            {
                // Only QualityType 2 fills the set fields: classId from TierBonusID and classCount
                // from the backpack's count for that id.
                if (info.QualityType == 2)
                {
                    model.classId = info.TierBonusID;
                    model.classCount = BackpackInfoManager.Instance.GetEquipCount(info.TierBonusID);
                }
                model.itemName = info.Name;
                model.itemDesc = info.Explain;
                model.itemType = GoodsValue.GetEquipType(info.Class, info.Type);
                model.itemLevel = info.EquipLevel;
                model.itemClasee = info.Class;

                // itemInfo is null unless the instance SetEquip ran first; the two skills are then
                // appended as Skill-kind entries with value 0, and a zero skill id adds nothing.
                if (model.itemInfo != null)
                {
                    SetPropertyInfo(model.itemInfo, info.Skill1, 0f, 0, true);
                    SetPropertyInfo(model.itemInfo, info.Skill2, 0f, 0, true);
                }
            }
        }

        void SetEquip(EquipTipsModel model, EquipInfo info, EquipOtherInfo otherInfo)
        {
            if (info != null)
            {
                model.itemInfo = new List<Info>(info.info.ToArray());
                model.itemQuality = info.m_quality;
                model.isBind = info.isBind;
                model.curEquipInfo = otherInfo;

                // The sell price comes from the equipment id and quality and is truncated to int.
                model.itemPrice = (int)PriceMath.CalculateSellPrice((int)info.m_id, info.m_quality);
            }
        }

        void SetItem(ItemTipsModel model, ItemInfo info)
        {
            if (info != null)
            {
                model.isBind = info.isBind;
                model.itemNum = (int)info.m_count;
            }
        }

        void SetItem(ItemTipsModel model, Item info)
        {
            if (info != null)
            {
                model.item = info;
            }
        }

        void SetPropertyInfo(List<Info> attributes, int key, float value, int calcType, bool isSkill = false)
        {
            // Key 0 marks an empty slot and adds nothing; any nonzero calcType sets m_calcType to
            // true.
            if (key != 0)
            {
                Info info = new Info
                {
                    m_propKey = key,
                    m_propType = isSkill ? (byte)GoodsValue.AttributeKind.Skill : (byte)GoodsValue.AttributeKind.Basic,
                    m_propValue = value,
                    m_calcType = calcType != 0,
                };
                attributes.Add(info);
            }
        }
        #endregion

        #region Other Operate
        /// <summary>
        /// Comparison context for the equipment panel: the viewer's career and the star level for
        /// the equipment's slot type. The -1 default of partLv is always replaced by the
        /// constructor.
        /// </summary>
        public class EquipOtherInfo
        {
            public int curCareer;
            public int partLv = -1;

            public EquipOtherInfo(int career, int lv)
            {
                curCareer = career;
                partLv = lv;
            }
        }

        /// <summary>
        /// Builds the remaining-time text. A positive time is an end timestamp and becomes seconds
        /// left from GameTime.GetCurTime, a negative time means dbTime is used instead, and zero
        /// stays zero. A zero result shows the GoodsDef_25 text; anything else is coloured red and
        /// shown as days plus hours, hours, or minutes, with localized units, or d/h/m when isChar
        /// is set.
        /// </summary>
        public static String GetTimeDesc(long time, long dbTime, bool isChar = false)
        {
            StringBuilder sb = Common.StringUtils.newStringBuilder;

            if (time != 0)
            {
                time = time >= 0 ? (time - (long)GameTime.GetCurTime) : dbTime;
            }
            if (time == 0)
            {
                sb.Append(TextManager.GetText_S(TextDef.GoodsDef_25));
            }
            else
            {
                sb.Append("[ff0000]");
                // Example: 90000 seconds left gives 1 day, and the remainder of 3600 gives
                // ceil(1.0)=1 hour, so 1d1h; an exact multiple such as 172800 gives 2d0h.
                if (time > 86400)
                {
                    sb.Append((int)time / 86400);
                    sb.Append(!isChar ? TextManager.GetText_S(TextDef.GoodsDef_52) : "d");
                    time %= 86400;
                    sb.Append((int)Math.Ceiling((double)time / 3600));
                    sb.Append(!isChar ? TextManager.GetText_S(TextDef.GoodsDef_48) : "h");
                }
                else if (time > 3600)
                {
                    // Exactly 86400 lands here as 24h. Hours round up, e.g. 5000 seconds gives
                    // ceil(1.39)=2h.
                    sb.Append((int)Math.Ceiling((double)time / 3600));
                    sb.Append(!isChar ? TextManager.GetText_S(TextDef.GoodsDef_48) : "h");
                }
                else
                {
                    // 3600 or less, including an expired negative remainder, becomes minutes
                    // rounded up: 90 gives 2m, 3600 gives 60m and -30 gives 0m.
                    sb.Append((int)Math.Ceiling((double)time / 60));
                    sb.Append(!isChar ? TextManager.GetText_S(TextDef.GoodsDef_26) : "m");
                }
            }

            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// 点击信息
        /// </summary>
        private class ClickInfo
        {
            public ulong uid;                   //装备UID
            public GameObject obj;              //点击物体
            public ButtonInformation btnOne;    //按钮一
            public ButtonInformation btnTwo;    //按钮二
        }
    }
}
