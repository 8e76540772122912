/*
 * Connects the mission system to the game server. Construction subscribes to NPC-talk and
 * copy-progress signals and registers handlers for server task messages; Uninitialize reverses
 * both. Server lists rebuild the manager's accepted missions and completed ids, while single-task
 * updates are re-emitted as mission signals. Each outgoing request is built as one message and
 * sent through the networker. An NPC click is routed to a special panel or becomes a talk request,
 * and the reply to that request submits a talk mission, enters a plane instance, or opens the
 * dialogue panel.
 */
using UnityEngine;
using Locale;
using Common;
using Database;
using System;
using Network;
using Network.Messages;
using System.Collections.Generic;
using PelnoTra;
using PelroTo;
using GameLogic;
using Daily;
using MapElement;
namespace NewMission
{
    public class MissionNet
    {
        /// <summary>
        /// Posted with the delete-object message when a useable object disappears.
        /// </summary>
        private const int UseableObjTime = 1;
        private NetMessageReg m_msgReg;
        private MissionManager m_missManager;
        /// <summary>
        /// Counts the complete-task list messages received since the last ClearData.
        /// </summary>
        private int m_missResetflag = 0;
        private static readonly string ResetStr = TextManager.GetText_S(TextDef.Mission_ResetMissStr);
        /// <summary>
        /// Set by RequestResetMiss and cleared only by ClearData.
        /// </summary>
        private bool m_isRequestedResetMiss = false;
        /// <summary>
        /// Resets the reset-tracking state, so the next complete list counts as the first again.
        /// </summary>
        public void ClearData()
        {
            m_missResetflag = 0;
            m_isRequestedResetMiss = false;
        }

        public MissionNet(MissionManager missManager)
        {
            m_missManager = missManager;
            // Both subscriptions are removed in Uninitialize with the same handlers.
            Game.Sig.npc.slot_NPCTalk += OnNpcTalk;
            Game.Sig.Copy.slot_ProcessChanged += OnCopyProcessChanged;
            // The registration is kept so that Uninitialize can dispose it.
            m_msgReg = new NetMessageReg(
                NetMessageReg.MakePair(MessageType.MSG_S2C_COMPLETE_TASK_LIST, OnLS2U_CompleteTaskList),
                NetMessageReg.MakePair(MessageType.MSG_S2C_ACCEPT_TASK_LIST, OnLS2U_AcceptTaskList),
                NetMessageReg.MakePair(MessageType.MSG_S2C_ADD_NEW_ACCEPT_TASK, OnLS2U_AddNewAcceptTask),
                NetMessageReg.MakePair(MessageType.MSG_S2C_ADD_NEW_COMPLETE_TASK, OnLS2U_AddNewCompleteTask),
                NetMessageReg.MakePair(MessageType.MSG_S2C_UPDATE_ACCEPT_TASK, OnLS2U_UpdateAcceptTask),
                NetMessageReg.MakePair(MessageType.MSG_S2C_DELETE_ACCEPT_TASK, OnLS2U_DeleteAcceptTask),
                 NetMessageReg.MakePair(MessageType.MSG_S2C_TALKTONPC_RESULT, OnLS2U_TalkToNpcResult),
                NetMessageReg.MakePair(MessageType.MSG_S2C_COPYGET_PROCESS, OnCopyProcess),
                NetMessageReg.MakePair(MessageType.MSG_S2C_PLOT_DIALOGUE, OnPlotDialogue),
                NetMessageReg.MakePair(MessageType.MSG_S2C_COPYGET_PROCESS, OnLS2U_CopyMapProcess),
                NetMessageReg.MakePair(MessageType.MSG_S2C_ERRORCODE, OnErrorCode),
                NetMessageReg.MakePair(MessageType.MSG_S2C_GET_LOOP_TASK_REWARD_RESULT, OnLS2U_GetLoopTaskRewardResult)
                );


        }
        void OnLS2U_GetLoopTaskRewardResult(BaseMessage msg)
        {
            GS2U_GetLoopTaskRewardResult getReward = (GS2U_GetLoopTaskRewardResult)msg;
            // Only a result of 1 opens the reward panel; any other result is ignored.
            if ((int)getReward.m_result == 1)
            {
                GetRewardPanel.Open();
            }
        }

