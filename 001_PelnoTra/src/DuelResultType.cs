/// <summary>
/// How a duel ended. Undefine is one past the results, the bound CountDownPanelLogic checks.
/// </summary>
public enum DuelResultType
{
    DuelFail = 0,
    DuelSuccess = 1,
    CountDownEnd = 2,
    Undefine = 3,
}
