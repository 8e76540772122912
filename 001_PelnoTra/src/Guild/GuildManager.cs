/*
 * Holds the client's cached guild state and turns server guild messages into cached data,
 * Game.Sig.guild signals and updates to open panels. Initialize registers the message handlers,
 * fills the permission table and subscribes to attribute changes, and Uninitialize undoes the
 * registration and the subscription. Replies for guild details, member pages and the guild shop
 * are stored whole. Later partial messages (notice, donation, name, quota, contribution) patch
 * those cached objects in place and re-emit only when the matching cache exists. The Request
 * methods send client messages whose replies return through these handlers, and the local player's
 * guild ID dropping to 0 clears the cache through OnReset.
 */
using Common;
using GameLogic;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Guild
{
    public class GuildManager : Singleton<GuildManager>
    {
        /// <summary>
        /// The first index is a permission type and the second a guild job level; true means that
        /// level holds that permission. Only columns 2, 3 and 9 receive any true entries.
        /// </summary>
        private bool[,] m_powerTable = new bool[6, 10];

        /// <summary>
        /// Cached server replies. They are null until the first reply arrives and again after
        /// OnReset.
        /// </summary>
        GS2U_OpenGuildForm m_detailInfo;
        GS2U_RequestLookMemberList m_memberList;
        GS2U_LookInfoItemListAtNpcStore m_shopList;

        ulong m_copyActiveTime = 0;  //等待开始的时间
        ulong m_copyOpenTime = 0;    //等待关闭的时间
        bool m_copyIsOpen = false;   //激活后是否开启

        /// <summary>
        /// Set from GS2U_SendGuildCopyOpenTime and cleared by OnReset.
        /// </summary>
        public ulong ActiveGuildCopyTime;
        /// <summary>
        /// Set from GS2U_IsGuildCopyOpen together with m_copyIsOpen.
        /// </summary>
        public ulong CloseGuildCopyTime;
        /// <summary>
        /// Filled from GS2U_ReturnDonateTimes according to the money type, and zeroed by OnReset.
        /// </summary>
        public ushort DonateMoneyCount;
        public ushort DonateDiamondCount;

        #region 构造
        public GuildManager()
        {
          
        }
        #endregion

      
        #region override
        NetMessageReg m_msgReg;
        public override void Initialize()
        {
            m_msgReg = new NetMessageReg(
                NetMessageReg.Bind<GS2U_OpenGuildForm>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestLookMemberList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ChangeNotice>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Recruit>(OnNetMessage),
                NetMessageReg.Bind<GS2U_DonateSuccess>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LookInfoItemListAtNpcStore>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BuyItemQuotaNumber>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ReturnDonateTimes>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Error>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GivePower>(OnNetMessage),
                NetMessageReg.Bind<GS2U_SendGuildCopyOpenTime>(OnNetMessage),
                NetMessageReg.Bind<ActiveGuildCopy>(OnNetMessage),
                NetMessageReg.Bind<GS2U_IsGuildCopyOpen>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ChangeGuildName>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestJoinGuildList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildBuff>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildBuffRole>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildSkill>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RefreshGuildProp>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildTask>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ImpeachInfo>(OnNetMessage));

            // [power, guild level]
            m_powerTable[1, 2] = true;
            // Together with the line above, level 2 gets powers 1 and 2, level 3 gets powers 0 to
            // 3, and level 9 gets all six. These columns match the titles in GetGuildLvName.
            m_powerTable[2, 2] = true;

            m_powerTable[0, 3] = true;
            m_powerTable[1, 3] = true;
            m_powerTable[2, 3] = true;
            m_powerTable[3, 3] = true;

            m_powerTable[0, 9] = true;
            m_powerTable[1, 9] = true;
            m_powerTable[2, 9] = true;
            m_powerTable[3, 9] = true;
            m_powerTable[4, 9] = true;
            m_powerTable[5, 9] = true;


            // Lets the manager notice when the local player's guild ID changes. The subscription
            // is removed in Uninitialize.
            Game.Sig.property.slot_AttributeChange_UInt64 += new Game.SigDef.AttributeChange_UInt64(this.AttributeChange);

        }

        public override void Uninitialize()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            // Removing with a new delegate works because C# delegates compare by target and
            // method, so this detaches the handler added in Initialize.
            Game.Sig.property.slot_AttributeChange_UInt64 -= new Game.SigDef.AttributeChange_UInt64(this.AttributeChange);

        }

        void AttributeChange(Character owner, RolebaseAttribute type, ulong value)
        {
            // Only the local player's GuildID dropping to 0 clears the cache. Changes on other
            // characters, or to other guild IDs, are ignored.
            if (owner.code == LPersistentData.playerCode && type == RolebaseAttribute.GuildID && value == 0)
            {
                OnReset();
            }
        }


        protected override void OnReset()
        {
            // Drops all cached replies and counters, so the detail, member and shop properties
            // return null until new replies arrive.
            m_detailInfo = null;
            m_memberList = null;
            m_shopList = null;
            CloseGuildCopyTime = 0;
            ActiveGuildCopyTime = 0;
            m_copyIsOpen = false;
            DonateMoneyCount = 0;
            DonateDiamondCount = 0;
        }
        #endregion

        public bool IsHasPurview(JobType job, PowerType pt)
        {
            // Indexed as [power, job]. A power above 5 or a job above 9 throws
            // IndexOutOfRangeException here, because nothing catches it in this method.
            return m_powerTable[(int)pt, (int)job];
        }
        public bool IsInvitePower()
        {
            // Checks the power-2 column for the player's own guild level. Levels 2, 3 and 9 give
            // true and level 1 gives false. A level of 10 or more throws, the exception is caught,
            // and the result is false.
            int level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.GuildLevel);
            try
            {
                return m_powerTable[2, level];
            }
            catch(Exception)
            {

            }
            return false;
        }

        #region Property
        public ulong guildID
        {
            get
            {
                Scene scene = WorldState.activeScene;
                LocalPlayer localPlayer = scene == null ? null : scene.GetLocalPlayer();
                // Returns 0 when there is no active scene or no local player, the same value that
                // means no guild.
                return (localPlayer == null) ? 0 : (localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID));
            }
        }

        public GS2U_OpenGuildForm GuildDetailInfo { get { return m_detailInfo; } }
        public GS2U_RequestLookMemberList GuildMemberInfo { get { return m_memberList; } }
        public GS2U_LookInfoItemListAtNpcStore GuildShopList { get { return m_shopList; } }
        public bool CopyIsOpen { get { return m_copyIsOpen; } }
        #endregion

        public bool IsInSameGuild(ulong code1, ulong code2)
        {
            Scene scene = WorldState.activeScene;
            if (scene == null)
                return false;
            
            // Both characters must exist in the active scene; otherwise the result is false even
            // if they share a guild.
            Character p1 = scene.Find<Character>(code1);
            Character p2 = scene.Find<Character>(code2);
            if(p1 == null || p2 == null)
                return false;
            
            ulong guildid1 = p1.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID);
            ulong guildid2 = p2.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID);
            // A guild ID of 0 means no guild, so two guildless characters are not treated as being
            // in the same guild.
            if (guildid1 != 0 && guildid1 == guildid2)
                return true;
            
            return false;
        }

        #region request
        public void RequestOpenGuild()
        {
            U2GS_OpenGuildForm iMsg = new U2GS_OpenGuildForm();
            Networker.Instance.SendMessage(iMsg);
        }

        public void RequestMemberInfo(byte pageNumber)
        {
            U2GS_RequestLookMemberList iMsg = new U2GS_RequestLookMemberList();
            // The page number is a byte. OnNetMessage(GS2U_Error) calls this again with the cached
            // page to refresh it.
            iMsg.m_requestPageNumber = pageNumber;
            Networker.Instance.SendMessage(iMsg);
        }

        public void RequestQuit()
        {
            U2GS_ExitGuild iMsg = new U2GS_ExitGuild();
            Networker.Instance.SendMessage(iMsg);
        }

        public void RequestDeleteGuild()
        {
            U2GS_DeleteGuild iMsg = new U2GS_DeleteGuild();
            Networker.Instance.SendMessage(iMsg);
        }

        public void RequestKick(ulong id)
        {
            U2GS_KickGuild iMsg = new U2GS_KickGuild();
            iMsg.m_targetRoleID = id;
            Networker.Instance.SendMessage(iMsg);
        }

        public void RequestModifyNotice(string content)
        {
            U2GS_ChangeNotice iMsg = new U2GS_ChangeNotice();
            iMsg.m_guildNotice = content;
            Networker.Instance.SendMessage(iMsg);
        }

        public void RequestRecruit(ulong id, byte power)
        {
            U2GS_GivePower iMsg = new U2GS_GivePower();
            iMsg.m_targetRoleID = id;
            // The power byte travels in the m_guileLevel field. The GS2U_GivePower reply patches
            // the matching cached member.
            iMsg.m_guileLevel = power;
            Networker.Instance.SendMessage(iMsg);
        }

        public void AgreeRecruit(ulong guildID, ulong code, bool isAgree)
        {
            U2GS_AgreeRecruit iMsg = new U2GS_AgreeRecruit();
            iMsg.m_guildID = guildID;
            iMsg.m_roleID = code;
            // The bool is sent as 1 for agree and 0 for reject.
            iMsg.m_agree = (byte)(isAgree ? 1 : 0);
            Networker.Instance.SendMessage(iMsg);
        }
        #endregion
        
        public static string GetGuildLvName(int guildLv)
        {
            // Levels 2, 3 and 9 get their own titles. Every other value, including 0 and
            // out-of-range levels, is shown as a common member.
            switch (guildLv)
            {
                case 2:
                    return TextManager.GetText_S(TextDef.Common_Deputy);
                case 3:
                    return TextManager.GetText_S(TextDef.Common_VicePresident);
                case 9:
                    return TextManager.GetText_S(TextDef.Guild_Leader);
                default:
                    return TextManager.GetText_S(TextDef.Common_Member);
            }
        }

        public void RequestCallPhantasm()
        {
            U2GS_SummonHX pak = new U2GS_SummonHX();
            Networker.Instance.SendMessage(pak);
        }

        #region 网络消息处理

        void OnNetMessage(GS2U_OpenGuildForm iMsg)
        {
            if (iMsg == null)
                return;

            m_detailInfo = iMsg;
            // The notice is localized in place on the cached message, so GuildDetailInfo returns
            // localized text.
            m_detailInfo.m_notice = Database.ServerStrings.Localize(iMsg.m_notice);
            Game.Sig.guild.emit_OnGuildDetailInfo(m_detailInfo);
        }

        void OnNetMessage(GS2U_RequestLookMemberList iMsg)
        {
            if (iMsg == null)
                return;

            m_memberList = iMsg;
            Game.Sig.guild.emit_OnGuildMemberInfo(m_memberList);
        }

        void OnNetMessage(GS2U_ChangeNotice iMsg)
        {
            if (iMsg == null)
                return;

            if (m_detailInfo != null)
                m_detailInfo.m_notice = Database.ServerStrings.Localize(iMsg.m_guildNotice);
            Game.Sig.guild.emit_OnModifyNotice(iMsg.m_guildNotice);
        }

        void OnNetMessage(GS2U_DonateSuccess iMsg)
        {
            // The message is ignored unless the cached details belong to the donation's guild, so
            // one guild's level and experience never overwrite another's cache.
            if (m_detailInfo != null && m_detailInfo.m_guildID == iMsg.m_guildID)
            {
                m_detailInfo.m_guildLevel = iMsg.m_guildLevel;
                m_detailInfo.m_nowExp = iMsg.m_nowExp;
                // Contribution is updated only when the donor is the local role.
                if(iMsg.m_roleID == LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                    m_detailInfo.m_selfContribute = iMsg.m_contribute;

                Game.Sig.guild.emit_UpdateAttribute();
            }
        }

        void OnNetMessage(GS2U_Error msg)
        {
            ErrorCode code = (ErrorCode)msg.m_errorCode;
            switch (code)
            {
                // 直接转移职位者不是团长
                case ErrorCode.NOT_GUILD_CAPTAN:
                    {
                        // Re-requests the cached member page so it shows current data. This is
                        // skipped when no page is cached.
                        if (m_memberList != null)
                            RequestMemberInfo((byte)m_memberList.m_nowPage);
                    }
                    break;
                default:
                    break;
            }
        }

        void OnNetMessage(GS2U_GivePower msg)
        {
            if (m_memberList == null || m_memberList.m_memberList == null)
                return;

            // Patches only the first member with the target role ID, then emits the whole updated
            // list once.
            for (int i = 0; i < m_memberList.m_memberList.Count; ++i)
            {
                GuildMemberInfo elem = m_memberList.m_memberList[i];
                if (elem.m_roleID == msg.m_targetRoleID)
                {
                    // 注意：服务器推送的是目标玩家的公会等级，不是转让后给出去的权限
                    elem.m_roleGuildLevel = msg.m_guileLevel;

                    Game.Sig.guild.emit_OnGuildMemberInfo(m_memberList);

                    break;
                }
            }

        }

        void OnNetMessage(GS2U_Recruit msg)
        {
            ButtonInformation agree = new ButtonInformation();
            agree.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            // Each button closure captures msg, so both replies carry the message's guild ID and
            // player role ID, differing only in the agree flag.
            agree.buttonDelegate = delegate(GameObject _go)
            {
                AgreeRecruit(msg.m_guildInfo.m_guildID, msg.m_player.m_roleID, true);
            };

            ButtonInformation reject = new ButtonInformation();
            reject.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            reject.buttonDelegate = delegate(GameObject _go)
            {
                AgreeRecruit(msg.m_guildInfo.m_guildID, msg.m_player.m_roleID, false);
            };

            // The localized format takes the player's role name, and the guild name is appended
            // after the formatted text.
            string content = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.MissionCarbonTitle_Content_SelfGuild), msg.m_player.m_roleName) + msg.m_guildInfo.m_guildName;
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.CommonMsg, content, agree, reject);
        }

        void OnNetMessage(GS2U_LookInfoItemListAtNpcStore msg)
        {
            if (msg == null || msg.m_item_list == null)
            {
                return;
            }
            else
            {
                // One message type serves both the NPC store and the guild store and is routed by
                // m_storeType. Any other store type is ignored.
                switch (msg.m_storeType)
                {
                    case (byte)MALL_STORE_TYPE.NPCSTORE:
                        {
							NewMission.NewNpcDialoguePanel scene = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                            if(scene!=null)
                            {
                                // Closes the NPC dialogue panel, if open, before the shop is
                                // shown.
                                scene.OnClosePanel(null);
                            }
                            List<LookInfoItem> lItem = msg.m_item_list;
                            // The item list is used only when NPCShop holds a nonzero NPC code and
                            // ID; otherwise it is dropped.
                            if (NPCShop.Instance.m_npcCode != 0 && NPCShop.Instance.m_npcId != 0 && lItem != null)
                            {
                                lItem.Sort(delegate (LookInfoItem x, LookInfoItem y)
                                {
                                    // Sorts items in ascending m_sortid order before they reach
                                    // the shop panel.
                                    return (int)(x.m_sortid - y.m_sortid);
                                });

                                NPCShopPanel shopScene = Singleton<SinglePanelMgr>.Instance.NPCShopPanel;
                                shopScene.SetParameters(NPCShop.Instance.m_npcId, NPCShop.Instance.m_npcCode, lItem);
                            }
                        }
                        break;
                    case (byte)MALL_STORE_TYPE.GUILDSTORE:
                        // Only the guild store list is cached; BuyItemQuotaNumber patches it
                        // later.
                        m_shopList = msg;
                        Game.Sig.guild.emit_OnShopList();
                        break;
                    default:
                        break;
                }
            }
        }

        void OnNetMessage(GS2U_BuyItemQuotaNumber msg)
        {
            if (m_shopList == null)
                return;
            // Quota updates apply only to the cached guild shop. The first item with a matching ID
            // is updated, and its index goes with the signal so the UI can refresh a single row.
            for (int i = 0; i < m_shopList.m_item_list.Count; ++i)
            {
                LookInfoItem elem = m_shopList.m_item_list[i];
                if (msg.m_itemid == elem.m_itemid)
                {
                    elem.m_quotaNumber = msg.m_quotaNumber;
                    Game.Sig.guild.emit_OnShopListOne((int)i, elem);
                    break;
                }
            }
        }

        void OnNetMessage(GS2U_ReturnDonateTimes msg)
        {
            // The coin type sets the money count, and any other money type is treated as diamonds.
            if (msg.m_moneyType == (byte)MoneyType.MONEY_COIN)
                DonateMoneyCount = msg.m_times;
            else
                DonateDiamondCount = msg.m_times;

            Game.Sig.guild.emit_OnDonateCount(msg);
        }

        void OnNetMessage(GS2U_SendGuildCopyOpenTime msg)
        {
            // Only stored here; no signal is emitted.
            ActiveGuildCopyTime = msg.m_time;
        }

        void OnNetMessage(ActiveGuildCopy msg)
        {

        }

        void OnNetMessage(GS2U_IsGuildCopyOpen msg)
        {
            CloseGuildCopyTime = msg.m_time;
            m_copyIsOpen = msg.m_flag;

            // After storing the new state, refreshes the daily entry and the copy panel if it is
            // open.
            Daily.DailyManager.Instance.ChangeDailyInfo(Daily.DailyType.Daily_guildMore);

            GuildCopyPanel pScene = Singleton<UIManager>.Instance.FindUISceneByType<GuildCopyPanel>();
            if (pScene != null)
            {
                pScene.UpdateUI();
            }
        }

        void OnNetMessage(GS2U_ChangeGuildName msg)
        {
            if (m_detailInfo != null)
            {
                // The rename is applied only when details are cached; otherwise the message is
                // dropped.
                m_detailInfo.m_guildName = msg.m_newGuildName;
                Game.Sig.guild.emit_OnGuildDetailInfo(m_detailInfo);
            }
        }

        void OnNetMessage(GS2U_RefreshGuildProp msg)
        {
            // Ignores updates for any guild other than the local player's current GuildID.
            if (msg.m_guildID != LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID))
                return;

            if (m_detailInfo != null)
            {
                m_detailInfo.m_resource = msg.m_resource;
                Game.Sig.guild.emit_OnGuildDetailInfo(m_detailInfo);
            }
            if (m_memberList != null && m_memberList.m_memberList != null)
            {               
                ulong selfRoleID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                for (int i = 0; i < m_memberList.m_memberList.Count; ++i)
                {
                    GuildMemberInfo elem = m_memberList.m_memberList[i];
                    if (elem.m_roleID == selfRoleID)
                    {
                        // Patches the local role's contribution in the cached member page, then
                        // emits once.
                        elem.m_contribute = msg.m_selfContribute;
                        Game.Sig.guild.emit_OnGuildMemberInfo(m_memberList);

                        break;
                    }
                }
            }
        }

        void OnNetMessage(GS2U_RequestJoinGuildList msg)
        {

        }

        void OnNetMessage(GS2U_GuildSkill msg)
        {

        }

        void OnNetMessage(GS2U_GuildBuff msg)
        {

        }

        void OnNetMessage(GS2U_GuildBuffRole msg)
        {

        }

        void OnNetMessage(GS2U_GuildTask iMsg)
        {

        }

        void OnNetMessage(GS2U_ImpeachInfo msg)
        {
            // Forwards the impeach info only when the GuildImpeack panel is open; otherwise the
            // message is dropped.
            GuildImpeack pScene = Singleton<UIManager>.Instance.FindUISceneByType<GuildImpeack>();
            if (pScene != null)
            {
                pScene.UpdateImpeack(msg);
            }
        }
        #endregion
    };
};
