/*
 * Twelve player signals, each kept in a private delegate seeded with its SigDef dummy handler.
 * Handlers join and leave through the slot_ events, the raiser invokes the delegate read from the
 * matching emit_ getter, and Clear reseeds all twelve, so afterwards every signal reaches only its
 * dummy. No signal calls another; the revive and death signals and their _NoEntity variants are
 * separate channels, and each needs its own subscription.
 */
namespace Game
{
	public class player_SigGroup{
		
		//r090 角色实体初始化
		private SigDef.PlayerEntityInited _onPlayerEntityInited = new SigDef.PlayerEntityInited(SigDef.dummy_handle_PlayerEntityInited);
		public event SigDef.PlayerEntityInited slot_PlayerEntityInited { 
			add { 
				// Seeding, the reset in remove and Clear keep the field non-null, so the handler
				// is appended after those already present.
				if(_onPlayerEntityInited != null)
				_onPlayerEntityInited += value; 
			} 
			remove { 
				// Delegate removal matches by target and method: a lambda written again at removal
				// time is a new instance and is not found, so keep the instance used for
				// subscribing.
				_onPlayerEntityInited -= value;
				if( _onPlayerEntityInited == null )
				_onPlayerEntityInited = new SigDef.PlayerEntityInited( SigDef.dummy_handle_PlayerEntityInited );
			} 
		}
		/// <summary>
		/// Callers invoke the returned delegate directly; because the field is never null, a signal
		/// with no subscribers still makes one call and never throws NullReferenceException.
		/// </summary>
		public SigDef.PlayerEntityInited emit_PlayerEntityInited{ get { return _onPlayerEntityInited; } }
		//r091 角色目标切换
		private SigDef.PlayerTargetChanged _onPlayerTargetChanged = new SigDef.PlayerTargetChanged(SigDef.dummy_handle_PlayerTargetChanged);
		public event SigDef.PlayerTargetChanged slot_PlayerTargetChanged { 
			add { 
				if(_onPlayerTargetChanged != null)
				_onPlayerTargetChanged += value; 
			} 
			remove { 
				_onPlayerTargetChanged -= value;
				if( _onPlayerTargetChanged == null )
				_onPlayerTargetChanged = new SigDef.PlayerTargetChanged( SigDef.dummy_handle_PlayerTargetChanged );
			} 
		}
		/// <summary>
		/// Handlers run synchronously on the raiser's thread in subscription order; a handler that
		/// throws keeps the later ones from running for that emit.
		/// </summary>
		public SigDef.PlayerTargetChanged emit_PlayerTargetChanged{ get { return _onPlayerTargetChanged; } }
		//r092r2 角色复活
		private SigDef.PlayerRevived _onPlayerRevived = new SigDef.PlayerRevived(SigDef.dummy_handle_PlayerRevived);
		public event SigDef.PlayerRevived slot_PlayerRevived { 
			add { 
				if(_onPlayerRevived != null)
				_onPlayerRevived += value; 
			} 
			remove { 
				_onPlayerRevived -= value;
				if( _onPlayerRevived == null )
				_onPlayerRevived = new SigDef.PlayerRevived( SigDef.dummy_handle_PlayerRevived );
			} 
		}
		public SigDef.PlayerRevived emit_PlayerRevived{ get { return _onPlayerRevived; } }
		//r092r1 角色死亡
		private SigDef.PlayerDead _onPlayerDead = new SigDef.PlayerDead(SigDef.dummy_handle_PlayerDead);
		public event SigDef.PlayerDead slot_PlayerDead { 
			add { 
				if(_onPlayerDead != null)
				_onPlayerDead += value; 
			} 
			remove { 
				_onPlayerDead -= value;
				if( _onPlayerDead == null )
				_onPlayerDead = new SigDef.PlayerDead( SigDef.dummy_handle_PlayerDead );
			} 
		}
		/// <summary>
		/// A handler that unsubscribes itself during an emit does not stop that round; the handlers
		/// after it still run, because the list being invoked is the old immutable one.
		/// </summary>
		public SigDef.PlayerDead emit_PlayerDead{ get { return _onPlayerDead; } }
		//i092r2 其他玩家视野中复活，仅暗色岛使用
		private SigDef.PlayerRevived_NoEntity _onPlayerRevived_NoEntity = new SigDef.PlayerRevived_NoEntity(SigDef.dummy_handle_PlayerRevived_NoEntity);
		public event SigDef.PlayerRevived_NoEntity slot_PlayerRevived_NoEntity { 
			add { 
				if(_onPlayerRevived_NoEntity != null)
				_onPlayerRevived_NoEntity += value; 
			} 
			remove { 
				_onPlayerRevived_NoEntity -= value;
				if( _onPlayerRevived_NoEntity == null )
				_onPlayerRevived_NoEntity = new SigDef.PlayerRevived_NoEntity( SigDef.dummy_handle_PlayerRevived_NoEntity );
			} 
		}
		public SigDef.PlayerRevived_NoEntity emit_PlayerRevived_NoEntity{ get { return _onPlayerRevived_NoEntity; } }
		//i092r1 其他玩家视野中死亡，仅暗色岛使用
		private SigDef.PlayerDead_NoEntity _onPlayerDead_NoEntity = new SigDef.PlayerDead_NoEntity(SigDef.dummy_handle_PlayerDead_NoEntity);
		/// <summary>
		/// A handler subscribed to both slot_PlayerDead and slot_PlayerDead_NoEntity sits in two
		/// independent lists and has to be removed from each.
		/// </summary>
		public event SigDef.PlayerDead_NoEntity slot_PlayerDead_NoEntity { 
			add { 
				if(_onPlayerDead_NoEntity != null)
				_onPlayerDead_NoEntity += value; 
			} 
			remove { 
				_onPlayerDead_NoEntity -= value;
				if( _onPlayerDead_NoEntity == null )
				_onPlayerDead_NoEntity = new SigDef.PlayerDead_NoEntity( SigDef.dummy_handle_PlayerDead_NoEntity );
			} 
		}
		public SigDef.PlayerDead_NoEntity emit_PlayerDead_NoEntity{ get { return _onPlayerDead_NoEntity; } }
		//r042 人物属性变化提示
		private SigDef.PlayerPrompt _onPlayerPrompt = new SigDef.PlayerPrompt(SigDef.dummy_handle_PlayerPrompt);
		public event SigDef.PlayerPrompt slot_PlayerPrompt { 
			add { 
				if(_onPlayerPrompt != null)
				_onPlayerPrompt += value; 
			} 
			remove { 
				_onPlayerPrompt -= value;
				if( _onPlayerPrompt == null )
				_onPlayerPrompt = new SigDef.PlayerPrompt( SigDef.dummy_handle_PlayerPrompt );
			} 
		}
		/// <summary>
		/// Subscribing the same handler twice makes it run twice per emit; each removal takes off
		/// one occurrence, the last added.
		/// </summary>
		public SigDef.PlayerPrompt emit_PlayerPrompt{ get { return _onPlayerPrompt; } }
		//r046 变身信息发生变化
		private SigDef.TransformInfoChanged _onTransformInfoChanged = new SigDef.TransformInfoChanged(SigDef.dummy_handle_TransformInfoChanged);
		public event SigDef.TransformInfoChanged slot_TransformInfoChanged { 
			add { 
				if(_onTransformInfoChanged != null)
				_onTransformInfoChanged += value; 
			} 
			remove { 
				_onTransformInfoChanged -= value;
				if( _onTransformInfoChanged == null )
				_onTransformInfoChanged = new SigDef.TransformInfoChanged( SigDef.dummy_handle_TransformInfoChanged );
			} 
		}
		/// <summary>
		/// Removing a handler not in the list, or removing null, leaves the field unchanged, so the
		/// reset branch is not reached.
		/// </summary>
		public SigDef.TransformInfoChanged emit_TransformInfoChanged{ get { return _onTransformInfoChanged; } }
		//r047 主角变身升级
		private SigDef.TransformLevelChanged _onTransformLevelChanged = new SigDef.TransformLevelChanged(SigDef.dummy_handle_TransformLevelChanged);
		public event SigDef.TransformLevelChanged slot_TransformLevelChanged { 
			add { 
				if(_onTransformLevelChanged != null)
				_onTransformLevelChanged += value; 
			} 
			remove { 
				_onTransformLevelChanged -= value;
				if( _onTransformLevelChanged == null )
				_onTransformLevelChanged = new SigDef.TransformLevelChanged( SigDef.dummy_handle_TransformLevelChanged );
			} 
		}
		public SigDef.TransformLevelChanged emit_TransformLevelChanged{ get { return _onTransformLevelChanged; } }
		//r055a 升级奖励通知
		private SigDef.LevelReward _onLevelReward = new SigDef.LevelReward(SigDef.dummy_handle_LevelReward);
		public event SigDef.LevelReward slot_LevelReward { 
			add { 
				if(_onLevelReward != null)
				_onLevelReward += value; 
			} 
			remove { 
				_onLevelReward -= value;
				if( _onLevelReward == null )
				_onLevelReward = new SigDef.LevelReward( SigDef.dummy_handle_LevelReward );
			} 
		}
		/// <summary>
		/// A raiser that caches emit_LevelReward misses handlers added later, since += builds a new
		/// delegate and stores it in the field.
		/// </summary>
		public SigDef.LevelReward emit_LevelReward{ get { return _onLevelReward; } }
		//r137 在线奖励
		private SigDef.OnlineReward _onOnlineReward = new SigDef.OnlineReward(SigDef.dummy_handle_OnlineReward);
		public event SigDef.OnlineReward slot_OnlineReward { 
			add { 
				if(_onOnlineReward != null)
				_onOnlineReward += value; 
			} 
			remove { 
				_onOnlineReward -= value;
				if( _onOnlineReward == null )
				_onOnlineReward = new SigDef.OnlineReward( SigDef.dummy_handle_OnlineReward );
			} 
		}
		public SigDef.OnlineReward emit_OnlineReward{ get { return _onOnlineReward; } }
		//r056i0 刷新返回值
		private SigDef.RefindRes _onRefindRes = new SigDef.RefindRes(SigDef.dummy_handle_RefindRes);
		public event SigDef.RefindRes slot_RefindRes { 
			add { 
				if(_onRefindRes != null)
				_onRefindRes += value; 
			} 
			remove { 
				_onRefindRes -= value;
				if( _onRefindRes == null )
				_onRefindRes = new SigDef.RefindRes( SigDef.dummy_handle_RefindRes );
			} 
		}
		public SigDef.RefindRes emit_RefindRes{ get { return _onRefindRes; } }
		/// <summary>
		/// Reassigns each field instead of unsubscribing, so no handler is told it was removed; a
		/// handler its owner removes later is simply not found.
		/// </summary>
		public void Clear()
		{
			_onPlayerEntityInited = new SigDef.PlayerEntityInited( SigDef.dummy_handle_PlayerEntityInited );
			_onPlayerTargetChanged = new SigDef.PlayerTargetChanged( SigDef.dummy_handle_PlayerTargetChanged );
			_onPlayerRevived = new SigDef.PlayerRevived( SigDef.dummy_handle_PlayerRevived );
			_onPlayerDead = new SigDef.PlayerDead( SigDef.dummy_handle_PlayerDead );
			_onPlayerRevived_NoEntity = new SigDef.PlayerRevived_NoEntity( SigDef.dummy_handle_PlayerRevived_NoEntity );
			_onPlayerDead_NoEntity = new SigDef.PlayerDead_NoEntity( SigDef.dummy_handle_PlayerDead_NoEntity );
			_onPlayerPrompt = new SigDef.PlayerPrompt( SigDef.dummy_handle_PlayerPrompt );
			_onTransformInfoChanged = new SigDef.TransformInfoChanged( SigDef.dummy_handle_TransformInfoChanged );
			_onTransformLevelChanged = new SigDef.TransformLevelChanged( SigDef.dummy_handle_TransformLevelChanged );
			_onLevelReward = new SigDef.LevelReward( SigDef.dummy_handle_LevelReward );
			_onOnlineReward = new SigDef.OnlineReward( SigDef.dummy_handle_OnlineReward );
			// These twelve assignments mirror the field initialisers; a new signal needs a line
			// here too, or its handlers survive Clear.
			_onRefindRes = new SigDef.RefindRes( SigDef.dummy_handle_RefindRes );
		}
		
	}

}
