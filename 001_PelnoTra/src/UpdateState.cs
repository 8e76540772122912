/*
 * Hosts a GameUpdateModule as a game state, built once in the constructor and reused on every
 * entry. Enter applies the music and sound settings and then initialises the module with the enter
 * argument. OnUpdate ticks the module each frame, and Leave unloads it.
 */
using UnityEngine;
using Common;
using Network.Messages;
using UniSound;

public class UpdateState : GameStateBase
{
    public UpdateState(Common.GameManager.IGameScene mgr) : base(mgr, GameStateId.Default)
    {
        m_module = new GameUpdateModule();
    }

    public override void Enter(Common.GameManager.StateCue cue)
    {
        object stateEnterArg = cue.stateEnterArg;
        // Called with 0 so music and sound are set up before the module starts.
        OnAppResume(0);
        if(m_module != null)
        {
            m_module.InitModule(gameScene, stateEnterArg);
        }
    }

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

    public override void Leave(Common.GameManager.StateCue cue)
    {
        if (m_module != null)
        {
            m_module.UnLoadModule();
        }
    }

    public override bool OnUpdate(float deltaTime)
    {
        if(m_module != null)
        {
            m_module.OnUpdateModule(deltaTime);
        }

        return true;
    }
}
