/*
 * Guild shop panel that reuses the NPC shop prefab and its purchase logic. Awake asks the server
 * for the shop contents and subscribes to the guild shop signals. UpdateList builds one child node
 * per LookInfoItem and selects the first one, while UpdateListOne refreshes a single node and
 * keeps the current selection. The selected node's LookInfoItem, stored in its UICustomDataHolder,
 * drives the info display and the buy request sent from SureButton after OnClick_Buy's
 * confirmation dialog. The quota value shapes the whole flow: -1 hides the count, 0 grays the node
 * and blocks buying, and any non-negative quota caps the purchasable amount.
 */
using UnityEngine;
using Locale;
using Network.Messages;
using Network;
using System.Collections.Generic;
using Common;
using Database;
using Object = UnityEngine.Object;

namespace Guild
{
    public class GuildShopPanel : NPCShopPanel
    {
        Object m_item;
        Transform m_list;
        GameObject m_curSelected;

        /// <summary>
        /// An existing panel is only reactivated, so Awake and its shop request run only when the
        /// scene is first created.
        /// </summary>
        static public GuildShopPanel Open()
        {
            GuildShopPanel ruport = UIManager.Instance.FindUISceneByType<GuildShopPanel>();
            if (ruport == null)
            {
                ruport = UIManager.Instance.OpenScene<GuildShopPanel>("UI/Panel/NPCShopPanel/NPCShopPanel");
            }
            else
            {
                ruport.gameObject.SetActive(true);
            }
            return ruport;
        }

        void Awake()
        {
            // Asks the server for the guild shop contents; the nodes are built only once
            // slot_OnShopList invokes UpdateList.
            U2GS_OpenGuildShop msg = new U2GS_OpenGuildShop();
            Networker.Instance.SendMessage(msg);

            base.Awake();

            transform.Find("Anchor/Offset/Background/NPCName").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildShop_Name);

            // The message and buy areas start hidden and are shown again only by UpdateList, so an
            // empty panel never offers a purchase before data arrives.
            Object.Destroy(transform.GetComponent<TweenAlpha>());
            m_item = ResourcesManager.sharedInstance.SyncLoadUIAsset<Object>("UI/Panel/Guild/GuildShopNode");
            m_list = transform.Find("Anchor/Offset/Package/Panel");
            // The prefab's placeholder child is removed so the list holds only nodes named by
            // index, which HandleOne looks up with Find.
            Object.Destroy(m_list.GetChild(0).gameObject);
            transform.Find("Anchor/Offset/InfoButton").gameObject.SetActive(false);
            showMessage.gameObject.SetActive(false);
            buyInfor.gameObject.SetActive(false);

            Game.Sig.guild.slot_OnShopList += UpdateList;
            Game.Sig.guild.slot_OnShopListOne += UpdateListOne;
        }

        /// <summary>
        /// Both handlers are unsubscribed so the signals stop reaching this destroyed panel, and
        /// then every list node is destroyed from the last index down.
        /// </summary>
        protected override void OnPreDestroy()
        {
            Game.Sig.guild.slot_OnShopList -= UpdateList;
            Game.Sig.guild.slot_OnShopListOne -= UpdateListOne;
            for (int i = m_list.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(m_list.GetChild(i).gameObject);
            }
        }

        void Update()
        {
            ChangeBuyNum(addIsPress, true);
            ChangeBuyNum(minusIsPress, false);
        }

        void UpdateList()
        {
            showMessage.gameObject.SetActive(true);
            buyInfor.gameObject.SetActive(true);
            // A null GuildShopList leaves arr null, which builds no nodes, selects nothing and
            // destroys every existing child in the loop below.
            List<LookInfoItem> arr = null;
            if (null != GuildManager.Instance.GuildShopList)
            {
                arr = GuildManager.Instance.GuildShopList.m_item_list;
            }
            for (int i = 0; null != arr && i < arr.Count; i++)
            {
                HandleOne(i, arr[i]);
            }
            int count = 0;
            if (null != arr)
            {
                count = arr.Count;
                // Selects slot 0 whenever the list has at least one entry, because Find returns
                // null otherwise.
                if (count > 0)
                {
                    OnSelected(m_list.Find("0").gameObject);
                }
            }
            // Children at or above the new count are left over from a longer previous list; with 3
            // items, nodes "3" and higher are destroyed.
            for (int i = m_list.childCount - 1; i >= count; i--)
            {
                Object.Destroy(m_list.GetChild(i).gameObject);
            }
            UIScrollView view = m_list.GetComponent<UIScrollView>();
            view.ResetPosition();
        }

        /// <summary>
        /// Clearing m_curSelected before calling OnSelected keeps the call from counting as a
        /// second click on the same node, which would open the item tips. Instead the info display
        /// and the Selected marker, which HandleOne has just hidden, are restored.
        /// </summary>
        void UpdateListOne(int index, LookInfoItem info)
        {
            HandleOne(index, info);
            GameObject temp = m_curSelected;
            m_curSelected = null;
            OnSelected(temp);
        }

