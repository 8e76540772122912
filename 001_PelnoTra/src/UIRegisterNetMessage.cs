/*
 * Routes server-to-client network messages to the client's panel logic objects.
 * RegisterNetMessageHandler builds one NetMessageReg that binds each message type to the
 * OnNetMessage overload taking that type. DisposeMessage releases it. Most handlers forward the
 * message or one of its fields to a logic object read from PanelLogicManager. Some first turn mail
 * text into display strings, drop zero ids or failed results, or choose a target by a type flag or
 * by the role id. The darkness-entry handler fills a selection panel whose buttons call back to
 * send an enter request with the chosen line.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// 注册网络消息
/// </summary>
public class UIRegisterNetMessage
{
    /// <summary>
    /// Null until RegisterNetMessageHandler runs, and set back to null by DisposeMessage.
    /// </summary>
    private Network.NetMessageReg m_msgReg = null;
    /// <summary>
    /// These field initializers read the logic objects from PanelLogicManager once, when this
    /// object is constructed. The handlers then use these fields rather than looking the objects up
    /// again.
    /// </summary>
    private MailPanelLogic mailPanelLogic = Singleton<PanelLogicManager>.Instance.mailPanelLogic;
    private LuckyCoinLogic luckyCoinLogic = Singleton<PanelLogicManager>.Instance.luckyCoinLogic;
    private PersonalityPanelLogic personalityPanelLogic = Singleton<PanelLogicManager>.Instance.personalityPanelLogic;
    private KingWarWorldPanelLogic kingWarWorldPanelLogic = Singleton<PanelLogicManager>.Instance.kingWarWorldPanelLogic;
    private PartnerPanelLogic partnerLogic = Singleton<PanelLogicManager>.Instance.partnerLogic;
    private GuildPVPLogic guildPVPLogic = Singleton<PanelLogicManager>.Instance.guildPVPLogic;
    private FixedEquipExchangeLogic fixedEquipExchangeLogic = Singleton<PanelLogicManager>.Instance.fixedEquipExchangeLogic;
    private PetRoundBattleResultLogic petRoundBattleResult = Singleton<PanelLogicManager>.Instance.petRoundBettleResult;
    private DarkLandLogic darkLandLogic = Singleton<PanelLogicManager>.Instance.darkLandLogic;
    private WingPanelLogic wingLogic = Singleton<PanelLogicManager>.Instance.wingPanelLogic;

    public UIRegisterNetMessage(){
    }

	public void RegisterNetMessageHandler() 
	{
        // Each Bind names its message type explicitly, and the OnNetMessage method group resolves
        // to the overload whose parameter is that type. A new message therefore needs both a Bind
        // entry here and a matching overload below.
        m_msgReg = new Network.NetMessageReg(
            Network.NetMessageReg.Bind<Network.Messages.GS2U_ACCityMonsterSurplusTime>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_MailInfo>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_Mail>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_DelMailItem>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_DelMailCoin>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_LockMail>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_UnlockMail>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_SendMailAck>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_DeleteMail>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_InitGainLuckyCoinInfo>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_GainLuckyCoin>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_LuckyDrawResult>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_SendPlayerPersonalityInfo>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_UpLoadingPhotoResult>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_AddTagResult>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_GainImpression>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_GainPraise>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_PlayerExtenInfo>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.DelTag>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_Report_Max>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.UpLoadingPhoto>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_Forbidden_Load_Photo>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.DelImpression>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_RequestCompanion>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_RecvInviteFriend>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_InviteFriendToMe>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_ToTargetFriendAck>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_WaitReviveTime>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_GuildBattlePoint>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_GuildBattleRank>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_GuildBattleList>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_BattleStartBySecond>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_RequestExchangeResourceForeverLimitIDAck>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_PVEBattleResult>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_DarknessInfo>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_DarknessState>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_EnterDarkness>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_DarknessKillOrBeKill>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_DarknessQuenenState>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_SelfDarkness>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_DarknessCamp>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_SelectCamp>(OnNetMessage),
            Network.NetMessageReg.Bind<Network.Messages.GS2U_DarknessRank>(OnNetMessage),
			Network.NetMessageReg.Bind<Network.Messages.GS2U_WingRise>(OnNetMessage)
        );
	}

    private void OnNetMessage(Network.Messages.GS2U_ACCityMonsterSurplusTime msg)
    {
        // The server's remaining time is passed on unchanged as seconds.
        Singleton<PanelLogicManager>.Instance.guardSkyCityLogic.SetRemainSeconds(msg.m_surplusTime);
    }

    private void OnNetMessage(Network.Messages.GS2U_MailInfo msg)
    {
        // For a null or empty list nothing is forwarded, so the mail panel keeps whatever it had
        // before.
        if (null != msg.m_mailInfoList && msg.m_mailInfoList.Count > 0)
        {
            for (int i = 0; i < msg.m_mailInfoList.Count; i++)
            {
                Network.Messages.MailInfo mailInfo = msg.m_mailInfoList[i];
                // Each title is parsed as a notice and then localized, and the result is written
                // back into the message objects. The list handed to GetMaiInfo therefore already
                // holds display text.
                mailInfo.m_mailTitle = Database.ServerStrings.Localize( Database.ServerStrings.ParseNotice(mailInfo.m_mailTitle));
            }
            mailPanelLogic.GetMaiInfo(msg.m_mailInfoList);
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_Mail msg)
    {
        if (null != msg.m_detail)
        {
            // Title and content both go through the same parse-then-localize step before the
            // detail reaches the panel.
            msg.m_detail.m_mailTitle = Database.ServerStrings.Localize(Database.ServerStrings.ParseNotice(msg.m_detail.m_mailTitle));
            msg.m_detail.m_mailContent = Database.ServerStrings.Localize(Database.ServerStrings.ParseNotice(msg.m_detail.m_mailContent));
            mailPanelLogic.GetMaiContent(msg.m_detail);
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_DelMailItem msg)
    {
        // A mail id of 0 is treated as no mail, and the message is ignored.
        if (0 != msg.m_mailID)
        {
            mailPanelLogic.GetMailItem(msg.m_mailID, msg.m_itemUID);
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_DelMailCoin msg)
    {
        if (0 != msg.m_mailID)
        {
            mailPanelLogic.GetMailIcon(msg.m_mailID);
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_LockMail msg)
    {
        // Only a successful result changes the panel's lock state. A failed lock leaves it as it
        // was.
        if (msg.m_ret.m_result)
        {
            mailPanelLogic.ChangeMailLock(msg.m_ret.m_mailID, true);
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_UnlockMail msg)
    {
        if (msg.m_ret.m_result)
        {
            mailPanelLogic.ChangeMailLock(msg.m_ret.m_mailID, false);
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_SendMailAck msg)
    {
        // Success and failure both go to the panel, together with the recipient name.
        mailPanelLogic.AckForSendMail(msg.m_isOK,msg.m_toRoleName);
    }

    private void OnNetMessage(Network.Messages.GS2U_DeleteMail msg)
    {
        if (msg.m_mailID != 0)
        {
            mailPanelLogic.DeleteMailAck(msg.m_mailID);
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_InitGainLuckyCoinInfo msg)
    {
        if (null != msg)
        {
            luckyCoinLogic.InitGainLucKyCoin(msg);
        }
        // This check runs even when msg was null, so it reflects the lucky coin logic's current
        // state. When it is true, the friends lottery entry is added to the welfare manager.
        if (luckyCoinLogic.IsShowLuckDraw)
        {
            Singleton<Welfare.WelfareManager>.Instance.AddFriendsLottery();
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_GainLuckyCoin msg)
    {
        if (null != msg)
        {
            luckyCoinLogic.GainLuckyCoin(msg);
        }
        // The FriedsLottery daily info is refreshed with 0 after every gain message, including a
        // null one.
        Singleton<Welfare.WelfareManager>.Instance.ChangeDailyInfo(Welfare.WelfareType.FriedsLottery, 0);
    }

    private void OnNetMessage(Network.Messages.GS2U_LuckyDrawResult msg)
    {
        if (null != msg)
        {
            luckyCoinLogic.LuckyDrawResult(msg);
        }
        Singleton<Welfare.WelfareManager>.Instance.ChangeDailyInfo(Welfare.WelfareType.FriedsLottery, 0);
    }

    private void OnNetMessage(Network.Messages.GS2U_SendPlayerPersonalityInfo msg)
    {
        if (null != msg)
        {
            // Type 1 is handled by the king war world logic, and the king attribute panel is
            // reinitialized only if it is currently available. Every other type goes to the
            // personality panel logic.
            if(msg.m_type == 1)
            {
                kingWarWorldPanelLogic.PersonalityInit(msg);
                var kingAttributePanel = Singleton<SinglePanelMgr>.Instance.TryGetKingAttributePanel;
                if(kingAttributePanel != null)
                    kingAttributePanel.InitPanel();
            }
            else
                personalityPanelLogic.PersonalityInit(msg);
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_UpLoadingPhotoResult msg)
    {
        if (null != msg)
        {
           personalityPanelLogic.UpLoadingPhotoResult(msg.m_result);
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_AddTagResult msg)
    {
        if (null != msg)
        {
            personalityPanelLogic.AddTagResult(msg.m_result);
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_GainImpression msg)
    {
        if (null != msg)
        {
            personalityPanelLogic.AddImpressionToMe(msg);
        }
    }

    private void OnNetMessage(Network.Messages.DelTag msg)
    {
        personalityPanelLogic.DeleteTag(msg.m_index);
    }

    private void OnNetMessage(Network.Messages.GS2U_GainPraise msg)
    {
        if(null != msg)
        {
            personalityPanelLogic.ChangePraiseNum();
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_PlayerExtenInfo msg)
    {
        if(null != msg)
        {
            personalityPanelLogic.BaseInfoChange(msg.m_type);
        }
    }

    private void OnNetMessage(Network.Messages.DelImpression msg)
    {
        personalityPanelLogic.DeleteImpression(msg.m_uid);
    }

    private void OnNetMessage(Network.Messages.GS2U_Report_Max msg)
    {
    }

    private void OnNetMessage(Network.Messages.UpLoadingPhoto msg)
    {
        // Role properties are needed below to compare role ids, so nothing is done until they
        // exist.
        if (null == PelnoTra.LPersistentData.props)
            return;
        if (null != msg)
        {
            // A type 1 photo goes only to the king attribute panel and is dropped if that panel is
            // not available.
            if (msg.m_type == 1)
            {
                var kingAttributePanel = Singleton<SinglePanelMgr>.Instance.TryGetKingAttributePanel;
                if (kingAttributePanel != null)
                    kingAttributePanel.LoadPicData(msg);
            }
            else
            {
                // A photo whose role id matches the local role's RoleID goes to the personality
                // panel. Any other role's photo goes to LookInfoRPAttribute.
                if (msg.m_roleID == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                    personalityPanelLogic.InitLoadingPhoto(msg);
                else
                    Singleton<LookInfoRPAttribute>.Instance.InitLoadingPhoto(msg);
            }
        }
    }

    private void OnNetMessage(Network.Messages.GS2U_Forbidden_Load_Photo msg)
    {
        personalityPanelLogic.SetWaitingTime(msg.m_forbiddenTime);
    }
    //好友邀请
    private void OnNetMessage(Network.Messages.GS2U_RequestCompanion msg)
    {
        partnerLogic.OnRecv_TeamMemberInfo(msg);
    }
    
    private void OnNetMessage(Network.Messages.GS2U_RecvInviteFriend msg)
    {
        partnerLogic.OnRecv_MakePartnerRequest(msg);
    }

    private void OnNetMessage(Network.Messages.GS2U_InviteFriendToMe msg)
    {
        // This call goes through the PartnerPanelLogic type itself, not through the partnerLogic
        // field used by the two handlers above.
        PartnerPanelLogic.OnRecv_PartnerAskForHelp(msg);
    }
    private void OnNetMessage(Network.Messages.GS2U_ToTargetFriendAck msg)
    {
        // The player is moved by flying to the friend's map and coordinates, and then the partner
        // panel is closed.
        PelnoTra.Scene.Transfer2PosByFly(msg.m_mapID, msg.m_x, msg.m_y);
        SinglePanelMgr.ClosePanel<PartnerPanel>();
    }

    private void OnNetMessage(Network.Messages.GS2U_WaitReviveTime msg)
    {
        guildPVPLogic.OnRecei_WaitReviveTime(msg);
    }

    private void OnNetMessage(Network.Messages.GS2U_GuildBattlePoint msg)
    {
        guildPVPLogic.OnRecei_GuildBattlePoint(msg);
    }

    private void OnNetMessage(Network.Messages.GS2U_GuildBattleRank msg)
    {
        guildPVPLogic.OnRecei_GuildBattleRank(msg);
    }

    private void OnNetMessage(Network.Messages.GS2U_GuildBattleList msg)
    {
        guildPVPLogic.OnRecei_GuildBattleList(msg);
    }

    private void OnNetMessage(Network.Messages.GS2U_BattleStartBySecond msg)
    {
        // The countdown always starts at 5, whatever the message contains.
        Singleton<PanelLogicManager>.Instance.countDownPanelLogic.SetCountDown(true, DuelCountDownState.Start, 5);
    }

    private void OnNetMessage(Network.Messages.GS2U_RequestExchangeResourceForeverLimitIDAck msg)
    {
        fixedEquipExchangeLogic.OnRecv_ExchangeUsedTimesList(msg.m_iDList);
    }

    private void OnNetMessage(Network.Messages.GS2U_PVEBattleResult msg)
    {
        petRoundBattleResult.OnRecv_PVEReslut(msg);
    }

    private void OnNetMessage(Network.Messages.GS2U_DarknessState msg)
    {
    }

    private void OnNetMessage(Network.Messages.GS2U_EnterDarkness msg)
    {
         var panel = Singleton<SinglePanelMgr>.Instance.GetSelectBtnPanel();
         // If the selection panel is not available, or the entrance list is null or empty, no
         // choices are shown.
         if (panel != null && msg.m_entrances != null && msg.m_entrances .Count >0)
         {
             List<string> nameList = new List<string>();
             List<UIEventListener.VoidDelegate> funcList = new List<UIEventListener.VoidDelegate>();
             List<object> objectList = new List<object>();
             for (int i = 0; i < msg.m_entrances.Count; i++)
             {
                 // The three lists are built in parallel, so index i of each one describes the
                 // same button.
                 int line = msg.m_entrances[i];
                 nameList.Add(string.Format("选择线路" + line));
                 // The line number is stored as a boxed int for that button. EnterDarknessCallBack
                 // reads it back to find out which button was pressed.
                 objectList.Add(line);
                 // Every button shares this one callback, and only the data object tells them
                 // apart.
                 funcList.Add(EnterDarknessCallBack);
             }
             panel.SetSelectItemList(msg.m_entrances.Count, nameList, funcList, objectList);
         }

    }
    private void EnterDarknessCallBack(UnityEngine.GameObject go)
    {
        //req enterDarkness
        int line = (int)Common.UICustomDataHolder.Get(go).data;
        Network.Messages.U2GS_RequestEnterDarkness msg = new Network.Messages.U2GS_RequestEnterDarkness();
        msg.m_entrance = (byte)line;
        Network.Networker.Instance.SendMessage(msg);
    }
    private void OnNetMessage(Network.Messages.GS2U_DarknessInfo msg)
    {
    }

    private void OnNetMessage(Network.Messages.GS2U_DarknessKillOrBeKill msg)
    {
        if (msg.m_isSuccess)
        {
            // Only a successful kill or death outcome is recorded, as the target name with the
            // pebble change.
            MagicCrystalGetInfo getInfo = new MagicCrystalGetInfo();
            getInfo.name = msg.m_targetName;
            getInfo.num = msg.m_changePebble;
            darkLandLogic.AddGetInfoList(getInfo);
        }
    }
    private void OnNetMessage(Network.Messages.GS2U_DarknessQuenenState msg)
    {
        darkLandLogic.DarknessQuenen(msg);
    }
    private void OnNetMessage(Network.Messages.GS2U_SelfDarkness msg)
    {
        // The message is stored as-is, and the dark land logic reads its fields from there.
        darkLandLogic.SelfDarkNess = msg;
    }
    private void OnNetMessage(Network.Messages.GS2U_DarknessCamp msg)
    {
        // The camp data is stored before the info panel opens, so the panel can read it as it
        // opens.
        darkLandLogic.MyDarkCamp = msg;
        DarkLand.DarkLandInfoPanel.Open();
        //信息面板
    }
    private void OnNetMessage(Network.Messages.GS2U_SelectCamp msg)
    {
        // The selection data is stored and also passed directly to the group panel.
        darkLandLogic.campInfo = msg;
        DarkLand.DarkLandGroupPanel.Open(msg);
        //阵营界面
    }
    private void OnNetMessage(Network.Messages.GS2U_DarknessRank msg)
    {
        DarkLand.DarkLandRankPanel.Open(msg);
    }

    private void OnNetMessage(Network.Messages.GS2U_WingRise msg)
    {
        // Only the experience change is forwarded, and the wing logic displays it.
        wingLogic.WingExpChangeShow(msg.m_expChange);
    }

    public void DisposeMessage()
    {
        // After the first call the field is null, so a second call does nothing.
        if(m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
}
