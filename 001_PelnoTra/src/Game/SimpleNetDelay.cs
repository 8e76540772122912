/// <summary>
/// Counts network replies that arrived late; the count starts again whenever the heartbeat is
/// stopped or restarted.
/// </summary>
public class SimpleNetDelay : Singleton<SimpleNetDelay>
{
    int m_netDelayCount = 0;

    public void ResetNetDelayCount()
    {
        m_netDelayCount = 0;
    }
}
