/*
 * Pages a use action can jump to, with None as 0.
 */
namespace UICommon
{
    public enum UseJumpPage
    {
        None = 0,
        Mount,
        Gem,
        Transform,
        Improve,
        Treasure,
        WeaponImprove,
        GuildModifyName,
        WeaponStarUp,
        EquipReplace,
        Wing,
        Skill,
    }
}
