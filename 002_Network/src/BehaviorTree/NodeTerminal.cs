/*
 * Leaf node that drives a DoEnter, DoExecute, DoExit lifecycle through the states Ready, Running
 * and Finish. One tick can pass through all three states, so a task whose DoExecute returns Finish
 * is entered, executed and exited in a single call. While running it marks itself active in every
 * ancestor, and it clears that mark when it ends.
 */
using UnityEngine;

namespace BehaviorTree
{
	public class NodeTerminal : Node
	{
		private bool				m_needExit		= false;
		private TerminalNodeStatus	m_status		= TerminalNodeStatus.Ready;
		
		public NodeTerminal(Precondition pred = null, string name = null, params Node[] children) : base(pred, name, children) { }
		
		protected override void DoTransition(object input)
		{
			// A node that is interrupted while running still gets DoExit, with ERROR_Transition as
			// the reason.
			if (m_needExit)
			{
				if (BTDebugger.enabled)
				{
				    BTDebugger.frameRecord.AppendFormat("Node [{0}] DoExit {1}\n", name, RunningStatus.ERROR_Transition);
				}
				DoExit(input, RunningStatus.ERROR_Transition);
			}

			SetActiveNode(null);
			m_status					= TerminalNodeStatus.Ready;
			m_needExit					= false;
		}
		
		protected override RunningStatus DoTick(object input, object output)
		{
			RunningStatus runningResult = RunningStatus.Finish;
			if (m_status == TerminalNodeStatus.Ready)
			{
				if (BTDebugger.enabled)
				{
				    BTDebugger.frameRecord.AppendFormat("Node [{0}] DoEnter\n", name);
				}

				DoEnter(input);
				m_needExit							= true;
				m_status							= TerminalNodeStatus.Running;
				SetActiveNode(this);
			}

			if (m_status == TerminalNodeStatus.Running)
			{
				if (BTDebugger.enabled)
				{
				    BTDebugger.frameRecord.AppendFormat("Node [{0}] DoExecute\n", name);
				}

				runningResult						= DoExecute(input, output);
				SetActiveNode(this);
				// Executing keeps the node Running for the next tick. Finish, or any status
				// ordered below Executing, ends it.
				if ((runningResult == RunningStatus.Finish) || (runningResult < RunningStatus.Executing))
				{
					m_status						= TerminalNodeStatus.Finish;
				}				
			}
			
			if (m_status == TerminalNodeStatus.Finish)
			{
				// m_needExit pairs DoExit with the DoEnter of this run, so DoExit is not called
				// twice.
				if (m_needExit)
				{
					if (BTDebugger.enabled)
                    {
					    BTDebugger.frameRecord.AppendFormat("Node [{0}] DoExit {1}\n", name, runningResult);
					}

					DoExit(input, runningResult);
				}
				m_status									= TerminalNodeStatus.Ready;
				m_needExit									= false;
				SetActiveNode(null);
				return runningResult;
			}

			return runningResult;
		}
		
		protected virtual void DoEnter(object input) { }
		
		protected virtual RunningStatus DoExecute(object input, object output)
		{
			return RunningStatus.Finish;
		}
		
		protected virtual void DoExit(object input, RunningStatus exitId) { }
	}	
}
