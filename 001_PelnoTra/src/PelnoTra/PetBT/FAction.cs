/*
 * Wraps a delegate as a behaviour-tree leaf: the action runs once on entry with the blackboard,
 * and entry and exit are logged to the tree debugger when it is enabled. Input that is not a
 * Blackboard reaches the delegate as null, and with no delegate neither the action nor the entry
 * log runs.
 */
using System;
using PelnoTra.PFSM;

namespace PelnoTra.PetBT
{
	internal class FAction : BehaviorTree.NodeTerminal
	{
		private Action<Blackboard> m_action;

		public FAction(BehaviorTree.Precondition pred = null,
			string name = null,
			Action<Blackboard> action = null)
			: base(pred, name)
		{
			m_action = action;
		}

		protected override void DoEnter(object input)
		{
			if (m_action != null)
			{
				m_action(input as Blackboard);
                if(BehaviorTree.BTDebugger.enabled)
                {
                    BehaviorTree.BTDebugger.frameRecord.AppendFormat("FAction {0} DoEnter: {1}\n", (object)base.name, (object)UnityEngine.Time.time);
                }
			}
		}

        protected override void DoExit(object input, BehaviorTree.RunningStatus exitId)
        {
            if (BehaviorTree.BTDebugger.enabled)
            {
                BehaviorTree.BTDebugger.frameRecord.AppendFormat("FAction {0} DoExit {1}, time : {2}\n", (object)base.name, (object)exitId, (object)UnityEngine.Time.time);
            }
        }
	}
}
