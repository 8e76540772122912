/*
 * Holds the owner's pfsm in RoleState.PKProtect while the buff lasts.
 */
using Network.Messages;


namespace PelnoTra
{
	public class BuffPKProtect : Buff
	{
		public	BuffPKProtect(BuffInfo aBuff) :
			base(aBuff)
		{
		}

		public override void OnBegin()
		{
			base.OnBegin();
			
			if (null != this.Owner && null != this.Owner.pfsm)
			{
				this.Owner.pfsm.TryTransTo((uint)RoleState.PKProtect);
			}
		}
		/// <summary>
		/// Unlike most buffs here, this deletes the state before base.OnEnd runs instead of after
		/// it.
		/// </summary>
		public override void OnEnd(bool isNormalOver)
		{
			if (null != this.Owner && null != this.Owner.pfsm)
			{
				this.Owner.pfsm.DeleteState((uint)RoleState.PKProtect);
			}
			base.OnEnd(isNormalOver);
		}
	}
}
