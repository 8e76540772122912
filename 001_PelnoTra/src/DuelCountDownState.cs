/// <summary>
/// Phase of the duel countdown: counting to the start, or the fight itself.
/// </summary>
public enum DuelCountDownState
{
    Undefine = 0,
    Start,
    IsCombat,
}
