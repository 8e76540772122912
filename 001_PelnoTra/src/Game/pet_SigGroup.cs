/*
 * Seven pet signals share one pattern: each private delegate starts as its SigDef dummy handler,
 * slot_ events add and remove subscribers, emit_ getters return the live delegate for the raiser
 * to invoke, and Clear reseeds all seven. Because the field is never null, invoking through emit_
 * is valid even with no subscribers. Entering and leaving each state are separate channels, so a
 * subscriber that tracks a state has to listen to both of a pair.
 */
namespace Game
{
	public class pet_SigGroup{
		
		//r056a 宠物进入骑乘状态
		private SigDef.EnterMountState _onEnterMountState = new SigDef.EnterMountState(SigDef.dummy_handle_EnterMountState);
		public event SigDef.EnterMountState slot_EnterMountState { 
			add { 
				// Worked case: subscribe A, then B; invoking emit_EnterMountState then calls the
				// dummy, A and B in that order.
				if(_onEnterMountState != null)
				_onEnterMountState += value; 
			} 
			remove { 
				// Removing A and then B leaves only the dummy, which is not null, so the reseed
				// branch below does not run; it runs only when the dummy itself is removed last.
				_onEnterMountState -= value;
				if( _onEnterMountState == null )
				_onEnterMountState = new SigDef.EnterMountState( SigDef.dummy_handle_EnterMountState );
			} 
		}
		public SigDef.EnterMountState emit_EnterMountState{ get { return _onEnterMountState; } }
				
		//r056a_2 宠物退出骑乘状态
		private SigDef.ExitMountState _onExitMountState = new SigDef.ExitMountState(SigDef.dummy_handle_ExitMountState);
		public event SigDef.ExitMountState slot_ExitMountState { 
			add { 
				if(_onExitMountState != null)
				_onExitMountState += value; 
			} 
			remove { 
				_onExitMountState -= value;
				if( _onExitMountState == null )
				_onExitMountState = new SigDef.ExitMountState( SigDef.dummy_handle_ExitMountState );
			} 
		}
		/// <summary>
		/// The getter returns the field as it is now; invoking it while a handler unsubscribes
		/// still calls the list captured at read time.
		/// </summary>
		public SigDef.ExitMountState emit_ExitMountState{ get { return _onExitMountState; } }
				
		//r056a_3 进入宠物休眠状态
		private SigDef.EnterSleepState _onEnterSleepState = new SigDef.EnterSleepState(SigDef.dummy_handle_EnterSleepState);
		public event SigDef.EnterSleepState slot_EnterSleepState { 
			add { 
				if(_onEnterSleepState != null)
				_onEnterSleepState += value; 
			} 
			remove { 
				_onEnterSleepState -= value;
				if( _onEnterSleepState == null )
				_onEnterSleepState = new SigDef.EnterSleepState( SigDef.dummy_handle_EnterSleepState );
			} 
		}
		public SigDef.EnterSleepState emit_EnterSleepState{ get { return _onEnterSleepState; } }
				
		//r056a_4 宠物退出休眠状态
		private SigDef.ExitSleepState _onExitSleepState = new SigDef.ExitSleepState(SigDef.dummy_handle_ExitSleepState);
		public event SigDef.ExitSleepState slot_ExitSleepState { 
			add { 
				if(_onExitSleepState != null)
				_onExitSleepState += value; 
			} 
			remove { 
				_onExitSleepState -= value;
				if( _onExitSleepState == null )
				_onExitSleepState = new SigDef.ExitSleepState( SigDef.dummy_handle_ExitSleepState );
			} 
		}
		public SigDef.ExitSleepState emit_ExitSleepState{ get { return _onExitSleepState; } }
				
		//r136a 初始化坐骑数据
		private SigDef.InitSystemPet _onInitSystemPet = new SigDef.InitSystemPet(SigDef.dummy_handle_InitSystemPet);
		/// <summary>
		/// Like every add accessor here, the null test passes because the field is never null, and
		/// the handler is appended after those already present.
		/// </summary>
		public event SigDef.InitSystemPet slot_InitSystemPet { 
			add { 
				if(_onInitSystemPet != null)
				_onInitSystemPet += value; 
			} 
			remove { 
				_onInitSystemPet -= value;
				if( _onInitSystemPet == null )
				_onInitSystemPet = new SigDef.InitSystemPet( SigDef.dummy_handle_InitSystemPet );
			} 
		}
		public SigDef.InitSystemPet emit_InitSystemPet{ get { return _onInitSystemPet; } }
		//r138 宠物放生结果回调
		private SigDef.PetCallBack _onPetCallBack = new SigDef.PetCallBack(SigDef.dummy_handle_PetCallBack);
		public event SigDef.PetCallBack slot_PetCallBack { 
			add { 
				if(_onPetCallBack != null)
				_onPetCallBack += value; 
			} 
			remove { 
				_onPetCallBack -= value;
				if( _onPetCallBack == null )
				_onPetCallBack = new SigDef.PetCallBack( SigDef.dummy_handle_PetCallBack );
			} 
		}
		/// <summary>
		/// Raising is plain delegate invocation, so the handler arguments come from whoever invokes
		/// emit_PetCallBack; this class adds no checks on them.
		/// </summary>
		public SigDef.PetCallBack emit_PetCallBack{ get { return _onPetCallBack; } }
		//r139 宠物、坐骑初始化
		private SigDef.PetEntityInited _onPetEntityInited = new SigDef.PetEntityInited(SigDef.dummy_handle_PetEntityInited);
		public event SigDef.PetEntityInited slot_PetEntityInited { 
			add { 
				if(_onPetEntityInited != null)
				_onPetEntityInited += value; 
			} 
			remove { 
				_onPetEntityInited -= value;
				if( _onPetEntityInited == null )
				_onPetEntityInited = new SigDef.PetEntityInited( SigDef.dummy_handle_PetEntityInited );
			} 
		}
		public SigDef.PetEntityInited emit_PetEntityInited{ get { return _onPetEntityInited; } }
		/// <summary>
		/// Any listener still needed must subscribe again after this, since every earlier handler
		/// is gone from all seven lists.
		/// </summary>
		public void Clear()
		{
			_onEnterMountState = new SigDef.EnterMountState( SigDef.dummy_handle_EnterMountState );
			_onExitMountState = new SigDef.ExitMountState( SigDef.dummy_handle_ExitMountState );
			_onEnterSleepState = new SigDef.EnterSleepState( SigDef.dummy_handle_EnterSleepState );
			_onExitSleepState = new SigDef.ExitSleepState( SigDef.dummy_handle_ExitSleepState );
			_onInitSystemPet = new SigDef.InitSystemPet( SigDef.dummy_handle_InitSystemPet );
			_onPetCallBack = new SigDef.PetCallBack( SigDef.dummy_handle_PetCallBack );
			_onPetEntityInited = new SigDef.PetEntityInited( SigDef.dummy_handle_PetEntityInited );
		}
		
	}

}
