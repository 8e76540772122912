/*
 * Applies server messages to the entities of the scene: NPC and pet lists, title, camp and
 * property changes, refine results, duels, visible equipment and logouts.
 * RegisterNetMessageHandler binds each message type to the OnNetMessage overload of the same
 * parameter type and keeps the registration in m_msgReg. CloseAllNetMessageHandlers disposes
 * m_msgReg and the UI panel handlers. Handlers look entities up by their ulong code with Find<T>,
 * and most of them do nothing when the code is not found. m_defferRemoveCache is shared:
 * SetDefferRemoveCache queues codes into it, and the NPC and pet list handlers take codes back out
 * when the server lists those entities again.
 */
using Common;
using Database;
using Network;
using Network.Messages;
using PelroTo;
using System.Collections.Generic;
using UnityEngine;


namespace PelnoTra
{
    public partial class Scene : BaseScene
    {
        // Receive Npc

        private void OnNetMessage(GS2U_NpcList msg)
        {
            // A null list is ignored. Each entry is localized, then either synced onto the
            // existing Npc with the same code or loaded as a new one.
            if (msg.m_npc_list != null)
            {
                for (int i = 0; i < msg.m_npc_list.Count; i++)
                {
                    // Overwrites the name inside the message before NpcInitInfo is built from that
                    // entry, so the init info is made from the localized name rather than the raw
                    // server string.
                    msg.m_npc_list[i].m_name = ServerStrings.Localize(msg.m_npc_list[i].m_name);

                    // The entity code is read from the built init info, not from the raw message
                    // entry, so the lookup and the cache removal use the same key that LoadNpc is
                    // given.
                    RoleLoader.NpcInitInfo initInfo = new RoleLoader.NpcInitInfo(msg.m_npc_list[i]);
                    ulong entityCode = initInfo.m_code;

                    //clear cache if in cache
                    m_defferRemoveCache.Remove(entityCode);

                    // The code is taken out of the deferred-removal cache before this lookup. An
                    // NPC that SetDefferRemoveCache queued but the server lists again is therefore
                    // handled as present here.
                    Npc entity = Find<Npc>(entityCode);

                    // A found NPC is updated in place with SyncInfo, so a second list for the same
                    // code does not create a duplicate entity.
                    if (entity != null)
                    {
                        entity.SyncInfo(initInfo);
                    }
                    else
                    {
                        LoadNpc(initInfo);
                    }
                }
            }
        }

        // Receive TitleChange

