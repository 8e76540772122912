/*
 * For the local player only, signals a ban on MP skills while the buff is active and lifts it on
 * end; other owners are left alone.
 */
using Network.Messages;


namespace PelnoTra
{
	public class BuffSilence : Buff
	{
		public	BuffSilence(BuffInfo aBuff) :
			base(aBuff)
		{
		}

		public override void OnBegin()
		{
			base.OnBegin();
			
			if (LPersistentData.playerCode == this.Owner.code)
			{
				Game.Sig.skill.emit_BanSkillMp(true);
			}
		}
		
		public override void OnEnd(bool isNormalOver)
		{
			base.OnEnd(isNormalOver);

			if (LPersistentData.playerCode == this.Owner.code)
			{
				Game.Sig.skill.emit_BanSkillMp(false);
			}
		}
	}
}
