/*
 * Keeps the client's mission state for the local player: the accepted Mission objects, the ids of
 * completed missions and a list of new branch mission ids, plus cached NPC and task ids that other
 * code reads and writes through properties. Initialize must run first; it builds the UI, network,
 * utility and NPC-symbol helpers with a back reference to this manager, creates the lists and
 * subscribes to mission and scene signals. Accepting a task builds a Mission through the factory
 * and, once any first-enter cutscene for it has finished, adds it to the accepted list; progress
 * and completion signals then look it up by id. The query methods scan the accepted list in
 * acceptance order and return the first match, so the order of acceptance decides which mission
 * wins when several match.
 */
using Game;
using PelnoTra;
using Network.Messages;
using System.Collections.Generic;
using UnityEngine;
using System;
using Common;
using Database;

namespace NewMission
{
    /// <summary>
    /// The Singleton base supplies the shared instance; Initialize and Uninitialize override its
    /// lifecycle hooks.
    /// </summary>
    public class MissionManager : Singleton<MissionManager>
    {
        ///////////////////////// Constants /////////////////////////
        
        const int delayDelta = 5; // 延迟5毫秒

        /// <summary>
        /// Holds Mission objects in acceptance order; a mission is added only when the accept
        /// callback in OnAddNewAcceptTask runs, so it is not found here while its accept cutscene
        /// is still playing.
        /// </summary>
        private List<Mission> m_lstAcceptedMiss;        // 已接的任务
        /// <summary>
        /// IsMissionCompleted treats an id of 0 as never completed, because List.Find returns 0
        /// when nothing matches.
        /// </summary>
        private List<int> m_lstCompletedMissId;         // 已完成的任务
        private List<int> m_lstNewestBranchMiss;        // 新分支任务

        private MissionUI m_missUI;
        private MissionNet m_missNet;
        private MissionUtils m_missUtils;
        private int m_npcId;
        private ulong m_npcCode;              // 缓存与npc对话的code，用于反复的点击自动跑
        /// <summary>
        /// Set when a MainMission is accepted and by SetCurrentTaskId; accepting any other kind of
        /// mission leaves it unchanged.
        /// </summary>
        private int m_currentTaskId;          //当前任务ID
        private NPCSymbol m_npcSymbol;      //npc血条上的符号
        private int willPlayMinishowId;
        /// <summary>
        /// Grows by delayDelta on each read of DelayCounter.
        /// </summary>
        private int m_delayCounter;          //用于延迟执行某些功能
        /// <summary>
        /// Read by PlayCutsceneInPlanes to find the accepted mission whose plane cutscene may play.
        /// </summary>
        private int m_currentPlaneMissionId;      // 当前位面的mission
        #region 用于区分 “元婴仙域” “飞升仙界” 的背景故事动画
        private bool m_needCombatImmediately;       // 切换场景后需要立刻战斗

        public bool m_talkToNpcMissionComplete = false;
        #endregion
        #region 是否能加载主界面的任务栏（每次进图跑动画时，不能加载。其他情况可以）
        /// <summary>
        /// Set to true on every scene entry and to false when returning to login; other code can
        /// also change it through CanLoadTracePanel.
        /// </summary>
        private bool m_canLoadTracePanel;                // 是否加载主界面的任务栏

        #endregion

        private int m_CycleMissisonCount;       //循环任务

        public int CycleMissisonCount
        {
            get { return m_CycleMissisonCount; }
            set { m_CycleMissisonCount = value; }
        }

        //是否能进入挂机任务模块(只在非挂机类地图生效)
        public NewAutoMissManager m_newAutoMiss;

        #region 缓存
        public bool CanLoadTracePanel
        {
            get { return m_canLoadTracePanel; }
            set { m_canLoadTracePanel = value; }
        }
        public bool NeedCombatImmediately
        {
            get { return m_needCombatImmediately; }
            set { m_needCombatImmediately = value; }
        }

        public int CurrentPlaneMissionId
        {
            get { return m_currentPlaneMissionId; }
            set { m_currentPlaneMissionId = value; }
        }
        public int NpcId
        {
            get { return m_npcId; }
            set { m_npcId = value; }
        }

