/*
 * Runs the character-creation screen as a game state. Enter opens the CreatePlayerPanel and hands
 * it any player list it was given. OnUpdate then polls the panel each frame and moves to scene
 * loading, player selection or a fresh create state, depending on which panel flag is set. Leave
 * closes the panel. On the first visit the state waits until six login card models are in the
 * resource pool before unmasking the panel.
 */
using Common;
using Common.GameManager;
using PelnoTra;
using Network;
using System.Collections.Generic;
using PelroTo;
using UnityEngine;

public class CreatePlayerState : GameStateBase
{
    private CreatePlayerPanel m_createPlayerPanel;
    /// <summary>
    /// Set once the card check passes, so OnUpdate unmasks the panel only once per visit; Leave
    /// resets it for the next entry.
    /// </summary>
    private bool m_isCreat = false;

    /// <summary>
    /// Static, so once the six card models have been found in the pool, every later visit and every
    /// new instance of this state skips the pool check.
    /// </summary>
    public static bool firstCreatePlayer = true;

    public CreatePlayerState(IGameScene mgr) : base(mgr, GameStateId.CreatePlayer) { }

    public CreatePlayerPanel createPlayerPanel
    {
        get { return m_createPlayerPanel; }
    }

    public override void Enter(StateCue cue)
    {
        ResourcesUtils.PrintMemoryCache("Enter CreatePlayerState");

        // Only a non-empty List<UserPlayerData> is used; any other argument leaves the panel's
        // player list as it was.
        object sateEnterArg = cue.stateEnterArg;
        m_createPlayerPanel = Singleton<UIManager>.Instance.OpenScene<CreatePlayerPanel>(EquipTool.MakeLoginPanelPath("CreatePlayerPanel"), true, true, true);
        SetPanelParameter(m_createPlayerPanel, sateEnterArg);
    }

    public override void OnAppResume(float dt)
    {
        ULogFile.sharedInstance.Log("OnAppResume");

        // On resume the music restarts only when the music setting is on.
        if (Singleton<GameSettingData>.Instance.GetMusicSwitchData())
        {
            UniSoundSystem.sharedInstance.CrossFadeMusic("logo", 1.0f, true);
        }
    }

    private void SetPanelParameter(CreatePlayerPanel createPanel, object arg)
    {
       
        if (createPanel != null && arg != null)
        {
            List<Network.Messages.UserPlayerData> playerList = arg as List<Network.Messages.UserPlayerData>;
            // An empty list is treated like null, so the panel keeps the list it already had.
            if (playerList != null && playerList.Count > 0)
            {
                m_createPlayerPanel.playerList = playerList;
            }
        }
    }

    public override void Leave(StateCue cue)
    {
        ResourcesUtils.PrintMemoryCache("Leave CreatePlayerState");

        if (m_createPlayerPanel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(m_createPlayerPanel, true);
        }
        m_isCreat = false;
    }

    public override bool OnUpdate(float deltaTime)
    {
        // CardReady is called on each frame until it succeeds; after that the short-circuit skips
        // it.
        if (!m_isCreat && CardReady())
        {
            m_isCreat = true;
            PanelTool.UN_MaskPanel();
        }
      
       
        // The checks run in order: a pending map entry wins over a select request, which wins over
        // a create request. If none is set, the state stays as it is.
        if (Networker.Instance.isConnected)
        {
            if (m_createPlayerPanel.enterMapInfo != null)
            {
                ChangeStateToLoading();
            }
            else if (m_createPlayerPanel.seletPlayer_state)
            {
                ChangeStateToSelect();
            }
            else if (m_createPlayerPanel.createPlayer_state)
            {
                ChangeStateToCreate();
            }
        }
        else
        {
            // While disconnected, no transition is tried and the panel is unmasked on every frame.
            PanelTool.UN_MaskPanel();
        }

        // Returns true on every path.
        return true;
    }

    private bool CardReady()
    {
        bool ready = false;
        // For example, on a first visit where landing_kp05 is not yet pooled, this returns false
        // and ToLog names it; the next frame checks all six again.
        if (firstCreatePlayer)
        {
           if (AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_qskp01"), ResLoader.pool) &&
                AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_mfskp01"), ResLoader.pool) &&
                AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_ckkp01"), ResLoader.pool) &&
                AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_xllkp01"), ResLoader.pool) &&
                AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_kp05"), ResLoader.pool) &&
                AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_kp06"), ResLoader.pool))
            {
                firstCreatePlayer = false;
                ready = true;
            }
            else
            {
                ToLog();
            }
        }
        else
        {
            ready = true;
        }

        return ready;
    }

    private void ToLog()
    {
        // The else-if chain logs only the first missing model, so a frame with several missing
        // models reports one.
        if (!AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_qskp01"), ResLoader.pool))
            ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "landing_qskp01 not exist");
        else if (!AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_mfskp01"), ResLoader.pool))
            ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "landing_mfskp01 not exist");

        else if (!AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_ckkp01"), ResLoader.pool))
            ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "landing_ckkp01 not exist");

        else if (!AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_xllkp01"), ResLoader.pool))
            ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "landing_xllkp01 not exist");

        else if (!AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_kp05"), ResLoader.pool))
            ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "landing_kp05 not exist");

        else if (!AssetsLoader.IsInPool(EquipTool.ResetLoginModelPath("landing_kp06"), ResLoader.pool))
            ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "landing_kp06 not exist");
    }

    private void ChangeStateToLoading()
    {
        string sceneName = m_createPlayerPanel.enterMapInfo.GetLevelName();
        // The callback passed in quits back to the start-game flow. If the check returns false,
        // this state clears the map info and disconnects instead.
        if (ResourcePatch.CheckSceneAssetFile(sceneName, () => {
            LoginLogic.QuitToStartGame(true, true, true);
        }))
        {
            // Offline mode is turned off before the state switch, so the loading state starts
            // online.
            Common.Global.OffLineMode = false;

            SceneLoadingState.LoadingArgs loadingArgs = new SceneLoadingState.LoadingArgs();
            loadingArgs.mapSetting = m_createPlayerPanel.enterMapInfo;
            gameScene.ChangeToState(GameStateId.SceneLoading, loadingArgs, ReservedAction.ReplaceStack);
        }
        else
        {
            // Clearing enterMapInfo stops OnUpdate from trying the load again on the next frame.
            m_createPlayerPanel.enterMapInfo = null;
            LoginLogic.DoNetDisconnect();
        }
    }

    private void ChangeStateToSelect()
    {
        gameScene.ChangeToState(GameStateId.SelectPlayer, m_createPlayerPanel.playerList, ReservedAction.ReplaceStack);
    }

    private void ChangeStateToCreate()
    {
        // Re-enters this same state with the current player list, so Leave and Enter run again and
        // the panel is reopened.
        gameScene.ChangeToState(GameStateId.CreatePlayer, m_createPlayerPanel.playerList, ReservedAction.ReplaceStack);
    }
}
