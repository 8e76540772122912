namespace Protocol
{
    /// <summary>
    /// Achievement show types as AchievementManager.GetOrdedSchedulesByType takes them (the panel's
    /// toggle index plus one); UseName lists the achievements that grant a name.
    /// </summary>
    public enum AchieveShowType
    {
        AchieveShowType_UseName = 2,
    }
}
