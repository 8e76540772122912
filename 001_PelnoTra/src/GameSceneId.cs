/// <summary>
/// Index of a game scene in the scene manager.
/// </summary>
public enum GameSceneId
{
    Default = 0,
}