        public ulong NpcCode
        {
            get { return m_npcCode; }
            set { m_npcCode = value; }
        }

        public List<int> LstNewestBranchMiss
        {
            get { return m_lstNewestBranchMiss; }
        }

        public MissionUI MissUI
        {
            get { return m_missUI; }
        }

        public List<Mission> LstAcceptedMiss
        {
            get { return m_lstAcceptedMiss; }
            set { m_lstAcceptedMiss = value; }
        }

        public List<int> LstCompletedMissId
        {
            get { return m_lstCompletedMissId; }
            set { m_lstCompletedMissId = value; }
        }

        public MissionUtils MissUtils
        {
            get { return m_missUtils; }
        }

        public MissionNet MissNet
        {
            get { return m_missNet; }
        }

        public int CurrentTaskId
        {
            get { return m_currentTaskId; }
        }

        public NPCSymbol NpcSymbol
        {
            get { return m_npcSymbol; }
        }

        public NewAutoMissManager NewAutoMiss
        {
            get { return m_newAutoMiss; }
        }

        #endregion

        public static MissionManager Instance
        {
            get { return Singleton<MissionManager>.Instance; }
        }

        public int WillPlayMinishowId
        {
            get { return willPlayMinishowId; }
            set { willPlayMinishowId = value; }
        }

        /// <summary>
        /// 延迟函数
        /// </summary>
        public int DelayCounter
        {
            // Each read advances the counter before returning it, so after setting it to 0
            // successive reads give 5, 10 and 15; any read, including one made only for logging,
            // moves it on.
            get
            {
                m_delayCounter += delayDelta;
                return m_delayCounter;
            }
            set { m_delayCounter = value; }
        }

        /// <summary>
        /// 弹出任务说明框的回调函数
        /// </summary>
        public delegate void ShowTypeThreeDelegate(string cmd, Action act = null);

        /// <summary>
        /// The public field and the ShowThreeDelegate property expose the same delegate; it stays
        /// null until other code assigns it.
        /// </summary>
        public ShowTypeThreeDelegate m_showTypeThreeDelegate;

        public ShowTypeThreeDelegate ShowThreeDelegate
        {
            get { return m_showTypeThreeDelegate; }
            set { m_showTypeThreeDelegate = value; }
        }


        /// <summary>
        /// The helpers are created before the lists and the signal hooks; the signal handlers
        /// assume the lists exist, so they depend on this method having run.
        /// </summary>
        public override void Initialize()
        {
            m_missUI = new MissionUI(this);
            m_missNet = new MissionNet(this);
            m_missUtils = new MissionUtils(this);
            m_npcSymbol = new NPCSymbol(this);
            m_newAutoMiss = new NewAutoMissManager();

            m_lstAcceptedMiss = new List<Mission>();
            m_lstCompletedMissId = new List<int>();
            m_lstNewestBranchMiss = new List<int>();
            Singleton<NPCShop>.Instance.Initialize();

            // From here the manager reacts to accept, complete and progress signals, to character
            // death, to scene entry and to quitting to login.
            Sig.mission.slot_AddNewAcceptTask += OnAddNewAcceptTask;
            Sig.mission.slot_AddNewCompleteTask += OnAddCompleteTask;
            Sig.mission.slot_UpdateAcceptTask += OnUpdateAcceptTask;
            Sig.scene.slot_RoleDead += OnRoleDead;
            Sig.scene.slot_EnterScene += OnEnterScene;
            Sig.scene.slot_QuitToLogin += OnQuitToLogin;
        }

        /// <summary>
        /// Clears the three lists and the npc id, and asks the utility and network helpers to drop
        /// their data; the signal subscriptions, m_npcCode and m_currentTaskId keep their values.
        /// </summary>
        public override void Uninitialize()
        {
            m_lstAcceptedMiss.Clear();
            m_lstCompletedMissId.Clear();
            m_lstNewestBranchMiss.Clear();
            m_missUtils.Uninitialize();
            m_npcId = 0;
            m_missNet.ClearData();
        }

