namespace Daily
{
    public static class DailyDef
    {
        /// <summary>
        /// Daily entry ids (DailyType numbers) that other panels open the daily panel at; the guild
        /// task is the guild daily entry.
        /// </summary>
        public enum TypeId
        {
            guild_task = (int)DailyType.Daily_guildOne,
        }
    }
}
