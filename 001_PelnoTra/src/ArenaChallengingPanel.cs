/*
 * Drives the arena 1v1 challenge screen. On Awake it caches its labels and button, reads the total
 * battle time, and hides every UI scene outside ms_dontHidePanelList plus most MainPanel anchors;
 * OnPreDestroy restores them through ShowUI. SetCountDownSecs starts a pre-fight countdown, and
 * Update, gated by m_ticker, redraws first the countdown and then the battle timer from their
 * Clocks. CountDownEnd ends the countdown phase: it switches the local player to auto-attack,
 * starts the battle clock and turns off the BG mask collider. The give-up button asks for
 * confirmation before sending U2GS_GiveUpChallenge, and SetSubPanelBattleEndPanelShow shows the
 * result sub-panel and stops the battle clock.
 */
using System;
using System.Collections.Generic;
using Common;
using CommonHelper = Common.CommonHelper;
using Common.CommonHelper;
using Game;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

public class ArenaChallengingPanel : UIScene
{
    /// <summary>
    /// Length of the battle phase in seconds. It is 180 unless the jjc_time GlobalSetup entry
    /// supplies its first int parameter in InitPanelObjs. It is also the first value drawn on the
    /// top timer label.
    /// </summary>
    private uint m_totelChallengeTime = 180;

    /// <summary>
    /// Seconds the pre-fight countdown started from. Update subtracts the countdown clock's
    /// Interval from it to get the number shown.
    /// </summary>
    private byte m_countDownSecs;
    private UILabel m_challengeTimerLabel;
    private UILabel m_challengeGiveUpLabel;
    private UILabel m_challengeCountDownTimerLabel;
    private GameObject m_challengeGiveUpBtn;
    private Transform m_centerAnchor;
    /// <summary>
    /// Update refreshes the labels only on calls where this clock's TimesUp returns true.
    /// m_countDownTimer exists only during the pre-fight countdown, and m_totalChallengeTimer only
    /// during the battle. Update and ForceToStartBattle test these fields for null to tell which
    /// phase is running.
    /// </summary>
    public CommonHelper.Clocks m_ticker;
    public CommonHelper.Clocks m_countDownTimer;
    public CommonHelper.Clocks m_totalChallengeTimer;

    private ArenaChallengingBattleEndSubPanel m_arenaChallengingBattleEndSubPanel;
    private UIPanel m_battleEndPanel;

    /// <summary>
    /// Static, so the Auto_ClosePanel subscription in InitDelegate is added once for all panel
    /// instances and all CountDownEnd calls.
    /// </summary>
    private static bool ms_delegated = false;
    /// <summary>
    /// Type names of the UI scenes that HideAllExclude leaves visible while this panel is open.
    /// </summary>
    private static string[] ms_dontHidePanelList = new string[]
{
        typeof (ArenaChallengingPanel).Name,
        typeof (HUD.TextFollowPanel).Name,
        typeof (MainPanel).Name,
    };
    /// <summary>
    /// Names of MainPanel children that SetMianPanelAnchorShow never toggles. Matching is exact and
    /// case-sensitive, so a child called "Left" or "top" is still hidden.
    /// </summary>
    private static string[] ms_dontHideMainPanelAnchor = new string[]
    {
        "TopLeft",
        "BottomLeft",
        "BottomRight",
        "Right",
        "Top"
    };

    /// <summary>
    /// InitPanelObjs must run first, because InitPanelObjFuncs and InitFont use the objects and the
    /// total time it sets. HideUI runs last, once the panel is ready.
    /// </summary>
    private void Awake()
    {
        InitPanelObjs();
        InitPanelObjFuncs();
        InitFont();
        RegNetMsgCallBack();
        HideUI();
    }

