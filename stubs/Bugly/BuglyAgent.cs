// Stand-in for the Bugly crash-report SDK's Unity agent. There is no device SDK here: it keeps what
// the client configures (app id, report level, channel, version, user) and reports nothing anywhere.
using System;

public static class BuglyAgent
{
    public static bool debugMode { get; private set; }
    public static string appId { get; private set; }
    /// <summary>The lowest log severity (the client's LogSeverity, as an int) reported by itself.</summary>
    public static int autoReportLogLevel { get; private set; }
    public static bool exceptionHandlerEnabled { get; private set; }
    public static string channel { get; private set; }
    public static string version { get; private set; }
    public static string user { get; private set; }
    public static long delay { get; private set; }

    public static void ConfigDebugMode(bool enable)
    {
        debugMode = enable;
    }

    public static void InitWithAppId(string appId)
    {
        BuglyAgent.appId = appId;
    }

    public static void ConfigAutoReportLogLevel(Enum level)
    {
        autoReportLogLevel = Convert.ToInt32(level);
    }

    public static void EnableExceptionHandler()
    {
        exceptionHandlerEnabled = true;
    }

    public static void ConfigDefault(string channel, string version, string user, long delay)
    {
        BuglyAgent.channel = channel;
        BuglyAgent.version = version;
        BuglyAgent.user = user;
        BuglyAgent.delay = delay;
    }
}
