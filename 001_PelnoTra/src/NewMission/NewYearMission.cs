/*
 * New-year event mission that takes over the trace area. Both constructors close any epic and
 * cycle trace panels and fill the new-year trace panel with this mission. Accepting or updating
 * reinitialises the daily panel's cycle section under the same condition CircularMission uses, and
 * each progress update tries to submit. On completion it plays a UI effect. When no follow-up task
 * exists, it closes the new-year trace and hands the trace area to cycle missions if any are
 * accepted, otherwise to epic missions. Submitting leaves the panels alone.
 */
using Database;
using PelnoTra;
using Network.Messages;
using Common;
using UnityEngine;
using PelroTo;

namespace NewMission
{
    public class NewYearMission : Mission
    {
        public NewYearMission(int missId)
            : base(missId)
        {
            OpenNewYearMission(missId);
        }

        public NewYearMission(acceptedBaseTask missProcess)
            : base(missProcess)
        {
            OpenNewYearMission(missProcess.m_taskID);
        }

        public void OpenNewYearMission(int missionId)
        {
            EpicTracePanel e = Singleton<SinglePanelMgr>.Instance.TryGetEpicTracePanel();
            if (e != null)
            {
                e.CloseTracePanel();
            }

            CycleTracePanel c = Singleton<SinglePanelMgr>.Instance.TryGetCycleTracePanel();
            if (c != null)
            {
                c.CloseTracePanel();
            }

            NewYearMissionTracePanel panel = Singleton<SinglePanelMgr>.Instance.TryGetNewYearMissionTracePanel();
            if (panel == null)
            {
                panel = Singleton<SinglePanelMgr>.Instance.NewYearMissionTracePanel;
            }
            panel.SetContent(missionId);
        }

        public override void UpdataTracePanelAfterAcceptOrUpdate()
        {
            Daily.DailyPanel dailyPanel = Singleton<UIManager>.Instance.FindUISceneByType<Daily.DailyPanel>();
            if (dailyPanel != null && dailyPanel.m_CycleMissionPanel != null && dailyPanel.m_CycleMissionPanel.isDisable)
            {
                dailyPanel.m_CycleMissionPanel.InitPanel();
            }
        }

        public override void ActOnCompletMiss()
        {
            base.ActOnCompletMiss();
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                Singleton<VFXManager>.Instance.PlayAt("ui/ef_renwuwancheng", new Vector3(0.0f, 0.0f, 0.0f),
                    LayerUtils.UITop, null, 1.0f, true, true);

                // When TaskNew.Get finds no task for task_after, this mission ends the chain and
                // the trace area is handed back.
                TaskNew newMission = TaskNew.Get(GetTaskNewInfo().task_after);
                if (newMission == null)
                {
                    NewYearMissionTracePanel m = Singleton<SinglePanelMgr>.Instance.TryGetNewYearMissionTracePanel();
                    if (m != null)
                    {
                        m.CloseTracePanel();
                    }
                    // Cycle missions take precedence over epic ones. With neither accepted, no
                    // trace panel is reopened.
                    if (m_missManager.GetAcceptedCirularMissions().Count > 0)
                    {
                        MissionManager.Instance.MissUI.OpenCycleTracePanel();
                    }
                    else if (m_missManager.GetAcceptedEpicMissions().Count > 0)
                    {
                        MissionManager.Instance.MissUI.LoadEpicMissionTrace();
                    }
                }
            }
        }

        public override void UpdataTracePanelAfterSubmit()
        {
        }

        public override TraceMissionPanel GetTracePanel()
        {
            return Singleton<SinglePanelMgr>.Instance.TryGetNewYearMissionTracePanel();
        }

        public override void ActOnUpdateTask(acceptedBaseTask missProcess)
        {
            base.ActOnUpdateTask(missProcess);
            this.SubmitMissionIfCan();
        }
    }
}
