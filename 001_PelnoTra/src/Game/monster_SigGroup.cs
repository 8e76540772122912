/*
 * Holds one signal, a delegate seeded with its SigDef dummy handler so it is never null; handlers
 * join through slot_MonsterEntityInited, callers raise it by invoking emit_MonsterEntityInited,
 * and Clear drops all handlers.
 */
namespace Game
{
	public class monster_SigGroup{
		
		//r016 npc和怪物实体初始化
		private SigDef.MonsterEntityInited _onMonsterEntityInited = new SigDef.MonsterEntityInited(SigDef.dummy_handle_MonsterEntityInited);
		public event SigDef.MonsterEntityInited slot_MonsterEntityInited { 
			add { 
				if(_onMonsterEntityInited != null)
				_onMonsterEntityInited += value; 
			} 
			remove { 
				_onMonsterEntityInited -= value;
				if( _onMonsterEntityInited == null )
				_onMonsterEntityInited = new SigDef.MonsterEntityInited( SigDef.dummy_handle_MonsterEntityInited );
			} 
		}
		public SigDef.MonsterEntityInited emit_MonsterEntityInited{ get { return _onMonsterEntityInited; } }
		public void Clear()
		{
			_onMonsterEntityInited = new SigDef.MonsterEntityInited( SigDef.dummy_handle_MonsterEntityInited );
		}
		
	}

}
