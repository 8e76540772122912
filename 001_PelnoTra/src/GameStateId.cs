/// <summary>
/// Game states start at 0, where GameUpdate shares 0 with Default, so Login is 1 and Count (7) is
/// one past Reservered. None is -1.
/// </summary>
public enum GameStateId{
    None = -1,
	Default = 0,
	GameUpdate = Default,
	Login,
	CreatePlayer,
	SelectPlayer,   
	SceneLoading,
	World,
	Reservered,
	Count,
}
