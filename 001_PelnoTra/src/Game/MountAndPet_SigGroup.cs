/*
 * Holds twenty-three independent signals, each built from the same three parts: a private delegate
 * field seeded with the matching SigDef dummy handler, a public event whose add and remove
 * accessors edit that field, and an emit_ property that hands the current delegate to the sender.
 * Listeners attach through the slot_ events, the sending code reads emit_ and invokes the result,
 * and Clear resets every field at once. Every write to a field either combines, removes and
 * refills on null, or assigns a fresh dummy delegate, so no emit_ property returns null and
 * senders need no null check.
 */
namespace Game
{   
    public class MountAndPet_SigGroup
    {
		/// <summary>
		/// Seeded with the dummy handler so the chain has an entry before anyone subscribes;
		/// invoking it then runs only the dummy.
		/// </summary>
		private SigDef.OnUpdateOne _onOnUpdateOne = new SigDef.OnUpdateOne(SigDef.dummy_handle_OnUpdateOne);
        /// <summary>
        /// Outside code can only attach or detach here; the field itself can be read only through
        /// emit_OnUpdateOne.
        /// </summary>
        public event SigDef.OnUpdateOne slot_OnUpdateOne
        {
            add
            {
                // Combination appends, so handlers run in subscription order after the dummy;
                // adding the same handler twice makes it run twice per emit.
                _onOnUpdateOne += value;
            }
            remove
            {
                // Removal matches by method and target and takes out the last matching entry; a
                // handler that was never added, or null, leaves the chain unchanged without error.
                _onOnUpdateOne -= value;

                // The chain becomes null only once every entry, the dummy included, is gone,
                // because removing ordinary handlers leaves the dummy in place.
                if (_onOnUpdateOne == null)
                {
                    _onOnUpdateOne = new SigDef.OnUpdateOne(SigDef.dummy_handle_OnUpdateOne);    
                }
            }
        }

		/// <summary>
		/// Each signal has its own field, so subscribing to ChangePet has no effect on what
		/// OnUpdateOne or any other signal invokes.
		/// </summary>
		private SigDef.ChangePet _onChangePet = new SigDef.ChangePet(SigDef.dummy_handle_ChangePet);
        public event SigDef.ChangePet slot_ChangePet
        {
            add
            {
                // Adding null is a no-op, since combining a delegate with null yields the original
                // delegate.
                _onChangePet += value;
            }
            remove
            {
                // Delegates are immutable, so this assigns a new chain; a delegate already
                // obtained from emit_ChangePet keeps calling the removed handler if invoked.
                _onChangePet -= value;

                // Example: if the dummy has been removed and h is the only entry left, removing h
                // gives null, and this refills the field with a dummy-only delegate.
                if (_onChangePet == null)
                {
                    _onChangePet = new SigDef.ChangePet(SigDef.dummy_handle_ChangePet);    
                }
            }
        }

		private SigDef.OnUpdateSkill _onOnUpdateSkill = new SigDef.OnUpdateSkill(SigDef.dummy_handle_OnUpdateSkill);
        /// <summary>
        /// A handler attached as an instance method keeps its target object reachable through this
        /// chain until it is removed or Clear runs.
        /// </summary>
        public event SigDef.OnUpdateSkill slot_OnUpdateSkill
        {
            add
            {
                _onOnUpdateSkill += value;
            }
            remove
            {
                // To detach, pass a delegate equal to the one added, meaning the same method on
                // the same target; a different lambda with the same body does not match and
                // nothing is removed.
                _onOnUpdateSkill -= value;

                if (_onOnUpdateSkill == null)
                {
                    _onOnUpdateSkill = new SigDef.OnUpdateSkill(SigDef.dummy_handle_OnUpdateSkill);    
                }
            }
        }

		private SigDef.RecvPetSkillCast _onRecvPetSkillCast = new SigDef.RecvPetSkillCast(SigDef.dummy_handle_RecvPetSkillCast);
        public event SigDef.RecvPetSkillCast slot_RecvPetSkillCast
        {
            add
            {
                // Example: subscribe A then B, and the chain is dummy, A, B; one invoke calls them
                // in that order.
                _onRecvPetSkillCast += value;
            }
            remove
            {
                // Example: with the chain dummy, A, B, A, removing A leaves dummy, A, B, because
                // the last occurrence is the one taken out.
                _onRecvPetSkillCast -= value;

                if (_onRecvPetSkillCast == null)
                {
                    _onRecvPetSkillCast = new SigDef.RecvPetSkillCast(SigDef.dummy_handle_RecvPetSkillCast);    
                }
            }
        }

