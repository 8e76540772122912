/*
 * Shows the death screen and sends revive requests to the server. Open reuses an existing panel or
 * opens one from its prefab, then SetMode picks the normal or battle layout and restarts the
 * timers. Start wires the handlers and repeats the timer and button setup with the stored mode.
 * Every frame, Update closes the panel once the local player is alive and runs CountDown, which
 * unlocks the revive button when the wait ends and clicks it automatically once the auto-revive
 * clock reports overtime. The panel also closes on the player-revived signal, which
 * InitPanelObjFuncs subscribes to and OnPreDestroy removes.
 */
using UnityEngine;
using Network.Messages;
using Common.CommonHelper;
using Common;
using PelnoTra;
using Database;
using Locale;

public class RevivalPanel : UIScene
{
    /// <summary>
    /// Length in seconds of the normal-mode auto-revive clock, and the base from which the
    /// on-screen auto-revive countdown is computed in both modes.
    /// </summary>
    const int msr_autoReviveCountTime = 30;     //SERVER_DEFINE
    
    /// <summary>
    /// Clock whose OverTime triggers automatic revival; every SetTime call creates a new one.
    /// </summary>
    Clocks m_autoReviveCounter;

    Transform tempTran;

    //label
    UILabel m_normalText;
    UILabel m_normalCountDownText;
    UILabel m_battleCountDown;
    UILabel m_activeCountDown;
    UILabel m_staticLabel;

    //button
    GameObject m_sureButton;

    //UIObject
    GameObject m_normalMode;
    GameObject m_battleMode;
    GameObject m_tipsRoot;

    GameObject m_tip1;
    GameObject m_tip2;
    GameObject m_tip3;
    GameObject m_tip4;
    GameObject m_sureButton2;
    UILabel m_sureButton2_Text;
    UISprite m_sureButton2_Sprite;
    UILabel m_sureButton2_CostText;
    UILabel m_autoReviveText;

    int m_curCount = 0;
    /// <summary>
    /// Whole-second game time from which manual revival is allowed.
    /// </summary>
    int m_endTime = 0;
    bool isBattleMode = false;

    /// <summary>
    /// Cleared after the automatic revive fires, so it fires once per SetTime call.
    /// </summary>
    bool m_toCountDown = true;


    /// <summary>
    /// Default layout for both buttons, overwritten in InitPanelObjs with the prefab positions;
    /// ShowBothBtn restores them after ShowAutoReviveBtnOnly has centred the first button. Because
    /// the fields are static, all instances share these values.
    /// </summary>
    static Vector3 ms_btn1Pos = new Vector3(-120.0f, -94.5f, 0.0f);
    static Vector3 ms_btn2Pos = new Vector3(122.5f, -94.5f, 0.0f);

    public static RevivalPanel Open(bool bBattleMode = false)
    {
        RevivalPanel revivalPanel = Singleton<UIManager>.Instance.FindUISceneByType<RevivalPanel>();
        if (revivalPanel == null)
            revivalPanel = Singleton<UIManager>.Instance.OpenScene<RevivalPanel>("UI/Panel/RevivalPanel/RevivalPanel", false, true);
        else
            revivalPanel.gameObject.SetActive(true);
        // SetMode runs on every Open, so reopening the panel resets the countdowns.
        if (revivalPanel != null)
            revivalPanel.SetMode(bBattleMode);
        return revivalPanel;
    }

    public static void Close()
    {
        RevivalPanel revivalPanel = Singleton<UIManager>.Instance.FindUISceneByType<RevivalPanel>();
        if (revivalPanel != null)
            Singleton<UIManager>.Instance.CloseScene(revivalPanel);
    }

    void Awake()
    {
        tempTran = transform;
        InitPanelObjs();
    }

    // Use this for initialization
    void Start()
    {
        SetTime(isBattleMode);
        InitPanelObjFuncs();
        InitFont();
        SetInstantReviveBtn(isBattleMode);
    }

