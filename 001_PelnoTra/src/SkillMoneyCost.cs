/*
 * Serializable record of the money a skill costs at one level.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SkillMoneyCost
{
    public uint SkillID;
    public uint Level;
    public uint Money;
}
