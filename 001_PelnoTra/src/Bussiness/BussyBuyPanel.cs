/*
 * A shop panel for browsing and buying trade listings, in either the gold or the diamond market.
 * Awake wires the UI and picks the market from the parent object's name; that choice also sets
 * m_opCode, which goes out with every request and is checked on every reply so the panel only
 * handles its own answers. OnEnable subscribes to the trade signals and asks for the newest
 * listings. Replies arrive through QueryTradeInfo, which stores the total count, and QueryTrade,
 * which stores the page and rebuilds the rows. The search, sort, paging and buy buttons send
 * further requests, each throttled by OperateCD, and OpTradeResult drops a finished order from the
 * cached page and redraws it.
 */
using UnityEngine;
using Game;
using PelnoTra;
using Common;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Locale;

namespace Bussiness
{
    public class BussyBuyPanel : MonoBehaviour
    {
        /// <summary>
        /// Members run from 0 to 5; 1 to 5 are the same numbers as the OrderBar children named "1"
        /// to "5", whose names SearchOrder sends as the sort index.
        /// </summary>
        public enum OrderType
        {
            OrderTypeNone,
            OrderTypeQuality,                    //品质排序
            OrderTypeLevel,                      //等级排序
            OrderTypeTime,                       //时间排序s
            OrderTypeSeller,                     //上架玩家名字排序
            OrderTypePrice,                      //价格排序
        }

        //name value
        UILabel m_searchName;
        UILabel m_searchLevel;
        UILabel m_searchCareer;

        PopupListEx m_careerPopup;
        PopupListEx m_levelPopup;

        TreeViewPanel m_tree;
        UILabel m_money;
        UILabel m_rmb;
        UILabel m_tip;

        //UI
        Transform[] m_orderFlagAry = new Transform[6];
        UILabel m_pageLabel;
        List<string> m_careerInfo = new List<string>();
        List<string> m_levelAry = new List<string>();

        /// <summary>
        /// Rows per page, sent as m_oneNumber and used as the divisor for the page count; for
        /// example 10 listings give ceil(10 / 4) = 3 pages.
        /// </summary>
        byte m_pageNumber = 4;
        /// <summary>
        /// Stays 0 for the gold market and becomes 1 for diamond in Awake; replies whose m_opCode
        /// differs are ignored.
        /// </summary>
        byte m_opCode;

        TradeType m_bussyType = TradeType.TradeTypeGold;

        Transform m_list;
        UnityEngine.Object m_node;

        GameObject m_curSelected;

        /// <summary>
        /// Paging needs both: m_data holds the current page and its page number, m_tradeInfo holds
        /// the total listing count.
        /// </summary>
        GS2U_QueryTrade m_data;
        GS2U_QueryTradeInfo m_tradeInfo;

