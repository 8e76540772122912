/*
 * Bundles twenty-seven signals, each a private multicast delegate that starts out holding only its
 * SigDef dummy handler. Three access points share each field: a slot_ event whose add and remove
 * accessors edit the list, an emit_ getter that returns the current list for the sender to invoke,
 * and Clear, which puts every field back to its seed. Senders need no null check, because removal
 * reseeds a list that became null. Receivers must detach with the same delegate instance they
 * attached, or they keep receiving until Clear runs.
 */
using UnityEngine;

namespace Game
{
    public class skill_SigGroup{
		/// <summary>
		/// Fields are initialised in declaration order when the object is built. Each wraps a
		/// separate delegate instance, though two delegates of the same static dummy method compare
		/// equal.
		/// </summary>
		private SigDef.SkillCDUpdate _onSkillCDUpdate = new SigDef.SkillCDUpdate(SigDef.dummy_handle_SkillCDUpdate);
		private SigDef.InitPassiveSkillSlotInfo _onInitPassiveSkillSlotInfo = new SigDef.InitPassiveSkillSlotInfo(SigDef.dummy_handle_InitPassiveSkillSlotInfo);
		private SigDef.InitInitiativeSkillSlotInfo _onInitInitiativeSkillSlotInfo = new SigDef.InitInitiativeSkillSlotInfo(SigDef.dummy_handle_InitInitiativeSkillSlotInfo);
		private SigDef.InitTransformSkillSlotInfo _onInitTransformSkillSlotInfo = new SigDef.InitTransformSkillSlotInfo(SigDef.dummy_handle_InitTransformSkillSlotInfo);
		private SigDef.ChangeSInkillSlotInfo _onChangeSInkillSlotInfo = new SigDef.ChangeSInkillSlotInfo(SigDef.dummy_handle_ChangeSInkillSlotInfo);
		private SigDef.ChangeSPakillSlotInfo _onChangeSPakillSlotInfo = new SigDef.ChangeSPakillSlotInfo(SigDef.dummy_handle_ChangeSPakillSlotInfo);
		private SigDef.ChangeTransformSkillSlotInfo _onChangeTransformSkillSlotInfo = new SigDef.ChangeTransformSkillSlotInfo(SigDef.dummy_handle_ChangeTransformSkillSlotInfo);
		private SigDef.SkillInfoList _onSkillInfoList = new SigDef.SkillInfoList(SigDef.dummy_handle_SkillInfoList);
		private SigDef.SkillInfo _onSkillInfo = new SigDef.SkillInfo(SigDef.dummy_handle_SkillInfo);
		private SigDef.SetCD _onSetCD = new SigDef.SetCD(SigDef.dummy_handle_SetCD);
		private SigDef.InitiativeHangUpSkillSlot _onInitiativeHangUpSkillSlot = new SigDef.InitiativeHangUpSkillSlot(SigDef.dummy_handle_InitiativeHangUpSkillSlot);
		private SigDef.AddHangUpSkillSlot _onAddHangUpSkillSlot = new SigDef.AddHangUpSkillSlot(SigDef.dummy_handle_AddHangUpSkillSlot);
		private SigDef.DelHangUpSkillSlot _onDelHangUpSkillSlot = new SigDef.DelHangUpSkillSlot(SigDef.dummy_handle_DelHangUpSkillSlot);
		private SigDef.SetSkillWaitCD _onSetSkillWaitCD = new SigDef.SetSkillWaitCD(SigDef.dummy_handle_SetSkillWaitCD);
		private SigDef.CancelSkillWaitCD _onCancelSkillWaitCD = new SigDef.CancelSkillWaitCD(SigDef.dummy_handle_CancelSkillWaitCD);
		private SigDef.SkillSaveNumberChange _onSkillSaveNumberChange = new SigDef.SkillSaveNumberChange(SigDef.dummy_handle_SkillSaveNumberChange);
		/// <summary>
		/// The AddBuff, DeleteBuff and UpdateBuff lists are independent, so a receiver that wants
		/// all three must subscribe to each one separately.
		/// </summary>
		private SigDef.AddBuff _onAddBuff = new SigDef.AddBuff(SigDef.dummy_handle_AddBuff);
		private SigDef.DeleteBuff _onDeleteBuff = new SigDef.DeleteBuff(SigDef.dummy_handle_DeleteBuff);
		private SigDef.UpdateBuff _onUpdateBuff = new SigDef.UpdateBuff(SigDef.dummy_handle_UpdateBuff);
		private SigDef.BanSkillAll _onBanSkillAll = new SigDef.BanSkillAll(SigDef.dummy_handle_BanSkillAll);
		private SigDef.BanSkillMp _onBanSkillMp = new SigDef.BanSkillMp(SigDef.dummy_handle_BanSkillMp);
		private SigDef.BanSkillWeapon _onBanSkillWeapon = new SigDef.BanSkillWeapon(SigDef.dummy_handle_BanSkillWeapon);
		private SigDef.BanUseGoods _onBanUseGoods = new SigDef.BanUseGoods(SigDef.dummy_handle_BanUseGoods);
		private SigDef.NoSelect _onNoSelect = new SigDef.NoSelect(SigDef.dummy_handle_NoSelect);
		private SigDef.ExchangeSkill _onExchangeSkill = new SigDef.ExchangeSkill(SigDef.dummy_handle_ExchangeSkill);
		private SigDef.PreLoadSkill _onPreLoadSkill = new SigDef.PreLoadSkill(SigDef.dummy_handle_PreLoadSkill);
		private SigDef.OpenSkillSlot _onOpenSkillSlot = new SigDef.OpenSkillSlot(SigDef.dummy_handle_OpenSkillSlot);
		/// <summary>
		/// Subscribing appends. For handlers H1 then H2, an emission runs the dummy, then H1, then
		/// H2.
		/// </summary>
		public event SigDef.SkillCDUpdate slot_SkillCDUpdate{
			add{
				_onSkillCDUpdate += value;
			}
			remove{
				_onSkillCDUpdate -= value;
				// Subtracting an ordinary subscriber leaves the seed, so null here means the dummy
				// delegate itself was subtracted. This check puts it back so emit_SkillCDUpdate
				// stays invocable.
				if(_onSkillCDUpdate == null){
					_onSkillCDUpdate = new SigDef.SkillCDUpdate(SigDef.dummy_handle_SkillCDUpdate);
				}
			}
		}
		public event SigDef.InitPassiveSkillSlotInfo slot_InitPassiveSkillSlotInfo{
			add{
				_onInitPassiveSkillSlotInfo += value;
			}
			remove{
				// Adding the same handler twice makes it run twice. One removal takes out only the
				// later copy, so it still runs once.
				_onInitPassiveSkillSlotInfo -= value;
				if(_onInitPassiveSkillSlotInfo == null){
					_onInitPassiveSkillSlotInfo = new SigDef.InitPassiveSkillSlotInfo(SigDef.dummy_handle_InitPassiveSkillSlotInfo);
				}
			}
		}
		public event SigDef.InitInitiativeSkillSlotInfo slot_InitInitiativeSkillSlotInfo{
			add{
				_onInitInitiativeSkillSlotInfo += value;
			}
			remove{
				// Removing a handler that is not in the list returns the list unchanged and raises
				// no exception.
				_onInitInitiativeSkillSlotInfo -= value;
				if(_onInitInitiativeSkillSlotInfo == null){
					_onInitInitiativeSkillSlotInfo = new SigDef.InitInitiativeSkillSlotInfo(SigDef.dummy_handle_InitInitiativeSkillSlotInfo);
				}
			}
		}
		public event SigDef.InitTransformSkillSlotInfo slot_InitTransformSkillSlotInfo{
			add{
				_onInitTransformSkillSlotInfo += value;
			}
			remove{
				// Lambdas and anonymous methods must be stored to be removed later. A second copy
				// of the same lambda text is a different method and does not match on removal.
				_onInitTransformSkillSlotInfo -= value;
				if(_onInitTransformSkillSlotInfo == null){
					_onInitTransformSkillSlotInfo = new SigDef.InitTransformSkillSlotInfo(SigDef.dummy_handle_InitTransformSkillSlotInfo);
				}
			}
		}
		public event SigDef.ChangeSInkillSlotInfo slot_ChangeSInkillSlotInfo{
			add{
				_onChangeSInkillSlotInfo += value;
			}
			remove{
				// An instance-method handler keeps its target object reachable through this field
				// until it is removed here or Clear replaces the list.
				_onChangeSInkillSlotInfo -= value;
				if(_onChangeSInkillSlotInfo == null){
					_onChangeSInkillSlotInfo = new SigDef.ChangeSInkillSlotInfo(SigDef.dummy_handle_ChangeSInkillSlotInfo);
				}
			}
		}
		public event SigDef.ChangeSPakillSlotInfo slot_ChangeSPakillSlotInfo{
			add{
				_onChangeSPakillSlotInfo += value;
			}
			remove{
				// If a combined delegate is passed in, it is removed only when its entries appear
				// in the list as one contiguous block in the same order. Otherwise the list stays
				// as it was.
				_onChangeSPakillSlotInfo -= value;
				if(_onChangeSPakillSlotInfo == null){
					_onChangeSPakillSlotInfo = new SigDef.ChangeSPakillSlotInfo(SigDef.dummy_handle_ChangeSPakillSlotInfo);
				}
			}
		}
		public event SigDef.ChangeTransformSkillSlotInfo slot_ChangeTransformSkillSlotInfo{
			add{
				_onChangeTransformSkillSlotInfo += value;
			}
			remove{
				_onChangeTransformSkillSlotInfo -= value;
				if(_onChangeTransformSkillSlotInfo == null){
					_onChangeTransformSkillSlotInfo = new SigDef.ChangeTransformSkillSlotInfo(SigDef.dummy_handle_ChangeTransformSkillSlotInfo);
				}
			}
		}
		public event SigDef.SkillInfoList slot_SkillInfoList{
			add{
				_onSkillInfoList += value;
			}
			remove{
				// A handler that unsubscribes itself while emit_SkillInfoList is being invoked
				// does not cut short that emission, which still runs the list it began with.
				_onSkillInfoList -= value;
				if(_onSkillInfoList == null){
					_onSkillInfoList = new SigDef.SkillInfoList(SigDef.dummy_handle_SkillInfoList);
				}
			}
		}
		public event SigDef.SkillInfo slot_SkillInfo{
			add{
				_onSkillInfo += value;
			}
			remove{
				// A handler added during an emission is not called until the next one.
				_onSkillInfo -= value;
				if(_onSkillInfo == null){
					_onSkillInfo = new SigDef.SkillInfo(SigDef.dummy_handle_SkillInfo);
				}
			}
		}
		public event SigDef.SetCD slot_SetCD{
			add{
				// Passing null adds nothing; the list keeps its current entries.
				_onSetCD += value;
			}
			remove{
				// After Clear, removing an earlier subscriber finds nothing to match and leaves
				// the seed alone.
				_onSetCD -= value;
				if(_onSetCD == null){
					_onSetCD = new SigDef.SetCD(SigDef.dummy_handle_SetCD);
				}
			}
		}
		public event SigDef.InitiativeHangUpSkillSlot slot_InitiativeHangUpSkillSlot{
			add{
				_onInitiativeHangUpSkillSlot += value;
			}
			remove{
				// Removal compares the handler's target and method, not the variable it came from,
				// so any delegate built from the same object and method removes the entry.
				_onInitiativeHangUpSkillSlot -= value;
				if(_onInitiativeHangUpSkillSlot == null){
					_onInitiativeHangUpSkillSlot = new SigDef.InitiativeHangUpSkillSlot(SigDef.dummy_handle_InitiativeHangUpSkillSlot);
				}
			}
		}
		public event SigDef.AddHangUpSkillSlot slot_AddHangUpSkillSlot{
			add{
				_onAddHangUpSkillSlot += value;
			}
			remove{
				_onAddHangUpSkillSlot -= value;
				if(_onAddHangUpSkillSlot == null){
					_onAddHangUpSkillSlot = new SigDef.AddHangUpSkillSlot(SigDef.dummy_handle_AddHangUpSkillSlot);
				}
			}
		}
		public event SigDef.DelHangUpSkillSlot slot_DelHangUpSkillSlot{
			add{
				_onDelHangUpSkillSlot += value;
			}
			remove{
				_onDelHangUpSkillSlot -= value;
				if(_onDelHangUpSkillSlot == null){
					_onDelHangUpSkillSlot = new SigDef.DelHangUpSkillSlot(SigDef.dummy_handle_DelHangUpSkillSlot);
				}
			}
		}
		public event SigDef.SetSkillWaitCD slot_SetSkillWaitCD{
			add{
				_onSetSkillWaitCD += value;
			}
			remove{
				_onSetSkillWaitCD -= value;
				if(_onSetSkillWaitCD == null){
					_onSetSkillWaitCD = new SigDef.SetSkillWaitCD(SigDef.dummy_handle_SetSkillWaitCD);
				}
			}
		}
		public event SigDef.CancelSkillWaitCD slot_CancelSkillWaitCD{
			add{
				_onCancelSkillWaitCD += value;
			}
			remove{
				_onCancelSkillWaitCD -= value;
				if(_onCancelSkillWaitCD == null){
					_onCancelSkillWaitCD = new SigDef.CancelSkillWaitCD(SigDef.dummy_handle_CancelSkillWaitCD);
				}
			}
		}
		public event SigDef.SkillSaveNumberChange slot_SkillSaveNumberChange{
			add{
				_onSkillSaveNumberChange += value;
			}
			remove{
				// Each event edits only its own field. Unsubscribing here leaves the same handler
				// attached to any other slot_ event it joined.
				_onSkillSaveNumberChange -= value;
				if(_onSkillSaveNumberChange == null){
					_onSkillSaveNumberChange = new SigDef.SkillSaveNumberChange(SigDef.dummy_handle_SkillSaveNumberChange);
				}
			}
		}
		public event SigDef.AddBuff slot_AddBuff{
			add{
				_onAddBuff += value;
			}
			remove{
				_onAddBuff -= value;
				if(_onAddBuff == null){
					_onAddBuff = new SigDef.AddBuff(SigDef.dummy_handle_AddBuff);
				}
			}
		}
		public event SigDef.DeleteBuff slot_DeleteBuff{
			add{
				_onDeleteBuff += value;
			}
			remove{
				_onDeleteBuff -= value;
				if(_onDeleteBuff == null){
					_onDeleteBuff = new SigDef.DeleteBuff(SigDef.dummy_handle_DeleteBuff);
				}
			}
		}
		public event SigDef.UpdateBuff slot_UpdateBuff{
			add{
				_onUpdateBuff += value;
			}
			remove{
				_onUpdateBuff -= value;
				if(_onUpdateBuff == null){
					_onUpdateBuff = new SigDef.UpdateBuff(SigDef.dummy_handle_UpdateBuff);
				}
			}
		}
		public event SigDef.BanSkillAll slot_BanSkillAll{
			add{
				_onBanSkillAll += value;
			}
			remove{
				_onBanSkillAll -= value;
				if(_onBanSkillAll == null){
					_onBanSkillAll = new SigDef.BanSkillAll(SigDef.dummy_handle_BanSkillAll);
				}
			}
		}
		public event SigDef.BanSkillMp slot_BanSkillMp{
			add{
				_onBanSkillMp += value;
			}
			remove{
				_onBanSkillMp -= value;
				if(_onBanSkillMp == null){
					_onBanSkillMp = new SigDef.BanSkillMp(SigDef.dummy_handle_BanSkillMp);
				}
			}
		}
		public event SigDef.BanSkillWeapon slot_BanSkillWeapon{
			add{
				_onBanSkillWeapon += value;
			}
			remove{
				_onBanSkillWeapon -= value;
				if(_onBanSkillWeapon == null){
					_onBanSkillWeapon = new SigDef.BanSkillWeapon(SigDef.dummy_handle_BanSkillWeapon);
				}
			}
		}
		public event SigDef.BanUseGoods slot_BanUseGoods{
			add{
				_onBanUseGoods += value;
			}
			remove{
				// Subscribe and unsubscribe calls pair one to one. Three adds of the same handler
				// need three removes to detach it fully: dummy+A+A+A then dummy+A+A, dummy+A,
				// dummy.
				_onBanUseGoods -= value;
				if(_onBanUseGoods == null){
					_onBanUseGoods = new SigDef.BanUseGoods(SigDef.dummy_handle_BanUseGoods);
				}
			}
		}
		public event SigDef.NoSelect slot_NoSelect{
			add{
				_onNoSelect += value;
			}
			remove{
				_onNoSelect -= value;
				if(_onNoSelect == null){
					_onNoSelect = new SigDef.NoSelect(SigDef.dummy_handle_NoSelect);
				}
			}
		}
		public event SigDef.ExchangeSkill slot_ExchangeSkill{
			add{
				_onExchangeSkill += value;
			}
			remove{
				_onExchangeSkill -= value;
				if(_onExchangeSkill == null){
					_onExchangeSkill = new SigDef.ExchangeSkill(SigDef.dummy_handle_ExchangeSkill);
				}
			}
		}
		public event SigDef.PreLoadSkill slot_PreLoadSkill{
			add{
				_onPreLoadSkill += value;
			}
			remove{
				_onPreLoadSkill -= value;
				if(_onPreLoadSkill == null){
					_onPreLoadSkill = new SigDef.PreLoadSkill(SigDef.dummy_handle_PreLoadSkill);
				}
			}
		}
		public event SigDef.OpenSkillSlot slot_OpenSkillSlot{
			add{
				_onOpenSkillSlot += value;
			}
			remove{
				_onOpenSkillSlot -= value;
				if(_onOpenSkillSlot == null){
					_onOpenSkillSlot = new SigDef.OpenSkillSlot(SigDef.dummy_handle_OpenSkillSlot);
				}
			}
		}
		/// <summary>
		/// Returns the current list. Because adding builds a new delegate, a reference cached from
		/// here keeps calling the old set and misses later subscribers, so read the getter at each
		/// emission.
		/// </summary>
		public SigDef.SkillCDUpdate emit_SkillCDUpdate{
			get {
							return _onSkillCDUpdate;
						}
		}
		/// <summary>
		/// Handlers run in list order. An exception from one skips the rest and propagates to the
		/// code that invoked the delegate.
		/// </summary>
		public SigDef.InitPassiveSkillSlotInfo emit_InitPassiveSkillSlotInfo{
			get {
							return _onInitPassiveSkillSlotInfo;
						}
		}
		/// <summary>
		/// If the delegate type returns a value, invoking it gives only the last handler's result;
		/// earlier results are discarded.
		/// </summary>
		public SigDef.InitInitiativeSkillSlotInfo emit_InitInitiativeSkillSlotInfo{
			get {
							return _onInitInitiativeSkillSlotInfo;
						}
		}
		public SigDef.InitTransformSkillSlotInfo emit_InitTransformSkillSlotInfo{
			get {
							return _onInitTransformSkillSlotInfo;
						}
		}
		public SigDef.ChangeSInkillSlotInfo emit_ChangeSInkillSlotInfo{
			get {
							return _onChangeSInkillSlotInfo;
						}
		}
		public SigDef.ChangeSPakillSlotInfo emit_ChangeSPakillSlotInfo{
			get {
							return _onChangeSPakillSlotInfo;
						}
		}
		public SigDef.ChangeTransformSkillSlotInfo emit_ChangeTransformSkillSlotInfo{
			get {
							return _onChangeTransformSkillSlotInfo;
						}
		}
		public SigDef.SkillInfoList emit_SkillInfoList{
			get {
							return _onSkillInfoList;
						}
		}
		public SigDef.SkillInfo emit_SkillInfo{
			get {
							return _onSkillInfo;
						}
		}
		public SigDef.SetCD emit_SetCD{
			get {
							return _onSetCD;
						}
		}
		public SigDef.InitiativeHangUpSkillSlot emit_InitiativeHangUpSkillSlot{
			get {
							return _onInitiativeHangUpSkillSlot;
						}
		}
		public SigDef.AddHangUpSkillSlot emit_AddHangUpSkillSlot{
			get {
							return _onAddHangUpSkillSlot;
						}
		}
		public SigDef.DelHangUpSkillSlot emit_DelHangUpSkillSlot{
			get {
							return _onDelHangUpSkillSlot;
						}
		}
		public SigDef.SetSkillWaitCD emit_SetSkillWaitCD{
			get {
							return _onSetSkillWaitCD;
						}
		}
		public SigDef.CancelSkillWaitCD emit_CancelSkillWaitCD{
			get {
							return _onCancelSkillWaitCD;
						}
		}
		public SigDef.SkillSaveNumberChange emit_SkillSaveNumberChange{
			get {
							return _onSkillSaveNumberChange;
						}
		}
		/// <summary>
		/// Needs no null check even right after Clear, because Clear installs a seed rather than
		/// null.
		/// </summary>
		public SigDef.AddBuff emit_AddBuff{
			get {
							return _onAddBuff;
						}
		}
		public SigDef.DeleteBuff emit_DeleteBuff{
			get {
							return _onDeleteBuff;
						}
		}
		public SigDef.UpdateBuff emit_UpdateBuff{
			get {
							return _onUpdateBuff;
						}
		}
		public SigDef.BanSkillAll emit_BanSkillAll{
			get {
							return _onBanSkillAll;
						}
		}
		public SigDef.BanSkillMp emit_BanSkillMp{
			get {
							return _onBanSkillMp;
						}
		}
		public SigDef.BanSkillWeapon emit_BanSkillWeapon{
			get {
							return _onBanSkillWeapon;
						}
		}
		public SigDef.BanUseGoods emit_BanUseGoods{
			get {
							return _onBanUseGoods;
						}
		}
		public SigDef.NoSelect emit_NoSelect{
			get {
							return _onNoSelect;
						}
		}
		public SigDef.ExchangeSkill emit_ExchangeSkill{
			get {
							return _onExchangeSkill;
						}
		}
		public SigDef.PreLoadSkill emit_PreLoadSkill{
			get {
							return _onPreLoadSkill;
						}
		}
		/// <summary>
		/// Reading the getter has no side effect. Handlers run only when the returned delegate is
		/// invoked.
		/// </summary>
		public SigDef.OpenSkillSlot emit_OpenSkillSlot{
			get {
							return _onOpenSkillSlot;
						}
		}
			/// <summary>
			/// Assigns new seed delegates to all twenty-seven fields. Handlers are dropped without
			/// being called, and their target objects are no longer reachable from this instance.
			/// </summary>
			public void Clear(){
				_onSkillCDUpdate = new SigDef.SkillCDUpdate(SigDef.dummy_handle_SkillCDUpdate);
				_onInitPassiveSkillSlotInfo = new SigDef.InitPassiveSkillSlotInfo(SigDef.dummy_handle_InitPassiveSkillSlotInfo);
				_onInitInitiativeSkillSlotInfo = new SigDef.InitInitiativeSkillSlotInfo(SigDef.dummy_handle_InitInitiativeSkillSlotInfo);
				_onInitTransformSkillSlotInfo = new SigDef.InitTransformSkillSlotInfo(SigDef.dummy_handle_InitTransformSkillSlotInfo);
				_onChangeSInkillSlotInfo = new SigDef.ChangeSInkillSlotInfo(SigDef.dummy_handle_ChangeSInkillSlotInfo);
				_onChangeSPakillSlotInfo = new SigDef.ChangeSPakillSlotInfo(SigDef.dummy_handle_ChangeSPakillSlotInfo);
				_onChangeTransformSkillSlotInfo = new SigDef.ChangeTransformSkillSlotInfo(SigDef.dummy_handle_ChangeTransformSkillSlotInfo);
				_onSkillInfoList = new SigDef.SkillInfoList(SigDef.dummy_handle_SkillInfoList);
				_onSkillInfo = new SigDef.SkillInfo(SigDef.dummy_handle_SkillInfo);
				_onSetCD = new SigDef.SetCD(SigDef.dummy_handle_SetCD);
				_onInitiativeHangUpSkillSlot = new SigDef.InitiativeHangUpSkillSlot(SigDef.dummy_handle_InitiativeHangUpSkillSlot);
				_onAddHangUpSkillSlot = new SigDef.AddHangUpSkillSlot(SigDef.dummy_handle_AddHangUpSkillSlot);
				_onDelHangUpSkillSlot = new SigDef.DelHangUpSkillSlot(SigDef.dummy_handle_DelHangUpSkillSlot);
				_onSetSkillWaitCD = new SigDef.SetSkillWaitCD(SigDef.dummy_handle_SetSkillWaitCD);
				_onCancelSkillWaitCD = new SigDef.CancelSkillWaitCD(SigDef.dummy_handle_CancelSkillWaitCD);
				_onSkillSaveNumberChange = new SigDef.SkillSaveNumberChange(SigDef.dummy_handle_SkillSaveNumberChange);
				_onAddBuff = new SigDef.AddBuff(SigDef.dummy_handle_AddBuff);
				_onDeleteBuff = new SigDef.DeleteBuff(SigDef.dummy_handle_DeleteBuff);
				_onUpdateBuff = new SigDef.UpdateBuff(SigDef.dummy_handle_UpdateBuff);
				_onBanSkillAll = new SigDef.BanSkillAll(SigDef.dummy_handle_BanSkillAll);
				_onBanSkillMp = new SigDef.BanSkillMp(SigDef.dummy_handle_BanSkillMp);
				_onBanSkillWeapon = new SigDef.BanSkillWeapon(SigDef.dummy_handle_BanSkillWeapon);
				_onBanUseGoods = new SigDef.BanUseGoods(SigDef.dummy_handle_BanUseGoods);
				_onNoSelect = new SigDef.NoSelect(SigDef.dummy_handle_NoSelect);
				_onExchangeSkill = new SigDef.ExchangeSkill(SigDef.dummy_handle_ExchangeSkill);
				_onPreLoadSkill = new SigDef.PreLoadSkill(SigDef.dummy_handle_PreLoadSkill);
				// Any delegate taken earlier from an emit_ getter still holds the old handlers and
				// will still call them if invoked.
				_onOpenSkillSlot = new SigDef.OpenSkillSlot(SigDef.dummy_handle_OpenSkillSlot);
			}
  }
} // namespace END
