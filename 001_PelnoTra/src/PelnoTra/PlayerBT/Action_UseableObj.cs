/*
 * Uses the shared Action_MissObject helpers with the UseableObject type, so entering the node
 * queues the UseableObj action command and exiting runs the common exit handling.
 */
namespace PelnoTra.PlayerBT {
    using BehaviorTree;

    public class Action_UseableObj : Action_MissObject {
        public Action_UseableObj(Precondition pred = null, string name = "Action_UseableObj", params Node[] children)
            : base(pred, name, children)
        {
            SetPrecondition<UseableObject>(pred);
        }

        protected override void DoExit(object input, RunningStatus exitId) {
            DoWhenExit<UseableObj>(input);
        }

        protected override void DoEnter(object input)
        {
            DoWhenEnter<UseableObject>(input, PelroTo.ActionCmdId.UseableObj);
        }
    }    
}
