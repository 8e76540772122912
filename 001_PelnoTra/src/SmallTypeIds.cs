/// <summary>
/// The skill kind SkillPanel shows as active, as SkillProtoShow.m_skillType numbers it.
/// </summary>
public enum ActionCommandType
{
    ActiveSkill = (int)SkillType.Instant,
}

/// <summary>
/// Backpack item types passed to BackpackInfoManager.GetItemList; TYPE_USE is the usable-item type
/// the auto-heal lookup also asks for (3).
/// </summary>
public enum BackpackType
{
    TYPE_USE = 3,
}

/// <summary>
/// How a property value counts: PCT_POINT (0) is a flat value, anything else a percentage.
/// </summary>
public enum PropertyCalcType
{
    PCT_POINT = 0,
}

/// <summary>
/// Monster kinds as Database.Monster.MonsterType holds them, beside MonsterType's Normal, Boss and
/// Others; ELITE takes the next number.
/// </summary>
public enum MonsterKind
{
    ELITE = 3,
}
