/*
 * Gives the rest of the game one place to reach its UI panels: nearly every member asks
 * Game.GlobalUI.sharedInstance for one panel type in the Default group, using Get where a panel is
 * wanted and TryGet where the result is null-checked or handed back as possibly null. Many
 * accessors also strip the BoxCollider from the panel's root before returning it. A few set the
 * panel up after fetching it, by choosing a mode, passing a callback or NPC code, or initialising
 * mail logic. The class is a Singleton reached through sharedInstance, and its only field here
 * holds the last WaitingPanel found or opened. Two helpers build arrow and hint prefabs directly
 * instead of going through GlobalUI, while MessagePanel and ClosePanel hand the work to
 * MessageBoxManager and Common.UIManager.
 */
using Guide;
using PelnoTra.Cutscene;
using NewMission;
using Treasure;
using UnityEngine;
using Welfare;
using Object = UnityEngine.Object;

public partial class SinglePanelMgr : Singleton<SinglePanelMgr>
{
    /// <summary>
    /// Written on every read of WaitingPanel and read nowhere else here, so it holds whatever the
    /// last read found or opened; it is not a cache that lets later reads skip the lookup.
    /// </summary>
    private WaitingPanel m_waitingPanel;


    public SinglePanelMgr()
    {
    }
    public GuideShowPanel GuideShowPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<GuideShowPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    /// <summary>
    /// Static, so it can be called without the singleton instance. It closes only a panel that
    /// TryGet finds in the Default group and does nothing when none is found.
    /// </summary>
    public static void ClosePanel<T>() where T :UIScene
    {
        T panelT = Game.GlobalUI.sharedInstance.TryGet<T>(Game.GlobalUI.GroupId.Default);
        // Casting to UnityEngine.Object makes this test go through Unity's overloaded equality,
        // under which a panel whose object has been destroyed also counts as null and is not
        // passed to CloseScene.
        if ((Object)panelT != null)
        {
            Common.UIManager.Instance.CloseScene(panelT, true);
        }
    }

