/*
 * Shows a purchase or renewal dialog for one fashion item and sends the buy request to the server.
 * Open reuses an existing panel or creates one, then stores the FashionData that Start reads to
 * fill the icon, quality frame, name, button text and title. Switching between the two duration
 * toggles reprices through ReflushPrice, which also sets the seconds and buyout flag that the
 * confirm handler sends. The buy button opens a confirm box, and only its confirm action sends
 * U2GS_BuyFashion and closes the panel.
 */
using UnityEngine;
using Common;
using Locale;
using Network.Messages;
using PelnoTra;

namespace Fashion
{
    public class BuyFashionPanel : UIScene
    {
        private UIToggle m_time1;
        private UIToggle m_time2;
        private UILabel m_price;
        private UILabel m_tittleLabel;
        private UILabel m_buyLabel;

        Transform m_buy;
        /// <summary>
        /// Exact seconds to buy as computed by ReflushPrice; sent as m_time on confirm.
        /// </summary>
        private int m_buyTimeCount;
        /// <summary>
        /// Written by ReflushPrice whenever the purchase would reach the forever threshold, and
        /// sent as the message's m_type.
        /// </summary>
        private byte m_isForever;//1表示买断

        FashionData m_info;

        /// <summary>
        /// m_info is assigned after OpenScene returns; this works because Unity calls Start later,
        /// before the panel's first frame update, not during instantiation.
        /// </summary>
        public static BuyFashionPanel Open(FashionData info)
        {
            BuyFashionPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<BuyFashionPanel>();
            if (panel == null)
            {
                panel = Singleton<UIManager>.Instance.OpenScene<BuyFashionPanel>("UI/Panel/Fashion/BuyFashionPanel");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            panel.m_info = info;

            return panel;
        }

        /// <summary>
        /// Caches child nodes and wires the handlers; the panel root's click goes to OnScreenClose,
        /// which closes only for touches outside the bg sprite.
        /// </summary>
        void Awake()
        {
            //关闭面板
            UIEventListener.Get(gameObject).onClick = OnScreenClose;
            UIEventListener.Get(transform.Find("Anchor/Offset/ButtonClose").gameObject).onClick = OnClose;
            m_buy = transform.Find("Anchor/Offset/ButtonBuy");
            UIEventListener.Get(m_buy.gameObject).onClick = OnBuy;

            UIEventListener.Get(transform.Find("Anchor/Offset/ItemContent/GoodsNode").gameObject).onClick = OnSelected;

            m_time1 = transform.Find("Anchor/Offset/1").GetComponent<UIToggle>();
            m_time2 = transform.Find("Anchor/Offset/2").GetComponent<UIToggle>();
            m_price = transform.Find("Anchor/Offset/Money/Price").GetComponent<UILabel>();
            m_tittleLabel = transform.Find("Anchor/Offset/back/tittle/label").GetComponent<UILabel>();
            m_buyLabel = transform.Find("Anchor/Offset/ButtonBuy/Label").GetComponent<UILabel>();

            // Both toggles report changes, including the one switching off; OnSelectType filters
            // on UIToggle.current.value so each switch reprices once.
            m_time1.onChange.Add(new EventDelegate(OnSelectType));
            m_time2.onChange.Add(new EventDelegate(OnSelectType));

        }
        void Start()
        {
            Transform goodsRootNode = transform.Find("Anchor/Offset/ItemContent/GoodsNode");
            Common.UICustomDataHolder.Get(goodsRootNode.gameObject).data = m_info;
            UIEventListener.Get(goodsRootNode.gameObject).onClick = OnSelected;

            UISprite icon = goodsRootNode.Find("Icon").GetComponent<UISprite>();
            UISprite quality = goodsRootNode.Find("Quality").GetComponent<UISprite>();
            UILabel name = goodsRootNode.Find("Name").GetComponent<UILabel>();

            // The player's Career prop is the index into the per-career IconAry and Name arrays
            // filled by FashionManager.
            UIResourPath.SetAllIcon(ResourceType.Item, icon, m_info.IconAry[LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career)].ToString());
            quality.spriteName = "Gridbak_" + m_info.Quality;
            name.text = m_info.Name[LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career)];

            // Time is -1 for a fashion not yet owned, so any other value shows the renewal
            // wording.
            m_buyLabel.text = m_info.Time != -1 ? TextManager.GetText_S(TextDef.UIFashion_renew) : TextManager.GetText_S(TextDef.UIFashion_buy);
            m_tittleLabel.text = m_info.Time != -1 ? TextManager.GetText_S(TextDef.UIFashion_renewTittle) : TextManager.GetText_S(TextDef.UIFashion_buyTittle);

        }
        void OnClose(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        }

