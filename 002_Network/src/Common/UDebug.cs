using System.Diagnostics;

namespace Common
{
    /// <summary>
    /// Debug output of the client: prints go to the log file while enabled.
    /// </summary>
    public static class UDebug
    {
        public static bool enabled = true;

        public static void Print(string format, params object[] args)
        {
            if (!enabled)
            {
                return;
            }
            ULogFile.sharedInstance.Log(args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public static void Print(string s)
        {
            if (!enabled)
            {
                return;
            }
            ULogFile.sharedInstance.Log(s);
        }

        /// <summary>
        /// The calling stack as text, leaving out the first skipFrames frames.
        /// </summary>
        public static string GetCallStack(int skipFrames)
        {
            return new StackTrace(skipFrames, false).ToString();
        }
    }
}
