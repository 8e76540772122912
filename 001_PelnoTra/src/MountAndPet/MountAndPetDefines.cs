/*
 * Pet battle modes, pet states and talent targets; Normal aliases Rest, BattleNoIn aliases
 * BattleIn, and All (3) equals Player | Pet.
 */
namespace MountAndPet
{
    public enum PetBattleType
    {
        PVE = 0,
        PVP,
    }

    public enum TState
    {
        Rest = 0,
        Assist,
        BattleIn,
        BattleOut,
        Normal = Rest,
        BattleNoIn = BattleIn,
    }

    public enum TTalentTarget
    {
        Player = 1,
        Pet = 2,
        All = 3,
    }
}
