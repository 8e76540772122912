/*
 * Drives the mission UI for a MissionManager. It decides which main, epic, cycle and branch trace
 * panels to show, builds the models for NPC dialogue and scripted show panels, and plays the
 * chapter-complete, planes and ripple effects. Panels come from the SinglePanelMgr singleton, and
 * show panels and the chapter effect are queued on ShowEffectUIController rather than opened
 * directly. Several openings are deferred by a coroutine that waits for the end of the frame, so a
 * close requested in the same call runs before the new content is built. The button table filled
 * in the constructor is read by GenNewDiaModel, and m_isMissEffectDelayed links
 * PlayMissionCompleteEffect to a later DelayShowMissEffect call.
 */
using Common;
using Database;
using UnityEngine;
using System;
using System.Collections.Generic;
using PelnoTra;

namespace NewMission
{
    public class MissionUI
    {
        /// <summary>
        /// Task type value that ShowTraceMainMission accepts for the main trace panel.
        /// </summary>
        private const int mainTaskTypeNum = 0;
        private const int branchTaskTypeNum = 1;
        private const float DelayRequestMissionTime = 1f;
        /// <summary>
        /// Portrait prefix used by GenShowOneModel, while GenShowTwoModel uses the full Textures
        /// path below.
        /// </summary>
        private const string headPathPre = "NpcShow_";
        private const string npcImagePathPre = "Textures/Image_npc/NpcShow_";
        private const string ChapCompleteVFXPath = "eternal/g_8";
        /// <summary>
        /// Owning manager that supplies mission lists, network requests and the current task id;
        /// Uninitialize sets it to null.
        /// </summary>
        private MissionManager m_missManager;
        /// <summary>
        /// NPC id compared in OpenNewDialoguePanel to tell whether the open dialogue panel belongs
        /// to a different NPC.
        /// </summary>
        private UInt32 m_oldNpcId;
        /// <summary>
        /// Set when the chapter-complete effect is held back on a hostility map;
        /// DelayShowMissEffect plays it once and clears it.
        /// </summary>
        private bool m_isMissEffectDelayed = false;

        /// <summary>
        /// Maps an NPC button type value to its label and click handler; filled in the constructor
        /// and looked up for each value of an NPC's button_type in GenNewDiaModel.
        /// </summary>
        private  Dictionary<int, NpcButtonInfo> m_npcBtnToInfokPair = 
            new Dictionary<int, NpcButtonInfo>();

        private delegate void BtnCallBack(GameObject go);
        /// <summary>
        /// Registers the seven dialogue button types 1, 2, 4, 8, 16, 32 and 64, each with a
        /// localized label and the handler run on click.
        /// </summary>
        public MissionUI(MissionManager manager)
        {
            m_missManager = manager;
            AddBtnCallBackType(1, Locale.TextManager.GetText_S(Locale.TextDef.NewNpcDia_IsShop), NewNpcDialoguePanel.OnOpenStore);
            AddBtnCallBackType(2, Locale.TextManager.GetText_S(Locale.TextDef.NewNpcDia_IsWarehouse), (GameObject go) =>
            {
                Singleton<SinglePanelMgr>.Instance.StoragePanel(manager.NpcCode);
            });
            AddBtnCallBackType(4, Locale.TextManager.GetText_S(Locale.TextDef.NewNpcDia_IsQA), (GameObject go) =>
            {
                // Closes the dialogue panel, then starts the daily activity whose type is
                // button_para1 of the NPC currently held in NewNpcDialoguePanel.m_model.
                var panel = Singleton<SinglePanelMgr>.Instance.NewNpcDiaPanel;
                panel.OnClosePanel(null);
                int dailyType = Database.Npc.Get((int)NewNpcDialoguePanel.m_model.NpcId).button_para1;
                Singleton<Daily.DailyManager>.Instance.StartDaily(dailyType); 
            }); 
            AddBtnCallBackType(8, Locale.TextManager.GetText_S(Locale.TextDef.NewNpcDia_IsLuckDraw), (GameObject go) =>
            {
                // The dialogue panel is closed before the lucky draw check, so it closes even when
                // no lucky panel opens.
                var panel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                panel.OnClosePanel(null);
                if (LuckyCoinLogic.CheckLockyDraw())
                {
                    Singleton<SinglePanelMgr>.Instance.GetLuckyIconPanel();//允许显示好运金币图标则打开面板
                }
            });
            AddBtnCallBackType(16, Locale.TextManager.GetText_S(Locale.TextDef.NewNpcDia_MagicExchange), (GameObject go) =>
            {
                var panel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                panel.OnClosePanel(null);
                //魔晶兑换
                Singleton<SinglePanelMgr>.Instance.GetResExchangePanel(ResExchangeType.MagicCrystal);
            });
            AddBtnCallBackType(32, Locale.TextManager.GetText_S(Locale.TextDef.NewNpcDia_Tower), (GameObject go) =>
            {
                // Types 32 and 64 behave the same: they enter the copy map given by the NPC's
                // enter_map, skip the map change when the NPC has no database row, and close the
                // dialogue panel in either case.
                var npcId = (int)NewNpcDialoguePanel.m_model.NpcId;
                var npc = Database.Npc.Get(npcId);
                int mapId;
                if (npc != null)
                {
                    mapId = npc.enter_map;
                    Scene.EnterCopyMap(mapId);
                }
                var panel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                panel.OnClosePanel(null);
            });
            AddBtnCallBackType(64, Locale.TextManager.GetText_S(Locale.TextDef.NewNpcDia_Affliction), (GameObject go) =>
            {
                var npcId = (int)NewNpcDialoguePanel.m_model.NpcId;
                var npc = Database.Npc.Get(npcId);
                int mapId;
                if (npc != null)
                {
                    mapId = npc.enter_map;
                    Scene.EnterCopyMap(mapId);
                }
                var panel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                panel.OnClosePanel(null);
            });
        }

