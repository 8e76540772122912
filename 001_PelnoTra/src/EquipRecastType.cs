/// <summary>
/// What an equipment recast request (U2GS_EquipRecast.m_type) asks for: roll a new attribute, or
/// keep the one rolled.
/// </summary>
public enum EquipRecastType
{
    GetNewProp = 1,
    Confirm = 2,
}

/// <summary>
/// Kinds of equipment attribute (the m_propType of a recast row): random or special.
/// </summary>
public enum PropType
{
    RandomAttr = 1,
    SpecAttr = 2,
}
