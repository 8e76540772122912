namespace GameLogic
{
    /// <summary>
    /// NPC table "type" values of NPCs the player does not talk to: a barrier and a teleporter.
    /// </summary>
    public enum NpcType
    {
        Barrier = 5,
        Teleporter = 6,
    }
}
