/*
 * Three trade signals in the same shape as the other groups: dummy-seeded delegates, slot_ events
 * to subscribe, emit_ getters to raise, and Clear to reset all three to their dummy handlers.
 */
namespace Game
{
	public class trade_SigGroup{
		
		//请求金市列表数据返回
		private SigDef.QueryTradeList _onQueryTradeList = new SigDef.QueryTradeList(SigDef.dummy_handle_QueryTradeList);
		public event SigDef.QueryTradeList slot_QueryTradeList { 
			add { 
				if(_onQueryTradeList != null)
				_onQueryTradeList += value; 
			} 
			remove { 
				// Taking off the last handler other than the dummy still leaves the dummy, so the
				// field is reseeded only when the dummy is gone too.
				_onQueryTradeList -= value;
				if( _onQueryTradeList == null )
				_onQueryTradeList = new SigDef.QueryTradeList( SigDef.dummy_handle_QueryTradeList );
			} 
		}
		public SigDef.QueryTradeList emit_QueryTradeList{ get { return _onQueryTradeList; } }
		//请求单个道具的金市详情
		private SigDef.QueryTradeInfo _onQueryTradeInfo = new SigDef.QueryTradeInfo(SigDef.dummy_handle_QueryTradeInfo);
		public event SigDef.QueryTradeInfo slot_QueryTradeInfo { 
			add { 
				if(_onQueryTradeInfo != null)
				_onQueryTradeInfo += value; 
			} 
			remove { 
				_onQueryTradeInfo -= value;
				if( _onQueryTradeInfo == null )
				_onQueryTradeInfo = new SigDef.QueryTradeInfo( SigDef.dummy_handle_QueryTradeInfo );
			} 
		}
		/// <summary>
		/// Each read can return a different delegate object after a subscribe or remove, because
		/// both accessors build a new one.
		/// </summary>
		public SigDef.QueryTradeInfo emit_QueryTradeInfo{ get { return _onQueryTradeInfo; } }
		//金市购买返回
		private SigDef.OpTradeResult _onOpTradeResult = new SigDef.OpTradeResult(SigDef.dummy_handle_OpTradeResult);
		public event SigDef.OpTradeResult slot_OpTradeResult { 
			add { 
				if(_onOpTradeResult != null)
				_onOpTradeResult += value; 
			} 
			remove { 
				_onOpTradeResult -= value;
				if( _onOpTradeResult == null )
				_onOpTradeResult = new SigDef.OpTradeResult( SigDef.dummy_handle_OpTradeResult );
			} 
		}
		public SigDef.OpTradeResult emit_OpTradeResult{ get { return _onOpTradeResult; } }
		/// <summary>
		/// After this, handlers their owners try to remove are not found, and the removal leaves
		/// the field as it is.
		/// </summary>
		public void Clear()
		{
			_onQueryTradeList = new SigDef.QueryTradeList( SigDef.dummy_handle_QueryTradeList );
			_onQueryTradeInfo = new SigDef.QueryTradeInfo( SigDef.dummy_handle_QueryTradeInfo );
			_onOpTradeResult = new SigDef.OpTradeResult( SigDef.dummy_handle_OpTradeResult );
		}
		
	}

}
