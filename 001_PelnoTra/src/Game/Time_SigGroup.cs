/*
 * Holds one signal, TimeInterval: slot_TimeInterval adds or removes handlers, emit_TimeInterval
 * returns the chain for the sender to invoke, and Clear resets it to the dummy handler alone.
 */
namespace Game
{   
    public class Time_SigGroup
    {
		private SigDef.TimeInterval _onTimeInterval = new SigDef.TimeInterval(SigDef.dummy_handle_TimeInterval);
        public event SigDef.TimeInterval slot_TimeInterval
        {
            add
            {
                _onTimeInterval += value;
            }
            remove
            {
                _onTimeInterval -= value;

                // Only true after the dummy itself was removed.
                if (_onTimeInterval == null)
                {
                    _onTimeInterval = new SigDef.TimeInterval(SigDef.dummy_handle_TimeInterval);    
                }
            }
        }


		public SigDef.TimeInterval emit_TimeInterval
		{
			get
			{
				return _onTimeInterval;
			}
		}


		public void Clear()
		{
			_onTimeInterval = new SigDef.TimeInterval(SigDef.dummy_handle_TimeInterval);
		}
	}
}
