/*
 * Drives a single clickable guild-task tracker that listens for GS2U_GuildTask messages, keeps one
 * task and shows its name, state icon and progress bar. Clicking the tracker either moves the
 * player toward the task target or opens the daily panel. Open and Close manage a static instance
 * through UIManager, while Awake calls ShowAllExclude with the three mission trace panels and
 * OnPreDestroy calls ShowAll. The tracker button stays hidden until a task with a config entry
 * arrives. GetTargetPost and AutoSelectEntityAround find target positions and nearby entities for
 * a task config, using map data and the live scene.
 */
using System.Collections.Generic;
using Common;
using Daily;
using Network;
using MapElement;
using Network.Messages;
using NewMission;
using UnityEngine;

namespace Guild
{
    public class GuildMissionPanel : UIScene
    {
        Transform m_root;
        UILabel m_name;
        Transform m_going;
        Transform m_done;
        UISprite m_slider;

        /// <summary>
        /// Holds the GS2U_GuildTask subscription; it is disposed in OnPreDestroy.
        /// </summary>
        private NetMessageReg m_msgReg;

        /// <summary>
        /// Task currently shown; it is null when the last message held no task with a nonzero id.
        /// </summary>
        public GuildTask m_data = null;
        /// <summary>
        /// Last chosen task, kept across messages; its m_taskType is compared when the next message
        /// arrives.
        /// </summary>
        GuildTask m_dataPost = null;
        bool m_isDone = false;

        Transform m_bindPoint;
        private PelroTo.VFX.BindVFXContainer m_vfxPlayer;

        bool m_isFirstPlay = false;
        #region public interface

        static GuildMissionPanel m_instance = null;

        /// <summary>
        /// Reuses an existing panel by reactivating it, otherwise loads the prefab; either way the
        /// static instance is refreshed.
        /// </summary>
        public static GuildMissionPanel Open()
        {
            m_instance = Singleton<UIManager>.Instance.FindUISceneByType<GuildMissionPanel>();
            if (m_instance == null)
                m_instance = Singleton<UIManager>.Instance.OpenScene<GuildMissionPanel>(@"UI/Panel/Guild/GuildMissionPanel", false, true, true);
            else
                m_instance.gameObject.SetActive(true);
            return m_instance;
        }

        /// <summary>
        /// Clears the static reference first, then closes whatever GuildMissionPanel UIManager
        /// still finds.
        /// </summary>
        public static void Close()
        {
            m_instance = null;
            Singleton<UIManager>.Instance.CloseScene(Singleton<UIManager>.Instance.FindUISceneByType<GuildMissionPanel>(), true);
        }

        /// <summary>
        /// Returns Vector3.one when no position is found, which covers no scene, no map data, no
        /// matching id or an unhandled subtype; GenTask treats that value as "don't move".
        /// </summary>
        public static UnityEngine.Vector3 GetTargetPost(Database.GuildhomeTask ght)
        {
            UnityEngine.Vector3 pos = UnityEngine.Vector3.one;
            PelnoTra.Scene sc = WorldState.activeScene;
            if (sc != null)
            {
                MapElement.MapInfoData.MapBody mapMsg =
                MapElement.MapInfoData.LoadSceneMsg(NewMission.MissionTargetType.miniMapDirPath, sc.name, null);
                if (mapMsg != null && mapMsg.mapCollections != null)
                {
                    switch (ght.task_subType)
                    {
                        // Subtypes 1 and 4 search collection points and subtype 2 searches monster
                        // stubs, in each case matching param1 against the entry's id; any other
                        // subtype keeps the default.
                        case 1:
                        case 4:
                            List<MapElement.CollectionData> tmpCols = mapMsg.mapCollections.FindAll((MapElement.CollectionData t) =>
                            {
                                return t.m_id == ght.param1;
                            });
                            // When several points share the id, GetTargetFromListRamdonly picks
                            // one of them.
                            MapElement.CollectionData cd = MissionTargetType.GetTargetFromListRamdonly<MapElement.CollectionData>(tmpCols);
                            if (cd != null)
                            {
                                pos = cd.m_pos;
                            }
                            break;
                        case 2:
                            List<MapElement.MonsterStubData> tmpMonsters = mapMsg.mapMonsterStubs.FindAll((MapElement.MonsterStubData t) =>
                            {
                                return t.m_id == ght.param1;
                            });
                            MapElement.MonsterStubData msd = MissionTargetType.GetTargetFromListRamdonly<MapElement.MonsterStubData>(tmpMonsters);
                            if (msd != null)
                            {
                                pos = msd.m_pos;
                            }
                            break;
                    }
                }
            }

            return pos;
        }
        #endregion

