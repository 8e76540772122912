/*
 * A state with no behavior of its own: it does no work on entry or exit and never leaves by
 * itself. Its only rule is IsTransAble, which refuses every transition while the FSM has a
 * UseSkill, Prepare, Action or Jump state, whatever the destination.
 */
using UnityEngine;

using Common;
using Network;

using Network.Messages;

namespace PelnoTra
{
    public class OutControl : PelroTo.EntityFState
    {
        public OutControl()
            :base (PelroTo.EntityState.OutControl)
        {             
        }

        protected override bool OnEnable()
        {
            return true;
        }

        protected override void OnDisable()
        {
        }

        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }

        protected override void OnDestroy()
        {
        }

        protected override uint CheckTransImp(float _dt)
        {

            // Returning its own id keeps the entity here until another call changes state.
            return m_id;
        }

        public override bool IsTransAble(uint dest)
        {
            if (bww.pfsm.IsExistState((uint)PelroTo.EntityState.UseSkill, (uint)PelroTo.EntityState.Prepare,
                (uint)PelroTo.EntityState.Action, (uint)PelroTo.EntityState.Jump))
                return false;

            return true;
        }
    }
}
