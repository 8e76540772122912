/*
 * Buff that polymorphs the owner and puts its state machine into Deform. For the local player's
 * own character it also bans all skills and goods use until the buff ends.
 */
using UnityEngine;

namespace PelnoTra
{
    public class BuffDeform : Buff
    {
        public static string deformPath = "Prefab/role/monster/m_229";
        public BuffDeform(BuffInfo aBuff)
            :base(aBuff)
        {
        }

        public void ChangeModel()
        {
            Owner.Polymorph(1);
        }

        void RevertModel()
        {
            Owner.DisPolymorph();
        }

        public override void OnBegin()
        {
            base.OnBegin();

            ChangeModel();

            if (Owner != null && Owner.pfsm != null)
            {
                Owner.pfsm.TryTransTo((uint)RoleState.Deform, null);
            }

            // The bans are raised and lifted only when the owner's code equals the stored player
            // code.
            if (LPersistentData.playerCode == Owner.code) 
            {
                Game.Sig.skill.emit_BanSkillAll(true);
                Game.Sig.skill.emit_BanUseGoods(true);
            }
        }

        public override void OnEnd(bool isNormalOver)
        {
            // Here the base cleanup runs first, and then the model is reverted and the Deform
            // state removed.
            base.OnEnd(isNormalOver);

            RevertModel();

            if (Owner != null && Owner.pfsm != null)
            {
                Owner.pfsm.DeleteState((uint)RoleState.Deform);
            }
            
            if (LPersistentData.playerCode == Owner.code) 
            {
                Game.Sig.skill.emit_BanSkillAll(false);
                Game.Sig.skill.emit_BanUseGoods(false);
            }
        }
    }
}