        #region event function
        void Awake()
        {
            // data
            m_root = transform.Find("Anchor/Offset/TraceButton");
            m_name = m_root.Find("MissionName").GetComponent<UILabel>();
            m_going = m_root.Find("MissTypeLogo");
            m_done = m_root.Find("taskComplete");
            m_slider = m_root.Find("ProgressBar").GetComponent<UISprite>();

            UIEventListener.Get(m_root.gameObject).onClick += OnButton;

            // Paired with the ShowAll call in OnPreDestroy; the three trace panel names are passed
            // as exclusions.
            Singleton<UIManager>.Instance.ShowAllExclude(
                // new mission
                typeof(NewMission.TraceMissionPanel).Name,
                typeof(NewMission.CycleTracePanel).Name,
                typeof(NewMission.EpicTracePanel).Name
                );
            // Routes GS2U_GuildTask messages to OnNetMessage while m_msgReg is held.
            m_msgReg = new NetMessageReg(
              new KeyValuePair<MessageType, NetMessageHandler>[] {
                NetMessageReg.Bind<GS2U_GuildTask>(OnNetMessage) }
                );

            // Hidden until DisplayTask finds a task with a config entry.
            m_root.gameObject.SetActive(false);

            m_bindPoint = transform.Find("Anchor/Offset/CompletEffectBindPoint");

            // Effect container attached to the completion bind point.
            m_vfxPlayer = new PelroTo.VFX.BindVFXContainer();
            m_vfxPlayer.Bind(m_bindPoint);
        }

