using UnityEngine;

/// <summary>
/// The player careers, numbered as the server sends them (1 to 5). The second names are the ones
/// some panels use for the same careers.
/// </summary>
public enum Career
{
    Undefine = 0,
    Unknown = Undefine,
    Knight = 1,
    Magician = 2,
    Bravo = 3,
    SoulReaper = 4,
    Mechanic = 5,
    Count = 6,
    Fighter = Knight,
    Mage = Magician,
    Assassin = Bravo,
    Warlock = SoulReaper,
    Priest = Mechanic,
}

/// <summary>
/// Where a career card of the character creation wheel rests (endLine, the wheel's y angle) and
/// how far it slides aside when another card is chosen (leaveVec).
/// </summary>
public struct CareerLine
{
    public Vector3 leaveVec;
    public float endLine;
}