        /// <summary>
        /// Drops the manager reference and empties the button table, so the constructor's
        /// registrations are gone afterwards.
        /// </summary>
        public void Uninitialize()
        {
            m_missManager = null;
            m_npcBtnToInfokPair.Clear();
        }

        public void AddBtnCallBackType(int type, string btnName, UIEventListener.VoidDelegate callback)
        {
            // The first registration for a type wins, and a later call with the same type is
            // ignored without error.
            if (!m_npcBtnToInfokPair.ContainsKey(type))
            {
                 m_npcBtnToInfokPair.Add(type, new NpcButtonInfo(btnName, callback));
            }
        }

        /// <summary>
        /// Queues the chapter-complete effect at once unless the active scene's map is a hostility
        /// map, in which case it only raises m_isMissEffectDelayed; with no active scene nothing is
        /// queued or deferred.
        /// </summary>
        public void PlayMissionCompleteEffect()
        {
            var currentScene = WorldState.activeScene;
            if (currentScene != null)
            {
                Mapsetting mapInfo = Mapsetting.Get(currentScene.mapId);
                // Mapsetting.Get is checked for null here, as in LoadTracePanel.
                if (mapInfo != null && mapInfo.GetMapType() == TMapType.TMap_Hostility)
                {
                    m_isMissEffectDelayed = true;
                }
                else
                {
                    ShowMissEffect();
                }
                
            }
        }

        /// <summary>
        /// Plays a deferred chapter-complete effect at most once per deferral, because the flag is
        /// cleared after queuing.
        /// </summary>
        public void DelayShowMissEffect()
        {
            if (m_isMissEffectDelayed)
            {
                ShowMissEffect();
                m_isMissEffectDelayed = false;
            }
        }

        /// <summary>
        /// The effect is not drawn here; a ChapterCompleted entry is queued for
        /// ShowEffectUIController.
        /// </summary>
        private void ShowMissEffect()
        {
            ShowEffectNeedInfo showInfo = new ShowEffectNeedInfo();
            showInfo.type = ShowType.ChapterCompleted;
            ShowEffectUIController.Instance.AddShowType(showInfo);
        }

