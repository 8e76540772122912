/*
 * Shows the guild donation dialog for money (slot "1") and diamonds (slot "3"). Awake asks the
 * server for both donation counts and subscribes to count updates. It reads limits and rewards
 * from GlobalSetup and fills each label by formatting the label's own text as a template. Pressing
 * a donate button stores the type and amount and opens a confirm dialog. Only the confirm handler
 * sends the donation. OnDonateCount redraws the remaining count, and OnPreDestroy removes the
 * subscription that Awake added.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Guild
{
    public class GuildDonate : UIScene
    {
        /// <summary>
        /// Per-donation amounts, daily caps and the experience shown come from GlobalSetup and stay
        /// 0 if the entry has no setpara.
        /// </summary>
        private int m_minMoney;
        private int m_minDiamond;
        private int m_maxMoneyCount;
        private int m_maxDiamondCount;
        private int m_guildExp;
        private UILabel m_moneyStr;
        private UILabel m_diamondStr;
        /// <summary>
        /// Set by OnDonate and read by ComfirmHandle, so the values sent are always from the last
        /// button pressed.
        /// </summary>
        private byte m_donateType;
        private uint m_donateNumber;
        /// <summary>
        /// The labels' original texts, saved as format templates so the count can be formatted
        /// again after the label text has been replaced.
        /// </summary>
        private string m_moneyCountStr = string.Empty;
        private string m_diamondCountStr = string.Empty;

        public GuildDonate()
        {
        }

        public static GuildDonate Open()
        {
            GuildDonate sc = Singleton<Common.UIManager>.Instance.FindUISceneByType<GuildDonate>();
            if (sc == null)
            {
                sc = Singleton<Common.UIManager>.Instance.OpenScene<GuildDonate>("UI/Panel/Guild/GuildDonate");
            }
            else
            {
                sc.gameObject.SetActive(true);
            }

            return sc;
        }

        private void Awake()
        {
            // Money type 1 and 3 match the slot names "1" and "3", which OnDonate parses back into
            // the donate type.
            Network.Messages.U2GS_RequestDonateTimes msg = new Network.Messages.U2GS_RequestDonateTimes();
            msg.m_moneyType = 1;
            Network.Networker.Instance.SendMessage(msg);

            Network.Messages.U2GS_RequestDonateTimes msg1 = new Network.Messages.U2GS_RequestDonateTimes();
            msg1.m_moneyType = 3;
            Network.Networker.Instance.SendMessage(msg1);

            // Removed again in OnPreDestroy. Without that, a destroyed panel would keep receiving
            // count updates.
            Game.Sig.guild.slot_OnDonateCount += new Game.SigDef.OnDonateCount(OnDonateCount);

            // A click on the root object closes the dialog only if it falls outside the background
            // sprite; see OnScreenClose.
            UIEventListener.Get(gameObject).onClick = OnScreenClose;

            UIEventListener.Get(transform.Find("Anchor/Offset/buttonClose").gameObject).onClick = OnClose;
            UIEventListener.Get(transform.Find("Anchor/Offset/content/1/MaxButton").gameObject).onClick = OnDonate;
            UIEventListener.Get(transform.Find("Anchor/Offset/content/3/MaxButton").gameObject).onClick = OnDonate;
            m_moneyStr = transform.Find("Anchor/Offset/content/1/Count").GetComponent<UILabel>();
            m_diamondStr = transform.Find("Anchor/Offset/content/3/Count").GetComponent<UILabel>();

            // Must be captured before the label texts are overwritten below, or the format
            // placeholders would be lost.
            m_moneyCountStr = m_moneyStr.text;
            m_diamondCountStr = m_diamondStr.text;
            Database.GlobalSetup goldmax = Database.GlobalSetup.Get("guild_goldmax_day");
            if (goldmax.setpara != null)
                m_maxMoneyCount = goldmax.setpara.Get<int>(0);

            Database.GlobalSetup diamax = Database.GlobalSetup.Get("guild_diamax_day");
            if (diamax.setpara != null)
                m_maxDiamondCount = diamax.setpara.Get<int>(0);


            Database.GlobalSetup goldonetime = Database.GlobalSetup.Get("guild_gold_onetime");
            if (goldonetime.setpara != null)
                m_minMoney = goldonetime.setpara.Get<int>(0);

            Database.GlobalSetup diaonetime = Database.GlobalSetup.Get("guild_dia_onetime");
            if (diaonetime.setpara != null)
                m_minDiamond = diaonetime.setpara.Get<int>(0);

            Database.GlobalSetup guildexp = Database.GlobalSetup.Get("guild_exp_add");
            if (guildexp.setpara != null)
                m_guildExp = guildexp.setpara.Get<int>(0);

            // Placeholder {0} gets the remaining count and {1} the cap. For example, a cap of 5
            // with 2 donations made gives 3 and 5.
            m_moneyStr.text = string.Format(m_moneyCountStr, m_maxMoneyCount - Singleton<GuildManager>.Instance.DonateMoneyCount, m_maxMoneyCount);
            m_diamondStr.text = string.Format(m_diamondCountStr, m_maxDiamondCount - Singleton<GuildManager>.Instance.DonateDiamondCount, m_maxDiamondCount);
            Database.GlobalSetup data = Database.GlobalSetup.Get("guild_gx_add");
            if (data.setpara != null)
            {
                int countNum = data.setpara.Get<int>(0);
                UILabel MoneyContribute = transform.Find("Anchor/Offset/content/1/Contribute").GetComponent<UILabel>();
                UILabel DiamondContribute = transform.Find("Anchor/Offset/content/3/Contribute").GetComponent<UILabel>();
                MoneyContribute.text = string.Format(MoneyContribute.text, countNum);
                DiamondContribute.text = string.Format(DiamondContribute.text, countNum);
            }


            data = Database.GlobalSetup.Get("guild_sw_add");
            if (data.setpara != null)
            {
                int countNum = data.setpara.Get<int>(0);
                UILabel moneyPrestige = transform.Find("Anchor/Offset/content/1/Prestige").GetComponent<UILabel>();
                UILabel diamondPrestige = transform.Find("Anchor/Offset/content/3/Prestige").GetComponent<UILabel>();
                moneyPrestige.text = string.Format(moneyPrestige.text, countNum);
                diamondPrestige.text = string.Format(diamondPrestige.text, countNum);
            }

            UILabel MoneyTip = transform.Find("Anchor/Offset/content/1/Tip").GetComponent<UILabel>();
            UILabel DiamondTip = transform.Find("Anchor/Offset/content/3/Tip").GetComponent<UILabel>();
            UILabel Exp1 = transform.Find("Anchor/Offset/content/1/Exp").GetComponent<UILabel>();
            UILabel Exp2 = transform.Find("Anchor/Offset/content/3/Exp").GetComponent<UILabel>();
            MoneyTip.text = string.Format(MoneyTip.text, m_minMoney);
            DiamondTip.text = string.Format(DiamondTip.text, m_minDiamond);
            Exp1.text = string.Format(Exp1.text, m_guildExp);
            Exp2.text = string.Format(Exp2.text, m_guildExp);

            UILabel Source1 = transform.Find("Anchor/Offset/content/1/GuildRes").GetComponent<UILabel>();
            UILabel Source2 = transform.Find("Anchor/Offset/content/3/GuildRes").GetComponent<UILabel>();
            string SourceTxt = Source1.text;
            int gold = 0;
            int zuanshi = 0;
            // If several supply entries share a source material, the last one in key order wins.
            // Material 3 feeds the money slot and material 4 feeds the diamond slot.
            List<int> keys = Database.guildSupplies.GetKeys();
            for (int i = 0; i < keys.Count; i++)
            {
                Database.guildSupplies info = Database.guildSupplies.Get(keys[i]);
                if (info != null)
                {
                    if (info.sourcematerial == 3)
                        gold = info.quantity;
                    if (info.sourcematerial == 4)
                        zuanshi = info.quantity;
                }
            }
            // Both slots format Source1's original text, so Source2's own template text is not
            // used.
            Source1.text = string.Format(SourceTxt, gold);
            Source2.text = string.Format(SourceTxt, zuanshi);
        }

        protected override void OnPreDestroy()
        {
            Game.Sig.guild.slot_OnDonateCount -= new Game.SigDef.OnDonateCount(OnDonateCount);
        }

        private void OnClose(GameObject go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this);
        }

        /// <summary>
        /// Works out the touch offset from the background centre in UI units. It closes the dialog
        /// when either axis falls outside half the sprite size. For example, with a width of 400,
        /// an offset.x of 250 gives 500 &gt; 400, so the dialog closes.
        /// </summary>
        private void OnScreenClose(GameObject go)
        {
            UISprite bg = transform.Find("Anchor/Offset/bg").GetComponent<UISprite>();
            Vector3 offset = UICamera.currentTouch.pos;
            offset -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(bg.transform.position);
            offset *= UIRoot.GetPixelSizeAdjustment(gameObject);
            if (System.Math.Abs(offset.x) * 2 > bg.width || System.Math.Abs(offset.y) * 2 > bg.height)
            {
                Singleton<Common.UIManager>.Instance.CloseScene(this);
            }
        }

        private void OnDonate(GameObject go)
        {
            // The clicked button's parent is named "1" or "3", and that name becomes the money
            // type.
            m_donateType = byte.Parse(go.transform.parent.name);
            if (m_donateType == 1)
            {
                // Each donation is the fixed per-donation amount from config, not a value the user
                // enters.
                m_donateNumber = (uint)m_minMoney;
            }
            else
            {
                m_donateNumber = (uint)m_minDiamond;
            }

            ButtonInformation confirmButton = new ButtonInformation();
            confirmButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            confirmButton.buttonFunc = ComfirmHandle;

            ButtonInformation cancelButton = new ButtonInformation();
            cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            // A null function means cancel just closes the message without sending anything.
            cancelButton.buttonFunc = null;
            // The currency name is the diamond text for any type other than 1.
            string msg = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TextMatType_DonateMoneyConfirm), m_donateNumber, m_donateType != 1 ? Locale.TextManager.GetText_S(Locale.TextDef.TextMatType_ZhuanshiName) : Locale.TextManager.GetText_S(Locale.TextDef.TextMatType_Money));
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, confirmButton, cancelButton, 0);
        }

        private void ComfirmHandle()
        {
            Network.Messages.U2GS_DonateMoney msg = new Network.Messages.U2GS_DonateMoney();
            msg.m_moneyType = m_donateType;
            msg.m_moneyNumber = m_donateNumber;
            Network.Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Type 1 updates the money label; any other type updates the diamond label. Remaining =
        /// cap minus the server's count.
        /// </summary>
        private void OnDonateCount(Network.Messages.GS2U_ReturnDonateTimes msg)
        {
            if (msg.m_moneyType == 1)
            {
                m_moneyStr.text = string.Format(m_moneyCountStr, m_maxMoneyCount - msg.m_times, m_maxMoneyCount);
            }
            else
            {
                m_diamondStr.text = string.Format(m_diamondCountStr, m_maxDiamondCount - msg.m_times, m_maxDiamondCount);   
            }
        }
    }
}
