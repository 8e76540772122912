/*
 * Shows a list of trade orders received from the server and lets the player pick one, then buy it
 * or refuse it after a confirmation dialog. While enabled, the panel listens to the trade list,
 * trade info and trade result signals and to wealth changes, and it may send a query for the
 * newest trades. Each list reply rebuilds rows from the hidden template row "0" and stores each
 * order on its row's BussyItem through UICustomDataHolder. It then selects the first row, whose
 * order fills the detail area. A trade result whose order ID matches a cached order removes that
 * order from the cached reply and rebuilds the list from it.
 */
using System;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

namespace Bussiness
{
    public class BussySpecifyPanel : MonoBehaviour
    {
        #region member variable

        private GameObject m_contentPanel;
        private GameObject m_goods;

        private UISprite m_moneyIcon;
        private UILabel m_content;
        private UILabel m_price;
        private UILabel m_time;

        private UILabel m_money;
        private UILabel m_rmb;

        private Transform m_list;
        private Transform m_node;

        /// <summary>
        /// Local Y of the template row, read in Awake; row idx is placed at this Y minus idx times
        /// the template collider's height.
        /// </summary>
        private float m_firstNodeY = 0;

        /// <summary>
        /// Row that is highlighted now; the order stored on its BussyItem is the one that Buy and
        /// Cancel act on. It is null when no row is active.
        /// </summary>
        private GameObject m_curSelected;

        /// <summary>
        /// Last list reply with opcode 2. It is kept so that OpTradeResult can remove an order and
        /// redraw, and so that OnSelected can read m_nowTime.
        /// </summary>
        private GS2U_QueryTrade m_data;

        #endregion

        #region built-in function

        private void Awake()
        {
            m_list = transform.Find("list");
            // Row "0" is the template that every other row is cloned from; rows are looked up
            // later by using their index as the child name.
            m_node = m_list.Find("0");
            m_firstNodeY = m_node.localPosition.y;

            m_contentPanel = transform.Find("content").gameObject;
            m_goods = transform.Find("content/goods/BussyItem").gameObject;
            m_content = transform.Find("content/content").GetComponent<UILabel>();
            m_moneyIcon = transform.Find("content/price/priceIcon").GetComponent<UISprite>();
            m_price = transform.Find("content/price/price").GetComponent<UILabel>();
            m_time = transform.Find("content/time/time").GetComponent<UILabel>();

            var btnCancel = transform.Find("content/buttonCancel").gameObject;
            UIEventListener.Get(btnCancel).onClick = OnCancel;

            var btnConfirm = transform.Find("content/buttonConfirm").gameObject;
            UIEventListener.Get(btnConfirm).onClick = OnConfirm;

            m_money = transform.Find("Money/money").GetComponent<UILabel>();
            m_rmb = transform.Find("Money/rmb").GetComponent<UILabel>();

            // The template stays hidden until a list reply arrives; QueryTrade shows it again as
            // row 0 when the reply holds at least one order.
            m_node.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            // Destroys every child of the list except the one at index 0, which is kept.
            for (int idx = m_list.childCount - 1; idx > 0; --idx)
            {
                Destroy(m_list.GetChild(idx).gameObject);
            }
        }

        private void OnEnable()
        {
            // Handlers are attached here and detached in OnDisable, so replies and wealth changes
            // are handled only while the panel is active.
            Game.Sig.trade.slot_QueryTradeList += QueryTrade;
            Game.Sig.trade.slot_QueryTradeInfo += QueryTradeInfo;
            Game.Sig.trade.slot_OpTradeResult += OpTradeResult;

            // Passing null clears the highlight. If row "0" is still active from an earlier list
            // it is selected again; otherwise the detail area is hidden.
            OnSelected(null);

            // Both balances are read once here; OnWealthChange keeps them up to date after that.
            m_money.text = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold).ToString();
            m_rmb.text = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond).ToString();
            Game.Sig.property.slot_AttributeChange_int += OnWealthChange;

            // When OpCdHandle returns false, no query is sent and the rows stay as the last reply
            // built them.
            if (!OperateCD.OpCdHandle(6, false, 5f))
            {
                return;
            }

