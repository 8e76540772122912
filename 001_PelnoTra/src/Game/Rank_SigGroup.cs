/*
 * Holds two signals, OnRecvRankInfo and OnRecvRankProp, with the same field, event and emit_
 * arrangement as the other signal groups; each field begins as a dummy-only SigDef delegate and is
 * never null.
 */
namespace Game
{   
    public class Rank_SigGroup
    {
		private SigDef.OnRecvRankInfo _onOnRecvRankInfo = new SigDef.OnRecvRankInfo(SigDef.dummy_handle_OnRecvRankInfo);
        public event SigDef.OnRecvRankInfo slot_OnRecvRankInfo
        {
            add
            {
                // Example: after subscribing handler h, invoking the chain calls the dummy first,
                // then h.
                _onOnRecvRankInfo += value;
            }
            remove
            {
                _onOnRecvRankInfo -= value;

                if (_onOnRecvRankInfo == null)
                {
                    _onOnRecvRankInfo = new SigDef.OnRecvRankInfo(SigDef.dummy_handle_OnRecvRankInfo);    
                }
            }
        }

		private SigDef.OnRecvRankProp _onOnRecvRankProp = new SigDef.OnRecvRankProp(SigDef.dummy_handle_OnRecvRankProp);
        public event SigDef.OnRecvRankProp slot_OnRecvRankProp
        {
            add
            {
                _onOnRecvRankProp += value;
            }
            remove
            {
                _onOnRecvRankProp -= value;

                // Keeps emit_OnRecvRankProp non-null once the last entry is gone.
                if (_onOnRecvRankProp == null)
                {
                    _onOnRecvRankProp = new SigDef.OnRecvRankProp(SigDef.dummy_handle_OnRecvRankProp);    
                }
            }
        }


		public SigDef.OnRecvRankInfo emit_OnRecvRankInfo
		{
			get
			{
				return _onOnRecvRankInfo;
			}
		}

		public SigDef.OnRecvRankProp emit_OnRecvRankProp
		{
			get
			{
				return _onOnRecvRankProp;
			}
		}


		/// <summary>
		/// Replaces both chains instead of removing handlers one by one, so every subscriber is
		/// dropped in one step.
		/// </summary>
		public void Clear()
		{
			_onOnRecvRankInfo = new SigDef.OnRecvRankInfo(SigDef.dummy_handle_OnRecvRankInfo);
			_onOnRecvRankProp = new SigDef.OnRecvRankProp(SigDef.dummy_handle_OnRecvRankProp);
		}
	}
}
