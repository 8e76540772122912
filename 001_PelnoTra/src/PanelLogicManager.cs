/*
 * Owns one instance of each panel-logic object and forwards the game's lifecycle events to them
 * and to many manager singletons. Initialize and Uninitialize handle the scene-signal
 * subscriptions and a few logic objects. EnterGameCreateMsg and QuitGameDestoryMsg set up and tear
 * down per-game message handling. EnterToLoginInitData and BackToLoginClearData prepare and reset
 * data around the login screen, Tick passes frame time on, and the scene handlers close panels
 * that do not belong to the newly entered map. The pairs are mirrors of each other, so anything
 * added to one side needs its counterpart on the other.
 */
using Common;

internal class PanelLogicManager : Singleton<PanelLogicManager>
{
    /// <summary>
    /// RegisterUINetMsg creates this lazily and DisposeUINetMsg sets it back to null, so null means
    /// no UI network handlers are registered.
    /// </summary>
    private UIRegisterNetMessage m_uiRegisterNetMsg;
    /// <summary>
    /// These objects live as long as the manager, and each lifecycle method below calls only some
    /// of them, so a new logic object must be added by hand to every pass it needs.
    /// </summary>
    public CharacterAttributePLogic characterAttributePLogic = new CharacterAttributePLogic();
    public SkillPanelLogic skillPanelLogic = new SkillPanelLogic();
    public MailPanelLogic mailPanelLogic = new MailPanelLogic();
    public GuidePanelLogic guidePanelLogic = new GuidePanelLogic();
    public CountDownPanelLogic countDownPanelLogic = new CountDownPanelLogic();
    public LuckyCoinLogic luckyCoinLogic = new LuckyCoinLogic();
    public PersonalityPanelLogic personalityPanelLogic = new PersonalityPanelLogic();
    public KingWarWorldPanelLogic kingWarWorldPanelLogic = new KingWarWorldPanelLogic();
    public GuardSkyCityPanelLogic guardSkyCityLogic = new GuardSkyCityPanelLogic();
    public PartnerPanelLogic partnerLogic = new PartnerPanelLogic();
    public GuildPVPLogic guildPVPLogic = new GuildPVPLogic();
    public FixedEquipExchangeLogic fixedEquipExchangeLogic = new FixedEquipExchangeLogic();
    public PetRoundBattleResultLogic petRoundBettleResult = new PetRoundBattleResultLogic();
    public DarkLandLogic darkLandLogic = new DarkLandLogic();
    public DeadLostLogic deadLostLogic = new DeadLostLogic();
    public WingPanelLogic wingPanelLogic = new WingPanelLogic();

	/// <summary>
	/// Subscribes the scene signals before initializing skill, mail, guild PVP and wing logic; the
	/// same four are uninitialized in Uninitialize.
	/// </summary>
	public override void Initialize()
    {
        RegisteredMsg();
        skillPanelLogic.Initialize();
        mailPanelLogic.Initialize();
        guildPVPLogic.Initialize();
        wingPanelLogic.Initialize();
    }

	public override void Uninitialize()
	{
		// Removes the same three handlers RegisteredMsg added; without this a later Initialize
		// would add each handler a second time and every signal would then run it twice.
		UnRegisteredMsg();

		WorldMap.AutoCheckTeleportRequesting();

        mailPanelLogic.Uninitialize();
		skillPanelLogic.UnInitialize();
		guildPVPLogic.Uninitialize();
		wingPanelLogic.Uninitialize();
	}

    #region 注册消息
    /// <summary>
    /// Handlers are attached as method groups of this instance so UnRegisteredMsg can detach
    /// exactly the same delegates.
    /// </summary>
    private void RegisteredMsg()
    {
        Game.Sig.scene.slot_QuitToLogin += this.ClearPreMap;
        Game.Sig.scene.slot_ChangeMap += this.ChangeMap;
        Game.Sig.scene.slot_EnterScene += this.EnterSence;
    }

    private void UnRegisteredMsg()
    {
        Game.Sig.scene.slot_QuitToLogin -= this.ClearPreMap;
        Game.Sig.scene.slot_ChangeMap -= this.ChangeMap;
        Game.Sig.scene.slot_EnterScene -= this.EnterSence;
    }
    #endregion


