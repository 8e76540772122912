/*
 * Keeps six item and bag signals, each built the same way: a private delegate seeded with its
 * SigDef dummy handler, a slot_ event whose accessors add and remove subscribers, and an emit_
 * getter that hands out the current delegate to be invoked. The field is seeded at construction,
 * reset on removal and reseeded by Clear, so it is never null and raising a signal needs no null
 * check. Clear is the only bulk reset, and it does not notify the handlers it drops.
 */
namespace Game
{
	public class goods_SigGroup{
		
		//r026 用于道具信息刷新
		private SigDef.GoodsUpdateOne _onGoodsUpdateOne = new SigDef.GoodsUpdateOne(SigDef.dummy_handle_GoodsUpdateOne);
		public event SigDef.GoodsUpdateOne slot_GoodsUpdateOne { 
			add { 
				// Adding the same handler twice puts it in the invocation list twice, so it runs
				// twice per emit until it is removed twice.
				if(_onGoodsUpdateOne != null)
				_onGoodsUpdateOne += value; 
			} 
			remove { 
				// Removing a handler that was never added leaves the list unchanged; with
				// duplicates, only the last added occurrence is taken off.
				_onGoodsUpdateOne -= value;
				if( _onGoodsUpdateOne == null )
				_onGoodsUpdateOne = new SigDef.GoodsUpdateOne( SigDef.dummy_handle_GoodsUpdateOne );
			} 
		}
		/// <summary>
		/// Delegates are immutable, so a caller that stores this value keeps the subscriber list as
		/// it was at the read; handlers added later are reached only by reading emit_ again.
		/// </summary>
		public SigDef.GoodsUpdateOne emit_GoodsUpdateOne{ get { return _onGoodsUpdateOne; } }
				
		//r027 更新全部道具
		private SigDef.GoodsUpdateAll _onGoodsUpdateAll = new SigDef.GoodsUpdateAll(SigDef.dummy_handle_GoodsUpdateAll);
		public event SigDef.GoodsUpdateAll slot_GoodsUpdateAll { 
			add { 
				if(_onGoodsUpdateAll != null)
				_onGoodsUpdateAll += value; 
			} 
			remove { 
				_onGoodsUpdateAll -= value;
				if( _onGoodsUpdateAll == null )
				_onGoodsUpdateAll = new SigDef.GoodsUpdateAll( SigDef.dummy_handle_GoodsUpdateAll );
			} 
		}
		public SigDef.GoodsUpdateAll emit_GoodsUpdateAll{ get { return _onGoodsUpdateAll; } }
				
		//r028 删除道具提示
		private SigDef.GoodsDelete _onGoodsDelete = new SigDef.GoodsDelete(SigDef.dummy_handle_GoodsDelete);
		public event SigDef.GoodsDelete slot_GoodsDelete { 
			add { 
				if(_onGoodsDelete != null)
				_onGoodsDelete += value; 
			} 
			remove { 
				_onGoodsDelete -= value;
				if( _onGoodsDelete == null )
				_onGoodsDelete = new SigDef.GoodsDelete( SigDef.dummy_handle_GoodsDelete );
			} 
		}
		public SigDef.GoodsDelete emit_GoodsDelete{ get { return _onGoodsDelete; } }
				
		//r029 增加道具提示
		private SigDef.AddBagSlot _onAddBagSlot = new SigDef.AddBagSlot(SigDef.dummy_handle_AddBagSlot);
		public event SigDef.AddBagSlot slot_AddBagSlot { 
			add { 
				if(_onAddBagSlot != null)
				_onAddBagSlot += value; 
			} 
			remove { 
				_onAddBagSlot -= value;
				if( _onAddBagSlot == null )
				_onAddBagSlot = new SigDef.AddBagSlot( SigDef.dummy_handle_AddBagSlot );
			} 
		}
		public SigDef.AddBagSlot emit_AddBagSlot{ get { return _onAddBagSlot; } }
		//r031 背包相关提示
		private SigDef.BagPrompt _onBagPrompt = new SigDef.BagPrompt(SigDef.dummy_handle_BagPrompt);
		public event SigDef.BagPrompt slot_BagPrompt { 
			add { 
				if(_onBagPrompt != null)
				_onBagPrompt += value; 
			} 
			remove { 
				_onBagPrompt -= value;
				if( _onBagPrompt == null )
				_onBagPrompt = new SigDef.BagPrompt( SigDef.dummy_handle_BagPrompt );
			} 
		}
		public SigDef.BagPrompt emit_BagPrompt{ get { return _onBagPrompt; } }
		//r160 物品CD通知
		private SigDef.ItemCD _onItemCD = new SigDef.ItemCD(SigDef.dummy_handle_ItemCD);
		public event SigDef.ItemCD slot_ItemCD { 
			add { 
				if(_onItemCD != null)
				_onItemCD += value; 
			} 
			remove { 
				_onItemCD -= value;
				if( _onItemCD == null )
				_onItemCD = new SigDef.ItemCD( SigDef.dummy_handle_ItemCD );
			} 
		}
		/// <summary>
		/// Invoking runs the dummy first, then subscribers in the order they were added; an
		/// exception from one handler stops the rest for that emit.
		/// </summary>
		public SigDef.ItemCD emit_ItemCD{ get { return _onItemCD; } }
		/// <summary>
		/// Replaces each field instead of removing handlers one by one, so owners of dropped
		/// handlers can still call remove later; the removal simply finds nothing.
		/// </summary>
		public void Clear()
		{
			_onGoodsUpdateOne = new SigDef.GoodsUpdateOne( SigDef.dummy_handle_GoodsUpdateOne );
			_onGoodsUpdateAll = new SigDef.GoodsUpdateAll( SigDef.dummy_handle_GoodsUpdateAll );
			_onGoodsDelete = new SigDef.GoodsDelete( SigDef.dummy_handle_GoodsDelete );
			_onAddBagSlot = new SigDef.AddBagSlot( SigDef.dummy_handle_AddBagSlot );
			_onBagPrompt = new SigDef.BagPrompt( SigDef.dummy_handle_BagPrompt );
			_onItemCD = new SigDef.ItemCD( SigDef.dummy_handle_ItemCD );
		}
		
	}

}
