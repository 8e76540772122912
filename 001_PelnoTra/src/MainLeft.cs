/*
 * Drives the left column of the main screen: the backpack button with its full icon and blinking
 * new-item marker, the mount, team, daily-activity, eggs and system-settings buttons. Awake caches
 * children by path, wires click handlers and subscribes to Game.Sig signals. Destroy must be
 * called to remove those subscriptions, and MainPanel.OnPreDestroy calls it. Update blinks the
 * backpack marker and hides the eggs button once m_waitTime seconds pass after m_initTime.
 * Mount-button visibility is recomputed from MainMenuPanel.IsMenuActive on level changes and task
 * events.
 */
using UnityEngine;
using Locale;
using PelnoTra;

public class MainLeft : MonoBehaviour {

    /// <summary>
    /// Half-period of the backpack marker blink, in seconds.
    /// </summary>
    private const float twinkTime = 0.5f;
    private Vector3 teamOne = new Vector3(60f, -210, 0);
    private Vector3 teamTwo = new Vector3(60f, -210, 0);

    private Vector3 backpackOne = new Vector3(60f, -290, 0);
    private Vector3 backpackTwo = new Vector3(480f, 70, 0f);

    private Vector3 mountOne = new Vector3(60, -375, 0);
    private Vector3 mountTwo = new Vector3(560, 65, 0);

    private Vector3 systemOne = new Vector3(165, -210, 0);
    private Vector3 systemTwo = new Vector3(165f, -210, 0);

    private Vector3 bossBatRankOne = new Vector3(150, -250f, 0);
    private Vector3 bossBatRankTwo = new Vector3(645, 65, 0);

    private bool m_isOne;
    private Transform offset;
    private GameObject m_mount;
    private GameObject m_team;

    private GameObject m_activityTips;
    private GameObject btnEggsTips;
    private GameObject m_systemSet;
    private Transform m_bossBatRank;
    private Transform m_kingWarWorldRank;
    private GameObject m_btnOpenKorGooglePlay;
    private UISprite m_prompt;
    private UISprite m_promptBg;
    private bool isPrompt;
    private bool twink;
    private float time;
    private GameObject m_backpackBtn;
    private UISprite b_backpackSpr;
    /// <summary>
    /// Time.time when the eggs button was last shown; Update measures m_waitTime from here.
    /// </summary>
    private float m_initTime;
    private float m_waitTime=10f;
    /// <summary>
    /// Daily-menu index that OnActivityClick passes to MainMenuPanel.MainMenuFunc.
    /// </summary>
    private int m_DaliyIndex;

    /// <summary>
    /// The settings button is shown only when LocalVersion's developer flag is set.
    /// </summary>
    public void SetMainStyle(bool isOne)
    {
        NGUITools.SetActive(m_systemSet, Singleton<LocalVersion>.Instance.developer);
        if (m_btnOpenKorGooglePlay != null)
        {
            m_btnOpenKorGooglePlay.SetActive(false);
        }
    }
    /// <summary>
    /// The index is kept for the next activity click.
    /// </summary>
    public void SetActivityTipsBtn(int index, bool isShow)
    {
        m_DaliyIndex = index;
        m_activityTips.SetActive(isShow);
    }

    /// <summary>
    /// Restarts the timeout: if this is called when Time.time is 100, Update hides the button on
    /// the first frame where Time.time reaches 110.
    /// </summary>
    public void SetEggsTipsBtn(bool isShow) {
        m_initTime=Time.time;
        btnEggsTips.SetActive(isShow);
    }
	
