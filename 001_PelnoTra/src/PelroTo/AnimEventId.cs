/*
 * Ids of animation events, with 0 as Undefine and the rest counting up.
 */
using UnityEngine;

namespace PelroTo
{
	public enum AnimEventId
	{
		Undefine=0,
		ActionBegin,
		ActionEnd,
		Hit,        
		Missile,    
		PlaySFX,    
		FootStep,   
		Command,    
	}
}
