/*
 * Models one quest on the client. A strategy object, picked from the table's target_type, answers
 * every question about targets, counts and scene effects. Of the two constructors, one starts a
 * freshly accepted quest as Doing and builds its progress record, and the other restores a server
 * record, derives Doing or Done, and auto-submits if already satisfied. Server updates flow
 * through ActOnUpdateTask into CheckMissState and the trace panels. Completion moves the quest
 * between MissionManager lists and plays a story panel whose callback, ActionAfterSubmitMiss,
 * requests follow-up quests and starts the delayed effect coroutines on Root.coro, since this
 * class has no coroutine host of its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelnoTra;
using Database;
using Common;
using Network.Messages;

namespace NewMission
{
    public abstract class Mission
    {
        //数据结构
        protected acceptedBaseTask m_missProgress;  //元数据保存
        /// <summary>
        /// Strategy object created by CreateMissTargetType; most queries here forward to it, so it
        /// must be set before any of them run.
        /// </summary>
        protected MissionTargetType m_missTargetType;   //任务类型
        protected List<SubGole> m_missSubGole;          //子目标
        protected MissionManager m_missManager;         //任务管理器
        protected int m_missId;                         //任务Id
        protected MissionStateType m_missStateType = MissionStateType.None;     //任务状态，初始为未知
        /// <summary>
        /// Set once SubmitMissionIfCan has sent a submit request, so this instance never sends a
        /// second one.
        /// </summary>
        protected bool m_hasBeenSubmited = false;

        public abstract void UpdataTracePanelAfterAcceptOrUpdate();

        public abstract void UpdataTracePanelAfterSubmit();

        /// <summary>
        /// CreateMissTargetType must run before GenMissionState, because GenMissionState asks the
        /// target type to build the initial progress record for this id.
        /// </summary>
        public Mission(int missId)
        {
            m_missId = missId;
            m_missManager = MissionManager.Instance;
            m_missStateType = MissionStateType.Doing;   //new 出来的是自动节点，所以是正在做中状态
            CreateMissTargetType();
            GenMissionState(missId);
        }

        /// <summary>
        /// Restores a quest from a server record. The target type is created first because
        /// CheckMissState and SubmitMissionIfCan both call into it, and state is derived from the
        /// record rather than assumed.
        /// </summary>
        public Mission(acceptedBaseTask missProgress)
        {
            m_missId = missProgress.m_taskID;
            m_missManager = MissionManager.Instance;
            CreateMissTargetType();
            m_missProgress = missProgress;
            CheckMissState();
            SubmitMissionIfCan();   //重新登陆时发现满足提交条件，自动提交任务
        }

        //访问器
        public acceptedBaseTask MissProgress
        {
            get { return m_missProgress; }
            set { m_missProgress = value; }
        }

        public MissionStateType MissStateType
        {
            get { return m_missStateType; }
        }

        public MissionTargetType MissTargetType
        {
            get { return m_missTargetType; }
        }

        #region virtual function（Need overwrite)
        /// <summary>
        /// 任务的任务面板（TracePanel）有不同的Type决定，需要重载
        /// </summary>
        /// <returns></returns>
        public virtual TraceMissionPanel GetTracePanel()
        {
            return null;
        }

        public virtual CycleMissionPanel GetCycleMissionPanel()
        {
            return null;
        }

        /// <summary>
        /// 根据任务类型使用工厂方法创建任务类型对象
        /// </summary>
        /// <returns></returns>
        public virtual void CreateMissTargetType()
        {
            // The row is looked up by m_missId, so the id must be assigned before this runs; a
            // missing row or an unmatched target_type leaves the field unchanged.
            TaskNew taskNew = GetTaskNewInfo();
            if (taskNew == null)
            {
                return;
            }

            switch (taskNew.target_type)
            {
                case (int)EnumOfMissTargetType.KillMonster:
                    m_missTargetType = new BaseKillMonsterType(this);
                    break;
                case (int)EnumOfMissTargetType.TalkToNpc:
                    m_missTargetType = new BaseTalkToNpcType(this);
                    break;
                case (int)EnumOfMissTargetType.Collect:
                    m_missTargetType = new BaseCollectType(this);
                    break;
                case (int)EnumOfMissTargetType.KillAndCollect:
                    m_missTargetType = new BaseKillAndCollectType(this);
                    break;
                case (int)EnumOfMissTargetType.UseableObj:
                    m_missTargetType = new BaseUseableObjType(this);
                    break;
                case (int)EnumOfMissTargetType.PlanesInstance:
                    m_missTargetType = new BasePlanesInstanceType(this);
                    break;
                case (int)EnumOfMissTargetType.Instance:
                    m_missTargetType = new BaseInstanceType(this);
                    break;
                case (int)EnumOfMissTargetType.DailyMiss:
                    m_missTargetType = new BaseDailyType(this);
                    break;
                case (int)EnumOfMissTargetType.LevelLimit:
                    m_missTargetType = new BaseLevelLimitType(this);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 子类应先说明对于当前任务的类型是否可以提交
        ///true:显示完成标记，Npc有提交标记
        /// false:显示接受标记，NPC有提交标记
        /// </summary>
        /// <returns></returns>
        public virtual bool CanMissSubmit()
        {
            // The base rule defers entirely to the target type; CheckMissState and
            // SubmitMissionIfCan both build on this answer.
            return m_missTargetType.CanSubmit();
        }

        /// <summary>
        /// 设置任务途径或目标物体的光效；添加协程延迟
        /// </summary>
        /// <param name="needDelay"></param>
        /// <returns></returns>
        public virtual IEnumerator SetMissionObjEffect(bool needDelay = false)
        {
            // Waits DelayCounter frame ends before applying the effect; for example, a counter of
            // 3 yields three WaitForEndOfFrame steps, while zero or less applies it in the same
            // frame.
            if (needDelay) //提交后延迟
            {
                int counter = MissionManager.Instance.DelayCounter;
                while (counter > 0)
                {
                    counter--;
                    yield return new WaitForEndOfFrame();
                }
            }
            m_missTargetType.SetMissionObjEffect();
        }

        /// <summary>
        /// 根据条件判断是否需要刷新Npc头顶图标内容；添加协程延迟
        /// </summary>
        /// <param name="needDelay"></param>
        /// <returns></returns>
        public virtual IEnumerator IfNeedUpdateNpcSymbol(bool needDelay = false)
        {
            if (needDelay) //提交后延迟
            {
                // Same frame-count delay as SetMissionObjEffect, so the NPC symbol refresh after a
                // submit can run a few frames later.
                int counter = MissionManager.Instance.DelayCounter;
                while (counter > 0)
                {
                    counter--;
                    yield return new WaitForEndOfFrame();
                }
            }

            m_missTargetType.ifNeedUpdateNpcSymbol();
        }
        #endregion

        /// <summary>
        /// 根据up更新过的元数据检查并更新任务状态
        /// </summary>
        public virtual void CheckMissState()
        {
            //更新状态,已完成表示可以提交了
            m_missStateType = CanMissSubmit() ? MissionStateType.Done : MissionStateType.Doing;
        }

        /// <summary>
        /// 获得任务描述（一般用于推送，训话也用的这个？）
        /// </summary>
        /// <returns></returns>
        public virtual string GetMissProgressDescription()
        {
            // Only a quest in progress produces a description; Done and any other state return
            // null, which ActOnUpdateTask treats as no prompt to show.
            if (m_missStateType == MissionStateType.Doing) //进行中
            {
                return m_missTargetType.GetMissProgressDescription();
            }
            else if (m_missStateType == MissionStateType.Done)//已完成
            {
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 对于没有目络的任务再ShowPanel之后才调用
        /// </summary>
        public virtual void ActOnAcceptedTask()
        {
            // Mission is a plain class, so its coroutines are started on Root.coro.
            Root.coro.StartCoroutine(SetMissionObjEffect(false));//接受任务设置任务光效不需要时延
            Root.coro.StartCoroutine(IfNeedUpdateNpcSymbol(false));
            UpdataTracePanelAfterAcceptOrUpdate();	//刷新任务后面板头顶的感叹号
        }

        /// <summary>
        /// 返回任务完成百分比
        /// </summary>
        public float GetMissPercent()
        {
            // Computed as a float ratio of the target type's counts; for example, 3 of 5 gives
            // 0.6.
            return (float)MissTargetType.GetTargetCurrentCount() / MissTargetType.GetTargetAimCount();
        }

        public void SetTraceContent()
        {
            // The base GetTracePanel returns null, so quests whose subclass supplies no panel skip
            // these updates.
            TraceMissionPanel tracePanel = this.GetTracePanel();
            if (tracePanel != null)
            {
                tracePanel.SetContent(GetTaskNewInfo(), GetMissPercent());
                tracePanel.SetProgressPercent(GetMissPercent());
            }
        }

        public void SetTracePanelPercent()
        {
            TraceMissionPanel tracePanel = this.GetTracePanel();
            // Each panel is updated only if the subclass returns one; the cycle panel receives the
            // whole mission and reads its progress from it.
            if (tracePanel != null)
                tracePanel.SetProgressPercent((float)MissTargetType.GetTargetCurrentCount() / MissTargetType.GetTargetAimCount());
            CycleMissionPanel cyclePanel = GetCycleMissionPanel();
            if (cyclePanel != null)
            {
                cyclePanel.SetKillMonsterProgress(this);
            }
        }

        /// <summary>
        /// 更新了任务的进度,对于采集类型任务要等到最后采集完成才更新
        /// </summary>
        /// <param name="missProgress"></param>
        public virtual void ActOnUpdateTask(acceptedBaseTask missProgress)
        {
            // Order matters: the new record must be stored before CheckMissState reads it, and the
            // state must be current before the description is chosen.
            MissProgress = missProgress;

            CheckMissState();

            SetTracePanelPercent();

            //有可能为空，空的时候不显示
            string des = GetMissProgressDescription();
            // Once the update makes the quest Done, the description is null, so no system prompt
            // appears for the final update.
            if (!string.IsNullOrEmpty(des))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, des);
            }

        }

        /// <summary>
        /// 任务完成所做的事
        /// </summary>
        public virtual void ActOnCompletMiss()
        {
            // Moves the quest from the accepted list to the completed list before the story plays,
            // so lookups made during the follow-up already see it as completed.
            m_missManager.RemoveAcceptedMission(this);
            m_missManager.AddCompletedMission(this);

            Root.coro.StartCoroutine(SetMissionObjEffect(false));//更新任务物体状态

            ShowStoryType();//根据状态生成不同的剧情或物品
        }

        public virtual void RequestNextMission()
        {
            // Looks up the follow-up by task_after; when none exists and this is a main quest, the
            // main trace panel is closed instead.
            TaskNew nextMission = TaskNew.Get(GetTaskNewInfo().task_after);
            if (nextMission != null)
            {
                m_missManager.MissNet.RequestAcceptMiss(nextMission.id);
            }
            else if (this is MainMission)
            {
                TraceMissionPanel mainPanel = Singleton<SinglePanelMgr>.Instance.GetMainTracePanel();
                if (mainPanel != null)
                {
                    mainPanel.CloseTracePanel();
                }
            }
        }

        /// <summary>
        /// 根据当前任务的groupId返回第一个任务类型为epic的任务,可以由子类重载实现细节
        /// </summary>
        /// <param name="mission"></param>
        /// <returns></returns>
        private void RquestFirstEpicMission()
        {
            // Runs from ActionAfterSubmitMiss after RequestNextMission, so a submit can send up to
            // two accept requests: the direct follow-up and the group's first epic quest.
            var mission = MissionUtils.GetFirstEpicMiss(GetTaskNewInfo());
            if (mission != null)
            {
                m_missManager.MissNet.RequestAcceptMiss(mission.id);
            }
        }

        #region 重载的共有方法
        /// <summary>
        /// 返回当前任务目标代表的数字
        /// </summary>
        /// <returns></returns>
        public virtual int GetTargetCurrentCount()
        {
            return m_missTargetType.GetTargetCurrentCount();
        }

        /// <summary>
        /// 任务目标需要的数字返回
        /// </summary>
        /// <returns></returns>
        public virtual int GetTargetAimCount()
        {
            return m_missTargetType.GetTargetAimCount();
        }

        /// <summary>
        /// 获得任务进度数据，子类有则重载
        /// </summary>
        /// <returns></returns>
        public string GetMissProgressNum()
        {
            switch (m_missStateType)
            {
                case MissionStateType.None: //未接任务时
                    // Both None and Doing show live progress as current/aim.
                    return StringUtils.CombineString(GetTargetCurrentCount().ToString(), "/", GetTargetAimCount().ToString());
                case MissionStateType.Doing: //进行中
                    return StringUtils.CombineString(GetTargetCurrentCount().ToString(), "/", GetTargetAimCount().ToString());
                case MissionStateType.Done:  //已完成
                    // A finished quest shows the aim on both sides, so an aim of 10 reads "10/10"
                    // whatever the current count is; any other state returns null.
                    return StringUtils.CombineString(GetTargetAimCount().ToString(), "/", GetTargetAimCount().ToString());
                default:
                    break;
            }
            return null;
        }

        ///调用一次创建一次ShowOne,ShowTwo,ShowThree,数据源自剧情组，可能为空
        private IEnumerator OpenShowPanel()
        {
            // Waits one frame end before choosing the panel, so work started earlier in the same
            // frame can settle first.
            yield return new WaitForEndOfFrame();

            var showType = GetShowTypeInfo();
            // Every branch that reaches ActionAfterSubmitMiss either calls it directly or passes
            // it as a callback to the panel that shows the story; the default case calls neither.
            switch (showType.m_showType)
            {
                case TaskNew.ShowType.NPCBoxPanel:
                    ShowOneModel showOneModel = m_missManager.MissUI.GenShowOneModel(showType.m_showGroupId);

                    //NPC单段文字对话框，单段文字对话框不应该影响下一个任务
                    if (showOneModel != null)
                    {
                        ShowEffectNeedInfo showInfo = new ShowEffectNeedInfo();
                        showInfo.type = ShowType.NPCDialogBoxPanel;
                        showInfo.m_model = showOneModel;

                        ShowEffectUIController.Instance.AddShowType(showInfo);
                    }

                    // The box dialog is only queued, so the follow-up runs at once without waiting
                    // for it to close.
                    ActionAfterSubmitMiss();
                    break;
                case TaskNew.ShowType.NPCDialogPanel:

                    ShowTwoModel showTwoModel = m_missManager.MissUI.GenShowTwoModel(showType.m_showGroupId);
                    if (showTwoModel != null)
                    {
                        // In the dialog branch the follow-up runs through the content-done
                        // callback or the skip button's close. If no model is built, the follow-up
                        // is started directly below.
                        showTwoModel.ActAfterContentDone = ActionAfterSubmitMiss;
                        NpcShowTwoPanel showTwoPanel = Singleton<SinglePanelMgr>.Instance.NPCShowTwoPanel;
                        showTwoPanel.Model = showTwoModel;
                        SkipBtnPanel skip = Singleton<SinglePanelMgr>.Instance.SkipPanel;
                        skip.OwnerPanel = showTwoPanel;
                        skip.ActBeforeClose = showTwoPanel.Model.ActAfterContentDone;

                        // Hides every other UI while the dialog is shown.
                        Singleton<UIManager>.Instance.HideAllExclude("NpcShowTwoPanel", "SkipBtnPanel", "TextFollowPanel");
                    }
                    else
                    {
                        ActionAfterSubmitMiss();
                    }
                    break;
                case TaskNew.ShowType.CGPanel:
                    // Here the follow-up runs only through the delegate's callback; with no
                    // delegate set, this case does nothing.
                    if (m_missManager.ShowThreeDelegate != null)
                    {
                        m_missManager.ShowThreeDelegate(GetTaskNewInfo().runscript, ActionAfterSubmitMiss);
                    }
                    break;
                case TaskNew.ShowType.NoneShow:
                    ActionAfterSubmitMiss();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 通过存入model打开ShowOneType包，ShowTwoType包，ShowThreeType包
        /// </summary>
        private void ShowStoryType()
        {
            //提交之前关闭每日任务对话面板——--从任务累加器转移到此处
            m_missManager.MissUI.CloseShowOnePanel();

            Root.coro.StartCoroutine(OpenShowPanel());
        }

        /// <summary>
        /// 其他面板需播放剧情调用
        /// </summary>
        public void ShowStory()
        {
            ShowStoryType();
        }

        /// <summary>
        /// 单条任务完成时执行
        /// </summary>
        private IEnumerator PlaySingleMissCompletedEffect()
        {
            // Delays by DelayCounter frame ends, so the single-quest effect plays after the
            // delayed NPC symbol refresh started in the same frame.
            int counter = MissionManager.Instance.DelayCounter;
            while (counter > 0)
            {
                counter--;
                yield return new WaitForEndOfFrame();
            }

            TraceMissionPanel tracePanel = GetTracePanel();
            if (tracePanel != null)
                tracePanel.PlaySingleMissCompletedEffect();
        }

        private IEnumerator GroupEffectDelay()
        {
            // The group effect waits a further second after the group check.
            yield return new WaitForSeconds(1f);
            m_missManager.MissUI.PlayMissionCompleteEffect();
        }

        /// <summary>
        /// 组完成时执行
        /// </summary>
        /// <returns></returns>
        private IEnumerator PlayGroupMissCompletedEffect()
        {

            int counter = MissionManager.Instance.DelayCounter;
            while (counter > 0)
            {
                counter--;
                yield return new WaitForEndOfFrame();
            }

            // Checks the group only after the frame delay, so the completed-mission lists reflect
            // this quest by then.
            if (m_missManager.HasGroupCompleted(GetTaskNewInfo().groupid))
            {
                Root.coro.StartCoroutine(GroupEffectDelay());
            }
        }

        /// <summary>
        /// 客户端向服务器发送提交任务请求之后立即执行的方法
        /// </summary>
        private void ActionAfterSubmitMiss()
        {
            // Reached once the story step ends. The trace panel is updated first, and then the
            // follow-up accept requests are sent.
            UpdataTracePanelAfterSubmit();
            RequestNextMission();
            RquestFirstEpicMission();

            //设置场景npc方向回原来方向
            PelnoTra.Npc ownerNpc = WorldState.activeScene.entities.Find(m_missManager.NpcCode) as PelnoTra.Npc;
            if (ownerNpc != null)
            {
                ownerNpc.SetToOriginalDir();
            }

            //设置下一个任务的npc
            Root.coro.StartCoroutine(IfNeedUpdateNpcSymbol(true));
            //播放提交任务后单条任务完成动画
            Root.coro.StartCoroutine(PlaySingleMissCompletedEffect());

            // Epic quests never trigger the group-completed effect; every other quest checks its
            // group.
            if (!(this is EpicMission))
            {
                Root.coro.StartCoroutine(PlayGroupMissCompletedEffect());
            }
        }
        #endregion

        #region 数据结构函数
        /// <summary>
        /// 根据任务id生成metedata保存状态
        /// </summary>
        public void GenMissionState(int missId)
        {
            // Requires m_missTargetType to be set; the table row for missId is passed to it to
            // build the record.
            this.m_missProgress = m_missTargetType.GenAcceptedMissionState(TaskNew.Get(missId));
        }

        /// <summary>
        /// 根据当前任务的任务类型和任务状态创生成自动子状态
        /// </summary>
        /// <returns></returns>
        public virtual void GenSubGole()
        {
            // Clears the old auto-path state first, so goals from a previous quest or state are
            // not mixed into the new queue.
            ClearMissDataOnBlackBoard();

            // The goal list depends on the current state, so CheckMissState should have run before
            // this is called.
            List<SubGole> subGole = m_missTargetType.GenAutoMissSubGole(m_missStateType);

            WriteSubGoleToBlackboard(subGole);
        }

        public static void ClearMissDataOnBlackBoard()
        {
            PlayerController player = WorldState.activeScene.GetLocalPlayerController() as PlayerController;
            PelnoTra.PlayerBT.Blackboard blackboard = player.blackboard;

            // Marks the player as in auto-quest mode while dropping the current selection, queued
            // goals and auto-quest flags.
            blackboard.IsAutoMiss = true;
            blackboard.Erase_ObjectSelected();
            blackboard.QueSubGole.Clear();
            blackboard.Clean_AllAutoMissFlag();
        }
        #endregion

        #region 数据获取函数

        public int GetMissionId()
        {
            return this.m_missId;
        }

        /// <summary>
        /// 得到任务元信息
        /// </summary>
        /// <returns></returns>
        public TaskNew GetTaskNewInfo()
        {
            return TaskNew.Get(this.GetMissionId());
        }

        public string GetMissionName()
        {
            return GetTaskNewInfo().task_name;
        }

        public bool IsMissionCompleted()
        {
            return m_missStateType == MissionStateType.Done;
        }

        public EnumOfMissTargetType GetMissTargetType()
        {
            return m_missTargetType.TargetType;
        }

        public TaskNew.ShowTypeAndShowGroup GetShowTypeInfo()
        {
            return GetTaskNewInfo().GetShowType();
        }

        public int GetTargetId()
        {
            return m_missTargetType.GetTargetId();
        }
        #endregion

        #region 流程控制函数
        /// <summary>
        /// 满足条件的任务申请提交
        /// </summary>
        public void SubmitMissionIfCan()
        {
            if (CanMissSubmit() && !m_hasBeenSubmited)
            {
                MissionManager.Instance.MissNet.RequestSubmitTask(GetMissionId());
                m_hasBeenSubmited = true;
            }
        }

        /// <summary>
        /// 写入子目标到黑板
        /// </summary>
        /// <param name="list"></param>
        public static void WriteSubGoleToBlackboard(List<SubGole> list)
        {
            // With no active scene or no local player controller, nothing is enqueued.
            Scene scene = WorldState.activeScene;
            if (scene == null)
                return;
            PelroTo.ActionCmdController actionCmdCtrl = scene.GetLocalPlayerController();
            if (actionCmdCtrl == null)
                return;

            PlayerController player = actionCmdCtrl as PlayerController;
            PelnoTra.PlayerBT.Blackboard blackboard = player.blackboard;

            List<MoveGole> moveGoleList = new List<MoveGole>();
            // Every goal is queued in list order, and movement goals are also collected for the
            // mount distance check.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] is MoveGole)
                {
                    moveGoleList.Add(list[i] as MoveGole);
                }
                blackboard.QueSubGole.Enqueue(list[i]);
            }
            float distance = 0.0f;

            var localPlayer = scene.GetLocalPlayer();
            if (localPlayer != null && localPlayer.transform != null)
            {
                // Takes the largest 2D distance from the player to any movement target; for
                // example, targets at 20 and 45 give 45. With no movement goals the distance stays
                // 0.
                for (int i = 0; i < moveGoleList.Count; i++)
                {
                    float tempDis = localPlayer.GetDistance2d(moveGoleList[i].TargetPos);
                    if (tempDis > distance)
                    {
                        distance = tempDis;
                    }
                }
                // A mount is requested only when the farthest target is at least the configured
                // minimum; with targets at 20 and 45 and a minimum of 30, the player mounts.
                if (distance >= MountDatas.datas.GetMinDistanceForMountUp())
                {
                    blackboard.owner.RequsetMountUpEquiped();
                }
            }

        }
    }
    #endregion
}
