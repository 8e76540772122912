namespace Locale
{
    /// <summary>
    /// Text ids of single panels, kept apart from TextDef. Like TextDef, each value is a key into
    /// the translated string table; the values are our own, above every TextDef value, one each.
    /// </summary>
    public enum LocaleTextDef_SideBarChat
    {
        UI2020081815691071 = 531400,
    }

    public enum LocaleTextDef_SureBtn
    {
        UI2019090301195012 = 531401,
    }
}
