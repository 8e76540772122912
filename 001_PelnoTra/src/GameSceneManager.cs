/*
 * Owns the single GameScene: Initialize subscribes to console commands, fills a one-slot scene
 * array and launches it, and Uninitialize drops the array and unsubscribes. Console text is handed
 * to the ScriptManager on the root node.
 */
using System;
using Common;
using UnityEngine;

public class GameSceneManager : Common.GameManager.IGameSceneManager
{
	private Common.GameManager.IGameScene[] m_scene;

	private GameScene m_gameScene;

	private static GameSceneManager _sharedInstance;

	public static GameScene curScene => sharedInstance.m_gameScene;

	/// <summary>
	/// Returns null until sharedInstance or curScene has created the instance.
	/// </summary>
	public static GameSceneManager sharedInstanceUnsafe => _sharedInstance;

	public static GameSceneManager sharedInstance
	{
		get
		{
			if (_sharedInstance == null)
			{
				_sharedInstance = new GameSceneManager();
			}
			return _sharedInstance;
		}
	}

	public bool LaunchGameScene(GameSceneId id)
	{
		return base.LaunchGameScene(m_scene[(int)id]);
	}

	public override void Uninitialize()
	{
		base.Uninitialize();
		m_scene = null;
		Game.Sig.Cmd.slot_Command -= OnConsoleCommand;
	}

	public override void Initialize()
	{
		Game.Sig.Cmd.slot_Command += OnConsoleCommand;
		base.Initialize();
		// Only slot 0 exists, so LaunchGameScene needs an id that casts to 0.
		m_scene = new Common.GameManager.IGameScene[1];
		m_gameScene = new GameScene();
		m_scene[0] = m_gameScene;
		LaunchGameScene(GameSceneId.Default);
	}

	private void OnConsoleCommand(string source)
	{
		if (string.IsNullOrEmpty(source))
		{
			return;
		}
		ScriptManager scriptManager = UnityUtils.RequireComponent<ScriptManager>(Root.node);
		if (!((UnityEngine.Object)scriptManager == (UnityEngine.Object)null))
		{
			scriptManager.PushCmd(source);
			try
			{
				// Exceptions thrown while running the command are swallowed.
				scriptManager.OnConsoleCommand(scriptManager.m_currentText);
			}
			catch (Exception)
			{
			}
		}
	}

	public override bool Update(float deltaTime)
	{
		return base.Update(deltaTime);
	}
}
