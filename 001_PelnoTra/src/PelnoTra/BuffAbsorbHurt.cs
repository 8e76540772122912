/*
 * Buff for absorb-hurt effects; it adds nothing beyond the base begin and end behaviour.
 */
using UnityEngine;

namespace PelnoTra
{
    public class BuffAbsorbHurt : Buff {

        public BuffAbsorbHurt(BuffInfo aBuff)
            :base(aBuff)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();
        }
    }
}
