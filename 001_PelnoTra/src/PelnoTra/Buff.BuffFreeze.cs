/*
 * Freezes the owner with the same flow as BuffDizzy but with pfsm state 4 and no VFX. For the
 * local player it sets the fsm OutControl and bans skills and item use.
 */
using Network.Messages;
using UnityEngine;
using PelroTo;


namespace PelnoTra
{
	public class BuffFreeze : Buff
	{
		public	BuffFreeze(BuffInfo aBuff) :
			base(aBuff)
		{
		}

		public override void OnBegin()
		{
			base.OnBegin();
			
			if (null != this.Owner && null != this.Owner.pfsm)
			{
				this.Owner.pfsm.TryTransTo(4);
			}
			
			if (LPersistentData.playerCode == this.Owner.code)
			{
				if (null != this.Owner.fsm)
				{
					this.Owner.fsm.TryTransTo(EntityState.OutControl, null);
				}
				Game.Sig.skill.emit_BanSkillAll(true);
				Game.Sig.skill.emit_BanUseGoods(true);
			}
		}
		public override void OnEnd(bool isNormalOver)
		{
			base.OnEnd(isNormalOver);

			if (null != this.Owner && null != this.Owner.pfsm)
			{
				this.Owner.pfsm.DeleteState(4);
			}
			
			// State 4 is deleted first. Idle and the lifted bans follow only if no Dizzy state
			// remains; otherwise BuffDizzy's OnEnd restores them later.
			if (LPersistentData.playerCode == this.Owner.code && null != this.Owner.pfsm)
			{
				if (false == this.Owner.pfsm.IsExistState((uint)RoleState.Dizzy))
				{
					//	没有眩晕，清
					if (null != this.Owner.fsm)
					{
						this.Owner.fsm.TransTo(EntityState.Idle, null);
					}
					Game.Sig.skill.emit_BanSkillAll(false);
					Game.Sig.skill.emit_BanUseGoods(false);
				}
			}
		}
	}
}
