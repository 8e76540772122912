/*
 * Shows the detail panel for one mall item and lets the player choose a currency and a quantity,
 * then confirm the purchase. Open finds or creates the panel and stores the MallInfo and an
 * optional callback. Awake binds the child widgets and input events. Start builds the item icon,
 * chooses the currency, works out the price and the largest allowed quantity, and loads a 3D
 * preview for pets and mounts. m_moneyType is shared state: it drives the price calculation, the
 * balance check in OnBuy and the currency field of the request sent in ComfirmBuyHandle. The
 * hold-to-repeat buttons, the number drag and the Max button keep m_curNumber within 1..m_maxNum.
 */
using System;
using UnityEngine;
using Goods;
using Network.Messages;

namespace Shop
{
    public class ShopDetailPanel : UIScene
    {
        Transform m_basePanel;
        public UISprite m_back;
        Transform m_previewModel;
        Transform m_loadModel;
        Transform m_item;
        UILabel m_itemName;
        UILabel m_itemContent;
        UILabel m_conditionCount;
        UILabel m_conditionTime;
        UILabel m_pointTip;
        UIToggle m_diamond;
        UIToggle m_diamondBind;
        UILabel m_allPricePoint;
        UISprite m_allPriceMoney;
        UILabel m_allPrice;

        /// <summary>
        /// Unit price after the rebate is applied, never below 1 once UpdatePriceAndMaxCount has
        /// run.
        /// </summary>
        int m_priceNumber = 0;
        /// <summary>
        /// Holds a RechargeMoneyType value cast to byte.
        /// </summary>
        byte m_moneyType = 0;
        /// <summary>
        /// Time.time of the last repeat step made while a plus or minus button is held.
        /// </summary>
        float m_curTime;
        int m_maxNum = 0;
        /// <summary>
        /// Repeat direction set by OnClickAddOrMinus: 0 idle, 1 increase, 2 decrease.
        /// </summary>
        byte m_status = 0;
        /// <summary>
        /// These three hold the format templates read from the labels in Awake, so later text can
        /// be rebuilt from them.
        /// </summary>
        string m_conditionCountStr = string.Empty;
        string m_conditionTimeStr = string.Empty;
        string m_pointTipStr = string.Empty;

        UILabel m_number;
        /// <summary>
        /// Interval in seconds between repeat steps while a button is held. It shrinks every frame
        /// in Update.
        /// </summary>
        float m_speed;
        /// <summary>
        /// Pet table id taken from the item's useParam1. It is 0 when there is nothing to preview.
        /// </summary>
        int m_modelID = 0;
        int m_curNumber = 1;

        MallInfo m_info;
        OnBuyCallback m_onBuy;

        // store itemid & bind info when shop item is first loaded
        Goods.ItemInfo item = new Goods.ItemInfo();

