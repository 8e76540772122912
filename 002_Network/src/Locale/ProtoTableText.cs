namespace ProtoTable
{
    /// <summary>
    /// Keys of the recharge texts in the translated string table (read with
    /// Locale.TextManager.GetText_S). The values are our own, above every TextDef value, one each.
    /// </summary>
    public static class RechargeText
    {
        public const int ID_RECHARGE = 531300;
        public const int ID_BASE_GIVE_GEM = 531301;
        public const int ID_NEED_GEM = 531302;
        public const int ID_SLUICE_RECHARGE_SUCESS = 531303;
        public const int ID_TOPUP_ACTIVITY_TEXT = 531304;
    }

    /// <summary>
    /// Keys of system prompt texts in the translated string table, valued as RechargeText's.
    /// </summary>
    public static class SystemPromptText
    {
        public const int ID_SHUT_DOWN_RECHARGE = 531310;
    }
}
