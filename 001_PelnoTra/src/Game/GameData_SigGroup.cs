/*
 * Holds the LPersistentData_Cleared signal as a private delegate chain. The slot_ event edits the
 * chain, and the emit_ property hands it to the sender. The field starts as, and falls back to, a
 * delegate wrapping SigDef's dummy handler, so the emit property is never null.
 */
namespace Game
{   
    public class GameData_SigGroup
    {
		private SigDef.LPersistentData_Cleared _onLPersistentData_Cleared = new SigDef.LPersistentData_Cleared(SigDef.dummy_handle_LPersistentData_Cleared);
        public event SigDef.LPersistentData_Cleared slot_LPersistentData_Cleared
        {
            add
            {
                _onLPersistentData_Cleared += value;
            }
            remove
            {
                _onLPersistentData_Cleared -= value;

                if (_onLPersistentData_Cleared == null)
                {
                    _onLPersistentData_Cleared = new SigDef.LPersistentData_Cleared(SigDef.dummy_handle_LPersistentData_Cleared);    
                }
            }
        }


		public SigDef.LPersistentData_Cleared emit_LPersistentData_Cleared
		{
			get
			{
				return _onLPersistentData_Cleared;
			}
		}


		/// <summary>
		/// Subscribers of the old chain are dropped, but a delegate already taken from
		/// emit_LPersistentData_Cleared still holds them.
		/// </summary>
		public void Clear()
		{
			_onLPersistentData_Cleared = new SigDef.LPersistentData_Cleared(SigDef.dummy_handle_LPersistentData_Cleared);
		}
	}
}
