/// <summary>
/// Keys of the values the client keeps in the player preferences (login account, last server,
/// chosen class). The name is the preference key.
/// </summary>
public enum GamePlayerSettings
{
    Player_Class,
    Player_bool_SavePassWord,
    Player_string_Account,
    Player_string_PassWord,
    Player_string_LastLoginLSID,
    Player_string_LastLoginLSIP,
    Player_string_LastLoginLSPort,
    Player_string_LastLoginGSID,
    Player_CN_LastLoginGSName,
}
