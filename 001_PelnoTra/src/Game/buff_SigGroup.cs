/*
 * Keeps one multicast delegate per signal, each seeded with a SigDef no-op handler, so the emit
 * getters are never null and can be invoked without a check. Handlers join and leave through the
 * slot events, and Clear drops them all.
 */
using UnityEngine;

namespace Game
{
    public class buff_SigGroup{
		private SigDef.GetPKProtectBuff _onGetPKProtectBuff = new SigDef.GetPKProtectBuff(SigDef.dummy_handle_GetPKProtectBuff);
		private SigDef.EndPKProtectBuff _onEndPKProtectBuff = new SigDef.EndPKProtectBuff(SigDef.dummy_handle_EndPKProtectBuff);
		public event SigDef.GetPKProtectBuff slot_GetPKProtectBuff{
			add{
				_onGetPKProtectBuff += value;
			}
			remove{
				_onGetPKProtectBuff -= value;
				// Subtracting a subscriber leaves the seed in place, so null means the dummy
				// delegate itself was subtracted; reseeding keeps emit_GetPKProtectBuff non-null.
				if(_onGetPKProtectBuff == null){
					_onGetPKProtectBuff = new SigDef.GetPKProtectBuff(SigDef.dummy_handle_GetPKProtectBuff);
				}
			}
		}
		public event SigDef.EndPKProtectBuff slot_EndPKProtectBuff{
			add{
				_onEndPKProtectBuff += value;
			}
			remove{
				_onEndPKProtectBuff -= value;
				if(_onEndPKProtectBuff == null){
					_onEndPKProtectBuff = new SigDef.EndPKProtectBuff(SigDef.dummy_handle_EndPKProtectBuff);
				}
			}
		}
		public SigDef.GetPKProtectBuff emit_GetPKProtectBuff{
			get {
							return _onGetPKProtectBuff;
						}
		}
		public SigDef.EndPKProtectBuff emit_EndPKProtectBuff{
			get {
							return _onEndPKProtectBuff;
						}
		}
			/// <summary>
			/// Subscribers are discarded without being invoked.
			/// </summary>
			public void Clear(){
				_onGetPKProtectBuff = new SigDef.GetPKProtectBuff(SigDef.dummy_handle_GetPKProtectBuff);
				_onEndPKProtectBuff = new SigDef.EndPKProtectBuff(SigDef.dummy_handle_EndPKProtectBuff);
			}
  }
} // namespace END
