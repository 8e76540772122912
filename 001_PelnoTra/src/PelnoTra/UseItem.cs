/*
 * Placeholder use-item state: enabling always succeeds, nothing runs per frame, and CheckTransImp
 * returns its own id, so it picks no transition itself.
 */
using PelroTo;
using Common;
using NewMission;

namespace PelnoTra
{
	public class UseItem : EntityFState
	{
	  public	UseItem() : base(EntityState.UseItem)
		  {
		  }
	protected override bool OnEnable()
	{
	    return true;
	}
	
		protected override void OnDisable()
		{
		}
		protected override bool OnInit( object param )
		{
			return base.OnInit( param );
		}
		protected override void OnDestroy()
		{
		}
		
		protected override uint CheckTransImp( float _dt )
		{
			return this.m_id;
		}
	}
}
