/*
 * Transition state that runs a skill. On entry it takes the skill and command from the parent
 * FSM's user data, clearing it so the data is used once, and ends the transition at once if no
 * skill is available. Animation events are forwarded to the skill: ActionBegin and ActionEnd each
 * reach it at most once per entry through m_eventGuard, while Hit and Missile are forwarded every
 * time. GetTransitionTime returns float.MaxValue, leaving the end of the state to
 * FinishTransition.
 */
using PelroTo;
using Common;

namespace PelnoTra
{
    public class UseSkill : TransitionState
    {
        private Skill m_skill = null;
        private Character m_character = null;
        private float m_start;
		private int m_eventGuard = 0;

        public UseSkill():base( EntityState.UseSkill, EntityState._Begin)
        {
        }

        private Character character
        {
            get
            {
                if (m_character == null)
                {
                    m_character = bww as Character;
                }
                return m_character;
            }
        }

        public uint skillInstanceId
        {
            get
            {
                if (m_skill != null)
                {
                    return m_skill.instId;
                }
                return 0;
            }
        }

        public SkillProtoClient skillProto
        {
            get
            {
                if (m_skill != null)
                {
                    return m_skill.skillDef;
                }
                return null;
            }
        }

        protected override bool OnEnable()
        {
			m_eventGuard = 0;

            SKillCmdData dt = GetParent().GetUserData() as SKillCmdData;
            if(dt != null)
            {
                m_skill = dt.m_skill;
				m_cmd = dt.m_cmd;
				// Restarts the skill's own state timer for this run.
				m_skill.ResetCurrFsmTime();
                GetParent().SetUserData(null);
            }
            // OnDisable nulls m_skill, so an entry without user data always takes this path.
            if(m_skill == null)
            {
                FinishTransition();
                return false;
            }
            return true;
        }

        protected override void OnDisable()
        {
			m_eventGuard = 0;
			m_skill = null;
        }

        protected override float GetTransitionTime()
        {
            return float.MaxValue;
        }

        protected override bool OnInit(object param)
        {
            return base.OnInit(param);
        }

        protected override void OnDestroy()
        {
            m_skill = null;      
        }

		public override void OnAnimEvent_ActionBegin()
		{
			// The guard goes 0 to 1 on begin; after an end has set it to 2, a late begin event no
			// longer fires.
			if (m_eventGuard <= 0) {
				m_eventGuard = 1;

				if (m_skill != null) {
					m_skill.OnBegin ();
				}
			}
		}

		public override void OnAnimEvent_ActionEnd()
		{
			// End fires even if no begin event came first, but never twice in one entry.
			if (m_eventGuard != 2) {
				m_eventGuard = 2;

				if (m_skill != null) {
					m_skill.OnEnd ();
				}
			}
		}

		public override void OnAnimEvent_Hit( int index )
		{
			if (m_skill != null) 
			{
				m_skill.OnHit (index);
			}
		}

		public override void OnAnimEvent_Missile( int index )
		{
			if (m_skill != null) 
			{
				m_skill.OnMissile (index);
			}
		}

		public override void FinishTransition()
		{
			m_transTime = 0f;

			var f = GetParent ();
			// The parent is pumped with zero-time updates until no goal state remains, so the
			// transition completes right away; this is skipped when the parent is already
			// mid-update, which avoids a re-entrant update.
			if (!f.IsUpdating ()) {
				do{
					f.Update (0f);
				}while(f.GetGoalState ()!=null);
			}
		}
	}
}
