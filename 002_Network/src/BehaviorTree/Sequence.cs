/*
 * Runs its children one after another, moving on when the current child finishes, and reports
 * Finish only after the last child finishes.
 */
using UnityEngine;

namespace BehaviorTree
{
	public class Sequence : Node
	{
		int m_currentNodeIndex;

		public Sequence(Precondition pred = null, string name = null, params Node[] children) : base(pred, name, children)
		{
			m_currentNodeIndex = -1;
		}

		protected override bool DoEvaluate(object input)
		{
			// Only the current child is evaluated, or the first child when the sequence is idle,
			// so later children's preconditions are not checked ahead of time.
			int index = m_currentNodeIndex == -1 ? 0 : m_currentNodeIndex;
			if (CheckIndex(index))
			{
				Node child = m_children[index];
				if (child.Evaluate(input)) return true;
			}
			return false;
		}

		protected override void DoTransition(object input)
		{
			if (CheckIndex( m_currentNodeIndex))
			{
				var child = m_children[m_currentNodeIndex];
				child.Transition(input);
			}
			m_currentNodeIndex = -1;
		}

		protected override RunningStatus DoTick(object input, object output)
		{
			RunningStatus type = RunningStatus.Finish;
			if (m_currentNodeIndex == -1)
			{
				m_currentNodeIndex = 0;
			}
			if (m_children != null)
			{
				var child = m_children[m_currentNodeIndex];
				type = child.Tick(input, output);
				if (type == RunningStatus.Finish)
				{
					// With three children, the finishes of children 0 and 1 report Executing,
					// while the finish of child 2 resets the index and passes Finish up.
					m_currentNodeIndex++;
					if (m_currentNodeIndex == m_children.Count)
					{
						m_currentNodeIndex = -1;
					}
					else
					{
						type = RunningStatus.Executing;
					}
				}
			}
			// A status ordered below Executing restarts the sequence from the first child on the
			// next run.
			if (type < RunningStatus.Executing)
			{
				m_currentNodeIndex = -1;
			}
			return type;
		}
	}
}
