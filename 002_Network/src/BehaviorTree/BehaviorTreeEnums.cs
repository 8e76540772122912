/*
 * Status and finish-rule enums for behavior tree nodes. An error transition is -1.
 */
namespace BehaviorTree
{
	public enum ParallelFinishCondition
	{
		Or = 1,
		And = 2,
	}

	public enum RunningStatus
	{
		Executing = 0,
		Finish = 1,
		ERROR_Transition = -1,
	}

	public enum TerminalNodeStatus
	{
		Ready = 1,
		Running = 2,
		Finish = 3,
	}
}
