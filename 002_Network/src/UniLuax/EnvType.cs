namespace UniLuax
{
    /// <summary>
    /// How a script run by LuaTasker sees globals. Default: a private table that reads through to
    /// _G and keeps its own writes; Global: no private table at all; the other members are flags
    /// on top of Default: Read reads only the private table, DisableRead reads nothing, and
    /// DisableWrite refuses new globals.
    /// </summary>
    [System.Flags]
    public enum EnvType
    {
        Default = 0,
        Read = 1,
        DisableRead = 2,
        DisableWrite = 4,
        Global = 8,
    }
}
