/*
 * Behavior-tree leaf that returns Executing until the blackboard's summed delta time reaches the
 * wait time given to the constructor.
 */
namespace PelnoTra.PlayerBT {
    using BehaviorTree;

    public class Action_Wait : NodeTerminal {
        private float m_maxWaitTime;
        private float m_currentTime;

        public Action_Wait(float waitTime, Precondition pred = null, string name = "Action_Wait", params Node[] children)
            : base(pred, name, children)
        {
            m_maxWaitTime = waitTime;
        }

        protected override void DoEnter(object input)
        {
            // Resetting on each entry makes a re-entered node wait the full time again.
            m_currentTime = 0.0f;
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            var bd = input as Blackboard;

            m_currentTime += bd.DeltaTime;
            // With a wait of 1.0 and 0.4-second ticks, it runs twice and finishes on the third
            // tick at 1.2; a wait of zero or less finishes on the first tick.
            if (m_currentTime < m_maxWaitTime) return RunningStatus.Executing;
            return RunningStatus.Finish;
        }
    }
}
