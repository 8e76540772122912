/*
 * A trace panel for the cycle mission. Its auto-trace button sends the player to the mission with
 * the same guards and steps as the cycle panel's go-to button. It works on the base panel's
 * m_missId and m_proPercent, and does no new-year mission check.
 */
using Common;
using Database;
using UnityEngine;
using Network.Messages;
using Locale;
using Network;

namespace NewMission
{
    public class CycleTracePanel: TraceMissionPanel
    {
        /// <summary>
        /// Uses = rather than +=, so this handler replaces any click handler already on the button.
        /// </summary>
        protected override void AddEventListener()
        {
            if (m_autoTraceBtn != null)
            {
                UIEventListener.Get(m_autoTraceBtn).onClick = btnDoCycleMissionHandler;
            }
        }
        private void btnDoCycleMissionHandler(GameObject go)
        {
            
            PelnoTra.Scene scene = WorldState.activeScene;
            if (scene == null)
                return;
            PelroTo.ActionCmdController controller = scene.GetLocalPlayerController();
            if (controller == null)
                return;
            PelnoTra.PlayerBT.Blackboard blackboard = (controller as PelnoTra.PlayerController).blackboard;
            if (blackboard == null) return;
            // A repeat click while auto-run is already active for this mission is ignored, so it
            // is not restarted.
            if (blackboard.IsDuringAutoMiss(m_missId))
                return;
            // On copy or plane maps it acts only when the mission targets an instance and progress
            // is below 1.
            if (IsCopyOrPlaneMap())
            {
                if (m_proPercent == 1 || !IsCurrentMissCopyOrPlaneMap())
                {
                    return;
                }
            }
            Mission mission = MissionManager.Instance.GetAcceptedMissionById(m_missId);
            if (mission != null)
            {
                CircularMission circularMission = mission as CircularMission;
                // Tries to submit before moving, so a finished mission is handed in on this click.
                circularMission.SubmitMissionIfCan();

            }
           
            // On instance maps it starts auto-attack. Elsewhere it clears the combat state before
            // asking MissionManager to trace the mission.
            if (IsCopyOrPlaneMap())
            {
                MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
                ControlPadPanel control = mainPanel == null ? null : mainPanel.m_controlSkill;
                control.BeginAutoAttack();
            }
            else
            {
                if (blackboard.autoAttack)
                {
                    blackboard.Erase_AutoAttack();

                }
                blackboard.controller.StopAction();
                blackboard.Write_BreakSkillFlag(true);
                blackboard.EraseCombat();
                
                MissionManager.Instance.ActOnClickTraceButton(m_missId);
            }
        }
    }
}