        /// <summary>
        /// 打开商城物品详情界面
        /// </summary>
        /// <param name="info">信息</param>
        /// <param name="callback">回调(会在点击购买后，关闭界面时，直接调用该接口)</param>
        public static ShopDetailPanel Open(MallInfo info, OnBuyCallback callback = null)
        {
            var panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ShopDetailPanel>();
            if (panel == null)
            {
                panel = Singleton<Common.UIManager>.Instance.OpenScene<ShopDetailPanel>("UI/Panel/Shop/ShopDetailPanel", true, true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }

            panel.m_info = info;
            panel.m_onBuy = callback;

            // Both currency toggles are needed only outside the point shop and when both the
            // diamond and bind-diamond prices are positive. In every other case the background is
            // shortened to 520, for example when m_gold is 50 and m_bind_gold is 0.
            bool needmanypatter = !(info.m_mainmenu == Singleton<ShopManager>.Instance.PointType || info.m_bind_gold <= 0 || info.m_gold <= 0);
            panel.m_back.height = needmanypatter ? panel.m_back.height : 520;
            return panel;
        }

        void Awake()
        {
            // A click on the full-screen root goes through OnScreenClose, which closes the panel
            // only when the click lands outside the visible frames.
            UIEventListener.Get(gameObject).onClick = OnScreenClose;
            UIEventListener.Get(transform.Find("Anchor/Offset/ButtonClose").gameObject).onClick += OnClose;
            UIEventListener.Get(transform.Find("Anchor/Offset/Buy/ButtonBuy").gameObject).onClick += OnBuy;
            UIEventListener.Get(transform.Find("Anchor/Preview/Frame").gameObject).onDrag = OnDragModel;

            m_basePanel = transform.Find("Anchor/Offset");
            m_previewModel = transform.Find("Anchor/Preview/Model");

            m_back = m_basePanel.Find("Back").GetComponent<UISprite>();
            m_itemName = transform.Find("Anchor/Offset/Head/Name").GetComponent<UILabel>();
            m_itemContent = transform.Find("Anchor/Offset/Detail/Panel/Text").GetComponent<UILabel>();
            m_conditionCount = transform.Find("Anchor/Offset/Head/ConditionCount").GetComponent<UILabel>();
            m_conditionTime = transform.Find("Anchor/Offset/Head/ConditionTime").GetComponent<UILabel>();
            m_pointTip = transform.Find("Anchor/Offset/Head/PointTip").GetComponent<UILabel>();
            // The label texts are read here, before any code overwrites them, because UpdateTipUI
            // and CountDown reuse them as string.Format templates.
            m_conditionCountStr = m_conditionCount.text;
            m_conditionTimeStr = m_conditionTime.text;
            m_pointTipStr = m_pointTip.text;

            m_diamond = transform.Find("Anchor/Offset/Choice/1").GetComponent<UIToggle>();
            m_diamondBind = transform.Find("Anchor/Offset/Choice/2").GetComponent<UIToggle>();
            // Both toggles share one handler, which checks UIToggle.current to tell them apart.
            m_diamondBind.onChange.Add(new EventDelegate(OnSelectType));
            m_diamond.onChange.Add(new EventDelegate(OnSelectType));

            m_number = transform.Find("Anchor/Offset/NumberInfo/Num").GetComponent<UILabel>();
            // Plus and minus share one press handler, which uses the button's GameObject name to
            // pick the direction.
            UIEventListener.Get(transform.Find("Anchor/Offset/NumberInfo/AddButton").gameObject).onPress += OnClickAddOrMinus;
            UIEventListener.Get(transform.Find("Anchor/Offset/NumberInfo/MinusButton").gameObject).onPress += OnClickAddOrMinus;
            UIEventListener.Get(transform.Find("Anchor/Offset/NumberInfo/MaxButton").gameObject).onClick += OnMax;
            UIEventListener.Get(m_number.transform.Find("Bg").gameObject).onDrag = OnDragNum;

            m_allPricePoint = transform.Find("Anchor/Offset/Buy/PointLabel").GetComponent<UILabel>();
            m_allPriceMoney = transform.Find("Anchor/Offset/Buy/Icon").GetComponent<UISprite>();
            m_allPrice = transform.Find("Anchor/Offset/Buy/Price").GetComponent<UILabel>();
        }

        protected override void OnPreDestroy()
        {
            // m_item is the icon instantiated in Start. CancelInvoke stops the repeat that
            // UpdateTipUI starts whenever m_lefttime is positive.
            Destroy(m_item.gameObject);
            if (m_info.m_lefttime > 0)
            {
                CancelInvoke("CountDown");
            }

            if (m_loadModel != null)
            {
                PelroTo.GameAssetsLoader.Unload(ref m_loadModel);
            }

            // Pairs with the OpenCamera call in Start.
            Singleton<Common.UIManager>.Instance.CloseCamera(Common.CameraType.ThreeD);
        }

        void Start()
        {
            base.Start();
            Singleton<Common.UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);

            var go = Instantiate(ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Diamond/GoodsNode", null)) as GameObject;

            m_item = go.transform;
            m_item.name = "item";
            m_item.parent = m_itemName.transform.parent;
            m_item.localScale = Vector3.one;
            m_item.localPosition = new Vector3(-181, 25, 0);

            // The icon data describes a single, unbound copy of the item. It is stored on the
            // GameObject so OnSelected can read the id back when the icon is clicked.
            item.m_id = m_info.m_itemid;
            item.m_count = (uint)1;
            item.isBind = false;
            Common.UICustomDataHolder.Get(m_item.gameObject).data = item;
            UIEventListener.Get(m_item.gameObject).onClick = OnSelected;
            GoodsNodeInfo gn = m_item.GetComponent<GoodsNodeInfo>();
            if (gn != null)
            {
                gn.UpdateData(null, null);
            }

            m_modelID = 0;
            var result = Database.Item.Get((int)m_info.m_itemid);
            if (result != null)
            {
                m_itemName.text = result.name;
                m_itemContent.text = result.desc;

                // Only pet eggs and mounts get a preview. Their useParam1 is the Pet table id that
                // PreviewModel looks up.
                if (result.itemType == (int)ItemTypeDefine.PetEgg || result.itemType == (int)ItemTypeDefine.Mount)
                {
                    m_modelID = result.useParam1;
                }
            }

            UpdateTipUI();

            // When there is no model, the detail block is centred at x = 0 and the preview area is
            // hidden. Otherwise it keeps its prefab x offset.
            m_basePanel.localPosition = new Vector3(m_modelID <= 0 ? 0 : m_basePanel.localPosition.x, 0, 0);
            m_previewModel.parent.gameObject.SetActive(m_modelID > 0);

            // Point-shop items are always bought with points. Other items default to bind diamonds
            // whenever a bind price exists, and to diamonds otherwise.
            bool canUsePoint = (m_info.m_mainmenu == Singleton<ShopManager>.Instance.PointType);
            if (canUsePoint)
            {
                m_allPricePoint.gameObject.SetActive(true);
                m_allPriceMoney.gameObject.SetActive(false);
                m_moneyType = (byte)RechargeMoneyType.eAchievePoints;
            }
            else
            {
                m_allPricePoint.gameObject.SetActive(false);
                m_allPriceMoney.gameObject.SetActive(true);

                if (m_info.m_bind_gold > 0)
                {
                    m_moneyType = (byte)RechargeMoneyType.eBindDiamond;
                    m_diamondBind.value = true;
                }
                else
                {
                    m_moneyType = (byte)RechargeMoneyType.eDiamond;
                    m_diamond.value = true;
                }
            }

            bool needmanypatter = !(m_info.m_mainmenu == Singleton<ShopManager>.Instance.PointType || m_info.m_bind_gold <= 0 || m_info.m_gold <= 0);
            m_diamond.gameObject.SetActive(needmanypatter);
            m_diamondBind.gameObject.SetActive(needmanypatter);

            // This must run after m_moneyType is set, because it chooses the price and the balance
            // from it.
            UpdatePriceAndMaxCount();
            PreviewModel(m_modelID);

            // The texture arrives asynchronously, so the panel may already be destroyed. Unity's
            // overloaded null check on this detects that, and the texture is then unloaded instead
            // of assigned.
            TextureLoader.AsyncLoadTexture("Textures/UI/rank_panel", (retObject) =>
            {
                var ret = retObject as Texture2D;
                if (ret != null)
                {
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(ret);
                        Transform frame = base.transform.FindChild("Anchor/Preview/Frame");
                        if (frame != null)
                        {
                            UITexture frameTexture = frame.GetComponent<UITexture>();
                            if (frameTexture != null)
                            {
                                frameTexture.mainTexture = ret;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref ret);
                    }
                }
            });
        }

        void OnClose(GameObject go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        }

        void OnScreenClose(GameObject go)
        {
            bool isClose = true;
            float pixelSize = UIRoot.GetPixelSizeAdjustment(gameObject);
            // The touch position is measured from the back sprite's screen position and scaled by
            // the pixel adjustment into UI units.
            Vector3 localMousePos = (Vector3)UICamera.currentTouch.pos - UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);
            localMousePos *= pixelSize;
            //x在比较范围内
            if (Math.Abs(localMousePos.x) * 2 < m_back.localSize.x)
            {
                // y的负值
                if (localMousePos.y < 0 && Math.Abs(localMousePos.y) < m_back.localSize.y)
                {
                    isClose = false; ;
                }
            }

            // When the preview is visible, a click inside the frame, tested as a centred
            // rectangle, also keeps the panel open.
            if (m_previewModel.parent.gameObject.activeSelf)
            {
                UITexture frame = transform.Find("Anchor/Preview/Frame").GetComponent<UITexture>();
                localMousePos = (Vector3)UICamera.currentTouch.pos - UICamera.currentTouch.pressedCam.WorldToScreenPoint(frame.transform.position);
                localMousePos *= pixelSize;
                //x在比较范围内
                if (Math.Abs(localMousePos.x) * 2 < frame.localSize.x)
                {
                    if (Math.Abs(localMousePos.y) * 2 < frame.localSize.y)
                    {
                        isClose = false; ;
                    }
                }
            }

            if (isClose)
            {
                OnClose(null);
            }
        }

