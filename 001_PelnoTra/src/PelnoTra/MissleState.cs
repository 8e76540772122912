/*
 * Defers a missile skill state's cleanup until its missile has finished and either the action has
 * ended or the owner is dead. Earlier calls only set a mark, and OnEnd or a subclass's landing
 * callback retries the cleanup.
 */
using UnityEngine;

namespace PelnoTra
{
    public class MissleState : SkillState
    {
		private bool m_markUninitialize;
		public bool markUninitialize
		{
			get
			{
				return m_markUninitialize;
			}
		}
    
	    protected MissleState(Skill si) : base (si)
	    {
	    }
    
	    
	    public override void Initialize (Skill si)
	    {
		    // Clears leftover state and any pending mark before the state is set up again.
		    UninitializeReal();
		    base.Initialize (si);
	    }
    
	    public override bool Uninitialize ()
	    {
			bool ret = false;
		    if(missleFinished)
			{
			    if(actionEnd || owner.IsDead())
			    {
					// When the cleanup was deferred, the state is also handed back to SkillFactory
					// and the skill is uninitialized; the skill is captured before
					// UninitializeReal runs so the same one is passed on.
					bool add = m_markUninitialize;
					Skill s = skill;
				    ret = UninitializeReal();
					if(add)
					{
						SkillFactory.AddSkillState(this);
						SkillFactory.UninitializeSkill(s);
					}
					return ret;
			    }
			}
			// In every other case cleanup is deferred and false is returned.
			m_markUninitialize = true;
			return ret;
	    }
        protected virtual bool UninitializeReal()
        {
	    	var ret = base.Uninitialize ();
			m_markUninitialize = false;
			return ret;
        }
		public override void OnEnd()
		{
			base.OnEnd();
			if(m_markUninitialize) { Uninitialize(); }
		}
    }
}
