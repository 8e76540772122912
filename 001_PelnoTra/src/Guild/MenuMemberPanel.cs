/*
 * Shows a popup of actions for one guild member: details, chat, friend request, team invite,
 * appoint and expel. Open creates or reactivates the single instance and passes the member to
 * SetInfo. SetInfo stores the member and enables the rank-dependent buttons from the local
 * player's guild level. Each action handler reads the stored member, sends its request or opens
 * the next panel, and closes the popup. A click outside the background sprite also closes it.
 */
namespace Guild
{
    using Common;
    using Network.Messages;
    using System;
    using UnityEngine;

    public class MenuMemberPanel : UIScene
    {
        private UILabel m_nameLabel;
        /// <summary>
        /// Member read by every action handler. Open always sets it through SetInfo before
        /// returning.
        /// </summary>
        private GuildMemberInfo m_memberInfo;
        private UISprite m_back;

        public static MenuMemberPanel Open(GuildMemberInfo info)
        {
            MenuMemberPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<MenuMemberPanel>();
            if (panel == null)
            {
                panel = Singleton<UIManager>.Instance.OpenScene<MenuMemberPanel>(@"UI/Panel/Guild/MenuMember", true, true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            panel.SetInfo(info);
            return panel;
        }

        private void Awake()
        {
            // A click on the panel's root goes to OnClose, which tests the touch position. The
            // buttons assign with =, so each button has exactly one handler.
            UIEventListener.Get(base.gameObject).onClick += new UIEventListener.VoidDelegate(this.OnClose);
            UIEventListener.Get(base.transform.Find("Anchor/Offset/ButtonDetail").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnDetail);
            UIEventListener.Get(base.transform.Find("Anchor/Offset/ButtonChat").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnChat);
            UIEventListener.Get(base.transform.Find("Anchor/Offset/ButtonAddFriend").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnAddFriend);
            UIEventListener.Get(base.transform.Find("Anchor/Offset/ButtonTeam").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnTeam);
            UIEventListener.Get(base.transform.Find("Anchor/Offset/ButtonTrade").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnTrade);
            UIEventListener.Get(base.transform.Find("Anchor/Offset/ButtonAppoint").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnAppoint);
            UIEventListener.Get(base.transform.Find("Anchor/Offset/ButtonExpel").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnExpel);
            this.m_nameLabel = base.transform.Find("Anchor/Offset/BackGround/Tittle").GetComponent<UILabel>();
            this.m_back = base.transform.Find("Anchor/Offset/BackGround").GetComponent<UISprite>();
        }

        /// <summary>
        /// Sends a friend request only when the member has a name. The popup closes either way.
        /// </summary>
        private void OnAddFriend(GameObject go)
        {
            if (!string.IsNullOrEmpty(this.m_memberInfo.m_roleName))
            {
                Singleton<FriendsManager>.Instance.Send_AddFriend(this.m_memberInfo.m_roleName);
            }
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }

        /// <summary>
        /// Closes this popup, then opens the appoint panel for the same member.
        /// </summary>
        private void OnAppoint(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
            MenuGivePowerPanel.Open(this.m_memberInfo);
        }

        /// <summary>
        /// Opens a large chat window when the member has a name. It then closes the guild panel, if
        /// open, and this popup.
        /// </summary>
        private void OnChat(GameObject go)
        {
            if (!string.IsNullOrEmpty(this.m_memberInfo.m_roleName))
            {
                ChatPanel.ChatWith(this.m_memberInfo.m_roleID, this.m_memberInfo.m_roleCode, this.m_memberInfo.m_roleName, ChatPanel.TWindowType.Large);
            }
            GuildPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<GuildPanel>();
            if (panel != null)
            {
                Singleton<UIManager>.Instance.CloseScene(panel, true);
            }
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }

        /// <summary>
        /// Closes only when the touch lies outside the background sprite. The touch offset from the
        /// sprite's screen position is scaled to UI units and doubled, then compared with the
        /// sprite's size. Example: width 400 and an offset x of 250 gives 500 &gt; 400, so the
        /// popup closes. An offset of 150 gives 300, so it stays open.
        /// </summary>
        private void OnClose(GameObject go)
        {
            Vector3 touchOffset = UICamera.currentTouch.pos;
            touchOffset -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(this.m_back.transform.position);
            touchOffset *= UIRoot.GetPixelSizeAdjustment(base.gameObject);
            if (((Math.Abs(touchOffset.x) * 2f) > this.m_back.width) || ((Math.Abs(touchOffset.y) * 2f) > this.m_back.height))
            {
                Singleton<UIManager>.Instance.CloseScene(this, true);
            }
        }

        /// <summary>
        /// Opens the member's info by role ID and name, then closes.
        /// </summary>
        private void OnDetail(GameObject go)
        {
            Singleton<LookInfoRPAttribute>.Instance.LookRPInfoByCode(this.m_memberInfo.m_roleID, this.m_memberInfo.m_roleName);
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }

        /// <summary>
        /// Sends a kick request for the member and closes without waiting for a reply.
        /// </summary>
        private void OnExpel(GameObject go)
        {
            Singleton<GuildManager>.Instance.RequestKick(this.m_memberInfo.m_roleID);
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }

        private void OnTeam(GameObject go)
        {
            // Sends a team invite to the member, then closes.
            Singleton<TeamManager>.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_Invite, this.m_memberInfo.m_roleID);
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }

        /// <summary>
        /// Empty. SetInfo greys out the trade button and disables its collider whenever guild
        /// details are loaded.
        /// </summary>
        private void OnTrade(GameObject go)
        {
        }

        /// <summary>
        /// Buttons are configured only when guild details are loaded. Otherwise they keep whatever
        /// state they had before.
        /// </summary>
        public void SetInfo(GuildMemberInfo info)
        {
            this.m_memberInfo = info;
            this.m_nameLabel.text = this.m_memberInfo.m_roleName;
            GS2U_OpenGuildForm guildDetailInfo = Singleton<GuildManager>.Instance.GuildDetailInfo;
            if (guildDetailInfo != null)
            {
                UISprite detailSprite = base.transform.Find("Anchor/Offset/ButtonDetail").GetComponent<UISprite>();
                Collider detailCollider = base.transform.Find("Anchor/Offset/ButtonDetail").GetComponent<Collider>();
                // Details are available only for members with a positive role code.
                detailSprite.color = (info.m_roleCode > 0L) ? Color.white : Color.gray;
                detailCollider.enabled = info.m_roleCode > 0L;
                base.transform.Find("Anchor/Offset/ButtonTrade").GetComponent<UISprite>().color = Color.gray;
                base.transform.Find("Anchor/Offset/ButtonTrade").GetComponent<Collider>().enabled = false;
                UISprite appointSprite = base.transform.Find("Anchor/Offset/ButtonAppoint").GetComponent<UISprite>();
                Collider appointCollider = base.transform.Find("Anchor/Offset/ButtonAppoint").GetComponent<Collider>();
                bool canAppoint = Singleton<GuildManager>.Instance.IsHasPurview((JobType)guildDetailInfo.m_selfGuildLevel, PowerType.PowerTypeAppoint);
                // Appointing also needs a strictly higher own guild level than the target's.
                // Example: own level 3 against a target at 3 disables the button; against 2, only
                // the purview check decides.
                if (guildDetailInfo.m_selfGuildLevel <= info.m_roleGuildLevel)
                {
                    canAppoint = false;
                }
                appointSprite.color = canAppoint ? Color.white : Color.gray;
                appointCollider.enabled = canAppoint;
                UISprite expelSprite = base.transform.Find("Anchor/Offset/ButtonExpel").GetComponent<UISprite>();
                Collider expelCollider = base.transform.Find("Anchor/Offset/ButtonExpel").GetComponent<Collider>();
                bool canExpel = Singleton<GuildManager>.Instance.IsHasPurview((JobType)guildDetailInfo.m_selfGuildLevel, PowerType.PowerTypeExpel);
                // Expelling follows the same strict level rule as appointing.
                if (guildDetailInfo.m_selfGuildLevel <= info.m_roleGuildLevel)
                {
                    canExpel = false;
                }
                expelSprite.color = canExpel ? Color.white : Color.gray;
                expelCollider.enabled = canExpel;
            }
        }
    }
}
