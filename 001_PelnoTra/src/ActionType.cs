namespace Daily
{
    /// <summary>
    /// Kinds of timed task GameTime keeps: one task per kind, run at its time of day.
    /// </summary>
    public enum ActionType
    {
        Daily8Add,
        Daily8Del,
        Daily10Add,
        Daily10Del,
        CrossServerBattleAdd,
        CrossServerBattleDel,
        CrossServerArenaAdd,
        CrossServerArenaDel,
        DailyActive,
        CheckIn,
        DailyRecharge,
        PartnerDay,
    }
}
