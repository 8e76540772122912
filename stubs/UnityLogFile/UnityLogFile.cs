// Stand-in for the log-file plugin that writes the client's logs into per-run folders under the log
// path. Nothing in the client creates its logger, so static_logger stays null and there are no
// streams to close.
public class UnityLogFile
{
    public static UnityLogFile static_logger;

    public void CloseStreams()
    {
    }
}
