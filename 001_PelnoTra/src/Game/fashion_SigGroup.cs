/*
 * Holds the UpdateFashion and ChangeFashion signals. Each is a delegate chain seeded with its
 * SigDef dummy handler, edited through its slot_ event, read through its emit_ property and reset
 * by Clear.
 */
namespace Game
{   
    public class fashion_SigGroup
    {
		private SigDef.UpdateFashion _onUpdateFashion = new SigDef.UpdateFashion(SigDef.dummy_handle_UpdateFashion);
        public event SigDef.UpdateFashion slot_UpdateFashion
        {
            add
            {
                // Handlers run after the dummy, in the order they were added.
                _onUpdateFashion += value;
            }
            remove
            {
                _onUpdateFashion -= value;

                if (_onUpdateFashion == null)
                {
                    _onUpdateFashion = new SigDef.UpdateFashion(SigDef.dummy_handle_UpdateFashion);    
                }
            }
        }

		private SigDef.ChangeFashion _onChangeFashion = new SigDef.ChangeFashion(SigDef.dummy_handle_ChangeFashion);
        public event SigDef.ChangeFashion slot_ChangeFashion
        {
            add
            {
                _onChangeFashion += value;
            }
            remove
            {
                // Creates a new chain instance, so an invoke already under way still calls the
                // removed handler if it has not reached it yet.
                _onChangeFashion -= value;

                if (_onChangeFashion == null)
                {
                    _onChangeFashion = new SigDef.ChangeFashion(SigDef.dummy_handle_ChangeFashion);    
                }
            }
        }


		public SigDef.UpdateFashion emit_UpdateFashion
		{
			get
			{
				return _onUpdateFashion;
			}
		}

		public SigDef.ChangeFashion emit_ChangeFashion
		{
			get
			{
				return _onChangeFashion;
			}
		}


		/// <summary>
		/// Drops the subscribers of both chains at once.
		/// </summary>
		public void Clear()
		{
			_onUpdateFashion = new SigDef.UpdateFashion(SigDef.dummy_handle_UpdateFashion);
			_onChangeFashion = new SigDef.ChangeFashion(SigDef.dummy_handle_ChangeFashion);
		}
	}
}