        /// <summary>
        /// 去登陆界面为FALSE，第一个场景为TRUE
        /// </summary>
        /// <param name="mapId"></param>
        private void OnEnterScene(int mapId)
        {
            m_canLoadTracePanel = true;

            Mapsetting mapInfo = Mapsetting.Get(mapId);
            // A missing map setting counts as a non-auto-instance map, so the check still runs;
            // only an AutoInstance map skips it.
            if (mapInfo == null || mapInfo.GetMapType() != TMapType.MapType_AutoInstance)
            {
                CheckShouldGoOnMission();
            }
        }

        private void OnQuitToLogin()
        {
            m_canLoadTracePanel = false;
        }

        /// <summary>
        /// Acts only on maps whose type is neither Role nor Instance: it stops the local player's
        /// current action, sets the break-skill flag, erases combat state and empties the mission
        /// sub-goal queue. A missing scene, map setting, controller, PlayerController or blackboard
        /// makes it do nothing.
        /// </summary>
        private void CheckShouldGoOnMission()
        {

            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                Mapsetting mapInfo = Mapsetting.Get(scene.mapId);
                if (mapInfo != null && mapInfo.GetMapType() != TMapType.MapType_Role 
                                                    && mapInfo.GetMapType() != TMapType.MapType_Instance)
                {
                    PelroTo.ActionCmdController ctrl = scene.GetLocalPlayerController();
                    if (ctrl != null)
                    {
                        PlayerController playerCon = ctrl as PlayerController;
                        if (playerCon != null)
                        {
                            PelnoTra.PlayerBT.Blackboard localPlayerBlackboard = playerCon.blackboard;

                            if (localPlayerBlackboard != null)
                            {
                                //停止启动时的进图跑向出生点
                                if (localPlayerBlackboard.controller != null)
                                {
                                    localPlayerBlackboard.controller.StopAction();
                                }

                                // Runs even when the blackboard has no controller, so combat and
                                // queued mission steps are cleared in both cases.
                                localPlayerBlackboard.Write_BreakSkillFlag(true);
                                localPlayerBlackboard.EraseCombat();
                                localPlayerBlackboard.Clean_MissSubGoleQue();
                            }

                        }

                    }

                }
            }

        }

        /// <summary>
        /// 角色死亡
        /// </summary>
        /// <param name="character"></param>
        /// <param name="deadMsg"></param>
        void OnRoleDead(Character character, Character.DeadInfo deadMsg)
        {
            //清理挂机任务输出中的标签
            if (character != null)
            {
                // Only the local player's death touches the blackboard; the deaths of other
                // characters are ignored.
                if (character.IsLocalPlayer())
                {
                    LocalPlayer localPlayer = character as LocalPlayer;
                    PlayerController playerCtrl = localPlayer.actionCmdController as PlayerController;
                    playerCtrl.blackboard.Clean_AllAutoMissFlag();
                }
            }
        }

        /// <summary>
        /// 初始化任务
        /// </summary>
        /// <param name="missId"></param>
        public Mission InitializeMission(int missId)
        {
            // Passes false as the factory's second argument; a null result from the factory is
            // passed on as null.
            Mission miss = MissionSimpleFactory.CreateMission(missId, false);
            if (miss == null)
            {
                return null;
            }
            return miss;
        }

