/// <summary>
/// Base for game states: keeps the owning scene and the GameStateId fixed at construction, exposes
/// an optional LoginModule, and ignores app resume by default.
/// </summary>
public class GameStateBase : Common.GameManager.IGameState
{
	private GameStateId m_gameStateId = GameStateId.None;

	private Common.GameManager.IGameScene m_gameStateManager;

	public LoginModule m_module;

	public Common.GameManager.IGameScene gameScene => m_gameStateManager;

	public GameStateBase(Common.GameManager.IGameScene mgr, GameStateId id)
	{
		m_gameStateManager = mgr;
		m_gameStateId = id;
	}

	public GameStateId GetStateId()
	{
		return m_gameStateId;
	}

	public virtual void OnAppResume(float dt)
	{
	}
}