		private SigDef.RecvPetSkillReplace _onRecvPetSkillReplace = new SigDef.RecvPetSkillReplace(SigDef.dummy_handle_RecvPetSkillReplace);
        public event SigDef.RecvPetSkillReplace slot_RecvPetSkillReplace
        {
            add
            {
                _onRecvPetSkillReplace += value;
            }
            remove
            {
                // Removing the dummy itself while other handlers remain is allowed; the dummy then
                // stops running until the chain empties or Clear restores it.
                _onRecvPetSkillReplace -= value;

                if (_onRecvPetSkillReplace == null)
                {
                    _onRecvPetSkillReplace = new SigDef.RecvPetSkillReplace(SigDef.dummy_handle_RecvPetSkillReplace);    
                }
            }
        }

		private SigDef.UpdateBattlePetProp _onUpdateBattlePetProp = new SigDef.UpdateBattlePetProp(SigDef.dummy_handle_UpdateBattlePetProp);
        public event SigDef.UpdateBattlePetProp slot_UpdateBattlePetProp
        {
            add
            {
                _onUpdateBattlePetProp += value;
            }
            remove
            {
                _onUpdateBattlePetProp -= value;

                if (_onUpdateBattlePetProp == null)
                {
                    _onUpdateBattlePetProp = new SigDef.UpdateBattlePetProp(SigDef.dummy_handle_UpdateBattlePetProp);    
                }
            }
        }

		private SigDef.OnForceChanged _onOnForceChanged = new SigDef.OnForceChanged(SigDef.dummy_handle_OnForceChanged);
        public event SigDef.OnForceChanged slot_OnForceChanged
        {
            add
            {
                _onOnForceChanged += value;
            }
            remove
            {
                _onOnForceChanged -= value;

                if (_onOnForceChanged == null)
                {
                    _onOnForceChanged = new SigDef.OnForceChanged(SigDef.dummy_handle_OnForceChanged);    
                }
            }
        }

		/// <summary>
		/// Typed by a SigDef delegate, which fixes the arguments that subscribers and the sender
		/// must agree on.
		/// </summary>
		private SigDef.PetStrAck _onPetStrAck = new SigDef.PetStrAck(SigDef.dummy_handle_PetStrAck);
        public event SigDef.PetStrAck slot_PetStrAck
        {
            add
            {
                _onPetStrAck += value;
            }
            remove
            {
                _onPetStrAck -= value;

                if (_onPetStrAck == null)
                {
                    _onPetStrAck = new SigDef.PetStrAck(SigDef.dummy_handle_PetStrAck);    
                }
            }
        }

		private SigDef.PetStateChanged _onPetStateChanged = new SigDef.PetStateChanged(SigDef.dummy_handle_PetStateChanged);
        public event SigDef.PetStateChanged slot_PetStateChanged
        {
            add
            {
                _onPetStateChanged += value;
            }
            remove
            {
                _onPetStateChanged -= value;

                if (_onPetStateChanged == null)
                {
                    _onPetStateChanged = new SigDef.PetStateChanged(SigDef.dummy_handle_PetStateChanged);    
                }
            }
        }

		private SigDef.PetReborn _onPetReborn = new SigDef.PetReborn(SigDef.dummy_handle_PetReborn);
        public event SigDef.PetReborn slot_PetReborn
        {
            add
            {
                _onPetReborn += value;
            }
            remove
            {
                _onPetReborn -= value;

                if (_onPetReborn == null)
                {
                    _onPetReborn = new SigDef.PetReborn(SigDef.dummy_handle_PetReborn);    
                }
            }
        }

		private SigDef.SynCatalog _onSynCatalog = new SigDef.SynCatalog(SigDef.dummy_handle_SynCatalog);
        public event SigDef.SynCatalog slot_SynCatalog
        {
            add
            {
                _onSynCatalog += value;
            }
            remove
            {
                _onSynCatalog -= value;

                if (_onSynCatalog == null)
                {
                    _onSynCatalog = new SigDef.SynCatalog(SigDef.dummy_handle_SynCatalog);    
                }
            }
        }

		private SigDef.SynRewardLevel _onSynRewardLevel = new SigDef.SynRewardLevel(SigDef.dummy_handle_SynRewardLevel);
        public event SigDef.SynRewardLevel slot_SynRewardLevel
        {
            add
            {
                _onSynRewardLevel += value;
            }
            remove
            {
                _onSynRewardLevel -= value;

                if (_onSynRewardLevel == null)
                {
                    _onSynRewardLevel = new SigDef.SynRewardLevel(SigDef.dummy_handle_SynRewardLevel);    
                }
            }
        }

