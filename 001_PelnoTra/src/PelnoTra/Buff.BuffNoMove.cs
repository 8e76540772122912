/*
 * Keeps the owner's pfsm in state 17 while the buff lasts and deletes it on end; both steps are
 * skipped when the owner or its pfsm is null.
 */
using Network.Messages;
using UnityEngine;

namespace PelnoTra
{
	public class BuffNoMove : Buff
	{
		public BuffNoMove(BuffInfo aBuff) :
			base(aBuff)
		{
		}
		
		public override void OnBegin()
		{
			base.OnBegin();

			if (null != this.Owner && null != this.Owner.pfsm)
			{
				this.Owner.pfsm.TryTransTo(17);
			}
		}
		public override void OnEnd(bool isNormalOver)
		{
			base.OnEnd(isNormalOver);

			if (null != this.Owner && null != this.Owner.pfsm)
			{
				this.Owner.pfsm.DeleteState(17);
			}
		}	
	}
}
