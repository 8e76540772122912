namespace NewMission
{
    /// <summary>
    /// Digits of the NPC table "button_type" that open a cross-server panel: the rank list and the
    /// arena rank list.
    /// </summary>
    public enum NPCButtonType
    {
        BUTTON_RANK = 7,
        BUTTON_ARENA = 8,
    }

    /// <summary>
    /// Copy-map schedule target kinds (m_targetType); Defend is a stage where the players hold a
    /// place.
    /// </summary>
    public enum CompleteCondition
    {
        Defend = 3,
    }
}
