/*
 * Holds two broadcast channels, each a private delegate seeded with its SigDef dummy handler so
 * the field is never null. Handlers join and leave through the slot_ events, the raiser invokes
 * the delegate read from the matching emit_ getter, and Clear drops every subscriber at once by
 * reseeding both fields.
 */
namespace Game
{
	public class CustomEvent_SigGroup{
		
		//PlayerDead_TalkingData 死亡数统计
		private SigDef.PlayerDead_TalkingData _onPlayerDead_TalkingData = new SigDef.PlayerDead_TalkingData(SigDef.dummy_handle_PlayerDead_TalkingData);
		public event SigDef.PlayerDead_TalkingData slot_PlayerDead_TalkingData { 
			add { 
				if(_onPlayerDead_TalkingData != null)
				_onPlayerDead_TalkingData += value; 
			} 
			remove { 
				// If the removed value was the dummy and nothing else was left, the result is
				// null; reseeding here lets emit_ callers invoke without a null check.
				_onPlayerDead_TalkingData -= value;
				if( _onPlayerDead_TalkingData == null )
				_onPlayerDead_TalkingData = new SigDef.PlayerDead_TalkingData( SigDef.dummy_handle_PlayerDead_TalkingData );
			} 
		}
		public SigDef.PlayerDead_TalkingData emit_PlayerDead_TalkingData{ get { return _onPlayerDead_TalkingData; } }
				
		//Currency_Statistics 符石消耗
		private SigDef.Currency_Statistics _onCurrency_Statistics = new SigDef.Currency_Statistics(SigDef.dummy_handle_Currency_Statistics);
		public event SigDef.Currency_Statistics slot_Currency_Statistics { 
			add { 
				if(_onCurrency_Statistics != null)
				_onCurrency_Statistics += value; 
			} 
			remove { 
				_onCurrency_Statistics -= value;
				if( _onCurrency_Statistics == null )
				_onCurrency_Statistics = new SigDef.Currency_Statistics( SigDef.dummy_handle_Currency_Statistics );
			} 
		}
		public SigDef.Currency_Statistics emit_Currency_Statistics{ get { return _onCurrency_Statistics; } }
		public void Clear()
		{
			// Reseeding restores the same state the field initialisers create, so both signals
			// reach only their dummy handlers afterwards.
			_onPlayerDead_TalkingData = new SigDef.PlayerDead_TalkingData( SigDef.dummy_handle_PlayerDead_TalkingData );
			_onCurrency_Statistics = new SigDef.Currency_Statistics( SigDef.dummy_handle_Currency_Statistics );
		}
		
	}

}