        protected override void OnPreDestroy()
        {
            // dispose msg relationship
            if (m_msgReg != null)
            {
                // Nulled after disposing, so a second call skips this step.
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            // Make sure we're not null!
            if (Singleton<UIManager>.Instance != null)
                Singleton<UIManager>.Instance.ShowAll();
        }

        private void OnNetMessage(GS2U_GuildTask iMsg)
        {
            // Cleared first, so a null message or one with only zero task ids hides the tracker.
            m_data = null;
            if (iMsg != null && iMsg.m_tasks != null)
            {
                for (int i = 0; i < iMsg.m_tasks.Count; ++i)
                {
                    GuildTask gt = iMsg.m_tasks[i];
                    // A zero task id marks an empty slot and is skipped.
                    if (gt.m_taskID == 0)
                    {
                        continue;
                    }
                    // Both branches take the same task, so the first task with a nonzero id is
                    // chosen and stored in m_dataPost.
                    if (m_dataPost != null && gt.m_taskType == m_dataPost.m_taskType)
                    {
                        m_data = gt;
                        m_dataPost = m_data;
                        break;
                    }
                    else
                    {
                        m_data = gt;
                        m_dataPost = m_data;
                        break;
                    }
                }
            }
            DisplayTask();
        }
        #endregion

        #region local function
        // display
        void DisplayTask()
        {
            Database.GuildhomeTask ght = null;
            if (m_data != null)
            {
                ght = Database.GuildhomeTask.Get((int)m_data.m_taskID);
            }
            // The tracker is shown only when a task is held and its id has a GuildhomeTask config.
            bool bValid = ght != null && m_data != null;
            m_root.gameObject.SetActive(bValid);

            // update
            if (bValid)
            {
                // The going and done icons follow m_taskState; in any other state, such as
                // Canaccept, both are hidden.
                m_going.gameObject.SetActive(m_data.m_taskState == (byte)GuildTaskState.Going);
                m_done.gameObject.SetActive(m_data.m_taskState == (byte)GuildTaskState.Done);

                if (m_data.m_taskState == (byte)GuildTaskState.Done)
                {
                    if (m_isFirstPlay)
                    {

                        m_isFirstPlay = false;
                    }
                }
                if (m_data.m_taskState == (byte)GuildTaskState.Going)
                {
                    m_isFirstPlay = true;
                }
                m_name.text = ght.taskname;
                float fuck_num = 1f;
                float curNum = 1f;

                // Picks the counter and target for the progress bar; subtypes not listed keep 1 of
                // 1, which is a full bar.
                switch (ght.task_subType)
                {
                    case (byte)Network.Messages.GuildTaskSubType.Monster:
                        curNum = m_data.m_number1;
                        fuck_num = ght.param2;
                        break;
                    case (byte)Network.Messages.GuildTaskSubType.Capture:
                        curNum = m_data.m_number2;
                        fuck_num = ght.param2;
                        break;
                    case (byte)Network.Messages.GuildTaskSubType.MonsterCapture:
                        // Shows whichever side is further along: with param1 = 10, param2 = 5,
                        // m_number1 = 4 and m_number2 = 3, 3/5 = 0.6 beats 4/10 = 0.4, so the bar
                        // shows 3 of 5. If either param is 0, the first counter against param1 is
                        // used.
                        if (ght.param1 != 0 && ght.param2 != 0 &&
                            (float)m_data.m_number2 / ght.param2 >= (float)m_data.m_number1 / ght.param1)
                        {
                            curNum = m_data.m_number2;
                            fuck_num = ght.param2;
                        }
                        else
                        {
                            curNum = m_data.m_number1;
                            fuck_num = ght.param1;
                        }
                        break;
                    case (byte)Network.Messages.GuildTaskSubType.CaptureMonster:
                        curNum = m_data.m_number2;
                        fuck_num = ght.param2;
                        break;
                }
                // A zero divisor is replaced by 1 so the fill never divides by zero; the fill then
                // equals the raw counter.
                if (fuck_num == 0)
                {
                    fuck_num = 1;
                }
                m_slider.fillAmount = curNum / fuck_num;
            }
        }

        // event function
        private void OnButton(GameObject go)
        {
            // Clicks are ignored unless OpCdHandle(0, false, 0.1f) returns true.
            if (!OperateCD.OpCdHandle(0, false, 0.1f))
                return;
            if (m_data == null)
            {
                return;
            }
            // A going task starts movement; Canaccept and Done both open the daily panel at the
            // guild task entry; any other state does nothing.
            switch (m_data.m_taskState)
            {
                // gen
                case (byte)GuildTaskState.Going:
                    GenTask();
                    break;
                // open
                case (byte)GuildTaskState.Canaccept:
                    Daily.DailyPanel dp = Singleton<SinglePanelMgr>.Instance.DailyPanel;
                    dp.OpenByConfId((int)DailyDef.TypeId.guild_task);
                    break;
                // reward
                case (byte)GuildTaskState.Done:
                    Daily.DailyPanel dp1 = Singleton<SinglePanelMgr>.Instance.DailyPanel;
                    dp1.OpenByConfId((int)DailyDef.TypeId.guild_task);
                    break;
                default:
                    return;
            }
        }
        #endregion

        /// <summary>
        /// Returns early if the scene, controller, blackboard or task config is missing, then
        /// clears auto-attack, the current action and combat and sets the break-skill flag before
        /// any move is written; the move taken depends on the config subtype.
        /// </summary>
        void GenTask()
        {
            PelnoTra.Scene gs = WorldState.activeScene;
            if (gs == null)
                return;
            var ucc = gs.GetLocalPlayerController();
            if (ucc == null)
                return;
            PelnoTra.PlayerBT.Blackboard bb = ((ucc as PelnoTra.PlayerController).blackboard);

            if (bb == null) return;

            Database.GuildhomeTask ght = Database.GuildhomeTask.Get((int)m_data.m_taskID);
            if (ght == null)
                return;
            if (bb.autoAttack)
            {
                bb.Erase_AutoAttack();
            }
            bb.controller.StopAction();
            bb.Write_BreakSkillFlag(true);
            bb.EraseCombat();
            switch (ght.task_subType)
            {
		        case (byte)GuildTaskSubType.Capture:
                    // Tasks of the Get type walk to the fixed config point, with point_y used as
                    // the world Z and Y set to 0.
                    if (ght.task_type == (byte)TaskGetType.Get)
                    {
                        bb.Write_MoveTo(new Vector3((float)ght.point_x,0f,(float)ght.point_y));
                    }
                    else
                    {
                        // Other capture tasks walk to a map position from GetTargetPost and skip
                        // the move when it returns Vector3.one.
                        UnityEngine.Vector3 pos = GetTargetPost(ght);
                        if (pos != UnityEngine.Vector3.one)
                        {
                            bb.Write_MoveTo(pos);
                        }
                    }
                    break;
		        case (byte)GuildTaskSubType.Monster:
		        case (byte)GuildTaskSubType.CaptureMonster:
                    {
                         UnityEngine.Vector3 pos = GetTargetPost(ght);
                         if (pos != UnityEngine.Vector3.one)
                         {
                             bb.Write_MoveTo(pos);
                         }
                    }
                    break;
                // MonsterCapture tasks only get the combat state cleared above and do not move.
                case (byte)GuildTaskSubType.MonsterCapture:
                    break;
            }
            
        }

        /// <summary>
        /// Picks the nearest task target around the local player, makes it the selected and attack
        /// target with a 0.8 combat radius and returns it; it returns null when nothing is found or
        /// the subtype is neither 4 nor 2.
        /// </summary>
        public PelroTo.Entity AutoSelectEntityAround(Database.GuildhomeTask ght)
        {
            PelroTo.Entity en = null;
            PelnoTra.LocalPlayer ply_local = WorldState.activeScene.GetLocalPlayer();
            PelnoTra.PlayerController ctrl = null;
            if (ply_local != null && ply_local.actionCmdController != null)
            {
                ctrl = (ply_local.actionCmdController as PelnoTra.PlayerController);
            }
            switch (ght.task_subType)
            {
                case 4:
                    // Subtype 4 takes the nearest scene collection whose id equals param1, with no
                    // distance limit.
                    List<PelnoTra.Collection> allCols = WorldState.activeScene.FindAll<PelnoTra.Collection>();
                    List<PelnoTra.Collection> tmpSelect = allCols.FindAll((PelnoTra.Collection t) =>
                        {
                            return t.id == ght.param1;
                        });
                    en = PelroTo.Entity.FindNearestEntity<PelnoTra.Collection>(ply_local, tmpSelect, float.MaxValue);
                    break;
                case 2:
                    if (ctrl != null && ctrl.blackboard != null)
                    {

                        var curSkill = ctrl.blackboard.skillProto;
                        // Subtype 2 takes the nearest attack target for param1, with
                        // float.MaxValue as the range.
                        en = PelnoTra.CombatUtil.GetNearestAttackTarget(ply_local, 
                            null,
                            ght.param1, 
                            true,
                            float.MaxValue,
                            true
                            );
                        
                        // A combo that follows the current skill against the target is preferred;
                        // if that yields 0, MatchSkillID picks a skill for the target.
                        uint combo_id = 0;
                        if (curSkill != null) {
                            combo_id = ply_local.skills.CheckComboSkill(curSkill.m_skillID, true, en as PelnoTra.Character);
                        }
                        if (combo_id == 0)
                        { 
                            combo_id = PelnoTra.CombatUtil.MatchSkillID(ply_local, en as PelnoTra.Character);
                        }
                        ctrl.blackboard.Write_UseSkillProto(combo_id);
                        
                        curSkill = ctrl.blackboard.skillProto;
                        // send auto target
                        if (en != null && ctrl != null && ctrl.blackboard != null)
                        {
                            // Skill targets are matched against the skill proto that was just
                            // written.
                            ctrl.blackboard.Write_SkillTargets(PelnoTra.CombatUtil.MatchSkillTarget(ply_local, en as PelnoTra.Character, ctrl.blackboard.skillProto), true);
                        }
                    }
                    break;
            }
            

            // The found entity becomes the displayed selection, the player's current target and
            // the attack target, and the previous selection flags are erased.
            if (en != null && ctrl != null && ctrl.blackboard != null)
            {
                ctrl.blackboard.Write_DisplaySelected(en);
                ctrl.blackboard.Erase_SelectObjectHandleFlag();
                ctrl.blackboard.Erase_ObjectSelected();
                ply_local.SetCurSelectedTargetId(en.code);

                ctrl.blackboard.OldMissTargetCode = en.code;
                ctrl.blackboard.Write_AttackTarget(en.code);
                ctrl.blackboard.Write_RadiusCombatDistance(0.8f);
                return en;
            }

            return null;
        }
    }
}
