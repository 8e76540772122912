/*
 * Login state that plays the login music, starts its GameLoginModule on enter, forwards each
 * update to it and unloads it on leave.
 */
using Daily;
using Common;
using UnityEngine;

public class LoginState : GameStateBase
{
	public LoginState(Common.GameManager.IGameScene mgr)
		: base(mgr, GameStateId.Login)
	{
		m_module = new GameLoginModule();
	}

	public override void Enter(Common.GameManager.StateCue cue)
	{
		object stateEnterArg = cue.stateEnterArg;
		// The crossfade to the logo track runs only with music enabled and the current track
		// finished or fading out, so a track still playing continues.
		if (Singleton<GameSettingData>.Instance.GetMusicSwitchData() && (UniSoundSystem.sharedInstance.IsMusicFinished() || UniSoundSystem.sharedInstance.IsMusicFadeOut()))
		{
			UniSoundSystem.sharedInstance.CrossFadeMusic("logo", 1f, notify: true);
		}
		if (m_module != null)
		{
			m_module.InitModule(gameScene, stateEnterArg);
		}
		PanelTool.LoadLogin3DLightmap();
	}

	public override void OnAppResume(float dt)
	{
		ULogFile.sharedInstance.Log("OnAppResume");
		if (Singleton<GameSettingData>.Instance.GetMusicSwitchData())
		{
			UniSoundSystem.sharedInstance.CrossFadeMusic("logo", 1f, notify: true);
		}
	}

	public override void Leave(Common.GameManager.StateCue cue)
	{
		// Closes the start background and clears daily counts before the module is unloaded.
		StartBgPanel.Close();
		ResourcesUtils.PrintMemoryCache("Leave LoginState", string.Empty);
		Singleton<DailyManager>.Instance.ClearDailyCount();
		if (m_module != null)
		{
			m_module.UnLoadModule();
		}
	}

	public override bool OnUpdate(float deltaTime)
	{
		if (m_module != null)
		{
			m_module.OnUpdateModule(deltaTime);
		}
		return true;
	}
}