    public BadgeObjectPanel BadgeObjectPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<BadgeObjectPanel>(Game.GlobalUI.GroupId.Default); 
        }
    }

    /// <summary>
    /// TryGet counterpart of the NewAchievementPanel property. It leaves any root BoxCollider in
    /// place, so only panels fetched through the property lose their collider.
    /// </summary>
    public NewAchievementPanel GetNewAchievementPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<NewAchievementPanel>(Game.GlobalUI.GroupId.Default); 
    }

    public NewAchievementPanel NewAchievementPanel
    {
        get
        {
            NewAchievementPanel panel = Game.GlobalUI.sharedInstance.Get<NewAchievementPanel>(Game.GlobalUI.GroupId.Default);
            // The panel is dereferenced without a null check, so this property counts on Get
            // returning a panel. Object.Destroy removes the collider at the end of the current
            // frame, not at once, so the component is still present for the rest of this frame.
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(panel.GetComponent<BoxCollider>());

            return panel;
        }
    }

    /// <summary>
    /// Gets the panel and removes the collider on its root, as NewAchievementPanel does, so it does
    /// not catch clicks meant for what lies under it.
    /// </summary>
    T DestoryBoxCollider<T>() where T : UIScene
    {
        T panel = Game.GlobalUI.sharedInstance.Get<T>(Game.GlobalUI.GroupId.Default);
        // Unlike the inline copies such as NewAchievementPanel, this helper checks for null before
        // touching the panel, so a null from Get is returned as it is instead of throwing.
        if (panel != null)
        {
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(boxCollider);
        }
        return panel;
    }

    public NewBadgeItemPanel NewBadgeItemPanel
    {
        get
        {
            // The only accessor here that goes through DestoryBoxCollider. The other
            // collider-stripping accessors repeat the same steps inline, so a change to the
            // stripping rule has to be made in each of them.
            return DestoryBoxCollider<NewBadgeItemPanel>();
        }
    }

    public AchievementPanel AchievementPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<AchievementPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    /// <summary>
    /// Names here follow no single rule. This Get-prefixed method uses TryGet while the
    /// AchievementPanel property uses Get, so check the body, not the name, to know which lookup a
    /// member makes.
    /// </summary>
    public AchievementPanel GetAchievementPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<AchievementPanel>(Game.GlobalUI.GroupId.Default);
    }

    public TreasurePanel TreasurePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<TreasurePanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public BlockedGuidePanel BlockedGuidePanel
    {
        get
        {
            // Like NewAchievementPanel, the collider is stripped without first checking the panel
            // for null.
            var panel = Game.GlobalUI.sharedInstance.Get<BlockedGuidePanel>(Game.GlobalUI.GroupId.Default);
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(panel.GetComponent<BoxCollider>());

            return panel;
        }
    }
    
    /// <summary>
    /// Unlike the BlockedGuidePanel property, this TryGet lookup leaves the root collider alone, so
    /// a panel fetched only this way keeps catching clicks on its root.
    /// </summary>
    public BlockedGuidePanel GetBlockedGuidePanel()
    {
        BlockedGuidePanel panel = Game.GlobalUI.sharedInstance.TryGet<BlockedGuidePanel>(Game.GlobalUI.GroupId.Default);
         
        return panel;
    }

    public NewSystemGuidePanel GetNewSystemGuidePanel()
    {
        // This Get form strips the collider without a null check. TryGetNewSystemGuidePanel checks
        // first, since TryGet can return null.
        NewSystemGuidePanel panel = Game.GlobalUI.sharedInstance.Get<NewSystemGuidePanel>(Game.GlobalUI.GroupId.Default);
        BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
        if (boxCollider != null)
            Object.Destroy(panel.GetComponent<BoxCollider>());

        return panel;
    } 
    
    public NewSystemGuidePanel TryGetNewSystemGuidePanel()
    {
        NewSystemGuidePanel panel = Game.GlobalUI.sharedInstance.TryGet<NewSystemGuidePanel>(Game.GlobalUI.GroupId.Default);
        // The collider is stripped on the TryGet path too, so both lookups for this panel hand
        // back a panel without a root collider.
        if (panel != null)
        {
            var boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(panel.GetComponent<BoxCollider>());
        } 
        return panel;
    }


    public GuildPVPShowPanel TryGetGuildPVPShowPanel()
    {
        GuildPVPShowPanel panel = Game.GlobalUI.sharedInstance.TryGet<GuildPVPShowPanel>(Game.GlobalUI.GroupId.Default);
        if (panel != null)
        {
            var boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(panel.GetComponent<BoxCollider>());
        }
        return panel;
    }

    public GuildPVPShowPanel GetGuildPVPShowPanel()
    {
        // Null-checked even though Get is used, so the Get and TryGet forms for this panel treat a
        // null result the same way and return it unchanged.
        GuildPVPShowPanel panel = Game.GlobalUI.sharedInstance.Get<GuildPVPShowPanel>(Game.GlobalUI.GroupId.Default);
        if (panel != null)
        {
            var boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(panel.GetComponent<BoxCollider>());
        }
        return panel;
    }

    public GuildPVPResultPanel GetGuildPVPResultPanel()
    {
        return Game.GlobalUI.sharedInstance.Get<GuildPVPResultPanel>(Game.GlobalUI.GroupId.Default);
    }

    public GuildPVPResultPanel TryGetGuildPVPResultPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<GuildPVPResultPanel>(Game.GlobalUI.GroupId.Default);
    }

    public GuildPVPPanel GetGuildPVPPanel()
    {
        return  Game.GlobalUI.sharedInstance.Get<GuildPVPPanel>(Game.GlobalUI.GroupId.Default);
    }


    public GuildPVPPanel TryGetGuildPVPPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<GuildPVPPanel>(Game.GlobalUI.GroupId.Default);
    }



    /// <summary>
    /// Static shortcut to the same object as Singleton&lt;SinglePanelMgr&gt;.Instance. The two
    /// names can be used interchangeably.
    /// </summary>
    public static SinglePanelMgr sharedInstance
    {
        get
        {
            return  Singleton<SinglePanelMgr>.Instance;
        }
    }

    public MainPanel mainPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<MainPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public MainPanel TryGetMainPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<MainPanel>(Game.GlobalUI.GroupId.Default);
    }

    public EpicMissPanel EpicPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<EpicMissPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public CharacterPanel Character
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<CharacterPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public CharacterPanel GetCharacter()
    {
        return Game.GlobalUI.sharedInstance.TryGet<CharacterPanel>(Game.GlobalUI.GroupId.Default);
    }

    public CycleMissionPanel TryGetCycleMissionPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<CycleMissionPanel>(Game.GlobalUI.GroupId.Default); 
    }

    /// <summary>
    /// Despite the Get prefix this is a property, and it uses Get. TryGetCycleMissionPanel is the
    /// form that may return null.
    /// </summary>
    public CycleMissionPanel GetCycleMissionPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<CycleMissionPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    /// <summary>
    /// Fetches the same TraceMissionPanel type as MainTraceMissionPanel, but through TryGet, so it
    /// can return null.
    /// </summary>
    public TraceMissionPanel GetMainTracePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<TraceMissionPanel>(Game.GlobalUI.GroupId.Default);
    }

    //主任务追踪面板
    public TraceMissionPanel MainTraceMissionPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<TraceMissionPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    //循环任务的
    public CycleTracePanel CycleTracePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<CycleTracePanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public CycleTracePanel TryGetCycleTracePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<CycleTracePanel>(Game.GlobalUI.GroupId.Default);
    }

    public NewYearMissionTracePanel NewYearMissionTracePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<NewYearMissionTracePanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public NewYearMissionTracePanel TryGetNewYearMissionTracePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<NewYearMissionTracePanel>(Game.GlobalUI.GroupId.Default);
    }

    public EpicTracePanel EpicTracePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<EpicTracePanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public EpicTracePanel TryGetEpicTracePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<EpicTracePanel>(Game.GlobalUI.GroupId.Default);
    }

    /// <summary>
    /// Same panel type as the main trace panel, looked up with an extra argument of 1. Unlike the
    /// BranchTracePanel property, it leaves the offset child where it is.
    /// </summary>
    public TraceMissionPanel GetBranchTracePanel()
    {
        return Game.GlobalUI.sharedInstance.Get<TraceMissionPanel>(Game.GlobalUI.GroupId.Default, 1);
    }

    public TraceMissionPanel BranchTracePanel
    {
        get
        {
            // Passes 1 as the extra argument, which is the same lookup GetBranchTracePanel makes,
            // rather than the one-argument lookup used by MainTraceMissionPanel.
            var panel = Game.GlobalUI.sharedInstance.Get<TraceMissionPanel>(Game.GlobalUI.GroupId.Default, 1);
            // If the panel has no child at the path "Anchor/Offset", FindChild returns null and
            // the next line throws. There is no null check on either the panel or the child.
            var offsetTransform = panel.gameObject.transform.FindChild("Anchor/Offset");
            var posY = offsetTransform.localPosition;
            // Keeps x, forces y to 160 and z to 0, on every read. For example, a local position of
            // (12, -40, 5) becomes (12, 160, 0), and reading the property again leaves it at (12,
            // 160, 0).
            offsetTransform.localPosition = new Vector3(posY.x, 160, 0);
            return panel;
        }
    }

    /// <summary>
    /// TryGet form with no collider handling. Only the NewNpcDiaPanel property strips the root
    /// collider from this panel.
    /// </summary>
    public NewNpcDialoguePanel GetNewNpcDialoguePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<NewNpcDialoguePanel>(Game.GlobalUI.GroupId.Default);
    }


    public NewNpcDialoguePanel NewNpcDiaPanel
    {
        get
        {
            NewNpcDialoguePanel panel = Game.GlobalUI.sharedInstance.Get<NewNpcDialoguePanel>(Game.GlobalUI.GroupId.Default);
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(panel.GetComponent<BoxCollider>());

            return panel;
        }
    }

    /// <summary>
    /// Forwards to the MissionPanel property, so this method uses Get, not TryGet, unlike most
    /// Get-prefixed methods that sit beside a property.
    /// </summary>
    public MissionLogPanel GetMissionPanel()
    {
        return MissionPanel;
    }

    public MissionLogPanel MissionPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<MissionLogPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    /// <summary>
    /// Hands every argument straight to MessageBoxManager.SetParameters and returns nothing. With
    /// only the message given, it asks for no buttons, depth 0, low priority and isNeedClose set to
    /// true.
    /// </summary>
    public void MessagePanel(MsgType msgType,string str, ButtonInformation btnOne = null, ButtonInformation btnTwo = null,
        int depth = 0, MsgPriority setPriority = MsgPriority.Low, bool isNeedClose = true)
    {
        MessageBoxManager.Instance.SetParameters(msgType, str, btnOne, btnTwo, depth, setPriority, isNeedClose);
    } 
 
    public WaitingPanel WaitingPanel
    { 
        get
        {
            // Looks the scene up again on every read, so a WaitingPanel opened elsewhere is found
            // here too.
            m_waitingPanel = Common.UIManager.Instance.FindUISceneByType<WaitingPanel>();
            if (m_waitingPanel == null)
            {
                // Reached only when no WaitingPanel scene is found. It opens one from this
                // resource path, with the three flags passed as they stand.
                m_waitingPanel = Common.UIManager.Instance.OpenScene<WaitingPanel>("UI/Panel/WaitingPanel/WaitingPanel", true, true, true);
            }
            return m_waitingPanel;
        }
    }

    public SkillPanel GetSkillPanel()
    {
       return Game.GlobalUI.sharedInstance.TryGet<SkillPanel>(Game.GlobalUI.GroupId.Default);
    }

    public SkillPanel skillPanel
    {
        get 
        {
            return Game.GlobalUI.sharedInstance.Get<SkillPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public SelectBtnPanel TryGetSelectBtnPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<SelectBtnPanel>(Game.GlobalUI.GroupId.Default);
    }

    public SelectBtnPanel GetSelectBtnPanel()
    {
        return Game.GlobalUI.sharedInstance.Get<SelectBtnPanel>(Game.GlobalUI.GroupId.Default);
    } 

    //npc抢购商店
    public NPCShopPanel NPCShopPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<NPCShopPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    /// <summary>
    /// Shows the resource-exchange panel for the given type. If the exchange resources are not
    /// loaded yet, it first asks the server for them. A panel that already shows another type is
    /// cleared before it is switched, and the panel is refreshed here only when no request went
    /// out.
    /// </summary>
    public ResExchangePanel GetResExchangePanel(ResExchangeType type)
    {
        bool isSend = false;
        // An empty collection on EquipResolveManager is taken to mean the data has not arrived, so
        // a request is sent and isSend is set. With, say, 3 entries already held, no message is
        // sent and isSend stays false.
        if (Singleton<EquipResolveManager>.Instance.GetExchangeResource.Count == 0)
        {
            var msg = new Network.Messages.U2GS_RequestExchangeResource();
            Network.Networker.Instance.SendMessage(msg);
            isSend = true;
        }

        ResExchangePanel panel = Game.GlobalUI.sharedInstance.TryGet<ResExchangePanel>(Game.GlobalUI.GroupId.Default);
        // GetPanelType is read before SetPanelType below. That order is what lets a switch from
        // one type to another be seen and the old content be cleared; setting the type first would
        // hide the mismatch.
        if (panel != null && panel.GetPanelType() != type)
        {
            panel.ClearAll();
        }
        // Get is used only when TryGet found no panel, so an existing panel is reused rather than
        // looked up twice.
        if (panel == null)
            panel = Game.GlobalUI.sharedInstance.Get<ResExchangePanel>(Game.GlobalUI.GroupId.Default);

        if (panel != null)
        {
            panel.SetPanelType(type);
            // When a request was just sent, UpdateAll and Touch are skipped here, so with an empty
            // cache this call sets only the type. With data already held, the panel is refreshed
            // and touched at once.
            if (!isSend)
            {
                panel.UpdateAll();
                panel.Touch();
            }
        }

        return panel;
    }

    /// <summary>
    /// Returns the open panel only when it already shows the requested type. A panel open for
    /// another type gives null, the same as when no panel is open.
    /// </summary>
    public ResExchangePanel TryGetResExchangePanel(ResExchangeType type)
    {
        ResExchangePanel panel = Game.GlobalUI.sharedInstance.TryGet<ResExchangePanel>(Game.GlobalUI.GroupId.Default);
        if (panel == null || panel.GetPanelType() != type)
            return null;
        return panel;
    }

    public ResolvePanel ResolvePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<ResolvePanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public ResolvePanel GetResolvePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<ResolvePanel>(Game.GlobalUI.GroupId.Default);
    }

    public ProgressBarPanel ProgressBarPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<ProgressBarPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public ProgressBarPanel TryGetProgressBarPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<ProgressBarPanel>(Game.GlobalUI.GroupId.Default);
    }

    public Daily.DailyPanel DailyPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<Daily.DailyPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public Daily.DailyPanel TryDailyPanel()
    {
        return  Game.GlobalUI.sharedInstance.TryGet<Daily.DailyPanel>(Game.GlobalUI.GroupId.Default);
    }

    public WelfarePanel WelfarePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<WelfarePanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public WelfarePanel TryWelfarePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<WelfarePanel>(Game.GlobalUI.GroupId.Default);
    }

    public MailPanel TryGetMailPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<MailPanel>(Game.GlobalUI.GroupId.Default);
    }

    public MailPanel GetMailPanel()
    {
        MailPanel panel =  Game.GlobalUI.sharedInstance.Get<MailPanel>(Game.GlobalUI.GroupId.Default);
        // The panel is fetched first and then the mail logic is reset with InitDefault, so every
        // call through this method starts the mail view from its default state.
        PanelLogicManager.Instance.mailPanelLogic.InitDefault();
        return panel;
    }

    public FixedEquipExchangePanel TryGetFixedEquipExchangePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<FixedEquipExchangePanel>(Game.GlobalUI.GroupId.Default);
    }


    public FixedEquipExchangePanel GetFixedEquipExchangePanel()
    {
        FixedEquipExchangePanel panel = Game.GlobalUI.sharedInstance.Get<FixedEquipExchangePanel>(Game.GlobalUI.GroupId.Default);
        return panel;
    }

    public MailPanel OpenWriteMailPanel(string senderName)
    {
        MailPanel panel = Game.GlobalUI.sharedInstance.Get<MailPanel>(Game.GlobalUI.GroupId.Default);
        // Same panel as GetMailPanel, but the mail logic is initialised for writing to senderName
        // instead of being reset to the default.
        PanelLogicManager.Instance.mailPanelLogic.InitFromWrite(senderName);
        return panel;

    }


    /// <summary>
    /// Plain Get with no call to mailPanelLogic, so whatever state the mail logic is in stays
    /// unchanged.
    /// </summary>
    public MailPanel mailPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<MailPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public WingPanel TryGetWingPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<WingPanel>(Game.GlobalUI.GroupId.Default);
    }

    public WingPanel GetWingPanel()
    {
        return Game.GlobalUI.sharedInstance.Get<WingPanel>(Game.GlobalUI.GroupId.Default);
    }

    public PartnerPanel TryGetPartnerPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<PartnerPanel>(Game.GlobalUI.GroupId.Default);
    }


    public PartnerPanel GetPartnerPanel()
    {
        return Game.GlobalUI.sharedInstance.Get<PartnerPanel>(Game.GlobalUI.GroupId.Default);
    }

    public DarkLandSideTipPanel GetDarkLandSideTipPanel()
    {
        // Both lookups for this panel strip the root collider, and both check for null first. This
        // one destroys the reference it already fetched instead of calling GetComponent a second
        // time.
        DarkLandSideTipPanel panel = Game.GlobalUI.sharedInstance.Get<DarkLandSideTipPanel>(Game.GlobalUI.GroupId.Default);
        if (panel != null)
        {
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(boxCollider);
        }

        return panel;
    }

    public DarkLandSideTipPanel TryGetDarkLandSideTipPanel()
    {
        DarkLandSideTipPanel panel = Game.GlobalUI.sharedInstance.TryGet<DarkLandSideTipPanel>(Game.GlobalUI.GroupId.Default);
        if (panel != null)
        {
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(boxCollider);
        }

        return panel;
    }

    public CountDownPanel countDownPanel
    {
        get
        {
            CountDownPanel panel = Game.GlobalUI.sharedInstance.Get<CountDownPanel>(Game.GlobalUI.GroupId.Default);
            if (panel != null)
            {
                BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
                if (boxCollider != null)
                    Object.Destroy(panel.GetComponent<BoxCollider>());
            }

            return panel;
        }
    }

    public DescribeTips GetDescribeTips()
    {
        DescribeTips panel = Game.GlobalUI.sharedInstance.Get<DescribeTips>(Game.GlobalUI.GroupId.Default);
        if (panel != null)
        {
            var transfrom = panel.transform;
            // Goes through panel.transform, but since a transform and its panel share one
            // GameObject, this finds the same root BoxCollider the other accessors remove.
            BoxCollider boxCollider = transfrom.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(transfrom.GetComponent<BoxCollider>());
        }

        return panel;
    }

    public DescribeTips TryGetDescribeTips()
    {
        DescribeTips panel = Game.GlobalUI.sharedInstance.TryGet<DescribeTips>(Game.GlobalUI.GroupId.Default);
        if (panel != null)
        {
            var transfrom = panel.transform;
            BoxCollider boxCollider = transfrom.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(transfrom.GetComponent<BoxCollider>());
        }

        return panel;
    }

    public CountDownPanel TryGetCountDownPanel()
    {
        CountDownPanel panel = Game.GlobalUI.sharedInstance.TryGet<CountDownPanel>(Game.GlobalUI.GroupId.Default);
        if (panel != null)
        {
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(panel.GetComponent<BoxCollider>());
        }

        return panel;
    }

    public GuardSkyCityPanel guardSkyCityPanel
    {
        get
        {
            GuardSkyCityPanel panel = Game.GlobalUI.sharedInstance.Get<GuardSkyCityPanel>(Game.GlobalUI.GroupId.Default);
            if (panel != null)
            {
                BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
                if (boxCollider != null)
                    Object.Destroy(panel.GetComponent<BoxCollider>());
            }

            return panel;
        }
    }

    public GuardSkyCityPanel TryGetGuardSkyCityPanel()
    {
        GuardSkyCityPanel panel = Game.GlobalUI.sharedInstance.TryGet<GuardSkyCityPanel>(Game.GlobalUI.GroupId.Default);
        if (panel != null)
        {
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(panel.GetComponent<BoxCollider>());
        }

        return panel;
    }

    public LuckyCoinPanel luckyIconPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<LuckyCoinPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    /// <summary>
    /// Identical to the luckyIconPanel property: both use Get. TryGetLuckyIconPanel is the one that
    /// may return null.
    /// </summary>
    public LuckyCoinPanel GetLuckyIconPanel()
    {
        return Game.GlobalUI.sharedInstance.Get<LuckyCoinPanel>(Game.GlobalUI.GroupId.Default);
    }

    public LuckyCoinPanel TryGetLuckyIconPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<LuckyCoinPanel>(Game.GlobalUI.GroupId.Default);
    }

    public PersonalityPanel personalityPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<PersonalityPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    /// <summary>
    /// Uses Get like the personalityPanel property. TryGetPersonalityPanel further down is the
    /// TryGet form.
    /// </summary>
    public PersonalityPanel GetPersonalityPanel()
    {
        return Game.GlobalUI.sharedInstance.Get<PersonalityPanel>(Game.GlobalUI.GroupId.Default);
    }

    public PetRoundBattleResultPanel TryGetPetRoundBattleResultPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<PetRoundBattleResultPanel>(Game.GlobalUI.GroupId.Default);
    }

    public PetRoundBattleResultPanel GetPetRoundBattleResultPanel()
    {
        return Game.GlobalUI.sharedInstance.Get<PetRoundBattleResultPanel>(Game.GlobalUI.GroupId.Default);
    }

    public PersonalityPanel TryGetPersonalityPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<PersonalityPanel>(Game.GlobalUI.GroupId.Default);
    }

    public RecoverPanel RecoverPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<RecoverPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public MainMenuPanel MainMenuPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<MainMenuPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public WorldMap worldMapPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<WorldMap>(Game.GlobalUI.GroupId.Default); }
    }

    public LoadingPanel loadingPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<LoadingPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public LogoTexAnimation LogoTexAnimationPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<LogoTexAnimation>(Game.GlobalUI.GroupId.Default); }
    }

    public GameSetting gameSettingPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<GameSetting>(Game.GlobalUI.GroupId.Default); }
    }

    public void StoragePanel(ulong npcCode)
    {
        // Sets the NPC code on every call, with no null check on the panel. GetStoragePanel only
        // looks the panel up through TryGet and sets no code.
        Game.GlobalUI.sharedInstance.Get<StoragePanel>(Game.GlobalUI.GroupId.Default).SetNpcCode(npcCode);
    }

    public StoragePanel GetStoragePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<StoragePanel>(Game.GlobalUI.GroupId.Default);
    }

    public ImprovePanel ImprovePanel(int type = 0)
    {
        ImprovePanel panel = Game.GlobalUI.sharedInstance.Get<ImprovePanel>(Game.GlobalUI.GroupId.Default);
        // OpenByType runs on every call, so with the default type 0 the panel is switched to that
        // type even if it was showing another one.
        panel.OpenByType(type);
        return panel;
    }

    public void MarqueeShow(string str,int times = 1,bool addInHead=false,float speed=100)
    {
        MarqueePanel panel = Game.GlobalUI.sharedInstance.Get<MarqueePanel>(Game.GlobalUI.GroupId.Default);
        // Fetches the marquee panel and queues the text with its options. The defaults show it
        // once, add it at the back rather than the head, and use a speed of 100.
        panel.SetInfo(str,times,addInHead,speed);
    }

    public TeamPanel TeamPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<TeamPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public CameraSetting CameraSettingPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<CameraSetting>(Game.GlobalUI.GroupId.Default); }
    }

    public HUD.TextFollowPanel hudPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<HUD.TextFollowPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public Cutscenepanel CutScenePanel
    {
        get
        {
            // Strips the root collider, while the TryGetCutScenePanel property below uses TryGet
            // and leaves the collider in place.
            Cutscenepanel panel = Game.GlobalUI.sharedInstance.Get<Cutscenepanel>(Game.GlobalUI.GroupId.Default);
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(panel.GetComponent<BoxCollider>());

            return panel;
        }
    }

    public Cutscenepanel TryGetCutScenePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.TryGet<Cutscenepanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public NpcShowOnePanel NPCShowOnePanel
    {
        get
        {
            NpcShowOnePanel panel = Game.GlobalUI.sharedInstance.Get<NpcShowOnePanel>(Game.GlobalUI.GroupId.Default);
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(panel.GetComponent<BoxCollider>());

            return panel;
        }
    }

    public NpcShowOnePanel GetShowOnePanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<NpcShowOnePanel>(Game.GlobalUI.GroupId.Default);
    }


        public NpcShowTwoPanel GetShowTwoPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<NpcShowTwoPanel>(Game.GlobalUI.GroupId.Default);
    }

    public NpcShowTwoPanel NPCShowTwoPanel
    {
        get
        {
            NpcShowTwoPanel panel = Game.GlobalUI.sharedInstance.Get<NpcShowTwoPanel>(Game.GlobalUI.GroupId.Default);
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.Destroy(panel.GetComponent<BoxCollider>());

            return panel;
        }
    }

    public SkipBtnPanel SkipPanel
    {
        get
        {
            SkipBtnPanel panel = Game.GlobalUI.sharedInstance.Get<SkipBtnPanel>(Game.GlobalUI.GroupId.Default);
            BoxCollider boxCollider = panel.GetComponent<BoxCollider>();
            if (boxCollider != null)
                Object.DestroyImmediate(panel.GetComponent<BoxCollider>());

            return panel;
        }
    }

    public SkipBtnPanel GetSkipPanel()
    {
        return Game.GlobalUI.sharedInstance.TryGet<SkipBtnPanel>(Game.GlobalUI.GroupId.Default);
    }

    public UpdatingPanel updatingPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<UpdatingPanel>(Game.GlobalUI.GroupId.Default); } 
    }

    public AutoUseItemPanel autoUseItemPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<AutoUseItemPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public ArrowPanel SetArrowPanel(Transform trs, ArrowPanel.ArrowDir dir, string str, int overTime, int panelDepth = 0)
    {
        // Loads and instantiates a new copy of the arrow prefab on every call, so repeated calls
        // create separate arrows. None of them are tracked by GlobalUI or by this class.
        GameObject arrowClol = Object.Instantiate(ResourcesManager.sharedInstance.SyncLoadUIAsset<Object>("UI/Panel/UIToos/ArrowPanel", null)) as GameObject;
        ArrowPanel panel = arrowClol.AddComponent<ArrowPanel>();
        // The new object's layer is copied from the target transform before anything else is set,
        // so the arrow sits on the same layer as the object it points at.
        panel.gameObject.layer = trs.gameObject.layer;
        if (panel != null)
        {
            panel.SetPosition(trs, dir, panelDepth, str);
            // The arrow is placed with the given direction, depth and text, and its m_overTime is
            // set from overTime as passed in.
            panel.m_overTime = overTime;
        }

        return panel;
    }

    public MissHintEffect SetMissHintEffect(Transform trs)
    {
        // Searches the whole subtree of trs's grandparent, so trs must have both a parent and a
        // grandparent. Unity's GetComponentInChildren skips inactive objects by default, so an
        // inactive effect does not count as existing.
        MissHintEffect effect = trs.parent.parent.GetComponentInChildren<MissHintEffect>();
        // Only one effect is made per grandparent subtree. When one is already found, the caller
        // gets null instead of a second effect, and must allow for that null.
        if (effect != null)
            return null;

        GameObject EffectClol = Object.Instantiate(ResourcesManager.sharedInstance.SyncLoadUIAsset<Object>("UI/Panel/UIToos/MissHintEffect", null)) as GameObject;
        MissHintEffect panel = EffectClol.AddComponent<MissHintEffect>();
        if (panel != null)
        {
            // The effect is positioned against trs.parent, not trs itself, which is the same level
            // whose parent was searched for an existing effect.
            panel.SetPosition(trs.parent);
        }

        return panel;
    }

    public StartGamePanel startGamePanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<StartGamePanel>(Game.GlobalUI.GroupId.Default); }
    }

    public ManualSelectionPanel manualSelectionPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<ManualSelectionPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public StartGameNoticePanel startGameNoticePanel
    {
        // Always returns null and makes no lookup, so callers get null whether or not such a panel
        // exists.
        get { return null; }
    }

    public NoticePanel noticePanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<NoticePanel>(Game.GlobalUI.GroupId.Default); }
    }

    public LoginPanel loginPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<LoginPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public ActivationCodeInputPanel activationCodeInputPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<ActivationCodeInputPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public SceneViewPanel sceneViewPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<SceneViewPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public Daily.BattleRankPanel battleRankPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<Daily.BattleRankPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public Daily.BattlePanel battlePanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<Daily.BattlePanel>(Game.GlobalUI.GroupId.Default); }
    }

    public HelpPanel helpPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<HelpPanel>(Game.GlobalUI.GroupId.Default); }
    }

    /// <summary>
    /// Despite the get prefix, this property uses TryGet and can return null. EquipSelectpanel
    /// further down uses Get and passes the callback.
    /// </summary>
    public EquipSelectPanel getEquipSelectpanel
    {
        get { return Game.GlobalUI.sharedInstance.TryGet<EquipSelectPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public ArenaChallengingPanel getArenaChallengingPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<ArenaChallengingPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public KingAttributePanel TryGetKingAttributePanel
    {
        get { return Game.GlobalUI.sharedInstance.TryGet<KingAttributePanel>(Game.GlobalUI.GroupId.Default); }
    }

    public KingAttributePanel KingAttributePanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<KingAttributePanel>(Game.GlobalUI.GroupId.Default);
        } 
    }

    public EscortPanel TryGetEscortPanel
    {
        get { return Game.GlobalUI.sharedInstance.TryGet<EscortPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public EscortPanel GetEscortPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<EscortPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public PlunderPanel TryGetPlunderPanel
    {
        get { return Game.GlobalUI.sharedInstance.TryGet<PlunderPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public PlunderPanel GetPlunderPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<PlunderPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public SlaveDrawPanel TryGetSlaveDrawPanel
    {
        get { return Game.GlobalUI.sharedInstance.TryGet<SlaveDrawPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public SlaveDrawPanel GetSlaveDrawPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<SlaveDrawPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public ForServantsPanel TryGetForServantsPanel
    {
        get { return Game.GlobalUI.sharedInstance.TryGet<ForServantsPanel>(Game.GlobalUI.GroupId.Default); }
    }

    public ForServantsPanel GetForServantsPanel
    {
        get
        {
            return Game.GlobalUI.sharedInstance.Get<ForServantsPanel>(Game.GlobalUI.GroupId.Default);
        }
    }

    public PetRoundBattlePanel getPetRoundBattlePanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<PetRoundBattlePanel>(Game.GlobalUI.GroupId.Default); }
    }

    public ReconnectTipsPanel getReconnectTipsPanel
    {
        get { return Game.GlobalUI.sharedInstance.Get<ReconnectTipsPanel>(Game.GlobalUI.GroupId.Default); }
    }
    public TransformNewPanel getTransformPanel()
    {
        return Game.GlobalUI.sharedInstance.Get<TransformNewPanel>(Game.GlobalUI.GroupId.Default);
    }
    public void EquipSelectpanel(EquipInfoDel func, SelectType type, System.Collections.Generic.List<Goods.EquipInfo> equips = null)
    {
        // Uses Get and sets the callback, selection type and list on every call. The list defaults
        // to null, and null is passed on to SetCallBack as it is.
        var panel = Game.GlobalUI.sharedInstance.Get<EquipSelectPanel>(Game.GlobalUI.GroupId.Default);
        panel.SetCallBack(func, type, equips);
    }
    public void RoleLookInfo(GameObject obj,PelnoTra.RemotePlayer player)
    {
        RoleLookInfo panel = Game.GlobalUI.sharedInstance.Get<RoleLookInfo>(Game.GlobalUI.GroupId.Default);
        // Unlike StoragePanel and EquipSelectpanel, this method checks the panel for null before
        // handing it the object and remote player.
        if (panel != null)
        {
            panel.SetRoleInfo(obj,player);
        }
    }

}
