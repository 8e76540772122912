/*
 * Adds nothing to the base Buff; OnBegin only calls base.OnBegin.
 */
using Network.Messages;


namespace PelnoTra
{
	public class BuffNoControl : Buff
	{
		public	BuffNoControl(BuffInfo aBuff) :
			base(aBuff)
		{
		}

		public override void OnBegin()
		{
			base.OnBegin();
		}
	}
}
