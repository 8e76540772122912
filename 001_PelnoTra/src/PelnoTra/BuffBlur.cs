/*
 * Buff that moves the owner's state machine into the Blur state on begin and deletes that state on
 * end.
 */
using UnityEngine;

namespace PelnoTra
{
    public class BuffBlur : Buff 
    {
        public BuffBlur(BuffInfo aBuff)
            : base(aBuff)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();

            if (Owner != null && Owner.pfsm != null)
            {
                Owner.pfsm.TryTransTo((uint)RoleState.Blur, null);
            }
        }

        public override void OnEnd(bool isNormalOver)
        {
            // The state is deleted before the base cleanup stops the effect and sends the delete
            // signal.
            if (Owner != null && Owner.pfsm != null)
            {
                Owner.pfsm.DeleteState((uint)RoleState.Blur);
            }

            base.OnEnd(isNormalOver);
        }
    }
}
