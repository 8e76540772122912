/*
 * Keeps one multicast delegate for the DiamondChanged signal: listeners subscribe through
 * slot_DiamondChanged, the sender invokes whatever emit_DiamondChanged returns, and Clear drops
 * every listener.
 */
namespace Game
{   
    public class GameAnalysis_SigGroup
    {
		private SigDef.DiamondChanged _onDiamondChanged = new SigDef.DiamondChanged(SigDef.dummy_handle_DiamondChanged);
        public event SigDef.DiamondChanged slot_DiamondChanged
        {
            add
            {
                _onDiamondChanged += value;
            }
            remove
            {
                _onDiamondChanged -= value;

                // Reached only when the dummy handler was removed too; restoring it keeps
                // emit_DiamondChanged from ever returning null.
                if (_onDiamondChanged == null)
                {
                    _onDiamondChanged = new SigDef.DiamondChanged(SigDef.dummy_handle_DiamondChanged);    
                }
            }
        }


		public SigDef.DiamondChanged emit_DiamondChanged
		{
			get
			{
				return _onDiamondChanged;
			}
		}


		public void Clear()
		{
			_onDiamondChanged = new SigDef.DiamondChanged(SigDef.dummy_handle_DiamondChanged);
		}
	}
}
