/*
 * NPC overhead symbol kinds and the stages of a typewriter text effect.
 */
using UnityEngine;

namespace NewMission
{
	public enum NpcSymbolEnum
	{
		None = 0,
		Question = 1,
		Excalmatory = 2,
	}

	public enum TypeWriterState
	{
		None = 0,
		Typing = 1,
		TypeDone = 2,
		Delaying = 3,
		DelayDone = 4,
		DelayClose = 5,
	}
}
