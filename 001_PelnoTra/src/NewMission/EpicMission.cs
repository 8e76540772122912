/*
 * Epic mission whose trace behaviour depends on the task record's task_before, task_after and
 * branch_is_pathfinding fields. After accept or update, the epic trace opens for this mission in
 * two cases: when no panel exists and the task has no predecessor, or when a panel exists and the
 * task has a predecessor or pathfinding. After submit, a task with a successor leaves the panel as
 * it is. Otherwise the panel moves to the accepted epic mission with the lowest group id, or
 * closes when none remain. Travel plans are built only for pathfinding tasks, and each progress
 * update tries to submit.
 */
using Database;
using Network.Messages;
using System.Collections.Generic;
using Common;
using PelnoTra;

namespace NewMission
{
    public class EpicMission : Mission
    {
        public EpicMission(int missId)
            : base(missId)
        { 
        }
        public EpicMission(acceptedBaseTask missProcess)
            : base(missProcess)
        {
        }

        public override TraceMissionPanel GetTracePanel()
        {
            return Singleton<SinglePanelMgr>.Instance.TryGetEpicTracePanel();
        }

        public override void UpdataTracePanelAfterAcceptOrUpdate()
        {
            EpicTracePanel t = Singleton<SinglePanelMgr>.Instance.TryGetEpicTracePanel();
            if (t == null)
            {
                if (GetTaskNewInfo().task_before == 0)//主线触发
                {
                    m_missManager.MissUI.OpenEpicTracePanel(m_missId);
                }
            }
            else
            {
                if (GetTaskNewInfo().task_before != 0 || GetTaskNewInfo().branch_is_pathfinding > 0)
                {
                    m_missManager.MissUI.OpenEpicTracePanel(m_missId);
                }
            }
        }

        public override void UpdataTracePanelAfterSubmit()
        {
            List<Mission> missions = m_missManager.GetAcceptedEpicMissions();
            if (GetTaskNewInfo().task_after != 0)
            {
                //如果任务是通过主线任务触发，则不做操作，等主线任务完成更新
                return;
            }
            if (missions.Count != 0)
            {
                Mission mission = GetMinEpic(missions);
                m_missManager.MissUI.OpenEpicTracePanel(mission.GetMissionId());
            }
            else
            {
                EpicTracePanel t = Singleton<SinglePanelMgr>.Instance.TryGetEpicTracePanel();
                if (t != null)
                {
                    t.CloseTracePanel();
                }
            }
        }

        public override void GenSubGole()
        {
            // A positive branch_is_pathfinding uses the normal step generation. Zero or less opens
            // the epic mission panel for the task's group instead of travelling.
            if (GetTaskNewInfo().branch_is_pathfinding > 0)
            {
                base.GenSubGole();
            }
            else
            {
                m_missManager.MissUI.OpenEpicMissPanel(this.GetTaskNewInfo().epic_task_groupid);
            }
        }

        public override void ActOnUpdateTask(acceptedBaseTask missProcess)
        {
            base.ActOnUpdateTask(missProcess);
            this.SubmitMissionIfCan();
        }

        public static Mission GetMinEpic(List<Mission> missions)
        {
            // The strict comparison keeps the first mission with the lowest group id. Example:
            // group ids 5, 3, 3 return the second mission. An empty list, or one where every group
            // id is int.MaxValue, returns null.
            int minGroupId = int.MaxValue;
            Mission mission = null;
            for (int i = 0; i < missions.Count; i++)
            {
                int groupId = missions[i].GetTaskNewInfo().epic_task_groupid;
                if (groupId < minGroupId)
                {
                    minGroupId = groupId;
                    mission = missions[i];
                }
            }
            return mission;
        }
    }
}