        /// <summary>
        /// Coroutine that restores mission tracking. It polls at every end of frame until the
        /// manager reports CanLoadTracePanel, then picks the main mission to trace, loads the epic
        /// and branch traces, and hides the trace panels on hostility maps.
        /// </summary>
        public System.Collections.IEnumerator LoadTracePanel()
        {
            while(!m_missManager.CanLoadTracePanel)
            {
                yield return new WaitForEndOfFrame();
            }
            
            
            Mission defaultMiss = m_missManager.GetAcceptedMissionById(TaskNew.beginMissId);
            // For a fresh character, with nothing completed and the first mission not accepted,
            // its trace is shown, an accept request with 0 is sent and it becomes the current
            // task; epic and branch traces are not loaded in this case.
            if (m_missManager.LstCompletedMissId.Count == 0 && defaultMiss == null)
            {
                ShowTraceMainMission(TaskNew.beginMissId);
                m_missManager.MissNet.RequestAcceptMiss(TaskNew.beginMissId, 0);
                m_missManager.SetCurrentTaskId(TaskNew.beginMissId);
            }
            else
            {
                if(m_missManager.LstCompletedMissId.Count > 0)
                {
                    // The next main task is the one following the highest main mission id among
                    // the completed ones.
                    TaskNew nextTask = TaskNew.GetNextMainNewTask(
                        m_missManager.MissUtils.GetMaxMainMissIdInList(m_missManager.LstCompletedMissId));
                    if (nextTask != null)
                    {
                        Mission miss = null;
                        if (m_missManager.LstAcceptedMiss != null)
                        {
                            miss = m_missManager.GetAcceptedMissionById(nextTask.id);
                            // When already accepted, the mission is shown with progress as current
                            // count over target, e.g. 3 of 10 gives 0.3.
                            if (miss != null && nextTask.id == miss.GetMissionId())
                            {
                                ShowTraceMainMission(nextTask.id);
                                TraceMissionPanel tracePanel = Singleton<SinglePanelMgr>.Instance.GetMainTracePanel();
                                if (tracePanel != null)
                                {
                                    tracePanel.SetProgressPercent((float)miss.MissTargetType.GettaskProcess() / (float)miss.MissTargetType.GetTargetAimCount());
                                }
                            }
                            else
                            {
                                // When not accepted yet, acceptance is requested and the trace is
                                // shown without a progress value.
                                m_missManager.MissNet.RequestAcceptMiss(nextTask.id, 0);
                                ShowTraceMainMission(nextTask.id);
                            }
                        }
                        // The current task id is set even when LstAcceptedMiss is null and no
                        // trace was shown.
                        m_missManager.SetCurrentTaskId(nextTask.id);
                    }

                }
                else if(m_missManager.LstCompletedMissId.Count == 0 && defaultMiss != null)
                {
                    ShowTraceMainMission(defaultMiss.GetMissionId());
                    m_missManager.SetCurrentTaskId(defaultMiss.GetMissionId());
                }
                
                LoadEpicMissionTrace();

                // A sub-branch from the accepted missions is preferred, and the plain branch
                // lookup runs only when that returns 0; 0 from both means no branch trace.
                int branchMiss = m_missManager.MissUtils.GetCanSubBranchFromAcceptedMiss();
                if (branchMiss != 0)
                {
                    ShowTraceBranchMission(branchMiss);
                }
                else
                {
                    branchMiss = m_missManager.MissUtils.GetBranchFromAcceptedMiss();
                    if (branchMiss != 0)
                    {
                        ShowTraceBranchMission(branchMiss);
                    }
                }
            }

            // On hostility maps the trace panels are hidden through SetMissionPanelVisible, not
            // closed.
            var currScene = WorldState.activeScene;
            if (currScene != null)
            {
                Mapsetting mapInfo = Mapsetting.Get(currScene.mapId);
                if (mapInfo != null && mapInfo.GetMapType() == TMapType.TMap_Hostility)
                {
                    SetMissionPanelVisible(false);
                }
            }
        }

        /// <summary>
        /// Shows the trace for the epic mission that EpicMission.GetMinEpic picks from the accepted
        /// epics; OpenEpicTracePanel may still decline to open it.
        /// </summary>
        public void LoadEpicMissionTrace()
        {
            List<Mission> lst = m_missManager.GetAcceptedEpicMissions();
            if (lst.Count > 0)
            {
                Mission miss = EpicMission.GetMinEpic(lst);
                if (miss != null)
                {
                    OpenEpicTracePanel(miss.GetMissionId());
                }    
            }
        }

