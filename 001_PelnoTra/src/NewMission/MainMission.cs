/*
 * Main-line mission that drives the main trace panel. After accept or update it shows this mission
 * in the panel. Unless the manager's talk-to-NPC completion flag is set, it also fires the trace
 * click itself when the panel is past its first entry into the game and the task is not
 * pathfinding. After submit it shows the next main task, if the table has one. On completion it
 * fills the progress bar for talk-to-NPC targets and clears the local player's auto-mission
 * target.
 */
using Database;
using Network.Messages;
using PelnoTra;
using Common;

namespace NewMission
{
    public class MainMission : Mission
    {
        public MainMission(int missId) : base(missId)
        {
        }

        public MainMission(acceptedBaseTask missProcess) : base(missProcess)
        {
        }

        public override void UpdataTracePanelAfterAcceptOrUpdate()
        {
            m_missManager.MissUI.ShowTraceMainMission(GetMissionId());
            if (!MissionManager.Instance.m_talkToNpcMissionComplete)
            {
                TraceMissionPanel t = Singleton<SinglePanelMgr>.Instance.GetMainTracePanel();
                if (t != null && !t.m_isfirstIntoGame)
                {
                    TaskNew task = TaskNew.Get(GetMissionId());
                    // Only tasks whose is_pathfinding is 0 get the automatic OnClickTrace. A task
                    // id missing from the table skips it.
                    if (task != null && task.is_pathfinding == 0)
                    {
                        t.OnClickTrace(null);
                    }
                }
            }
        }

        public override void UpdataTracePanelAfterSubmit()
        {
            TaskNew task = TaskNew.GetNextMainNewTask(GetMissionId());
            if (task != null)
            {
                m_missManager.MissUI.ShowTraceMainMission(task.id);
            }
        }

        public override TraceMissionPanel GetTracePanel()
        {
            return Singleton<SinglePanelMgr>.Instance.GetMainTracePanel();
        }

        public override void ActOnUpdateTask(acceptedBaseTask missProcess)
        {
            base.ActOnUpdateTask(missProcess);
        }

        public override void ActOnCompletMiss()
        {
            base.ActOnCompletMiss();

            if (GetMissTargetType() == EnumOfMissTargetType.TalkToNpc)
            {
                TraceMissionPanel m = Singleton<SinglePanelMgr>.Instance.GetMainTracePanel();
                if (m != null)
                {
                    // Talk-to-NPC targets report 0 of 1 from their counts, so the bar is set to
                    // full here directly.
                    m.SetProgressPercent(1.0f);
                }
            }

            //重置寻路状态
            PelnoTra.PlayerBT.Blackboard bk = (WorldState.activeScene.GetLocalPlayerController() as PlayerController).blackboard;
            bk.EraseAutoMissTarget();
        }
    }
}
