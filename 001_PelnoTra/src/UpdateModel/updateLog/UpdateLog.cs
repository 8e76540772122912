namespace UpdateModel.updateLog
{
    /// <summary>
    /// Log of the update flow, written to the client log under its own category. The last error
    /// is kept for the error report of a failed run.
    /// </summary>
    public static class UpdateLog
    {
        public const string Category = "UpdateModel";

        static string ms_lastError = string.Empty;

        public static void INFO_LOG(string msg)
        {
            Common.ULogFile.sharedInstance.LogEx(Category, "{0}", msg);
        }

        public static void WARN_LOG(string msg)
        {
            Common.ULogFile.sharedInstance.LogWarningEx(Category, "{0}", msg);
        }

        public static void ERROR_LOG(string msg)
        {
            ms_lastError = msg ?? string.Empty;
            Common.ULogFile.sharedInstance.LogErrorEx(Category, "{0}", msg);
        }

        /// <summary>
        /// The last text given to ERROR_LOG; empty when there was none.
        /// </summary>
        public static string getCurrentErrorLog()
        {
            return ms_lastError;
        }
    }
}