        /// <summary>
        /// The cycle trace yields to new-year missions: if any exist, nothing is opened.
        /// </summary>
        public void OpenCycleTracePanel()
        {
            if (m_missManager.GetNewYearMissions().Count > 0)
                return;

            List<Mission> lst = m_missManager.GetAcceptedCirularMissions();
            if (lst.Count > 0)
            {
                Mission miss = EpicMission.GetMinEpic(lst);
                // Reuses a cycle trace panel that TryGet finds, otherwise takes it from the
                // CycleTracePanel property; the mission id is stored on the panel before
                // SetContent runs.
                CycleTracePanel panel = Singleton<SinglePanelMgr>.Instance.TryGetCycleTracePanel();
                if (panel == null)
                {
                    panel = Singleton<SinglePanelMgr>.Instance.CycleTracePanel;
                }
                panel.m_missId = miss.GetMissionId();
                panel.SetContent(miss.GetMissionId());
            }
            
        }

        //开启主线任务追踪界面
        public void ShowTraceMainMission(int missId)
        {
            // Only tasks with m_task_type 0 fill the main trace panel; for a missing or non-main
            // task the main trace panel is closed, but only when GetMailPanel returns a panel.
            var task = TaskNew.Get(missId);
            if (task != null && task.m_task_type == mainTaskTypeNum)
            {
                Singleton<SinglePanelMgr>.Instance.MainTraceMissionPanel.SetContent(task, 0);
            }
            else
            {
                MailPanel mailPanel = Singleton<SinglePanelMgr>.Instance.GetMailPanel();
                if (mailPanel != null)
                {
                    Singleton<SinglePanelMgr>.Instance.MainTraceMissionPanel.CloseTracePanel(null);
                }
            }
        }

        public void ShowTraceBranchMission(int missId)
        {
        }

        /// <summary>
        /// Builds the dialogue model for an NPC and returns null unless both the database row for
        /// npcId and a PelnoTra.Npc entity with npcCode in the active scene exist.
        /// </summary>
        private NewNpcDiaModel GenNewDiaModel(UInt32 npcId, UInt64 npcCode)
        {
            Database.Npc data = Database.Npc.Get((int)npcId);
            PelnoTra.Npc entity = WorldState.activeScene.entities.Find(npcCode) as PelnoTra.Npc;
            if (data != null && entity != null)
            {
                NewNpcDiaModel model = new NewNpcDiaModel();
                model.NpcId = npcId;
                model.NpcCode = npcCode;
                model.Name = data.name;
                model.Content = data.commonTalk;
                model.HeadImage = data.npc_head.ToString();
                model.NpcPosition = entity.position;
                //随机取得一个npc话语：talk1, talk2
                int talkIndex = UnityEngine.Random.Range(0f, 1f) <= 0.5f ? 0 : 1;
                if (talkIndex == 0)
                {
                    if (!String.IsNullOrEmpty(data.npc_talk1))
                    {
                        model.NpcTalk = data.npc_talk1;
                    }
                    else
                    {
                        model.NpcTalk = data.npc_talk2;
                    }
                }
                else if (talkIndex == 1)
                {
                    if (!String.IsNullOrEmpty(data.npc_talk2))
                    {
                        model.NpcTalk = data.npc_talk2;
                    }
                    else
                    {
                        model.NpcTalk = data.npc_talk1;
                    }
                }

                //建立按钮数组
                List<int> lst = UnityUtils.DecimalNumDecompse(data.button_type);
                if (lst != null)
                {
                    for (int i = 0; i < lst.Count; i++)
                    {
                        // Each value that DecimalNumDecompse returns for button_type must be a key
                        // registered in the constructor, because the dictionary indexer throws
                        // otherwise; value 8 is added only when luckyCoinLogic.IsShowLuckDraw is
                        // true.
                        if (lst[i] != 8 || Singleton<PanelLogicManager>.Instance.luckyCoinLogic.IsShowLuckDraw)
                        {
                            //屏蔽掉祈福树
                            model.m_npcBtnInfo.Add(m_npcBtnToInfokPair[lst[i]]);
                        }
                    }
                    
                }
                return model;
            }
            return null;
        }