        void Awake()
        {
            UIEventListener.Get(transform.Find("SearchBar/ButtonSearch").gameObject).onClick = OnSearch;

            m_searchName = transform.Find("SearchBar/Name/NameInput/Label").GetComponent<UILabel>();
            m_searchLevel = transform.Find("SearchBar/level/PopupList/Text").GetComponent<UILabel>();
            m_searchCareer = transform.Find("SearchBar/Career/PopupList/Text").GetComponent<UILabel>();

            // Index 0 is the "all" entry, so OnSearch subtracts 1 from a career's position to get
            // the profession it sends; for example the magician entry at index 2 becomes 1.
            m_careerPopup = transform.Find("SearchBar/Career/PopupList").GetComponent<PopupListEx>();
            m_careerInfo.Add(TextManager.GetText_S(TextDef.Bussiness_All));       //所有
            m_careerInfo.Add(TextManager.GetText_S(TextDef.Common_WarriorName));  //战士
            m_careerInfo.Add(TextManager.GetText_S(TextDef.Common_MagicianName));  //魔法师
            m_careerInfo.Add(TextManager.GetText_S(TextDef.Common_PriestName));   //牧師
            m_careerInfo.Add(TextManager.GetText_S(TextDef.Common_RangerName));   //射手
            m_careerInfo.Add(TextManager.GetText_S(TextDef.Common_AssassinName));   //刺客
            m_careerInfo.Add(TextManager.GetText_S(TextDef.Common_TaoistName));   //道士
            m_careerPopup.items = m_careerInfo;
            m_careerPopup.onSelectedDelegate = SelectCareerHandle;

            // Index 0 is "all" and indices 1 to 7 are the level ranges that OnSearch turns into
            // numeric bounds.
            m_levelAry.Add(TextManager.GetText_S(TextDef.Bussiness_All));
            m_levelAry.Add(TextManager.GetText_S(TextDef.Bussiness_LevelRange0));
            m_levelAry.Add(TextManager.GetText_S(TextDef.Bussiness_LevelRange1));
            m_levelAry.Add(TextManager.GetText_S(TextDef.Bussiness_LevelRange2));
            m_levelAry.Add(TextManager.GetText_S(TextDef.Bussiness_LevelRange3));
            m_levelAry.Add(TextManager.GetText_S(TextDef.Bussiness_LevelRange4));
            m_levelAry.Add(TextManager.GetText_S(TextDef.Bussiness_LevelRange5));
            m_levelAry.Add(TextManager.GetText_S(TextDef.Bussiness_LevelRange6));

            m_levelPopup = transform.Find("SearchBar/level/PopupList").GetComponent<PopupListEx>();
            m_levelPopup.items = m_levelAry;
            m_levelPopup.onSelectedDelegate = SelectLevelHandle;

            m_tree = transform.Find("TreeBar/Tree").GetComponent<TreeViewPanel>();
            m_pageLabel = transform.Find("PageBar/Label").GetComponent<UILabel>();

            m_tip = transform.Find("ContentBar/Tip").GetComponent<UILabel>();

            // Each OrderBar child "1" to "5" holds the arrow sprite; the click goes to the parent
            // so SearchOrder can read the column from the object's name.
            for (int i = 1; i <= 5; ++i)
            {
                m_orderFlagAry[i] = transform.Find("OrderBar/" + i.ToString() + "/Sprite");
                UIEventListener.Get(m_orderFlagAry[i].parent.gameObject).onClick = SearchOrder;
            }

            UIEventListener.Get(transform.Find("PageBar/Previous").gameObject).onClick = OnPagePrevious;
            UIEventListener.Get(transform.Find("PageBar/Next").gameObject).onClick = OnPageNext;

            UIEventListener.Get(transform.Find("ButtonBuy").gameObject).onClick = OnBuy;

            m_list = transform.Find("ContentBar/List");
            // Row prefab that QueryTrade instantiates once per listing; if it fails to load,
            // QueryTrade builds no rows.
            m_node = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Bussiness/BussyBuyList");

            // A panel under "ContentDiamond" becomes the diamond market with op code 1; any other
            // parent keeps the gold market and op code 0.
            if (transform.parent.gameObject.name == "ContentDiamond")
            {
                m_bussyType = TradeType.TradeTypeDiamond;
                m_opCode = 1;
            }

            m_money = transform.Find("Money/money").GetComponent<UILabel>();
            m_pageLabel.text = "1/1";
            m_tip.gameObject.SetActive(false);

            transform.Find("SearchBar/Name/Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.Bussiness_SearchName);//"名称:";
            return;
        }

        void OnEnable()
        {
            Sig.trade.slot_QueryTradeList += QueryTrade;
            Sig.trade.slot_QueryTradeInfo += QueryTradeInfo;
            Sig.trade.slot_OpTradeResult += OpTradeResult;

            // Passing null hides the previous row's highlight and clears m_curSelected, so a row
            // from an earlier visit can't be bought.
            OnSelected(null);

            // Empty labels match no popup entry, so the next OnSearch sends no level or career
            // filter.
            m_searchName.text = string.Empty;
            m_searchLevel.text = string.Empty;
            m_searchCareer.text = string.Empty;
            SearchFirst();

            //金钱属性
            if (m_bussyType == TradeType.TradeTypeGold)
            {
                m_money.text = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold).ToString();
            }
            else
            {
                m_money.text = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond).ToString();
            }
            // Subscribed after the balance is shown, so later gold or diamond changes keep the
            // label current.
            Sig.property.slot_AttributeChange_int += OnWealthChange;
        }

