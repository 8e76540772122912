/*
 * Shows a popup for changing one guild member's rank. Open reuses or opens the scene and then
 * calls SetInfo, which must run after Awake has found the controls. SetInfo marks the member's
 * current rank and greys out the rank buttons the viewer's own rank cannot grant. A click on a
 * rank button either asks to confirm a leadership transfer or sends a rank request, and then
 * closes the popup. A click outside the background also closes it.
 */
using UnityEngine;
using Guild;
using Network.Messages;
using Locale;
using Common;

namespace Guild
{
    public class MenuGivePowerPanel : UIScene
    {
        private UILabel m_nameLabel;
        private GuildMemberInfo m_memberInfo;
        /// <summary>
        /// Index 0 to 3 runs from highest to lowest rank, with captain, sub-captain, officer and
        /// member in that order. SetCurState returns indexes in the same order.
        /// </summary>
        private Transform[] m_toggle = new Transform[4];
        private Transform[] m_buttonJob = new Transform[4];
        private UISprite m_back;

        public static MenuGivePowerPanel Open(GuildMemberInfo info)
        {
            var panel = Singleton<UIManager>.Instance.FindUISceneByType<MenuGivePowerPanel>();
            if (panel == null)
            {
                panel = Singleton<UIManager>.Instance.OpenScene<MenuGivePowerPanel>("UI/Panel/Guild/MenuGivePower", true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            panel.SetInfo(info);
            return panel;
        }

        void Awake()
        {	
            UIEventListener.Get(this.gameObject).onClick += OnClose;
            // Each button's object name is its rank code, which OnAppoint parses.
            m_buttonJob[0] = transform.Find("Anchor/Offset/Option/Captain/9");
            m_buttonJob[1] = transform.Find("Anchor/Offset/Option/SubCaptain/3");
            m_buttonJob[2] = transform.Find("Anchor/Offset/Option/Officer/2");
            m_buttonJob[3] = transform.Find("Anchor/Offset/Option/Member/1");
            UIEventListener.Get(m_buttonJob[0].gameObject).onClick = OnAppoint;
            UIEventListener.Get(m_buttonJob[1].gameObject).onClick = OnAppoint;
            UIEventListener.Get(m_buttonJob[2].gameObject).onClick = OnAppoint;
            UIEventListener.Get(m_buttonJob[3].gameObject).onClick = OnAppoint;

            m_toggle[0] = transform.Find("Anchor/Offset/Option/Captain/Checkmark");
            m_toggle[1] = transform.Find("Anchor/Offset/Option/SubCaptain/Checkmark");
            m_toggle[2] = transform.Find("Anchor/Offset/Option/Officer/Checkmark");
            m_toggle[3] = transform.Find("Anchor/Offset/Option/Member/Checkmark");
            m_nameLabel = transform.Find("Anchor/Offset/BackGround/Tittle").GetComponent<UILabel>();
            m_back = transform.Find("Anchor/Offset/BackGround").GetComponent<UISprite>();
        }

        /// <summary>
        /// Converts the touch into UI units relative to the background centre and closes only when
        /// the touch falls outside half the width or height. With width 400, a touch 250 units
        /// right gives 500 &gt; 400, so the popup closes.
        /// </summary>
        private void OnClose(GameObject go)
        {
            Vector3 pos = UICamera.currentTouch.pos;
            pos -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);

            pos *= UIRoot.GetPixelSizeAdjustment(this.gameObject);
            if (Mathf.Abs(pos.x) * 2 > m_back.width || Mathf.Abs(pos.y) * 2 > m_back.height)
            {
                Singleton<UIManager>.Instance.CloseScene(this);
            }
        }

        private void OnAppoint(GameObject go)
        {
            int rankCode = int.Parse(go.name);
            int job = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.GuildLevel);
            // Choosing captain while the viewer is leader is a leadership transfer, so it needs a
            // confirmation dialog; every other choice sends a rank request at once.
            if (rankCode == (int)RS_GUILD_LEVEL.LEADER && job == rankCode)
            {
                ButtonInformation confirm = new ButtonInformation();
                ButtonInformation cancel = new ButtonInformation();

                confirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                cancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                confirm.buttonDelegate = (GameObject o) =>
                {
                    U2GS_ChangeLeader req = new U2GS_ChangeLeader();
                    req.m_targetRoleID = m_memberInfo.m_roleID;
                    Network.Networker.Instance.SendMessage(req);
                };

                string text = string.Format(Singleton<TextManager>.Instance.GetText(TextDef.GUILD_MESSAGE_CONFIRM_CHANGE), m_memberInfo.m_roleName);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, confirm, cancel, 0, MsgPriority.Low);
            }
            else
            {
                Singleton<GuildManager>.Instance.RequestRecruit(m_memberInfo.m_roleID, (byte)rankCode);
            }
            // Closes in both branches; the confirmation dialog is a separate panel that outlives
            // this one.
            Singleton<UIManager>.Instance.CloseScene(this);
        }

        public void SetInfo(GuildMemberInfo info)
        {
            m_memberInfo = info;
            m_nameLabel.text = m_memberInfo.m_roleName;
            // A leader maps to -1, so no checkmark is shown for a leader.
            int level = SetCurState(m_memberInfo.m_roleGuildLevel);
            for (int i = 0; i < m_toggle.Length; i++)
                m_toggle[i].gameObject.SetActive(level == i ? true : false);
            GS2U_OpenGuildForm guildInfo = Singleton<GuildManager>.Instance.GuildDetailInfo;
            if (guildInfo == null)
            {
                return;
            }
            // Greys indexes 0 to level. A viewer who is ELITE (1) loses captain and sub-captain; a
            // leader (-1) keeps every button.
            level = SetCurState(guildInfo.m_selfGuildLevel);
            for (int i = 0; i <= level; i++)
            {
                m_buttonJob[i].GetComponent<UISprite>().color = Color.gray;
                m_buttonJob[i].GetComponent<Collider>().enabled = false;
            }
        }

        /// <summary>
        /// Maps a rank code to a button index; any code not listed maps to 0.
        /// </summary>
        private int SetCurState(int job)
        {
            int level = 0;
            switch (job)
            {
                case (int)RS_GUILD_LEVEL.PREP_MEMBER:
                    level = 3;
                    break;
                case (int)RS_GUILD_LEVEL.MEMBER:
                    level = 2;
                    break;
                case (int)RS_GUILD_LEVEL.ELITE:
                    level = 1;
                    break;
                case (int)RS_GUILD_LEVEL.LEADER:
                    level = -1;
                    break;
            }
            return level;
        }
    }
}
