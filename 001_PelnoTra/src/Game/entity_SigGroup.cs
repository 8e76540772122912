/*
 * Same subscribe/emit pattern with one signal: slot_EntityModelChanged adds or removes handlers,
 * and emit_EntityModelChanged hands out the combined delegate, seeded with the SigDef no-op so it
 * is not null. Clear resets it to that seed alone.
 */
using UnityEngine;

namespace Game
{
    public class entity_SigGroup{
		private SigDef.EntityModelChanged _onEntityModelChanged = new SigDef.EntityModelChanged(SigDef.dummy_handle_EntityModelChanged);
		public event SigDef.EntityModelChanged slot_EntityModelChanged{
			add{
				_onEntityModelChanged += value;
			}
			remove{
				_onEntityModelChanged -= value;
				if(_onEntityModelChanged == null){
					_onEntityModelChanged = new SigDef.EntityModelChanged(SigDef.dummy_handle_EntityModelChanged);
				}
			}
		}
		public SigDef.EntityModelChanged emit_EntityModelChanged{
			get {
							return _onEntityModelChanged;
						}
		}
			public void Clear(){
				_onEntityModelChanged = new SigDef.EntityModelChanged(SigDef.dummy_handle_EntityModelChanged);
			}
  }
} // namespace END
