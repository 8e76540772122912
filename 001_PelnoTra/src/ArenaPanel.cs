/*
 * Drives the arena screen. Awake finds child widgets by fixed paths, binds the buttons, fills
 * static captions and registers handlers for four server message types. Start shows the card area
 * and sends the first ladder request, and each server reply is stored in ArenaData before it
 * redraws the three challenger cards, the local status labels or a sub panel. Update walks a
 * three-frame reposition sequence, ticks the clock that redraws the reward countdown, and advances
 * each card's 3D model. The nested PlayerCardComponent binds one card node and builds a player or
 * monster model for it, and the static Instance lets static members reach the live panel.
 */
using Common;
using Common.CommonHelper;
using static Common.CommonHelper.ContainerUtils;
using Database;
using Game;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;
using Daily;

public class ArenaPanel : UIScene
{
    /// <summary>
    /// Texture loaded asynchronously by InitCardBgPic and applied as the background of every
    /// challenge card slot.
    /// </summary>
    private const string bgPath = "Textures/UI/rank_panel";
    private const int msr_showPlayerObjOffset = 1;
    /// <summary>
    /// Number of cards visible at once and also the step each move button shifts the window by;
    /// CheckChallengeCardCanMove compares list sizes against it.
    /// </summary>
    private const int msr_showPlayerObjCount = 3;
    /// <summary>
    /// Cooldown in seconds for the refresh-opponent button; RefreshOpponentBtnCDShow treats the
    /// button as ready once the cooldown clock's Interval reaches this value.
    /// </summary>
    private const float msr_timerInterval = 5f;
    /// <summary>
    /// Animation clip name passed to every Play and PostUIInfo call on the card models, so all
    /// cards loop the same idle clip.
    /// </summary>
    private const string msr_modelIdle = "idle";
    /// <summary>
    /// Number of card slots built in InitPanelObjs; WrappedMoveFunc reads slots 0 to 2 by key, so
    /// each of the three card nodes is expected to exist.
    /// </summary>
    private const int msr_challengeComponentCount = 3;
    /// <summary>
    /// Prefix of the card node names; InitPanelObjs appends the slot number 1 to 3, giving for
    /// example "ChallengeCard_Component2" for slot key 1.
    /// </summary>
    private const string msr_challengeComponentName = "ChallengeCard_Component";
    /// <summary>
    /// Map looked up by CheckAresExist before any challenge request is sent.
    /// </summary>
    public const int msr_arenaMapID = 184;
    /// <summary>
    /// Texture path drawn into m_bg by DrawArenaPanelBG.
    /// </summary>
    public const string msr_arenaPanel_bgTexturePath = "Textures/UI/diamond_BG";
    public const string msr_arenaKingPanel_bgTexturePath = "Textures/UI/tianti_bak";

    /// <summary>
    /// Server data for the screen: challenger list, king list and the local player's status. The
    /// message handlers fill it and the drawing code reads it; the arenaData property exposes it.
    /// </summary>
    private ArenaData m_arenaData = new ArenaData();
    /// <summary>
    /// Set in InitPanelObjs so static members such as setCardShow, OnEnterScene and
    /// ChallengeTagCostConfirm can reach the live panel; the last panel to run Awake wins.
    /// </summary>
    public static ArenaPanel Instance;
    /// <summary>
    /// Guards SetEnterSceneFunc so OnEnterScene is added to the scene-enter signal at most once
    /// until DoRefreshPanelByEnterScene removes it again.
    /// </summary>
    public static bool ms_delegated = false;
    /// <summary>
    /// Index in m_challengePlayerArenaInfos of the entry shown in slot 0; only
    /// CheckChallengeCardCanMove writes it, keeping it between 0 and count minus 3.
    /// </summary>
    private int m_challengeCurrentIndex = 0;
    /// <summary>
    /// Once set to REPOSITION, Update moves it REPOSITION → WAITING → RECENTER → DEFAULT across
    /// three frames, repositioning the grids on the first and recentering on the third.
    /// </summary>
    private RePositionTransition m_markReposition = RePositionTransition.DEFAULT;
    /// <summary>
    /// Card slots keyed 0 to 2 by position in the visible window, not by player.
    /// </summary>
    private DictionaryOptimised_NormalType<int, PlayerCardComponent> m_challengePlayerCards = new DictionaryOptimised_NormalType<int, PlayerCardComponent>();

    #region UI_PanelObj
    private GameObject m_closeBtn;
    private GameObject m_infomationBtn;
    private GameObject m_artifactGrowthBtn;
    private GameObject m_kingWorshipBtn;
    private GameObject m_battleRecordBtn;
    private GameObject m_refreshOpponentBtn;
    private GameObject m_moveLeftBtn;
    private GameObject m_moveRightBtn;
    private UILabel m_titleLabel;
    private UILabel m_artifactGrowthLabel;
    private UILabel m_kingWorshipLabel;
    private UILabel m_battleRecordLabel;
    private UILabel m_refreshOpponentLabel;
    private UILabel m_arenaRankLabel;
    private UILabel m_arenaChallengeCountLabel;
    private UILabel m_arenaRewardTimeLabel;
    private UILabel m_arenaBattleValueLabel;
    private UILabel m_arenaComboWinLabel;
    private UILabel m_arenaExploitLabel;
    private UILabel m_arenaTotalExploitLabel;
    private UILabel m_arenaTotalWinLabel;
    private UILabel m_arenaCurComboWin_Label;
    private GameObject m_tip;

    private Transform m_garbageNode;

    //left
    private UICenterOnChild m_playerCardsFrameCenterOn;

    //bg
    private UITexture m_bg;

    //right
    private UIScrollView m_playBranchesUIScrollView;
    private UIGrid m_playBranchesContainerGrid;

    //Center
    private UIScrollView m_playerCardsShowFrameUIScrollView;
    private UIGrid m_playerCardsShowFrameContainerGrid;
    public  ArenaKingWorshipSubPanel            m_kingWorshipSubPanel;
    public  ArenaBattleRecordSubPanel           m_arenaBattleRecordSubPanel;
    public  ArenaRewardSubPanel                 m_arenaRewardSubPanel;
    public  Transform m_playerCardShowTrans;
    #endregion

    #region localPlayer
    private TweenPosition m_localPlayerStatusTween;
    private UISprite m_playerArenaStatusSP;
    private UIWidget m_playerStatsuFoldMask;
    //
    private Clocks ms_refreshOpponentBtnCD = null;
    private Clocks ms_ticker = null;
    #endregion

    private NetMessageReg m_msgReg = null;

    /// <summary>
    /// Cached ForEach callback used by ResetCardModelAnime; caching it as a field avoids building a
    /// new delegate on each call.
    /// </summary>
    private Action<int, PlayerCardComponent> m_challengePlayerCards_resetCardModelAnime = (_id, _curComp) =>
    {
        if (_curComp != null)
        {
            _curComp.ResetCardModelAnime();
        }
    };

    /// <summary>
    /// Cached ForEach callback run by ReleaseArenaCards on destroy to free each card's model.
    /// </summary>
    private Action<int, PlayerCardComponent> m_challengePlayerCards_unLoad = (int _id, PlayerCardComponent _comp) =>
    {
        if (_comp != null) _comp.UnLoad();
    };

    /// <summary>
    /// Cached ForEach callback run from Update on every frame so each card advances its model
    /// animation and periodic repositioning.
    /// </summary>
    private Action<int, PlayerCardComponent> m_challengePlayerCards_updateUISkin = (_index, _compnent) =>
    {
        if (_compnent != null)
        {
            _compnent.UpdateUISkin();
        }
    };

    /// <summary>
    /// Steps of the deferred grid reposition sequence driven by Update.
    /// </summary>
    public enum RePositionTransition
    {
        DEFAULT,
        REPOSITION,
        WAITING,
        RECENTER,
    }

    public ArenaData arenaData
    {
        get { return m_arenaData; }
    }
	/// <summary>
	/// DictForEachFunc runs first so the background delegate exists before the async load started
	/// in InitPanelObjs can complete; InitPanelObjs then fills the fields that InitPanelObjFuncs
	/// and InitFont read.
	/// </summary>
	void Awake() 
    {
        DictForEachFunc();

        InitPanelObjs();
        InitPanelObjFuncs();
        InitFont();
        RegNetMsgCallBack();
	}

    /// <summary>
    /// Each time the panel becomes active again, the tip float animation and every card's idle
    /// model animation are restarted.
    /// </summary>
    void OnEnable()
    {
        ResetCardModelAnime();
    }
	/// <summary>
	/// On the first call ms_refreshOpponentBtnCD is still null, so the refresh handler goes through
	/// DoInitChallengeTargetList, which creates the clocks and sends U2GS_OpenLadder1v1.
	/// </summary>
	void Start() 
    {
        setCardShow = true;
        OnClick_RefreshOpponentBtn(null);
	}
	
	void Update() 
    {
        // The grid reposition runs one frame after the mark and the recenter two frames later,
        // each step on its own frame.
        if (m_markReposition == RePositionTransition.REPOSITION)
        {
            m_markReposition = RePositionTransition.WAITING;
            RepositionAllScrollGrid();
        }
        else if (m_markReposition == RePositionTransition.WAITING)
        {
            m_markReposition = RePositionTransition.RECENTER;
        }
        else if (m_markReposition == RePositionTransition.RECENTER)
        {
            m_markReposition = RePositionTransition.DEFAULT;
            ReCenterScrollGrid();
        }

        // ms_ticker exists only after CheckClockInit has run; each time TimesUp reports its
        // interval has elapsed, RefreshRewardTime redraws the countdown and lowers it by one.
        if (ms_ticker != null)
        {
            float deltaTime = Time.deltaTime;

            if (ms_ticker.TimesUp(deltaTime))
            {
                RefreshRewardTime();
            }
        }
        // Runs every frame; each card counts its own frames and only reposts its model layout
        // periodically.
        if (m_challengePlayerCards != null)
        {
            m_challengePlayerCards.ForEach(m_challengePlayerCards_updateUISkin);
        }
    }

