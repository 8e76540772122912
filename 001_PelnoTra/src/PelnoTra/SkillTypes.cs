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