        /// <summary>
        /// 获取已接受的任务
        /// </summary>
        /// <param name="missId"></param>
        public Mission GetAcceptedMissionById(int missId)
        {
            // Linear search in acceptance order that returns the first mission with that id, or
            // null.
            Mission mission = m_lstAcceptedMiss.Find(t =>
            {
                return t.GetMissionId() == missId;
            });
            return mission;
        }
        /// <summary>
        /// 在位面中能否播放剧情
        /// </summary>
        /// <returns></returns>
        public bool PlayCutsceneInPlanes(Mapsetting s)
        {
            // Returns true only when every condition holds: the mission stored as
            // CurrentPlaneMissionId is accepted, its target is a planes instance whose map is
            // s.id, its task has a cutscene, a scene is active, the cutscene's level name is empty
            // or equals the level of s, the first-enter cutscene has not played yet, and Load
            // succeeds. Every other path returns false, including a cutscene that has already
            // played.
            int mapId = s.id;

            Mission msg = GetAcceptedMissionById(CurrentPlaneMissionId);
            if (msg != null)
            {
                var missTarget = msg.MissTargetType;
                var mpTarget = missTarget as BasePlanesInstanceType;
                if (mpTarget != null)
                {
                    if (mpTarget.GetTargetMapId() == mapId)
                    {
                        Database.TaskNew taskNewInfo = msg.GetTaskNewInfo();
                        string cutscene = taskNewInfo.cutscene;
                        if (!string.IsNullOrEmpty(cutscene))
                        {
                            USCutscene uCutscene = UniSingleton<USCutscene>.Instance;
                            Scene aScene = WorldState.activeScene;
                            if (aScene != null)
                            {
                                string levelName = USCutscene.ParseLevelName(cutscene);
                                if (!string.IsNullOrEmpty(levelName) && s.GetLevelName() != levelName)
                                {
                                    return false;
                                }
                                if (!USCutscene.HasPlayedTheFirstEnterCutscene(cutscene))
                                {
                                    bool res = uCutscene.Load(cutscene);
                                    if(res)
                                    {
                                        // Marked only after a successful load, so a failed load
                                        // leaves the cutscene eligible on the next attempt.
                                        USCutscene.MarkTheFirstEnterCutsceneAsPlayed(cutscene);
                                    }
                                    return res;
                                }
                               
                            }
                        }

                    }

                }
            }
            return false;
            

        }
        

        /// <summary>
        /// 接受任务(此回调应该只由主角接到任务信息，客户端即使处理）
        /// </summary>
        /// <param name="missId"></param>
        public void OnAddNewAcceptTask(int missId)
        {
            // Builds the mission, decides when bornCallback may run, and registers the mission
            // only inside that callback.
            Mission mission = InitializeMission(missId);
            if (mission == null)
                return;
            Database.TaskNew currentTask = Database.TaskNew.Get(missId);
            // Only main missions overwrite m_currentTaskId, and they do so at once, before any
            // cutscene plays.
            if (mission is MainMission)
            {
                m_currentTaskId = missId; //缓冲主线任务 用于有些主线任务点击屏幕后自动执行的
            }

            // Everything that makes the mission live is put in this callback so it can run after a
            // cutscene: the mission joins the accepted list, reacts to being accepted, has its
            // textures and sounds prepared, and NewTaskAccepted is emitted last so listeners
            // already find the mission in the list.
            Action bornCallback = () =>
            {
                // add to existed mission list
                m_lstAcceptedMiss.Add(mission);

                mission.ActOnAcceptedTask();

                //加入任务的UI及音效
                List<Database.TaskNew> lstTask = new List<Database.TaskNew>();
                lstTask.Add(currentTask);
                List<string> loadres_texture_arr = MissionUtils.GetTextureOfTasks(lstTask);
                int i;
                for (i = 0; i < loadres_texture_arr.Count; i++)
                {
                    // The manager keeps no reference to the loaded texture, because the callback
                    // unloads each one as soon as it arrives.
                    TextureLoader.AsyncLoadTexture(loadres_texture_arr[i], retObject =>
                    {
                        Texture2D tex = retObject as Texture2D;
                        TextureLoader.UnloadTexture(ref tex);
                    });
                }
                List<string> loadres_SFX_arr = MissionUtils.GetSoundOfTasks(lstTask);
                // Unlike the texture loop, this loop's condition also accepts a null sound list.
                for (i = 0; loadres_SFX_arr != null && i < loadres_SFX_arr.Count; i++)
                {
                    UniSoundSystem.sharedInstance.PrepareSoundFX(loadres_SFX_arr[i], true);
                }
                // Only the configured beginning mission triggers talking to the fixed NPC id.
                if (missId == TaskNew.beginMissId)
                {
                    MissionUtils.TalkToNpc(343);
                }


                Sig.mission.emit_NewTaskAccepted();
            };

            // USCutsceneAPI, cutscene will be played when mission is accepted.
            USCutscene uCutscene = UniSingleton<USCutscene>.Instance;
            // While a cutscene is playing, loading or already loaded, the callback is queued on
            // onFinished instead of starting another cutscene.
            if (uCutscene.isPlaying || uCutscene.isLoading || uCutscene.isLoaded)
            {
                uCutscene.onFinished += bornCallback;
            }
            else
            {
                // Escort targets skip the accept cutscene and go straight to bornCallback.
                if (currentTask.target_type != (int)EnumOfMissTargetType.Escort) // 护送任务不进这里
                {
                    string cutscene = currentTask.cutscene;
                    // Plays only a cutscene that matches the current level and has not yet played
                    // as a first-enter cutscene. It is marked as played only when LoadAndPlayToEnd
                    // reports success, and the method returns either way, leaving bornCallback to
                    // the cutscene call.
                    if (USCutscene.IsMatchCurrentLevel(cutscene) && !USCutscene.HasPlayedTheFirstEnterCutscene(cutscene))
                    {
                        bool res = uCutscene.LoadAndPlayToEnd(currentTask.cutscene, bornCallback);
                        if (res)
                        {
                            USCutscene.MarkTheFirstEnterCutsceneAsPlayed(cutscene);
                        }
                        return;
                    }
                }
                // Reached when no cutscene applies, so the mission is registered at once.
                bornCallback();
            }
        }