    /// <summary>
    /// These children are found by fixed path, and reading .gameObject or calling GetComponent on a
    /// missing one throws, so the prefab must contain them.
    /// </summary>
    void Awake()
    {
        offset = transform;
        m_mount = offset.FindChild("Mount").gameObject;
        m_activityTips = offset.FindChild("btnActivityTips").gameObject;
        m_activityTips.SetActive(false);
        btnEggsTips = offset.FindChild("btnEggsTips").gameObject;
        // m_initTime is still 0 here, so unless SetEggsTipsBtn is called, Update hides this button
        // once Time.time reaches 10 s.
        btnEggsTips.SetActive(true);
        Common.UnityUtils.SetRenderOrder(m_activityTips.transform, -2, true);
        m_systemSet = offset.FindChild("SystemSet").gameObject;
        m_bossBatRank = offset.FindChild("BossBattleRank");
        m_kingWarWorldRank = offset.FindChild("KingWarWorldRank");
        m_team = offset.FindChild("TeamInfo").gameObject;
        m_backpackBtn = offset.FindChild("BeibaoButton").gameObject;
        b_backpackSpr = offset.FindChild("BeibaoButton/Sprite").GetComponent<UISprite>();
        
        m_prompt = offset.FindChild("BeibaoButton/NewMsg").GetComponent<UISprite>();
        m_promptBg = offset.FindChild("BeibaoButton/NewMsg/Bg").GetComponent<UISprite>();
        // The new-item marker stays invisible until OnGoodsPrompt turns it on.
        m_prompt.alpha = 0;
        // Plain assignment replaces any click handlers already on the backpack button, unlike the
        // += used for the other buttons.
        UIEventListener.Get(m_backpackBtn).onClick = delegate (GameObject _go)
        {
            Singleton<SinglePanelMgr>.Instance.Character.SetPanelTrue(CharacterPanel.PanelType.RolePackage);
        };
        // The icon starts from the current backpack-full state; SetBackPack can change it later.
        SetBackPack(Singleton<Goods.BackpackInfoManager>.Instance.BackPackIsfull());
        if (m_mount != null)
        {
            UIEventListener.Get(m_mount).onClick += OnMountClick;
        }

        if (m_team != null)
        {
            UIEventListener.Get(m_team).onClick += OnTeamClick;
        }

        if (m_activityTips != null)
        {
            UIEventListener.Get(m_activityTips).onClick += OnActivityClick;
        }
        if (btnEggsTips != null)
        {
            UIEventListener.Get(btnEggsTips).onClick += OnEggsClick;
        }
        if (m_btnOpenKorGooglePlay != null)
        {
            UIEventListener.Get(m_btnOpenKorGooglePlay).onClick += btnOpenKorGooglePlayHandler;
        }

        m_systemSet = gameObject.transform.FindChild("SystemSet").gameObject;
        
        if (m_systemSet != null)
        {
            UIEventListener.Get(m_systemSet).onClick += delegate (GameObject go)
            {
                CameraSetting _cameraSetting = Singleton<SinglePanelMgr>.Instance.CameraSettingPanel;
            };
        }

        // Each handler added here has a matching removal in Destroy; keep the two lists in step.
        Game.Sig.player.slot_PlayerPrompt += OnGoodsPrompt;
        Game.Sig.property.slot_AttributeChange_int += OnLpPropertyChanged;
        Game.Sig.mission.slot_AddNewCompleteTask += OnTaskChanged;
        Game.Sig.mission.slot_AddNewAcceptTask += OnTaskChanged;
        Game.Sig.mission.slot_SyncTaskWithServer += OnTaskChanged;

        Game.Sig.Team.slot_TeamMemberChanged += OnTeamMemberChanged;
        Game.Sig.Team.slot_PrepareEnterCopy += OnPrepareToEnterCopy;
        Game.Sig.Team.slot_SampleTeamApplySuccess += StartPrepareTeam;

        InitMountBtn();
        // Shows the current team at once; 0 is passed as the changed member's id.
        OnTeamMemberChanged(Singleton<TeamManager>.Instance.m_teamInfo, 0);
    }

    void Start()
    {
        InitPanelFont();
    }
    public GameObject teamBtn {
        get { return m_team; }
    }
    public GameObject systemSet{
        get { return m_systemSet;}
    }
    /// <summary>
    /// This is not Unity's OnDestroy; it runs only when called explicitly, and it removes exactly
    /// the handlers that Awake added.
    /// </summary>
    public void Destroy()
    {
        Game.Sig.player.slot_PlayerPrompt -= OnGoodsPrompt;
        Game.Sig.property.slot_AttributeChange_int -= OnLpPropertyChanged;
        Game.Sig.mission.slot_AddNewCompleteTask -= OnTaskChanged;
        Game.Sig.mission.slot_AddNewAcceptTask -= OnTaskChanged;
        Game.Sig.mission.slot_SyncTaskWithServer -= OnTaskChanged;

        Game.Sig.Team.slot_TeamMemberChanged -= OnTeamMemberChanged;
        Game.Sig.Team.slot_PrepareEnterCopy -= OnPrepareToEnterCopy;
        Game.Sig.Team.slot_SampleTeamApplySuccess -= StartPrepareTeam;
    }