    /// <summary>
    /// Disposing the registration stops the four handlers being called on a destroyed panel; the 3D
    /// camera enabled in InitPanelObjs is switched off, then card models and the background texture
    /// are released.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        UIHelps.SetCamera3DEnable(false);
        ReleaseArenaCards();
        ReleaseArenaPanelBG();
    }

    /// <summary>
    /// All lookups use fixed child paths; a missing node leaves its field null, and most later uses
    /// check for that.
    /// </summary>
    private void InitPanelObjs()
    {
        Transform panelTrans = transform;

        Instance = this;

        m_closeBtn = UIHelps.GetGameObject(panelTrans, "Anchor/Offset/Btns/Close");
        m_infomationBtn = UIHelps.GetGameObject(panelTrans, "Anchor/Offset/Btns/Help");
        m_tip = UIHelps.GetGameObject(panelTrans, "Anchor/Offset/ContentsFrame/PlayerArenaStatusClip/PlayerArenaStatus/Tip");

        // The background's collider is turned off so the background takes no clicks.
        BoxCollider bgCollider = UIHelps.RequireComponentInChild<BoxCollider>(panelTrans, "Anchor/Offset/Background");
        if (bgCollider != null)
        {
            bgCollider.enabled = false;
        }

        //PlayerInteraction
        Transform playerInteractionTrans = panelTrans.FindChild("Anchor/Offset/ContentsFrame/PlayerArenaInteraction");
        if (playerInteractionTrans != null)
        {
            m_artifactGrowthBtn = UIHelps.GetGameObject(playerInteractionTrans, "ArtifactGrowth_Btn");
            m_kingWorshipBtn = UIHelps.GetGameObject(playerInteractionTrans, "KingWorship_Btn");
            m_battleRecordBtn = UIHelps.GetGameObject(playerInteractionTrans, "BattleRecord_Btn");
            m_refreshOpponentBtn = UIHelps.GetGameObject(playerInteractionTrans, "RefreshOpponent_Btn");
            //
            m_artifactGrowthLabel = UIHelps.GetComponentInChild<UILabel>(playerInteractionTrans, "ArtifactGrowth_Btn/Label");
            m_kingWorshipLabel = UIHelps.GetComponentInChild<UILabel>(playerInteractionTrans, "KingWorship_Btn/Label");
            m_battleRecordLabel = UIHelps.GetComponentInChild<UILabel>(playerInteractionTrans, "BattleRecord_Btn/Label");
            m_refreshOpponentLabel = UIHelps.GetComponentInChild<UILabel>(playerInteractionTrans, "RefreshOpponent_Btn/Label");
        }

        m_titleLabel = UIHelps.GetComponentInChild<UILabel>(panelTrans, "Anchor/Offset/Title/Label");

        Transform playerArenaStatusTrans = panelTrans.FindChild("Anchor/Offset/ContentsFrame/PlayerArenaStatusClip/PlayerArenaStatus");
        if (playerArenaStatusTrans != null)
        {
            m_arenaRankLabel = UIHelps.GetComponentInChild<UILabel>(playerArenaStatusTrans, "ArenaRank_Label");
            m_arenaChallengeCountLabel = UIHelps.GetComponentInChild<UILabel>(playerArenaStatusTrans, "ArenaChallengeCount_Label");
            m_arenaRewardTimeLabel = UIHelps.GetComponentInChild<UILabel>(playerArenaStatusTrans, "ArenaRewardTime_Label");
            m_arenaBattleValueLabel = UIHelps.GetComponentInChild<UILabel>(playerArenaStatusTrans, "ArenaBattleValue_Label");
            m_arenaComboWinLabel = UIHelps.GetComponentInChild<UILabel>(playerArenaStatusTrans, "ArenaComboWin_Label");
            m_arenaExploitLabel = UIHelps.GetComponentInChild<UILabel>(playerArenaStatusTrans, "ArenaExploit_Label");
            m_arenaTotalExploitLabel = UIHelps.GetComponentInChild<UILabel>(playerArenaStatusTrans, "ArenaTotalExploit_Label");
            m_arenaTotalWinLabel = UIHelps.GetComponentInChild<UILabel>(playerArenaStatusTrans, "ArenaTotalWin_Label");
            m_arenaCurComboWin_Label = UIHelps.GetComponentInChild<UILabel>(playerArenaStatusTrans, "ArenaCurComboWin_Label");

            m_localPlayerStatusTween = playerArenaStatusTrans.GetComponent<TweenPosition>();
            m_playerArenaStatusSP = playerArenaStatusTrans.GetComponent<UISprite>();
            // The fold mask is looked up from the panel root, not from the status node.
            m_playerStatsuFoldMask = UIHelps.GetComponentInChild<UIWidget>(panelTrans, "Anchor/Offset/ContentsFrame/StatusFoldMaskPanel/StatusFoldMask");

            // The status area starts folded: the tween plays forward and its sprite and tip are
            // bound to UnFoldLocalPlayerStatus.
            FoldLocalPlayerStatus(null);
        }

        //PlayerCardsShow
        Transform playerCardsShowTrans = panelTrans.FindChild("Anchor/Offset/ContentsFrame/PlayerCardsShow");
        if (playerCardsShowTrans != null)
        {
            m_playerCardShowTrans = playerCardsShowTrans;
            this.m_playerCardsShowFrameUIScrollView = UIHelps.GetComponentInChild<UIScrollView>(playerCardsShowTrans, "PlayerCardsGrid");
            this.m_playerCardsShowFrameContainerGrid = UIHelps.GetComponentInChild<UIGrid>(playerCardsShowTrans, "PlayerCardsGrid/Container");
            m_playerCardsFrameCenterOn = UIHelps.RequireComponentInChild<UICenterOnChild>(playerCardsShowTrans, "PlayerCardsGrid/Container");
            m_moveLeftBtn = UIHelps.GetGameObject(playerCardsShowTrans, "PlayerCardsGrid/Container/MoveBtns/MoveLeft");
            m_moveRightBtn = UIHelps.GetGameObject(playerCardsShowTrans, "PlayerCardsGrid/Container/MoveBtns/MoveRight");
            //
            if (m_challengePlayerCards == null)
            {
                m_challengePlayerCards = new DictionaryOptimised_NormalType<int, PlayerCardComponent>();
            }
            // Slot i gets the node named with i + 1; when a node is missing, that key is simply
            // not added.
            for (int i = 0; i < msr_challengeComponentCount; ++i)// play card
            {
                string playerCardNodeName = string.Format("{0}{1}{2}", "PlayerCardsGrid/Container/", msr_challengeComponentName, (i + 1).ToString());
                GameObject challenge = UIHelps.GetGameObject(playerCardsShowTrans, playerCardNodeName);
                if (challenge != null)
                {
                    m_challengePlayerCards.Add(i, new PlayerCardComponent(challenge));
                }
            }
            // The card slots exist now, so the shared background can be applied to them when the
            // async load finishes.
            InitCardBgPic();
        }
        //PlayBranches
        m_playBranchesUIScrollView = UIHelps.GetComponentInChild<UIScrollView>(panelTrans, "Anchor/Offset/PlayBranches/BranchesGrid");
        m_playBranchesContainerGrid = UIHelps.GetComponentInChild<UIGrid>(panelTrans, "Anchor/Offset/PlayBranches/BranchesGrid/Container");
        //
        m_garbageNode = panelTrans.FindChild("Anchor/Offset/GarbageNode");
        //
        UIPanel kingWorshipSubPanelUI = UIHelps.GetComponentInChild<UIPanel>(panelTrans, "Anchor/Offset/SubPanel/KingWorshipPanel");
        if (kingWorshipSubPanelUI != null)
        {
            m_kingWorshipSubPanel = UnityUtils.RequireComponent<ArenaKingWorshipSubPanel>(kingWorshipSubPanelUI.gameObject);
        }
        UIPanel arenaBattleRecordSubPanelUI = UIHelps.GetComponentInChild<UIPanel>(panelTrans, "Anchor/Offset/SubPanel/BattleRecordPanel");
        if (arenaBattleRecordSubPanelUI != null)
        {
            m_arenaBattleRecordSubPanel = UnityUtils.RequireComponent<ArenaBattleRecordSubPanel>(arenaBattleRecordSubPanelUI.gameObject);
        }
        m_arenaRewardSubPanel = UIHelps.RequireComponentInChild<ArenaRewardSubPanel>(panelTrans, "Anchor/Offset/SubPanel/ArenaRewardPanel");
        //
        m_bg = UIHelps.GetComponentInChild<UITexture>(panelTrans, "Anchor/Offset/Background");
        //
        InitCacheDatas();
        // Enabled here and disabled in OnPreDestroy, so the 3D camera is on only while this panel
        // lives.
        UIHelps.SetCamera3DEnable(true);
    }

    /// <summary>
    /// The artifact-growth button is bound to OnClick_ArenaRewardBtn, which opens the reward sub
    /// panel.
    /// </summary>
    private void InitPanelObjFuncs()
    {
        //win background btn
        UIHelps.SetUIEventVoidDelegate(m_closeBtn, OnClick_ClosePanel);
        UIHelps.SetUIEventVoidDelegate(m_infomationBtn, OnClick_Infomation);

        //left panel btn
        UIHelps.SetUIEventVoidDelegate(m_artifactGrowthBtn,OnClick_ArenaRewardBtn );
        UIHelps.SetUIEventVoidDelegate(m_kingWorshipBtn, OnClick_KingWorshipBtn);
        UIHelps.SetUIEventVoidDelegate(m_battleRecordBtn, OnClick_BattleRecordBtn);
        UIHelps.SetUIEventVoidDelegate(m_refreshOpponentBtn, OnClick_RefreshOpponentBtn);

        //center
        if (m_playerCardsFrameCenterOn != null)
        {
            // UICenterOnChild reports the centered card through this callback.
            m_playerCardsFrameCenterOn.onCenter = AdjustPlayerCardPos;
        }
    }

    /// <summary>
    /// Fills the fixed captions before any server data arrives; ShowLocalPlayerArenaInfo later
    /// replaces the status captions with "caption : value" text.
    /// </summary>
    private void InitFont()
    {
        SetLabel(m_artifactGrowthLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_ArtifactGrowth));
        SetLabel(m_kingWorshipLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_Worship));
        SetLabel(m_battleRecordLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_Challengerecordsfortoday));
        SetLabel(m_refreshOpponentLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_Refresh));
        //
        SetLabel(m_arenaRankLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_CurrentRanking));
        SetLabel(m_arenaChallengeCountLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_Challengestimes));
        SetLabel(m_arenaRewardTimeLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_NextTime));
        SetLabel(m_arenaBattleValueLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_NPC_Combat_intensity));
        SetLabel(m_arenaComboWinLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_Highest));
        SetLabel(m_arenaExploitLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_ArenaExploit));
        SetLabel(m_arenaTotalExploitLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_TotalExploit));
        SetLabel(m_arenaTotalWinLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_TotalWin));
        SetLabel(m_arenaCurComboWin_Label, TextManager.GetText_S(TextDef.ArtifactOfValour_cur_combowin));
        //
        DrawArenaPanelBG();
    }

    /// <summary>
    /// The null check keeps a second call from registering the handlers twice; the registration
    /// lives in m_msgReg until OnPreDestroy disposes it.
    /// </summary>
    private void RegNetMsgCallBack()
    {
        if (m_msgReg == null)
        {
            m_msgReg = new NetMessageReg(NetMessageReg.MakePair(MessageType.S2C_LadderTargetList, OnGS2U_LadderTargetList),
                NetMessageReg.MakePair(MessageType.S2C_Return_King_List, OnGS2U_ReturnKingList),
                NetMessageReg.MakePair(MessageType.SendPropList, OnGS2U_SendPropList),
                NetMessageReg.MakePair(MessageType.ACK_U2GS_RequestBattleNotes, OnGS2U_BattleNotes));
        }
    }

    /// <summary>
    /// Shared card background set by InitCardBgPic; the delegate below reads it at call time.
    /// </summary>
    Texture2D texture;
    private Action<int, PlayerCardComponent> m_challengePlayerCards_initCardBgPic = null;

    /// <summary>
    /// Builds the delegate once; because it captures the field rather than a value, it applies
    /// whatever texture InitCardBgPic last stored.
    /// </summary>
    private void DictForEachFunc()
    {
        if (m_challengePlayerCards_initCardBgPic == null)
        {
            m_challengePlayerCards_initCardBgPic = (_index, _comp) =>
            {
                if (_comp != null)
                {
                    UITexture cardBG = _comp.m_cardBG;
                    if (cardBG != null)
                    {
                        cardBG.mainTexture = texture;
                    }
                }
            };
        }
    }

    /// <summary>
    /// When the load finishes, the texture goes on the cards and into m_dynaUsedTextures only if
    /// the DailyPanel still exposes an arena panel; otherwise it is unloaded at once so it is not
    /// kept in memory.
    /// </summary>
    private void InitCardBgPic()
    {
        TextureLoader.AsyncLoadTexture(bgPath, (retObject) =>
        {
            texture = retObject as Texture2D;
            if (texture != null)
            {
                // 查询当前UI是否活跃
                var panel = Singleton<UIManager>.Instance.FindUISceneByType<DailyPanel>();
                // Null when no DailyPanel scene is found or its m_arenaPanel is null.
                var isActive = panel != null ? panel.m_arenaPanel : null;
                if (isActive != null)
                {
                    if (m_challengePlayerCards != null)
                    {
                        m_challengePlayerCards.ForEach(m_challengePlayerCards_initCardBgPic);
                        m_dynaUsedTextures.Add(texture);
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture); // 释放资源
                }
            }
        });
    }

    /// <summary>
    /// Arms a one-shot refresh for the next scene entry; the flag keeps repeated calls from adding
    /// the handler more than once.
    /// </summary>
    public static void SetEnterSceneFunc()
    {
        if (!ms_delegated)
        {
            ms_delegated = true;
            Sig.scene.slot_EnterScene += OnEnterScene;
        }
    }

    /// <summary>
    /// The map ID is ignored; the refresh runs only when the panel exists and is active in the
    /// hierarchy, otherwise the handler stays subscribed for a later entry.
    /// </summary>
    public static void OnEnterScene(int mapID)
    {
        if (ArenaPanel.Instance != null && ArenaPanel.Instance.gameObject.activeInHierarchy)
        {
            ArenaPanel.Instance.DoRefreshPanelByEnterScene();
        }
    }

    /// <summary>
    /// Requests a fresh target list, and battle notes only when that sub panel is visible, then
    /// unsubscribes and clears the flag so the subscription fires once.
    /// </summary>
    public void DoRefreshPanelByEnterScene()
    {
        Send_U2GS_FreshLadderTargetList();

        if (m_arenaBattleRecordSubPanel != null && m_arenaBattleRecordSubPanel.gameObject.activeInHierarchy)
        {
            Send_U2GS_RequestBattleNotes();
        }

        Sig.scene.slot_EnterScene -= OnEnterScene;
        ms_delegated = false;
    }

    /// <summary>
    /// Returns true when map 184 has no Mapsetting or when ResourcePatch finds its level asset
    /// file; it returns false only when the setting exists and that check fails, in which case
    /// OnClick_ChallengeBtn sends nothing.
    /// </summary>
    public static bool CheckAresExist()
    {
        Mapsetting mapSetting = Mapsetting.Get(msr_arenaMapID);

        return mapSetting == null || ResourcePatch.CheckSceneAssetFile(mapSetting.GetLevelName());
    }

    /// <summary>
    /// Write-only static switch. Setting true shows the card area only when none of the king
    /// worship, battle record or reward sub panels is active; setting false always hides it. Card
    /// animations restart whenever it ends up shown, and nothing happens while Instance is null.
    /// </summary>
    public static bool setCardShow
    {
        set
        {
            ArenaPanel instance = ArenaPanel.Instance;

            if (instance != null)
            {
                bool flag = true;
                Transform playerCardShowTrans = instance.m_playerCardShowTrans;
                if (value)
                {
                    if (instance.m_kingWorshipSubPanel != null && instance.m_kingWorshipSubPanel.gameObject.activeInHierarchy)
                    {
                        flag = false;
                    }
                    else if (instance.m_arenaBattleRecordSubPanel != null && instance.m_arenaBattleRecordSubPanel.gameObject.activeInHierarchy)
                    {
                        flag = false;
                    }
                    else if (instance.m_arenaRewardSubPanel != null && instance.m_arenaRewardSubPanel.gameObject.activeInHierarchy)
                    {
                        flag = false;
                    }
                }
                else
                {
                    flag = false;
                }
                if (playerCardShowTrans != null)
                {
                    playerCardShowTrans.gameObject.SetActive(flag);
                }

                if (flag)
                {
                    instance.ResetCardModelAnime();
                }
            }
        }
    }


    #region Btns
    /// <summary>
    /// Closing only deactivates the panel, so OnPreDestroy does not run here.
    /// </summary>
    private void OnClick_ClosePanel(GameObject go)
    {
        gameObject.SetActive(false);
    }

    private void OnClick_Infomation(GameObject go)
    {
    }

    /// <summary>
    /// DailyPanel is closed only when GlobalUI returns a WeaponImprovePanel; otherwise a warning is
    /// logged and nothing closes.
    /// </summary>
    private void OnClick_ArtifactGrowthBtn(GameObject go)
    {
        WeaponImprovePanel _panel = Game.GlobalUI.sharedInstance.Get<WeaponImprovePanel>(GlobalUI.GroupId.Default);
        if (_panel == null)
        {
            Debug.LogWarning("WeaponImprovePanel no exists");
        }
        else
        {
            // 关闭当前打开的竞技场面板
            UIHelps.CloseOpenedUIPanel<DailyPanel>();
        }
    }

    /// <summary>
    /// The reply is handled by OnGS2U_ReturnKingList, which stores the kings and opens the worship
    /// sub panel.
    /// </summary>
    private void OnClick_KingWorshipBtn(GameObject go)
    {
        Send_U2GS_RequestKingList();
    }

    /// <summary>
    /// The reply is handled by OnGS2U_BattleNotes, which opens the battle record sub panel.
    /// </summary>
    private void OnClick_BattleRecordBtn(GameObject go)
    {
        Send_U2GS_RequestBattleNotes();
    }

    /// <summary>
    /// The first press (or Start) creates the clocks and sends the open request; later presses send
    /// a refresh only when the cooldown clock reports OverTime.
    /// </summary>
    private void OnClick_RefreshOpponentBtn(GameObject go)
    {
        if (ms_refreshOpponentBtnCD == null)
        {
            DoInitChallengeTargetList();
        }
        else
        {
            DoFreshChallengeTargetList();
        }
    }

    /// <summary>
    /// Reads the PlayerArenaInfo that SetPlayerCardInfo stored on the button and asks for
    /// confirmation first. Real players are challenged by role ID; other entries by rank when a
    /// status exists, else by role ID when it is nonzero. For example, ID 5000 with rank 12 sends
    /// U2GS_ChallengeTargetByRank(12).
    /// </summary>
    private void OnClick_ChallengeBtn(GameObject sender)
    {
        ArenaData.PlayerArenaInfo passData = UICustomDataHolder.Get(sender).data as ArenaData.PlayerArenaInfo;
        if (passData != null)
        {
            ChallengeTagCostConfirm(() =>
            {
                if (CheckAresExist())
                {
                    if (passData != null && passData.m_playerCommonBaseInfo != null && CheckRoleIDIsPlayer(passData.m_playerCommonBaseInfo.m_playerID))
                    {
                        Send_U2GS_ChallengeTargetByRoleID(passData.m_playerCommonBaseInfo.m_playerID);
                    }
                    else
                    {
                        if (passData.m_playerArenaStatus != null)
                        {
                            Send_U2GS_ChallengeTargetByRank(passData.m_playerArenaStatus.m_arenaRank);
                        }
                        else
                        {
                            // ulong.MinValue is 0, so an entry with no status and role ID 0 sends
                            // no request.
                            if (passData.m_playerCommonBaseInfo != null && passData.m_playerCommonBaseInfo.m_playerID!=ulong.MinValue)
                            {
                                Send_U2GS_ChallengeTargetByRoleID(passData.m_playerCommonBaseInfo.m_playerID);
                            }
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// Shows the event's name as a system prompt message.
    /// </summary>
    private void OnClick_ArenaEventBtn(GameObject sender)
    {
        var mEventData = UICustomDataHolder.Get(sender).data as ArenaData.ArenaEventInfo;
        if (mEventData != null)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, mEventData.m_eventName);
        }
    }

	/// <summary>
	/// Delegates to the reward sub panel's own show handler; nothing happens when that sub panel
	/// was not found.
	/// </summary>
	private void OnClick_ArenaRewardBtn(GameObject go)
	{
        if (m_arenaRewardSubPanel != null)
        {
            m_arenaRewardSubPanel.OnClick_ShowArenaRewardSubPanel(null);
        }
	}
    #endregion

    #region Sends
    /// <summary>
    /// Sent from DoInitChallengeTargetList on the first refresh.
    /// </summary>
    private void Send_U2GS_OpenLadder1v1()
    {
        U2GS_OpenLadder1v1 msg = new U2GS_OpenLadder1v1();
        Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// Sent on later refreshes and after a scene entry; the reply arrives as GS2U_LadderTargetList.
    /// </summary>
    private void Send_U2GS_FreshLadderTargetList()
    {
        U2GS_FreshLadderTargetList msg = new U2GS_FreshLadderTargetList();
        Networker.Instance.SendMessage(msg);
    }

    public static void Send_U2GS_RequestKingList()
    {
        U2GS_RequestKingList msg = new U2GS_RequestKingList();
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Public and static, so code without a panel reference can start a challenge by role ID.
    /// </summary>
    public static void Send_U2GS_ChallengeTargetByRoleID(ulong roleID)
    {
        U2GS_ChallengeTargetByRoleID msg = new U2GS_ChallengeTargetByRoleID();
        msg.m_roleID = roleID;
        Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// Used for entries that are not real players but carry an arena status.
    /// </summary>
    private void Send_U2GS_ChallengeTargetByRank(uint arenaRank)
    {
        U2GS_ChallengeTargetByRank msg = new U2GS_ChallengeTargetByRank();
        msg.m_ranksort = arenaRank;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Only nonzero IDs above the player threshold are requested, so monster entries never produce
    /// this request.
    /// </summary>
    private void Send_U2GS_RequestPlayerInfo(ulong playerID)
    {
        if (playerID != ulong.MinValue && CheckRoleIDIsPlayer(playerID))
        {
            U2GS_RequestPlayerInfo msg = new U2GS_RequestPlayerInfo();
            msg.m_roleID = playerID;
            Networker.Instance.SendMessage(msg);
        }
    }

    private void Send_U2GS_RequestBattleNotes()
    {
        U2GS_RequestBattleNotes msg = new U2GS_RequestBattleNotes();
        Networker.Instance.SendMessage(msg);
    }
    #endregion

    #region RecvMsg
    /// <summary>
    /// ArenaData parses the message first, then the visible window is redrawn from index 0 and,
    /// when the local player's info is present, the status labels are refilled.
    /// </summary>
    private void OnGS2U_LadderTargetList(BaseMessage msg)
    {
        if (msg == null) //param check (must those)
            return;

        var m = msg as GS2U_LadderTargetList;
        if (m == null)
            return;

        if (m_arenaData != null)
        {
            m_arenaData.SetChallengePlayerArenaInfos(m);
            //
            if (m_arenaData != null)
            {
                List<ArenaData.PlayerArenaInfo> challengeInfos = m_arenaData.m_challengePlayerArenaInfos;
                if (challengeInfos != null)
                {
                    CreatePlayerCardComponents(challengeInfos);
                }
                if (m_arenaData.m_localPlayerArenaInfo != null)
                {
                    ShowLocalPlayerArenaInfo();
                }
            }
        }
    }

    /// <summary>
    /// The king list is stored, the worship sub panel is opened and filled, then a player info
    /// request goes out for each king; OnGS2U_SendPropList matches the returned data to these
    /// entries by role ID.
    /// </summary>
    private void OnGS2U_ReturnKingList(BaseMessage msg)
    {
        if (msg == null) //param check (must those)
            return;

        var m = msg as GS2U_ReturnKingList;

        if (m != null && m_arenaData != null)
        {
            m_arenaData.SetKingPlayerArenaInfos(m);
        }
        //
        if (m_kingWorshipSubPanel != null)
        {
            m_kingWorshipSubPanel.OnClick_ShowKingWorshipPanel(null);
            //
            if (m_arenaData != null)
            {
                m_kingWorshipSubPanel.SetKingPlayerCards(m_arenaData.m_kingPlayerArenaInfos);
            }
            //
            if (m_arenaData.m_kingPlayerArenaInfos != null)
            {
                m_arenaData.m_kingPlayerArenaInfos.ForEach(
                    delegate (ArenaData.PlayerArenaInfo _arenaInfo)
                    {
                        if (_arenaInfo != null && _arenaInfo.m_playerCommonBaseInfo != null)
                        {
                            Send_U2GS_RequestPlayerInfo(_arenaInfo.m_playerCommonBaseInfo.m_playerID);
                        }
                    }
                );
            }
        }
    }

    /// <summary>
    /// Merges per-player data into whichever king and challenger entries have the same role ID.
    /// Each king card is redrawn with toInitModel true whether or not its entry matched; a
    /// challenger card is redrawn only when its m_tempRoleID matches, so its model can now be built
    /// with equipment known.
    /// </summary>
    private void OnGS2U_SendPropList(BaseMessage msg)
    {
        if (msg == null) //param check (must those)
            return;

        var m = msg as GS2U_SendPropList;
        if (m == null)
            return;

        if (m_arenaData != null && m_arenaData.m_kingPlayerArenaInfos != null)
        {
            for (int i = 0; i < m_arenaData.m_kingPlayerArenaInfos.Count; ++i)
            {
                var _kingPlayerArenaInfo = m_arenaData.m_kingPlayerArenaInfos[i];
                if (_kingPlayerArenaInfo != null && _kingPlayerArenaInfo.m_playerCommonBaseInfo != null && _kingPlayerArenaInfo.m_playerCommonBaseInfo.m_playerID == m.m_roleID)
                {
                    if (_kingPlayerArenaInfo.m_playerCommonBaseInfo != null)
                    {
                        _kingPlayerArenaInfo.m_playerCommonBaseInfo.SetData(m);
                    }
                }               
                m_kingWorshipSubPanel.SetKingPlayerCard(_kingPlayerArenaInfo, true);
            }
        }
        //
        if (m_arenaData != null && m_arenaData.m_challengePlayerArenaInfos != null)
        {
            for (int i = 0; i < m_arenaData.m_challengePlayerArenaInfos.Count; ++i)
            {
                var _challengePlayerArenaInfos = m_arenaData.m_challengePlayerArenaInfos[i];
                if (_challengePlayerArenaInfos != null && _challengePlayerArenaInfos.m_playerCommonBaseInfo != null && _challengePlayerArenaInfos.m_playerCommonBaseInfo.m_playerID == m.m_roleID)
                {
                    if (_challengePlayerArenaInfos.m_playerCommonBaseInfo != null)
                    {
                        _challengePlayerArenaInfos.m_playerCommonBaseInfo.SetData(m);
                        //
                        if (m_challengePlayerCards != null)
                        {
                            // Card keys are slot indices 0 to Count minus 1, so TryGetValue by j
                            // walks every slot.
                            for (int j = 0; j < m_challengePlayerCards.Count; ++j)
                            {
                                PlayerCardComponent _challengePlayerCardComponent = null;
                                m_challengePlayerCards.TryGetValue(j, out _challengePlayerCardComponent);
                                if (_challengePlayerCardComponent != null && _challengePlayerCardComponent.m_tempRoleID == m.m_roleID)
                                {
                                    _challengePlayerCardComponent.SetPlayerCardInfo(_challengePlayerArenaInfos, null, OnClick_ChallengeBtn, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both name fields in both lists are localized in place before the message reaches the sub
    /// panel, so the sub panel receives display-ready names.
    /// </summary>
    private void OnGS2U_BattleNotes(BaseMessage msg)
    {
        if (msg == null) //param check (must those)
            return;

        var m = msg as GS2U_BattleNotes;
        if (m == null)
            return;

        if (m.m_lsInfo != null)
        {
            for (int i = 0; i < m.m_lsInfo.Count; ++i)
            {
                m.m_lsInfo[i].m_roleName = ServerStrings.Localize(m.m_lsInfo[i].m_roleName);
                m.m_lsInfo[i].m_targetName = ServerStrings.Localize(m.m_lsInfo[i].m_targetName);
            }
        }

        if (m.m_selfInfo != null)
        {
            for (int i = 0; i < m.m_selfInfo.Count; ++i)
            {
                m.m_selfInfo[i].m_roleName = ServerStrings.Localize(m.m_selfInfo[i].m_roleName);
                m.m_selfInfo[i].m_targetName = ServerStrings.Localize(m.m_selfInfo[i].m_targetName);
            }
        }

        if (m_arenaBattleRecordSubPanel != null)
        {
            m_arenaBattleRecordSubPanel.OnClick_ShowBattleRecordPanel(null);
            m_arenaBattleRecordSubPanel.SetBattleNotes(m);
        }
    }
    #endregion

    /// <summary>
    /// The clocks must exist before the request so the cooldown starts with the first load.
    /// </summary>
    private void DoInitChallengeTargetList()
    {
        CheckClockInit();
        Send_U2GS_OpenLadder1v1();
    }

    /// <summary>
    /// Does nothing while the cooldown clock has not reported OverTime, so a press during the
    /// countdown is ignored.
    /// </summary>
    private void DoFreshChallengeTargetList()
    {
        if (ms_refreshOpponentBtnCD != null && ms_refreshOpponentBtnCD.OverTime())
        {
            CheckClockInit();
            Send_U2GS_FreshLadderTargetList();
        }
    }

    /// <summary>
    /// Creates each clock only once: the 1-second ticker with RefreshOpponentBtnCDShow as its
    /// callback, and the 5-second cooldown clock whose callback re-arms its own alarm. Each is
    /// armed with SetAlarm, then the button label is redrawn straight away.
    /// </summary>
    private void CheckClockInit()
    {
        if (ms_ticker == null)
        {
            ms_ticker = new Clocks(1f, false, null, RefreshOpponentBtnCDShow);
            ms_ticker.SetAlarm();
        }
        if (ms_refreshOpponentBtnCD == null)
        {
            ms_refreshOpponentBtnCD = new Clocks(msr_timerInterval, false, null, () =>
            {
                if (ms_refreshOpponentBtnCD != null)
                {
                    ms_refreshOpponentBtnCD.SetAlarm();
                }
            });
            ms_refreshOpponentBtnCD.SetAlarm();
        }
        RefreshOpponentBtnCDShow();
    }

    private void InitCacheDatas()
    {
    }

    #region CommonAPI
    /// <summary>
    /// Null labels are skipped, so lookups that failed in InitPanelObjs are harmless here.
    /// </summary>
    private void SetLabel(UILabel label, string msg)
    {
        if (label != null)
        {
            label.text = msg;
        }
    }

    /// <summary>
    /// The text is wrapped in the colour markup from GetUILabelColorStr.
    /// </summary>
    private void SetLabel(UILabel label, string msg, Color color)
    {
        if (label != null)
        {
            label.text = UIHelps.GetUILabelColorStr(msg, color);
        }
    }

    /// <summary>
    /// Builds "head : info" before colouring, e.g. head "Rank" and info "12" give "Rank : 12"; it
    /// is static so the nested card class can use it.
    /// </summary>
    private static void SetCommonLabelText(UILabel label, string head, string info, Color color)
    {
        if (label != null)
        {
            string totalStr = string.Format("{0} : {1}", head, info);
            label.text = UIHelps.GetUILabelColorStr(totalStr, color);
        }
    }

    /// <summary>
    /// Reparents the transform under the garbage node; nothing happens when either is null.
    /// </summary>
    private void MoveGameObjectToGarbageNode(Transform tagTran)
    {
        if (m_garbageNode != null && tagTran != null)
        {
            tagTran.parent = m_garbageNode;
        }
    }
    #endregion

    #region SroolGrid Part
    /// <summary>
    /// Sets repositionNow on both grids and resets both scroll views so content returns to its
    /// start position.
    /// </summary>
    private void RepositionAllScrollGrid()
    {
        //ScrollGrid "card"
        if (m_playerCardsShowFrameContainerGrid != null)
        {
            this.m_playerCardsShowFrameContainerGrid.repositionNow = true;
        }
        if (m_playerCardsShowFrameUIScrollView != null)
        {
            m_playerCardsShowFrameUIScrollView.ResetPosition();
        }

        //ScrollGrid "playbranches"
        if (m_playBranchesContainerGrid != null)
        {
            m_playBranchesContainerGrid.repositionNow = true;
        }
        if (m_playBranchesUIScrollView != null)
        {
            m_playBranchesUIScrollView.ResetPosition();
        }
    }

    private void ReCenterScrollGrid(int index = 1)
    {
        // nothing to do
    }

    /// <summary>
    /// Centers only when obj differs from the currently centered object, so a repeated call does
    /// not restart the centering.
    /// </summary>
    private void SetCenterObj(GameObject obj)
    {
        if (obj != null && m_playerCardsFrameCenterOn != null && m_playerCardsFrameCenterOn.centeredObject != obj)
        {
            m_playerCardsFrameCenterOn.CenterOn(obj.transform);
        }
    }

    /// <summary>
    /// Receives the centered card from UICenterOnChild.onCenter, as bound in InitPanelObjFuncs.
    /// </summary>
    private void AdjustPlayerCardPos(GameObject centerobj)
    {
    }
    #endregion

    /// <summary>
    /// IDs above 100000000 count as real players; smaller ones are handled as monster entries whose
    /// ID is used as a monster ID. For example, 100000001 gives true and 100000000 gives false.
    /// </summary>
    public static bool CheckRoleIDIsPlayer(ulong roleID)
    {
        return (roleID > 100000000) ? true : false;
    }

    #region CreateLocalPlayerArenaInfo API
    /// <summary>
    /// The argument is not read; the cards are redrawn from index 0 using the list held in
    /// m_arenaData.
    /// </summary>
    private void CreatePlayerCardComponents(List<ArenaData.PlayerArenaInfo> challengeInfos)
    {
        WrappedMoveFunc(0);
    }

    /// <summary>
    /// Fills each status label as "caption : value". Challenges left are max minus current, e.g. 10
    /// and 3 show "7"; exploit is shown as the value followed by "/" and the localized time unit
    /// text.
    /// </summary>
    private void ShowLocalPlayerArenaInfo()
    {
        if (m_arenaData != null)
        {
            var playerArenaInfo = m_arenaData.m_localPlayerArenaInfo;
            if (playerArenaInfo != null)
            {
                if (playerArenaInfo.m_playerCommonBaseInfo != null)
                {
                }

                if (playerArenaInfo.m_playerArenaStatus != null)
                {
                    m_arenaRankLabel.text = UIHelps.GetUILabelColorStr(
                        string.Format(TextManager.GetText_S(TextDef.ArtifactOfValour_RankLabel), playerArenaInfo.m_playerArenaStatus.m_arenaRank)
                        , Color.white);
                    SetCommonLabelText(m_arenaChallengeCountLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_Challengestimes)
                        , (playerArenaInfo.m_playerArenaStatus.m_arenaMaxChallengeCount - playerArenaInfo.m_playerArenaStatus.m_arenaCurChallengeCount).ToString()
                        , Color.white);
                    // Draws the countdown at once instead of waiting for the next ticker interval.
                    RefreshRewardTime();
                    SetCommonLabelText(m_arenaBattleValueLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_NPC_Combat_intensity), playerArenaInfo.m_playerArenaStatus.m_arenaBattleValue.ToString(), Color.white);
                    SetCommonLabelText(m_arenaComboWinLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_Highest), playerArenaInfo.m_playerArenaStatus.m_arenaMaxComboWin.ToString(), Color.white);
                    SetCommonLabelText(m_arenaExploitLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_ArenaExploit), string.Format("{0}/{1}", playerArenaInfo.m_playerArenaStatus.m_arenaExploit.ToString(), TextManager.GetText_S(TextDef.ArtifactOfValour_Time)), Color.white);
                    SetCommonLabelText(m_arenaTotalExploitLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_TotalExploit), playerArenaInfo.m_playerArenaStatus.m_arenaTotalExploit.ToString(), Color.white);
                    SetCommonLabelText(m_arenaTotalWinLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_TotalWin), playerArenaInfo.m_playerArenaStatus.m_arenaTotalWin.ToString(), Color.white);
                    SetCommonLabelText(m_arenaCurComboWin_Label, TextManager.GetText_S(TextDef.ArtifactOfValour_cur_combowin), playerArenaInfo.m_playerArenaStatus.m_arenaCurComboWin.ToString(), Color.white);
                }
            }
        }
    }

    /// <summary>
    /// Treats the cooldown clock's Interval as seconds elapsed. At 5 or more the button is enabled,
    /// white and plainly labelled; below it is disabled, grey and shows the seconds left rounded
    /// up, e.g. Interval 2.3 gives Ceil(2.7) = 3 and the label "(refresh text)(3c)".
    /// </summary>
    private void RefreshOpponentBtnCDShow()
    {
        if (ms_refreshOpponentBtnCD != null && m_refreshOpponentLabel != null && m_refreshOpponentBtn != null)
        {
            float timeProcess = ms_refreshOpponentBtnCD.Interval;
            BoxCollider boxCollider = m_refreshOpponentBtn.GetComponent<BoxCollider>();
            UISprite refreshOpponentButton = m_refreshOpponentBtn.GetComponent<UISprite>();
            //
            string refreshShow = TextManager.GetText_S(TextDef.ArtifactOfValour_Refresh);
            //
            if (timeProcess >= msr_timerInterval)
            {
                if (boxCollider != null)
                {
                    boxCollider.enabled = true;
                }
                if (refreshOpponentButton != null)
                {
                    refreshOpponentButton.color = Color.white;
                }
                m_refreshOpponentLabel.text = refreshShow;
            }
            else
            {
                if (boxCollider != null)
                {
                    boxCollider.enabled = false;
                }
                if (refreshOpponentButton != null)
                {
                    refreshOpponentButton.color = Color.gray;
                }
                m_refreshOpponentLabel.text = string.Format("{0}({1}c)", refreshShow, Mathf.Ceil(msr_timerInterval - timeProcess).ToString());
            }
        }
    }

    /// <summary>
    /// Formats the remaining seconds as hh:mm:ss via TimeSpan, e.g. 3725 gives 01:02:05; only the
    /// Hours part is shown, so 90000 seconds (25 hours) reads 01:00:00. Each call then lowers the
    /// count by one, and at 0 asks for a refresh, which the cooldown may still block.
    /// </summary>
    private void RefreshRewardTime()
    {
        if (m_arenaData != null && m_arenaData.m_localPlayerArenaInfo != null)
        {
            uint time = m_arenaData.m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaRewardTime;
            TimeSpan timeSpan = TimeSpan.FromSeconds((double)time);
            string resTimeString = string.Format("{0}:{1}:{2}", timeSpan.Hours.ToString("#00"), timeSpan.Minutes.ToString("#00"), timeSpan.Seconds.ToString("#00"));
            SetCommonLabelText(m_arenaRewardTimeLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_NextTime), resTimeString, Color.white);

            if (m_arenaData.m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaRewardTime > 0)
            {
                m_arenaData.m_localPlayerArenaInfo.m_playerArenaStatus.m_arenaRewardTime--;
            }
            else
            {
                DoFreshChallengeTargetList();
            }
        }
    }
    #endregion

    #region PlayerCardComponentBtn Part
    public static void ChallengeTagCostConfirm(Action func)
    {
        // Formatted with no arguments; this default text is used when there is no panel, no local
        // status or no cost.
        string confirmString = string.Format(TextManager.GetText_S(TextDef.ArtifactOfValour_DoYou), new object[0]);
        if (Instance != null)
        {
            if (Instance.arenaData != null)
            {
                ArenaData.PlayerArenaInfo playerArenaInfo = Instance.arenaData.m_localPlayerArenaInfo;
                // Only a positive money cost replaces the default text with a cost message.
                if (playerArenaInfo != null && playerArenaInfo.m_playerArenaStatus != null
                    && playerArenaInfo.m_playerArenaStatus.m_arenaChallengeMoneyCost > 0)
                {
                    string wealthType = string.Empty;
                    string wealthAmount = string.Empty;
                    //
                    WealthType costWealthType = (WealthType)playerArenaInfo.m_playerArenaStatus.m_arenaChallengeCostMoneyType;
                    // Bound gold and bound diamond are named as plain gold and diamond in the
                    // message.
                    if (costWealthType == WealthType.BindGold)
                    {
                        costWealthType = WealthType.Gold;
                    }
                    if (costWealthType == WealthType.BindDiamond)
                    {
                        costWealthType = WealthType.Diamond;
                    }
                    wealthType = RoleDefine.GetNameOfWealthyType((int)costWealthType);
                    wealthAmount = playerArenaInfo.m_playerArenaStatus.m_arenaChallengeMoneyCost.ToString();
                    //
                    confirmString = string.Format(TextManager.GetText_S(TextDef.ArtifactOfValour_YouNeedCost), UIHelps.GetUILabelColorStr(wealthAmount, Color.green), wealthType);
                }
            }
        }
        
        // func runs only on Confirm; Cancel has no action, so nothing is sent.
        LeveledMessageBox.Get(
            288,
            confirmString,
            TextManager.GetText_S(TextDef.Confirm),
            (_go) =>
            {
                if (func != null)
                {
                    func();
                }
            },
            TextManager.GetText_S(TextDef.Cancel),
            null);
    }

    /// <summary>
    /// onClick is cleared first so repeated calls never stack handlers. A clickable button gets
    /// func and a white sprite; otherwise it stays unbound with a grey sprite. The collider follows
    /// the same flag.
    /// </summary>
    private void SetBtnClickable(GameObject btn, bool clickable, UIEventListener.VoidDelegate func)
    {
        if (btn != null)
        {
            UIEventListener.Get(btn).onClick = null;
            if (clickable)
            {
                UIHelps.SetUIEventVoidDelegate(btn, func);
                //
                UISprite btnSprite = btn.GetComponent<UISprite>();
                if (btnSprite != null)
                {
                    btnSprite.color = Color.white;
                }
            }
            else
            {
                UISprite btnSprite = btn.GetComponent<UISprite>();
                if (btnSprite != null)
                {
                    btnSprite.color = Color.gray;
                }
            }
            SetBoxCollider(btn, clickable);
        }
    }

    private void SetBoxCollider(GameObject btn, bool active)
    {
        if (btn != null)
        {
            BoxCollider box = btn.GetComponent<BoxCollider>();
            if (box != null)
            {
                box.enabled = active;
            }
        }
    }
    #endregion

    /// <summary>
    /// Left moves the window back by 3 and right forward by 3; the lambdas read
    /// m_challengeCurrentIndex when clicked, and WrappedMoveFunc clamps the result.
    /// </summary>
    private void SetChallengeCardMoveUI(bool leftMovable, bool rightMovable)
    {
        SetBtnClickable(m_moveLeftBtn, leftMovable, (_go) =>
        {
            WrappedMoveFunc(m_challengeCurrentIndex - msr_showPlayerObjCount);
        });
        SetBtnClickable(m_moveRightBtn, rightMovable, (_go) =>
        {
            WrappedMoveFunc(m_challengeCurrentIndex + msr_showPlayerObjCount);
        });
    }

    /// <summary>
    /// Clamps the window start and sets which moves are possible. With 3 or fewer cards the index
    /// is 0 and both moves are off. With 7 cards: index 3 stays 3 (3+3 &lt; 7) with both on; index
    /// 6 becomes 4 with right off; index -3 becomes 0 with left off.
    /// </summary>
    private void CheckChallengeCardCanMove(int cardCount, int settingIndex, ref bool moveLeft, ref bool moveRight)
    {
        moveLeft = true;
        moveRight = true;
        if (cardCount <= msr_showPlayerObjCount)
        {
            m_challengeCurrentIndex = 0;
            moveLeft = false;
            moveRight = false;
        }
        else
        {
            if (settingIndex <= 0)
            {
                m_challengeCurrentIndex = 0;
                moveLeft = false;
            }
            else if ((settingIndex + msr_showPlayerObjCount) >= cardCount)
            {
                m_challengeCurrentIndex = (cardCount - msr_showPlayerObjCount);
                moveRight = false;
            }
            else
            {
                m_challengeCurrentIndex = settingIndex;
            }
        }
    }

    /// <summary>
    /// Fills the three slots from the clamped start index, and slots past the list end are hidden
    /// by passing a null info. A player entry without an equipment list is drawn without a model
    /// and its info is requested; a monster entry gets its model straight away.
    /// </summary>
    private void WrappedMoveFunc(int settingIndex)
    {
        bool moveLeft = true;
        bool moveRight = true;
        if (m_arenaData != null && m_arenaData.m_challengePlayerArenaInfos != null)
        {
            CheckChallengeCardCanMove(m_arenaData.m_challengePlayerArenaInfos.Count, settingIndex, ref moveLeft, ref moveRight);
            SetChallengeCardMoveUI(moveLeft, moveRight);
            //
            for (int i = 0; i < msr_challengeComponentCount; ++i)
            {
                int tagIndex = i + m_challengeCurrentIndex;
                if (tagIndex < m_arenaData.m_challengePlayerArenaInfos.Count)
                {
                    ArenaData.PlayerArenaInfo playerArenaInfo = m_arenaData.m_challengePlayerArenaInfos[tagIndex];
                    if (playerArenaInfo != null)
                    {
                        var baseInfo = playerArenaInfo.m_playerCommonBaseInfo;
                        if (baseInfo != null)
                        {
                            if (CheckRoleIDIsPlayer(baseInfo.m_playerID))
                            {
                                // A null m_equipIDList means the player's details have not arrived
                                // yet; OnGS2U_SendPropList redraws the card once they do.
                                bool localBaseInfoExist = (baseInfo.m_equipIDList != null);
                                m_challengePlayerCards[i].SetPlayerCardInfo(playerArenaInfo, null, OnClick_ChallengeBtn, localBaseInfoExist);
                                if (localBaseInfoExist == false)
                                {
                                    Send_U2GS_RequestPlayerInfo(baseInfo.m_playerID);
                                }
                            }
                            else
                            {
                                m_challengePlayerCards[i].SetPlayerCardInfo(playerArenaInfo, null, OnClick_ChallengeBtn, true);
                            }
                        }
                    }
                }
                else
                {
                    m_challengePlayerCards[i].SetPlayerCardInfo(null, null, null, false);
                }
            }
        }
    }

    /// <summary>
    /// Unfolding plays the tween in reverse, binds the status sprite, mask and tip to
    /// FoldLocalPlayerStatus, and enables the mask collider so a click on the mask folds the area
    /// again.
    /// </summary>
    private void UnFoldLocalPlayerStatus(GameObject go)
    {
        if (m_localPlayerStatusTween != null)
        {
            m_localPlayerStatusTween.PlayReverse();
        }
        if (m_playerArenaStatusSP != null)
        {
            UIEventListener.Get(m_playerArenaStatusSP.gameObject).onClick = null;
            UIHelps.SetUIEventVoidDelegate(m_playerArenaStatusSP, FoldLocalPlayerStatus);
            UIHelps.CreateMaskCollider(m_playerArenaStatusSP.gameObject);
        }
        //
        if (m_playerStatsuFoldMask != null)
        {
            UIHelps.SetUIEventVoidDelegate(m_playerStatsuFoldMask, FoldLocalPlayerStatus);
            UIHelps.CreateMaskCollider(m_playerStatsuFoldMask.gameObject);
            BoxCollider collider = m_playerStatsuFoldMask.GetComponent<BoxCollider>();
            if (collider != null)
            {
                collider.enabled = true;
            }
        }
        //
        if (m_tip != null)
        {
            UIEventListener.Get(m_tip).onClick = null;
            UIHelps.SetUIEventVoidDelegate(m_tip, FoldLocalPlayerStatus);
            // 360 degrees about z is the same as no rotation, so the tip points up when unfolded;
            // folding turns it to 180.
            m_tip.transform.rotation = Quaternion.Euler(Vector3.forward * 360f);
        }
    }

    /// <summary>
    /// Folding plays the tween forward, rebinds the clicks to UnFoldLocalPlayerStatus, fits the
    /// sprite's collider to its new size and turns off the mask collider.
    /// </summary>
    private void FoldLocalPlayerStatus(GameObject go)
    {
        if (m_localPlayerStatusTween != null)
        {
            m_localPlayerStatusTween.PlayForward();
        }
        if (m_playerArenaStatusSP != null)
        {
            UIEventListener.Get(m_playerArenaStatusSP.gameObject).onClick = null;
            UIHelps.SetUIEventVoidDelegate(m_playerArenaStatusSP, UnFoldLocalPlayerStatus);
            //
            UIHelps.AdjustColliderToMatch(m_playerArenaStatusSP.gameObject);
        }
        //
        if (m_playerStatsuFoldMask != null)
        {
            BoxCollider collider = m_playerStatsuFoldMask.GetComponent<BoxCollider>();
            if (collider != null)
            {
                collider.enabled = false;
            }
        }
        //
        if (m_tip != null)
        {
            UIEventListener.Get(m_tip).onClick = null;
            UIHelps.SetUIEventVoidDelegate(m_tip, UnFoldLocalPlayerStatus);
            m_tip.transform.rotation = Quaternion.Euler(Vector3.forward * 180f);
        }
    }

    /// <summary>
    /// "MiniFloat" starts only when the tip animation is not already playing, so a running loop is
    /// not restarted; each card then replays its idle clip.
    /// </summary>
    public void ResetCardModelAnime()
    {
        if (m_tip != null)
        {
            Animation tipAni = m_tip.GetComponent<Animation>();
            if (tipAni != null && !tipAni.isPlaying)
            {
                tipAni.Play("MiniFloat");
            }
        }
        if (m_challengePlayerCards != null)
        {
            m_challengePlayerCards.ForEach(m_challengePlayerCards_resetCardModelAnime);
        }
    }

    /// <summary>
    /// The callback DrawArenaPanelBG_SyncReadTexture handles the case where the widget was released
    /// before loading ended.
    /// </summary>
    private void DrawArenaPanelBG()
    {
        if (m_bg != null)
        {
            UIHelps.DrawTexture_Async(m_bg.gameObject, msr_arenaPanel_bgTexturePath, null, DrawArenaPanelBG_SyncReadTexture, false);
        }
    }

    private void ReleaseArenaPanelBG()
    {
        if (m_bg != null)
        {
            UIHelps.UnloadTexture(ref m_bg);
        }
    }

    /// <summary>
    /// Frees each card's model; the card nodes themselves stay in the hierarchy.
    /// </summary>
    private void ReleaseArenaCards()
    {
        if (m_challengePlayerCards != null)
        {
            m_challengePlayerCards.ForEach(m_challengePlayerCards_unLoad);
        }
    }

    /// <summary>
    /// Acts only when m_bg has become null before the load finished; the loaded texture is then
    /// unloaded so nothing keeps it.
    /// </summary>
    private void DrawArenaPanelBG_SyncReadTexture(UnityEngine.Object _texture)
    {
        if (m_bg == null)
        {
            Texture2D loadedTexture = _texture as Texture2D;
            TextureLoader.UnloadTexture(ref loadedTexture);
        }
    }

    /// <summary>
    /// Binds one card node: labels, challenge button, model anchor and the player or monster model
    /// shown in it. Each fill call rebuilds the model from scratch, and UpdateUISkin must be called
    /// every frame to animate and reposition it.
    /// </summary>
    public class PlayerCardComponent
    {
        private UIWidget m_cardInnerSizeUIWidget;
        public GameObject m_rootGameObj;
        public GameObject m_challengeBtn;
        public Transform m_anchor;
        public UITexture m_playerIcon;
        public UITexture m_cardBG;
        public UILabel m_nameLabel;
        public UILabel m_levelLabel;
        public UILabel m_arenaRankLabel;
        public UILabel m_battltValueLabel;
        public UILabel m_battleAppendMsgLabel;
        public UILabel m_challengeLabel;
        public UISprite m_challengeBtnSprite;
        //
        public UILabel m_honour;
        public UILabel m_kingWorshipCount_Label;
        //

        private int m_frameCounter = 10;
        /// <summary>
        /// Height used to fit the model; 200 applies until the anchor widget is found, and its
        /// height replaces it afterwards.
        /// </summary>
        private float m_cardInnerSize = 200f;
        private RoleSkinUI m_roleSkinUi;
        private MonsterSkinUI m_monsterSkinUI;
        //
        public ulong m_tempRoleID;
        /// <summary>
        /// Set for a single UpdateUISkin call when the frame counter wraps.
        /// </summary>
        private bool postUI = false;

        public PlayerCardComponent(GameObject rootGO)
        {
            if (rootGO != null)
            {
                m_rootGameObj = rootGO;
                Transform rootTrans = rootGO.transform;
                //
                m_challengeBtn = UIHelps.GetGameObject(rootTrans, "Contents/Challenge_Btn");
                m_anchor = rootTrans.FindChild("Contents/Anchor");
                // Reads the anchor widget's height before any model can be built, so the first
                // model fits the card.
                SetUISize(m_anchor);
                //
                m_cardBG = UIHelps.GetComponentInChild<UITexture>(rootTrans, "Contents");
                m_nameLabel = UIHelps.GetComponentInChild<UILabel>(rootTrans, "Contents/Name");
                m_levelLabel = UIHelps.GetComponentInChild<UILabel>(rootTrans, "Contents/Lv/Label");
                m_playerIcon = UIHelps.GetComponentInChild<UITexture>(rootTrans, "Contents/Icon");
                m_arenaRankLabel = UIHelps.GetComponentInChild<UILabel>(rootTrans, "Contents/ArenaRank_Label");
                m_battltValueLabel = UIHelps.GetComponentInChild<UILabel>(rootTrans, "Contents/BattltValue_Label");
                m_battleAppendMsgLabel = UIHelps.GetComponentInChild<UILabel>(rootTrans, "Contents/BattltAppendMsg_Label");
                if (m_battleAppendMsgLabel != null)
                {
                    // Hidden until an entry carries an append message.
                    m_battleAppendMsgLabel.enabled = false;
                }
                m_challengeLabel = UIHelps.GetComponentInChild<UILabel>(rootTrans, "Contents/Challenge_Btn/Label");
                m_challengeBtnSprite = UIHelps.GetComponentInChild<UISprite>(rootTrans, "Contents/Challenge_Btn");
                //
                m_honour = UIHelps.GetComponentInChild<UILabel>(rootTrans, "Contents/Honour");
                m_kingWorshipCount_Label = UIHelps.GetComponentInChild<UILabel>(rootTrans, "Contents/KingWorshipCount_Label");
                //
                var content = UIHelps.GetGameObject(rootTrans, "Contents");
                if (content != null)
                {
                    // Dragging the card contents turns the model via OnDrag_whirl.
                    UIEventListener.Get(content).onDrag = OnDrag_whirl;
                }
            }
        }

        /// <summary>
        /// Hides the card when the info is null and always clears the old click handler and data
        /// first, so a previous entry's data never stays on the button. It then fills the labels,
        /// binds the button with the new info, and rebuilds the model when toInitModel is true.
        /// </summary>
        public void SetPlayerCardInfo(ArenaData.PlayerArenaInfo playerArenaInfo, string challengeBtnStr, UIEventListener.VoidDelegate challengeBtnFunc, bool toInitModel)
        {
            if (m_rootGameObj != null)
            {
                m_rootGameObj.SetActive(playerArenaInfo != null);
            }
            //清除原有的点击事件
            UIEventListener.Get(m_challengeBtn).onClick = null;
            UICustomDataHolder.Get(m_challengeBtn).data = null;
            //
            if (playerArenaInfo != null)//Normal Cards
            {
                if (playerArenaInfo.m_playerCommonBaseInfo != null)
                {
                    if (m_nameLabel != null)
                    {
                        m_nameLabel.text = UIHelps.GetUILabelColorStr(playerArenaInfo.m_playerCommonBaseInfo.m_playerName, Color.white);
                    }
                    if (m_levelLabel != null)
                    {
                        m_levelLabel.text = UIHelps.GetUILabelColorStr(playerArenaInfo.m_playerCommonBaseInfo.m_level.ToString(), Color.white);
                    }
                    m_tempRoleID = playerArenaInfo.m_playerCommonBaseInfo.m_playerID;
                }
                //
                if (playerArenaInfo.m_playerArenaStatus != null)
                {
                    m_arenaRankLabel.text = UIHelps.GetUILabelColorStr(
                        string.Format(TextManager.GetText_S(TextDef.ArtifactOfValour_RankLabel), playerArenaInfo.m_playerArenaStatus.m_arenaRank)
                        , Color.white);
                    SetCommonLabelText(m_battltValueLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_NPC_Combat_intensity), playerArenaInfo.m_playerArenaStatus.m_arenaBattleValue.ToString(), Color.white);
                    if (m_battleAppendMsgLabel != null)
                    {
                        if (!string.IsNullOrEmpty(playerArenaInfo.m_playerArenaStatus.m_arenaAppendMsg))
                        {
                            m_battleAppendMsgLabel.enabled = true;
                            m_battleAppendMsgLabel.text = UIHelps.GetUILabelColorStr(playerArenaInfo.m_playerArenaStatus.m_arenaAppendMsg, Color.red);
                        }
                        else
                        {
                            m_battleAppendMsgLabel.enabled = false;
                        }
                    }
                }

            }
            else// None Cards
            {
                if (m_nameLabel != null)
                {
                    m_nameLabel.text = string.Empty;
                }
                if (m_levelLabel != null)
                {
                    m_levelLabel.text = string.Empty;
                }
                SetCommonLabelText(m_arenaRankLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_CurrentRanking), string.Empty, Color.white);
                SetCommonLabelText(m_battltValueLabel, TextManager.GetText_S(TextDef.ArtifactOfValour_NPC_Combat_intensity), string.Empty, Color.white);
                if (m_battleAppendMsgLabel != null)
                {
                    m_battleAppendMsgLabel.enabled = false;
                }
            }



            if (m_challengeBtn != null)
            {
                // The info is stored even when null, and challengeBtnFunc is bound as given, so an
                // emptied card gets a null handler.
                UICustomDataHolder.Get(m_challengeBtn).data = playerArenaInfo;
                UIHelps.SetUIEventVoidDelegate(m_challengeBtn, challengeBtnFunc);
            }

            if (m_challengeLabel != null)
            {
                // A null challengeBtnStr falls back to the localized Challenge text.
                m_challengeLabel.text = (challengeBtnStr != null) ? challengeBtnStr : TextManager.GetText_S(TextDef.ArtifactOfValour_Challenge);
            }

            AutoInitTargetModel(playerArenaInfo, toInitModel);
        }

        /// <summary>
        /// Worship variant of the fill. The card stays visible when empty and shows the NoOne name
        /// with a blank worship count; the button is bound only for a real entry.
        /// ResetKingWorshipBtn runs last to set whether the button can be pressed.
        /// </summary>
        public void SetHonourCardInfo(ArenaData.PlayerArenaInfo playerArenaInfo, string kingWorshipBtnStr, UIEventListener.VoidDelegate kingWorshipBtnStrFunc, bool toInitModel = true)
        {
            bool noExist = true;
            if (playerArenaInfo != null)
            {
                noExist = false;
            }

            UIEventListener.Get(m_challengeBtn).onClick = null;
            UICustomDataHolder.Get(m_challengeBtn).data = null;

            if (noExist)
            {
                if (m_nameLabel != null)
                {
                    m_nameLabel.text = UIHelps.GetUILabelColorStr(TextManager.GetText_S(TextDef.NoOne), Color.white);
                }
                SetCommonLabelText(m_kingWorshipCount_Label, TextManager.GetText_S(TextDef.ArtifactOfValour_KingWorshipCount), string.Empty, Color.white);
            }
            else
            {
                if (playerArenaInfo.m_playerCommonBaseInfo != null)
                {
                    if (m_nameLabel != null)
                    {
                        m_nameLabel.text = UIHelps.GetUILabelColorStr(playerArenaInfo.m_playerCommonBaseInfo.m_playerName, Color.white);
                    }
                    m_tempRoleID = playerArenaInfo.m_playerCommonBaseInfo.m_playerID;
                }
                //
                if (playerArenaInfo.m_playerArenaStatus != null)
                {
                    SetCommonLabelText(m_kingWorshipCount_Label, TextManager.GetText_S(TextDef.ArtifactOfValour_KingWorshipCount), playerArenaInfo.m_playerArenaStatus.m_kingWorshipCount.ToString(), Color.white);
                }
                //
                if (m_challengeBtn != null)
                {
                    UICustomDataHolder.Get(m_challengeBtn).data = playerArenaInfo;
                    UIHelps.SetUIEventVoidDelegate(m_challengeBtn, kingWorshipBtnStrFunc);
                }
            }

            //
            if (m_challengeLabel != null)
            {
                m_challengeLabel.text = (kingWorshipBtnStr != null) ? kingWorshipBtnStr : TextManager.GetText_S(TextDef.ArtifactOfValour_Worship);
            }

            AutoInitTargetModel(playerArenaInfo, toInitModel);

            ResetKingWorshipBtn();
        }

        /// <summary>
        /// Destroys both the player and the monster model; the anchor's children are removed only
        /// for Career.Count, and the calls here pass Career.Undefine, which keeps them.
        /// </summary>
        private void UnInitRoleSkinUi(Career playerCareer)
        {
            bool removeAllChildren = false;
            if (playerCareer == Career.Count)
            {
                removeAllChildren = true;
            }
            //
            if (m_roleSkinUi != null)
            {
                m_roleSkinUi.Destroy();
                m_roleSkinUi = null;
            }
            if (m_monsterSkinUI != null)
            {
                m_monsterSkinUI.Destroy();
                m_monsterSkinUI = null;
            }
            //
            if (removeAllChildren)
            {
                UIHelps.RemoveChildren(m_anchor);
            }
        }

        /// <summary>
        /// The button is enabled only when the manager's kingWorshipAble is set and the card does
        /// not show the local player; if the local role ID cannot be read, the button is enabled.
        /// </summary>
        public void ResetKingWorshipBtn()
        {
            if (m_challengeBtn != null)
            {
                if (Singleton<ArenaPanelManager>.Instance.kingWorshipAble)
                {
                    ulong mainPlayerRoleID = 0;
                    if (EntityHelps.GetLP_RoleID(ref mainPlayerRoleID) && mainPlayerRoleID == m_tempRoleID)
                    {
                        SetBtnEnable(false);
                    }
                    else
                    {
                        SetBtnEnable(true);
                    }
                }
                else
                {
                    SetBtnEnable(false);
                }
            }
        }

        /// <summary>
        /// Replays the idle loop and reposts at the current size on whichever model exists.
        /// </summary>
        public void ResetCardModelAnime()
        {

            if (m_roleSkinUi != null)
            {
                m_roleSkinUi.Play(msr_modelIdle, WrapMode.Loop, true);
                m_roleSkinUi.PostUIInfo(m_anchor, m_cardInnerSize, msr_modelIdle, WrapMode.Loop, true);
            }
            if (m_monsterSkinUI != null)
            {
                m_monsterSkinUI.Play(msr_modelIdle, WrapMode.Loop, true);
                m_monsterSkinUI.PostUIInfo(m_anchor, m_cardInnerSize, msr_modelIdle, WrapMode.Loop, true);
            }
        }

        /// <summary>
        /// Reads m_challengeBtn directly, so callers check it for null first, as
        /// ResetKingWorshipBtn does.
        /// </summary>
        private void SetBtnEnable(bool enable)
        {
            BoxCollider btnCollider = m_challengeBtn.transform.GetComponent<BoxCollider>();
            if (enable)
            {
                if (btnCollider != null)
                {
                    btnCollider.enabled = true;
                }
                if (m_challengeBtnSprite != null)
                {
                    m_challengeBtnSprite.color = Color.white;
                }
            }
            else
            {
                if (btnCollider != null)
                {
                    btnCollider.enabled = false;
                }
                if (m_challengeBtnSprite != null)
                {
                    m_challengeBtnSprite.color = Color.gray;
                }
            }
        }

        /// <summary>
        /// Caches the anchor widget the first time it is found; each later call copies its current
        /// height into m_cardInnerSize.
        /// </summary>
        private void SetUISize(Transform anchor)
        {
            if (m_cardInnerSizeUIWidget == null && anchor != null)
            {
                m_cardInnerSizeUIWidget = anchor.GetComponent<UIWidget>();
            }
            if (m_cardInnerSizeUIWidget != null)
            {
                m_cardInnerSize = m_cardInnerSizeUIWidget.height;
            }
        }

        #region InitPlayerTargetModel
        /// <summary>
        /// Picks model parts from equipment that has a model: type 0 is the weapon, 1 the coat, 2
        /// the second weapon, and later items of the same type overwrite earlier ones. The enhance
        /// level is the lowest in the level list, e.g. 7, 5, 9 give 5; an empty list leaves 100000
        /// and a null list leaves 0.
        /// </summary>
        private void InitPlayerModel(ArenaData.PlayerArenaInfo playerArenaInfo)
        {
            if (playerArenaInfo == null || playerArenaInfo.m_playerCommonBaseInfo == null)
            {
                return;
            }

            List<PlayerEquip> equipIDList = playerArenaInfo.m_playerCommonBaseInfo.m_equipIDList;
            List<PlayerEquipLevel> equipmentLevelList = playerArenaInfo.m_playerCommonBaseInfo.m_equipLevelList;
            int weaponID = 0;
            int coatID = 0;
            int weaponID2 = 0;
            if (equipIDList != null)
            {
                for (int i = 0; i < equipIDList.Count; i++)
                {
                    PlayerEquip item = equipIDList[i];
                    if (item != null)
                    {
                        Equipment equipDatabase = Equipment.Get((int)item.m_equipID);
                        if (equipDatabase != null && equipDatabase.Model.Length > 0)
                        {
                            if (equipDatabase.Type == 2) weaponID2 = equipDatabase.id;
                            if (equipDatabase.Type == 0) weaponID = equipDatabase.id;
                            if (equipDatabase.Type == 1) coatID = equipDatabase.id;
                        }
                    }
                }
            }
            int enhanceLevel = 0;
            if (equipmentLevelList != null)
            {
                // Starting value for the minimum search, so any real level below it replaces it.
                enhanceLevel = 100000;
                for (int j = 0; j < equipmentLevelList.Count; j++)
                {
                    if (enhanceLevel > equipmentLevelList[j].m_level)
                    {
                        enhanceLevel = equipmentLevelList[j].m_level;
                    }
                }
            }
            Career career = (Career)playerArenaInfo.m_playerCommonBaseInfo.m_career;
            m_roleSkinUi = new RoleSkinUI(career, weaponID, coatID, weaponID2);
            m_roleSkinUi.SetEnhanceLevel(enhanceLevel);
            m_roleSkinUi.PostUIInfo(m_anchor, m_cardInnerSize, msr_modelIdle, WrapMode.Loop, true);
        }

        private void InitMonsterModel(ArenaData.PlayerArenaInfo playerArenaInfo)
        {
            if (playerArenaInfo == null || playerArenaInfo.m_playerCommonBaseInfo == null)
            {
                return;
            }

            // The entry's ID, cast to int, is used directly as the monster ID; an ID of 0 leaves
            // the card without a model.
            int monsterID = (int)playerArenaInfo.m_playerCommonBaseInfo.m_playerID;
            if (monsterID != 0)
            {
                m_monsterSkinUI = new MonsterSkinUI(monsterID);
                m_monsterSkinUI.PostUIInfo(m_anchor, m_cardInnerSize, msr_modelIdle, WrapMode.Loop, true);
            }
        }

        /// <summary>
        /// Always destroys the previous model first, so a call with toInitModel false leaves the
        /// card with no model.
        /// </summary>
        private void AutoInitTargetModel(ArenaData.PlayerArenaInfo playerArenaInfo, bool toInitModel)
        {
            UnInitRoleSkinUi(Career.Undefine);

            if (toInitModel && playerArenaInfo != null && playerArenaInfo.m_playerCommonBaseInfo != null && m_anchor != null)
            {
                if (ArenaPanel.CheckRoleIDIsPlayer(playerArenaInfo.m_playerCommonBaseInfo.m_playerID))
                {
                    InitPlayerModel(playerArenaInfo);
                }
                else
                {
                    InitMonsterModel(playerArenaInfo);
                }
            }
        }

        /// <summary>
        /// Turns each model about its vertical axis by the negative horizontal drag delta.
        /// </summary>
        private void OnDrag_whirl(GameObject go, Vector2 m)
        {
            if (m_roleSkinUi != null && m_roleSkinUi.root != null)
            {
                m_roleSkinUi.root.Rotate(0, -m.x, 0);
            }
            if (m_monsterSkinUI != null && m_monsterSkinUI.root != null)
            {
                m_monsterSkinUI.root.Rotate(0, -m.x, 0);
            }
        }
        #endregion


        /// <summary>
        /// Called every frame from ArenaPanel.Update. It advances the model's update and animation,
        /// and once every 11 calls re-reads the anchor size and reposts the model without
        /// restarting its clip.
        /// </summary>
        public void UpdateUISkin()
        {
            if (--m_frameCounter < 0)
            {
                m_frameCounter = 10;
                postUI = true;
                SetUISize(m_anchor);
            }
            if (m_roleSkinUi != null)
            {
                m_roleSkinUi.Update();
                m_roleSkinUi.UpdateAnimation();
                if (postUI==true)
                {
                    m_roleSkinUi.PostUIInfo(m_anchor, m_cardInnerSize, msr_modelIdle, WrapMode.Loop, false);
                }
            }
            if (m_monsterSkinUI != null)
            {
                m_monsterSkinUI.Update();
                if (postUI == true)
                {
                    m_monsterSkinUI.PostUIInfo(m_anchor, m_cardInnerSize, msr_modelIdle, WrapMode.Loop, false);
                }
            }
            // Cleared after use so the repost happens only on the wrapping call.
            postUI = false;
        }

        /// <summary>
        /// Destroys the models but keeps the card's widgets, so the card can be filled again later.
        /// </summary>
        public void UnLoad()
        {
            UnInitRoleSkinUi(Career.Undefine);
        }
    }
}