        /// <summary>
        /// Closes the open dialogue panel when switching to a different NPC, then builds the new
        /// one at the next end of frame; m_oldNpcId changes only when a panel was found to close.
        /// </summary>
        public void OpenNewDialoguePanel(UInt32 npcId, UInt64 npcCode)
        {
            if (m_oldNpcId != npcId)
            {
                var panel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                if (panel != null)
                {
                    panel.OnClosePanel(null);
                    m_oldNpcId = npcId;
                }
            }
            Common.Root.coro.StartCoroutine(OpenDialoguePanelNextFrame(npcId, npcCode));
        }

        private System.Collections.IEnumerator OpenDialoguePanelNextFrame(UInt32 npcId, UInt64 npcCode)
        {
            // Waiting lets the close requested in OpenNewDialoguePanel run before the static model
            // is replaced.
            yield return new UnityEngine.WaitForEndOfFrame();
            NewNpcDiaModel model = GenNewDiaModel(npcId, npcCode);
            if (model != null)
            {
                // The static model, which the button handlers also read, is set before the
                // NewNpcDiaPanel property is read; when GenNewDiaModel returns null the previous
                // model stays.
                NewNpcDialoguePanel.m_model = model;
                var npcPanel = Singleton<SinglePanelMgr>.Instance.NewNpcDiaPanel;
            }
        }

        public void OpenMissionPanel()
        {
            var panel = Singleton<SinglePanelMgr>.Instance.MissionPanel;
        }

        /// <summary>
        /// The epic trace yields to cycle and new-year missions, giving the order new-year, then
        /// cycle, then epic; otherwise an existing panel is reused or one is taken from the
        /// EpicTracePanel property.
        /// </summary>
        public void OpenEpicTracePanel(int taskId)
        {
            if (m_missManager.GetAcceptedCirularMissions().Count > 0 || m_missManager.GetNewYearMissions().Count > 0)
                return;

            EpicTracePanel panel = Singleton<SinglePanelMgr>.Instance.TryGetEpicTracePanel();
            if (panel == null)
            {
                panel = Singleton<SinglePanelMgr>.Instance.EpicTracePanel;
            }
            panel.m_missId = taskId;
            panel.SetContent(taskId);
        }

        public void OpenEpicMissPanel(int epicGroupId)
        {
            EpicMissPanel panel = Singleton<SinglePanelMgr>.Instance.EpicPanel;
            panel.CurrEpicGroupId = epicGroupId;
        }

        public void UpdateUIAfterSubAndAptMiss()
        {
        }

        /// <summary>
        /// Builds a single-portrait show model from the group's ShowOne rows, or returns null when
        /// the lookup returns null; an empty list yields a model with no entries.
        /// </summary>
        public ShowOneModel GenShowOneModel(int showGroupId)
        {
            List<ShowOne> lst = ShowOne.GetShowOneByGroupId(showGroupId);
            if (lst != null)
            {
                ShowOneModel model = new ShowOneModel();
                string talk = null;
                for (int i = 0; i < lst.Count; i++)
                {
                    string imagePath = null;
                    // Head 0 means the player's portrait, built from career times 1000 and the
                    // emotion, e.g. career 2 and emotion 3 give "NpcShow_2000_3"; any other head
                    // gives "NpcShow_" plus the head id.
                    if (lst[i].head == 0)
                    {
                        int career = PelnoTra.LPersistentData.props.GetBaseProp<Int32>(RolebaseAttribute.Career);
                        imagePath = StringUtils.CombineString(headPathPre, (career * 1000).ToString(), "_", lst[i].emotion.ToString());
                    }
                    else
                    {
                        imagePath = StringUtils.CombineString(headPathPre, lst[i].head.ToString());
                    }
                    // 取得注入的本尊名
                    string myName = PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);

                    // A showname_1 of "0" or empty is replaced by the player's name.
                    string name = ((!lst[i].showname_1.Equals("0") && !lst[i].showname_1.Equals(string.Empty)) ? lst[i].showname_1 : myName);

                    // show_wait is divided by 1000 before it is stored, e.g. 2000 becomes 2.
                    ShowOneData data = new ShowOneData(name, imagePath, lst[i].content, lst[i].show_wait / 1000);
                    model.m_lstData.Add(data);
                    model.m_groupId = showGroupId;

                    // The last row with a non-empty show_talk sets m_showTalk, which stays null if
                    // no row has one.
                    if (!string.IsNullOrEmpty(lst[i].show_talk))
                    {
                        talk = lst[i].show_talk;
                    }
                }
                model.m_showTalk = talk;
                return model;
            }
            return null; 
        }