    /// <summary>
    /// Overwrites the team name label with the prepare-team text.
    /// </summary>
    private void StartPrepareTeam()
    {
        UILabel name = m_team == null ? null : m_team.transform.FindChild("Name").GetComponent<UILabel>();
        if (name)
        {
            name.text = TextManager.GetText_S(TextDef.team_sample_team_prepre_team);
        }
    }

    /// <summary>
    /// The time argument is not used; only the label text changes.
    /// </summary>
    private void OnPrepareToEnterCopy(int time)
    {
        UILabel name = m_team == null ? null : m_team.transform.FindChild("Name").GetComponent<UILabel>();

        if (name)
        {
            name.text = TextManager.GetText_S((TextDef)427689);
        }
    }

    public void SetBackPack(bool isfFull)
    {
        if (isfFull)
        {
            UIResourPath.SetAllSprite(ResourceType.MainMenu, b_backpackSpr, "MenuIcon_full_2");
        }
        else
        {
            UIResourPath.SetAllSprite(ResourceType.MainMenu, b_backpackSpr, "MenuIcon_2");
        }
    }
    
    /// <summary>
    /// The member label shows count over a fixed 3, so 2 members show "2/3", and no team shows
    /// empty text. The leader marker is on only when the local player's RoleID equals m_leaderID;
    /// with no local player the id is 0.
    /// </summary>
    public void OnTeamMemberChanged(TeamManager.TeamInfo data, ulong whoChanged)
    {
        if (m_team != null )
        {
            Scene scene = WorldState.activeScene;
            LocalPlayer localplayer = scene == null ? null : scene.GetLocalPlayer();
            ulong we = localplayer == null ? 0 : (ulong)localplayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);

            Transform tr = m_team.transform.FindChild("Num");
            UILabel num = tr == null ? null : tr.GetComponent<UILabel>();
            if (num)
            {
                num.text = data == null ? string.Empty : data.m_members.Count + "/" + 3;
            }

            Transform leaderTransform = m_team.transform.FindChild("Leader");
            if( leaderTransform != null )
            {
                leaderTransform.gameObject.SetActive(data == null ? false : we == data.m_leaderID);
            }

            // With no team, the name label gets the same text that OnPrepareToEnterCopy sets.
            if (data == null)
            {
                UILabel name = m_team.transform.FindChild("Name").GetComponent<UILabel>();
                if (name)
                {
                    name.text = TextManager.GetText_S((TextDef)427689);
                }
            }
        }
    }

    /// <summary>
    /// Only the bag menu counts. The flag is stored for Update, and both marker and background are
    /// set visible or hidden at once.
    /// </summary>
    private void OnGoodsPrompt( TMenuType type, bool isPrompt )
    {
        if( type == TMenuType.Bag )
        {
            this.isPrompt = isPrompt;
            m_prompt.alpha = isPrompt ? 1 : 0;
            m_promptBg.alpha = isPrompt ? 1 : 0;
        }
    }
    void Update()
    {
        // While isPrompt is true, m_prompt's alpha flips between 1 and 0 every half second, and
        // the background stays as set. Once OnGoodsPrompt clears the flag, blinking stops with
        // alpha 0.
        if( isPrompt && Time.time - time > twinkTime )
        {
            m_prompt.alpha = twink ? 1 : 0;
            twink = !twink;
            time = Time.time;
        }

        if (btnEggsTips.activeSelf&&Time.time-m_initTime>=m_waitTime ) {
            btnEggsTips.SetActive(false);
        }
    }

    /// <summary>
    /// Only the local character's level change can unlock the mount menu.
    /// </summary>
    private void OnLpPropertyChanged( PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if( character != null && character.IsLocal() )
        {
            if( type == RolebaseAttribute.Level )
            {
                m_mount.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Mount));
            }
        }
    }

    /// <summary>
    /// There are two overloads because the task signals pass either a task id or nothing; both
    /// re-check mount availability.
    /// </summary>
    private void OnTaskChanged( int id )
    {
        m_mount.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Mount));
    }

    private void OnTaskChanged()
    {
        m_mount.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Mount));
    }
    
    private void btnOpenKorGooglePlayHandler( GameObject go )
    {
        PlatformInterface.ShowAchievements();
    }
    
    /// <summary>
    /// When there is no scene or no local player, the button keeps its prefab state until a later
    /// signal updates it.
    /// </summary>
    private void InitMountBtn()
    {
        if ( m_mount != null )
        {
            Scene scene = WorldState.activeScene;
            if( scene != null )
            {
                LocalPlayer localplayer = scene.GetLocalPlayer();
                if( localplayer != null )
                {
                    m_mount.SetActive(MainMenuPanel.IsMenuActive(TMenuType.Mount));
                }
            }
        }
    }

    private void OnActivityClick( GameObject go )
    {

        var daliyWindow = Singleton<SinglePanelMgr>.Instance.DailyPanel;
        MainMenuPanel.MainMenuFunc(TMenuType.Daily, m_DaliyIndex);
    }
    /// <summary>
    /// Hides the button and sends a trigger-event message with default fields.
    /// </summary>
    private void OnEggsClick(GameObject go)
    {
        go.SetActive(false);
        Network.Messages.GS2U_TriggerEvent _msg = new Network.Messages.GS2U_TriggerEvent();
        Network.Networker.Instance.SendMessage(_msg);
    }
    /// <summary>
    /// The checks run in this order, and each one returns early. Mounted means dismount. Combat,
    /// death, and a transform or awaken state each show a prompt. An unfinished mount-up process is
    /// closed. A missing or sleeping system pet shows a prompt. Only then is the equipped mount
    /// requested.
    /// </summary>
    private void OnMountClick( GameObject go )
    {
        Scene scene = WorldState.activeScene;
        if( scene == null )
            return;
        LocalPlayer localplayer = scene.GetLocalPlayer();
        if (localplayer.mounted)//上坐骑了。
        {
            localplayer.RequestMountDown();
            return;
        }
        else if (localplayer.props.IsInCombatState())
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, 
				TextManager.GetText_S(TextDef.Main_ClickMountCombating), 
				null, null, 0, MsgPriority.Low, true);
            return;
        }
        else if (localplayer.IsDead()) {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, 
				TextManager.GetText_S(TextDef.Main_ClickMountDead), 
				null, null, 0, MsgPriority.Low, true);
            return;
        }
        else if (localplayer.pfsm.IsExistState((uint)RoleState.TransformTo) || localplayer.awakenId > 0)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, 
				TextManager.GetText_S(TextDef.Main_ClickMountTransform), 
				null, null, 0, MsgPriority.Low, true);//变身中或觉醒状态不
            return;
        }
        else
        {
            bool _IsOn = true;
            // The out value of IsEnd is not read afterwards; only the return value decides.
            if(!MountUpProcess.IsEnd(out _IsOn)){
                MountUpProcess.Close(true);
                return;
            }
        }
        if (localplayer.FindSystemPet() == null)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, 
				TextManager.GetText_S(TextDef.Main_ClickMountEmpty), 
				null, null, 0, MsgPriority.Low, true);
            return;
        }
        else if (localplayer.FindSystemPet().isSleep)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, 
				TextManager.GetText_S(TextDef.Main_ClickMountTired), 
				null, null, 0, MsgPriority.Low, true);
            return;
        }

        localplayer.RequsetMountUpEquiped();
    }

// Team
    private void OnTeamClick( GameObject go )
    {
            TeamPanel.Open();
    }

    /// <summary>
    /// Runs from Start and puts the localized text on the settings button label.
    /// </summary>
    private void InitPanelFont()
    {

        UILabel _lab = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(transform,"SystemSet/Label");
        if (_lab != null) 
        { _lab.text = TextManager.GetText_S(TextDef.Main_Settings); }
    }

}
