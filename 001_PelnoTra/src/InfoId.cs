/*
 * An internal enum of four info codes from 1000 to 1003, visible only within its own assembly.
 */
using UnityEngine;
using Common;
using Action = System.Action;


/// <summary>
/// 信息类型
/// </summary>
internal enum InfoId
{
    KillValue = 1000,
    Honor = 1001,
    Prestige = 1002,
    Exploit = 1003,
}
