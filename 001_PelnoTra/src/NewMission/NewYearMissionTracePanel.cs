/*
 * Trace panel for new-year missions whose auto-trace button runs its own handler. A click is
 * ignored when there is no scene, controller or blackboard, or the player is already auto-running
 * this mission. In copy or plane maps it is also ignored once progress is complete or the current
 * mission is not for this map. Otherwise the accepted mission tries to submit, and then the
 * control pad starts auto-attack (copy or plane maps), or combat state is cleared and
 * `MissionManager` takes over the trace.
 */
using UnityEngine;
using Common;
using PelnoTra;
using PelroTo;

namespace NewMission
{
    public class NewYearMissionTracePanel : TraceMissionPanel
    {
        public NewYearMissionTracePanel()
        {

        }
        protected override void AddEventListener()
        {
            // Assignment rather than `+=`, so repeated calls leave exactly one handler.
            if (m_autoTraceBtn != null)
                UIEventListener.Get(m_autoTraceBtn).onClick = btnDoCycleMissionHandler;
        }

        private void btnDoCycleMissionHandler(GameObject go)
        {
            Scene scene = WorldState.activeScene;
            if (scene == null) return;
            ActionCmdController acc = scene.GetLocalPlayerController();
            if (acc == null) return;
            // The controller is cast to `PlayerController` to reach its blackboard.
            PelnoTra.PlayerBT.Blackboard bb = (acc as PelnoTra.PlayerController).blackboard;
            if (bb == null || bb.IsDuringAutoMiss(m_missId)) return;

            if (IsCopyOrPlaneMap())
            {
                // A progress of exactly 1 means the mission is complete, so in these maps a click
                // does nothing.
                if (m_proPercent == 1f || !IsCurrentMissCopyOrPlaneMap())
                    return;
            }
            Mission mission = MissionManager.Instance.GetAcceptedMissionById(m_missId);
            if (mission != null)
            {
                NewYearMission newYearMission = mission as NewYearMission;
                newYearMission.SubmitMissionIfCan();
            }

            if (IsCopyOrPlaneMap())
            {
                MainPanel pMain = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
                ControlPadPanel controlPad = (pMain == null) ? null : pMain.m_controlSkill;
                if (controlPad != null)
                    controlPad.BeginAutoAttack();
            }
            else
            {
                if (bb.autoAttack)
                    bb.Erase_AutoAttack();
                // Stopping the action, flagging the skill break and erasing combat all happen
                // before the trace is started.
                bb.controller.StopAction();
                bb.Write_BreakSkillFlag(true);  
                bb.EraseCombat();
                MissionManager.Instance.ActOnClickTraceButton(m_missId);
            }
        }

    }
}
