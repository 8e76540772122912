/*
 * A shop window that lists the goods held by ShopManager for one chosen category at a time. Awake
 * wires the buttons and category toggles, shows three currency balances and keeps them current
 * through the attribute-change signal, and sends a mall request. When ShopManager receives data it
 * calls UpdateList. UpdateList fills a two-column grid of cells, reusing cells by name or cloning
 * the template child "0", and destroys the cells left over. Clicking a cell marks it and opens
 * ShopDetailPanel. OnPreDestroy undoes the signal subscriptions and closes any detail panel.
 */
namespace Shop
{
    using Common;
    using System;
    using UnityEngine;
    using PelnoTra;
    using Game;
    using Database;
    using Network;
    using Network.Messages;
    using System.Collections.Generic;

    public class ShopPanel : UIScene
    {
        private UILabel m_point;
        private UILabel m_diamondBind;
        private UILabel m_diamond;
        private GameObject m_actCodeBtn;
        private GameObject m_curSelected;
        private Transform m_list;
        private Transform m_node;
        private sbyte m_curType;


        /// <summary>
        /// Reuses an existing panel by reactivating it, so only one instance exists. A new panel is
        /// opened only when none is found.
        /// </summary>
        public static ShopPanel Open()
        {
            PreferentialPushPanel.QueryPushPayData();
            ShopPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ShopPanel>();
            if (panel == null)
            {
                panel = Singleton<UIManager>.Instance.OpenScene<ShopPanel>("UI/Panel/Shop/ShopPanel", true, true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        private void Awake()
        {
            UIEventListener listener = UIEventListener.Get(transform.Find("Anchor/Offset/ButtonClose").gameObject);
            listener.onClick = new UIEventListener.VoidDelegate(this.OnClose);
            listener = UIEventListener.Get(transform.Find("Anchor/Offset/ButtonRecharge").gameObject);
            listener.onClick = new UIEventListener.VoidDelegate(this.OnRecharge);
            m_actCodeBtn = transform.Find("Anchor/Offset/ButtonActCode").gameObject;
            listener = UIEventListener.Get(m_actCodeBtn);
            listener.onClick = new UIEventListener.VoidDelegate(OnActCode);
            SetActCodeState();

            m_list = transform.Find("Anchor/Offset/List");
            m_node = transform.Find("Anchor/Offset/List/0");
            m_point = transform.Find("Anchor/Offset/Money/point").GetComponent<UILabel>();
            m_diamondBind = transform.Find("Anchor/Offset/Money/money").GetComponent<UILabel>();
            m_diamond = transform.Find("Anchor/Offset/Money/rmb").GetComponent<UILabel>();
            {
                // Options 1 to i get the category handler, options above i are hidden, and missing
                // option objects are skipped.
                int i = 4;
                for (int index = 1; index <= 5; index++)
                {
                    UIToggle t;
                    Transform o = transform.Find("Anchor/Offset/Option/" + index.ToString());
                    if (o != null)
                    {
                        if (index <= i)
                        {
                            t = o.GetComponent<UIToggle>();
                            t.onChange.Add(new EventDelegate(new EventDelegate.Callback(OnChoiceType)));
                        }
                        else
                        {
                            o.gameObject.SetActive(false);
                        }
                    }
                }       
            }
            // Shows the balances as they are now; OnWealthChange updates them later.
            m_point.text = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Integral).ToString();
            m_diamondBind.text = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond).ToString();
            m_diamond.text = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond).ToString();
            // Both subscriptions are removed in OnPreDestroy. Removing with a new delegate works
            // because delegate equality compares target and method.
            Game.Sig.property.slot_AttributeChange_int += new Game.SigDef.AttributeChange_int(this.OnWealthChange);
            Game.Sig.Setting.slot_RecvSettingInfoEX += new Game.SigDef.RecvSettingInfoEX(OnSettingChanged);
            {
                // Sent directly rather than through QueryMallData, so no callback is queued. The
                // reply reaches this panel through ShopManager calling UpdateList.
                U2GS_MallInfo msg = new U2GS_MallInfo();
                msg.m_seed = Singleton<ShopManager>.Instance.Seed;
                Networker.Instance.SendMessage(msg);
            }
            EventSound.play(EventSound.TEvent.OpenShop, false);
            {
                // The button asks the platform for the order list of this server and role. Role id
                // 0 is sent when no persistent props exist.
                Transform repairBtn = transform.Find("Anchor/Offset/ButtonRepair");
                repairBtn.gameObject.SetActive(true);
                UIEventListener.Get(repairBtn.gameObject).onClick = (_go) =>
                {
                    ulong roldId = 0;
                    if (PelnoTra.LPersistentData.props != null)
                    {
                        roldId = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                    }
                    PlatformInterface.getOrderList(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.serverid, roldId.ToString());
                };
            }
        }