        void OnScreenClose(GameObject go)
        {
            UISprite sp = transform.Find("Anchor/Offset/bg").GetComponent<UISprite>();
            // The touch is made relative to the bg sprite's screen position and scaled into UI
            // units so it can be compared with the sprite size.
            Vector3 xy = UICamera.currentTouch.pos;
            xy -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(sp.transform.position);
            xy *= UIRoot.GetPixelSizeAdjustment(gameObject);

            // Counts as outside when either axis offset exceeds half the sprite's size; for a
            // sprite 400 wide, an x offset beyond 200 closes the panel.
            if (System.Math.Abs(xy.x) * 2 > sp.width || System.Math.Abs(xy.y) * 2 > sp.height)
            {
                OnClose(null);
            }
        }

        void OnBuy(GameObject go)
        {
            ButtonInformation btnLeft = new ButtonInformation();
            btnLeft.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            btnLeft.buttonFunc = ComfirmBuyHandle;
            ButtonInformation btnRight = new ButtonInformation();
            btnRight.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            btnRight.buttonFunc = null;
            // Recomputed here so the price in the message matches the toggle currently selected.
            ReflushPrice();
            string text = string.Format(m_info.Time != -1 ? TextManager.GetText_S(TextDef.BuyFashionPanel_renewMsg) : TextManager.GetText_S(TextDef.BuyFashionPanel_buyMsg), m_info.Name[LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career)], m_price.text);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, btnLeft, btnRight);
        }
        void ComfirmBuyHandle()
        {
            U2GS_BuyFashion sed = new U2GS_BuyFashion();
            sed.m_fashionID = (uint)m_info.ID;
            sed.m_time = (uint)m_buyTimeCount;
            sed.m_type = m_isForever;
            Network.Networker.Instance.SendMessage(sed);
            OnClose(null);
        }

        void OnSelected(GameObject go)
        {
            if (go != null)
            {
                // Only a node holding a FashionData, as set in Start, shows the tips.
                FashionData data = Common.UICustomDataHolder.Get(go).data as FashionData;
                if (data != null)
                {
                    Singleton<UICommon.BaseTips>.Instance.FashionTipsShow(go, LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career), data);
                }
            }
        }

        void OnSelectType()
        {
            if (UIToggle.current.value)
            {
                ReflushPrice();
            }

        }


        /// <summary>
        /// Duration is 30 days with the first toggle, else foreverDay days. Remaining seconds are
        /// Time minus the seconds elapsed since GetDataTime, clamped at 0; a Time of -1 or 0 counts
        /// as nothing left. If remaining plus bought reaches foreverDay days, the purchase becomes
        /// a buyout for only the shortfall. Example with foreverDay 360: 340 days left and the
        /// 30-day toggle give 370, so m_isForever is 1, time becomes 20 days and the price is
        /// DayCost times 20.
        /// </summary>
        void ReflushPrice()
        {
            m_isForever = 0;
            int time = 0;
            if (m_time1.value)
            {
                time = 30 * FashionManager.SecendsOneDay;
            }
            else
            {
                time = FashionManager.Instance.foreverDay * FashionManager.SecendsOneDay;
            }

            int leftTime = 0;
            if (m_info.Time > 0)
            {
                leftTime = (int)GameTime.GetCurServeTime - (int)m_info.GetDataTime;
                leftTime = m_info.Time - leftTime;
                if (leftTime < 0)
                {
                    leftTime = 0;
                }
            }
            if ((leftTime + time) >= FashionManager.Instance.foreverDay * FashionManager.SecendsOneDay)
            {
                m_isForever = 1;
                time = FashionManager.Instance.foreverDay * FashionManager.SecendsOneDay - leftTime;
            }
            m_buyTimeCount = time;
            // Days are truncated to whole days for the price, while m_buyTimeCount keeps the exact
            // seconds.
            time = (int)((double)time / FashionManager.SecendsOneDay);
            m_price.text = (m_info.DayCost * time).ToString();
            // With 360 or more days already remaining the shortfall is zero or negative, so the
            // button is greyed and its collider disabled to block clicks.
            m_buy.GetComponent<UISprite>().color = time <= 0 ? Color.gray : Color.white;
            m_buy.GetComponent<BoxCollider>().enabled = time > 0;//要激活碰撞器
        }
    }
}
