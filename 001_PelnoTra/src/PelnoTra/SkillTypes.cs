/// <summary>
/// Skill table "Aoe" column: whether a skill hits an area.
/// </summary>
public enum AOEType
{
    Aoe = 1,
}

/// <summary>
/// Skill table "DamageType" column. The cure types heal the target instead of hurting it, so
/// they play no hit reaction.
/// </summary>
public enum DamageType
{
    Cure = 1,
    CureByHpPer = 2,
}

/// <summary>
/// How a skill slot's content changes on the skill panel.
/// </summary>
public enum ChangeType
{
    add,
    delete,
}

namespace PelnoTra
{
    /// <summary>
    /// Skill effect table "EffectType" values that move the target: a dash by the user, a
    /// knock-back and a pull.
    /// </summary>
    public static class SkillEffectType
    {
        public const int Sprint = 1;
        public const int Repel = 2;
        public const int Catch = 3;
    }
}

namespace PelnoTra
{
    /// <summary>
    /// Tags of the skill sounds. A tag's value is also how many sounds of that tag may play at
    /// once for other players' skills.
    /// </summary>
    public enum ESfxPlayTag
    {
        UNORMAL = 1,
        Charge = 2,
        Action = 3,
        Prepare = 4,
        Missile = 5,
        BeAtk = 6,
        Absorb = 7,
    }

    public static class SkillSfxCfg
    {
        // The skill table gives sound delays in milliseconds.
        public const float SecTick = 0.001f;
    }
}

namespace PelnoTra
{
    // The change a skill-slot update request asks for.
    public enum UpdateSkillSlotType
    {
        TT_UpdateSlotSkill = 1,
    }

    /// <summary>
    /// Turn-based battle kinds; the value is the number of sides the battlefield is laid out for.
    /// </summary>
    public enum BattleLogicType
    {
        PetTurnBased = 2,
    }
}