        /// <summary>
        /// Removes each handler added in OnEnable, so a hidden panel ignores replies and enabling
        /// it again adds no duplicate handlers.
        /// </summary>
        void OnDisable()
        {
            Sig.trade.slot_QueryTradeList -= QueryTrade;
            Sig.trade.slot_QueryTradeInfo -= QueryTradeInfo;
            Sig.trade.slot_OpTradeResult -= OpTradeResult;

            Sig.property.slot_AttributeChange_int -= OnWealthChange;
        }

        /// <summary>
        /// Uses a separate cooldown code per market; while that cooldown blocks, nothing is reset
        /// or sent. Otherwise it clears every sort arrow, resets each column's stored state to 0 so
        /// its next click sorts with state 1, and asks for the 20 newest listings paged by
        /// m_pageNumber.
        /// </summary>
        void SearchFirst()
        {
            OperateCD.OperateCode code = m_bussyType == TradeType.TradeTypeGold ? OperateCD.OperateCode.OC_QueryTradeByMoney : OperateCD.OperateCode.OC_QueryTradeByDiamond;
            if (!OperateCD.OpCdHandle((byte)code)) return;

            for (var i = 1; i <= 5; ++i)
            {
                m_orderFlagAry[i].gameObject.SetActive(false);
                UICustomDataHolder.Get(m_orderFlagAry[i].parent.gameObject).data = (byte)0;
            }

            U2GS_QueryNewestTrade msg = new U2GS_QueryNewestTrade();
            msg.m_tradeClass = (byte)m_bussyType;
            msg.m_getNumber = 20;
            msg.m_oneNumber = m_pageNumber;
            msg.m_opCode = m_opCode;
            Networker.Instance.SendMessage(msg);
        }

