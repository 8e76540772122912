/*
 * Runs the role selection screen as a game state. Enter opens SelectPlayerPanel and gives it the
 * role list passed as the enter argument; on a GS reconnect with a saved list, it sends the
 * enter-game message for the last role. OnUpdate polls flags that the panel sets and picks the
 * next state in order: first the start screen, then, while connected, scene loading for the chosen
 * map or role creation. While disconnected it only removes the mask panel. Leave signals scene
 * exit and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using PelnoTra;
using Network;
using Network.Messages;
using Common;
using UniSound;

public class SelectPlayerState : GameStateBase
{
    SelectPlayerPanel m_selectPlayerPanel;

    public SelectPlayerState(Common.GameManager.IGameScene mgr) : base(mgr, GameStateId.SelectPlayer)
    {
    }

    public override void Enter(Common.GameManager.StateCue cue)
    {
        object stateEnterArg = cue.stateEnterArg;

        m_selectPlayerPanel = Singleton<UIManager>.Instance.OpenScene<SelectPlayerPanel>(EquipTool.MakeLoginPanelPath("SelectPlayerPanel"), false, true, true);
        SetPanelParameter(m_selectPlayerPanel, stateEnterArg);

        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS && Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList != null)
            Singleton<LoginLogic>.Instance.SendEnterGameMessage_LastLoginRole(Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList);
    }

    /// <summary>
    /// On resume, restarts the "logo" music when music is on and reapplies the sound switch as 1 or
    /// 0.
    /// </summary>
    public override void OnAppResume(float dt)
    {
        ULogFile.sharedInstance.Log("OnAppResume");
        if (Singleton<GameSettingData>.Instance.GetMusicSwitchData())
            UniSoundSystem.sharedInstance.CrossFadeMusic("logo", 1.0f, true);
        bool isSoundPlay = Singleton<GameSettingData>.Instance.GetSoundSwitchData();
        if (!isSoundPlay)
        {
            Singleton<GameSettingData>.Instance.SetSoundPlay(0);
        }
        else
        {
            Singleton<GameSettingData>.Instance.SetSoundPlay(1);
        }
    }

    /// <summary>
    /// A null, empty or wrong-typed role list is ignored. With auto-login and a nonzero cached role
    /// id, the first role with that id is selected and entered at once, as if Enter had been
    /// clicked.
    /// </summary>
    void SetPanelParameter(SelectPlayerPanel selectPanel, object arg)
    {
        if (selectPanel != null && arg != null)
        {
            List<UserPlayerData> tempArr = arg as List<UserPlayerData>;
            if (tempArr != null && tempArr.Count > 0)
            {
                selectPanel.RoleDataList = tempArr;

                ulong roleId = PanelTool.SeekRoleIDOfTheAccount();

                //如果已经缓存了账户，并可以进入的角色信息
                if (roleId != 0 && Singleton<LoginLogic>.Instance.loginInfo.autoLogin)
                {
                    for (int i = 0; i < tempArr.Count; i++)
                    {
                        UserPlayerData data = tempArr[i];
                        if (data != null && data.m_roleID == roleId)
                        {
                            selectPanel.m_selectedPlayer = data;
                            selectPanel.OnClick_Enter(null);
                            break;
                        }
                    }
                }
            }
        }
    }

    void ManageTeam()
    {
        Singleton<FriendsManager>.Instance.Uninitialize();
    }

    public override void Leave(Common.GameManager.StateCue cue)
    {
        Game.Sig.scene.emit_ExitScene(0);

        if (m_selectPlayerPanel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(m_selectPlayerPanel, true);
        }
    }

    /// <summary>
    /// Checks run in priority order: login_state wins even when enterMapInfo is also set.
    /// </summary>
    public override bool OnUpdate(float deltaTime)
    {
        if (m_selectPlayerPanel.login_state)
        {
            ChangeStateToLogin();
        }
        else if (Network.Networker.Instance.isConnected)
        {
            if (m_selectPlayerPanel.enterMapInfo != null)
            {
                ChangeStateToLoading();
            }
            else if (m_selectPlayerPanel.create_state)
            {
                ChangeStateToCreate();
            }
        }
        else  //failde to connect GS
        {
            PanelTool.UN_MaskPanel();
        }

        return true;
    }

    void ChangeStateToLoading()
    {
        Global.OffLineMode = false;
        // SceneLoadingState.Enter needs a LoadingArgs with a non-null mapSetting; here that is the
        // map the panel chose.
        SceneLoadingState.LoadingArgs loadingArgs = new SceneLoadingState.LoadingArgs();
        loadingArgs.mapSetting = m_selectPlayerPanel.enterMapInfo;
        gameScene.ChangeToState(GameStateId.SceneLoading, loadingArgs, Common.GameManager.ReservedAction.PushSelf);
    }

    void ChangeStateToCreate()
    {
        // Passes the panel's role list on as the create state's argument.
        gameScene.ChangeToState(GameStateId.CreatePlayer, m_selectPlayerPanel.RoleDataList, Common.GameManager.ReservedAction.PushSelf);
    }

    void ChangeStateToLogin()
    {
        PanelTool.UN_MaskPanel();
        LoginLogic.QuitToStartGame(null);
    }
}
