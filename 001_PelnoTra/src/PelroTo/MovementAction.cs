/*
 * Ids of the action commands an entity can run, and the states a command passes through.
 */
using PelnoTra;
using UnityEngine;

namespace PelroTo
{
    public enum ActionCmdId
    {
        /// <summary>
        /// UnDefine is 0 and NoAction 1, so the real commands start at Idle, 2.
        /// </summary>
        UnDefine = 0,
        NoAction = 1,
    	Idle,
    	MoveTo,
    	Move,
        MoveNavTo,
    	MoveStop,
    	ChangeDirection,
    	Wait,
    	UseSkill,
    	UseItem,
        Collect,
        UseableObj,
        Prepare,
    	PlayAnim,
        
    	FaceTo,
        
        Dash,
        AnimPlayWithEffect,
        SimpleMove,
        SimpleDead,
    	/// <summary>
    	/// MaxNum is 20, one past SimpleDead.
    	/// </summary>
    	MaxNum,
    }

    public enum ActionCmdState
    {
    	New,
    	Running,
    	Finished,
    	TimeOver,
        Killed,
        Continue,
    }
}