        /// <summary>
        /// Works like GenShowOneModel but for two-sided show rows: portraits use the full Textures
        /// path, each entry keeps its side, and there is no wait time or talk line.
        /// </summary>
        public ShowTwoModel GenShowTwoModel(int showGroupId)
        {
            List<ShowTwo> lst = ShowTwo.GetShowTwoByGroupId(showGroupId);
            if (lst != null)
            {
                var model = new ShowTwoModel();
                model.LstData = new List<ShowTwoHalfImageData>();
                for (int i = 0; i < lst.Count; i++)
                {
                    string imagePath = null;
                    if (lst[i].head == 0)
                    {
                        int career = PelnoTra.LPersistentData.props.GetBaseProp<Int32>(RolebaseAttribute.Career);
                        imagePath = StringUtils.CombineString(npcImagePathPre, (career * 1000).ToString(), "_", lst[i].emotion.ToString());
                    }
                    else
                    {
                        imagePath = StringUtils.CombineString(npcImagePathPre, lst[i].head.ToString());
                    }
                    // 取得注入的本尊名
                    string myName = PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);

                    string name = ((!lst[i].name.Equals("0") && !lst[i].name.Equals(string.Empty)) ? lst[i].name : myName);

                    model.LstData.Add(new ShowTwoHalfImageData(lst[i].side, name, lst[i].content, imagePath));
                }
                return model;
            }
            return null; 
        }

        /// <summary>
        /// Closes the show-one panel only when GetShowOnePanel returns one.
        /// </summary>
        public void CloseShowOnePanel()
        {
            NpcShowOnePanel panel = Singleton<SinglePanelMgr>.Instance.GetShowOnePanel();
            if (panel != null)
            {
                panel.CloseShowOnePanel();
            }
        }

        /// <summary>
        /// The planes effects need the main trace panel; without it neither the margin nor the
        /// ripple and sound run.
        /// </summary>
        public void OpenPlanesEffect()
        {
            var mainTracePanel = Singleton<SinglePanelMgr>.Instance.GetMainTracePanel();
            if (mainTracePanel != null)
            {
                mainTracePanel.ShowPlanesMargin();
                AddRippleEffect(true);
            }
        }

        public void ClosePlanesEffect()
        {
            var mainTracePanel = Singleton<SinglePanelMgr>.Instance.GetMainTracePanel();
            if (mainTracePanel != null)
            {
                mainTracePanel.ClosePlanesMargin();
                AddRippleEffect(false);
            }
        }

        /// <summary>
        /// Waits for the end of frame, then queues a dialog-box show for the group; unlike
        /// OpenShowOnePanel, it does not close the current show-one panel first.
        /// </summary>
        public System.Collections.IEnumerator OpenMiniShow(int miniShowId)
        {
            yield return new UnityEngine.WaitForEndOfFrame();
            ShowOneModel model = m_missManager.MissUI.GenShowOneModel(miniShowId);
            if (model != null)
            {
                ShowEffectNeedInfo showInfo = new ShowEffectNeedInfo();
                showInfo.type = ShowType.NPCDialogBoxPanel;
                showInfo.m_model = model;
                ShowEffectUIController.Instance.AddShowType(showInfo);
            }
        }

        /// <summary>
        /// Closes any current show-one panel now and queues the new one a frame later through the
        /// coroutine.
        /// </summary>
        public void OpenShowOnePanel(int showGroupId)
        {
            CloseShowOnePanel();
            Common.Root.coro.StartCoroutine(OpenShowOnePanelAfterCloseCurr(showGroupId));
        }

        public void OpenShowOnePanelEx(int showGroupId, System.Action onBegin, System.Action onEnd)
        {
            CloseShowOnePanel();
            Common.Root.coro.StartCoroutine(OpenShowOnePanelAfterCloseCurr(showGroupId, onBegin, onEnd));
        }

        /// <summary>
        /// The optional onBegin and onEnd callbacks are carried on the queued entry; a null model
        /// queues nothing and the callbacks are not invoked here.
        /// </summary>
        public System.Collections.IEnumerator OpenShowOnePanelAfterCloseCurr(int showGroupId, System.Action onBegin = null, System.Action onEnd = null)
        {
            yield return new UnityEngine.WaitForEndOfFrame();
            ShowOneModel model = m_missManager.MissUI.GenShowOneModel(showGroupId);
            if (model != null)
            {
                ShowEffectNeedInfo showInfo = new ShowEffectNeedInfo();
                showInfo.type = ShowType.NPCDialogBoxPanel;
                showInfo.m_model = model;
                showInfo.onBegin = onBegin;
                showInfo.onEnd = onEnd;
                
                ShowEffectUIController.Instance.AddShowType(showInfo);
            }
        }

        /// <summary>
        /// Touches the panel from the CutScenePanel property and returns it to the caller.
        /// </summary>
        public PelnoTra.Cutscene.Cutscenepanel OpenCutScenePanel()
        {
            var panel = Singleton<SinglePanelMgr>.Instance.CutScenePanel;
            panel.Touch();
            return panel;
        }

        /// <summary>
        /// Closes the cut scene panel only when TryGetCutScenePanel returns one.
        /// </summary>
        public void CloseCutScenePanel()
        {
            PelnoTra.Cutscene.Cutscenepanel panel = Singleton<SinglePanelMgr>.Instance.TryGetCutScenePanel;
            if (panel != null)
            {
                panel.ClosePanel();
            }
        }

        /// <summary>
        /// Toggles the "Anchor/Offset" child of each trace panel that exists (main, epic, cycle and
        /// new-year), leaving the panel objects themselves active; absent panels are skipped.
        /// </summary>
        public void SetMissionPanelVisible(bool isVisible)
        {
            var traceMissPanel = Singleton<SinglePanelMgr>.Instance.GetMainTracePanel();
            var eplicPanel = Singleton<SinglePanelMgr>.Instance.TryGetEpicTracePanel();
            var cyclePanel = Singleton<SinglePanelMgr>.Instance.TryGetCycleTracePanel();
            var newYearPanel = Singleton<SinglePanelMgr>.Instance.TryGetNewYearMissionTracePanel();
            
            if (traceMissPanel != null)
            {
                traceMissPanel.transform.FindChild("Anchor/Offset").gameObject.SetActive(isVisible);
            }
            if (eplicPanel != null)
            {
                eplicPanel.transform.FindChild("Anchor/Offset").gameObject.SetActive(isVisible);
            }
            if (cyclePanel != null)
            {
                cyclePanel.transform.FindChild("Anchor/Offset").gameObject.SetActive(isVisible);
            }
            if (newYearPanel != null)
            {
                newYearPanel.transform.FindChild("Anchor/Offset").gameObject.SetActive(isVisible);
            }
        }

        /// <summary>
        /// Gets or adds a Bloom component on the active scene's camera and sets fixed bloom values;
        /// does nothing without an active scene.
        /// </summary>
        private void AddBloomEffect()
        {
            var scene = WorldState.activeScene;
            if (scene != null)
            {
                Camera cam = scene.camera;
                Bloom bloom = cam.gameObject.GetComponent<Bloom>();
                if (bloom == null)
                {
                    bloom = cam.gameObject.AddComponent<Bloom>();
                }
                if (bloom != null)
                {
                    bloom.DownSampleFactor = 15;
                    bloom.BlurIterations = 1;
                    bloom.BlurSize = 0.25f;
                    bloom.Threshhold = 0.22f;
                    bloom.Intensity = 0.30f;
                }
            }
            
        }

        /// <summary>
        /// Enables a planes-in or planes-out ripple on the scene camera only when the ripple is not
        /// already running, so an active ripple keeps its type; the matching sound plays in every
        /// case, even without an active scene.
        /// </summary>
        private void AddRippleEffect(bool isIn)
        {
            var scene = WorldState.activeScene;
            if (scene != null)
            {
                Camera cam = scene.camera;
                RippleGen ripple = UnityUtils.RequireComponent<RippleGen>(cam.gameObject);
                if (!ripple.enabled)
                {
                    ripple.m_type = isIn ? RippleGen.Type.planesIn : RippleGen.Type.planesOut;
                    ripple.enabled = true;
                }
            }
            if (isIn)
            {
                EventSound.play(EventSound.TEvent.PlanesIn, false);
            }
            else
            {
                EventSound.play(EventSound.TEvent.PlanesOut, false);
            }
        }
    }
}
