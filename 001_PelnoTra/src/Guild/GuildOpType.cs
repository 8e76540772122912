namespace Guild
{
    /// <summary>
    /// Operation codes of the guild list for OperateCD.OpCdHandle; the value is ours, after the
    /// codes OperateCD and the other panels use (up to 18).
    /// </summary>
    public enum OpType
    {
        CYCLE_GUILD = 19,
    }
}
