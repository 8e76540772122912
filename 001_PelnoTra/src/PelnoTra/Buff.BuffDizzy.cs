/*
 * Stuns the owner. OnBegin fetches the buff's VFX by m_vfxId and enters pfsm state 3. For the
 * local player it also forces the fsm OutControl and bans all skills and item use. OnEnd deletes
 * the state but lifts control and the bans only when no Freeze state remains, mirroring
 * BuffFreeze, so whichever of the two effects ends last frees the player.
 */
using Network.Messages;
using UnityEngine;
using PelroTo;


namespace PelnoTra
{
	public class BuffDizzy : Buff
	{
		/// <summary>
		/// Cached in OnBegin so OnTick can reset its world rotation to identity every tick.
		/// </summary>
		VFXBase m_vfx;
		
		public	BuffDizzy(BuffInfo aBuff) :
			base(aBuff)
		{
		}

		public override void OnBegin()
		{
			base.OnBegin();
			
			m_vfx = Singleton<VFXManager>.Instance.Get(m_vfxId);
			if (null != m_vfx)
			{
				m_vfx.transform.rotation = Quaternion.identity;
			}

			if (null != this.Owner && null != this.Owner.pfsm)
			{
				this.Owner.pfsm.TryTransTo(3);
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
				this.Owner.pfsm.DeleteState(3);
			}
			
			// Example: Dizzy and Freeze are both active and Dizzy ends first. Freeze still exists,
			// so the player stays OutControl with the bans on until BuffFreeze.OnEnd finds no
			// Dizzy state and restores Idle.
			if (LPersistentData.playerCode == this.Owner.code && null != this.Owner.pfsm)
			{
				//	check是否有冰冻状态
				if (false == this.Owner.pfsm.IsExistState((uint)RoleState.Freeze))
				{
					//	清，没有冰冻
					if (null != this.Owner.fsm)
					{
						this.Owner.fsm.TransTo(EntityState.Idle, null);
					}
					Game.Sig.skill.emit_BanSkillAll(false);
					Game.Sig.skill.emit_BanUseGoods(false);
				}				
			}
		}
		
		public override void OnTick(float dt)
		{
			if (null != m_vfx)
			{
				m_vfx.transform.rotation = Quaternion.identity;
			}
		}
	}
}