		private SigDef.SynStandSort _onSynStandSort = new SigDef.SynStandSort(SigDef.dummy_handle_SynStandSort);
        public event SigDef.SynStandSort slot_SynStandSort
        {
            add
            {
                _onSynStandSort += value;
            }
            remove
            {
                _onSynStandSort -= value;

                if (_onSynStandSort == null)
                {
                    _onSynStandSort = new SigDef.SynStandSort(SigDef.dummy_handle_SynStandSort);    
                }
            }
        }

		private SigDef.SynPower _onSynPower = new SigDef.SynPower(SigDef.dummy_handle_SynPower);
        public event SigDef.SynPower slot_SynPower
        {
            add
            {
                _onSynPower += value;
            }
            remove
            {
                _onSynPower -= value;

                if (_onSynPower == null)
                {
                    _onSynPower = new SigDef.SynPower(SigDef.dummy_handle_SynPower);    
                }
            }
        }

		private SigDef.NoticeBuyPower _onNoticeBuyPower = new SigDef.NoticeBuyPower(SigDef.dummy_handle_NoticeBuyPower);
        public event SigDef.NoticeBuyPower slot_NoticeBuyPower
        {
            add
            {
                _onNoticeBuyPower += value;
            }
            remove
            {
                _onNoticeBuyPower -= value;

                if (_onNoticeBuyPower == null)
                {
                    _onNoticeBuyPower = new SigDef.NoticeBuyPower(SigDef.dummy_handle_NoticeBuyPower);    
                }
            }
        }

		private SigDef.NoticeUpProps _onNoticeUpProps = new SigDef.NoticeUpProps(SigDef.dummy_handle_NoticeUpProps);
        public event SigDef.NoticeUpProps slot_NoticeUpProps
        {
            add
            {
                _onNoticeUpProps += value;
            }
            remove
            {
                _onNoticeUpProps -= value;

                if (_onNoticeUpProps == null)
                {
                    _onNoticeUpProps = new SigDef.NoticeUpProps(SigDef.dummy_handle_NoticeUpProps);    
                }
            }
        }

		private SigDef.NoticeSaveUpProps _onNoticeSaveUpProps = new SigDef.NoticeSaveUpProps(SigDef.dummy_handle_NoticeSaveUpProps);
        public event SigDef.NoticeSaveUpProps slot_NoticeSaveUpProps
        {
            add
            {
                _onNoticeSaveUpProps += value;
            }
            remove
            {
                _onNoticeSaveUpProps -= value;

                if (_onNoticeSaveUpProps == null)
                {
                    _onNoticeSaveUpProps = new SigDef.NoticeSaveUpProps(SigDef.dummy_handle_NoticeSaveUpProps);    
                }
            }
        }

		private SigDef.NoticeSackNum _onNoticeSackNum = new SigDef.NoticeSackNum(SigDef.dummy_handle_NoticeSackNum);
        /// <summary>
        /// Subscribing during an emit does not affect the invoke in progress, because that invoke
        /// uses the instance read before the change.
        /// </summary>
        public event SigDef.NoticeSackNum slot_NoticeSackNum
        {
            add
            {
                _onNoticeSackNum += value;
            }
            remove
            {
                _onNoticeSackNum -= value;

                if (_onNoticeSackNum == null)
                {
                    _onNoticeSackNum = new SigDef.NoticeSackNum(SigDef.dummy_handle_NoticeSackNum);    
                }
            }
        }

		private SigDef.NoticeBattleReport _onNoticeBattleReport = new SigDef.NoticeBattleReport(SigDef.dummy_handle_NoticeBattleReport);
        public event SigDef.NoticeBattleReport slot_NoticeBattleReport
        {
            add
            {
                _onNoticeBattleReport += value;
            }
            remove
            {
                // A handler that removes itself while the chain is being invoked does not stop the
                // rest of that invoke, since the invoking code holds the previous instance.
                _onNoticeBattleReport -= value;

                if (_onNoticeBattleReport == null)
                {
                    _onNoticeBattleReport = new SigDef.NoticeBattleReport(SigDef.dummy_handle_NoticeBattleReport);    
                }
            }
        }

