/*
 * Three outcome codes: two failures at 0 and 2, and Success at 1, so a default value reads as
 * FailButLight.
 */
using Common;
using UnityEngine;

public enum GiveLuckyCoinResultType
{
	FailButLight = 0,
	Success,
	FailAndGrey,
}