        /// <summary>
        /// 每次更新任务信息
        /// </summary>
        /// <param name="missProcess"></param>
        public void OnUpdateAcceptTask(acceptedBaseTask missProcess)
        {
            //设置需要停止自动攻击
            Mission mission = GetAcceptedMissionById(missProcess.m_taskID);
            // Progress for an id that is not in the accepted list is dropped.
            if(mission != null )
            {
                //更改接收完成数量进度条
                mission.ActOnUpdateTask(missProcess);
                // Reads the local player's blackboard from the active scene; this path expects an
                // active scene whose local controller is a PlayerController.
                PelnoTra.PlayerBT.Blackboard localPlayerBlackboard = (WorldState.activeScene.GetLocalPlayerController() as PlayerController).blackboard;
                EnumOfMissTargetType type = mission.GetMissTargetType();
                // For collect and usable-object targets the handling and wait-for-answer flags are
                // cleared, so the player is not left waiting on an object that is gone, for
                // example one taken by another player.
                if (type == EnumOfMissTargetType.Collect || type == EnumOfMissTargetType.UseableObj)
                {
                    //若收集物已被其他玩家收集
                    localPlayerBlackboard.IsHandlingMissObj = false;
                    localPlayerBlackboard.IsWaitForAnswer = false;                  
                }

                //若该任务已被完成则直接删除
                if (localPlayerBlackboard.QueSubGole.Count > 0)
                {
                    SubGole peekSubGole = localPlayerBlackboard.QueSubGole.Peek();
                    // When the next sub-goal is a collection or usable-object step, its target
                    // code is reset to 0, which drops the object it was aimed at.
                    if (peekSubGole is TargetCollection || peekSubGole is TargetUseableObj)
                    {
                        localPlayerBlackboard.AutoMissTargetCode = 0;
                    }
                }

                // The mission is non-null here, so CanSubmitTask comes down to
                // mission.IsMissionCompleted(); the signal fires on every update that finds the
                // mission completed, not just the first.
                if (CanSubmitTask(mission.GetMissionId()))
                {
                    Sig.mission.emit_MissionCompleted();
                }
            }
        }

        /// <summary>
        /// 加入已完成的任务
        /// </summary>
        /// <param name="missId"></param>
        public void OnAddCompleteTask(int missId)
        {
            // Id 0, and any id with no accepted mission, is ignored.
            if (missId == 0)
                return;
            Mission mission = GetAcceptedMissionById(missId);
            if (mission == null)
                return;
            //转接下一个任务
            mission.ActOnCompletMiss();

            //取消任务的UI及音效
            TaskNew currentTask = TaskNew.Get(missId);
            List<Database.TaskNew> lstTask = new List<Database.TaskNew>();
            lstTask.Add(currentTask);
            List<string> loadres_SFX_arr = MissionUtils.GetSoundOfTasks(lstTask);
            for (int i = 0; loadres_SFX_arr != null && i < loadres_SFX_arr.Count; i++)
            {
                // Clears the immortal flag on each of the task's sound effects that were prepared
                // when the task was accepted.
                UniSoundSystem.sharedInstance.SetSoundFXImmortal(loadres_SFX_arr[i], false);
            }
        }