        void HandleOne(int index, LookInfoItem info)
        {
            // Nodes are named by their index, so an existing node is reused and only missing
            // indexes are instantiated from m_item.
            Transform child = m_list.Find(index.ToString());
            if (child == null)
            {
                GameObject go = Object.Instantiate(m_item) as GameObject;
                child = go.transform;
                child.name = index.ToString();
                child.parent = m_list;
                child.localScale = Vector3.one;
                // Nodes form two columns with rows 114 units apart: even indexes sit at x 145, odd
                // indexes at x 435, and the row is index / 2. Index 3 lands at (435, -219) and
                // index 4 at (145, -333).
                child.localPosition = new Vector3((index % 2) == 0 ? 145 : 435, -105 - 114 * (index / 2), 0);
            }

            // Every refresh rebinds the data and the click handler and clears the Selected marker,
            // so callers must reselect afterwards, as UpdateList and UpdateListOne do.
            UICustomDataHolder.Get(child.gameObject).data = info;
            UIEventListener.Get(child.gameObject).onClick = OnSelected;
            child.FindChild("Selected").gameObject.SetActive(false);

            UISprite pic = child.FindChild("Pic").GetComponent<UISprite>();
            UISprite quality = child.FindChild("Pic/QualityBG").GetComponent<UISprite>();
            UILabel name = child.FindChild("Name").GetComponent<UILabel>();
            UILabel price = child.FindChild("Price").GetComponent<UILabel>();
            UISprite pBg = child.FindChild("Price/BG").GetComponent<UISprite>();
            UILabel num = child.FindChild("Number").GetComponent<UILabel>();

            // Item ids of 3000 and above are resolved through the Equipment table and lower ids
            // through the Item table. An equipment id with no table row leaves the icon and the
            // name as they were.
            if (info.m_itemid >= 3000)
            {
                Equipment item = Equipment.Get((int)info.m_itemid);
                if (item != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Equip, pic, item.Icon.ToString());
                    name.text = item.Name;
                }
            }
            else
            {
                Item item = Item.Get((int)info.m_itemid);
                UIResourPath.SetAllIcon(ResourceType.Item, pic, item.iconPath.ToString());
                name.text = item.name;
            }
            price.text = info.m_value.ToString();
            UIResourPath.SetAllSprite(ResourceType.Public, pBg, UIResourPath.GetMoneyIcon(info.m_type));

            UIResourPath.GetQualityGrid(quality, info.m_quality);

            num.text = info.m_quotaNumber.ToString();
            // A quota of -1 hides the remaining count, and a quota of 0 tints the whole node gray.
            num.gameObject.SetActive(info.m_quotaNumber != -1);

            child.GetComponent<UISprite>().color = info.m_quotaNumber == 0 ? Color.gray : Color.white;
        }

        /// <summary>
        /// A second click on the node that is already selected opens the item tips instead of
        /// reselecting it. Otherwise the Selected marker moves from the old node to the new one and
        /// ShowPropInfo displays the new item; a null go just clears the selection.
        /// </summary>
        void OnSelected(GameObject go)
        {
            if (m_curSelected != null && go == m_curSelected)
            {
                LookInfoItem info = UICustomDataHolder.Get(go).data as LookInfoItem;
                if (null != info)
                {
                    UICommon.BaseTips.Instance.TipsPanelShow((int)info.m_itemid, go);
                }
                return;
            }
            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
            }
            m_curSelected = go;
            if (m_curSelected != null)
            {
                LookInfoItem info = UICustomDataHolder.Get(go).data as LookInfoItem;
                if (null != info)
                {
                    ShowPropInfo(info);
                }
                m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// After the base limit is set, a non-negative quota caps the amount, and the floor of 1
        /// keeps the count usable. For example, a base of 10 with quota 3 gives 3, quota 0 gives 1,
        /// and quota -1 keeps 10.
        /// </summary>
        protected override void SetMaxNum(int itemNum, byte type, uint value)
        {
            base.SetMaxNum(itemNum, type, value);
            if (m_curItem.m_quotaNumber >= 0)
            {
                m_maxNum = System.Math.Min(m_maxNum, m_curItem.m_quotaNumber);
            }
            m_maxNum = System.Math.Max(m_maxNum, 1);
        }

        /// <summary>
        /// A sold-out item (quota 0) only produces a prompt. Otherwise a dialog shows the count,
        /// the name and the total m_curNum * m_price, so 3 items at 50 show 150, and its confirm
        /// button runs SureButton.
        /// </summary>
        protected override void OnClick_Buy(GameObject go)
        {
            if (m_curItem != null)
            {
                if (m_curItem.m_quotaNumber == 0)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.GuildShop_ExchangeOverTime));
                    return;
                }
                ButtonInformation confirmButton = new ButtonInformation();
                ButtonInformation cancelButton = new ButtonInformation();
                confirmButton.buttonName = TextManager.GetText_S(TextDef.CombatDetailPanel_BaptizeConfirm);
                confirmButton.buttonFunc = this.SureButton;
                cancelButton.buttonName = TextManager.GetText_S(TextDef.Common_Cancel);
                string tips = string.Format(TextManager.GetText_S(TextDef.CombatDetailPanel_BaptizeHint), m_curNum, m_itemName.text, m_curNum * m_price);
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, tips, confirmButton, cancelButton);
            }
        }
        /// <summary>
        /// Sends the purchase for the selected node's item with the chosen count, then resets the
        /// count to 1 and refreshes the money display.
        /// </summary>
        protected override void SureButton()
        {
            if (m_curSelected != null)
            {
                LookInfoItem info = UICustomDataHolder.Get(m_curSelected).data as LookInfoItem;
                if (null != info)
                {
                    U2GS_BuyItemAtGuildShopRequest msg = new U2GS_BuyItemAtGuildShopRequest();
                    msg.m_itemid = info.m_itemid;
                    msg.m_number = (ushort)m_curNum;

                    Network.Networker.Instance.SendMessage(msg);
                    EventSound.play(EventSound.TEvent.Buy, false);
                    m_curNum = 1;
                    ShowMoneyNum();
                }
            }

        }
    }
}
