/*
 * Shows the guild leader impeachment panel and maps the server's impeachment info to one of three
 * states. UpdateImpeack sets the state texts. It also sets the action button's colour, whether it
 * takes clicks, and which of its two labels shows. Awake sends a query and starts in the disabled
 * state. OnImpeack uses which label is visible to choose its action. The "Label" case starts an
 * impeachment only after a paid confirmation, and the "Label1" case sends a support vote.
 */
using UnityEngine;
using Guild;
using Locale;
using Network;
using Network.Messages;

namespace Guild
{
    public class GuildImpeack : UIScene
    {
        private UILabel m_state;
        private UILabel m_stateParams;
        private Transform m_button;

        /// <summary>
        /// NoImpeack disables the button. Impeack lets the player start an impeachment. Response
        /// lets the player back one that is already running.
        /// </summary>
        public enum ImpeackType
        {
            NoImpeack,
            Impeack,
            Response,
        }

        public GuildImpeack()
        {
        }

        public static GuildImpeack Open()
        {
            GuildImpeack sc = Singleton<Common.UIManager>.Instance.FindUISceneByType<GuildImpeack>();
            if (sc == null)
            {
                sc = Singleton<Common.UIManager>.Instance.OpenScene<GuildImpeack>("UI/Panel/Guild/GuildImpeack");
            }
            else
            {
                sc.gameObject.SetActive(true);
            }

            return sc;
        }

        /// <summary>
        /// Null info, or m_canImpeach other than 1, gives NoImpeack. With m_canImpeach 1, an
        /// impeacher ID of 0 gives Impeack, and any other ID gives Response.
        /// </summary>
        public void UpdateImpeack(Network.Messages.GS2U_ImpeachInfo info)
        {

            ImpeackType type = ImpeackType.NoImpeack;//不可以弹劾
            if (null != info)
            {
                if (info.m_canImpeach == 1)//可以弹劾
                {
                    if (info.m_impeacherID == 0)//可以弹劾
                    {
                        type = ImpeackType.Impeack;
                    }
                    else
                    {
                        type = ImpeackType.Response;
                    }
                }
            }


            switch (type)
            {
                case ImpeackType.NoImpeack:
                    {
                        m_state.text = Locale.TextManager.GetText_S(TextDef.TextMatType_InImpeack);
                        m_stateParams.text = string.Empty;
                    }
                    break;
                case ImpeackType.Impeack:
                    {
                        m_state.text = Locale.TextManager.GetText_S(TextDef.TextMatType_ImpeackToReply);
                        m_stateParams.text = string.Empty;
                    }
                    break;
                case ImpeackType.Response:
                    {
                        int canInpeackNum = 0;
                        Database.GlobalSetup canInpeackNumData = Database.GlobalSetup.Get("guild_impeach_num");
                        // Falls back to 0 required supporters if the config entry is missing.
                        if (canInpeackNumData != null) canInpeackNum = canInpeackNumData.setpara.Get<int>(0);

                        m_state.text = string.Format(Locale.TextManager.GetText_S(TextDef.TextMatType_ImpeackInfo), info.m_impeacherName);
                        // Remaining time is divided by 60 with integer division, so 125 becomes 2
                        // and leftover seconds are dropped. The text then shows the current
                        // support count and the required count.
                        m_stateParams.text = string.Format(Locale.TextManager.GetText_S(TextDef.TextMatType_ImpeackInfoContext), info.m_impeacheLeftTime / 60, info.m_supportNumber, canInpeackNum);
                    }
                    break;
            }

            UISprite sprite = m_button.GetComponent<UISprite>();
            BoxCollider col = m_button.GetComponent<BoxCollider>();
            // The grey colour and the disabled collider together stop clicks in the NoImpeack
            // state.
            sprite.color = type == ImpeackType.NoImpeack ? Color.gray : Color.white;
            col.enabled = type != ImpeackType.NoImpeack;
            Transform tonggou = m_button.Find("Label");
            Transform yitonggou = m_button.Find("Label1");
            // Exactly one of the two labels is active. OnImpeack reads this to tell starting apart
            // from supporting.
            tonggou.gameObject.SetActive(type != ImpeackType.Response);
            yitonggou.gameObject.SetActive(type == ImpeackType.Response);
        }

        private void Awake()
        {
            transform.Find("Anchor/Offset/content").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(TextDef.TextMatType_IsImpeach);
            m_state = transform.Find("Anchor/Offset/State").GetComponent<UILabel>();
            m_stateParams = transform.Find("Anchor/Offset/Param").GetComponent<UILabel>();
            m_button = transform.Find("Anchor/Offset/impeack");
            UIEventListener.Get(m_button.gameObject).onClick += OnImpeack;
            // A lambda is used for the close handler, so it cannot be removed by name later.
            UIEventListener.Get(transform.Find("Anchor/Offset/buttonClose").gameObject).onClick += (GameObject go) => { Singleton<Common.UIManager>.Instance.CloseScene(this); };

            Network.Messages.GS2U_QueryImpeachInfo msg = new Network.Messages.GS2U_QueryImpeachInfo();
            Network.Networker.Instance.SendMessage(msg);//请求数据
            // Sets the panel to the NoImpeack look right after the query is sent.
            UpdateImpeack(null);
        }
        void OnImpeack(GameObject go)
        {
            Transform tonggou = m_button.Find("Label");
            // "Label" active means the Impeack state. NoImpeack also shows it, but the collider is
            // disabled there.
            if (tonggou.gameObject.activeSelf)
            {
                Database.GlobalSetup buymoney = Database.GlobalSetup.Get("guild_impeach_money");
                // setpara needs at least two entries: index 0 is the wealth type and index 1 is
                // the amount. With fewer, the click does nothing.
                if (buymoney != null && buymoney.setpara != null && buymoney.setpara.GetArrayCount() > 1)
                {
                    ButtonInformation confirmButton = new ButtonInformation();
                    confirmButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                    confirmButton.buttonFunc = ComfirmBuyHandle;

                    ButtonInformation cancelButton = new ButtonInformation();
                    cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                    cancelButton.buttonFunc = null;
                    // Builds the cost as the amount followed by the currency name. Only the
                    // confirm button sends the impeachment request.
                    string cost = string.Format("{0}{1}", buymoney.setpara.Get<int>(1), RoleDefine.GetNameOfWealthyType(buymoney.setpara.Get<int>(0)));
                    string msg = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TextMatType_BuyAgainstOwner), cost);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, confirmButton, cancelButton, 0);
                }
            }
            else
            {
                // Response state: supporting needs no confirmation and no cost.
                U2GS_SupportImpeachCreater msg = new U2GS_SupportImpeachCreater();
                Networker.Instance.SendMessage(msg);
            }
        }

        private void ComfirmBuyHandle()
        {
            U2GS_ImpeachCreater msg = new U2GS_ImpeachCreater();
            Networker.Instance.SendMessage(msg);
        }

    }
}