    void Start()
    {
        // 加载Texture
        TextureLoader.AsyncLoadTexture("Textures/UI/Result_panel", (UnityEngine.Object retObject) =>
        {
            ArenaChallengingPanel panel =
                    Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaChallengingPanel>();

                Texture2D tex = retObject as Texture2D;
                // The panel is looked up again when the load completes. If it was closed before
                // that, the texture is unloaded rather than kept.
                if (panel != null)
                {
                    UITexture label = base.transform.FindChild("SubPanel/BattleEndPanel/BG_tittle").GetComponent<UITexture>();
                    if (label != null && tex != null)
                    {
                        label.mainTexture = tex;
                    }
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
        });
    }

    void Update()
    {
        // Without a ticker nothing is refreshed. InitPanelObjFuncs creates it during Awake.
        if (m_ticker == null) return;

        float deltaTime = Time.deltaTime;
        if (!m_ticker.TimesUp(deltaTime)) return;

        if (m_countDownTimer != null)
        {
            // The seconds left are rounded up. With 5 countdown seconds and an Interval of 2.3,
            // Ceil(2.7) gives 3, so 3 is shown while Interval is at least 2 and below 3.
            byte passSec = (byte)Mathf.Ceil(m_countDownSecs - m_countDownTimer.Interval);
            SetCountDownUILabelSecond(passSec);
            // Once OverTime reports true, the clock is dropped so that later ticks skip this
            // branch.
            if (m_countDownTimer.OverTime())
            {
                m_countDownTimer = null;
            }
        }

        if (m_totalChallengeTimer != null)
        {
            // The battle timer uses the same rounding. A total of 180 and an Interval of 59.5 give
            // Ceil(120.5) = 121, which SetTotalCountDown draws as 02:01.
            uint passSec = (uint)Mathf.Ceil(m_totelChallengeTime - m_totalChallengeTimer.Interval);
            SetTotalCountDown(passSec);
            if (m_totalChallengeTimer.OverTime())
            {
                m_totalChallengeTimer = null;
            }
        }
    }

    /// <summary>
    /// Reverses what HideUI did in Awake.
    /// </summary>
    protected override void OnPreDestroy()
    {
        ShowUI();
    }

    private void InitPanelObjs()
    {
        Transform trans = transform;
        m_challengeTimerLabel = UIHelps.GetComponentInChild<UILabel>(trans, "TopAnchor/ChallengeTimer/Label");
        m_challengeGiveUpLabel = UIHelps.GetComponentInChild<UILabel>(trans, "RightAnchor/ChallengeGiveUp/Label");
        m_challengeCountDownTimerLabel = UIHelps.GetComponentInChild<UILabel>(trans, "CenterAnchor/ChallengeCountDownTimer/Label");
        m_challengeGiveUpBtn = UIHelps.GetGameObject(trans, "RightAnchor/ChallengeGiveUp");

        // CenterAnchor holds the countdown label, and SetCountDownUIShow toggles it as a whole.
        m_centerAnchor = trans.FindChild("CenterAnchor");
        m_battleEndPanel = UIHelps.GetComponentInChild<UIPanel>(trans, "SubPanel/BattleEndPanel");
        if (m_battleEndPanel != null)
        {
            // The result sub-panel stays null when BattleEndPanel is missing.
            // SetSubPanelBattleEndPanelShow then only stops the battle clock.
            m_arenaChallengingBattleEndSubPanel = m_battleEndPanel.gameObject.RequireComponent<ArenaChallengingBattleEndSubPanel>();
        }

        // A missing entry keeps the 180-second default. The int read from the table is cast
        // straight to uint.
        Database.GlobalSetup g = Database.GlobalSetup.Get("jjc_time");
        if (g != null)
            m_totelChallengeTime = (uint)g.setpara.Get<int>(0);

        //CreateMaskCollider
        UIHelps.CreateMaskCollider(UIHelps.GetGameObject(trans, "BG"));
    }

    private void InitPanelObjFuncs()
    {
        if (m_ticker == null)
        {
            // Created once, with 1 as its interval argument. Update returns early until this clock
            // exists.
            m_ticker = new CommonHelper.Clocks(1, false);
            m_ticker.SetAlarm();
        }

        if (m_challengeGiveUpBtn != null)
        {
            UIHelps.SetUIEventVoidDelegate(m_challengeGiveUpBtn, OnClick_GiveUpChallenge);
        }
       
    }

    private void InitFont()
    {
        if (m_challengeGiveUpLabel != null)
        {
            m_challengeGiveUpLabel.text = TextManager.GetText_S(TextDef.Arena_GiveUpArena);
        }
        // Shows the full battle length before any clock runs, for example 03:00 for 180 seconds.
        SetTotalCountDown(m_totelChallengeTime); //初始化赋值
    }

    private void RegNetMsgCallBack()
    {
    }

    private void OnClick_GiveUpChallenge(GameObject go)
    {
        // The box sends the give-up message only from its confirm callback. Cancelling sends
        // nothing.
        LeveledMessageBox.Get(288, TextManager.GetText_S(TextDef.Arena_GiveUpSureTips), TextManager.GetText_S(TextDef.Arena_GiveUpSure),
        delegate(GameObject _go) { Send_U2GS_GiveUpChallenge(); }, TextManager.GetText_S(TextDef.Arena_GiveUpCancel));
    }

    private void Send_U2GS_GiveUpChallenge()
    {
        U2GS_GiveUpChallenge msg = new U2GS_GiveUpChallenge();
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Messages of any other type are ignored. A battle-end message shows the result sub-panel,
    /// which also clears the battle clock.
    /// </summary>
    private void OnGS2U_Ladder1v1BattleEnd(BaseMessage msg)
    {
		if (msg != null)
		{
			GS2U_Ladder1v1BattleEnd recvMsg = msg as GS2U_Ladder1v1BattleEnd;
            if (recvMsg != null)
            {
                SetSubPanelBattleEndPanelShow(true, recvMsg);
            }
		}
    }

    #region ChallengingPanel

    /// <summary>
    /// 挑战倒计时
    /// </summary>
    public static void SetArenaChallengingPanelCountDown(byte countDownSecs)
    {
        // This only shows the countdown and sets its number on the panel held by SinglePanelMgr.
        // Update advances the label only after SetCountDownSecs has created m_countDownTimer.
        ArenaChallengingPanel panel = Singleton<SinglePanelMgr>.Instance.getArenaChallengingPanel;
        if (panel != null)
        {
            panel.SetCountDownUIShow(true);
            panel.SetCountDownUILabelSecond(countDownSecs);
        }
    }

    public void SetCountDownSecs(byte countDownSecs)
    {
        m_countDownSecs = countDownSecs;
        // CountDownEnd is handed to the clock along with the length. Calling this again replaces
        // any countdown clock already running.
        m_countDownTimer = new CommonHelper.Clocks(countDownSecs, true, null, CountDownEnd);
        m_countDownTimer.SetAlarm();

        SetCountDownUIShow(true);
        SetCountDownUILabelSecond(m_countDownSecs);
    }

    /// <summary>
    /// 挑战倒计数结束, 不影响其他操作
    /// </summary>

    public void CountDownEnd()
    {
        // Registers Auto_ClosePanel on slot_LeaveWorldState, so the panel is closed when that
        // signal fires after the fight has started.
        InitDelegate();

        if (m_countDownTimer != null)
        {
            m_countDownTimer = null;
        }
        // Tells the local player's blackboard to auto-attack. If the scene, the controller or the
        // blackboard is missing, this step is skipped and the rest still runs.
        PelnoTra.Scene activeWorld = WorldState.activeScene;
        if (activeWorld != null)
        {
            PlayerController player = activeWorld.GetLocalPlayerController() as PlayerController;
            if (player != null)
            {
                PelnoTra.PlayerBT.Blackboard blackboard = player.blackboard;
                if (blackboard != null)
                {
                    blackboard.Write_AutoAttack();
                }
            }
        }


        SetCountDownUIShow(false);

        // The battle clock starts here, so whether it is null marks whether the fight phase has
        // begun.
        m_totalChallengeTimer = new CommonHelper.Clocks(m_totelChallengeTime, true);
        m_totalChallengeTimer.SetAlarm();

        // Turns off the BG mask collider that SetCountDownUIShow enabled for the countdown.
        BoxCollider maskCollider = UIHelps.GetComponentInChild<BoxCollider>(transform, "BG");
        if (maskCollider != null)
        {
            maskCollider.enabled = false;
        }
    }
    /// <summary>
    /// 强制开启战斗
    /// </summary>
    public static void ForceToStartBattle(uint totelBattleTime)
    {
        ArenaChallengingPanel panel = Singleton<SinglePanelMgr>.Instance.getArenaChallengingPanel;
        // The guard prevents a second start: once CountDownEnd has created m_totalChallengeTimer,
        // this call does nothing.
        if (panel != null && panel.m_totalChallengeTimer == null)
        {
            panel.CountDownEnd();
        }
    }
    /// <summary>
    /// ChallengingPanel Sub3 倒计时
    /// </summary>
    public void SetCountDownUIShow(bool toShow)
    {
        if (toShow)
        {
            // Showing the countdown makes sure the BG mask collider exists and is enabled. It
            // stays on until CountDownEnd disables it.
            BoxCollider countDownTimerMask = UIHelps.CreateMaskCollider(UIHelps.GetGameObject(transform, "BG"));
            if (countDownTimerMask != null)
            {
                countDownTimerMask.enabled = true;
            }
        }

        if (m_centerAnchor != null)
            m_centerAnchor.gameObject.SetActive(toShow);
    }

    public void SetCountDownUILabelSecond(byte sec)
    {
        if (m_challengeCountDownTimerLabel != null)
        {
            m_challengeCountDownTimerLabel.text = sec.ToString();
            Animation anim = m_challengeCountDownTimerLabel.GetComponent<Animation>();
            // CheckIn starts only when no clip is playing, so a new number does not cut off the
            // animation already running.
            if (anim != null && anim.isPlaying == false)
            {
                anim.Play("CheckIn");
            }
        }
    }

    /// <summary>
    /// ChallengingPanel Sub2倒数
    /// </summary>
    void SetTotalCountDown(uint secs)
    {
        if (m_challengeTimerLabel != null)
        {
            // Only the Minutes and Seconds parts are printed, each padded to two digits. For
            // example, 75 gives 01:15, and a value of an hour or more loses its hours part.
            TimeSpan ts = TimeSpan.FromSeconds(secs);
            string minits = ts.Minutes.ToString("#00");
            string seconds = ts.Seconds.ToString("#00");
            string timeSpan = string.Format("{0}:{1}", minits, seconds);

            m_challengeTimerLabel.text = timeSpan;
        }
    }
    #endregion
    
    #region SubPanelBattleEnd

    /// <summary>
    /// Whether showing or hiding, the battle clock is cleared, so Update stops drawing the total
    /// countdown. The message fills the sub-panel only when showing and non-null.
    /// </summary>
    public void SetSubPanelBattleEndPanelShow(bool toShow, GS2U_Ladder1v1BattleEnd msg = null)
    {
        if (m_arenaChallengingBattleEndSubPanel != null)
        {
            m_arenaChallengingBattleEndSubPanel.SetPanelShow(toShow);
        }
        if (toShow && m_arenaChallengingBattleEndSubPanel != null)
        {
            if (msg != null)
            {
                m_arenaChallengingBattleEndSubPanel.SetPanelInfo(msg);
            }
        }
        if (m_totalChallengeTimer != null)
        {
            m_totalChallengeTimer = null;
        }
    }

    #endregion

    private void HideUI()
    {
        // First hides every UI scene not named in ms_dontHidePanelList, then hides MainPanel's
        // children that are not in ms_dontHideMainPanelAnchor.
        Singleton<Common.UIManager>.Instance.HideAllExclude(ms_dontHidePanelList);

        SetMianPanelAnchorShow(false);

        MainPanel sceneMain = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
        if (sceneMain != null)
        {
            Transform tran = sceneMain.transform.FindChild("BottomRight/SkillOffset/Transform");
            // Each skill object is hidden only if it is active in the hierarchy, and is then
            // recorded in m_toHide. This way ShowUI reactivates just the objects this method
            // turned off.
            if (tran != null && tran.gameObject.activeInHierarchy)
            {
                tran.gameObject.SetActive(false);
                m_toHide.Add(tran.gameObject);
            }

            Transform tran1 = sceneMain.transform.FindChild("BottomRight/SkillOffset/AllSkill/Skill_4");
            if (tran1 != null && tran1.gameObject.activeInHierarchy)
            {
                tran1.gameObject.SetActive(false);
                m_toHide.Add(tran1.gameObject);
            }
        }
    }

    /// <summary>
    /// Objects that HideUI deactivated, to be reactivated by ShowUI.
    /// </summary>
    private List<GameObject> m_toHide = new List<GameObject>();
    private void ShowUI()
    {
        Singleton<Common.UIManager>.Instance.ShowAll();
		SetMianPanelAnchorShow(true);
    	 
        // Entries destroyed since HideUI compare equal to null under Unity's object rules, so they
        // are skipped.
        for (int i = 0; i < m_toHide.Count; i++)
        {
            var obj = m_toHide[i] as GameObject;
            if (obj != null)
                obj.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// With toShow false, each direct child of MainPanel whose name is not listed is deactivated,
    /// and true reactivates that same set. For example, a child named "Top" is left alone, while
    /// one named "Center" would be toggled.
    /// </summary>
    private void SetMianPanelAnchorShow(bool toShow)
    {
        MainPanel sceneMain = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
        if (sceneMain != null)
        {
            Transform trans = sceneMain.transform;
            if (trans != null)
            {
                for (int i = 0; i < trans.childCount; i++)
                {
                    Transform child = trans.GetChild(i);
                    if (child != null)
                    {
                        bool toRemainShow = false;
                        for (int j = 0; j < ms_dontHideMainPanelAnchor.Length; j++)
                        {
                            if (string.Equals(ms_dontHideMainPanelAnchor[j], child.name))
                            {
                                toRemainShow = true;
                                break;
                            }
                        }
                        if (!toRemainShow)
                        {
                            child.gameObject.SetActive(toShow);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// The static flag makes the subscription happen only once. ArenaPanel.SetEnterSceneFunc,
    /// however, runs on every call.
    /// </summary>
    public static void InitDelegate()
    {
        if (!ms_delegated)
        {
            ms_delegated = true;
            Game.Sig.scene.slot_LeaveWorldState += Auto_ClosePanel;
        }
        ArenaPanel.SetEnterSceneFunc();
    }

    /// <summary>
    /// Handler that InitDelegate attaches to slot_LeaveWorldState. It closes the open
    /// ArenaChallengingPanel.
    /// </summary>
    public static void Auto_ClosePanel(PelnoTra.Scene mainScene)
    {
        UIHelps.CloseOpenedUIPanel<ArenaChallengingPanel>();
    }
}
