/*
 * Picks the first child, in list order, whose Evaluate passes, and ticks it, moving off a running
 * child when a different child is chosen. DoEvaluate records the choice and DoTick acts on it, so
 * Evaluate has to run before Tick each frame. NonePrioritySelector keeps its current child while
 * that child still passes, instead of scanning again.
 */
using UnityEngine;

namespace BehaviorTree
{
	public class PrioritySelector : Node
	{
		protected int m_curSelectedIndex = -1;
		protected int m_lastSelectedIndex = -1;

		public PrioritySelector(Precondition pred = null, string name = null, params Node[] children) : base(pred, name, children)
		{}

		protected override bool DoEvaluate(object input)
		{
			m_curSelectedIndex = -1;
			if (m_children != null)
			{
				for (int i = 0; i < m_children.Count; ++i)
				{
					var node = m_children[i];
					if (node.Evaluate(input))
					{
						m_curSelectedIndex = i;

						if (BTDebugger.enabled)
						{
						    Node child = m_children[m_curSelectedIndex];
						    BTDebugger.frameRecord.AppendFormat("PrioritySelector[{0}] select {1}\n", name, child.name);
						}

						return true;
					}
				}
			}
			return false;
		}

		protected override void DoTransition(object input)
		{
			if (CheckIndex(m_lastSelectedIndex))
			{
				m_children[m_lastSelectedIndex].Transition(input);
			}
			m_lastSelectedIndex = -1;
		}

		protected override RunningStatus DoTick(object input, object output)
		{
			var status = RunningStatus.Finish;
			// When the choice changes, the previous child gets Transition before the new child
			// starts. For example, with last 2 and current 0, child 2 is transitioned and then
			// child 0 ticks. If Evaluate found nothing, current is -1 and the previous child keeps
			// ticking.
			if (CheckIndex(m_curSelectedIndex) && m_lastSelectedIndex != m_curSelectedIndex)
			{
				if (CheckIndex(m_lastSelectedIndex))
				{
					var child = m_children[m_lastSelectedIndex];
					child.Transition(input);
				}
				m_lastSelectedIndex = m_curSelectedIndex;
			}
			if (CheckIndex(m_lastSelectedIndex))
			{
				var child = m_children[m_lastSelectedIndex];
				status = child.Tick(input, output);
				// Any status other than Executing clears the slot, so the next tick follows a
				// fresh choice.
				if (status != RunningStatus.Executing)
				{
					m_lastSelectedIndex = -1;
				}
			}

			return status;
		}
	}

	public class NonePrioritySelector : PrioritySelector
	{
		NonePrioritySelector(Precondition pred = null, string name = null, params Node[] children) : base(pred, name, children)
		{}

		protected override bool DoEvaluate(object input)
		{
			if (CheckIndex(m_curSelectedIndex))
			{
                Node selectNode = m_children[m_curSelectedIndex];
				if (selectNode.Evaluate(input)) return true;
			}

			return base.DoEvaluate(input);
		}
	}
}
