// Stand-in for the Testin crash-report SDK's Unity helper. There is no device SDK here: it keeps
// what the client hands it (app key, channel, user) and reports nothing anywhere.
public static class TestinCrashHelper
{
    public static string appKey { get; private set; }
    public static string channel { get; private set; }
    public static string userInfo { get; private set; }

    public static void Init(string appKey, string channel)
    {
        TestinCrashHelper.appKey = appKey;
        TestinCrashHelper.channel = channel;
    }

    public static void SetUserInfo(string userInfo)
    {
        TestinCrashHelper.userInfo = userInfo;
    }
}
