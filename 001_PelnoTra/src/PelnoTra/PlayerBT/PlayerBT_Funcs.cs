/*
 * Turns delegates into behavior-tree parts. FAction runs an Action<Blackboard> on entry, and
 * FPrecondition uses a Func<Blackboard, bool> as a precondition, as Action_UseSkill's default
 * does. Both write to BTDebugger.frameRecord only while BTDebugger.enabled is set.
 */
namespace PelnoTra.PlayerBT {
    using BehaviorTree;
    using UnityEngine;
    using System;

    internal class FAction : NodeTerminal {
        private Action<Blackboard> m_action;


        /// <summary>
        /// The node never has children, and a null action leaves it doing nothing but the exit
        /// trace.
        /// </summary>
        public FAction(Precondition pred = null, string name = null, Action<Blackboard> action = null)
            : base(pred, name, new Node[] { })
        {
            m_action = action;
        }

        protected override void DoEnter(object input)
        {
            if (m_action != null) {
                // The input is cast with as, so an input that is not a Blackboard reaches the
                // action as null.
                m_action(input as Blackboard);
                if (BTDebugger.enabled) {
                    BTDebugger.frameRecord.AppendFormat("FAction {0} DoEnter: {1}\n", name, Time.time);
                }
            }
        }

        protected override void DoExit(object input, RunningStatus exitId) {
            if(BTDebugger.enabled) {
                BTDebugger.frameRecord.AppendFormat("FAction {0} DoExit {1}, time : {2}\n", name, exitId, Time.time);
            }
        }
    }

    internal class FPrecondition : Precondition {
        private Func<Blackboard, bool> m_evaluator;
        private string m_name = string.Empty;

        public FPrecondition(Func<Blackboard, bool> func, string name) {
            m_evaluator = func;
            m_name = name ?? string.Empty;
        }

        public override bool Evaluate(object context) {
            if (m_evaluator != null) {
                var ret = m_evaluator(context as Blackboard);
                if(BTDebugger.enabled) {
                    // Only passing evaluations with a non-empty name are traced.
                    if(ret && !string.IsNullOrEmpty(m_name)) {
                        BTDebugger.frameRecord.AppendFormat("FPrecondition ok: {0}\n", m_name);
                    }
                }
                return ret;
            }
            // With no evaluator the precondition always passes.
            return true;
        }
    }
}
