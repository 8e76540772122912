/*
 * Cycle mission that owns the cycle trace panel. Both constructors fill that panel with the
 * mission and close any epic trace panel first, unless a new-year mission exists, in which case
 * nothing is opened. Accepting or updating only reinitialises the daily panel's cycle section when
 * it exists and is flagged isDisable. Each progress update then tries to submit. On completion it
 * plays a UI effect, and once the player's loop-progress property reaches the cycle length it
 * closes the cycle trace and loads the epic trace. Submitting leaves the panels alone.
 */
using Database;
using Network.Messages;
using PelnoTra;
using Common;
using UnityEngine;
using PelroTo;

namespace NewMission
{
    public class CircularMission : Mission
    {
        public CircularMission(int missId)
            : base(missId)
        {
            OpenCycleTracePanel(missId);
        }
        public CircularMission(acceptedBaseTask missProcess)
            : base(missProcess)
        {
            OpenCycleTracePanel(missProcess.m_taskID);
        }

        public void OpenCycleTracePanel(int missionId)
        {
            // New-year missions occupy the trace area. NewYearMission opens its own panel and
            // closes this one.
            if (m_missManager.GetNewYearMissions().Count > 0) return;
            EpicTracePanel t = Singleton<SinglePanelMgr>.Instance.TryGetEpicTracePanel();
            if (t != null)
            {
                t.CloseTracePanel();
            }

            CycleTracePanel panel = Singleton<SinglePanelMgr>.Instance.TryGetCycleTracePanel();
            if (panel == null)
            {
                panel = Singleton<SinglePanelMgr>.Instance.CycleTracePanel;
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
                LocalPlayer localPlayer = scene.GetLocalPlayer();
                // Example: if m_CycleMissionLen is 10, a progress of 9 keeps the cycle trace open,
                // while 10 or more closes it and hands the trace area to epic missions.
                int loopProcess = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.PriProp_LoopTaskProcess);

                if (loopProcess >= CycleMissionPanel.m_CycleMissionLen)
                {
                    // Reused here to refresh the daily panel's cycle section before the trace is
                    // switched.
                    UpdataTracePanelAfterAcceptOrUpdate();
                    CycleTracePanel panel = Singleton<SinglePanelMgr>.Instance.TryGetCycleTracePanel();
                    if (panel != null)
                    {
                        panel.CloseTracePanel();
                    }
                    MissionManager.Instance.MissUI.LoadEpicMissionTrace();
                }
            }
        }

        public override void UpdataTracePanelAfterSubmit()
        {
        }

        public override TraceMissionPanel GetTracePanel()
        {
            return Singleton<SinglePanelMgr>.Instance.TryGetCycleTracePanel();
        }

        public override CycleMissionPanel GetCycleMissionPanel()
        {
            Daily.DailyPanel dailyPanel = Singleton<UIManager>.Instance.FindUISceneByType<Daily.DailyPanel>();
            // Returns the daily panel's cycle section only under the same condition that
            // UpdataTracePanelAfterAcceptOrUpdate uses to reinitialise it; otherwise it returns
            // null.
            if (dailyPanel != null && dailyPanel.m_CycleMissionPanel != null && dailyPanel.m_CycleMissionPanel.isDisable)
            {
                return dailyPanel.m_CycleMissionPanel;
            }
            return null;
        }

        public override void ActOnUpdateTask(acceptedBaseTask missProcess)
        {
            base.ActOnUpdateTask(missProcess);
            // Runs after the base update, so any progress message can lead straight to submitting
            // the mission once it can be submitted.
            this.SubmitMissionIfCan();
        }
    }
}
