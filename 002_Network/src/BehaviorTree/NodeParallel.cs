/*
 * Ticks all children in the same frame and keeps each child's last status in a list that runs
 * alongside the children. In Or mode, the default, the node finishes as soon as any child stops
 * executing. In And mode it finishes once every child has stopped. Statuses go back to Executing
 * on finish and on Transition, so the next run starts every child again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BehaviorTree
{
	public class NodeParallel:Node
	{
		private List<RunningStatus> m_childNodeStatus;

		private ParallelFinishCondition m_finishCondition			= ParallelFinishCondition.Or;

		public NodeParallel(Precondition pred = null, string name = null, params Node[] children) : base(pred, name, children) {}
		
		/// <summary>
		/// Grows or shrinks the status list to match the child count, and fills new slots with
		/// Executing.
		/// </summary>
		private void ResizeStatus(int count)
		{
			if (count > 0)
			{
				if (m_childNodeStatus == null)
				{
					m_childNodeStatus = new List<RunningStatus>();
				}
				//清除冗余counts
				if (count < m_childNodeStatus.Count)
				{
					m_childNodeStatus.RemoveRange(count, m_childNodeStatus.Count - count);
				}
				//新加counts
				else if (count > m_childNodeStatus.Count)
				{
					for (int i = m_childNodeStatus.Count; i < count; ++i)
					{
						m_childNodeStatus.Add(RunningStatus.Executing);
					}
				}
			}
			else 
			{
				m_children = null;
			}
		}
		
		
		protected override bool DoEvaluate(object input)
		{
			// Passes only if every child passes, and also passes when there are no children.
			if (m_children != null)
			{
				for (int i = 0; i < m_children.Count; ++i)
				{
					var child = m_children[i];
					if (!child.Evaluate(input))
					{
						return false;
					}
				}
			}
			return true;
		}
		
		protected override void DoTransition(object input)
		{
			if ((m_children != null) && (m_children.Count > 0))
			{
				ResizeStatus(m_children.Count);
				for (int i = 0; i < m_childNodeStatus.Count; ++i)
				{
					m_childNodeStatus[i]	= RunningStatus.Executing;
					m_children[i].Transition(input);
				}	
			}
		}

		protected override RunningStatus DoTick(object input, object output)
		{
			int childFinishCount			= 0;
			if (m_children != null && (m_children.Count > 0))
			{
				ResizeStatus(m_children.Count);
				for (int i = 0; i < m_children.Count; ++i)
				{
					var child				= m_children[i];
					if (m_finishCondition == ParallelFinishCondition.Or)
					{
						if (m_childNodeStatus[i] == RunningStatus.Executing)
						{
							m_childNodeStatus[i] = child.Tick(input, output);
						}
						// Children after this one are not ticked this frame, and Finish is
						// returned whatever status the child gave.
						if (m_childNodeStatus[i] != RunningStatus.Executing)
						{
							//Reset node status
							for (int resetIndex = 0; resetIndex < m_childNodeStatus.Count; ++resetIndex)
							{
								m_childNodeStatus[resetIndex] = RunningStatus.Executing;
							}
							return RunningStatus.Finish;
						}
					}
					else if (m_finishCondition == ParallelFinishCondition.And)
					{
						// A child that has already stopped is not ticked again, but its stored
						// status still counts toward the finish total.
						if (m_childNodeStatus[i] == RunningStatus.Executing)
						{
							m_childNodeStatus[i] = child.Tick(input, output);
						}
						if (m_childNodeStatus[i] != RunningStatus.Executing)
						{
							childFinishCount++;
						}
					}
				}
				// In Or mode childFinishCount stays 0, so this fires only in And mode. For
				// example, with three children, Finish comes on the tick in which the third child
				// stops.
				if (childFinishCount == m_children.Count)
				{
					//Reset node status
					for (int i = 0; i < m_children.Count; ++i)
					{
						m_childNodeStatus[i] = RunningStatus.Executing;
					}
					return RunningStatus.Finish;
				}
				return RunningStatus.Executing;
			}
			// Reached only when there are no children.
			return RunningStatus.Finish;
		}
		
		protected NodeParallel SetFinishCondition(ParallelFinishCondition cond)
		{
			m_finishCondition = cond;
			return this;
		}
	}
}
