/*
 * Disarms the owner while the buff lasts. OnBegin puts the owner's pfsm in state 7, hides a
 * Player's weapon and offhand, and, for the local player, signals a weapon-skill ban. OnEnd undoes
 * each of these steps in the same order.
 */
using UnityEngine;
using Common;
using PelroTo;

namespace PelnoTra
{
	public class BuffDisarm : Buff
	{
		public BuffDisarm(BuffInfo aBuff) : base(aBuff)
		{
		}
		
		public override void OnBegin()
		{
			base.OnBegin();
			
			if (null != this.Owner && null != this.Owner.pfsm)
			{
				this.Owner.pfsm.TryTransTo(7);
			}
			
			this.UnLoadEquip();
			// The ban signal goes out only when the owner's code matches the local player's code,
			// so disarming other characters changes no local skill UI.
			if (LPersistentData.playerCode == this.Owner.code)
			{
				Game.Sig.skill.emit_BanSkillWeapon(true);
			}
		}
		public override void OnEnd(bool isNormalOver)
		{
			base.OnEnd(isNormalOver);

			if (null != this.Owner && null != this.Owner.pfsm)
			{
				this.Owner.pfsm.DeleteState(7);
			}
			
			this.LoadEquip();
			if (LPersistentData.playerCode == this.Owner.code)
			{
				Game.Sig.skill.emit_BanSkillWeapon(false);
			}
		}
		
		/// <summary>
		/// Only Player owners have equipment hidden; other owners keep their skin as is. LoadEquip
		/// passes false for the same two slots to show them again.
		/// </summary>
		protected void UnLoadEquip()
		{
			if (this.Owner is Player)
			{
				this.Owner.roleSkin.HideEquip(RoleSkin.EquipType.Weapon);
				this.Owner.roleSkin.HideEquip(RoleSkin.EquipType.Offhand);
			}
		}
		
		protected void LoadEquip()
		{
			if (this.Owner is Player)
			{
				this.Owner.roleSkin.HideEquip(RoleSkin.EquipType.Weapon, false);
				this.Owner.roleSkin.HideEquip(RoleSkin.EquipType.Offhand, false);
			}
		}
	}
}