        private void OnErrorCode(BaseMessage msg)
        {
            GS2U_Error errorMsg = (GS2U_Error)msg;
            var result = (ErrorCode)errorMsg.m_errorCode;
            if (result == ErrorCode.EC_Copy_Already_AllFinish)
            {
            }
        }
        public void OnPlotDialogue(BaseMessage msg)
        {
            GS2U_PlotDialogue plotMsg = (GS2U_PlotDialogue)msg;
            if (plotMsg != null)
            {
                // The plot id is passed to the mission UI as the id of the show-one panel to open.
                m_missManager.MissUI.OpenShowOnePanel((int)plotMsg.m_id);
            }
        }
        /// <summary>
        /// Plays a copy or plane show. ShowOne queues a dialog-box effect with the generated model.
        /// ShowTwo hands its model to the shared show-two panel and ties the skip panel to that
        /// panel. Other show types, and a null model, do nothing.
        /// </summary>
        public void ShowInCopyOrPlane(TaskNew.ShowTypeAndShowGroup showType)
        {
            if (showType == null)
                return;
            switch (showType.m_showType)
            {
                case TaskNew.ShowType.ShowOne:
                    {
                        ShowOneModel model = m_missManager.MissUI.GenShowOneModel(showType.m_showGroupId);
                        if (model != null)
                        {
                            ShowEffectNeedInfo showeffectinfo = new ShowEffectNeedInfo();
                            showeffectinfo.type = ShowType.NPCDialogBoxPanel;
                            showeffectinfo.m_model = model;
                            ShowEffectUIController.Instance.AddShowType(showeffectinfo);
                        }
                    }
                    break;
                case TaskNew.ShowType.ShowTwo:
                    {
                        ShowTwoModel model = m_missManager.MissUI.GenShowTwoModel(showType.m_showGroupId);
                        if (model != null)
                        {
                            // The after-content action is cleared before the model is shared, so
                            // the skip panel's before-close action, assigned below, is null as
                            // well.
                            model.ActAfterContentDone = null;
                            NpcShowTwoPanel missionPanel = Singleton<SinglePanelMgr>.Instance.NPCShowTwoPanel;
                            missionPanel.Model = model;

                            SkipBtnPanel skipPanel = Singleton<SinglePanelMgr>.Instance.SkipPanel;
                            skipPanel.OwnerPanel = missionPanel;
                            skipPanel.ActBeforeClose = missionPanel.Model.ActAfterContentDone;

                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Handles copy progress from the server. m_curSchedule is 1-based and indexes the map's
        /// sub-condition list, where Key is a schedule-init id and Value is a schedule-settle id;
        /// e.g. schedule 2 uses entry 1. A schedule outside the list, or an id of 0, shows nothing.
        /// </summary>
        public void OnCopyProcess(BaseMessage msg)
        {
            GS2U_CopyMapProcess copyMsg = (GS2U_CopyMapProcess)msg;
            if (WorldState.activeScene == null) //preLogin
                return;
            int copymapId = WorldState.activeScene.mapId;
            Mapsetting mapSettingData = Mapsetting.Get(copymapId);
            List<KeyValuePair<int, int>> subConditionList = mapSettingData.m_lstCopySubCondition;

            // The start of a sub-schedule shows the init entry's show, and its completion shows
            // the settle entry's show. Init is checked first, so a list that passes both checks is
            // treated as a start.
            if (CopyProcessPanel.IsSubScheduleIni(copyMsg.m_scheduleList))
            {
                // Guards the 1-based index: a schedule of 0, or one above the list count, returns
                // before indexing.
                if (copyMsg.m_curSchedule - 1 < 0 || copyMsg.m_curSchedule - 1 >= subConditionList.Count)
                    return;
                KeyValuePair<int, int> subCondition = subConditionList[copyMsg.m_curSchedule - 1];
                int ScheduleInitId = subCondition.Key;
                if (ScheduleInitId == 0)
                    return;
                CopymapScheduleInit scheduleInit = CopymapScheduleInit.Get(ScheduleInitId);
                if (scheduleInit != null)
                {
                    TaskNew.ShowTypeAndShowGroup showType = scheduleInit.GetShowType();
                    ShowInCopyOrPlane(showType);
                }
            }
            else if (CopyProcessPanel.IsSubScheduleComplete(copyMsg.m_scheduleList))
            {
                if (copyMsg.m_curSchedule - 1 < 0 || copyMsg.m_curSchedule - 1 >= subConditionList.Count)
                    return;
                KeyValuePair<int, int> subCondition = subConditionList[copyMsg.m_curSchedule - 1];
                int ScheduleSettleId = subCondition.Value;
                if (ScheduleSettleId == 0)
                    return;
                CopymapScheduleSettle scheduleSettle = CopymapScheduleSettle.Get(ScheduleSettleId);
                if (scheduleSettle != null)
                {
                    TaskNew.ShowTypeAndShowGroup showType = scheduleSettle.GetShowType();
                    ShowInCopyOrPlane(showType);
                }
            }

        }
        /// <summary>
        /// Forwards a copy-progress message to the copy progress panel.
        /// </summary>
        void OnNetMessage(GS2U_CopyMapProcess msg)
        {
            CopyProcessPanel.ProcessChanged(msg);
        }
        /// <summary>
        /// Reacts to the copy-progress signal for the instance mission of the current map. Updates
        /// happen only while that mission's first progress count is below 1. Once percent reaches
        /// 1, the count is set to (int)percent, e.g. 1.0 gives 1, and later signals no longer
        /// change the count or the trace panel.
        /// </summary>
        public void OnCopyProcessChanged(float percent)
        {
            if (WorldState.activeScene != null)
            {
                Mission miss = m_missManager.GetInstanceMissionByMapId(WorldState.activeScene.mapId);
                if (miss != null && miss.MissProgress.m_taskProcess[0].m_aimCurCount < 1)
                {
                    // Below 1, e.g. 0.6, the count is left as it is and only the panel shows the
                    // fraction.
                    if (percent >= 1f)
                        miss.MissProgress.m_taskProcess[0].m_aimCurCount = (int)percent;
                    var panel = Singleton<SinglePanelMgr>.Instance.GetMainTracePanel();
                    if (panel != null)
                    {
                        panel.SetProgressPercent(percent);
                    }
                    if (percent >= 1f)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Disposes the message registration (a second call skips this), unsubscribes the two
        /// signals added by the constructor, and drops the manager reference.
        /// </summary>
        public void Uninitialize()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            Game.Sig.npc.slot_NPCTalk -= OnNpcTalk;
            Game.Sig.Copy.slot_ProcessChanged -= OnCopyProcessChanged;
            m_missManager = null;
        }
        public void RequestAbordMission(int missionId)
        {
            //如果任務不存在，不向服務器發送放棄任務的請求。
            if (m_missManager.LstAcceptedMiss.Find(t => t.GetMissionId() == missionId) == null)
                return;

            U2GS_DropTask drop = new U2GS_DropTask();
            drop.m_taskID = missionId;
            Networker.Instance.SendMessage(drop);
        }
        /// <summary>
        /// The reset is marked as requested before sending, so the complete list that follows can
        /// show the reset message.
        /// </summary>
        public void RequestResetMiss()
        {
            U2GS_ResetTask reset = new U2GS_ResetTask();
            m_isRequestedResetMiss = true;
            Networker.Instance.SendMessage(reset);
        }
        /// <summary>
        /// A mission id of 0 sends nothing. npcCode is 0 when not given.
        /// </summary>
        public void RequestAcceptMiss(int missionId, uint npcCode = 0)
        {
            if(missionId == 0)
            {
                return;
            }
            U2GS_RequestAcceptTask accept = new U2GS_RequestAcceptTask();
            accept.m_taskID = missionId;
            accept.m_code = npcCode;
            Networker.Instance.SendMessage(accept);
        }
        public void RequestSubmitTask(int missionId, ulong npcCode = 0)
        {
            EventSound.play(EventSound.TEvent.ui_message);
            U2GS_SumbitTask submit = new U2GS_SumbitTask();
            submit.m_taskID = missionId;
            submit.m_code = npcCode;
            Networker.Instance.SendMessage(submit);
        }
        /// <summary>
        /// Each of these two requests carries only the entity code of the object.
        /// </summary>
        public void RequestCollectionObj(ulong code)
        {
            U2GS_CollectObj collect = new U2GS_CollectObj();
            collect.m_code = code;
            Networker.Instance.SendMessage(collect);
        }
        public void RequestUseableObj(ulong code)
        {
            U2GS_UseItemObj useobj = new U2GS_UseItemObj();
            useobj.m_code = code;
            Networker.Instance.SendMessage(useobj);
        }
        /// <summary>
        /// Rebuilds the completed mission ids from bitmasks. Each entry covers 64 ids, and bit j of
        /// m_value being set means id m_slot * 64 + j is complete. For example, slot 2 with bit 5
        /// set gives id 133.
        /// </summary>
        public void OnLS2U_CompleteTaskList(BaseMessage msg)
        {
            GS2U_CompleteTaskList completeTaskListMsg = msg as GS2U_CompleteTaskList;
            m_missResetflag++;
            // The reset message appears only when a reset was requested and at least one list
            // arrived earlier.
            if (m_missResetflag > 1 && m_isRequestedResetMiss)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, ResetStr, null, null, 0, MsgPriority.Low, true);
            }

            // The list is cleared first, so it then holds only the ids from this message; a null
            // list leaves it empty.
            m_missManager.LstCompletedMissId.Clear();
            if (completeTaskListMsg.m_list != null)
            {
                int couples = completeTaskListMsg.m_list.Count;
                for (short i = 0; i < couples; ++i)
                {
                    SubmittedTaskInfo singleSubmitted = completeTaskListMsg.m_list[i];
                    // Tests bits 0 to 63, lowest first.
                    for (short j = 0; j < 64; ++j)
                    {
                        if (((singleSubmitted.m_value >> j) & 0x1) > 0)
                        {
                            int id = singleSubmitted.m_slot * 64 + j;
                            m_missManager.LstCompletedMissId.Add(id);
                        }
                    }
                }
            }
            
            // After the ids are rebuilt, the trace panel is loaded and a complete-task signal is
            // emitted with id 0.
            Root.coro.StartCoroutine(m_missManager.MissUI.LoadTracePanel());
            Game.Sig.mission.emit_AddNewCompleteTask(0);
        }




        /// <summary>
        /// Rebuilds the accepted missions from the server list. The local list is cleared, then
        /// each task becomes a mission through the factory, and a task id already added from the
        /// same message is skipped.
        /// </summary>
        public void OnLS2U_AcceptTaskList(BaseMessage msg)
        {
            GS2U_AcceptTaskList tasklist = msg as GS2U_AcceptTaskList;
            m_missManager.LstAcceptedMiss.Clear();
            if (tasklist.m_list != null)
            {
                for (int i = 0; i < tasklist.m_list.Count; ++i)
                {
                    Mission miss = m_missManager.LstAcceptedMiss.Find(t => t.GetMissionId() == tasklist.m_list[i].m_taskID);
                    if (miss == null)
                    {
                        Mission mission = MissionSimpleFactory.CreateMission(tasklist.m_list[i]);
                        m_missManager.LstAcceptedMiss.Add(mission);
                    }
                }
            }
            // The next tasks of the accepted missions are looked up, and each of their textures is
            // loaded asynchronously and unloaded in its load callback. The sync signal is emitted
            // without waiting for those loads.
            var tasks = MissionUtils.ConvertMissListToTaskList(m_missManager.LstAcceptedMiss);
            MissionUtils.GetNextTasks(tasks);
            var tex = MissionUtils.GetTextureOfTasks(tasks);
            if (tex != null)
            {
                for (int i = 0; i < tex.Count;i++)
                {
                    var fileAddress = tex[i];
                    TextureLoader.AsyncLoadTexture(fileAddress, delegate(UnityEngine.Object retObject)
                    {
                        Texture2D npcTex = retObject as Texture2D;
                        TextureLoader.UnloadTexture(ref npcTex);
                    });
                }
            }

            Game.Sig.mission.emit_SyncTaskWithServer();
        }
        public void OnLS2U_AddNewAcceptTask(BaseMessage msg)
        {
            GS2U_AddNewAcceptTask addAcceptTaskMsg = msg as GS2U_AddNewAcceptTask;
            // A result of 1 re-emits the task id as an add-accept signal; other results are
            // ignored.
            if (addAcceptTaskMsg.m_result == 1)
            {
                Game.Sig.mission.emit_AddNewAcceptTask(addAcceptTaskMsg.m_taskID);
            }
        }
        public void OnLS2U_AddNewCompleteTask(BaseMessage msg)
        {
            GS2U_AddNewCompleteTask addCompleteTaskMsg = msg as GS2U_AddNewCompleteTask;
            if (addCompleteTaskMsg.m_result == 1)
            {
                // On a result of 1, the finish sound plays before the complete-task signal goes
                // out with the task id.
                EventSound.play(EventSound.TEvent.MissionFinish);
                Game.Sig.mission.emit_AddNewCompleteTask(addCompleteTaskMsg.m_taskID);
            }
        }
        public void OnLS2U_DeleteAcceptTask(BaseMessage msg)
        {
            GS2U_DeleteAcceptTask deleteAcceptTaskMsg = msg as GS2U_DeleteAcceptTask;
            if (deleteAcceptTaskMsg.m_result == 1)
            {
            }
        }
        public void OnLS2U_UpdateAcceptTask(BaseMessage msg)
        {
            GS2U_UpdateAcceptTask updateMsg = msg as GS2U_UpdateAcceptTask;
            if (updateMsg.m_result == 1)
            {
                // On a result of 1, the whole accept-task info is passed on with the update
                // signal.
                Game.Sig.mission.emit_UpdateAcceptTask(updateMsg.m_acceptTaskInfo);
            }
        }
        public void OnLS2U_CopyMapProcess(BaseMessage msg)
        {
            GS2U_CopyMapProcess copyMapMsg = msg as GS2U_CopyMapProcess;

            // Only the first schedule entry's target type is checked. For a defend condition, the
            // local player's blackboard is set to stop handling a mission object.
            if (copyMapMsg.m_scheduleList != null && copyMapMsg.m_scheduleList[0].m_targetType == (byte)CompleteCondition.Defend)
            {
                var scene = WorldState.activeScene;
                if (scene != null)
                {
                    var blackboard = (scene.GetLocalPlayerController() as PlayerController).blackboard;
                    blackboard.IsHandlingMissObj = false;
                }
            }
        }
        
        /// <summary>
        /// Routes an NPC click by id. Unknown NPCs, barriers and teleporters are ignored. The
        /// checks run in a fixed order: trial NPC, m_KingWarNPCIdList, escort NPC, plunder NPC,
        /// rank button, arena button. Only an NPC that matches none of these sends a talk request.
        /// </summary>
        void OnNpcTalk(ulong code, int id)
        {
            Database.Npc entity = Database.Npc.Get(id);
            if (null == entity)
            {
                return;
            }
            if (entity.type == (uint)GameLogic.NpcType.Barrier || entity.type == (uint)GameLogic.NpcType.Teleporter)
            {
                return;
            }
            //判斷npc_button_type
            List<int> buttonTypeList = UnityUtils.DecimalNumDecompse(entity.button_type);

            // The special NPCs are matched by id before the button types are checked. So a listed
            // NPC never reaches the rank or arena checks, and an NPC with both button types opens
            // only the rank panel.
            if (id == BraveTrialsPanel.WarriorTrialId)
            {
                BraveTrialsPanel.Open();
                var oldPanel = Singleton<UIManager>.Instance.FindUISceneByType<DailyPanel>();
                //尋找到UISceneInDaily, 關閉掉
                if (oldPanel != null)
                {
                    Singleton<UIManager>.Instance.CloseScene(oldPanel, true);
                }
            }
            else if (Singleton<DailyManager>.Instance.m_KingWarNPCIdList.Find(t => t == id) != 0)
            {
                //請求皇座戴安娜信息
                U2GS_RequestMarrorInfo reqDianaInfo = new U2GS_RequestMarrorInfo();
                // List<int>.Find returns 0 when nothing matches, so this branch runs only for a
                // non-zero id found in m_KingWarNPCIdList.
                Networker.Instance.SendMessage(reqDianaInfo);
            }
            else if (id == EscortPanel.m_EscortNpcId)
            {
                //請求戴安娜運送面板
                EscortPanel panel = Singleton<SinglePanelMgr>.Instance.GetEscortPanel;
            }
            else if (id == PlunderPanel.m_PlunderNpcId)
            {
                //請求搶劫面板
                U2GS_RequestEscortList getPlunderList = new U2GS_RequestEscortList();
                Networker.Instance.SendMessage(getPlunderList);
            }
            else if (buttonTypeList.Contains((int)NPCButtonType.BUTTON_RANK))
            {
                //開啟npc跨服排行面板
                CrossServerRankPanel.OpenCrossServerRankPanel();
            }
            else if(buttonTypeList.Contains((int)NPCButtonType.BUTTON_ARENA))
            {
                //開啟跨服對戰排行
                ArenaRankPanel.OpenCrossArenaRankPanel();
            }
            else
            {
                //跳過同一個npc.避免重複的攻擊的bug
                NewNpcDialoguePanel panel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                if (panel != null && NewNpcDialoguePanel.m_model.NpcId == id)
                {
                    return;
                }

                // The NPC's code and id are stored before the request is sent, so that the
                // talk-result handler can find the accepted mission by this NPC id.
                m_missManager.NpcCode = code;
                m_missManager.NpcId = id;
                U2GS_TalkToNpc talk = new U2GS_TalkToNpc();
                talk.m_code = code;
                Networker.Instance.SendMessage(talk);
            }
        }
        /// <summary>
        /// Handles the server's talk reply for the NPC stored by OnNpcTalk. On a result of 1, the
        /// choice depends on the accepted mission tied to that NPC. A talk-to-NPC mission is
        /// submitted and marked talked, a plane-instance mission enters its map, and anything else
        /// opens the dialogue panel. Any other result posts a can't-talk system message.
        /// </summary>
        private void OnLS2U_TalkToNpcResult(BaseMessage msg)
        {
            GS2U_TalkToNpcResult result = msg as GS2U_TalkToNpcResult;
            ulong code = result.m_code;
            if (result.m_result == 1)
            {
                Mission acceptedMiss = m_missManager.GetAcceptedMissByNpcId(m_missManager.NpcId);
                if (acceptedMiss != null && acceptedMiss.MissTargetType is BaseTalkToNpcType)
                {
                    SubmitNpcTalkMission(code, acceptedMiss);
                    // The submit request goes out first. Then the head goal is marked talked and
                    // the manager's completion flag is set.
                    SetNpcInTheQueTalked();
                    MissionManager.Instance.m_talkToNpcMissionComplete = true;
                }
                else if (acceptedMiss != null && acceptedMiss.MissTargetType is BasePlanesInstanceType)
                {
                    EnterPlanesInstance(acceptedMiss);
                }
                else
                {
                    m_missManager.MissUI.OpenNewDialoguePanel((uint)m_missManager.NpcId, code);
                }
            }
            else
            {
                ChatPanel.SystemMsg(TextManager.GetText_S(TextDef.NPC_CanNotTalk));
            }

        }
        /// <summary>
        /// Marks the head of the local player's goal queue as talked. This happens only when the
        /// queue is non-empty and its head is a TargetNpc; later goals are left as they are.
        /// </summary>
        public static void SetNpcInTheQueTalked()
        {
            var scene = WorldState.activeScene;
            var blackboard = (scene.GetLocalPlayerController() as PlayerController).blackboard;
            if (blackboard.QueSubGole.Count > 0)
            {
                var target = blackboard.QueSubGole.Peek() as TargetNpc;
                if (target != null)
                    target.HasTalked = true;
            }
        }


        /// <summary>
        /// Enters a plane instance for the mission. Nothing happens on a public map or when the
        /// mission is already completed. Otherwise the mission id, an optional mini-show id and the
        /// combat flag are stored on the manager before the enter request is sent.
        /// </summary>
        private void EnterPlanesInstance(Mission miss)
        {
            var mapInfo = Mapsetting.Get(WorldState.activeScene.mapId);
            if (mapInfo.GetMapType() == TMapType.Public)
                return;

            if (m_missManager.IsMissionCompleted(miss.GetMissionId()))
                return;
            BasePlanesInstanceType type = miss.MissTargetType as BasePlanesInstanceType;

            m_missManager.CurrentPlaneMissionId = miss.GetMissionId();
            int instancesId = 0;
            instancesId = type.GetMiniShowId();
            // A value of -1 from GetMiniShowId leaves WillPlayMinishowId unchanged.
            if (instancesId != -1)
            {
                m_missManager.WillPlayMinishowId = instancesId;
            }

            m_missManager.NeedCombatImmediately = true;
            SendEnterCopyMessage(type.GetTargetMapId());

        }


        private void SendEnterCopyMessage(int mapid)
        {
            U2GS_EnterCopyMap msgEnter = new U2GS_EnterCopyMap();
            // The map id is narrowed to ushort, so only ids from 0 to 65535 arrive unchanged.
            msgEnter.m_copyMapID = (ushort)mapid;
            Networker.Instance.SendMessage(msgEnter);
        }

        public void SubmitNpcTalkMission(ulong npcCode, Mission miss)
        {
            //现在已经是直接提交, 并且发送proto协议
            RequestSubmitTask(miss.GetMissionId(), npcCode);
            m_missManager.CacheNpcCode(npcCode);
        }
        /// <summary>
        /// Handles an entity disappearance using only the first code in the message. A collection
        /// is removed from the scene's entities directly. A useable object is deleted through a
        /// posted DeleteObject message that carries UseableObjTime and the code. Other mission
        /// objects, and codes with no entity, are left alone.
        /// </summary>
        private void OnLS2U_DeleteCollection(BaseMessage msg)
        {
            GS2U_BroadcastDisapear collectionMsg = msg as GS2U_BroadcastDisapear;
            if (collectionMsg.m_code != null && collectionMsg.m_code.Count > 0)
            {
                var scene = WorldState.activeScene;
                if (scene != null)
                {
                    var collection = scene.entities.Find(collectionMsg.m_code[0]) as MissionObject;
                    if (collection != null)
                    {
                        if (collection is Collection)
                            scene.entities.Remove(collectionMsg.m_code[0]);
                        if (collection is UseableObject)
                        {
                            var o = scene.msger.PostMessage(MessageId.DeleteObject, UseableObjTime);
                            // The code is written only when PostMessage returns a message.
                            if (o != null)
                                o.Write(collectionMsg.m_code[0]);
                        }
                    }
                }
            }
        }
    }
}
