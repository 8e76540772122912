/*
 * Shows a growth-gift panel where the player pays once with diamonds or bound diamonds to open it,
 * then claims per-level diamond gifts listed from the Koreangift table. OnStart wires the buy
 * button, reads a packed server setting into m_giftReceiveState and m_giftOpen, builds one row per
 * gift, loads textures, and asks the shop for mall data; that reply sets m_mallInfo and the price
 * label. GetGiftInfo must run before LoadGiftList because row setup reads the received bits. Later
 * changes arrive through the setting signal, which re-reads the packed value and refreshes the buy
 * button and rows. OnPreDestroy drops that subscription and unloads the loaded textures.
 */
using UnityEngine;
using Network;
using Network.Messages;
using UICommon;
using Database;
using Common;
using System.Collections.Generic;
using Shop;
using System;

namespace Welfare
{
    public class GrowGift : UIScene
    {
        private const string m_bgPath = "Textures/UI/Mount_bak";
        private const string m_npcPath = "Textures/Image_npc/NpcShow_18";
        private const string m_giftItemPath = "UI/Panel/WelfarePanel/GrowGiftItem";
        private const string m_priceFormat = "#,##0";

        private Transform m_giftList;
        private Transform m_buyBtn;
        private UILabel needLabel;
        // 记录已经购买的开启成长礼的状态
        private ushort m_giftReceiveState = 0;
        /// <summary>
        /// True when the upper 16 bits of the server value are nonzero. Both the buy handler and
        /// the claim handler read it at click time, so a refresh after opening changes what they do
        /// without rebinding them.
        /// </summary>
        private bool m_giftOpen = false;
        /// <summary>
        /// Position of the first gift row; each later row sits one m_giftIntervalPos lower.
        /// </summary>
        private Vector3 m_giftBeginPos = new Vector3(-191, 166f, 0f);
        private Vector3 m_giftIntervalPos = new Vector3(0f, 64f, 0f);
        /// <summary>
        /// Assigned only by OnRecvPushPayList.
        /// </summary>
        private TPayData m_payData;
        /// <summary>
        /// Mall entry for the growth gift. It stays null until OnGetMallInfo finds a match, and
        /// while it is null a buy click on an unopened gift does nothing.
        /// </summary>
        private MallInfo m_mallInfo;

