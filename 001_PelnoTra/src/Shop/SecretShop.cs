/*
 * Runs the mysterious shop window. Awake collects the numbered item slots, wires the buttons, asks
 * the server for the shop contents and starts a one-second countdown. UpdatePanel takes the server
 * reply, fills each slot through a SecretShopItem stored by slot name, and splits the remaining
 * time into hours, minutes and seconds. The select and buy handlers look up that dictionary by
 * slot name and keep one selected entry. Buying ends in a confirmation dialog whose confirm button
 * calls that entry's SendBuyItemInfo. OnPreDestroy removes the attribute subscription and stops
 * the repeating countdown that Awake set up.
 */
using UnityEngine;
using System.Collections.Generic;
using Network.Messages;
using Locale;
using Database;

namespace Shop
{
    /// <summary>
    /// 神秘商店.
    /// </summary>
    public class SecretShop : UIScene
    {
        private Transform m_Offset;                             // 相对偏移Transform
        private UILabel m_DiamondsNum;                          // 玩家钻石
        private GameObject m_btnBuyDiamond;                     // 购买钻石按钮
        /// <summary>
        /// Latest shop snapshot from the server. It stays null until UpdatePanel runs, and while it
        /// is null the refresh button does nothing.
        /// </summary>
        private GS2U_MysteriousShop m_MysteriousShop = null;    // 神秘商店消息
        /// <summary>
        /// Slot transforms in the order they were found. UpdatePanel maps server items onto them by
        /// position.
        /// </summary>
        private List<Transform> m_listItem = new List<Transform>();	 // 装载物品的面板List
        /// <summary>
        /// Keyed by slot transform name. Entries are created the first time UpdatePanel fills a
        /// slot.
        /// </summary>
        private Dictionary<string, SecretShopItem> m_DicSecretShopItem = new Dictionary<string, SecretShopItem>();
        private Transform m_itmePanel;                          // 物品列表面板.
        private SecretShopItem m_theSelectItem;                 // 选择的物品
        private UILabel m_myMoney;                              // 神秘商店余额
        private UILabel m_textCountdown;                        // 倒计时文本
        private Transform m_RefreshBtn;                         // 刷新按钮