    // Update is called once per frame
    void Update()
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer lp = scene.GetLocalPlayer();
            // The panel closes itself as soon as the local player is no longer dead, independent
            // of the revive signal.
            if (!lp.IsDead())
            {
                Singleton<UIManager>.Instance.CloseScene(this);
            }
        }
        CountDown();
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.player.slot_PlayerRevived -= OnPlayerRevived;
    }

    void InitPanelObjs()
    {
        m_normalMode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode");
        m_battleMode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/BattleMode");
        m_battleCountDown = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/BattleMode/CountDown");
        m_normalCountDownText = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton/CountDown");
        m_normalText = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton/Text");
        m_sureButton = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/SureButton");
        m_tipsRoot = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/Tips");
        m_tip1 = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/Tips/1");
        m_tip2 = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/Tips/2");
        m_tip3 = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/Tips/3");
        m_tip4 = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/Tips/4");
        m_staticLabel = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/Bg/StaticLabel");

        m_sureButton2 = UIHelps.GetGameObject(tempTran, "Anchor/Offset/NormalMode/SureButton2");
        m_sureButton2_Text = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton2/Text");
        m_sureButton2_Sprite = UIHelps.GetComponentInChild<UISprite>(tempTran, "Anchor/Offset/NormalMode/SureButton2/Sprite");
        m_sureButton2_CostText = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/SureButton2/CostText");
        m_autoReviveText = UIHelps.GetComponentInChild<UILabel>(tempTran, "Anchor/Offset/NormalMode/Bg/AutoReviveText");

        if (m_sureButton != null)
            ms_btn1Pos = m_sureButton.transform.localPosition;
        if (m_sureButton2 != null)
            ms_btn2Pos = m_sureButton2.transform.localPosition;
    }

    void InitPanelObjFuncs()
    {
        Game.Sig.player.slot_PlayerRevived += OnPlayerRevived;
        // Clearing first leaves OnClickRevival as the only click handler on the button.
        UIEventListener.Get(m_sureButton).onClick = null;
        UIEventListener.Get(m_sureButton).onClick += OnClickRevival;
    }

    void InitFont()
    {
        SetLabel(m_normalText, TextManager.GetText_S(TextDef.revive_tips_camp), Color.white);
        SetLabel(m_sureButton2_Text, TextManager.GetText_S(TextDef.revive_tips_now), Color.white);
    }

    //only this function will be exposed out
    public void SetMode(bool bBattleMode)
    {
        isBattleMode = bBattleMode;
        SetTime(isBattleMode);

        m_normalMode.SetActive(!bBattleMode);
        m_battleMode.SetActive(bBattleMode);

        // Only the label for the current mode receives the countdown text.
        m_activeCountDown = (!bBattleMode) ? m_normalCountDownText : m_battleCountDown;
        SetInstantReviveBtn(bBattleMode);
    }

    void SetTime(bool bBattleMode)
    {
        // Battle mode waits 3 seconds, or GuildPVPLogic.deadWaitTime on a guild PVP map when that
        // value is positive; the auto-revive clock uses the same length.
        int time = (bBattleMode) ? 3 : 10;

        if (bBattleMode)
        {
            if (Database.MapUtil.MapIsGuildPVP(Database.Mapsetting.Get(WorldState.activeScene.mapId)))
            {
                int waitTime = GuildPVPLogic.deadWaitTime;

                if (waitTime > 0)
                {
                    time = waitTime;
                }
            }

            m_autoReviveCounter = new Clocks(time);
            m_autoReviveCounter.SetAlarm();


        }
        else
        {
            // In normal mode the auto clock always runs msr_autoReviveCountTime, while the manual
            // wait comes from the server CD through GetReviveTime.
            m_autoReviveCounter = new Common.CommonHelper.Clocks(msr_autoReviveCountTime);
            m_autoReviveCounter.SetAlarm();

            time = GetReviveTime();//10s    ///CD时间优先取服务器数据
        }

        SetEndTime(time);

        m_toCountDown = true;
    }

    void SetEndTime(int addEndTime)
    {
        // Time.time is truncated, e.g. 125.7 plus a 10-second wait gives 135, so at 130.2 the
        // countdown reads 5.
        m_endTime = (int)Time.time;
        m_endTime += addEndTime;
    }

    void ShowTips()
    {

    }

    void CountDown()
    {
        m_curCount = m_endTime - (int)Time.time;
        // Once the wait is over, the button's collider is enabled every frame; the automatic
        // revive additionally needs the clock's overtime.
        if (m_curCount <= 0)
        {
            SetSureBtnClickable(true);
            m_curCount = 0;

            if (m_toCountDown)
            {
                if (m_autoReviveCounter != null && m_autoReviveCounter.OverTime())
                {
                    OnClickRevival(m_sureButton);
                    m_toCountDown = false;
                }
            }
        }

        if (m_autoReviveCounter != null)
        {
            // The displayed value counts down from msr_autoReviveCountTime by the whole seconds of
            // the clock's interval and stops at 0.
            int time = msr_autoReviveCountTime - (int)m_autoReviveCounter.Interval;
            if (time < 0)
            {
                time = 0;
            }

            SetLabel(m_autoReviveText, string.Format("{0} {1}", TextManager.GetText_S(TextDef.revive_auto_countDown),
                time.ToString()), Color.white);
        }

        if (m_activeCountDown != null)
        {
            // Battle mode formats the remaining seconds into a localized string; normal mode shows
            // the bare number and blanks it at 0.
            if (isBattleMode)
                m_activeCountDown.text = string.Format(TextManager.GetText_S(TextDef.common_PlayerRevival), m_curCount);
            else
            {
                string msg = string.Empty;
                if (m_curCount > 0)
                    msg = string.Format("{0}", m_curCount.ToString());
                else
                    msg = string.Empty;
                SetLabel(m_activeCountDown, msg, Color.white);
            }
        }
    }

    /// <summary>
    /// Sends U2GS_RequestRevive only when the wait has ended and calls Reflush right after; before
    /// that, a system prompt is shown instead.
    /// </summary>
    void OnClickRevival(GameObject go)
    {

        m_curCount = m_endTime - (int)Time.time;
        if (m_curCount <= 0)
        {
            m_curCount = 0;

            //向服务器 发送复活请求 
            LogToFile("RequestRevive ...");
            U2GS_RequestRevive msg = new U2GS_RequestRevive();
            Network.Networker.Instance.SendMessage(msg);
            Network.Networker.Instance.Reflush();
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                "" + TextManager.GetText_S(TextDef.revive_tips_camp) + TextManager.GetText_S((TextDef)323099),
                null, null, 0, MsgPriority.Low);
        }
    }

    void OnClickTips(GameObject go)
    {
        UIScene panel = null;
        int tipId = -1;
        bool bShowTips = true;
        // The tip number is parsed from the clicked object's name. Tips 1 to 4 open their feature
        // panel when its menu is active, and otherwise the system_is_inactive prompt appears. A
        // name that is not a number skips both.
        if (int.TryParse(go.name, out tipId))
        {
            switch (tipId)
            {
                case 1:
                    if (MainMenuPanel.IsMenuActive(TMenuType.Equip))
                    {
                        bShowTips = false;
                        panel = Singleton<SinglePanelMgr>.Instance.ImprovePanel(0);
                    }
                    break;
                case 2:
                    if (MainMenuPanel.IsMenuActive(TMenuType.Mount))
                    {
                        bShowTips = false;
                        MountAndPet.MAndPPanel.Open();
                    }
                    break;
                case 3:
                    if (MainMenuPanel.IsMenuActive(TMenuType.TransformP))
                    {
                        bShowTips = false;
                        Singleton<SinglePanelMgr>.Instance.getTransformPanel();
                    }
                    break;
                case 4:
                    if (MainMenuPanel.IsMenuActive(TMenuType.Diamond))
                    {
                        bShowTips = false;
                        Diamond.DiamondPanel.Open();
                    }
                    break;
            }
            if (bShowTips)
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.system_is_inactive), null, null, 0, MsgPriority.Low);
        }
        // Whatever the tip, a revive attempt follows.
        OnClickRevival(go);

    }

    void OnPlayerRevived(PelnoTra.Player player)
    {
        // Only the local player's revival closes the panel.
        if (player != null && player.IsLocalPlayer())
        {
            RevivalPanel.Close();
        }
    }

    int GetReviveTime()
    {
        GameSettingData.PlayerDeadAndReviveData revivedata = Singleton<GameSettingData>.Instance.playerReviveData;

        if (revivedata != null)
        {
            return (int)revivedata.m_normalReviveCDTime;
        }

        // Used when the server has sent no revive data.
        return 10;  //默认值为10  
    }

    /// <summary>
    /// Battle mode shows only the free button. In normal mode both buttons start visible, the
    /// static label names the killer in red or falls back to a fixed text, and the paid button
    /// stays only when revive data exists with a cost above 0.
    /// </summary>
    void SetInstantReviveBtn(bool isBattleMode)
    {
        if (isBattleMode)
        {
            ShowAutoReviveBtnOnly();
            return;
        }

        ShowBothBtn();

        PelnoTra.LocalPlayer lp = EntityHelps.GetLP();

        if (lp != null)
        {
            Character.DeadInfo deadInfo = Singleton<GameSettingData>.Instance.deadInfo;

            if (deadInfo != null)
            {
                string killerName = string.Format(TextManager.GetText_S(TextDef.revive_staticLabel),
                            UIHelps.GetUILabelColorStr(ServerStrings.Localize(deadInfo.m_killerName), Color.red));
                SetLabel(m_staticLabel, killerName, Color.white);
            }
            else
            {
                SetLabel(m_staticLabel, TextManager.GetText_S((TextDef)348634), Color.white);
            }

            bool bTure = false;

            var revivedata = Singleton<GameSettingData>.Instance.playerReviveData;
            
            if (revivedata != null)
            {
                UIEventListener.Get(m_sureButton2).onClick = null;
                // The paid button sends U2GS_RequestReviveCost; its click handler is cleared first
                // so it is set only once.
                UIHelps.SetUIEventVoidDelegate(m_sureButton2, SendRequestReviveCostMsg);

                // Gold and Diamond are shown with the icons of their bound variants; other money
                // types are used as sent.
                WealthType wealthType = (WealthType)revivedata.m_moneyType;
                if (wealthType == WealthType.Gold)
                    wealthType = WealthType.BindGold;
                if (wealthType == WealthType.Diamond)
                    wealthType = WealthType.BindDiamond;

                uint cost = revivedata.m_value;
                if (cost > 0)
                {
                    bTure = true;

                    UIResourPath.SetMoneyIcon(wealthType, m_sureButton2_Sprite);
                    SetLabel(m_sureButton2_CostText, cost.ToString(), Color.white);
                }
            }

            if (!bTure)
            {
                ShowAutoReviveBtnOnly();
            }
        }
    }

    void SetLabel(UILabel label, string msg, Color color)
    {
        // Null labels are ignored; the text is wrapped in colour markup by UIHelps.
        if (label != null)
            label.text = UIHelps.GetUILabelColorStr(msg, color);
    }

    void SendRequestReviveCostMsg(GameObject go)
    {
        LogToFile("RequestReviveCost ...");
        U2GS_RequestReviveCost msg = new U2GS_RequestReviveCost();
        Network.Networker.Instance.SendMessage(msg);
        Network.Networker.Instance.Reflush();
    }

    /// <summary>
    /// Centres the first button horizontally by setting x to 0 and hides the paid button.
    /// </summary>
    void ShowAutoReviveBtnOnly()
    {
        if (m_sureButton != null)
        {
            m_sureButton.SetActive(true);
            Vector3 pos = m_sureButton.transform.localPosition;
            pos.x = 0.0f;
            m_sureButton.transform.localPosition = pos;
        }

        if (m_sureButton2 != null)
        {
            m_sureButton2.SetActive(false);
        }
    }

    void ShowBothBtn()
    {
        if (m_sureButton != null)
        {
            m_sureButton.SetActive(true);
            m_sureButton.transform.localPosition = ms_btn1Pos;
        }

        if (m_sureButton2 != null)
        {
            m_sureButton2.SetActive(true);
            m_sureButton2.transform.localPosition = ms_btn2Pos;
        }
    }

    void SetSureBtnClickable(bool click)
    {
        if (m_sureButton != null)
        {
            BoxCollider bc = m_sureButton.GetComponent<BoxCollider>();

            if (bc != null)
            {
                bc.enabled = click;
            }
        }
    }

    void LogToFile(string msg)
    {
        // Writes the message to the RunningLog channel of the shared log file.
        ULogFile.sharedInstance.LogEx("RunningLog", (string)msg);
    }
}