        protected override void OnPreDestroy()
        {
            Game.Sig.Setting.slot_RecvSettingInfoEX -= new Game.SigDef.RecvSettingInfoEX(OnSettingChanged);
            Game.Sig.property.slot_AttributeChange_int -= new Game.SigDef.AttributeChange_int(this.OnWealthChange);
            {
                UIManager uiMgr = Singleton<UIManager>.Instance;
                if (uiMgr != null)
                {
                    ShopDetailPanel detailPanel = uiMgr.FindUISceneByType<ShopDetailPanel>();
                    if (detailPanel != null)
                    {
                        uiMgr.CloseScene(detailPanel, true);
                    }
                }
            }
            // Destroys every cell under the list except the first child, so the template stays.
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
        }

        void Start()
        {
            base.Start();

            // The texture is kept in m_dynaUsedTextures only if the panel still exists when
            // loading finishes. Unity's overloaded null check treats a destroyed panel as null,
            // and in that case the texture is unloaded again.
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", delegate(UnityEngine.Object retObject)
            {
                Texture2D texture = retObject as Texture2D;
                if (texture != null)
                {
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(texture);
                        Transform transform = base.transform.FindChild("Anchor/Offset/Static/Texture1");
                        if (transform != null)
                        {
                            UITexture texture2 = transform.GetComponent<UITexture>();
                            if (texture2 != null)
                            {
                                texture2.mainTexture = texture;
                            }
                        }
                    }
                    else 
                    {
                        TextureLoader.UnloadTexture(ref texture);
                    }
                }
            });
            TextureLoader.AsyncLoadTexture("Textures/Image_npc/NpcShow_4000_2", delegate(UnityEngine.Object retObject)
            {
                Texture2D texture = retObject as Texture2D;
                if (texture != null)
                {
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(texture);
                        Transform transform = base.transform.FindChild("Anchor/Offset/Static/Texture2");
                        if (transform != null)
                        {
                            UITexture texture2 = transform.GetComponent<UITexture>();
                            if (texture2 != null)
                            {
                                texture2.mainTexture = texture;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref texture);
                    }
                }
            });
        }
        private void OnSettingChanged(GameSettingData.GameSettingType type)
        {
            // Only the active-code setting changes the button; other setting types are ignored.
            if (type == GameSettingData.GameSettingType.GlobalBitVarReadOnly_Hide_ActiveCode)
            {
                SetActCodeState();
            }
        }
        private void SetActCodeState()
        {
            if (m_actCodeBtn)
            {
                // The activation-code button is shown while this switch is on.
                bool is_open = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.GlobalBitVarReadOnly_Hide_ActiveCode);
                m_actCodeBtn.SetActive(is_open);
            }
        }

        private void OnClose(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
            EventSound.play(EventSound.TEvent.CloseShop, false);
        }

        private void OnRecharge(GameObject go)
        {
            RechargePanel.Open();
        }

        private void OnActCode(GameObject go)
        {
            ActivationCodeInputPanel act_pannel = Singleton<SinglePanelMgr>.Instance.activationCodeInputPanel;
        }

        private void OnSelected(GameObject go)
        {
            if (go != null)
            {
                UIButtonDefine def = go.GetComponent<UIButtonDefine>();
                if (def != null)
                {
                    var list = UIEventListener.Get(go).onClick;
                    // The sound from UiSoundCfg (button type + 1) plays only when onClick holds
                    // fewer than two handlers.
                    if (list.GetInvocationList().Length < 2)
                    {
                        UiSoundCfg cfg = UiSoundCfg.Get((int)def.type + 1);
                        if (cfg != null && !string.IsNullOrEmpty(cfg.sound))
                        {
                            EventSound.play(cfg.sound);
                        }
                    }
                }
            }
            // Clears the mark on the old cell before marking the new one. Passing null just clears
            // the selection, as UpdateList does.
            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(false);
            }
            m_curSelected = go;

            if (m_curSelected != null)
            {
                m_curSelected.transform.Find("Selected").gameObject.SetActive(true);
            }

            if (m_curSelected != null)
            {
                // Reads the MallInfo that UpdateList stored on the cell and opens its detail
                // panel.
                Network.Messages.MallInfo info = UICustomDataHolder.Get(this.m_curSelected).data as Network.Messages.MallInfo;
                if (info != null)
                {
                    ShopDetailPanel.Open(info, null);
                }
            }
        }

        private void OnWealthChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
        {
            // Only the local character's changes are shown, and value is displayed as given.
            if (character != null && character.IsLocal())
            {
                if (type == RolebaseAttribute.BindDiamond)
                {
                    m_diamondBind.text = value.ToString();
                }
                if (type == RolebaseAttribute.Diamond)
                {
                    m_diamond.text = value.ToString();
                }
                if (type == RolebaseAttribute.Integral)
                {
                    m_point.text = value.ToString();
                }
            }
        }

        private void OnChoiceType()
        {
            // Toggles fire when turned on and when turned off; only the one turned on acts. Its
            // name is parsed as the category. For example, toggle "3" lists items whose m_mainmenu
            // is 3, and toggle "4" matches PointType.
            if (UIToggle.current.value)
            {
                m_curType = sbyte.Parse(UIToggle.current.name);
                UpdateList();
            }
        }

        /// <summary>
        /// Builds the cells for the current category from ShopManager's shared list. It is called
        /// on a category change and on every list, price or purchase update.
        /// </summary>
        public void UpdateList()
        {
            List<MallInfo> goodsList = Singleton<ShopManager>.Instance.ShopList;
            int index = 0;
            // The template stays hidden; only clones and reused cells are shown.
            this.m_node.gameObject.SetActive(false);
            if (goodsList != null)
            {
                for (int i = 0; i < goodsList.Count; i++)
                {
                    MallInfo info = goodsList[i];
                    if (info.m_mainmenu != m_curType)
                    {
                        continue;
                    }
                    // index counts only matching goods, so cells are named 0, 1, 2 and so on in
                    // sorted order, and an existing cell with that name is reused.
                    Transform t = m_list.Find(index.ToString());
                    if (t == null)
                    {
                        GameObject go = Instantiate(m_node.gameObject) as GameObject;
                        t = go.transform;
                        t.name = index.ToString();
                        t.parent = m_list;
                        t.localScale = Vector3.one;
                        // Two columns 356 apart and rows 132 apart. For example, index 5 is odd,
                        // so x is 178, and it is in row 2, so y = 140 - 264 = -124.
                        t.localPosition = new Vector3((index % 2 == 0) ? -178 : 178, 140 - (132 * (index / 2)), 0);
                    }
                    t.gameObject.SetActive(true);
                    UICustomDataHolder.Get(t.gameObject).data = info;
                    UIEventListener.Get(t.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnSelected);

                    UISprite iconQuality = t.Find("Item/Quality").GetComponent<UISprite>();
                    UISprite iconTypeCondition = t.Find("Item/IsCondition").GetComponent<UISprite>();
                    UISprite iconType = t.Find("Item/Type").GetComponent<UISprite>();
                    UILabel name = t.Find("Name").GetComponent<UILabel>();
                    UISprite iconWealth = t.Find("MoneyIcon").GetComponent<UISprite>();
                    UILabel point = t.Find("PointLabel").GetComponent<UILabel>();
                    UILabel costOrigin = t.Find("Money1").GetComponent<UILabel>();
                    UILabel costTips = t.Find("Money2").GetComponent<UILabel>();
                    UISprite line = t.Find("rateSp").GetComponent<UISprite>();
                    UILabel rateLabel = t.Find("Item/Type/Value").GetComponent<UILabel>();
                    t.Find("Selected").gameObject.SetActive(false);
                    // A rebate of 100 means full price. The label shows the difference, so 80
                    // gives "-20%".
                    t.Find("RateFlag").gameObject.SetActive(info.m_rebate != 100);
                    iconTypeCondition.gameObject.SetActive(info.m_limitType == 3);
                    iconType.gameObject.SetActive(info.m_rebate != 100);
                    rateLabel.text = string.Format("{0}%", info.m_rebate - 100);
                    name.text = string.Empty;
                    iconQuality.spriteName = string.Empty;
                    Database.Item itemObj = Database.Item.Get((int)info.m_itemid);
                    if (itemObj != null)
                    {
                        UIResourPath.SetAllIcon(ResourceType.Item, t.Find("Item/Icon").GetComponent<UISprite>(), itemObj.iconPath.ToString());
                        iconQuality.spriteName = "Gridbak_" + itemObj.quality;
                        name.text = itemObj.name;
                    }

                    int costNum = 0;
                    // Items in the point category are priced in m_use_integral and show the point
                    // label instead of a currency icon.
                    if (info.m_mainmenu == Singleton<ShopManager>.Instance.PointType)
                    {
                        point.gameObject.SetActive(true);
                        iconWealth.gameObject.SetActive(false);
                        costNum = info.m_use_integral; 
                    }
                    else
                    {
                        point.gameObject.SetActive(false);
                        iconWealth.gameObject.SetActive(true);
                        // The icon is Diamond only when m_gold alone is positive; otherwise it is
                        // BindDiamond. For the number shown, m_gold overrides m_bind_gold when
                        // both are positive.
                        if (info.m_gold > 0 && info.m_bind_gold > 0)
                        {
                            UIResourPath.SetMoneyIcon(WealthType.BindDiamond, iconWealth);   
                        }
                        else if (info.m_gold > 0)
                        {
                            UIResourPath.SetMoneyIcon(WealthType.Diamond, iconWealth);   
                        }
                        else
                        {
                            UIResourPath.SetMoneyIcon(WealthType.BindDiamond, iconWealth);
                        }
                        if (info.m_bind_gold > 0)
                        {
                            costNum = info.m_bind_gold;  
                        }
                        if (info.m_gold > 0)
                        {
                            costNum = info.m_gold;
                        }
                    }
                    if (info.m_rebate != 100)
                    {
                        costTips.gameObject.SetActive(true);
                        line.gameObject.SetActive(true);
                        // Integer discount with a floor of 1. For example, 25 at rebate 80 gives
                        // 20; 1 at rebate 50 gives 0 and is raised to 1. Money1 shows the
                        // discounted price and Money2 the original.
                        int costNum2 = costNum * info.m_rebate / 100;
                        costNum2 = Math.Max(costNum2, 1);
                        costOrigin.text = costNum2.ToString();
                        costTips.text = costNum.ToString();
                    }
                    else
                    {
                        costTips.gameObject.SetActive(false);
                        line.gameObject.SetActive(false);
                        costOrigin.text = costNum.ToString();
                    }
                    index++;
                }
            }
            // Destroys children from the end down to index, always keeping at least one. For
            // example, 3 matches with 6 children destroys children 5, 4 and 3.
            for (int i = m_list.childCount - 1; i >= Math.Max(index, 1); i--)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
            // Clears any selection, since the cells may now hold different goods.
            OnSelected(null);
            UIScrollView scroll = this.m_list.GetComponent<UIScrollView>();
            scroll.ResetPosition();
        }
    }
}
