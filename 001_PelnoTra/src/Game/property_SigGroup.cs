/*
 * Collects eleven signals in one object, each backed by a private multicast delegate seeded with
 * the matching SigDef dummy handler. Code that raises a signal reads the emit_ getter and invokes
 * the delegate directly, with no null check. Code that reacts attaches through the matching slot_
 * event and must later detach the same delegate instance. Clear resets every list to its seed in
 * one step.
 */
using UnityEngine;

namespace Game
{
    public class property_SigGroup{
		/// <summary>
		/// Each field starts as a delegate wrapping only its dummy handler and is created per
		/// instance, so two property_SigGroup objects never share subscribers.
		/// </summary>
		private SigDef.AllBattlePropInit _onAllBattlePropInit = new SigDef.AllBattlePropInit(SigDef.dummy_handle_AllBattlePropInit);
		private SigDef.AttributeChange_int _onAttributeChange_int = new SigDef.AttributeChange_int(SigDef.dummy_handle_AttributeChange_int);
		private SigDef.AttributeChange_str _onAttributeChange_str = new SigDef.AttributeChange_str(SigDef.dummy_handle_AttributeChange_str);
		private SigDef.AttributeChange_dou _onAttributeChange_dou = new SigDef.AttributeChange_dou(SigDef.dummy_handle_AttributeChange_dou);
		private SigDef.AttributeChange_float _onAttributeChange_float = new SigDef.AttributeChange_float(SigDef.dummy_handle_AttributeChange_float);
		private SigDef.AttributeChange_obj _onAttributeChange_obj = new SigDef.AttributeChange_obj(SigDef.dummy_handle_AttributeChange_obj);
		private SigDef.AttributeChange_UInt64 _onAttributeChange_UInt64 = new SigDef.AttributeChange_UInt64(SigDef.dummy_handle_AttributeChange_UInt64);
		private SigDef.BattleProp _onBattleProp = new SigDef.BattleProp(SigDef.dummy_handle_BattleProp);
		private SigDef.UpdateHateInfo _onUpdateHateInfo = new SigDef.UpdateHateInfo(SigDef.dummy_handle_UpdateHateInfo);
		private SigDef.ClearHateInfo _onClearHateInfo = new SigDef.ClearHateInfo(SigDef.dummy_handle_ClearHateInfo);
		private SigDef.LevelUpTo _onLevelUpTo = new SigDef.LevelUpTo(SigDef.dummy_handle_LevelUpTo);
		/// <summary>
		/// Adding appends to the invocation list. After subscribing A then B, invoking runs the
		/// dummy, then A, then B. Adding null leaves the list unchanged.
		/// </summary>
		public event SigDef.AllBattlePropInit slot_AllBattlePropInit{
			add{
				_onAllBattlePropInit += value;
			}
			remove{
				// Removal matches by target object and method and takes out the last matching
				// entry. Removing a handler that was never added changes nothing and does not
				// throw.
				_onAllBattlePropInit -= value;
				// Null occurs only if the seeded dummy itself was removed along with everything
				// else; reseeding keeps emit_AllBattlePropInit non-null.
				if(_onAllBattlePropInit == null){
					_onAllBattlePropInit = new SigDef.AllBattlePropInit(SigDef.dummy_handle_AllBattlePropInit);
				}
			}
		}
		public event SigDef.AttributeChange_int slot_AttributeChange_int{
			add{
				_onAttributeChange_int += value;
			}
			remove{
				// A subscriber added twice runs twice per emission, and one removal leaves one
				// copy: dummy+A+A becomes dummy+A.
				_onAttributeChange_int -= value;
				if(_onAttributeChange_int == null){
					_onAttributeChange_int = new SigDef.AttributeChange_int(SigDef.dummy_handle_AttributeChange_int);
				}
			}
		}
		public event SigDef.AttributeChange_str slot_AttributeChange_str{
			add{
				_onAttributeChange_str += value;
			}
			remove{
				// A lambda must be kept in a variable to be removed later. The same lambda text
				// written again at the removal site is a different method and will not match.
				_onAttributeChange_str -= value;
				if(_onAttributeChange_str == null){
					_onAttributeChange_str = new SigDef.AttributeChange_str(SigDef.dummy_handle_AttributeChange_str);
				}
			}
		}
		public event SigDef.AttributeChange_dou slot_AttributeChange_dou{
			add{
				_onAttributeChange_dou += value;
			}
			remove{
				// When a handler is an instance method, the delegate holds its target object,
				// keeping that object reachable until this removal or Clear runs.
				_onAttributeChange_dou -= value;
				if(_onAttributeChange_dou == null){
					_onAttributeChange_dou = new SigDef.AttributeChange_dou(SigDef.dummy_handle_AttributeChange_dou);
				}
			}
		}
		public event SigDef.AttributeChange_float slot_AttributeChange_float{
			add{
				_onAttributeChange_float += value;
			}
			remove{
				// Removing a combined delegate works only if its handlers appear in this list as
				// one contiguous run in the same order.
				_onAttributeChange_float -= value;
				if(_onAttributeChange_float == null){
					_onAttributeChange_float = new SigDef.AttributeChange_float(SigDef.dummy_handle_AttributeChange_float);
				}
			}
		}
		public event SigDef.AttributeChange_obj slot_AttributeChange_obj{
			add{
				_onAttributeChange_obj += value;
			}
			remove{
				_onAttributeChange_obj -= value;
				if(_onAttributeChange_obj == null){
					_onAttributeChange_obj = new SigDef.AttributeChange_obj(SigDef.dummy_handle_AttributeChange_obj);
				}
			}
		}
		public event SigDef.AttributeChange_UInt64 slot_AttributeChange_UInt64{
			add{
				_onAttributeChange_UInt64 += value;
			}
			remove{
				_onAttributeChange_UInt64 -= value;
				if(_onAttributeChange_UInt64 == null){
					_onAttributeChange_UInt64 = new SigDef.AttributeChange_UInt64(SigDef.dummy_handle_AttributeChange_UInt64);
				}
			}
		}
		public event SigDef.BattleProp slot_BattleProp{
			add{
				_onBattleProp += value;
			}
			remove{
				// A handler that removes itself during an emission does not stop the rest of that
				// emission, because the invocation uses the list it started with. The change
				// applies from the next emission.
				_onBattleProp -= value;
				if(_onBattleProp == null){
					_onBattleProp = new SigDef.BattleProp(SigDef.dummy_handle_BattleProp);
				}
			}
		}
		public event SigDef.UpdateHateInfo slot_UpdateHateInfo{
			add{
				_onUpdateHateInfo += value;
			}
			remove{
				_onUpdateHateInfo -= value;
				if(_onUpdateHateInfo == null){
					_onUpdateHateInfo = new SigDef.UpdateHateInfo(SigDef.dummy_handle_UpdateHateInfo);
				}
			}
		}
		public event SigDef.ClearHateInfo slot_ClearHateInfo{
			add{
				_onClearHateInfo += value;
			}
			remove{
				_onClearHateInfo -= value;
				if(_onClearHateInfo == null){
					_onClearHateInfo = new SigDef.ClearHateInfo(SigDef.dummy_handle_ClearHateInfo);
				}
			}
		}
		public event SigDef.LevelUpTo slot_LevelUpTo{
			add{
				_onLevelUpTo += value;
			}
			remove{
				_onLevelUpTo -= value;
				if(_onLevelUpTo == null){
					_onLevelUpTo = new SigDef.LevelUpTo(SigDef.dummy_handle_LevelUpTo);
				}
			}
		}
		/// <summary>
		/// Returns the list as it is now. Combining creates a new delegate, so a reference saved
		/// from here keeps calling the old set and misses later subscribers.
		/// </summary>
		public SigDef.AllBattlePropInit emit_AllBattlePropInit{
			get {
							return _onAllBattlePropInit;
						}
		}
		public SigDef.AttributeChange_int emit_AttributeChange_int{
			get {
							return _onAttributeChange_int;
						}
		}
		public SigDef.AttributeChange_str emit_AttributeChange_str{
			get {
							return _onAttributeChange_str;
						}
		}
		public SigDef.AttributeChange_dou emit_AttributeChange_dou{
			get {
							return _onAttributeChange_dou;
						}
		}
		public SigDef.AttributeChange_float emit_AttributeChange_float{
			get {
							return _onAttributeChange_float;
						}
		}
		/// <summary>
		/// Handlers run in list order. If one throws, later ones are skipped and the exception
		/// reaches whoever invoked emit_AttributeChange_obj.
		/// </summary>
		public SigDef.AttributeChange_obj emit_AttributeChange_obj{
			get {
							return _onAttributeChange_obj;
						}
		}
		public SigDef.AttributeChange_UInt64 emit_AttributeChange_UInt64{
			get {
							return _onAttributeChange_UInt64;
						}
		}
		public SigDef.BattleProp emit_BattleProp{
			get {
							return _onBattleProp;
						}
		}
		public SigDef.UpdateHateInfo emit_UpdateHateInfo{
			get {
							return _onUpdateHateInfo;
						}
		}
		public SigDef.ClearHateInfo emit_ClearHateInfo{
			get {
							return _onClearHateInfo;
						}
		}
		/// <summary>
		/// If the delegate type returns a value, invoking yields only the last handler's result.
		/// </summary>
		public SigDef.LevelUpTo emit_LevelUpTo{
			get {
							return _onLevelUpTo;
						}
		}
			/// <summary>
			/// Replaces every list with a fresh seed without calling any handler. A subscriber that
			/// unsubscribes afterwards simply removes nothing.
			/// </summary>
			public void Clear(){
				_onAllBattlePropInit = new SigDef.AllBattlePropInit(SigDef.dummy_handle_AllBattlePropInit);
				_onAttributeChange_int = new SigDef.AttributeChange_int(SigDef.dummy_handle_AttributeChange_int);
				_onAttributeChange_str = new SigDef.AttributeChange_str(SigDef.dummy_handle_AttributeChange_str);
				_onAttributeChange_dou = new SigDef.AttributeChange_dou(SigDef.dummy_handle_AttributeChange_dou);
				_onAttributeChange_float = new SigDef.AttributeChange_float(SigDef.dummy_handle_AttributeChange_float);
				_onAttributeChange_obj = new SigDef.AttributeChange_obj(SigDef.dummy_handle_AttributeChange_obj);
				_onAttributeChange_UInt64 = new SigDef.AttributeChange_UInt64(SigDef.dummy_handle_AttributeChange_UInt64);
				_onBattleProp = new SigDef.BattleProp(SigDef.dummy_handle_BattleProp);
				_onUpdateHateInfo = new SigDef.UpdateHateInfo(SigDef.dummy_handle_UpdateHateInfo);
				_onClearHateInfo = new SigDef.ClearHateInfo(SigDef.dummy_handle_ClearHateInfo);
				_onLevelUpTo = new SigDef.LevelUpTo(SigDef.dummy_handle_LevelUpTo);
			}
  }
} // namespace END