    /// <summary>
    /// Runs on entering the game: the logic objects set up their messages first, then the manager
    /// singletons initialize; QuitGameDestoryMsg tears the same set down.
    /// </summary>
    public void EnterGameCreateMsg()
    {
        this.characterAttributePLogic.EnterGameCreateMsg();
        this.skillPanelLogic.EnterGameCreateMsg();
        this.guardSkyCityLogic.EnterGameCreateMsg();
        this.petRoundBettleResult.EnterGameCreateMsg();
        this.fixedEquipExchangeLogic.CreateMsg();

        Goods.BackpackInfoManager.Instance.Initialize();
        Welfare.WelfareManager.Instance.Initialize();
        Daily.DailyManager.Instance.Initialize();
        EquipResolveManager.Instance.Initialize();
        HUDManager.Instance.Initialize();
        LookInfoRPAttribute.Instance.Initialize();
        SkillManager.Instance.Initialize();
        EquipRefiningManager.Instance.Initialize();
        // EquipRefiningManager takes a second setup call after Initialize; on quit both are undone
        // by its single Destory call.
        EquipRefiningManager.Instance.Initflag();
        TransformManager.Instance.Initialize();
        WeaponImproveManager.Instance.Initialize();
        PetRoundBattlePanelManager.Instance.Initialize();
        MountAndPet.PetActivityManager.Instance.Initialize();
        ArenaPanelManager.Instance.Initialize();
        GameSettingData.Instance.Initialize();
        HUD.HUDTextMonoBehaviour.Instance.Initialize();
        SimpleNetDelay.Instance.Initialize();
        WorldMapInfoReader.Instance.Initialize();
        SceneViewPathInfoReader.Instance.Initialize();
        DailyActiveManager.Instance.Initialize();
        CrossServerArenaManager.Instance.Initialize();
		ResourceMakeManager.Instance.Initialize();
        Diamond.DiamondManager.Instance.Initialize();
        Guild.GuildManager.Instance.Initialize();
        Shop.ShopManager.Instance.Initialize();
        Fashion.FashionManager.Instance.Initialize();
        MountAndPet.MAndPManager.Instance.Initialize();
        wingPanelLogic.EnterGameCreateMsg();
    }

    /// <summary>
    /// Mirrors EnterGameCreateMsg, calling Uninitialize (or Destory / DestroyMsg) on each object
    /// that was set up there.
    /// </summary>
    public void QuitGameDestoryMsg()
    {
        this.skillPanelLogic.QuitGameDestoryMsg();
        this.characterAttributePLogic.QuitGameDestoryMsg();
        this.guardSkyCityLogic.QuitGameDestoryMsg();
        this.petRoundBettleResult.QuitGameDestoryMsg();
        this.fixedEquipExchangeLogic.DestroyMsg();

        Goods.BackpackInfoManager.Instance.Uninitialize();
        EquipResolveManager.Instance.Uninitialize();
        HUDManager.Instance.Uninitialize();
        LookInfoRPAttribute.Instance.Uninitialize();
        Daily.DailyManager.Instance.Uninitialize();
        Welfare.WelfareManager.Instance.Uninitialize();
        SkillManager.Instance.Uninitialize();
        EquipRefiningManager.Instance.Destory();
        TransformManager.Instance.Uninitialize();
        WeaponImproveManager.Instance.Uninitialize();
        PetRoundBattlePanelManager.Instance.Uninitialize();
        MountAndPet.PetActivityManager.Instance.Uninitialize();
        ArenaPanelManager.Instance.Uninitialize();
        // Only these two singletons are null-checked before teardown, so either may already be
        // gone when the game is quit.
        if (GameSettingData.Instance != null)
        {
            GameSettingData.Instance.Uninitialize();
        }
        if (HUD.HUDTextMonoBehaviour.Instance != null)
        {
            HUD.HUDTextMonoBehaviour.Instance.Uninitialize();
        }
        SimpleNetDelay.Instance.Uninitialize();
        WorldMapInfoReader.Instance.Uninitialize();
        SceneViewPathInfoReader.Instance.Uninitialize();
        DailyActiveManager.Instance.Uninitialize();
        CrossServerArenaManager.Instance.Uninitialize();
		ResourceMakeManager.Instance.Uninitialize();
        Diamond.DiamondManager.Instance.Uninitialize();
        Guild.GuildManager.Instance.Uninitialize();
        Shop.ShopManager.Instance.Uninitialize();
        Fashion.FashionManager.Instance.Uninitialize();
        MountAndPet.MAndPManager.Instance.Uninitialize();
        wingPanelLogic.QuitGameDestoryMsg();
    }

    /// <summary>
    /// 进入登陆界面时触发
    /// </summary>
    public void EnterToLoginInitData()
    {
        // Resets only the logic objects' data before the login screen; the manager singletons are
        // left to EnterGameCreateMsg.
        this.partnerLogic.EnterToLoginInitData();
        this.characterAttributePLogic.EnterToLoginInitData();
        this.skillPanelLogic.EnterToLoginInitData();
        this.countDownPanelLogic.EnterToLoginInitData();
        this.mailPanelLogic.EnterToLoginInitData();
        this.personalityPanelLogic.EnterToLoginInitData();
        this.guildPVPLogic.EnterToLoginInitData();
        this.fixedEquipExchangeLogic.EnterToLoginInitData();
        this.petRoundBettleResult.EnterToLoginInitData();
        this.darkLandLogic.EnterToLoginInitData();
        wingPanelLogic.EnterToLoginInitData();
    }