            // The reply comes back through slot_QueryTradeList and is accepted only with opcode 2,
            // the same value that is sent here.
            U2GS_QueryNewestTrade queryTradeMsg = new U2GS_QueryNewestTrade();
            queryTradeMsg.m_tradeClass = 3;
            queryTradeMsg.m_getNumber = 30;
            queryTradeMsg.m_oneNumber = 30;
            queryTradeMsg.m_opCode = 2;
            Networker.Instance.SendMessage(queryTradeMsg);
        }

        private void OnDisable()
        {
            Game.Sig.trade.slot_QueryTradeList -= QueryTrade;
            Game.Sig.trade.slot_QueryTradeInfo -= QueryTradeInfo;
            Game.Sig.trade.slot_OpTradeResult -= OpTradeResult;

            Game.Sig.property.slot_AttributeChange_int -= OnWealthChange;
        }

        #endregion

        #region call back

        private void OnConfirm(GameObject go)
        {
            // With no selected row there is no order to act on, so no dialog opens.
            if (m_curSelected == null)
            {
                return;
            }

            ButtonInformation button = new ButtonInformation();
            button.buttonName = TextManager.Instance.GetTextConfirm();
            // BuyHandle runs only from the confirm button; the second button has no callback.
            button.buttonFunc = BuyHandle;

            ButtonInformation button2 = new ButtonInformation();
            button2.buttonName = TextManager.Instance.GetTextCancel();
            button2.buttonFunc = null;

            //是否购买该商品
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.BussySpecifyPanel_4), button, button2);
        }

        private void OnCancel(GameObject go)
        {
            if (m_curSelected == null)
            {
                return;
            }

            ButtonInformation button = new ButtonInformation();
            button.buttonName = TextManager.Instance.GetTextConfirm();
            // CancelHandle runs only from the confirm button, in the same way as a purchase.
            button.buttonFunc = CancelHandle;

            ButtonInformation button2 = new ButtonInformation();
            button2.buttonName = TextManager.Instance.GetTextCancel();
            button2.buttonFunc = null;

            // 是否取消该交易
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.BussySpecifyPanel_9), button, button2);
        }

        private void BuyHandle()
        {
            // The order was attached to this BussyItem by QueryTrade; if the row holds no
            // QueryTradeList, nothing is sent.
            var bussyItem = m_curSelected.transform.Find("BussyItem").GetComponent<BussyItem>();
            var msg = Common.UICustomDataHolder.Get(bussyItem.gameObject).data as QueryTradeList;
            if (msg == null)
            {
                return;
            }
            U2GS_TradeBuy buyMsg = new U2GS_TradeBuy();
            // The order ID and sell type are sent back. The result arrives through OpTradeResult,
            // which matches it by order ID.
            buyMsg.m_orderID = msg.m_orderID;
            buyMsg.m_tradeClass = msg.m_sellType;
            buyMsg.m_opCode = 2;
            Networker.Instance.SendMessage(buyMsg);
        }

        private void CancelHandle()
        {
            var bussyItem = m_curSelected.transform.Find("BussyItem").GetComponent<BussyItem>();
            var msg = Common.UICustomDataHolder.Get(bussyItem.gameObject).data as QueryTradeList;
            if (msg == null)
            {
                return;
            }
            // Carries the same fields as a purchase, but as a refuse message for the selected
            // order.
            U2GS_TradeRefuse buyMsg = new U2GS_TradeRefuse();
            buyMsg.m_orderID = msg.m_orderID;
            buyMsg.m_tradeClass = msg.m_sellType;
            buyMsg.m_opCode = 2;
            Networker.Instance.SendMessage(buyMsg);
        }

        #endregion

        #region inner method

        /// <summary>
        /// Rebuilds the rows from a list reply. It is called by the signal and also by
        /// OpTradeResult with the cached reply after an order is removed.
        /// </summary>
        private void QueryTrade(GS2U_QueryTrade msg)
        {
            // Replies whose opcode is not 2 are ignored, and m_data and the rows stay unchanged.
            if (msg.m_opCode != 2)
            {
                return;
            }

            m_data = msg;

            // Hiding the template first means OnSelected(null) finds row "0" inactive, so it
            // clears the selection and hides the detail area before the rebuild.
            m_node.gameObject.SetActive(false);
            OnSelected(null);

            if (m_data == null || m_data.m_queryTradeList == null)
            {
                return;
            }

            // The template collider's height is the row pitch used to stack rows downward.
            var box = m_node.GetComponent<BoxCollider>();

            for (int idx = 0; idx < m_data.m_queryTradeList.Count; ++idx)
            {
                // Existing rows are reused by name and only missing indices are cloned. Index 0
                // always finds the template itself.
                var obj = m_list.Find(idx.ToString());
                if (obj == null)
                {
                    GameObject item = Instantiate(m_node.gameObject) as GameObject;
                    obj = item.transform;
                    obj.name = idx.ToString();
                    obj.parent = m_list;
                    obj.localScale = Vector3.one;
                }

                // Example: with a first Y of 100 and a collider height of 60, row 2 sits at 100 -
                // 60 * 2 = -20.
                obj.transform.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - box.size.y * idx, 0);
                obj.gameObject.SetActive(true);

                var pItem = m_data.m_queryTradeList[idx];

                obj.transform.Find("select").gameObject.SetActive(false);
                UIEventListener.Get(obj.gameObject).onClick = OnSelected;

                var candyHue = obj.transform.Find("BussyItem").GetComponent<BussyItem>();
                // Attaching the order here is how OnSelected, BuyHandle and CancelHandle find it
                // later.
                Common.UICustomDataHolder.Get(candyHue.gameObject).data = pItem;
                candyHue.UpdateData();

                var text = string.Format(TextManager.GetText_S(TextDef.BussySpecifyPanel_18), pItem.m_roleName);
                obj.transform.Find("text").GetComponent<UILabel>().text = text;

                // The first row is selected as soon as it is built; OnSelected needs only that
                // row's own data.
                if (idx == 0)
                {
                    OnSelected(obj.gameObject);
                }
            }

            // Removes rows left over from a longer earlier reply. num is at least 1, so the first
            // child is kept even for an empty reply. Example: with 3 orders and 5 children,
            // indices 4 and 3 are destroyed.
            for (int idx = m_list.childCount - 1, num = Math.Max(m_data.m_queryTradeList.Count, 1); idx >= num; --idx)
            {
                Destroy(m_list.GetChild(idx).gameObject);
            }
        }

        private void QueryTradeInfo(GS2U_QueryTradeInfo msg)
        {
        }

        /// <summary>
        /// Any opcode-2 result whose order ID matches a cached order removes that order and redraws
        /// the list.
        /// </summary>
        private void OpTradeResult(GS2U_OpTradeResult msg)
        {
            if (msg.m_opCode != 2)
            {
                return;
            }

            // m_data is only set by a list reply, so a result that arrives before any list reply
            // is ignored here.
            if (m_data == null || m_data.m_queryTradeList == null)
            {
                return;
            }

            for (int idx = 0; idx < m_data.m_queryTradeList.Count; ++idx)
            {
                var pItem = m_data.m_queryTradeList[idx];
                if (pItem == null)
                {
                    continue;
                }

                if (pItem.m_orderID != msg.m_orderID)
                {
                    continue;
                }

                // The loop returns right after this removal, so it never goes on over the changed
                // list. QueryTrade then rebuilds the rows and selects the first one again.
                m_data.m_queryTradeList.Remove(pItem);
                QueryTrade(m_data);
                return;
            }
        }

        /// <summary>
        /// Moves the highlight to go and fills the detail area from its order. A null go falls back
        /// to row "0" if that row is active.
        /// </summary>
        private void OnSelected(GameObject go)
        {
            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("select").gameObject.SetActive(false);
            }

            m_curSelected = go;

            if (m_curSelected == null)
            {
                var obj = m_list.Find("0");
                if (obj != null && obj.gameObject.activeInHierarchy)
                {
                    m_curSelected = obj.gameObject;
                }
            }

            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("select").gameObject.SetActive(true);
                m_contentPanel.SetActive(true);

                var candyHue = m_curSelected.transform.Find("BussyItem").GetComponent<BussyItem>();
                var tradeInfo = Common.UICustomDataHolder.Get(candyHue.gameObject).data as QueryTradeList;
                Common.UICustomDataHolder.Get(m_goods).data = tradeInfo;
                var item = m_goods.GetComponent<BussyItem>();
                item.UpdateData();

                // An order with a positive silver price shows the money icon and that amount;
                // otherwise it shows the diamond icon and the gold amount.
                m_moneyIcon.spriteName = tradeInfo.m_silver <= 0 ? "Diamond" : "Money";
                UIResourPath.SetAllSprite(ResourceType.Public, m_moneyIcon, m_moneyIcon.spriteName);
                var money = tradeInfo.m_silver <= 0 ? tradeInfo.m_gold : tradeInfo.m_silver;
                m_price.text = money.ToString();

                // Hours left, rounded up. Example: an order ending 5400 s after m_nowTime gives
                // 1.5, which shows as 2.
                var timeHour = (tradeInfo.m_downTime - m_data.m_nowTime) / 3600d;
                var timeResult = (uint)Math.Ceiling(timeHour);
                m_time.text = TextManager.GetText_S(TextDef.BussySpecifyPanel_19) + " " + timeResult.ToString() + " " +
                              TextManager.GetText_S(TextDef.BussySpecifyPanel_14);

                m_content.text = string.Format(TextManager.GetText_S(TextDef.BussySpecifyPanel_22), tradeInfo.m_roleName, timeResult.ToString(), timeResult.ToString());
            }
            else
            {
                m_contentPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Only changes to the local character update the labels. Gold goes to m_money, Diamond
        /// goes to m_rmb, and other attributes are ignored.
        /// </summary>
        private void OnWealthChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
        {
            if (character == null)
            {
                return;
            }

            if (!character.IsLocal())
            {
                return;
            }

            if (type == RolebaseAttribute.Gold)
            {
                m_money.text = value.ToString();
            }
            else if (type == RolebaseAttribute.Diamond)
            {
                m_rmb.text = value.ToString();
            }
        }

        #endregion
    }
}
