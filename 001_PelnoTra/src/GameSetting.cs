/*
 * Runs an in-game settings panel built on UIScene. Start finds child objects by fixed paths.
 * InitPanelObj sizes the full-screen colliders and loads saved values into the toggles,
 * InitPanelFunc binds each row's click to a GameSettingData call, and InitPanelObjFont writes the
 * localized texts. Toggle rows share helpers that look for a "Switch" child holding a UIToggle and
 * a BoxCollider. Slider-style settings share one pop-up progress bar. Its current value lives in
 * ms_progressBar_curVal, and its buttons step that value and pass it to a per-setting save
 * callback. Static entry points let other code refresh an open panel or change whether the manual
 * update button shows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using CommonHelper = Common.CommonHelper;
using PelnoTra;
using Locale;

/// <summary>
/// Each *_Component field holds one row inside the scrolling Contents area. The helpers below
/// expect a row to have a "Switch" child with a UIToggle and a BoxCollider, and a "Detail" child
/// with a UISprite and a "Detail/Label_Font" label. A row that was not found stays null and is
/// skipped by every helper.
/// </summary>
public class GameSetting : UIScene
{
    /// <summary>
    /// Bottom-row buttons. m_saveBtn is also the template that ShowLogout and ShowUserCenter clone,
    /// so it must be looked up before those run.
    /// </summary>
    private GameObject m_closeBtn = null;
    private GameObject m_saveBtn = null;
    private GameObject m_resetBtn = null;

    /// <summary>
    /// Kept as Transform because Start looks these up with transform.FindChild and sets their
    /// visibility directly. The instance SetUpdatePanel also changes the visibility of the manual
    /// update button.
    /// </summary>
    private Transform m_manualUpdateBtn = null;
    private Transform m_lookUpdateBtn = null;
    private GameObject m_resetLPPosBtn = null;

    // 設置內容區域視窗的那些可操作按鈕
    private GameObject m_music_Component = null;
    private GameObject m_sound_Component = null;
    private GameObject m_otherPlayerPet_Component = null;
    private GameObject m_otherPlayerAll_Component = null;

    private GameObject m_pushMessages_Component = null;
    private GameObject m_filmsQuality_Component = null;
    private GameObject m_otherPlayerName_Component = null;
    private GameObject m_otherPlayerEffect_Component = null;
    private GameObject m_cameraShaking_Component = null;

    private GameObject m_onlyFriendMail_Component = null;
    private GameObject m_monsterBlood_Component = null;
    private GameObject m_mainStyle_Component = null;

    private GameObject m_dayNightSystem_Component = null;
    private GameObject m_powerSavingMode_Component = null;
    private GameObject m_chooseTarget_Component = null;

    private GameObject m_sceneEffectLOD_Component = null;
    private GameObject m_playerEffectLOD_Component = null;
    private GameObject m_playerMaximum_Component = null;
    private GameObject m_otherEffectMaximum_Component = null;
    private GameObject m_rpEffectReplace_Component = null;
    private GameObject m_rpModelReplace_Component = null;

    /// <summary>
    /// Full-screen pop-up shared by every slider-style row. SetCommonProgressBar shows it and
    /// rebinds its buttons for the clicked setting, and its close button hides it again.
    /// </summary>
    private GameObject m_gamesetting_ProgressBar = null;
    private GameObject screenResolution_Component_GameObject = null;

    /// <summary>
    /// Scroll view of the Contents area. AccessCheckBoxClickFunc gives it to a UIDragScrollView on
    /// each switch, so a drag that starts on a switch still scrolls the list. It stays null if
    /// Contents has no UIScrollView.
    /// </summary>
    private UIScrollView m_contents_UIScrollView = null;

    /// <summary>
    /// Shared state of the open slider. The step handlers change ms_progressBar_curVal and the save
    /// callbacks read it back, so only one slider is edited at a time. Opening another slider
    /// overwrites both values.
    /// </summary>
    public int ms_progressBar_curVal = 0;
    public int ms_progressBar_maxVal = 0;
    /// <summary>
    /// Collider size of an enabled switch. The code gives a switch a zero size instead to make it
    /// unclickable while it stays visible.
    /// </summary>
    private Vector2 m_btnSize = new Vector2(280f, 50f);

    /// <summary>
    /// Low, mid and high texts, built once on the first Start and shared by all instances. Index 0
    /// matches the minimum value 1 of the effect-level and resolution sliders. For example, value 2
    /// with minimum 1 shows index 1, the mid text.
    /// </summary>
    private static List<string> ms_levelStr_lowToHigh = null;
    /// <summary>
    /// Static, so a value set through SetUpdatePanel(uint) while no panel is open is still applied
    /// when Start runs later.
    /// </summary>
    private static bool ms_showUpdateBtn = false;

    /// <summary>
    /// Filled in lazily by the first FindChildGameObject call.
    /// </summary>
    private Transform cachedTransform;

    #region 韓國 ForKorean
    // 個人情報使用方針 掲示大衆情報許可
    private GameObject m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject = null;
    /// <summary>
    /// Regulation buttons and their labels. InitInitPanelObj_Korean fills these fields and hides
    /// both buttons. Any path it does not find leaves its fields null.
    /// </summary>
    private Transform m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_Transform = null;
    private UISprite m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_UISprite = null;

    // 使用規約 見える
    private GameObject m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject = null;
    private Transform m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_Transform = null;
    private UISprite m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_UISprite = null;

    // 個人情報使用方針 掲示大衆情報許可 文字
    private GameObject m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_GameObject = null;
    private Transform m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_Transform = null;
    private UILabel m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_UILabel = null;

    // 使用規約 見える 文字
    private GameObject m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_GameObject = null;
    private Transform m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_Transform = null;
    private UILabel m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_UILabel = null;
    #endregion

    #region UI 介面遊戲設定面板 / UI interface game settings panel

    /// <summary>
    /// Order matters here. Every child reference is found first, the level texts are built next,
    /// and only then do the Init calls use them. InitPanelObj loads saved values before
    /// InitPanelFunc reads the show-all-players toggle.
    /// </summary>
    void Start()
    {
        base.Start();

        #region 有在拿來用的GameObj / GameObj that is being used
        // Paths are relative to this panel. FindChildGameObject returns null for any path it
        // cannot find.
        m_closeBtn = FindChildGameObject("Anchor/Offset/Close_Button");
        m_saveBtn = FindChildGameObject("Anchor/Offset/Other_Btn/1_Save_Btn");
        m_resetBtn = FindChildGameObject("Anchor/Offset/Other_Btn/2_Reset_Btn");

        m_resetLPPosBtn = FindChildGameObject("Anchor/Offset/Other_Btn/3_ResetLPPos");

        m_manualUpdateBtn = transform.FindChild("Anchor/Offset/Other_Btn/4_ManualUpdate_Btn");
        if (m_manualUpdateBtn != null)
        {
            // The manual update button shows only when the static flag is set and ResourcePatch
            // reports that a next resource version can be applied.
            m_manualUpdateBtn.gameObject.SetActive(ms_showUpdateBtn && ResourcePatch.canUpdateToNextRes());
        }

        m_lookUpdateBtn = transform.FindChild("Anchor/Offset/Other_Btn/5_LookUpdate_Btn");
        if (m_lookUpdateBtn != null)
        {
            m_lookUpdateBtn.gameObject.SetActive(m_lookUpdateBtn && ResourcePatch.canUpdateToNextRes());
        }

        // Contents and its UIScrollView are cached before any AccessCheckBoxClickFunc call, so
        // every switch can pass its drags on to the scroll view.
        GameObject go = FindChildGameObject("Anchor/Offset/Contents");
        if (go != null)
        {
            m_contents_UIScrollView = go.GetComponent<UIScrollView>();
        }

        m_music_Component = FindChildGameObject("Anchor/Offset/Contents/music_Component");
        m_sound_Component = FindChildGameObject("Anchor/Offset/Contents/sound_Component");
        m_otherPlayerPet_Component = FindChildGameObject("Anchor/Offset/Contents/otherPlayerPet_Component");
        m_pushMessages_Component = FindChildGameObject("Anchor/Offset/Contents/pushMessages_Component");
        m_filmsQuality_Component = FindChildGameObject("Anchor/Offset/Contents/filmsQuality_Component");
        m_otherPlayerName_Component = FindChildGameObject("Anchor/Offset/Contents/otherPlayerName_Component");
        m_otherPlayerEffect_Component = FindChildGameObject("Anchor/Offset/Contents/otherPlayerEffect_Component");
        m_cameraShaking_Component = FindChildGameObject("Anchor/Offset/Contents/cameraShaking_Component");
        m_otherPlayerAll_Component = FindChildGameObject("Anchor/Offset/Contents/otherPlayerAll_Component");
        m_onlyFriendMail_Component = FindChildGameObject("Anchor/Offset/Contents/mailOnlyFriend_Component");
        m_monsterBlood_Component = FindChildGameObject("Anchor/Offset/Contents/MonsterHPBarShow_Component");
        m_powerSavingMode_Component = FindChildGameObject("Anchor/Offset/Contents/powerSavingMode_Component");
        m_mainStyle_Component = FindChildGameObject("Anchor/Offset/Contents/MainStyle_Component");
        m_dayNightSystem_Component = FindChildGameObject("Anchor/Offset/Contents/dayNightSystem_Component");
        m_chooseTarget_Component = FindChildGameObject("Anchor/Offset/Contents/chooseTarget_Component");
        // The day/night row keeps its click handler and its saved-state load below. Only its
        // visibility is turned off.
        if (m_dayNightSystem_Component != null)
        {
            m_dayNightSystem_Component.SetActive(false); // 沒什麼用的還佔位置
        }
        m_sceneEffectLOD_Component = FindChildGameObject("Anchor/Offset/Contents/sceneEffectLOD_Component");
        m_playerEffectLOD_Component = FindChildGameObject("Anchor/Offset/Contents/playerEffectLOD_Component");
        m_playerMaximum_Component = FindChildGameObject("Anchor/Offset/Contents/playerMaximum_Component");
        m_otherEffectMaximum_Component = FindChildGameObject("Anchor/Offset/Contents/otherEffectMaximum_Component");
        m_rpEffectReplace_Component = FindChildGameObject("Anchor/Offset/Contents/rpEffectReplace_Component");
        m_rpModelReplace_Component = FindChildGameObject("Anchor/Offset/Contents/rpModelReplace_Component");
        screenResolution_Component_GameObject = FindChildGameObject("Anchor/Offset/Contents/screenResolution_Component");

        // This bar sits under AnchorTopLevel instead of Anchor/Offset, so it is outside the
        // scrolling Contents.
        m_gamesetting_ProgressBar = FindChildGameObject("AnchorTopLevel/GameSetting_ProgressBar");
        #endregion

        #region 程序裡面拿來設定的資料
        // Built only while the list is null. Because the list is static, the texts come from
        // TextManager when the first panel opens and are not read again on later opens.
        if (ms_levelStr_lowToHigh == null)
        {
            ms_levelStr_lowToHigh = new List<string>();
            ms_levelStr_lowToHigh.Add(TextManager.GetText_S(TextDef.GameSetting_LevelLow));
            ms_levelStr_lowToHigh.Add(TextManager.GetText_S(TextDef.Common_LevelMid));
            ms_levelStr_lowToHigh.Add(TextManager.GetText_S(TextDef.GameSetting_LevelHigh));
        }
        #endregion

        #region A geometric line of functions
        // InitPanelObj ends in SetPanelObjStates. That puts saved values into the toggles before
        // InitPanelFunc decides whether the pet and name switches start disabled.
        InitPanelObj(); // 面板介面的調整
        InitPanelFunc(); // 面板其它非介面的部分(如按鈕功能)
        InitPanelObjFont(); // 物件的文字

        // Looks up the two regulation buttons, hides them, and gives them click handlers.
        InitInitPanelObj_Korean();
        InitPanelFunc_Korean();
        InitPanelObjFont_Korean();
        #endregion

        #region 切換語系按鈕 / Toggle Language Button
        // The language button is always hidden, because _isOpen is fixed to false.
        Transform _test_change_language_Btn = transform.FindChild("Anchor/Offset/Other_Btn/8_Language");
        if (_test_change_language_Btn != null)
        {
            bool _isOpen = false;
            _test_change_language_Btn.gameObject.SetActive(_isOpen);
        }
        #endregion

        // Asks the button grid to lay out again after the buttons above were shown or hidden.
        var GameSettingPanel_Grid = FindChildGameObject("Anchor/Offset/Other_Btn").GetComponent<UIGrid>();
        if (GameSettingPanel_Grid != null)
        {
            GameSettingPanel_Grid.repositionNow = true;
        }

        // bLogoutButton is forced to true and bUserCenterButton stays false. So every Start adds
        // the logout clone and never calls ShowUserCenter.
        bool bLogoutButton = false;
        bool bUserCenterButton = false;
        bLogoutButton = true;
        if (bLogoutButton)
        {
            ShowLogout();
        }
        if (bUserCenterButton)
        {
            ShowUserCenter();
        }
    }

    /// <summary>
    /// Clones the save button under Other_Btn, sets the clone's text to the Event_OK text, and
    /// places it at a fixed local position. onClick is assigned with "=", which replaces whatever
    /// that listener held with the platform logout call.
    /// </summary>
    private void ShowLogout()
    {
        string strPlatformName = Singleton<LocalVersion>.Instance.platformName;
        GameObject cloneSaveBtn = NGUITools.AddChild(FindChildGameObject("Anchor/Offset/Other_Btn"), m_saveBtn);
        if (cloneSaveBtn != null)
        {
            // Writes to the same msg_Label child that ButtonFont fills on the original save
            // button.
            UILabel myUILabel = cloneSaveBtn.transform.FindChild("msg_Label").GetComponent<UILabel>();
            myUILabel.text = TextManager.GetText_S(TextDef.Event_OK);
            cloneSaveBtn.transform.localPosition = new Vector3(360f, -250f, 0f);

            UIEventListener.VoidDelegate cloneSaveBtnEvent = (GameObject _go) => { PlatformInterface.GameToPlatformLogout(); };
            UIEventListener.Get(cloneSaveBtn).onClick = cloneSaveBtnEvent;
        }
    }

    /// <summary>
    /// A further clone is made and labelled only when the platform name contains the given
    /// substring and PlatformInterface reports user-center support. That clone sends PDT_USERCENTER
    /// with an empty string through DealMessage when clicked.
    /// </summary>
    private void ShowUserCenter()
    {
        string strPlatformName = Singleton<LocalVersion>.Instance.platformName;
        GameObject cloneSaveBtn = NGUITools.AddChild(FindChildGameObject("Anchor/Offset/Other_Btn"), m_saveBtn);
        if (strPlatformName.Contains("kuaiyong"))
        {
            bool bSupport = PlatformInterface.IsSupportUserCenter();
            // The support result is logged every time this check runs.
            ULogFile.sharedInstance.Log("IsSupportUserCenter " + bSupport);
            if (bSupport)
            {
                cloneSaveBtn = NGUITools.AddChild(FindChildGameObject("Anchor/Offset/Other_Btn"), m_saveBtn);
                if (cloneSaveBtn != null)
                {
                    UILabel myUILabel = cloneSaveBtn.transform.FindChild("msg_Label").GetComponent<UILabel>();
                    myUILabel.text = TextManager.GetText_S(TextDef.Common_UserCenter);
                    // x 180 puts this clone to the left of the logout clone, which is at x 360 on
                    // the same row.
                    cloneSaveBtn.transform.localPosition = new Vector3(180f, -250f, 0f);

                    UIEventListener.VoidDelegate cloneSaveBtnEvent =
                    (GameObject _go) =>
                    {
                        PlatformInterface.DealMessage(PLATFORM_DEAL_TYPE.PDT_USERCENTER, string.Empty);
                    };
                    UIEventListener.Get(cloneSaveBtn).onClick = cloneSaveBtnEvent;
                }
            }
        }
    }

    /// <summary>
    /// Stretches the background and progress-bar colliders over the whole screen in UI units, hides
    /// the progress bar, and then loads stored values into the rows.
    /// </summary>
    private void InitPanelObj()
    {
        // Turns screen pixels into UI units for the collider sizes. For example, a 1920x1080
        // screen with a scale of 0.5 gives a 960x540 collider.
        float myActiveScale = CommonHelper.UIHelps.activeScale;

        #region GameObj - "遊戲設定面板"
        GameObject my_GameSettingPanel_go = transform.FindChild("background").gameObject;

        // "背景"黑色區域(將它的大小調到跟螢幕一樣大)
        if (my_GameSettingPanel_go != null)
        {
            // The collider is centered on the background with zero depth, so it catches touches
            // across the whole screen.
            BoxCollider my_BoxCollider = my_GameSettingPanel_go.GetComponent<BoxCollider>();
            if (my_BoxCollider != null)
            {
                my_BoxCollider.center = Vector3.zero;
                my_BoxCollider.size = new Vector3(Screen.width * myActiveScale, Screen.height * myActiveScale, 0f);
            }
        }

        // "進度藍"黑色區域(將它的大小調到跟螢幕一樣大)
        if (m_gamesetting_ProgressBar != null)
        {
            BoxCollider my_BoxCollider = m_gamesetting_ProgressBar.GetComponent<BoxCollider>();
            if (my_BoxCollider != null)
            {
                my_BoxCollider.center = Vector3.zero;
                my_BoxCollider.size = new Vector3(Screen.width * myActiveScale, Screen.height * myActiveScale, 0f);
            }

            // Hidden until a slider row is clicked, when SetCommonProgressBar shows it again.
            NGUITools.SetActive(m_gamesetting_ProgressBar, false);
        }

        // "設置內容區域"黑色區域做一些調整
        SetPanelObjStates();
        #endregion
    }

    /// <summary>
    /// Only binds handlers and changes no stored data itself. Local toggles pass the toggle's
    /// numeric state to ImplementLocalDataFunc. The friend-mail row goes through
    /// ImplementServerData and main style through SwitchServerData, while slider rows are bound by
    /// the Set...Setting helpers further down.
    /// </summary>
    private void InitPanelFunc() // 面板其它非介面的部分(如按鈕功能/Other non-interface parts of the panel (such as button functions))
    {
        #region 下面三個按鈕 / Three buttons below
        // 關閉按鈕 / Close button
        if (m_closeBtn != null)
        {
            // Uses "+=", so any handler already on these listeners stays. The save and reset
            // buttons are bound the same way.
            UIEventListener.Get(m_closeBtn).onClick += this.OnClick_Close_Btn;
        }

        // 儲存設定按鈕 / Save settings button
        if (m_saveBtn != null)
        {
            UIEventListener.Get(m_saveBtn).onClick += this.OnClick_SaveSettings; ;
        }

        // 預設設定按鈕 / Default setting button
        if (m_resetBtn != null)
        {
            UIEventListener.Get(m_resetBtn).onClick += this.OnClick_ResetSettings;
        }
        #endregion

        #region 開關類的值(如開啟/關閉音樂) / Value of the switch class (such as turning on / off music)
        #region 本地資料

        #region 音樂 / Music
        if (m_music_Component != null)
        {
            // The toggle is read inside the handler instead of being captured here, so each click
            // sends the state the toggle has at that moment. AccessCheckBoxClickFunc clears any
            // earlier handler on the switch before adding this one.
            AccessCheckBoxClickFunc(m_music_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_music_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_Music, selected);
            });
        }
        #endregion

        #region 音效 / Sound Effect
        if (m_sound_Component != null)
        {
            AccessCheckBoxClickFunc(m_sound_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_sound_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_SoundEffect, selected);
            });
        }
        #endregion

        #region 寵物 / Pet
        if (m_otherPlayerPet_Component != null)
        {
            // The "show all players" state is read here, after SetPanelObjStates has already
            // set the toggles from saved data. The closure reads it again on each click, so
            // preValue follows later changes to that toggle.
            bool preValue = GameSettingData.GetBoolValue(GetCheckBoxState(m_otherPlayerAll_Component));
            AccessCheckBoxClickFunc(m_otherPlayerPet_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_otherPlayerPet_Component);
                preValue = GameSettingData.GetBoolValue(GetCheckBoxState(m_otherPlayerAll_Component));

                // When all players are shown, the change goes through ImplementLocalDataFunc.
                // Otherwise it is only passed to SaveLocalData with false as the last argument.
                if (preValue == true)
                {
                    Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_OtherPlayerPets, selected);
                }
                else
                {
                    Singleton<GameSettingData>.Instance.SaveLocalData(GameSettingData.GameSettingLocalSave.Player_OtherPlayerPets, selected, false);
                }
            });
            // Uses the value read before the closure was built. If players were hidden when the
            // panel opened, the pet switch gets a zero collider and stays unclickable until the
            // show-all-players handler gives it m_btnSize again.
            if (preValue == false)
            {
                SetComponentCollider(m_otherPlayerPet_Component, Vector2.zero);
            }
        }
        #endregion

        #region 畫質 / Picture Quality
        if (m_filmsQuality_Component != null)
        {
            AccessCheckBoxClickFunc(m_filmsQuality_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_filmsQuality_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_FilmQuality, selected);
            });
        }
        #endregion

        #region 其他玩家資訊 / Other player information
        // Follows the pet row's pattern. The show-all-players toggle decides between applying and
        // only saving, and it disables this switch when that toggle is off at open.
        if (m_otherPlayerName_Component != null)
        {
            bool preValue = GameSettingData.GetBoolValue(GetCheckBoxState(m_otherPlayerAll_Component));
            AccessCheckBoxClickFunc(m_otherPlayerName_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_otherPlayerName_Component);
                preValue = GameSettingData.GetBoolValue(GetCheckBoxState(m_otherPlayerAll_Component));

                if (preValue == true)
                {
                    Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_OtherPlayerNames, selected);
                }
                else
                {
                    Singleton<GameSettingData>.Instance.SaveLocalData(GameSettingData.GameSettingLocalSave.Player_OtherPlayerNames, selected, false);
                }
            });
            if (preValue == false)
            {
                SetComponentCollider(m_otherPlayerName_Component, Vector2.zero);
            }
        }
        #endregion

        #region 畫面震動 / Ganma vibration
        if (m_cameraShaking_Component != null)
        {
            AccessCheckBoxClickFunc(m_cameraShaking_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_cameraShaking_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_ScreenShaking, selected);
            });
        }
        #endregion

        #region 其他玩家 / Other players
        // Switching this off shrinks the colliders of the pet, name, effect and player-maximum
        // switches to zero, and switching it on gives them m_btnSize again. So one toggle controls
        // whether those four rows can be clicked.
        if (m_otherPlayerAll_Component != null)
        {
            AccessCheckBoxClickFunc(m_otherPlayerAll_Component, (GameObject _go) =>
            {
                int serSelected = GetCheckBoxState(m_otherPlayerAll_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_ShowAllPlayers, serSelected);

                bool selected = GameSettingData.GetBoolValue(serSelected);
                Vector2 newVec2 = (selected == true) ? m_btnSize : Vector2.zero;

                SetComponentCollider(m_otherPlayerPet_Component, newVec2);
                SetComponentCollider(m_otherPlayerName_Component, newVec2);
                SetComponentCollider(m_otherPlayerEffect_Component, newVec2);
                SetComponentCollider(m_playerMaximum_Component, newVec2);

                // Runs after ImplementLocalDataFunc has recorded the new state. It reloads every
                // stored local value into the toggles, and if the player-maximum key is stored it
                // also resizes that row's collider from the toggle just changed.
                SetPanelObjState_LocalData();
            });
        }
        #endregion

        #endregion

        #region 伺服端值

        #region 與好友的往來(只接受與好友) / Relations (accepting friends)
        // The 0/1 toggle state is cast to uint and sent through ImplementServerData under the
        // friend-mail key, unlike the local rows above.
        if (m_onlyFriendMail_Component != null)
        {
            AccessCheckBoxClickFunc(m_onlyFriendMail_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_onlyFriendMail_Component);
                Singleton<GameSettingData>.Instance.ImplementServerData(GameSettingData.GameSettingType.PlayerBitVar_OnlyReceiveFriendMail, (uint)selected);
            });
        }
        #endregion

        #region 敵方血條 / Blood bar
        // This row and the power-saving, day/night and choose-target rows below call
        // ImplementLocalDataFunc like the local toggles. In this group only main style and friend
        // mail use server data.
        if (m_monsterBlood_Component != null)
        {
            AccessCheckBoxClickFunc(m_monsterBlood_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_monsterBlood_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_MonsterBlood, selected);
            });
        }
        #endregion

        #region 電量節約模式 / Power saving mode
        if (m_powerSavingMode_Component != null)
        {
            AccessCheckBoxClickFunc(m_powerSavingMode_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_powerSavingMode_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_PowerSavingMode, selected);
            });
        }
        #endregion

        #region 主界面風格 / Main style
        if (m_mainStyle_Component != null)
        {
            AccessCheckBoxClickFunc(m_mainStyle_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_mainStyle_Component);
                // Main style is stored in a server-side variable under ClientVar__MainStyle. The
                // change is also applied to the main panel at once, if that panel is open.
                Singleton<GameSettingData>.Instance.SwitchServerData((ushort)GameSettingData.GameSettingType.ClientVar__MainStyle, (uint)selected, true);
                MainPanel tMainPanel = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
                if (tMainPanel != null)
                {
                    // The numeric state is turned back into a bool, so the main panel gets the
                    // same on/off state the toggle shows.
                    tMainPanel.SetMainStyle(GameSettingData.GetBoolValue(selected));
                }
            });
        }
        #endregion

        #region 日夜系統開關 / Day and Night System Switch
        if (m_dayNightSystem_Component != null)
        {
            AccessCheckBoxClickFunc(m_dayNightSystem_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_dayNightSystem_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_DayNight, selected);
            });
        }
        #endregion

        #region 點擊螢幕時有目標(如和地板/敵人/玩家對戰)才可操作 / There are goals when clicking on the screen (such as fighting with floors / enemies / players) Only can be operated
        if (m_chooseTarget_Component != null)
        {
            AccessCheckBoxClickFunc(m_chooseTarget_Component, (GameObject _go) =>
            {
                int selected = GetCheckBoxState(m_chooseTarget_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_ChooseTarget, selected);
            });
        }
        #endregion
        #endregion
        #endregion

        #region 進度條類的設定值

        #region 特效表現 / Special effects performance
        // Each slider helper only binds the row's click. The bar itself is filled in when the row
        // is clicked.
        SetEffectLODSetting();
        #endregion

        #region 可看見其他玩家數量上限 / The upper limit of the number of other visible players
        SetPlayerShowMaximum();
        #endregion

        #region 可看見其他玩家特效數量上限 / Upper limit of other visible player effects
        SetOtherEffectMaximumSetting();
        #endregion

        #region 特效模組替換設定 / Special effects module replacement settings
        SetRPModelReplaceSetting();
        #endregion

        #region 螢幕解析度 / Screen resolution
        SetScreenResolutionSetting();
        #endregion

        #endregion

        #region 看板切換按鈕 / Kanban toggle button

        if (m_manualUpdateBtn != null)
        {
            // Replaces the listener with "=". A click first asks for confirmation through Check,
            // and only Yes calls checkWhetherCanUpdateToNextRes with the clicked button.
            UIEventListener.Get(m_manualUpdateBtn.gameObject).onClick = (GameObject _go) =>
            {
                string text = TextManager.GetText_S(TextDef.GameSetting_ManualUpdate);
                Check(text, () =>
                {
                    ResourcePatch.checkWhetherCanUpdateToNextRes(_go);
                });
            };
        }

        if (m_lookUpdateBtn != null)
        {
            // Yes opens BackstageUpdatePanel. No does nothing, because Check gets no second action
            // here.
            UIEventListener.Get(m_lookUpdateBtn.gameObject).onClick = (GameObject _go) =>
            {
                string text = TextManager.GetText_S(TextDef.SystemMng_LookUpdate);
                Check(text, () =>
                {
                    BackstageUpdatePanel.Open();
                });
            };
        }

        if (m_resetLPPosBtn != null)
        {
            // OnClick_EscapeFromDeadZone asks for its own confirmation before acting.
            UIEventListener.Get(m_resetLPPosBtn).onClick = OnClick_EscapeFromDeadZone;
        }
        #endregion
    }

    /// <summary>
    /// Rows that were not found reach InitObjFont and ButtonFont as null and are skipped. The
    /// other-player-effect row and the player-effect row both get the GameSetting_SpecialEffects
    /// text.
    /// </summary>
    private void InitPanelObjFont() // 初始化物件上字型設定 / Initialize the font setting on the object
    {
        InitObjFont(m_music_Component, TextManager.GetText_S(TextDef.GameSetting_MusicOnOff));
        InitObjFont(m_sound_Component, TextManager.GetText_S(TextDef.GameSetting_SoundOnOff));
        InitObjFont(m_otherPlayerPet_Component, TextManager.GetText_S(TextDef.GameSetting_OtherPlayerPetOnOff));
        InitObjFont(m_pushMessages_Component, TextManager.GetText_S(TextDef.GameSetting_PushMsgResult));
        InitObjFont(m_filmsQuality_Component, TextManager.GetText_S(TextDef.GameSetting_FilmsQuality));
        InitObjFont(m_otherPlayerName_Component, TextManager.GetText_S(TextDef.GameSetting_OtherPlayerNameOnOff));
        InitObjFont(m_otherPlayerEffect_Component, TextManager.GetText_S(TextDef.GameSetting_SpecialEffects));
        InitObjFont(m_cameraShaking_Component, TextManager.GetText_S(TextDef.GameSetting_ScreenShaker));
        InitObjFont(m_otherPlayerAll_Component, TextManager.GetText_S(TextDef.GameSetting_OtherPlayerAllOnOff));
        InitObjFont(m_onlyFriendMail_Component, TextManager.GetText_S(TextDef.GameSetting_OnlyFriendMail));
        InitObjFont(m_dayNightSystem_Component, TextManager.GetText_S(TextDef.GameSetting_DayNightEffect));

        #region 進度條類的設定值 / Progress bar value
        InitObjFont(m_playerEffectLOD_Component, TextManager.GetText_S(TextDef.GameSetting_SpecialEffects));
        InitObjFont(m_playerMaximum_Component, TextManager.GetText_S(TextDef.GameSetting_PlayerMaximum));
        InitObjFont(m_sceneEffectLOD_Component, TextManager.GetText_S(TextDef.GameSetting_SceneEffectLOD));
        InitObjFont(m_otherEffectMaximum_Component, TextManager.GetText_S(TextDef.GameSetting_OtherEffectMaximum));
        InitObjFont(m_rpEffectReplace_Component, TextManager.GetText_S(TextDef.GameSetting_RPEffectReplace));
        InitObjFont(m_rpModelReplace_Component, TextManager.GetText_S(TextDef.GameSetting_RPModelReplace));
        InitObjFont(screenResolution_Component_GameObject, TextManager.GetText_S(TextDef.GameSetting_ScreenResolution));
        #endregion

        InitObjFont(m_mainStyle_Component, TextManager.GetText_S(TextDef.GameSetting_MainStyle));
        InitObjFont(m_monsterBlood_Component, TextManager.GetText_S(TextDef.GameSetting_MonsterBlood));
        InitObjFont(m_powerSavingMode_Component, TextManager.GetText_S(TextDef.GameSetting_PowerSavingMode));

        #region 看板類按鈕 / Kanban Buttons
        // Buttons get their text through ButtonFont, which writes the msg_Label child instead of
        // Detail/Label_Font.
        ButtonFont(m_manualUpdateBtn, TextManager.GetText_S(TextDef.GameSetting_ManualUpdate));
        ButtonFont(m_lookUpdateBtn, TextManager.GetText_S(TextDef.SystemMng_LookUpdate));
        ButtonFont(m_resetLPPosBtn, TextManager.GetText_S(TextDef.GameSetting_EscapeFromDeadZone));
        #endregion

        #region 下方三個按鈕 / Bottom three buttons
        ButtonFont(m_resetBtn, TextManager.GetText_S(TextDef.GameSetting_ResetSettings));
        ButtonFont(m_saveBtn, TextManager.GetText_S(TextDef.GameSetting_SaveSettings));
        #endregion
    }

    /// <summary>
    /// Shows a low-priority system message with Yes and No buttons and returns at once. yesfunc or
    /// noFunc runs later from the matching button delegate, and a null action means that button
    /// runs nothing extra.
    /// </summary>
    private void Check(string message, Action yesfunc, Action noFunc = null)
    {
        ButtonInformation m_YesButtonInfo = new ButtonInformation();
        m_YesButtonInfo.buttonName = TextManager.GetText_S(TextDef.Event_Yes);
        m_YesButtonInfo.buttonFunc = null;
        m_YesButtonInfo.buttonDelegate = delegate(GameObject _go)
        {
            if (yesfunc != null)
            {
                yesfunc();
            }
        };

        ButtonInformation m_NoButtonInfo = new ButtonInformation();
        m_NoButtonInfo.buttonName = TextManager.GetText_S(TextDef.Event_AfterCommunion_No);  /*別太勉強喔*/
        m_NoButtonInfo.buttonFunc = null;
        m_NoButtonInfo.buttonDelegate = delegate(GameObject _go)
        {
            if (noFunc != null)
            {
                noFunc();
            }
        };

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message, m_YesButtonInfo, m_NoButtonInfo, 0, MsgPriority.Low, true);
    }

    /// <summary>
    /// 下面三個按鈕 / three button below
    /// </summary>
    private void OnClick_Close_Btn(GameObject go) // 關閉按鈕 / Close button
    {
        // Closes this scene through UIManager. The save confirmation also calls this, so saving
        // closes the panel.
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }
    /// <summary>
    /// Toggles have already applied their values on click. This writes everything through
    /// GameSettingData.SaveData, and it runs only after the player confirms, then closes the panel.
    /// </summary>
    private void OnClick_SaveSettings(GameObject go) // 儲存設定按鈕 / Save settings button
    {
        Check(TextManager.GetText_S(TextDef.GameSetting_SaveSettings), () =>
        {
            Singleton<GameSettingData>.Instance.SaveData();
            this.OnClick_Close_Btn(gameObject);
        });
    }
    /// <summary>
    /// On Yes, resets local data and reloads the toggles from it. The server-backed settings are
    /// reset after that, because SetPanelObjState_LocalData has no case for the main-style or
    /// friend-mail rows.
    /// </summary>
    private void OnClick_ResetSettings(GameObject go) // 預設設定按鈕 / Default setting button
    {
        Check(TextManager.GetText_S(TextDef.GameSetting_ResetSettings), () =>
        {
            Singleton<GameSettingData>.Instance.ResetGameSettingLocalData(); // 預設設定按鈕 / ResetGameSettingLocalData
            SetPanelObjState_LocalData();

            ResetGameSettingServerDatas();
        });
    }

    /// <summary>
    /// 下面兩個按鈕 / below two button
    /// </summary>
    private void OnClick_EscapeFromDeadZone(GameObject go)
    {
        // After confirmation, looks up the active scene and its local player at that moment. It
        // returns quietly if either is missing, and otherwise calls QueryEscapeFromDeadZone on the
        // player.
        string msg = TextManager.GetText_S(TextDef.GameSetting_EscapeFromDeadZone);
        Check(msg, () =>
        {
            // The "as" cast means an active scene of another type is treated the same as no scene.
            Scene scene = WorldState.activeScene as Scene;
            if (scene == null)
            {
                return;
            }

            LocalPlayer localPlayer = scene.GetLocalPlayer();
            if (localPlayer == null)
            {
                return;
            }

            localPlayer.QueryEscapeFromDeadZone();
        });
    }

    /// <summary>
    /// 下面把一些會用得到的函式提出來 / Take some of the functions that will be used out
    /// </summary>
    // 按鈕的字型 / button font
    private void ButtonFont(GameObject go, string btnStr)
    {
        // The GameObject overload passes the work to the Transform overload, and both ignore null.
        if (go != null)
        {
            ButtonFont(go.transform, btnStr);
        }
    }
    private void ButtonFont(Transform btn, string btnStr)
    {
        if (btn != null)
        {
            // Does nothing if the button, its msg_Label child, or that child's UILabel is missing.
            Transform msg_Label_Transform = btn.FindChild("msg_Label");
            if (msg_Label_Transform != null)
            {
                UILabel myLabel = msg_Label_Transform.GetComponent<UILabel>();
                if (myLabel != null)
                {
                    myLabel.text = btnStr;
                }
            }
        }
    }

    // 以(相對於介面上的)路徑來找GameObj就能存取的方法 / The method of finding GameObj can be accessed by (relative to the interface) path
    private GameObject FindChildGameObject(string path)
    {
        // Caches transform on first use, so lookups work even when they run before any other field
        // has been set.
        if (cachedTransform == null)
        {
            cachedTransform = transform;
        }

        if (cachedTransform != null)
        {
            // FindChild takes a slash-separated path from the panel root, for example
            // "Anchor/Offset/Contents".
            Transform tfChild = cachedTransform.FindChild(path);
            if (tfChild != null)
            {
                return tfChild.gameObject;
            }
        }
        return null;
    }

    // 物件的文字 / The text of the object
    private void InitObjFont(GameObject go, string txt)
    {
        if (go != null)
        {
            // Expects each row to have a Detail/Label_Font child. WriteLabelUIFont receives the
            // text with null as its second argument.
            GameObject myLabel_Font_go = go.transform.FindChild("Detail/Label_Font").gameObject;
            if (myLabel_Font_go != null)
            {
                CommonHelper.UIHelps.WriteLabelUIFont(myLabel_Font_go, null, txt);
            }
        }
    }

    // 開關類的值(如開啟/關閉音樂) / Value of the switch class (such as turning on / off music)
    private void InitCheckBoxState(GameObject go, int selected)
    {
        // Turns a numeric state into the Switch UIToggle value through
        // GameSettingData.GetBoolValue. Used both when loading saved data and after a reset.
        if (go != null)
        {
            GameObject switch_go = go.transform.FindChild("Switch").gameObject;
            if (switch_go != null)
            {
                UIToggle switch_UIToggle = switch_go.GetComponent<UIToggle>();
                if (switch_UIToggle != null)
                {
                    switch_UIToggle.value = GameSettingData.GetBoolValue(selected);
                }
            }
        }
    }

    /// <summary>
    /// The reverse of InitCheckBoxState: maps the toggle value through GameSettingData.GetNumValue.
    /// A missing row, Switch toggle or UIToggle returns the number for true. So a missing
    /// show-all-players row counts as on for the pet, name and player-maximum rows.
    /// </summary>
    private int GetCheckBoxState(GameObject go)
    {
        if (go != null)
        {
            GameObject switch_go = go.transform.FindChild("Switch").gameObject;
            if (switch_go != null)
            {
                UIToggle switch_UIToggle = switch_go.GetComponent<UIToggle>();
                if (switch_UIToggle != null)
                {
                    if (switch_UIToggle.value == true)
                    {
                        return GameSettingData.GetNumValue(true);
                    }
                    else if (switch_UIToggle.value == false)
                    {
                        return GameSettingData.GetNumValue(false);
                    }
                }
            }
        }
        return GameSettingData.GetNumValue(true);
    }

    /// <summary>
    /// Adds a UIDragScrollView to the row's Switch on every call and points it at the contents
    /// scroll view. It then clears onClick before adding func, so calling it again for the same row
    /// swaps the handler instead of stacking a second one.
    /// </summary>
    private void AccessCheckBoxClickFunc(GameObject go, UIEventListener.VoidDelegate func)
    {
        if (go != null)
        {
            GameObject switch_go = go.transform.FindChild("Switch").gameObject;
            if (switch_go != null)
            {
                UIDragScrollView myUIDragScrollView = switch_go.AddComponent<UIDragScrollView>();
                if (m_contents_UIScrollView != null)
                {
                    myUIDragScrollView.scrollView = m_contents_UIScrollView;
                }

                UIEventListener.Get(switch_go).onClick = null;
                if (func != null)
                {
                    UIEventListener.Get(switch_go).onClick += func;
                }
            }
        }
    }

    /// <summary>
    /// For each local key that has a stored value, puts the value into the matching toggle. Keys
    /// with no case in the switch are skipped. Returns early if either the dictionary or the key
    /// list from GameSettingData is null.
    /// </summary>
    private void SetPanelObjState_LocalData()
    {
        var localDict = Singleton<GameSettingData>.Instance.gameSettingLocalSave;
        var localEnum = Singleton<GameSettingData>.Instance.gameSettingLocalEnum;
        if (localDict == null || localEnum == null)
        {
            return;
        }

        // Walks the key list instead of the dictionary. So the order follows gameSettingLocalEnum,
        // and stored keys that are missing from that list are never applied.
        for (int i = 0; i < localEnum.Count; ++i)
        {
            GameSettingData.GameSettingLocalSave idx = localEnum[i];

            int idxReturn = 0;
            if (localDict.TryGetValue(idx, out idxReturn) == true)
            {
                switch (idx)
                {
                    #region 開關類的值(如開啟/關閉音樂) / Value of the switch class (such as turning on / off music)
                    case GameSettingData.GameSettingLocalSave.Player_Music:
                        InitCheckBoxState(m_music_Component, idxReturn);
                        break;
                    case GameSettingData.GameSettingLocalSave.Player_SoundEffect:
                        InitCheckBoxState(m_sound_Component, idxReturn);
                        break;
                    case GameSettingData.GameSettingLocalSave.Player_OtherPlayerPets:
                        InitCheckBoxState(m_otherPlayerPet_Component, idxReturn);
                        break;
                    case GameSettingData.GameSettingLocalSave.Player_PushMsg:
                        InitCheckBoxState(m_pushMessages_Component, idxReturn);
                        break;
                    case GameSettingData.GameSettingLocalSave.Player_FilmQuality:
                        InitCheckBoxState(m_filmsQuality_Component, idxReturn);
                        break;
                    case GameSettingData.GameSettingLocalSave.Player_OtherPlayerNames:
                        InitCheckBoxState(m_otherPlayerName_Component, idxReturn);
                        break;
                    case GameSettingData.GameSettingLocalSave.Player_OtherPlayerSpecialEffects:
                        InitCheckBoxState(m_otherPlayerEffect_Component, idxReturn);
                        break;
                    case GameSettingData.GameSettingLocalSave.Player_ScreenShaking:
                        InitCheckBoxState(m_cameraShaking_Component, idxReturn);
                        break;
                    case GameSettingData.GameSettingLocalSave.Player_ShowAllPlayers:
                        InitCheckBoxState(m_otherPlayerAll_Component, idxReturn);
                        break;
                    case GameSettingData.GameSettingLocalSave.Player_MonsterBlood:
                        InitCheckBoxState(m_monsterBlood_Component, idxReturn);
                        break;
                    case GameSettingData.GameSettingLocalSave.Player_DayNight:
                        InitCheckBoxState(m_dayNightSystem_Component, idxReturn);
                        break;
                    case GameSettingData.GameSettingLocalSave.Player_PowerSavingMode:
                        InitCheckBoxState(m_powerSavingMode_Component, idxReturn);
                        break;
                    #endregion

                    #region 進度條 / Progress bar
                    // Reads the show-all-players toggle as it is at this point in the loop.
                    // SetPanelObjStates calls the same method again after the loop.
                    case GameSettingData.GameSettingLocalSave.GameSetting_PlayerShowMaximum:
                        SetPlayerShowMaximum_BoxCollider();
                        break;
                    #endregion

                    case GameSettingData.GameSettingLocalSave.Player_ChooseTarget:
                        InitCheckBoxState(m_chooseTarget_Component, idxReturn);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Public, so the static SetPanelObjState_ServerDatas can refresh an open panel.
    /// </summary>
    public void SetPanelObjState_ServerData()
    {
        if (m_onlyFriendMail_Component != null)
        {
            bool onlyReceiveFriendMail = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_OnlyReceiveFriendMail);
            // The friend-mail bit is read as a bool and mapped to the numeric form that
            // InitCheckBoxState expects.
            InitCheckBoxState(m_onlyFriendMail_Component, (onlyReceiveFriendMail == false) ? GameSettingData.GetNumValue(false) : GameSettingData.GetNumValue(true));
        }

        if (m_mainStyle_Component != null)
        {
            // 新主界面面板 / New main interface panel
            uint selected = 1u; // 作為預設值 / As a default value
            // Both the starting value and the fallback are 1, so with no stored entry the
            // main-style toggle shows whatever GetBoolValue gives for 1.
            Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.ClientVar__MainStyle, ref selected, 1u);
            InitCheckBoxState(m_mainStyle_Component, (int)selected);
        }
    }

    /// <summary>
    /// Loads local values first, then server values, then forces fixed states. The
    /// other-effect-maximum and model-replace rows are greyed and unclickable, and the
    /// effect-replace row is on and clickable. Last, it sizes the player-maximum collider from the
    /// show-all-players toggle.
    /// </summary>
    private void SetPanelObjStates()
    {
        SetPanelObjState_LocalData();
        SetPanelObjState_ServerData();

        if (m_otherEffectMaximum_Component != null)
        {
            SetComponentCollider(m_otherEffectMaximum_Component, false);
        }

        if (m_rpEffectReplace_Component != null)
        {
            SetComponentCollider(m_rpEffectReplace_Component, true);
        }

        if (m_rpModelReplace_Component != null)
        {
            SetComponentCollider(m_rpModelReplace_Component, false);
        }

        SetPlayerShowMaximum_BoxCollider();
    }

    /// <summary>
    /// The Vector2 overload changes only the Switch collider size and leaves the toggle value and
    /// colour alone. A zero size stops clicks, and the Vector2 becomes a Vector3 with z 0.
    /// </summary>
    private void SetComponentCollider(GameObject go, Vector2 size)
    {
        if (go != null)
        {
            GameObject switch_go = go.transform.FindChild("Switch").gameObject;
            if (switch_go != null)
            {
                BoxCollider switch_BoxCollider = switch_go.GetComponent<BoxCollider>();
                if (switch_BoxCollider != null)
                {
                    switch_BoxCollider.size = size;
                }
            }
        }
    }

    /// <summary>
    /// The bool overload sets the toggle value, tints the Detail sprite white or grey, and gives
    /// the collider m_btnSize or zero. One call therefore sets both the look and whether the row
    /// can be clicked.
    /// </summary>
    private void SetComponentCollider(GameObject go, bool switchOn)
    {
        if (go != null)
        {
            GameObject switch_go = go.transform.FindChild("Switch").gameObject;
            if (switch_go != null)
            {
                UIToggle switch_UIToggle = switch_go.GetComponent<UIToggle>();
                if (switch_UIToggle != null)
                {
                    switch_UIToggle.value = switchOn;
                }

                UISprite detail_UISprite = go.transform.FindChild("Detail").GetComponent<UISprite>();
                if (detail_UISprite != null)
                {
                    if (switchOn == true)
                    {
                        detail_UISprite.color = Color.white;
                    }
                    else
                    {
                        detail_UISprite.color = Color.gray;
                    }
                }

                BoxCollider switch_BoxCollider = switch_go.GetComponent<BoxCollider>();
                if (switch_BoxCollider != null)
                {
                    if (switchOn == true)
                    {
                        switch_BoxCollider.size = m_btnSize;
                    }
                    else
                    {
                        switch_BoxCollider.size = Vector2.zero;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the shared bar for one setting and rebinds its three buttons. Left and right move by
    /// btnIncremental within minVal to maxVal, redraw the bar and label, and then call closeBtnFunc
    /// with the bar. The close button hides the bar.
    /// </summary>
    private void SetCommonProgressBar(int curVal, int minVal, int maxVal, int btnIncremental, string barName = null, UIEventListener.VoidDelegate closeBtnFunc = null, List<string> progressBarMsgs = null)
    {
        if (m_gamesetting_ProgressBar != null)
        {
            // Clamping: minVal is lowered to maxVal if it is higher, and curVal is held within the
            // range. For example, curVal 0 with 10..100 starts at 10, and curVal 120 starts at
            // 100.
            if (minVal > maxVal)
            {
                minVal = maxVal;
            }
            if (curVal > maxVal)
            {
                curVal = maxVal;
            }

            // The bar is made visible before its label, title and fill are set.
            NGUITools.SetActive(m_gamesetting_ProgressBar, true);

            if (curVal <= minVal)
            {
                ms_progressBar_curVal = minVal;
            }
            else
            {
                ms_progressBar_curVal = curVal;
            }
            ms_progressBar_maxVal = maxVal;

            // With a message list, the label shows the entry for the current step. Without one, it
            // shows "current / max".
            UILabel myProgressBar_UILabel = m_gamesetting_ProgressBar.transform.FindChild("Message/Label").GetComponent<UILabel>();
            if (myProgressBar_UILabel != null)
            {
                if (progressBarMsgs != null)
                {
                    SetCommonProgressBar_ProgressText_Str(myProgressBar_UILabel, progressBarMsgs, minVal);
                }
                else
                {
                    SetCommonProgressBar_ProgressText_Val(myProgressBar_UILabel);
                }
            }

            // The title label gets barName, the localized name of the setting being edited.
            UILabel myProgressBar_FontUILabel = m_gamesetting_ProgressBar.transform.FindChild("Message/Label_Font").GetComponent<UILabel>();
            if (myProgressBar_FontUILabel != null)
            {
                myProgressBar_FontUILabel.text = barName;
            }

            UIProgressBar myUIProgressBar = m_gamesetting_ProgressBar.transform.FindChild("Bar").GetComponent<UIProgressBar>();
            if (myUIProgressBar != null)
            {
                // The fill is current over max, clamped to 0..1. For example, 45 of 100 fills
                // 0.45. The minimum is not subtracted, so a 1..3 slider at 1 shows one third
                // filled.
                myUIProgressBar.value = Mathf.Clamp((float)ms_progressBar_curVal / (float)ms_progressBar_maxVal, 0f, 1f);
            }

            // The three buttons are looked up each time a bar opens, and the handlers below are
            // bound to them for this call only.
            GameObject my_BtnLeft_go = m_gamesetting_ProgressBar.transform.FindChild("Btn/Btn_Left").gameObject;
            GameObject my_BtnRight_go = m_gamesetting_ProgressBar.transform.FindChild("Btn/Btn_Right").gameObject;
            GameObject my_BtnCloseBtn_go = m_gamesetting_ProgressBar.transform.FindChild("Btn/Close_Button").gameObject;
            if (my_BtnLeft_go != null)
            {
                // onClick is cleared and then assigned, so the handlers of a slider opened earlier
                // are dropped. The lambda keeps this call's minVal, btnIncremental, message list
                // and callback.
                UIEventListener.Get(my_BtnLeft_go).onClick = null;
                UIEventListener.Get(my_BtnLeft_go).onClick = (GameObject _go) =>
                {
                    // Stepping down with minimum 0 and step 5 takes 3 to 0 instead of -2.
                    if (ms_progressBar_curVal - btnIncremental >= minVal)
                    {
                        ms_progressBar_curVal -= btnIncremental;
                    }
                    else
                    {
                        ms_progressBar_curVal = minVal;
                    }

                    UIProgressBar _myUIProgressBar = m_gamesetting_ProgressBar.transform.FindChild("Bar").GetComponent<UIProgressBar>();
                    if (_myUIProgressBar != null)
                    {
                        _myUIProgressBar.value = Mathf.Clamp((float)ms_progressBar_curVal / (float)ms_progressBar_maxVal, 0f, 1f);
                    }

                    UILabel _myProgressBar_UILabel = m_gamesetting_ProgressBar.transform.FindChild("Message/Label").GetComponent<UILabel>();
                    if (_myProgressBar_UILabel != null)
                    {
                        if (progressBarMsgs != null)
                        {
                            SetCommonProgressBar_ProgressText_Str(_myProgressBar_UILabel, progressBarMsgs, minVal);
                        }
                        else
                        {
                            SetCommonProgressBar_ProgressText_Val(_myProgressBar_UILabel);
                        }
                    }

                    // The save callback runs after every step, so the setting changes while the
                    // bar is still open, not only when it closes.
                    if (closeBtnFunc != null)
                    {
                        closeBtnFunc(m_gamesetting_ProgressBar);
                    }
                };
            }
            if (my_BtnRight_go != null)
            {
                UIEventListener.Get(my_BtnRight_go).onClick = null;
                UIEventListener.Get(my_BtnRight_go).onClick = (GameObject _go) =>
                {
                    // Stepping up with maximum 100 and step 5 takes 97 to 100, and 100 stays at
                    // 100.
                    if (ms_progressBar_curVal + btnIncremental <= ms_progressBar_maxVal)
                    {
                        ms_progressBar_curVal += btnIncremental;
                    }
                    else
                    {
                        ms_progressBar_curVal = ms_progressBar_maxVal;
                    }

                    UIProgressBar _myUIProgressBar = m_gamesetting_ProgressBar.transform.FindChild("Bar").GetComponent<UIProgressBar>();
                    if (_myUIProgressBar != null)
                    {
                        _myUIProgressBar.value = Mathf.Clamp((float)ms_progressBar_curVal / (float)ms_progressBar_maxVal, 0f, 1f);
                    }

                    UILabel _myProgressBar_UILabel = m_gamesetting_ProgressBar.transform.FindChild("Message/Label").GetComponent<UILabel>();
                    if (_myProgressBar_UILabel != null)
                    {
                        if (progressBarMsgs != null)
                        {
                            SetCommonProgressBar_ProgressText_Str(_myProgressBar_UILabel, progressBarMsgs, minVal);
                        }
                        else
                        {
                            SetCommonProgressBar_ProgressText_Val(_myProgressBar_UILabel);
                        }
                    }

                    // As with the left button, each step passes the new value straight to the save
                    // callback.
                    if (closeBtnFunc != null)
                    {
                        closeBtnFunc(m_gamesetting_ProgressBar);
                    }
                };
            }
            if (my_BtnCloseBtn_go != null)
            {
                // Close first hides the bar, then runs the save callback added with "+=", so the
                // last value is passed once more.
                UIEventListener.Get(my_BtnCloseBtn_go).onClick = null;
                UIEventListener.Get(my_BtnCloseBtn_go).onClick = (GameObject _go) =>
                {
                    NGUITools.SetActive(m_gamesetting_ProgressBar, false);
                };

                if (closeBtnFunc != null)
                {
                    UIEventListener.Get(my_BtnCloseBtn_go).onClick += closeBtnFunc;
                }
            }
        }
    }
    /// <summary>
    /// Picks the text by the offset from the minimum. For example, minimum 1, current 3 and three
    /// messages give index 2, the high text. An offset at or past the end uses the last message.
    /// </summary>
    private void SetCommonProgressBar_ProgressText_Str(UILabel myLabel, List<string> progressBarMsgs, int progressBarMinVal)
    {
        if (myLabel != null && progressBarMsgs != null)
        {
            int progressBarCurVal = ms_progressBar_curVal - progressBarMinVal;
            int progressBarMsgsMaxVal = progressBarMsgs.Count;

            if (progressBarCurVal >= progressBarMsgsMaxVal)
                myLabel.text = progressBarMsgs[progressBarMsgsMaxVal - 1];
            else
                myLabel.text = progressBarMsgs[progressBarCurVal];
        }
    }
    /// <summary>
    /// For example, current 45 and maximum 100 show "45 / 100".
    /// </summary>
    private void SetCommonProgressBar_ProgressText_Val(UILabel myLabel)
    {
        if (myLabel != null)
        {
            myLabel.text = ms_progressBar_curVal.ToString() + " / " + ms_progressBar_maxVal.ToString();
        }
    }

    /// <summary>
    /// Resets only the server-backed settings: main style and friend-mail. Each part runs only if
    /// its row was found on this panel.
    /// </summary>
    private void ResetGameSettingServerDatas()
    {
        #region 主界面風格 / Main style
        if (m_mainStyle_Component != null)
        {
            // Main style goes back to 1, the same default that SetPanelObjState_ServerData falls
            // back to. The main panel and the toggle are updated to match.
            Singleton<GameSettingData>.Instance.SwitchServerData((ushort)GameSettingData.GameSettingType.ClientVar__MainStyle, 1u, true);
            MainPanel tMainPanel = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
            if (tMainPanel != null)
            {
                // Follows the click handler: the number for true is turned back into a bool for
                // SetMainStyle.
                tMainPanel.SetMainStyle(GameSettingData.GetBoolValue(GameSettingData.GetNumValue(true)));
            }

            InitCheckBoxState(m_mainStyle_Component, GameSettingData.GetNumValue(true));
        }
        #endregion

        #region 與好友的往來(只接受與好友) / Relations (accepting friends)
        if (m_onlyFriendMail_Component != null)
        {
            // This SwitchServerData call takes the enum key and a bool, where the main-style call
            // takes a ushort key and a uint.
            Singleton<GameSettingData>.Instance.SwitchServerData(GameSettingData.GameSettingType.PlayerBitVar_OnlyReceiveFriendMail, GameSettingData.GetBoolValue(GameSettingData.GetNumValue(false)), true);
        }
        #endregion
    }

    /// <summary>
    /// Stores the flag for later opens, then shows or hides the manual update button directly.
    /// Unlike Start, it does not check ResourcePatch.canUpdateToNextRes here.
    /// </summary>
    public void SetUpdatePanel(bool toShow)
    {
        ms_showUpdateBtn = toShow;

        if (m_manualUpdateBtn != null)
        {
            m_manualUpdateBtn.gameObject.SetActive(toShow);
        }
    }
    #endregion

    #region 檯版測試能力區 / Test ability zone

    #region 切換語言 / Toggle Language
    private void OnClick_XMT_ChangeLanguage(GameObject btn)
    {
    }
    #endregion
    #endregion


    #region 劇場模式 - 過去游戲執行時統一調用的本檔案內函式 / In the theater mode - the inline file function that has been invoked in the past when the game is executed
    // BeginTheaterMode的版本檔案內(ApplicationConfig.cs)函式 / Version file (ApplicationConfig.cs) function of BeginTheaterMode
    public static void ResetFilmQuality(int mapid)
    {
        // Static, so film quality can be reset through GameSettingData whether or not a settings
        // panel is open.
        Singleton<GameSettingData>.Instance.ResetFilmQuality();
    }

    // ApplyServerSetting的版本檔案內(ApplicationConfig.cs)函式 / Version file (ApplicationConfig.cs) function of ApplyServerSetting
    public static void SetPanelObjState_ServerDatas()
    {
        // Finds the open GameSetting scene through UIManager and does nothing if none is open. A
        // panel opened later loads server values in its own Start.
        GameSetting tPanel = Singleton<UIManager>.Instance.FindUISceneByType<GameSetting>();
        if (tPanel != null)
        {
            tPanel.SetPanelObjState_ServerData();
        }
    }
    #endregion

    #region 遊戲設定 - 對外接口 / Game Settings - External Interface
    /// <summary>
    /// A value of 0 means show, as GetBool maps it. The static flag is stored first so panels
    /// opened later use it, then an open panel is updated at once.
    /// </summary>
    public static void SetUpdatePanel(uint value)
    {
        ms_showUpdateBtn = GameSetting.GetBool(value);
        GameSetting tPanel = Singleton<UIManager>.Instance.FindUISceneByType<GameSetting>();
        if (tPanel != null)
        {
            tPanel.SetUpdatePanel(GameSetting.GetBool(value));
        }
    }

    /// <summary>
    /// Maps 0 to true and any other value to false. For example, 0 gives true and 1 gives false.
    /// </summary>
    public static bool GetBool(uint value)
    {
        return (value == 0) ? true : false;
    }
    #endregion

    #region 可看見其他玩家數量上限 / Maximum number of other players can see
    /// <summary>
    /// The player-maximum row can be clicked only while the show-all-players toggle reads as on.
    /// Otherwise its collider is zero.
    /// </summary>
    private void SetPlayerShowMaximum_BoxCollider()
    {
        if (m_playerMaximum_Component != null)
        {
            int selected = GetCheckBoxState(m_otherPlayerAll_Component);
            SetComponentCollider(m_playerMaximum_Component, (GameSettingData.GetBoolValue(selected) == false) ? Vector2.zero: m_btnSize);
        }
    }
    #endregion

    #region 韓國 ForKorean

    #region 初始化一部分的物件
    /// <summary>
    /// For each of the two regulation buttons and their msg_Label children, caches the GameObject,
    /// the Transform, and the UISprite or UILabel, then hides both buttons.
    /// </summary>
    private void InitInitPanelObj_Korean()
    {
        Transform transform = base.transform; // GameObj - 遊戲設定面板

        // 個人情報使用方針 掲示大衆情報許可 區塊
        m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_Transform = transform.FindChild("Anchor/Offset/Other_Btn/6_PersonalUseRegulations_Btn");
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_Transform != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject = m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_Transform.gameObject;
            m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_UISprite = m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_Transform.GetComponent<UISprite>();
        }

        // 使用規約 見える 區塊
        m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_Transform = transform.FindChild("Anchor/Offset/Other_Btn/7_UseRegulations_Btn");
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_Transform != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject = m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_Transform.gameObject;
            m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_UISprite = m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_Transform.GetComponent<UISprite>();
        }

        // 個人情報使用方針 掲示大衆情報許可 文字 區塊
        m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_Transform = transform.FindChild("Anchor/Offset/Other_Btn/6_PersonalUseRegulations_Btn/msg_Label");
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_Transform != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_GameObject = m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_Transform.gameObject;
            m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_UILabel = m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_Transform.GetComponent<UILabel>();
        }

        // 使用規約 見える 文字 區塊
        m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_Transform = transform.FindChild("Anchor/Offset/Other_Btn/7_UseRegulations_Btn/msg_Label");
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_Transform != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_GameObject = m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_Transform.gameObject;
            m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_UILabel = m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_Transform.GetComponent<UILabel>();
        }

        // 初始化設定 GameObject 狀態
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject.SetActive(false);
        }
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject.SetActive(false);
        }
    }
    #endregion

    #region 面板其它非介面的部分(如按鈕功能)
    private void InitPanelFunc_Korean()
    {
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject != null)
            CommonHelper.UIHelps.SetUIEventVoidDelegate(m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject,
                ((GameObject _go) => {
                    return;
                }), true);
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject != null)
            CommonHelper.UIHelps.SetUIEventVoidDelegate(m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject,
                ((GameObject _go) => {
                    return;
                }), true);
    }
    #endregion

    #region 物件的文字
    private void InitPanelObjFont_Korean()
    {

    }
    #endregion

    #endregion

    #region 進度條類的設定值 / Progress bar value

    #region 可看見其他玩家數量上限 / Maximum number of other players can see
    /// <summary>
    /// A click opens the shared bar from 0 to 100 in steps of 5, starting at the stored value and
    /// using no message list, so the label reads like "45 / 100". Each step and the close pass
    /// ms_progressBar_curVal to SetPlayerShowMaximum.
    /// </summary>
    private void SetPlayerShowMaximum()
    {
        if (m_playerMaximum_Component != null)
        {
            AccessCheckBoxClickFunc(m_playerMaximum_Component, (GameObject _go) =>
            {
                SetCommonProgressBar(Singleton<GameSettingData>.Instance.GetPlayerShowMaximum(), 0, 100, 5, TextManager.GetText_S(TextDef.GameSetting_PlayerMaximum), (GameObject _gameObj) =>
                {
                    Singleton<GameSettingData>.Instance.SetPlayerShowMaximum(ms_progressBar_curVal);
                });
            });
        }
    }
    #endregion

    #region 可看見其他玩家特效上限 / The upper limit of other visible player effects
    /// <summary>
    /// Range 10 to 100 in steps of 5, so a stored value below 10 opens at 10. SetPanelObjStates
    /// starts this row's switch with a zero collider.
    /// </summary>
    private void SetOtherEffectMaximumSetting()
    {
        if (m_otherEffectMaximum_Component != null)
        {
            AccessCheckBoxClickFunc(m_otherEffectMaximum_Component, (GameObject _go) =>
            {
                SetCommonProgressBar(Singleton<GameSettingData>.Instance.GetOtherEffectMaximumSetting(), 10, 100, 5, TextManager.GetText_S(TextDef.GameSetting_OtherEffectMaximum), (GameObject _gameObj) =>
                {
                    Singleton<GameSettingData>.Instance.SaveOtherEffectMaximumSetting(ms_progressBar_curVal);
                });
            });
        }
    }
    #endregion

    #region 本地模組替換設定 / Local module replacement settings
    /// <summary>
    /// Range 1 to 3 in steps of 1 with numeric text such as "2 / 3". Like the effect-maximum row,
    /// its switch starts unclickable through SetPanelObjStates.
    /// </summary>
    private void SetRPModelReplaceSetting()
    {
        if (m_rpModelReplace_Component != null)
        {
            AccessCheckBoxClickFunc(m_rpModelReplace_Component, (GameObject _go) =>
            {
                SetCommonProgressBar(Singleton<GameSettingData>.Instance.GetRPModelReplaceSetting(), 1, 3, 1, TextManager.GetText_S(TextDef.GameSetting_RPModelReplace), (GameObject _gameObj) =>
                {
                    Singleton<GameSettingData>.Instance.SaveRPModelReplaceSetting(ms_progressBar_curVal);
                });
            });
        }
    }
    #endregion

    #region 角色特效等級
    /// <summary>
    /// Range 1 to 3 as well, but it passes ms_levelStr_lowToHigh, so values 1, 2 and 3 show the
    /// low, mid and high texts instead of numbers.
    /// </summary>
    private void SetEffectLODSetting()
    {
        if (m_playerEffectLOD_Component != null)
        {
            AccessCheckBoxClickFunc(m_playerEffectLOD_Component, (GameObject _go) =>
            {
                SetCommonProgressBar(Singleton<GameSettingData>.Instance.GetEffectLODSetting_Skill(), 1, 3, 1, TextManager.GetText_S(TextDef.GameSetting_SpecialEffects), (GameObject _gameObj) =>
                {
                    Singleton<GameSettingData>.Instance.SaveEffectLODSetting_Skill(ms_progressBar_curVal);
                }, ms_levelStr_lowToHigh);
            });
        }
    }
    #endregion

    #region 螢幕解析度
    /// <summary>
    /// Uses the low, mid and high texts on a 1 to 3 range. Each step and the close call
    /// SetResolutionWithLevel with the current level and false.
    /// </summary>
    private void SetScreenResolutionSetting()
    {
        if (screenResolution_Component_GameObject != null)
        {
            AccessCheckBoxClickFunc(screenResolution_Component_GameObject, (GameObject _go) =>
            {
                SetCommonProgressBar(Singleton<GameSettingData>.Instance.GetResolutionLevel(), 1, 3, 1, TextManager.GetText_S(TextDef.GameSetting_ScreenResolution), (GameObject _gameObj) =>
                {
                    Singleton<GameSettingData>.Instance.SetResolutionWithLevel(ms_progressBar_curVal, false);
                }, ms_levelStr_lowToHigh);
            });
        }
    }
    #endregion

    #endregion
}