		private SigDef.NoticeCityList _onNoticeCityList = new SigDef.NoticeCityList(SigDef.dummy_handle_NoticeCityList);
        public event SigDef.NoticeCityList slot_NoticeCityList
        {
            add
            {
                _onNoticeCityList += value;
            }
            remove
            {
                _onNoticeCityList -= value;

                if (_onNoticeCityList == null)
                {
                    _onNoticeCityList = new SigDef.NoticeCityList(SigDef.dummy_handle_NoticeCityList);    
                }
            }
        }

		private SigDef.NoticeCityOne _onNoticeCityOne = new SigDef.NoticeCityOne(SigDef.dummy_handle_NoticeCityOne);
        public event SigDef.NoticeCityOne slot_NoticeCityOne
        {
            add
            {
                _onNoticeCityOne += value;
            }
            remove
            {
                _onNoticeCityOne -= value;

                if (_onNoticeCityOne == null)
                {
                    _onNoticeCityOne = new SigDef.NoticeCityOne(SigDef.dummy_handle_NoticeCityOne);    
                }
            }
        }

		private SigDef.NoticePosition _onNoticePosition = new SigDef.NoticePosition(SigDef.dummy_handle_NoticePosition);
        public event SigDef.NoticePosition slot_NoticePosition
        {
            add
            {
                _onNoticePosition += value;
            }
            remove
            {
                _onNoticePosition -= value;

                if (_onNoticePosition == null)
                {
                    _onNoticePosition = new SigDef.NoticePosition(SigDef.dummy_handle_NoticePosition);    
                }
            }
        }

		private SigDef.PetSpirite _onPetSpirite = new SigDef.PetSpirite(SigDef.dummy_handle_PetSpirite);
        public event SigDef.PetSpirite slot_PetSpirite
        {
            add
            {
                _onPetSpirite += value;
            }
            remove
            {
                _onPetSpirite -= value;

                // Example: with the chain dummy, A, removing A gives the dummy alone, not null, so
                // this branch is skipped.
                if (_onPetSpirite == null)
                {
                    _onPetSpirite = new SigDef.PetSpirite(SigDef.dummy_handle_PetSpirite);    
                }
            }
        }


		/// <summary>
		/// Returns the chain as it is now without invoking it; the sender calls the returned
		/// delegate with the arguments SigDef.OnUpdateOne defines.
		/// </summary>
		public SigDef.OnUpdateOne emit_OnUpdateOne
		{
			get
			{
				return _onOnUpdateOne;
			}
		}

		/// <summary>
		/// A read after a subscribe or unsubscribe gives the new chain, and a read before it gives
		/// the old one, since each change makes a new delegate instance.
		/// </summary>
		public SigDef.ChangePet emit_ChangePet
		{
			get
			{
				return _onChangePet;
			}
		}

		public SigDef.OnUpdateSkill emit_OnUpdateSkill
		{
			get
			{
				return _onOnUpdateSkill;
			}
		}

		public SigDef.RecvPetSkillCast emit_RecvPetSkillCast
		{
			get
			{
				return _onRecvPetSkillCast;
			}
		}

		public SigDef.RecvPetSkillReplace emit_RecvPetSkillReplace
		{
			get
			{
				return _onRecvPetSkillReplace;
			}
		}

		public SigDef.UpdateBattlePetProp emit_UpdateBattlePetProp
		{
			get
			{
				return _onUpdateBattlePetProp;
			}
		}

		/// <summary>
		/// A plain invoke of the returned chain stops at the first handler that throws, and the
		/// handlers after it in the chain are skipped.
		/// </summary>
		public SigDef.OnForceChanged emit_OnForceChanged
		{
			get
			{
				return _onOnForceChanged;
			}
		}

		public SigDef.PetStrAck emit_PetStrAck
		{
			get
			{
				return _onPetStrAck;
			}
		}

		/// <summary>
		/// The dummy runs before any subscriber added after it, since it starts as the first entry.
		/// </summary>
		public SigDef.PetStateChanged emit_PetStateChanged
		{
			get
			{
				return _onPetStateChanged;
			}
		}

		public SigDef.PetReborn emit_PetReborn
		{
			get
			{
				return _onPetReborn;
			}
		}

		public SigDef.SynCatalog emit_SynCatalog
		{
			get
			{
				return _onSynCatalog;
			}
		}

		public SigDef.SynRewardLevel emit_SynRewardLevel
		{
			get
			{
				return _onSynRewardLevel;
			}
		}

		public SigDef.SynStandSort emit_SynStandSort
		{
			get
			{
				return _onSynStandSort;
			}
		}

		public SigDef.SynPower emit_SynPower
		{
			get
			{
				return _onSynPower;
			}
		}

		public SigDef.NoticeBuyPower emit_NoticeBuyPower
		{
			get
			{
				return _onNoticeBuyPower;
			}
		}

