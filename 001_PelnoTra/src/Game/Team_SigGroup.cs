/*
 * Provides four signals: TeamMemberChanged, TeamMemberPosChanged, PrepareEnterCopy and
 * SampleTeamApplySuccess. Each is a private delegate field that only its slot_ event accessors
 * edit and its emit_ property reads. Clear resets each one to a chain holding just the matching
 * SigDef dummy handler. The dummy is present from the start and is restored whenever the chain
 * empties, so senders may invoke an emit_ result directly.
 */
namespace Game
{   
    public class Team_SigGroup
    {
		private SigDef.TeamMemberChanged _onTeamMemberChanged = new SigDef.TeamMemberChanged(SigDef.dummy_handle_TeamMemberChanged);
        public event SigDef.TeamMemberChanged slot_TeamMemberChanged
        {
            add
            {
                // Subscribing the same handler twice makes it run twice per invoke, and each copy
                // must be removed separately.
                _onTeamMemberChanged += value;
            }
            remove
            {
                _onTeamMemberChanged -= value;

                if (_onTeamMemberChanged == null)
                {
                    _onTeamMemberChanged = new SigDef.TeamMemberChanged(SigDef.dummy_handle_TeamMemberChanged);    
                }
            }
        }

		private SigDef.TeamMemberPosChanged _onTeamMemberPosChanged = new SigDef.TeamMemberPosChanged(SigDef.dummy_handle_TeamMemberPosChanged);
        public event SigDef.TeamMemberPosChanged slot_TeamMemberPosChanged
        {
            add
            {
                _onTeamMemberPosChanged += value;
            }
            remove
            {
                // Example: with the chain dummy, A, B, removing B gives dummy, A, and the null
                // check below does not fire.
                _onTeamMemberPosChanged -= value;

                if (_onTeamMemberPosChanged == null)
                {
                    _onTeamMemberPosChanged = new SigDef.TeamMemberPosChanged(SigDef.dummy_handle_TeamMemberPosChanged);    
                }
            }
        }

		private SigDef.PrepareEnterCopy _onPrepareEnterCopy = new SigDef.PrepareEnterCopy(SigDef.dummy_handle_PrepareEnterCopy);
        public event SigDef.PrepareEnterCopy slot_PrepareEnterCopy
        {
            add
            {
                // An instance handler keeps its object reachable through this field until it is
                // removed or Clear runs.
                _onPrepareEnterCopy += value;
            }
            remove
            {
                _onPrepareEnterCopy -= value;

                if (_onPrepareEnterCopy == null)
                {
                    _onPrepareEnterCopy = new SigDef.PrepareEnterCopy(SigDef.dummy_handle_PrepareEnterCopy);    
                }
            }
        }

		private SigDef.SampleTeamApplySuccess _onSampleTeamApplySuccess = new SigDef.SampleTeamApplySuccess(SigDef.dummy_handle_SampleTeamApplySuccess);
        public event SigDef.SampleTeamApplySuccess slot_SampleTeamApplySuccess
        {
            add
            {
                _onSampleTeamApplySuccess += value;
            }
            remove
            {
                _onSampleTeamApplySuccess -= value;

                if (_onSampleTeamApplySuccess == null)
                {
                    _onSampleTeamApplySuccess = new SigDef.SampleTeamApplySuccess(SigDef.dummy_handle_SampleTeamApplySuccess);    
                }
            }
        }


		/// <summary>
		/// Returns the live chain; a subscription made after this read is not seen by the returned
		/// instance.
		/// </summary>
		public SigDef.TeamMemberChanged emit_TeamMemberChanged
		{
			get
			{
				return _onTeamMemberChanged;
			}
		}

		public SigDef.TeamMemberPosChanged emit_TeamMemberPosChanged
		{
			get
			{
				return _onTeamMemberPosChanged;
			}
		}

		public SigDef.PrepareEnterCopy emit_PrepareEnterCopy
		{
			get
			{
				return _onPrepareEnterCopy;
			}
		}

		public SigDef.SampleTeamApplySuccess emit_SampleTeamApplySuccess
		{
			get
			{
				return _onSampleTeamApplySuccess;
			}
		}


		/// <summary>
		/// Clearing one group leaves other groups' subscribers untouched, since each group instance
		/// owns its own fields.
		/// </summary>
		public void Clear()
		{
			_onTeamMemberChanged = new SigDef.TeamMemberChanged(SigDef.dummy_handle_TeamMemberChanged);
			_onTeamMemberPosChanged = new SigDef.TeamMemberPosChanged(SigDef.dummy_handle_TeamMemberPosChanged);
			_onPrepareEnterCopy = new SigDef.PrepareEnterCopy(SigDef.dummy_handle_PrepareEnterCopy);
			// Afterwards, removing a handler added before Clear changes nothing, because it is no
			// longer in the chain.
			_onSampleTeamApplySuccess = new SigDef.SampleTeamApplySuccess(SigDef.dummy_handle_SampleTeamApplySuccess);
		}
	}
}
