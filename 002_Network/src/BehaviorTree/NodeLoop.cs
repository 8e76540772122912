/*
 * Repeats its first child a set number of times, or forever, and reports Executing between
 * repetitions while m_curCount counts finished runs.
 */
using UnityEngine;

namespace BehaviorTree
{
	public class NodeLoop : Node
	{
		public const int InfiniteLoop = -1;
		
		private int m_loopCount;
		private int m_curCount;
		
		public NodeLoop(Precondition pred = null, string name = null, int loopCount = InfiniteLoop, params Node[] children) : base(pred, name, children)
		{
			m_loopCount		= loopCount;
			m_curCount		= 0;
		}
		
		protected override bool DoEvaluate (object input)
		{
			// A loop count of zero fails here because 0 < 0 is false. Only the first child's
			// evaluation is consulted.
			bool loopResult	= (m_loopCount == InfiniteLoop) || ((m_loopCount != InfiniteLoop) && (m_curCount < m_loopCount));
			if (!loopResult) return false;
			if (CheckIndex(0))
			{
				Node child = m_children[0];
				if (child.Evaluate(input)) return true;
			}
			return false;
		}
		
		protected override void DoTransition (object input)
		{
			if (CheckIndex(0))
			{
				var child = m_children[0];
				child.Transition(input);
			}
			m_curCount		= 0;
		}
		
        protected override RunningStatus DoTick(object input, object output)
		{
			RunningStatus result		= RunningStatus.Finish;
			if (CheckIndex(0))
			{
				var child				= m_children[0];
				result					= child.Tick(input, output);
				if (result == RunningStatus.Finish)
				{
					// With a loop count of 3, the first two finishes give counts 1 and 2 and
					// report Executing. The third gives 3 and passes Finish up.
					if (m_loopCount != InfiniteLoop)
					{
						m_curCount++;
						if (m_curCount != m_loopCount)
						{
							result		= RunningStatus.Executing;
						}
					}
					else
					{
						result			= RunningStatus.Executing;
					}
				}
			}
			// Finish, or any other status that ends the run, resets the count for the next run.
			if (result != RunningStatus.Executing)
            {
				m_curCount		= 0;
			}
			return result;
		}
	}
}
