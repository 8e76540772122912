/// <summary>
/// Addresses and versions the client sends to the manager server (phone binding). The server
/// address comes from the local version file (mgrServerAddr) unless set before.
/// </summary>
public static class GameCommon
{
    public static string s_defaultMgrServerAddr = null;

    /// <summary>
    /// Path of the phone binding request on the manager server.
    /// </summary>
    public const string BindMsgRequestUrl = "/bind";

    public static string version
    {
        get { return Singleton<LocalVersion>.Instance.appVersion; }
    }

    public static string resVersion
    {
        get { return Singleton<LocalVersion>.Instance.resVersion; }
    }
}
