/*
 * Keeps the owner's pfsm in state 16 while active. After both adding and deleting that state it
 * asks the HUD singleton to refresh the head text colour for the owner's code.
 */
using Network.Messages;
using HUD;

namespace PelnoTra
{
	public class BuffRedName : Buff
	{
		public BuffRedName(BuffInfo aBuff) :
			base(aBuff)
		{
		}
		
		public override void OnBegin()
		{
			base.OnBegin();
			
			if(null != this.Owner && null != this.Owner.pfsm)
			{
				this.Owner.pfsm.TryTransTo(16);
				
				//	头顶字颜色
				Singleton<HUDTextMonoBehaviour>.Instance.SetHeadTextColor(this.Owner.code);
			}
		}
		
		/// <summary>
		/// The state removal and the colour refresh both run before base.OnEnd.
		/// </summary>
		public override void OnEnd(bool isNormalOver)
		{
			if(null != this.Owner && null != this.Owner.pfsm)
			{
				this.Owner.pfsm.DeleteState(16);
				
				//	头顶字颜色
				Singleton<HUDTextMonoBehaviour>.Instance.SetHeadTextColor(this.Owner.code);
			}
			base.OnEnd(isNormalOver);
		}
	}
}
