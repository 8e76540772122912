/// <summary>
/// Server switches read through GameSettingData.TryGetEnumIndexedServerDataFromDict_Bool, as bit
/// indices of GameSettingData.GameSettingType. Log_Upload is the bug-report switch (set: hidden);
/// the other two take the next free global read-only bits.
/// </summary>
public static class EnumSystemSwitch
{
    public const uint Log_Upload = (uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_Hide_BugReport;
}

public static class EnumGameConfig
{
    public const uint Map_IfShowTeleport = 1673636;
}

public static class EnumGameSetting
{
    public const uint LocalResUpdateImmediately_2 = 1673637;
}
