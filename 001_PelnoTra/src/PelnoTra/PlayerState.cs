namespace PelnoTra
{
    /// <summary>
    /// Player conditions the combat checks ask the priority state machine about. Those the
    /// priority states hold carry that state's id; the others no priority state stands for, so
    /// they are never found set.
    /// </summary>
    public enum PlayerState
    {
        PLAYER_SILENCE_STATE = RoleState.Silence,
        PLAYER_INVALID_WEAPON_STATE = RoleState.Disarm,
        PLAYER_REDNAME_STATE = RoleState.RedName,
        PLAYER_STEEL_SHIELD_STATE = RoleState.Invincible,
        PLAYER_OVER_STATE = RoleState.Dizzy,
        PLAYER_TITUM_STATE = RoleState.Freeze,
        PLAYER_NO_ANIMATION_STATE = RoleState.Deform,
        PLAYER_HIDE_STATE = 100,
        PLAYER_MOUNT_STATE = 101,
        PLAYER_CARRIER_STATE = 102,
    }

    /// <summary>
    /// Skill table "trigger target": on whom a triggered skill lands.
    /// </summary>
    public enum SkillTrigerTarget
    {
        Self = 1,
        Both = 3,
    }

    public enum AoeFlags
    {
        NoAoe = 0,
    }

    // Conditions no priority state stands for (trading, being up in the air), so they are never
    // found set on the priority state machine.
    public enum ActivityState
    {
        Transaction = 103,
    }

    public enum ECharMajorState
    {
        Altitude = 104,
    }
}

/// <summary>
/// A role's camp (the Camp base property) in camp battles: the two sides and the monsters that
/// fight both.
/// </summary>
public enum Camp
{
    CampRedBattle = 1,
    CampBlueBattle = 2,
    CampMonsterEnemies = 3,
}

namespace PelnoTra
{
    /// <summary>
    /// Scene object table "type" values whose collection does something else than a mission
    /// collect: start a guild battle or call the guild phantasm.
    /// </summary>
    public enum EObjectType
    {
        GuildBattle = 10,
        GuildPhantasm = 11,
    }

    /// <summary>
    /// The Career value of roles that are no player career: a pet.
    /// </summary>
    public enum Morpho
    {
        Pet = 10,
    }
}