        public void OnLS2U_DeleteAcceptTask(BaseMessage msg)
        {
        }

        
        /// <summary>
        /// 将任务加入完成过的任务列表
        /// </summary>
        /// <param name="miss"></param>
        public void AddCompletedMission(Mission miss)
        {
            if (miss != null)
            {
                // There is no duplicate check, so adding the same mission twice stores its id
                // twice; IsMissionCompleted still gives the same answer.
                LstCompletedMissId.Add(miss.GetMissionId());
            }
            
        }

        /// <summary>
        /// 从已经接受的任务中移除
        /// </summary>
        /// <param name="miss"></param>
        public void RemoveAcceptedMission(Mission miss)
        {
            // A mission without MissProgress is not removed, and removal is by reference, so a
            // different Mission instance with the same id stays in the list.
            if (miss != null && miss.MissProgress != null)
            {
                if (!m_lstAcceptedMiss.Remove(miss))
                {

                }

            }
            
        }
        /// <summary>
        /// 查看是否已经完成该系列任务
        /// </summary>
        public bool HasGroupCompleted(int groupId)
        {
            // A null task list returns false, and an empty one skips the loop and returns true.
            // For a group of tasks 11, 12 and 13 where only 11 and 12 are completed, the check
            // stops at 13 and returns false.
            List<TaskNew> taskArr = TaskNew.GetOrderedNewTaskByGroupId(groupId);
            if (taskArr == null)
            {
                return false;
            }
            for (int i = 0; i < taskArr.Count; i++)
            {
                if (IsMissionCompleted(taskArr[i].id) == false)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 检查任务是否完成（不论是否接受任务）
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool IsMissionCompleted(int taskId)
        {
            // Find returns the default 0 when no id matches. With ids 5 and 7 stored, asking for 7
            // returns true and asking for 9 returns false.
            int findTask = m_lstCompletedMissId.Find(t => {return t == taskId; });
            return findTask != 0;
        }
        /// <summary>
        /// 是否接受了任务
        /// </summary>
        /// <param name="missId"></param>
        /// <returns></returns>
        public bool IsMissionAccepted(int taskId)
        {
            Mission mission = GetAcceptedMissionById(taskId);
            return mission != null;
        }
        /// <summary>
        /// 查看任务是否可接
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public bool IsMissionAvailable(Database.TaskNew task)
        {
            return true;
        }
        /// <summary>
        /// npcId对应的怪是否是活动怪
        /// </summary>
        public bool IsEpicMissMonster(int monsterId)
        {
            Mission miss = null;
            // True only when the first accepted kill mission that targets this monster is an
            // EpicMission.
            return IsMissionMonster(monsterId, out miss) && miss is EpicMission;
        }
        public bool IsEpicMissionObject(int objID, int targetType)
        {
            Mission miss = null;
            // True only when the first uncompleted mission found for this object is an
            // EpicMission.
            return IsMissionObject(objID, targetType, out miss) && miss is EpicMission;
        }
        public bool IsEpicNpc(int id)
        {
            // The answer comes from the first talk or planes-instance mission whose target id
            // equals id; any later epic mission with the same target is not checked.
            for (int i = 0; i < LstAcceptedMiss.Count; i++)
            {
                if (LstAcceptedMiss[i].GetMissTargetType() == EnumOfMissTargetType.TalkToNpc || LstAcceptedMiss[i].GetMissTargetType() == EnumOfMissTargetType.PlanesInstance)
                {
                    if (LstAcceptedMiss[i].GetTargetId() == id)
                    {
                        return LstAcceptedMiss[i] is EpicMission;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 是否对应待完成的需要杀怪的活动任务
        /// </summary>
        public bool IsMissionMonster(int monsterId, out Mission miss)
        {
            for (int i = 0; i < LstAcceptedMiss.Count; i++)
            {
                // Only KillAndCollect and KillMonster targets count; the first one whose target id
                // matches is returned, whether or not it is already complete.
                if (LstAcceptedMiss[i].GetMissTargetType() == EnumOfMissTargetType.KillAndCollect || LstAcceptedMiss[i].GetMissTargetType() == EnumOfMissTargetType.KillMonster)
                {
                    if (LstAcceptedMiss[i].GetTargetId() == monsterId)
                    {
                        miss = LstAcceptedMiss[i];
                        return true;
                    }
                }
            }
            miss = null;
            return false;
        }

        public bool IsMissionMonsterForHUD(int monsterId, out Mission miss)
        {
            for (int i = 0; i < LstAcceptedMiss.Count; i++)
            {
                if (LstAcceptedMiss[i].GetMissTargetType() == EnumOfMissTargetType.KillAndCollect || LstAcceptedMiss[i].GetMissTargetType() == EnumOfMissTargetType.KillMonster)
                {
                    // Same search as IsMissionMonster, but it skips missions that can already be
                    // submitted, so finished kill targets are not reported to the HUD.
                    if (LstAcceptedMiss[i].GetTargetId() == monsterId
                        && !LstAcceptedMiss[i].CanMissSubmit()) //没有完成的任务
                    {
                        miss = LstAcceptedMiss[i];
                        return true;
                    }
                }
            }
            miss = null;
            return false;
        }

       

        /// <summary>
        /// 是否对应待完成的活动任务(活动采集、使用物品)
        /// </summary>
        public bool IsMissionObject(int objID, int targetType, out Mission miss)
        {
            List<Mission> lstMiss = null;
                // The missions that need objects of targetType come from MissionUtils, and the
                // list is used without a null check.
                lstMiss = m_missUtils.GetAllNeedObjMissions(targetType);
            if (lstMiss.Count == 0)
            {
                miss = null;
                return false;
            }
            // The object id sits in the third target parameter (index 2) and must parse as an
            // unsigned 32-bit number; for example, the parameter "1024" matches objID 1024.
            int missionObjIndex = 2;
            Mission mission = lstMiss.Find( t => 
            {
                return (long)(ulong)uint.Parse(t.GetTaskNewInfo().m_lstTargetPara[missionObjIndex]) == objID;
            });

            // Only the first match is checked, so if that mission is already completed the method
            // returns false even when another mission needs the same object.
            if (mission != null)
            {
                if (!mission.IsMissionCompleted())
                {
                    miss = mission;
                    return true;
                }
            }
            miss = null;
            return false;
        }

        /// <summary>
        /// 任务是否可提交
        /// </summary>
        /// <param name="missId"></param>
        public bool CanSubmitTask(int missId)
        {
            Mission mission = GetAcceptedMissionById(missId);
            if(mission == null)
            {
                // A mission that is not accepted counts as submittable.
                return true;
            }
            return mission.IsMissionCompleted();
        }
        /// <summary>
        /// 玩家主动点击跑任务
        /// </summary>
        /// <param name="missionId"></param>
        public void ActOnClickTraceButton(int missId)
        {
            Mission missionAccepted = GetAcceptedMissionById(missId);
            // Three cases: a mission that is neither accepted nor completed gets an accept request
            // with 0u as the second argument; an accepted mission regenerates its sub-goals; a
            // mission that is completed but not accepted gets nothing.
            if (missionAccepted == null && IsMissionCompleted(missId) == false)
            {
                if (m_missNet != null)
                    m_missNet.RequestAcceptMiss(missId, 0u);
            } 
            else if(missionAccepted != null)
            {
                missionAccepted.GenSubGole();
            }
        }

        /// <summary>
        /// 将任务加入已接受的任务列表
        /// </summary>
        /// <param name="miss"></param>
        public void AddMissionToAcceptedList(Mission miss)
        {
            // Adds the mission directly, without the cutscene handling, resource preparation and
            // signal of OnAddNewAcceptTask.
            LstAcceptedMiss.Add(miss);
        }
        /// <summary>
        /// 查看已经有的任务中是否有任务是找NPC谈话
        /// </summary>
        /// <param name="npcId"></param>
        /// <returns></returns>
        public Mission GetAcceptedMissByNpcId(int npcId)
        {
            // Returns the first accepted talk or planes-instance mission whose target id is npcId,
            // or null.
            return LstAcceptedMiss.Find ( t =>
            {
                return (t.GetMissTargetType() == EnumOfMissTargetType.TalkToNpc || t.GetMissTargetType() == EnumOfMissTargetType.PlanesInstance)
                && t.GetTargetId() == npcId;
            } );
        }

        /// <summary>
        /// 缓存当前场景触发的任务NpcCode
        /// </summary>
        /// <param name="npcCode"></param>
        public void CacheNpcCode(ulong npcCode)
        {
            m_npcCode = npcCode;
        }
        /// <summary>
        /// 取得当前场景的NpcCode
        /// </summary>
        /// <returns></returns>
        public ulong GetCachedNpcCode()
        {
            return m_npcCode;
        }
        /// <summary>
        /// 获取对应场景的NPCID
        /// </summary>
        /// <returns></returns>
        public int GetCachedNpcId()
        {
            return m_npcId;
        }
        /// <summary>
        /// 设置当前任务id(NpcTalk)
        /// </summary>
        /// <param name="taskId"></param>
        public void SetCurrentTaskId(int taskId)
        {
            m_currentTaskId = taskId;
        }
        /// <summary>
        /// 副本任务
        /// </summary>
        /// <param name="mapId"></param>
        /// <returns></returns>
        public Mission GetInstanceMissionByMapId(int mapId)
        {
            // Returns the first accepted mission, in acceptance order, that is either an instance
            // mission whose target id equals mapId or a planes-instance mission whose target map
            // is mapId; returns null otherwise.
            for (int i = 0; i < LstAcceptedMiss.Count; i++)
            {
                if (LstAcceptedMiss[i].GetMissTargetType() == EnumOfMissTargetType.Instance 
                    && LstAcceptedMiss[i].GetTargetId() == mapId)
                {
                    return LstAcceptedMiss[i];
                }

                if (LstAcceptedMiss[i].GetMissTargetType() == EnumOfMissTargetType.PlanesInstance)
                {
                    BasePlanesInstanceType planeTarget = LstAcceptedMiss[i].MissTargetType as BasePlanesInstanceType;
                    if (planeTarget.GetTargetMapId() == mapId)
                    {
                        return LstAcceptedMiss[i];
                    }
                }
                else if(LstAcceptedMiss[i].GetMissTargetType() == EnumOfMissTargetType.PlanesInstance)
                {
                    BasePlanesInstanceType mpTarget = LstAcceptedMiss[i].MissTargetType as BasePlanesInstanceType;
                    
                    if (mpTarget.GetTargetMapId() == mapId)
                    {
                        return LstAcceptedMiss[i];
                    }
                }

            }
            return null;
        }
        /// <summary>
        /// 获取已接取的活动任务
        /// </summary>
        /// <returns></returns>
        public List<Mission> GetAcceptedEpicMissions()
        {
            // FindAll returns a new list, so changing the result does not change the accepted
            // list, but the Mission objects in it are shared.
            return m_lstAcceptedMiss.FindAll(t =>
            {
                return t is EpicMission;
            });
        }
        /// <summary>
        /// 获取已接取的任务
        /// </summary>
        /// <returns></returns>
        public List<Mission> GetAcceptedCirularMissions()
        {
            // The is test also matches subclasses of CircularMission.
            return m_lstAcceptedMiss.FindAll(t =>
            {
                return t is CircularMission;
            });
        }
        public List<Mission> GetNewYearMissions()
        {
            // Same filter for NewYearMission; the result is a new list that holds the shared
            // mission objects.
            return m_lstAcceptedMiss.FindAll(t =>
            {
                return t is NewYearMission;
            });
        }

        /// <summary>
        /// 获取已接收的主线任务
        /// </summary>
        /// <returns></returns>
        public List<Mission> GetAcceptedMainMissions()
        {
            // The is test also matches subclasses of MainMission.
            return m_lstAcceptedMiss.FindAll(t =>
            {
                return t is MainMission;
            });
        }
    }
}