    /// <summary>
    /// 返回登陆界面时触发
    /// 作为消除数据用触发
    /// </summary>
    public void BackToLoginClearData()
    {
        // Clears player data but keeps managers alive: singletons get UninitializeData rather than
        // Uninitialize, so a later login can reuse them without another EnterGameCreateMsg.
        this.guildPVPLogic.BackToLoginClearData();
        this.partnerLogic.BackToLoginClearData();
        this.countDownPanelLogic.BackToLoginClearData();
        // Guide logic has no BackToLoginClearData; its QuitGameData is what resets it here.
        this.guidePanelLogic.QuitGameData();
        this.mailPanelLogic.BackToLoginClearData();
        this.skillPanelLogic.BackToLoginClearData();
        this.characterAttributePLogic.BackToLoginClearData();
        this.personalityPanelLogic.BackToLoginClearData();
        this.fixedEquipExchangeLogic.BackToLoginClearData();
        this.petRoundBettleResult.BackToLoginClearData();
        this.darkLandLogic.BackToLoginClearData();
        ItemCheck.UnInitialize();
        Welfare.WelfareManager.Instance.UninitializeData();
        Goods.BackpackInfoManager.Instance.UninitializeData();
        TransformManager.Instance.UninitializeData();
        EquipResolveManager.Instance.UninitializeData();
        WeaponImproveManager.Instance.UninitializeData();
        TitleSystemPanel.ClearTitleData();
        DailyActiveManager.Instance.UninitializeData();
        CrossServerArenaManager.Instance.UninitializeData();
		ResourceMakeManager.Instance.UninitializeData();

        HUD.HUDTextMonoBehaviour.Instance.UninitializeData();
        wingPanelLogic.BackToLoginClearData();
    }

    /// <summary>
    /// Passes the frame's deltaTime unchanged to the seven logic objects that need timing and to
    /// GameSettingData; no other object is ticked from here.
    /// </summary>
    public void Tick(float deltaTime )
    {
        this.mailPanelLogic.Tick(deltaTime);
        this.guidePanelLogic.Tick(deltaTime);
        this.countDownPanelLogic.Tick(deltaTime);
        this.personalityPanelLogic.Tick(deltaTime);
        this.guardSkyCityLogic.Tick(deltaTime);
        this.darkLandLogic.Tick(deltaTime);
        this.wingPanelLogic.Tick(deltaTime);
        GameSettingData.Instance.OnUpdate(deltaTime);
    }

    public void RegisterUINetMsg()
    {
        // Reuses the existing registrar if one is held and only re-runs its registration.
        if ( m_uiRegisterNetMsg == null )
        {
            m_uiRegisterNetMsg = new UIRegisterNetMessage();
        }
        m_uiRegisterNetMsg.RegisterNetMessageHandler();
    }

    public void DisposeUINetMsg()
    {
        // Disposing and nulling lets the next RegisterUINetMsg build a fresh registrar; a second
        // call here does nothing.
        if (m_uiRegisterNetMsg != null)
        {
            m_uiRegisterNetMsg.DisposeMessage();
            m_uiRegisterNetMsg = null;
        }
    }

    /// <summary>
    /// Runs on the quit-to-login signal and clears the previous-map record held in
    /// PelnoTra.LPersistentData.
    /// </summary>
    private void ClearPreMap()
    { 
        PelnoTra.LPersistentData.ClearPreMap();
    }
    
    private void ChangeMap(Database.Mapsetting mapInfo)
    {
        if (mapInfo != null)
        {
            // The fixed-equip exchange panel stays open only on PVP and town maps; a null mapInfo
            // leaves all panels as they are.
            if (mapInfo.GetMapType() != Database.TMapType.MAP_PVP && mapInfo.GetMapType() != Database.TMapType.MAP_TOWN)
            {
                SinglePanelMgr.ClosePanel<FixedEquipExchangePanel>();
            }
        }
    }
    
    private void EnterSence(int mapid)
    {
        // An id with no Mapsetting row yields null, and nothing happens; otherwise the dark-land
        // check picks which panels to close or show.
        Database.Mapsetting mapInfo = Database.Mapsetting.Get(mapid);
        if (mapInfo != null)
		{
			if (!Database.MapUtil.MapIsDarkLand(mapInfo))
            {
                // Leaving dark land closes its side tip panel and clears the dark-land logic's
                // data, so stale state is not shown on a later visit.
                SinglePanelMgr.ClosePanel<DarkLandSideTipPanel>();
                this.darkLandLogic.ClearData();
            }
            else
            {
                // Inside dark land the side tip panel is requested from SinglePanelMgr and
                // SelectBtnPanel is closed.
                Singleton<SinglePanelMgr>.Instance.GetDarkLandSideTipPanel();
                SinglePanelMgr.ClosePanel<SelectBtnPanel>();
            }
		}
	}
}