        /// <summary>
        /// Reactivates an instance that is already open. Otherwise it loads the prefab through
        /// UIManager.
        /// </summary>
        public static SecretShop Open()
        {
            var panel = Common.UIManager.Instance.FindUISceneByType<SecretShop>();
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<SecretShop>("UI/Panel/SecretShop/SecretShop", true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        void Awake()
        {
            m_Offset = transform.Find("Anchor/Offset");
            m_DiamondsNum = m_Offset.Find("InfoPanel/DiamondsNum").GetComponent<UILabel>();
            m_btnBuyDiamond = m_Offset.Find("InfoPanel/btnBuyDiamond").gameObject;
            m_itmePanel = m_Offset.Find("ListPanel");
            m_myMoney = m_Offset.Find("InfoPanel/DiamondsNum").GetComponent<UILabel>();
            m_textCountdown = m_Offset.Find("textCountdown").GetComponent<UILabel>();
            // The balance starts from persistent props. OnWealthChange then keeps it current.
            m_myMoney.text = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond).ToString();
            m_RefreshBtn = m_Offset.Find("RefreshButton");
            m_Offset.Find("textSecret").gameObject.SetActive(false);
            m_Offset.Find("text1").gameObject.SetActive(false);

            Transform slot = null;
            // Slots are expected to be named itemPanel_0, itemPanel_1 and so on. A missing name is
            // skipped, so positions in the list follow the names found. Each slot stays hidden
            // until UpdatePanel fills it.
            for (int i = 0; i < m_itmePanel.childCount; i++)
            {
                slot = m_itmePanel.FindChild("itemPanel_" + i);
                if (slot != null)
                {
                    slot.gameObject.SetActive(false);
                    UIEventListener.Get(slot.gameObject).onClick = btnSeleckItemHandler;
                    // The row's BuyButton is a child of the slot, so btnBuyItemHandler finds the
                    // row through the button's parent name.
                    UIEventListener.Get(slot.FindChild("BuyButton").gameObject).onClick = btnBuyItemHandler;
                    m_listItem.Add(slot);
                }
            }

            Game.Sig.property.slot_AttributeChange_int += this.OnWealthChange;

            UIEventListener.Get(m_Offset.Find("ButtonClose").gameObject).onClick = btnClosePanelHandler;
            UIEventListener.Get(m_btnBuyDiamond).onClick = btnBuyDiamondHandler;
            // The parent of this panel-level buy button is Offset, not a slot. Its dictionary
            // lookup misses, so it buys whatever is currently selected.
            UIEventListener.Get(m_Offset.Find("BuyButton").gameObject).onClick = btnBuyItemHandler;
            UIEventListener.Get(m_RefreshBtn.gameObject).onClick = btnRefreshHandler;

            U2GS_RequestMysteriousShop msg = new U2GS_RequestMysteriousShop();
            // Requests the shop contents. The slots stay hidden until UpdatePanel receives the
            // reply.
            Network.Networker.Instance.SendMessage(msg);

            // Calls CountDown every second, starting now. Before UpdatePanel sets m_endTime it is
            // 0, so each call returns at once.
            InvokeRepeating("CountDown",0,1);
        }

        /// <summary>
        /// Total seconds remaining. The three fields below hold the displayed parts and are counted
        /// down alongside it.
        /// </summary>
        private int m_endTime;
        private int m_hours;
        private int m_minutes;
        private int m_seconds;
        
        /// <summary>
        /// 倒计时
        /// </summary>
        void CountDown()
        {
            if (m_endTime <= 0)
            {
                return;
            }
            m_endTime--;
            // Borrows when seconds reach zero: 2:0:0 becomes 1:59:59, and 0:3:0 becomes 0:2:59.
            if (m_seconds <= 0)
            {
                if (m_minutes <= 0)
                {
                    if (m_hours <= 0)
                    {
                        return;
                    }
                    m_hours -= 1;
                    m_minutes = 59;
                    m_seconds = 59;
                }
                else
                {
                    m_minutes -= 1;
                    m_seconds = 59;
                }
            }
            else
            {
                m_seconds -= 1;
            }
            // No zero padding is applied, so 1 hour 2 minutes 5 seconds shows as 1:2:5.
            string timeFormat = "{0}:{1}:{2}";
            string timeText = string.Format(timeFormat, m_hours, m_minutes, m_seconds);
            m_textCountdown.text = string.Format(TextManager.GetText_S(TextDef.SecretShop_text2), timeText);
        }

        void GetCountDownTime(int time)
        {
            // Splits m_endTime, not the parameter. For 3725 seconds: 3725/3600 = 1 hour, 125/60 =
            // 2 minutes, 125%60 = 5 seconds.
            m_hours = m_endTime / 3600;
            m_minutes = m_endTime % 3600 / 60;
            m_seconds = m_endTime % 3600 % 60;
        }

        #region Wealth.
        //钱更新
        private void OnWealthChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
        {
            // Only diamond changes for the local character update the balance label.
            if (character != null && character.IsLocal() )
            {
                switch (type)
                {
                    //钻石.
                    case RolebaseAttribute.Diamond:
                        m_myMoney.text = value.ToString();
                        break;
                }
            }
        }

        #endregion

        private void btnSeleckItemHandler(GameObject go)
        {
            SecretShopItem item;
            // Entries with a count of zero cannot be selected. The old highlight is turned off
            // first, so only one row is ever highlighted.
            if (go != null && m_DicSecretShopItem.TryGetValue(go.name, out item) && item != null && item.m_MysteriousShopItem.m_number != 0)
            {
                if (m_theSelectItem != null)
                {
                    m_theSelectItem.m_selectBg.SetActive(false);
                }

                item.m_selectBg.SetActive(true);
                m_theSelectItem = item;
            }
        }

        private void btnClosePanelHandler(GameObject go)
        {
            Common.UIManager.Instance.CloseScene(this);
        }

        private void btnBuyDiamondHandler(GameObject go)
        {
            RechargePanel.Open();
        }

        private void btnRefreshHandler(GameObject go)
        {
            // The refresh cost comes from the server message, so refresh waits until a snapshot
            // exists.
            if (m_MysteriousShop == null)
            {
                return;
            }

            ButtonInformation buttonOne = new ButtonInformation();
            buttonOne.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            // The refresh request is sent only on confirm. Cancel has a null function and just
            // closes the dialog.
            buttonOne.buttonFunc = delegate()
            {
                U2GS_FreshMSShop msg = new U2GS_FreshMSShop();
                Network.Networker.Instance.SendMessage(msg);
            };

            ButtonInformation buttonTwo = new ButtonInformation();
            buttonTwo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            buttonTwo.buttonFunc = null;
            string str = TextManager.GetText_S(TextDef.SecretShop_text0);
            str = string.Format(str, m_MysteriousShop.m_freshMSShopDaimond);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, buttonOne, buttonTwo);
        }

