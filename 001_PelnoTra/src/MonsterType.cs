using UnityEngine;

/// <summary>
/// 怪物类型
/// </summary>
public enum MonsterType
{
    /// <summary>
    /// Normal is 0, so an unset monster reads as normal.
    /// </summary>
    Normal = 0,
    Boss = 1,
    Others = 2,
}
