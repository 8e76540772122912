namespace Database
{
    /// <summary>
    /// Constants of map setting columns that only some map types use.
    /// </summary>
    public static class MapSettingConst
    {
        /// <summary>
        /// The subtypes of activity maps (type PlayMap); the second is the PvP activity.
        /// </summary>
        public enum TMapSubType
        {
            ACTIVITY_TYPE2 = 2,
        }
    }
}