        private void btnBuyItemHandler(GameObject go)
        {
            SecretShopItem item;
            // A row's own BuyButton selects that row first, the same way btnSeleckItemHandler
            // does.
            if (m_DicSecretShopItem.TryGetValue(go.transform.parent.gameObject.name, out item) && item != null && item.m_MysteriousShopItem.m_number != 0)
            {
                if (m_theSelectItem != null)
                {
                    m_theSelectItem.m_selectBg.SetActive(false);
                }

                item.m_selectBg.SetActive(true);
                m_theSelectItem = item;
            }

            // Falls back to the existing selection. Nothing happens if there is none or its count
            // is zero.
            if (m_theSelectItem == null || m_theSelectItem.m_MysteriousShopItem.m_number == 0)
            {
                //未选择物品.
                return;
            }

            ButtonInformation buttonOne = new ButtonInformation();
            buttonOne.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            buttonOne.buttonFunc = m_theSelectItem.SendBuyItemInfo;
            ButtonInformation buttonTwo = new ButtonInformation();
            buttonTwo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            buttonTwo.buttonFunc = null;
            // Joins five pieces: the green item name, text4, the green total cost, the currency
            // text and text5. The [00ff00]…[-] pairs are NGUI colour markup.
            string str = "{0}{1}{2}{3}{4}";
            string itemName = "[00ff00]" + m_theSelectItem.m_itemName.text + "[-]";
            // Money type 1 uses text1. Every other type uses text3.
            string currencyName = m_theSelectItem.m_MysteriousShopItem.m_money_type == 1 ? TextManager.GetText_S(TextDef.SecretShop_text1) : TextManager.GetText_S(TextDef.SecretShop_text3);
            // Uses the same count × unit price total that the row displays.
            string totalCost = "[00ff00]" + (m_theSelectItem.m_MysteriousShopItem.m_number * m_theSelectItem.m_MysteriousShopItem.m_money).ToString() + "[-]";
            str = string.Format(str, itemName, TextManager.GetText_S(TextDef.SecretShop_text4), totalCost, currencyName, TextManager.GetText_S(TextDef.SecretShop_text5));
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, buttonOne, buttonTwo);
        }

        public void UpdatePanel(GS2U_MysteriousShop msg)
        {
            // Dropping the selection matches InitItem, which hides every highlight as slots are
            // refilled.
            m_theSelectItem = null;
            m_MysteriousShop = msg;
            m_endTime = (int)m_MysteriousShop.m_residueTime;
            GetCountDownTime(m_endTime);

            if (m_MysteriousShop != null)
            {
                Transform trans = null;
                // Items map onto slots by position, so the message must not carry more items than
                // m_listItem holds.
                for (int i = 0; i < m_MysteriousShop.m_items.Count; i++)
                {
                    trans = m_listItem[i];
                    if (trans == null)
                    {
                        continue;
                    }
                    SecretShopItem sitem;
                    // A slot filled before keeps its component. The first time, the slot is shown
                    // and the component is added, and its Awake runs before SetData.
                    if (m_DicSecretShopItem.TryGetValue(trans.name, out sitem))
                    {
                    }
                    else
                    {
                        trans.gameObject.SetActive(true);
                        sitem = trans.gameObject.AddComponent<SecretShopItem>();
                        m_DicSecretShopItem[trans.name] = sitem;
                    }

                    if (sitem != null)
                    {
                        sitem.SetData(m_MysteriousShop.m_items[i], (int)m_MysteriousShop.m_lvlPhase);
                    }
                }
            }
        }

        protected override void OnPreDestroy()
        {
            m_hours = 0;
            m_minutes = 0;
            m_seconds = 0;
            m_MysteriousShop = null;
            // The dictionary and list are emptied and released along with the selection.
            m_DicSecretShopItem.Clear();
            m_DicSecretShopItem = null;
            m_listItem.Clear();
            m_listItem = null;
            m_theSelectItem = null;

            // Must mirror the subscription in Awake, otherwise the signal would keep calling
            // OnWealthChange on this destroyed panel.
            Game.Sig.property.slot_AttributeChange_int -= this.OnWealthChange;
            CancelInvoke("CountDown");
        }
    }
}