        void OnSearch(GameObject go)
        {
            // A one-second cooldown applies to each search, whatever filters are set.
            if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OC_Search, true, 1.0f)) return;//one second

            U2GS_QueryTrade msg = new U2GS_QueryTrade();
            msg.m_tradeClass = (byte)m_bussyType;
            msg.m_oneNumber = m_pageNumber;
            msg.m_itemClass = 1;
            msg.m_itemTypeList = null;
            // Defaults used when no tree node is selected: item class 1, no type list and subtype
            // -1.
            msg.m_itemSubType = -1;

            TreeViewPanel.TreeNodeInfo info = m_tree.GetSelectedNodeInfo();

            if (null != info)
            {
                msg.m_itemClass = info.m_mainType;
                msg.m_itemTypeList = info.m_type;
                msg.m_itemSubType = info.m_subType;
            }

            msg.m_itemList = null;
            string txt = string.Empty;
            if (null != m_searchName)
            {
                txt = m_searchName.text.Trim();
            }

            // A non-empty trimmed name is turned back into its database key by UnLocalize and sent
            // with the '\x1b' character in front.
            if (txt.Length > 0)
            {
                msg.m_itemList = new List<string>();
                string namekey = Database.Dataset.UnLocalize(txt);
                msg.m_itemList.Add(string.Format("{0}{1}", '\x1b', (object)namekey));
            }

            // Both bounds stay -1 when no level range is chosen.
            msg.m_itemLvlMax = -1;
            msg.m_itemLvlMin = -1;

            // An empty label gives IndexOf -1, so no bounds are set. Indices 1 to 6 map to a
            // ten-level band; for example index 3 gives 20..29. Index 7 first gets 60..69 and is
            // then widened to 60..120.
            int index = m_levelAry.IndexOf(m_searchLevel.text);
            if (index > 0)
            {
                msg.m_itemLvlMin = (sbyte)((index - 1) * 10);

                msg.m_itemLvlMax = (sbyte)(((index - 1) * 10) + 9);
            }

            if (index == 7)
            {
                msg.m_itemLvlMin = 60;
                msg.m_itemLvlMax = 120;
            }

            // An empty label gives -1 - 1 = -2, which is clamped to -1; the warrior entry at index
            // 1 gives 0.
            msg.m_itemProfession = (sbyte)(m_careerInfo.IndexOf(m_searchCareer.text) - 1);
            if (msg.m_itemProfession < -1)
            {
                msg.m_itemProfession = -1;
            }

            msg.m_opCode = m_opCode;

            Networker.Instance.SendMessage(msg);

            return;
        }

        /// <summary>
        /// The column's stored state cycles 0 → 1 → 2 → 0; for example a stored 2 becomes 3 and
        /// wraps to 0. That state changes only when QueryTrade writes back the server's sort type.
        /// The column number is parsed from the clicked object's name, and page 1 is requested.
        /// </summary>
        void SearchOrder(GameObject go)
        {
            if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OC_ResultSort, true, 2.0f)) return;

            byte order = (byte)UICustomDataHolder.Get(go).data;
            order = (byte)(order + 1);
            if (order > 2) order = 0;

            U2GS_ResultSort msg = new U2GS_ResultSort();
            msg.m_sortIndex = byte.Parse(go.name);
            msg.m_sortType = order;
            msg.m_pageNumber = 1;
            msg.m_opCode = m_opCode;
            Networker.Instance.SendMessage(msg);

            return;
        }

        /// <summary>
        /// Only works once both a page and the total count have arrived. The target is the current
        /// page minus 1, raised to 1 if it reaches 0. Because of the &amp;&amp; short-circuit, on
        /// page 1 nothing is sent and the paging cooldown is not used up.
        /// </summary>
        void OnPagePrevious(GameObject go)
        {
            if (null == m_data || null == m_tradeInfo) return;

            U2GS_NextResult msg = new U2GS_NextResult();
            msg.m_pageNumber = m_data.m_pageNumber - 1;
            msg.m_pageNumber = msg.m_pageNumber == 0 ? 1 : msg.m_pageNumber;
            msg.m_opCode = m_opCode;
            if (msg.m_pageNumber != m_data.m_pageNumber && OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OC_NextPage, true, 0.5f))
            {
                Networker.Instance.SendMessage(msg);
            }
        }

        void OnPageNext(GameObject go)
        {
            if (null == m_data || null == m_tradeInfo) return;

            // Last page is ceil(total / rows per page); for example 9 listings over 4 rows give 3.
            // The next page is capped there, so on the last page the request and cooldown are
            // skipped.
            uint maxPage = (uint)System.Math.Ceiling((double)m_tradeInfo.m_allNumber / (double)m_pageNumber);
            U2GS_NextResult msg = new U2GS_NextResult();
            msg.m_pageNumber = m_data.m_pageNumber + 1;
            msg.m_pageNumber = msg.m_pageNumber > maxPage ? maxPage : msg.m_pageNumber;
            msg.m_opCode = m_opCode;
            if (msg.m_pageNumber != m_data.m_pageNumber && OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OC_NextPage, true, 0.5f))
            {
                Networker.Instance.SendMessage(msg);
            }
        }

        /// <summary>
        /// Choosing "all" leaves the label empty, which OnSearch reads as no career filter.
        /// </summary>
        void SelectCareerHandle(string str, int index)
        {
            m_searchCareer.text = str;
            string all = TextManager.GetText_S(TextDef.Bussiness_All);
            if (m_searchCareer.text == all)
            {
                m_searchCareer.text = string.Empty;
            }

            return;
        }

        /// <summary>
        /// Choosing "all" leaves the label empty, which OnSearch reads as no level filter.
        /// </summary>
        void SelectLevelHandle(string str, int index)
        {
            m_searchLevel.text = str;
            string all = TextManager.GetText_S(TextDef.Bussiness_All);
            if (m_searchLevel.text == all)
            {
                m_searchLevel.text = string.Empty;
            }

            return;
        }

        void OnBuy(GameObject go)
        {
            // The ten-second buy cooldown is checked before the selection check.
            if (!OperateCD.OpCdHandle((byte)OperateCD.OperateCode.OC_Buy, true, 10.0f)) return;

            if (null == m_curSelected)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Bussiness_NotSelectedPrompt));
                return;
            }

            // Confirm runs BuyHandle; Cancel has no callback and only closes the prompt.
            ButtonInformation button1 = new ButtonInformation();
            button1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            button1.buttonFunc = BuyHandle;

            ButtonInformation button2 = new ButtonInformation();
            button2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            button2.buttonFunc = null;

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.Bussiness_OrderBuyHint), button1, button2);
            return;
        }

        /// <summary>
        /// Checks the selection again because the rows can be rebuilt while the prompt is open. A
        /// destroyed row compares equal to null under Unity's == operator, so BuyHandle returns
        /// without sending. The order comes from the data QueryTrade stored on the row's BussyItem
        /// child.
        /// </summary>
        void BuyHandle()
        {
            if (null == m_curSelected) return;
            Transform bussyItemTrans = m_curSelected.transform.Find("BussyItem");
            if (null == bussyItemTrans) return;
            QueryTradeList info = UICustomDataHolder.Get(bussyItemTrans.gameObject).data as QueryTradeList;
            if (null == info) return;

            U2GS_TradeBuy msg = new U2GS_TradeBuy();
            msg.m_orderID = info.m_orderID;
            msg.m_tradeClass = info.m_sellType;

            msg.m_opCode = m_opCode;
            Networker.Instance.SendMessage(msg);
            return;
        }

        /// <summary>
        /// Shows the "no results" tip when the list is null or empty. It also syncs the sort arrows
        /// and the page label, then destroys the old rows and builds new ones. OpTradeResult calls
        /// it again with the cached message after removing an order.
        /// </summary>
        void QueryTrade(GS2U_QueryTrade iMsg)
        {
            if (m_opCode != iMsg.m_opCode) return;
            m_data = iMsg;
            m_tip.gameObject.SetActive(m_data.m_queryTradeList == null || m_data.m_queryTradeList.Count <= 0);

            for (var i = 1; i <= 5; ++i)
            {
                Transform tran = m_orderFlagAry[i];
                tran.gameObject.SetActive(false);
                // The server's sort type is written back to the column so the next click cycles
                // from it. Type 0 hides the arrow; types 1 and 2 show it with two different
                // rotations.
                if (m_data.m_sortIndex == i)
                {
                    UICustomDataHolder.Get(tran.parent.gameObject).data = m_data.m_sortType;
                    tran.gameObject.SetActive(true);
                    if (m_data.m_sortType == 0)
                    {
                        tran.gameObject.SetActive(false);
                    }
                    else if (m_data.m_sortType == 1)
                    {
                        tran.localRotation = new Quaternion(0, 0, 0, 1);
                    }
                    else if (m_data.m_sortType == 2)
                    {
                        tran.localRotation = new Quaternion(0, 0, 180, 1);
                    }
                }
            }

            //分页
            if (m_tradeInfo != null)
            {
                uint page = (uint)System.Math.Ceiling((double)m_tradeInfo.m_allNumber / (double)m_pageNumber);
                if (page < 1) page = 1;
                m_pageLabel.text = m_data.m_pageNumber.ToString() + "/" + page.ToString();
            }

            // Destroy is deferred to the end of the frame, so childCount stays the same during
            // this loop and indexing by i reaches every old row.
            for (int i = 0; i < m_list.childCount; ++i)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }

            if (null == m_node || null == m_data.m_queryTradeList) return;
            int cIndex = 0;
            // Listings are placed from the last to the first, 78 units apart from y = 118. With 4
            // entries, entry 3 sits at 118, entry 2 at 40, entry 1 at -38 and entry 0 at -116.
            // Each row is named after its list index.
            for (int i = m_data.m_queryTradeList.Count - 1; i >= 0; --i)
            {
                GameObject go = Object.Instantiate(m_node) as GameObject;
                if (null == go) continue;
                go.name = i.ToString();
                go.transform.parent = m_list;
                go.transform.localPosition = new Vector3(0, 118 - 78 * cIndex, 0);
                cIndex = cIndex + 1;
                go.transform.localScale = Vector3.one;
                go.layer = m_list.gameObject.layer;

                QueryTradeList sItem = iMsg.m_queryTradeList[i];

                BussyItem bItem = go.transform.Find("BussyItem").GetComponent<BussyItem>();
                // The listing stored here is what BussyItem.UpdateData displays and what BuyHandle
                // reads back when buying.
                UICustomDataHolder.Get(bItem.gameObject).data = sItem;
                bItem.UpdateData();

                UIEventListener.Get(go).onClick = OnSelected;
                go.transform.Find("Selected").gameObject.SetActive(false);

                UILabel levelLbl = go.transform.Find("Level").GetComponent<UILabel>();
                levelLbl.text = sItem.m_itemLevel.ToString();

                UILabel timeLbl = go.transform.Find("Time").GetComponent<UILabel>();
                // The time left is (down time - server now) / 3600, rounded up; for example 5400
                // gives 1.5 and shows 2 hours.
                double reTime = (double)((double)sItem.m_downTime - m_data.m_nowTime) / 3600;
                uint downTime = (uint)System.Math.Ceiling(reTime);
                timeLbl.text = TextManager.GetText_S(TextDef.Bussiness_Remain) + " " + downTime.ToString() + " " + TextManager.GetText_S(TextDef.Bussiness_Hour);

                UILabel sellerLbl = go.transform.Find("Seller").GetComponent<UILabel>();
                sellerLbl.text = sItem.m_roleName;

                UISprite priceIcon = go.transform.Find("PriceIcon").GetComponent<UISprite>();
                string sprName = m_bussyType != TradeType.TradeTypeGold ? "Diamond" : "Money";
                UIResourPath.SetAllSprite(ResourceType.Public, priceIcon, sprName);
                priceIcon.width = m_bussyType != TradeType.TradeTypeGold ? 38 : 28;
                priceIcon.height = 28;

                UILabel PriceLbl = go.transform.Find("Price").GetComponent<UILabel>();
                // The diamond market shows the listing's m_gold field and the gold market shows
                // m_silver.
                uint price = m_bussyType == TradeType.TradeTypeDiamond ? sItem.m_gold : sItem.m_silver;
                PriceLbl.text = price.ToString();
            }
            return;
        }

        /// <summary>
        /// Only stores the total; the page label picks it up on the next QueryTrade.
        /// </summary>
        void QueryTradeInfo(GS2U_QueryTradeInfo msg)
        {
            if (m_opCode != msg.m_opCode) return;
            m_tradeInfo = msg;
        }

        /// <summary>
        /// Looks for the finished order in the cached page by ID, removes it and redraws the page
        /// from the same message. The loop breaks right after the removal because the list has just
        /// changed.
        /// </summary>
        void OpTradeResult(GS2U_OpTradeResult msg)
        {
            if (msg.m_opCode != m_opCode) return;
            if (null == m_data || null == m_data.m_queryTradeList) return;

            for (int i = 0; i < m_data.m_queryTradeList.Count; ++i)
            {
                QueryTradeList info = m_data.m_queryTradeList[i];
                if (null == info) continue;
                if (info.m_orderID == msg.m_orderID)
                {
                    m_data.m_queryTradeList.Remove(info);
                    QueryTrade(m_data);
                    break;
                }
            }
            return;
        }

        /// <summary>
        /// Used as each row's click handler and with null to clear the selection; only one row
        /// shows its "Selected" marker at a time.
        /// </summary>
        void OnSelected(GameObject go)
        {
            if (null != m_curSelected)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
            }

            m_curSelected = go;
            if (null != m_curSelected)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
            }

            return;
        }

        /// <summary>
        /// Updates the balance only for the local character and only for the currency of this
        /// panel's market.
        /// </summary>
        void OnWealthChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
        {
            if (null != character)
            {
                if (character.IsLocal())
                {
                    if (m_bussyType == TradeType.TradeTypeGold)
                    {
                        if (type == RolebaseAttribute.Gold)
                        {
                            m_money.text = value.ToString();
                        }
                    }
                    else
                    {
                        if (type == RolebaseAttribute.Diamond)
                        {
                            m_money.text = value.ToString();
                        }
                    }
                }
            }
        }
    }
}