        void OnSelected(GameObject go)
        {
            if (go != null)
            {
                // The ItemInfo attached in Start supplies the id for the tips panel.
                var itemInfo = Common.UICustomDataHolder.Get(go).data as ItemInfo;
                if (itemInfo != null)
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)itemInfo.m_id, go, false, null, null, true);
                }
            }
        }

        void OnSelectType()
        {
            // Switching toggles fires onChange for both the toggle being turned off and the one
            // being turned on. Only the one turned on takes effect, and that resets the quantity
            // to 1 through UpdatePriceAndMaxCount.
            if (UIToggle.current == m_diamond && UIToggle.current.value)
            {
                m_moneyType = (byte)RechargeMoneyType.eDiamond;
                UpdatePriceAndMaxCount();
                UpdateTipUI();
            }
            if (UIToggle.current == m_diamondBind && UIToggle.current.value)
            {
                m_moneyType = (byte)RechargeMoneyType.eBindDiamond;
                UpdatePriceAndMaxCount();
                UpdateTipUI();
            }
        }

        void OnDragModel(GameObject go, Vector2 delta)
        {
            if (m_loadModel != null)
            {
                // A horizontal drag spins the model about its Y axis by half the drag distance, in
                // the opposite direction.
                m_loadModel.Rotate(0, -delta.x / 2, 0);
            }
        }

        void OnBuy(GameObject go)
        {
            // currency enough
            switch (m_moneyType)
            {
                case (byte)RechargeMoneyType.eDiamond:
                    // Diamond purchases compare only the diamond balance with the unit price times
                    // the quantity. A shortfall offers the recharge panel and stops the purchase.
                    if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_priceNumber * m_curNumber)
                    {
                        ButtonInformation comfirm = new ButtonInformation();
                        comfirm.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                        comfirm.buttonFunc = ComfirmRecharge;

                        ButtonInformation cancel = new ButtonInformation();
                        cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                        cancel.buttonFunc = null;

                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.push_mall_diamond), comfirm, cancel, 0, MsgPriority.Low, true);
                        return;
                    }
                    break;
                case (byte)RechargeMoneyType.eBindDiamond:
                    // Bind-diamond purchases pass the check when diamonds and bind diamonds
                    // together cover the total. Point purchases are not checked here.
                    if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) + PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond) < m_priceNumber * m_curNumber)
                    {
                        ButtonInformation comfirm = new ButtonInformation();
                        comfirm.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                        comfirm.buttonFunc = ComfirmRecharge;

                        ButtonInformation cancel = new ButtonInformation();
                        cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                        cancel.buttonFunc = null;

                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.push_mall_diamond), comfirm, cancel, 0, MsgPriority.Low, true);
                        return;
                    }
                    break;
                default:
                    break;
            }

            ButtonInformation okButton = new ButtonInformation();
            okButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            okButton.buttonFunc = ComfirmBuyHandle;

            ButtonInformation cancelButton = new ButtonInformation();
            cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            cancelButton.buttonFunc = null;

            // The confirmation text is filled with the item name and the chosen quantity. The
            // purchase itself happens only in ComfirmBuyHandle.
            string text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.shop_buyConfirm), m_itemName.text, m_curNumber);

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, okButton, cancelButton, 0, MsgPriority.Low, true);
        }

        void ComfirmRecharge()
        {
            RechargePanel.Open();
        }

        void ComfirmBuyHandle()
        {
            // A caller-supplied callback takes the place of the network request entirely. It
            // receives the item id and the quantity.
            if (m_onBuy != null)
            {
                m_onBuy((int)m_info.m_itemid, m_curNumber);
            }
            else
            {
                var msg = new U2GS_ItemBuyRequest();
                msg.m_db_id = m_info.m_db_id;
                msg.m_itemid = m_info.m_itemid;
                msg.m_itemnum = m_curNumber;

                // The local currency enum is mapped to the network MoneyType. An unknown value
                // leaves m_moneytype at its default.
                switch (m_moneyType)
                {
                    case (byte)RechargeMoneyType.eDiamond:
                        msg.m_moneytype = (sbyte)MoneyType.PT_Diamond;
                        break;
                    case (byte)RechargeMoneyType.eBindDiamond:
                        msg.m_moneytype = (sbyte)MoneyType.PT_BindDiamond;
                        break;
                    case (byte)RechargeMoneyType.eAchievePoints:
                        msg.m_moneytype = (sbyte)MoneyType.PT_IntegralMall;
                        break;
                    default:
                        break;
                }

                Network.Networker.Instance.SendMessage(msg);
            }

            // The panel closes in both branches.
            OnClose(null);
        }

        void CountDown()
        {
            if (m_info.m_lefttime > 0)
            {
                // m_lefttime is compared with Time.unscaledTime in whole seconds, and the result
                // is clamped at 0. For example, 5000 against 4880 shows 120 seconds.
                int time = (int)(m_info.m_lefttime - (int)Time.unscaledTime);
                if (time <= 0)
                {
                    time = 0;
                }

                m_conditionTime.text = string.Format(m_conditionTimeStr, GameTime.GetTimeDescrip((UInt64)time));
            }
        }

        void UpdateTipUI()
        {
            m_pointTip.text = string.Format(m_pointTipStr, m_info.m_get_integral * m_curNumber);
            // The point bonus tip is shown only when the item grants points and the plain-diamond
            // toggle is on.
            m_pointTip.gameObject.SetActive(m_info.m_get_integral > 0 && m_diamond.value);

            m_conditionCount.text = string.Format(m_conditionCountStr, m_info.m_leftcount);
            m_conditionCount.gameObject.SetActive(m_info.m_leftcount > 0);
            m_conditionTime.gameObject.SetActive(m_info.m_lefttime > 0);

            // The IsInvoking guard stops a repeated call from stacking a second once-a-second
            // countdown.
            if (m_info.m_lefttime > 0 && !IsInvoking("CountDown"))
            {
                InvokeRepeating("CountDown", 0, 1);
            }
        }

        /// <summary>
        /// Resets the quantity to 1, then derives the unit price and the maximum quantity for the
        /// current currency.
        /// </summary>
        void UpdatePriceAndMaxCount()
        {
            int allmoney = 0;
            m_priceNumber = 0;
            m_maxNum = 1;
            m_curNumber = 1;

            switch (m_moneyType)
            {
                case (byte)RechargeMoneyType.eDiamond:
                    m_priceNumber = m_info.m_gold;
                    allmoney = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
                    UIResourPath.SetMoneyIcon(WealthType.Diamond, m_allPriceMoney);
                    break;
                case (byte)RechargeMoneyType.eBindDiamond:
                    m_priceNumber = m_info.m_bind_gold;
                    allmoney = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
                    UIResourPath.SetMoneyIcon(WealthType.BindDiamond, m_allPriceMoney);
                    break;
                case (byte)RechargeMoneyType.eAchievePoints:
                    m_priceNumber = m_info.m_use_integral;
                    allmoney = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Integral);
                    break;
                default:
                    break;
            }

            // The rebate is a percentage applied with integer division. For example, a price of 30
            // with a rebate of 80 gives 24. The floor of 1 also keeps the division on the next
            // line from dividing by zero.
            m_priceNumber = m_priceNumber * m_info.m_rebate / 100;
            m_priceNumber = Math.Max(m_priceNumber, 1);
            // The balance limits the quantity: 100 bind diamonds at 24 each gives 4. For bind
            // diamonds only the bind balance counts here, unlike the check in OnBuy.
            m_maxNum = allmoney / m_priceNumber;

            var result = Database.Item.Get((int)m_info.m_itemid);
            if (result != null)
            {
                m_maxNum = Math.Min(m_maxNum, result.maxAmount);
            }
            // The maximum is never below 1, even when the player cannot afford one, so the count
            // shows 1 and OnBuy handles the shortfall.
            m_maxNum = Math.Max(m_maxNum, 1);

            // A positive remaining stock count also caps the quantity.
            if (m_info.m_leftcount > 0)
            {
                m_maxNum = Math.Min(m_maxNum, (int)m_info.m_leftcount);
            }

            UpdatePriceAndNumber();
        }

        void UpdatePriceAndNumber()
        {
            m_number.text = m_curNumber.ToString();
            // The total shown is the unit price times the quantity, and the point tip is refreshed
            // to match.
            m_allPrice.text = (m_priceNumber * m_curNumber).ToString();

            m_pointTip.text = string.Format(m_pointTipStr, m_info.m_get_integral * m_curNumber);
        }

        void PreviewModel(int modelID)
        {
            if (modelID > 0)
            {
                var result = Database.Pet.Get(modelID);
                if (result == null)
                {
                    return;
                }

                // The Pet row's PetModelID picks the mount resource to load.
                var path = PelnoTra.RoleLoader.EntityInfo.GetMountResourcePath(result.PetModelID);
                var model = PelroTo.GameAssetsLoader.LoadModelFromFile(path);
                if (model)
                {
                    m_loadModel = (Transform)model;

                    Xft.XffectComponent[] mapXffectComponent = m_loadModel.GetComponentsInChildren<Xft.XffectComponent>();
                    for (int i = 0; i < mapXffectComponent.Length; ++i)
                    {
                        if (mapXffectComponent[i] != null)
                        {
                            // Effects on the model are pointed at the UI 3D camera so they draw
                            // with the preview.
                            mapXffectComponent[i].MyCamera = Singleton<Common.UIManager>.Instance.Camera3D;
                        }
                    }

                    // Scale is 240 times the per-pet UI scale. The model is placed far along z,
                    // turned to face the view, and moved to the UI role layer.
                    float scale = 240 * result.UIModelScale;
                    m_loadModel.parent = m_previewModel;
                    m_loadModel.localPosition = new Vector3(-450, -380, 5000);
                    m_loadModel.localScale = new Vector3(scale, scale, scale);
                    m_loadModel.localRotation = Quaternion.Euler(0, -140, 0);
                    NGUITools.SetLayer(m_loadModel.gameObject, PelroTo.LayerUtils.UIRole);
                    MountAndPet.MAndPInfoBasePanel.ResetMaterials(m_loadModel);

                    Animation anim = m_loadModel.GetComponent<Animation>();
                    if (anim != null)
                    {
                        anim.wrapMode = WrapMode.Loop;
                        anim.Play("idle");
                    }
                }
            }
        }

        void OnMax(GameObject go)
        {
            m_curNumber = m_maxNum;
            UpdatePriceAndNumber();
        }

        void OnClickAddOrMinus(GameObject go, bool isPressed)
        {
            // Each press or release resets the repeat interval to 0.4 seconds.
            m_speed = 0.4f;
            if (isPressed)
            {
                m_status = go.name == "AddButton" ? (byte)1 : (byte)2;
            }
            else
            {
                m_status = 0;
            }
        }

        void OnDragNum(GameObject go, Vector2 num)
        {
            int curnum = m_curNumber;
            // The horizontal drag delta is added directly to the count, then clamped to
            // 1..m_maxNum.
            curnum += (int)num.x;
            curnum = Math.Max(curnum, 1);
            curnum = Math.Min(curnum, m_maxNum);
            m_curNumber = curnum;

            UpdatePriceAndNumber();
        }

        void Update()
        {
            if (m_status == 0)
            {
                return;
            }

            // The interval shrinks by 0.005 each frame down to 0.01, so holding a button speeds
            // up. At 60 frames per second it reaches 0.1 after about one second.
            m_speed -= 0.005f;
            m_speed = Math.Max(m_speed, 0.01f);
            // m_curTime is not reset on a new press, so the first step fires immediately when the
            // last one was more than 0.4 seconds ago.
            if (Time.time - m_curTime > m_speed)
            {
                m_curTime = Time.time;

                if (m_status == 1)
                {
                    m_curNumber++;
                    m_curNumber = Math.Min(m_maxNum, m_curNumber);
                }
                else
                {
                    m_curNumber--;
                    m_curNumber = Math.Max(m_curNumber, 1);
                }

                UpdatePriceAndNumber();
            }
        }
    }
}
