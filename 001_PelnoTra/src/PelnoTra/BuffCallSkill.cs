/*
 * Buff that, on begin, makes the local player use the skill whose id is stored in the first config
 * parameter; other characters only get the base behaviour.
 */
using UnityEngine;
using Database;

namespace PelnoTra
{
    public class BuffCallSkill : Buff {

        public BuffCallSkill(BuffInfo aBuff)
            : base(aBuff)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();

            if(Owner.IsLocalPlayer())
            {
                LocalPlayer player = Owner as LocalPlayer;
                if(player != null)
                {
                    player.skills.UseSkill((uint)m_param[0], false);
                }
            }
        }
    }
}