        private void OnNetMessage(GS2U_NpcTitleChange msg)
        {
            // A null list is ignored. Entries whose NPC is not in the scene, or has no props, are
            // skipped without error.
            if (msg.m_npclists != null)
            {
                for (int i = 0; i < msg.m_npclists.Count; i++)
                {
                    NpcTitle title = msg.m_npclists[i];

                    Npc entity = Find<Npc>(title.m_npccode);

                    if (entity != null && entity.props != null)
                    {
                        // The new title is stored in the GuildName base property of the NPC's
                        // props.
                        entity.props.SetBaseProp(RolebaseAttribute.GuildName, msg.m_npclists[i].m_new_title);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a pet list the same way as the NPC list: localize, drop from the
        /// deferred-removal cache, then sync or load. It also refreshes the pet head on the main
        /// panel. Nothing is done while entities is null.
        /// </summary>
        private void OnNetMessage(GS2U_PetList msg)
        {
            if (entities != null && msg.m_pet_list != null)
            {
                for (int i = 0; i < msg.m_pet_list.Count; i++)
                {
                    msg.m_pet_list[i].m_name = ServerStrings.Localize(msg.m_pet_list[i].m_name);

                    LookInfoPet lookInfoPet = msg.m_pet_list[i];
                    // LookInfoPet is wrapped in PetInitInfo. The code it exposes keys both the
                    // cache removal and the Find<Pet> lookup.
                    RoleLoader.PetInitInfo initInfo = new RoleLoader.PetInitInfo(lookInfoPet);
                    ulong entityCode = initInfo.m_code;

                    //clear cache if in cache
                    m_defferRemoveCache.Remove(entityCode);

                    Pet entity = Find<Pet>(entityCode);

                    if (entity != null)
                    {
                        entity.SyncInfo(initInfo);
                    }
                    else
                    {
                        // LoadPet returns the created pet, which is assigned back to entity so the
                        // panel update below gets the new pet rather than null.
                        entity = LoadPet(initInfo);
                    }

                    //更新主界面对应角色的Pet头像

                    MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
                    // The pet head is only updated while a MainPanel is open. It is updated once
                    // for each pet in the list, using the pet that was found or just loaded.
                    if (mainPanel != null)
                    {
                        //update pet
                        RolePetHead mainRolePet = mainPanel.m_rolePet;
                        mainRolePet.SyncInfoPetInfo(entity);
                    }
                }
            }
        }

        // Receive GS2U_EquipRefineResult
        private void OnNetMessage(GS2U_EquipRefineResult iMsg)
        {
            // The attribute is computed as an offset from the enum value 20041. For example,
            // m_type 2 selects RolebaseAttribute value 20043, and the level is stored under that
            // attribute.
            RolebaseAttribute type = (RolebaseAttribute)(20041 + iMsg.m_type);

            // For the local player the level goes into LPersistentData.props and the refining
            // manager is told. Any other code updates only that Character's props, if it is in the
            // scene.
            if (iMsg.m_code == LPersistentData.playerCode)
            {
                // Limits the screen effect to at most once per 1.5 seconds. A result at time 10.0
                // sets vfxTime to 11.5, so a second result at 11.0 skips the effect. The sound,
                // the manager call and the property update still run for that second result.
                if (this.vfxTime < UnityEngine.Time.time)
                {
                    this.vfxTime = UnityEngine.Time.time + 1.5f;
                    VFXManager.Instance.PlayAt("ui/g_10", new Vector3(0f, 0f, 0f), LayerUtils.UITop, null, 1f, false, true);
                }

                EventSound.play(EventSound.TEvent.EquipImprove, false);

                // The manager receives the raw type and level before the base property is written.
                Singleton<EquipRefiningManager>.Instance.OnRefiningResult(iMsg.m_type, iMsg.m_level);

                LPersistentData.props.SetBaseProp(type, (int)iMsg.m_level);
            }
            else
            {
                Character entity = Find<Character>(iMsg.m_code);

                if (entity != null && entity.props != null)
                {
                    entity.props.SetBaseProp(type, (int)iMsg.m_level);
                }
            }
        }

        /// <summary>
        /// Queues entities for later removal instead of removing them now. Each non-null entity is
        /// hidden with ActiveSkin(false) and has its code collected. A null list does nothing, and
        /// null elements are skipped. Each call enqueues exactly one cache item, even when the list
        /// is empty.
        /// </summary>
        public void SetDefferRemoveCache(List<Entity> toBeRemoveEntities)
        {
            if (toBeRemoveEntities != null)
            {
                List<ulong> m_entitysCode = new List<ulong>();
                for (int i = 0; i < toBeRemoveEntities.Count; i++)
                {
                    Entity entity = toBeRemoveEntities[i];
                    if (entity != null)
                    {
                        // Local pets get CancelLocal before they are hidden. Other local entities
                        // only have their code recorded and their skin turned off.
                        if (entity.IsLocal())
                        {
                            PelnoTra.Pet itemLocal = entity as PelnoTra.Pet;
                            if (itemLocal != null)
                            {
                                itemLocal.CancelLocal();
                            }
                        }

                        // The code is collected for every non-null entity, local or not.
                        m_entitysCode.Add(entity.code);
                        entity.ActiveSkin(false);
                    }
                }

                // All codes from this call travel together in one DisapearMsgCacheItem.
                EntityDisapearMsgCache.DisapearMsgCacheItem cacheItem = new EntityDisapearMsgCache.DisapearMsgCacheItem(m_entitysCode);

                m_defferRemoveCache.EnCache(cacheItem);
            }
        }

        /// <summary>
        /// Reverses RegisterNetMessageHandler: it disposes the table registration and then the UI
        /// panel message handlers.
        /// </summary>
        public void CloseAllNetMessageHandlers()
        {
            // m_msgReg is set to null after Dispose, so calling this method again skips the
            // disposal instead of disposing twice.
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            Singleton<PanelLogicManager>.Instance.DisposeUINetMsg();
        }

        private void RegisterNetMessageHandler()
        {
            // Gives the deferred-removal cache a reference to this scene before any handler can
            // run and enqueue into it.
            m_defferRemoveCache.m_scene = this;

            // Each Bind picks the OnNetMessage overload whose parameter type matches the generic
            // argument. A message type bound here therefore needs a matching overload in Scene, or
            // this will not compile. The NetMessageReg instance holds these bindings until
            // CloseAllNetMessageHandlers disposes it.
            m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]{
                NetMessageReg.Bind<GS2U_PlayerBaseInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LookInfoPlayer>(OnNetMessage),
                NetMessageReg.Bind<GS2U_MonsterList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PetList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PropSync>(OnNetMessage),
                NetMessageReg.Bind<GS2U_MissionObjectList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TaskUseItemList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_NpcList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_NpcTitleChange>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ChangeCamp>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PetSleep>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PetReName>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BattleLearnRequest>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BattleLearnResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_IsTriggerCountDown>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BroadcastVisibleEquipOn>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BroadcastVisibleEquipOff>(OnNetMessage),
                NetMessageReg.Bind<Any_PlayerLogout>(OnNetMessage),
                NetMessageReg.Bind<GS2U_MoveInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerHp>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerSp>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerCour>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BroadcastPlayerHpPC>(OnNetMessage),
                NetMessageReg.Bind<GS2U_StopMove>(OnNetMessage),
                NetMessageReg.Bind<GS2U_KillPlayerResponse>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ClearFightObject>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AttackResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TriggerSkill>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AttackOffsetEffect>(OnNetMessage),
                NetMessageReg.Bind<GS2U_UseSkillToObject>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CarrierUseSkillToObject>(OnNetMessage),
                NetMessageReg.Bind<GS2U_UseSkillToPos>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BreakSkill>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AllBattleProp>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerAddExp>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerLevelUp>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerChangedWealth>(OnNetMessage),
                NetMessageReg.Bind<GS2U_MoneyChanges>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerBlood>(OnNetMessage),
                NetMessageReg.Bind<GS2U_SkillInfoList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_SkillInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CallSkill>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ReduceCD>(OnNetMessage),
                NetMessageReg.Bind<GS2U_UpgradeSkill_Result>(OnNetMessage),
                NetMessageReg.Bind<GS2U_OpenSkill>(OnNetMessage),
                NetMessageReg.Bind<GS2U_OpenSlot>(OnNetMessage),
                NetMessageReg.Bind<GS2U_OpenSlotList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PassiveSkillSlotInfoList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_InitiativeSkillSlotInfoList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TransformSkillSlotInfoList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ChangeSkillSlotResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BattlePropList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BuffInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BuffHurt>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Dead>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ForceDeadNow>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AttackSpeed>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BroadcastPlayerRevive>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerRevive>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ShiftTo>(OnNetMessage),
                NetMessageReg.Bind<Any_ChangeMap>(OnNetMessage),
                NetMessageReg.Bind<GS2U_InvateEnterCopyMap>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AddArenaTeamMemberRequest>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ResetCopyMap>(OnNetMessage),
                NetMessageReg.Bind<GS2U_MonsterSpeed>(OnNetMessage),
                NetMessageReg.Bind<GS2U_HateInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_InitEquip>(OnNetMessage),
                NetMessageReg.Bind<GS2U_OnMountPetAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_OffMountPetAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ResponseChangePKMode>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TransferNewPos>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Chatinfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RespChatVoice>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RespChatVoiceError>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BroadcastDisapear>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CopyMapProcess>(OnNetMessage),
                NetMessageReg.Bind<GS2U_UseItemResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_QueryTrade>(OnNetMessage),
                NetMessageReg.Bind<GS2U_QueryTradeInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_OpTradeResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LookMountInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_MountShapeList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_NewMountShape>(OnNetMessage),
                NetMessageReg.Bind<MountShapeShift>(OnNetMessage),
                NetMessageReg.Bind<GS2U_DashTo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_DeadToTeam>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BroadcastTeamRevive>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LoadFriendInfoList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TeamInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CopyMapResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestAutoDealAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CopyMapStatHurtList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BlockStatusChange>(OnNetMessage),
                NetMessageReg.Bind<GS2U_NpcMomentMove>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestTargetCopyMapScore>(OnNetMessage),
                NetMessageReg.Bind<GS2U_SendRank>(OnNetMessage),
                NetMessageReg.Bind<GS2U_SendPropList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RefreshRank>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestTargetCopyMapScore>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerPhys>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestRechargeAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_OwnTitleList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AddTitle>(OnNetMessage),
                NetMessageReg.Bind<GS2U_DelTitle>(OnNetMessage),
                NetMessageReg.Bind<GS2U_UseItemExpInDanResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_returnFriendPos>(OnNetMessage),
                NetMessageReg.Bind<GS2U_EquipRefineResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_MonthCardEndTips>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TalentInitAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestRechargeHasGiftIDListAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PrepareSec>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerInitEnd>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GetRewardUpdateResource>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GuildList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BattleStartSec>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TrunBattleInitList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TrunBattleResultList>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ResponseBattleAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_Ladder1v1BattleEnd>(OnNetMessage),
                NetMessageReg.Bind<GS2U_TipsString>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestChargeOrUseListAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_GetChargeOrUseGiftAck>(OnNetMessage),
                NetMessageReg.Bind<GS2U_IconLight>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PlayerDead>(OnNetMessage),
                NetMessageReg.Bind<GS2U_PushInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_CrossStep>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BuyLimitedResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RequestForeverLimitIDAck>(OnNetMessage)
            });
            // Panel-level handlers are registered through PanelLogicManager after the scene table.
            // CloseAllNetMessageHandlers undoes both.
            Singleton<PanelLogicManager>.Instance.RegisterUINetMsg();
        }

        

        void OnNetMessage(GS2U_InitEquip msg)
        {
        }

        // Receive pet sleep
        void OnNetMessage(GS2U_PetSleep msg)
        {
            // Without the entities collection no lookup is attempted. The sleep message is handed
            // whole to the pet, which reads its own fields.
            if (this.entities != null)
            {
                Pet pet = this.Find<Pet>(msg.m_code);
                if (pet != null)
                {
                    pet.OnHandleSleepMessage(msg);
                }
            }
        }

        // Receive GS2U_PetReName
        void OnNetMessage(GS2U_PetReName msg)
        {
            // Renames only a pet that is currently in the scene. The new name is passed as
            // received, with no localization step.
            Pet pet = this.Find<Pet>(msg.m_code);
            if (pet != null)
            {
                pet.ReName(msg.m_name);
            }
        }

        // Receive GS2U_ChangeCamp
        void OnNetMessage(GS2U_ChangeCamp msg)
        {
            // The camp is written as an int base property, and only when the character and its
            // props both exist.
            Character character = this.Find<Character>(msg.m_code);

            if (character != null && character.props != null)
            {
                character.props.SetBaseProp(RolebaseAttribute.Camp, (int)msg.m_camp);
            }
        }

        // Receive battle learn
        void OnNetMessage(GS2U_BattleLearnRequest msg)
        {
            // The duel request is passed unchanged to CombatUtil.
            CombatUtil.ReceiveDuelRequest(msg);
        }

        //Duel
        void OnNetMessage(GS2U_BattleLearnResult msg)
        {
            // The result is only applied from the local player's point of view. If there is no
            // local player, or it has no props, nothing changes.
            if (msg != null && entities != null)
            {
                // The cast returns null when localPlayer is not a LocalPlayer, and the null check
                // below then skips the rest.
                LocalPlayer lp = entities.localPlayer as LocalPlayer;
                if (lp != null && lp.props != null)
                {
                    // Whichever side of the duel the local player is on, the duel code is set to
                    // the other participant's code. With m_code 7 and m_targetCode 9, a local
                    // player with code 9 stores 7.
                    if (lp.code == msg.m_code)
                    {
                        lp.props.SetDuelCode(msg.m_targetCode);
                    }
                    else if (lp.code == msg.m_targetCode)
                    {
                        lp.props.SetDuelCode(msg.m_code);
                    }

                    // m_result selects which side gets which value. For 0, the target side gets 1
                    // and the m_code side gets 0. For 1 these are swapped. For 2 both sides get 2.
                    // Any other value leaves DuelResultShow unchanged.
                    if (msg.m_result == 0)
                    {
                        if (msg.m_targetCode == lp.code)
                        {
                            Singleton<PanelLogicManager>.Instance.countDownPanelLogic.DuelResultShow = (1);
                        }
                        else if (msg.m_code == lp.code)
                        {
                            Singleton<PanelLogicManager>.Instance.countDownPanelLogic.DuelResultShow = (0);
                        }
                    }
                    else if (msg.m_result == 1)
                    {
                        if (msg.m_targetCode == lp.code)
                        {
                            Singleton<PanelLogicManager>.Instance.countDownPanelLogic.DuelResultShow = (0);
                        }
                        else if (msg.m_code == lp.code)
                        {
                            Singleton<PanelLogicManager>.Instance.countDownPanelLogic.DuelResultShow = (1);
                        }
                    }
                    else if (msg.m_result == 2)
                    {
                        // A local player who is in neither role leaves DuelResultShow untouched,
                        // even though the duel code branch above ran.
                        if (msg.m_targetCode == lp.code || msg.m_code == lp.code)
                        {
                            Singleton<PanelLogicManager>.Instance.countDownPanelLogic.DuelResultShow = (2);
                        }
                    }
                }
            }
        }

        //duel The dual interval
        void OnNetMessage(GS2U_IsTriggerCountDown msg)
        {
            // m_isTrigger 0 calls SetCountDown with false and 1 calls it with true. Any other
            // value is ignored. m_flag is cast straight to DuelCountDownState and passed on with
            // the fixed argument 5.
            if (msg != null)
            {
                if (msg.m_isTrigger == 0)
                {
                    Singleton<PanelLogicManager>.Instance.countDownPanelLogic.SetCountDown(false, (DuelCountDownState)msg.m_flag, 5);
                }
                else if (msg.m_isTrigger == 1)
                {
                    Singleton<PanelLogicManager>.Instance.countDownPanelLogic.SetCountDown(true, (DuelCountDownState)msg.m_flag, 5);
                }
            }
        }
        
        void OnNetMessage(GS2U_BroadcastVisibleEquipOn msg)
        {
            // Only entities found as RemotePlayer get the visible equipment change.
            RemotePlayer player = Find<RemotePlayer>(msg.m_code);

            if (player != null)
            {
                // Only the equipment ID is passed on, converted to int. The other fields of
                // m_equip are not used here.
                player.Equip((int)msg.m_equip.m_equipID);
            }
        }

        void OnNetMessage(GS2U_BroadcastVisibleEquipOff msg)
        {
            RemotePlayer player = Find<RemotePlayer>(msg.m_code);

            if (player != null)
            {
                // m_type is cast first to int and then to EquipmentDefine.EquipmentType to pick
                // the slot to clear.
                player.UnEquip((EquipmentDefine.EquipmentType)(int)msg.m_type);
            }
        }

        // Receive props
        void OnNetMessage(GS2U_PropSync msg)
        {
            // The whole message is handed to the character's props, which apply the synced values
            // themselves.
            Character character = this.Find<Character>(msg.m_code);

            if (character != null && character.props != null)
            {
                character.props.PropSync(msg);
            }
        }

        // Receive Any_PlayerLogout
        void OnNetMessage(Any_PlayerLogout msg)
        {
            // Removes a logged-out entity from the scene and signals its disappearance. A logout
            // carrying the local player's own code is ignored.
            if (this.entities != null)
            {
                if (entities.playerCode == msg.m_code)
                    return;

                // The entity is looked up before Remove, while it can still be found, so a pet
                // gets CancelLocal before it leaves the collection.
                Entity entity = this.entities.Find(msg.m_code);
                if (entity != null && entity is global::PelnoTra.Pet)
                {
                    Pet itemPet = entity as global::PelnoTra.Pet;
                    itemPet.CancelLocal();
                }
                // The code is removed and the Disapear signal is emitted even when no entity was
                // found for it.
                this.entities.Remove(msg.m_code);
                //disspear
                Game.Sig.scene.emit_Disapear(msg.m_code);
            }
        }
    }
}
