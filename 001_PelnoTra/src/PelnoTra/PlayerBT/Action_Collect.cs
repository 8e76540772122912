/*
 * A behavior-tree action node, derived from Action_MissObject, for collecting: the constructor
 * sets the given precondition through SetPrecondition<Collection>, entering calls
 * DoWhenEnter<Collection> with ActionCmdId.Collect, and exiting passes the input to
 * DoWhenExit<Collect>.
 */
using BehaviorTree;
using UnityEngine;
using PelnoTra.PlayerBT;
using PelroTo;

namespace PelnoTra.PlayerBT
{
    public class Action_Collect : Action_MissObject
    {
        private const float Distance_Epsilon = 0.01f;

        public Action_Collect(Precondition pred = null, string name = "Action_Collect", params Node[] children)
            : base(pred, name, children)
        {
            this.SetPrecondition<Collection>(pred);    
        }

        protected override void DoExit(object input, RunningStatus exitId)
        {
            this.DoWhenExit<Collect>(input);
        }

        protected override void DoEnter(object input)
        {
            this.DoWhenEnter<Collection>(input, ActionCmdId.Collect);  
        }
    }
}
