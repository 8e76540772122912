using Common.GameManager;

/// <summary>
/// Module of the update state (GameStateId.Default), where the game starts and where a logout
/// returns. It makes the client (configuration, Lua, databases) and hands over to the login
/// state; when the state is entered with true (an update is needed, as StopStep and the scene
/// asset check ask through QuitToStartGame), the resources are patched first.
/// </summary>
public class GameUpdateModule : LoginModule
{
    /// <summary>
    /// Set once the update state has been entered; platform sign-in results are taken only from
    /// then on.
    /// </summary>
    public static bool m_entered = false;

    ResourcePatch m_patch;

    public override void InitModule(IGameScene gamescene, object arg)
    {
        base.InitModule(gamescene, arg);
        m_entered = true;

        if (arg is bool && (bool)arg)
        {
            m_patch = new ResourcePatch();
            m_patch.SetUpdateOverHandler(OnUpdateOver);
            m_patch.Do();
        }
        else
        {
            OnUpdateOver();
        }
    }

    public override void UnLoadModule()
    {
        base.UnLoadModule();
        if (m_patch != null)
        {
            m_patch.SetUpdateOverHandler(null);
            m_patch = null;
        }
    }

    void OnUpdateOver()
    {
        Client.CreateClient();
        if (m_gameScene != null)
        {
            m_gameScene.ChangeToState(GameStateId.Login, null, ReservedAction.PushSelf);
        }
    }
}
