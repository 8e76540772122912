namespace MapElement
{
    /// <summary>
    /// Which of a trigger behaviour's messages an index names.
    /// </summary>
    public enum TriggerBehaviorMessageType
    {
        Open = 0,
        Close = 1,
    }
}
