/*
 * On begin, for the local player only, emits signals that lift the all-skill and item-use bans;
 * nothing is undone on end.
 */
using UnityEngine;
using Network.Messages;

namespace PelnoTra
{
	public class BuffInvincible : Buff
	{
		public BuffInvincible(BuffInfo aBuff) :
			base(aBuff)
		{
		}
		
		public override void OnBegin()
		{
			base.OnBegin();
			
			if (LPersistentData.playerCode == this.Owner.code)
			{
				Game.Sig.skill.emit_BanSkillAll(false);
				Game.Sig.skill.emit_BanUseGoods(false);
			}
		}
	}
}
