/*
 * Kinds of cutscene actor, numbered from 1 with 0 as undefined.
 */
using UnityEngine;

namespace PelnoTra.Cutscene
{
    public enum ActorType
    {
        UnDefine = 0,
        Player = 1,
        Npc = 2,
        Monster = 3,
    }
}
