/*
 * One signal: handlers subscribe via slot_NPCTalk, callers invoke the delegate from emit_NPCTalk,
 * and Clear reseeds it with the dummy handler, dropping all handlers.
 */
namespace Game
{
	public class npc_SigGroup{
		
		//r057 与Npc对话通知
		private SigDef.NPCTalk _onNPCTalk = new SigDef.NPCTalk(SigDef.dummy_handle_NPCTalk);
		public event SigDef.NPCTalk slot_NPCTalk { 
			add { 
				if(_onNPCTalk != null)
				_onNPCTalk += value; 
			} 
			remove { 
				_onNPCTalk -= value;
				if( _onNPCTalk == null )
				_onNPCTalk = new SigDef.NPCTalk( SigDef.dummy_handle_NPCTalk );
			} 
		}
		public SigDef.NPCTalk emit_NPCTalk{ get { return _onNPCTalk; } }
		public void Clear()
		{
			_onNPCTalk = new SigDef.NPCTalk( SigDef.dummy_handle_NPCTalk );
		}
		
	}

}