		public SigDef.NoticeUpProps emit_NoticeUpProps
		{
			get
			{
				return _onNoticeUpProps;
			}
		}

		public SigDef.NoticeSaveUpProps emit_NoticeSaveUpProps
		{
			get
			{
				return _onNoticeSaveUpProps;
			}
		}

		public SigDef.NoticeSackNum emit_NoticeSackNum
		{
			get
			{
				return _onNoticeSackNum;
			}
		}

		public SigDef.NoticeBattleReport emit_NoticeBattleReport
		{
			get
			{
				return _onNoticeBattleReport;
			}
		}

		public SigDef.NoticeCityList emit_NoticeCityList
		{
			get
			{
				return _onNoticeCityList;
			}
		}

		public SigDef.NoticeCityOne emit_NoticeCityOne
		{
			get
			{
				return _onNoticeCityOne;
			}
		}

		public SigDef.NoticePosition emit_NoticePosition
		{
			get
			{
				return _onNoticePosition;
			}
		}

		/// <summary>
		/// Nothing here counts subscribers, so the sender cannot tell a dummy-only chain from one
		/// with listeners.
		/// </summary>
		public SigDef.PetSpirite emit_PetSpirite
		{
			get
			{
				return _onPetSpirite;
			}
		}


		/// <summary>
		/// Assigns a fresh dummy-only delegate to each of the twenty-three fields, dropping every
		/// subscriber whoever added it; a listener must subscribe again afterwards to be notified.
		/// </summary>
		public void Clear()
		{
			// Removing a handler after this is a no-op, because the new chain no longer contains
			// it.
			_onOnUpdateOne = new SigDef.OnUpdateOne(SigDef.dummy_handle_OnUpdateOne);
			_onChangePet = new SigDef.ChangePet(SigDef.dummy_handle_ChangePet);
			_onOnUpdateSkill = new SigDef.OnUpdateSkill(SigDef.dummy_handle_OnUpdateSkill);
			_onRecvPetSkillCast = new SigDef.RecvPetSkillCast(SigDef.dummy_handle_RecvPetSkillCast);
			_onRecvPetSkillReplace = new SigDef.RecvPetSkillReplace(SigDef.dummy_handle_RecvPetSkillReplace);
			_onUpdateBattlePetProp = new SigDef.UpdateBattlePetProp(SigDef.dummy_handle_UpdateBattlePetProp);
			_onOnForceChanged = new SigDef.OnForceChanged(SigDef.dummy_handle_OnForceChanged);
			_onPetStrAck = new SigDef.PetStrAck(SigDef.dummy_handle_PetStrAck);
			_onPetStateChanged = new SigDef.PetStateChanged(SigDef.dummy_handle_PetStateChanged);
			_onPetReborn = new SigDef.PetReborn(SigDef.dummy_handle_PetReborn);
			_onSynCatalog = new SigDef.SynCatalog(SigDef.dummy_handle_SynCatalog);
			_onSynRewardLevel = new SigDef.SynRewardLevel(SigDef.dummy_handle_SynRewardLevel);
			_onSynStandSort = new SigDef.SynStandSort(SigDef.dummy_handle_SynStandSort);
			_onSynPower = new SigDef.SynPower(SigDef.dummy_handle_SynPower);
			_onNoticeBuyPower = new SigDef.NoticeBuyPower(SigDef.dummy_handle_NoticeBuyPower);
			_onNoticeUpProps = new SigDef.NoticeUpProps(SigDef.dummy_handle_NoticeUpProps);
			_onNoticeSaveUpProps = new SigDef.NoticeSaveUpProps(SigDef.dummy_handle_NoticeSaveUpProps);
			_onNoticeSackNum = new SigDef.NoticeSackNum(SigDef.dummy_handle_NoticeSackNum);
			_onNoticeBattleReport = new SigDef.NoticeBattleReport(SigDef.dummy_handle_NoticeBattleReport);
			_onNoticeCityList = new SigDef.NoticeCityList(SigDef.dummy_handle_NoticeCityList);
			_onNoticeCityOne = new SigDef.NoticeCityOne(SigDef.dummy_handle_NoticeCityOne);
			_onNoticePosition = new SigDef.NoticePosition(SigDef.dummy_handle_NoticePosition);
			// Delegates taken from emit_ properties before Clear are separate instances that still
			// hold the old subscribers.
			_onPetSpirite = new SigDef.PetSpirite(SigDef.dummy_handle_PetSpirite);
		}
	}
}