        protected override void OnStart()
        {
            Transform trans = transform;
            m_giftList = trans.FindChild("Left/GiftShow/List");
            m_buyBtn = trans.FindChild("Right/BuyBtn");
            needLabel = trans.FindChildComponent<UILabel>("Left/Title/Label");
            // A left pivot at a fixed position makes the price text grow rightwards from the same
            // start point as its length changes.
            needLabel.pivot = UIWidget.Pivot.Left;
            needLabel.transform.localPosition = new Vector3(-95, 174, 0);
            UIEventListener.Get(m_buyBtn.gameObject).onClick += (GameObject go) =>
            {
                // Already opened: no purchase is sent and a prompt is shown instead.
                if (m_giftOpen)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Msg_AlreadyGetSingleItem));
                }
                else
                {
                    //打开成长礼的价格
                    if (m_mallInfo != null)
                    {
                        int needDiamond = 0;
                        WealthType moneyType = WealthType.BindDiamond;
                        // The diamond price wins over the bound-diamond price when both are set.
                        // If both are zero, the money type stays BindDiamond and the price becomes
                        // 1 after the clamp below.
                        if (m_mallInfo.m_gold > 0)
                        {
                            moneyType = WealthType.Diamond;
                            needDiamond = m_mallInfo.m_gold;
                        }
                        else if (m_mallInfo.m_bind_gold > 0)
                        {
                            moneyType = WealthType.BindDiamond;
                            needDiamond = m_mallInfo.m_bind_gold;
                        }
                        // m_rebate is a percentage: m_gold 300 with m_rebate 80 gives 300*80/100 =
                        // 240. Integer division truncates, and the result is clamped to at least
                        // 1.
                        int price = needDiamond * m_mallInfo.m_rebate / 100;
                        price = Math.Max(price, 1);

                        PelnoTra.Scene scene = WorldState.activeScene;
                        // With no active scene or no local player the balance stays 0, so any
                        // price counts as unaffordable.
                        PelnoTra.LocalPlayer player = (scene != null) ? scene.GetLocalPlayer() : null;
                        int playerMoney = 0;
                        if (player != null)
                        {
                            // The balance is read from the attribute that matches the chosen money
                            // type.
                            playerMoney = player.props.GetBaseProp<int>(moneyType == WealthType.BindDiamond ? RolebaseAttribute.BindDiamond : RolebaseAttribute.Diamond);
                        }

                        if (playerMoney >= price)
                        {
                            // The request uses the mall entry's ids and default quantity. Nothing
                            // on the panel changes here, because m_giftOpen is only updated by
                            // GetGiftInfo.
                            U2GS_ItemBuyRequest2 msg = new U2GS_ItemBuyRequest2();
                            msg.m_db_id = m_mallInfo.m_db_id;
                            msg.m_itemid = m_mallInfo.m_itemid;
                            msg.m_itemnum = m_mallInfo.m_buyNumDefalut;
                            msg.m_moneytype = (sbyte)moneyType;
                            Networker.Instance.SendMessage(msg);
                        }
                        else
                        {
                            ButtonInformation goldBuyOnceRechargeButton = new ButtonInformation();
                            ButtonInformation cancelButtonInfo = new ButtonInformation();

                            goldBuyOnceRechargeButton.buttonName = Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Msg_RechargeDiamond);
                            cancelButtonInfo.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

                            goldBuyOnceRechargeButton.buttonDelegate = (o) =>
                                {
                                    RechargePanel.Open();
                                };
                            // When bound diamonds are short, only a prompt is shown. When diamonds
                            // are short, a dialog offers to open the recharge panel or cancel.
                            if (moneyType == WealthType.BindDiamond)
                            {
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Msg_NoKoreanDiamond));
                            }
                            else
                            {
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Msg_NoMoneyGo),goldBuyOnceRechargeButton,cancelButtonInfo);
                            }
                        }                        
                    }
                }
            };
                      
            // Subscribed here and removed in OnPreDestroy, so GiftInfoChange is not called on a
            // destroyed panel.
            Game.Sig.Setting.slot_RecvSettingInfoEX += GiftInfoChange;
            FillString();
            GetGiftInfo();
            LoadGiftList();
            SetBuyState();
            LoadTexture();
            // Asynchronous; until OnGetMallInfo runs, the price label keeps whatever text it
            // already had.
            Singleton<ShopManager>.Instance.QueryMallData(TMallType.Growth, OnGetMallInfo);
        }
        /// <summary>
        /// Handles recharge pay lists of the packs type. It takes the first entry and shows its
        /// discount price times ten with thousands separators: 12.5 becomes 125 and 1234 becomes
        /// 12,340. The this == null test uses Unity's overloaded equality, which is true once the
        /// component is destroyed, so a late callback leaves the label alone.
        /// </summary>
        void OnRecvPushPayList(TRechargeType type, List<TPayData> rcData)
        {
            if (type != TRechargeType.packs || this == null)
            {
                return;
            }
            if (rcData != null && rcData.Count>0)
            {
                m_payData = rcData[0];

                float price = m_payData.discount_price;
                needLabel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Title_BuyItemPrice), (price * 10).ToString(m_priceFormat));
            }
        }

        /// <summary>
        /// Picks the first mall entry whose m_mainmenu is 7, then shows its price on needLabel
        /// using the same rule as the buy click, so the label matches the amount charged. The field
        /// is cleared first, so a reply with no match turns a buy click on an unopened gift into a
        /// no-op.
        /// </summary>
        void OnGetMallInfo(List<MallInfo> data)
        {
            m_mallInfo = null;
            if (data != null)
            {
                for (int i = 0; i < data.Count; ++i)
                {
                    // 成长礼商店
                    if (data[i].m_mainmenu == 7)
                    {
                        m_mallInfo = data[i];
                        break;
                    }
                }
            }

            if (m_mallInfo != null)
            {
                int needDiamond = 0;
                if (m_mallInfo.m_gold > 0)
                {
                    needDiamond = m_mallInfo.m_gold;
                }
                else if (m_mallInfo.m_bind_gold > 0)
                {
                    needDiamond = m_mallInfo.m_bind_gold;
                }
                int price = needDiamond * m_mallInfo.m_rebate / 100;
                price = Math.Max(price, 1);
                // Unlike OnRecvPushPayList, the price is passed as a plain int with no thousands
                // format.
                needLabel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Title_BuyItemPrice), price);
            }
        }
        /// <summary>
        /// Unloads every texture recorded by the texture callbacks, then clears the list so no
        /// texture is unloaded twice.
        /// </summary>
        protected override void OnPreDestroy()
        {
            for (int i = 0; i < m_dynaUsedTextures.Count; ++i)
            {
                Texture2D tex = m_dynaUsedTextures[i];
                TextureLoader.UnloadTexture(ref tex);
            }
            m_dynaUsedTextures.Clear();

            Game.Sig.Setting.slot_RecvSettingInfoEX -= GiftInfoChange;
        }

        private void FillString()
        {
            Transform trans = transform;
            m_buyBtn.FindChildComponent<UILabel>("Label").text = Locale.TextManager.GetText_S(Locale.TextDef.Confirm_Button);
            trans.FindChildComponent<UILabel>("Right/BuyOnce").text = Locale.TextManager.GetText_S(Locale.TextDef.Ui_VipExchange);
        }

        private void LoadTexture()
        {
            // The callback captures this local copy. Unity's null check on it is true once the
            // panel is destroyed, and in that case the loaded texture is unloaded at once instead
            // of kept.
            GrowGift tPanel = this;
            TextureLoader.AsyncLoadTexture(m_bgPath, delegate(UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel != null)
                {
                    UITexture bg = transform.FindChild("Bg").GetComponent<UITexture>();
                    if (bg != null && tex != null)
                    {
                        bg.mainTexture = tex;
                    }
                    // Recording the texture ties its lifetime to the panel, since OnPreDestroy
                    // unloads it.
                    AddDynaUsedTextures(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }

                // Drops the captured reference once the callback has run.
                tPanel = null;
            });

            // Same pattern as the background load, for the picture on the right.
            GrowGift gPanel = this;
            TextureLoader.AsyncLoadTexture(m_npcPath, delegate(UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (gPanel != null)
                {
                    UITexture bg = transform.FindChild("Right/Pic").GetComponent<UITexture>();
                    if (bg != null && tex != null)
                    {
                        bg.mainTexture = tex;
                    }
                    AddDynaUsedTextures(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }

                gPanel = null;
            });
        }

        /// <summary>
        /// Only the gift setting type triggers a refresh; other updates on the shared signal are
        /// ignored.
        /// </summary>
        private void GiftInfoChange(GameSettingData.GameSettingType type)
        {
            if (type == GameSettingData.GameSettingType.PlayerVarReadOnly_KoreaGift)
            {
                GetGiftInfo();
                GiftStateChange();
            }
        }

        /// <summary>
        /// The server value under key 25014 packs two fields. The low 16 bits are per-gift received
        /// flags, and any nonzero upper bit marks the gift as opened. For example, 0x00010005 gives
        /// received flags 101 in binary (gifts 1 and 3) and opened true.
        /// </summary>
        private void GetGiftInfo()
        {
            uint giftInfo = 0;
            Singleton<GameSettingData>.Instance.TryGetServerDataFromDict(25014, out giftInfo);
            m_giftReceiveState = (ushort)(giftInfo & 0xFFFF);
            m_giftOpen = ((giftInfo >> 16) != 0);
        }

        /// <summary>
        /// Gift id N maps to bit N-1 of the received flags, so id 3 tests bit 2. Ids of zero or
        /// less are never reported as received.
        /// </summary>
        private bool IsGiftReceived(int giftId)
        {
            int bitIndex = giftId - 1;
            return (bitIndex >= 0
                && ((m_giftReceiveState >> bitIndex) & 1) > 0);
        }

        /// <summary>
        /// Creates one row per table key in key order and sets each row from the player's level. It
        /// also sums every gift's diamonds for the title total, including gifts whose row failed to
        /// load. With no keys the total is 0.
        /// </summary>
        private void LoadGiftList()
        {
            List<int> ids = Database.Koreangift.GetKeys(false);
            int diamondNum = 0;
            if (ids != null)
            {
                int lpLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
                for (int i = 0; i < ids.Count; ++i)
                {
                    Koreangift gift = Database.Koreangift.Get(ids[i]);
                    GameObject go = LoadGiftItem(gift, i);
                    InitGiftInfo(go, gift, lpLevel);
                    diamondNum += gift.diamond;
                }
            }
            FillDiamondNumString(diamondNum);
        }

        /// <summary>
        /// Desc is always cleared, so only the total diamond count is shown in the title.
        /// </summary>
        private void FillDiamondNumString(int diamondNum)
        {
            Transform trans = transform.FindChild("Left/Title");
            trans.FindChildComponent<UILabel>("DiamondNum").text = diamondNum.ToString();
            UILabel desc = trans.FindChildComponent<UILabel>("Desc");
            desc.text = string.Empty;
        }

        /// <summary>
        /// Each row is named by its gift id so SetGiftListState can parse the id back. Index 2 is
        /// placed at (-191, 166 - 2*64, 0) = (-191, 38, 0). Returns null if the prefab cannot load,
        /// and InitGiftInfo then skips the row.
        /// </summary>
        private GameObject LoadGiftItem(Koreangift gift, int index)
        {
            GameObject go = null;
            UnityEngine.Object shopItemPrefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(m_giftItemPath, null);
            if (shopItemPrefab != null)
            {
                go = UnityEngine.Object.Instantiate(shopItemPrefab) as GameObject;
                go.name = gift.id.ToString();
                go.transform.parent = m_giftList;
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                go.transform.localPosition = m_giftBeginPos 
                    - index * m_giftIntervalPos;
            }
            return go;
        }

        /// <summary>
        /// Fills a row's diamond amount and description, then chooses one of three states. Received
        /// hides the button and keeps the green received label; claimable (player level at least
        /// gift.lv) shows a white enabled button; locked shows a grey button with its collider off.
        /// The gift is stored on the button so the click handler can read it back from the clicked
        /// object.
        /// </summary>
        private void InitGiftInfo(GameObject go, Koreangift gift, int lpLevel)
        {
            if (go != null && gift != null)
            {
                Transform trans = go.transform;
                Transform btnTrans = trans.FindChild("Button");
                Collider btnCollider = btnTrans.GetComponent<BoxCollider>();
                UISprite button = btnTrans.FindChildComponent<UISprite>("Background");
                UILabel buttonLabel = btnTrans.FindChildComponent<UILabel>("Label");
                UILabel receivedLabel = trans.FindChildComponent<UILabel>("Received");

                //diamond number
                trans.FindChildComponent<UILabel>("Money").text = gift.diamond.ToString();
                // Level 1 or below uses the base gift title; higher levels format the level into
                // the text.
                if (gift.lv <= 1)
                {
                    trans.FindChildComponent<UILabel>("Desc").text = Locale.TextManager.GetText_S(Locale.TextDef.Title_BaseGift);
                }
                else
                {
                    trans.FindChildComponent<UILabel>("Desc").text = 
                        string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Title_LvVipGift), gift.lv);
                }
                //set state
                receivedLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.Title_GiftReceived);
                receivedLabel.color = Color.green;
                if (IsGiftReceived(gift.id))
                {
                    btnTrans.gameObject.SetActive(false);
                }
                else 
                {
                    if (lpLevel >= gift.lv)
                    {
                        buttonLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.Confirm_Receive);
                        button.color = Color.white;
                        btnCollider.enabled = true;
                    }
                    else
                    {
                        buttonLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.Title_NotReceivable);
                        button.color = Color.grey;
                        btnCollider.enabled = false;
                    }
                    receivedLabel.gameObject.SetActive(false);
                }

                //set data
                UICustomDataHolder.Get(btnTrans.gameObject).data = gift;
                // Whether the claim is sent depends on m_giftOpen at click time. When the gift is
                // not opened, only a message with a confirm button appears.
                UIEventListener.Get(btnTrans.gameObject).onClick += (GameObject o) =>
                {
                    //向服务器发请求领取元宝信息
                    if (m_giftOpen)
                    {
                        Koreangift giftData = (Koreangift)UICustomDataHolder.Get(o).data;
                        U2GS_RechargeGettingEvent msg = new U2GS_RechargeGettingEvent();
                        // The request carries a fixed type 101 and the gift id as the grade.
                        msg.m_type = 101;
                        msg.m_grade = (uint)giftData.id;
                        Network.Networker.Instance.SendMessage(msg);
                    }
                    else
                    {
                        //未达到开启条件
                        ButtonInformation cancelButtonInfo = new ButtonInformation();
                        cancelButtonInfo.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.Title_NotOpenYbBox), cancelButtonInfo);
                    }
                };
            }
        }

        /// <summary>
        /// Called after GetGiftInfo, so both steps read the freshly parsed state.
        /// </summary>
        private void GiftStateChange()
        {
            SetBuyState();
            SetGiftListState();
        }

        /// <summary>
        /// Enables the buy button regardless of state. Whether a click buys or shows the
        /// already-opened prompt is decided in the click handler from m_giftOpen.
        /// </summary>
        private void SetBuyState()
        {
            Collider btnCollider = m_buyBtn.GetComponent<BoxCollider>();
            UISprite button = m_buyBtn.FindChildComponent<UISprite>("Background");
                button.color = Color.white;
                btnCollider.enabled = true;
        }

        /// <summary>
        /// Rows are matched by their numeric names; children with names that are not numbers are
        /// skipped.
        /// </summary>
        private void SetGiftListState()
        {
            for (int i = 0; i < m_giftList.childCount; ++i)
            {
                Transform trans = m_giftList.GetChild(i);
                int index = 0;
                if (int.TryParse(trans.name, out index))
                {
                    SetGiftItemState(trans, index);
                }
            }
        }

        /// <summary>
        /// Only switches a row to received. Rows not yet received keep the claimable or locked
        /// state set when the list was built, so a level change is not reflected here.
        /// </summary>
        private void SetGiftItemState(Transform trans, int giftId)
        {
            //Received
            if (IsGiftReceived(giftId))
            {
                trans.FindChild("Button").gameObject.SetActive(false);
                trans.FindChild("Received").gameObject.SetActive(true);
            }
        }
    }
}
