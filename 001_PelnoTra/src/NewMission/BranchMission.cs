/*
 * Branch-line mission that keeps the branch trace panel in step with a manager-held list of
 * recently accepted branch missions. Accepting appends the id to that list and refreshes the
 * mission UI. After submit, the id is removed and the panel moves to an accepted branch mission
 * that can be submitted, otherwise to the newest remaining id. With neither, the panel closes.
 */
using PelnoTra;
using Network.Messages;
using System.Collections.Generic;

namespace NewMission
{
    public class BranchMission : Mission
    {
        public BranchMission(int missId)
            : base(missId)
        {
        }

        public BranchMission(acceptedBaseTask missProcess)
            : base(missProcess)
        {
        }

        public override void UpdataTracePanelAfterAcceptOrUpdate()
        {
            m_missManager.MissUI.ShowTraceBranchMission(GetMissionId());
        }

        public override void UpdataTracePanelAfterSubmit()
        {
            m_missManager.LstNewestBranchMiss.Remove(GetMissionId());
            int newMissId = m_missManager.MissUtils.GetCanSubBranchFromAcceptedMiss();

            // A value of 0 means no submittable branch was found. The fallback is the last
            // element, which is the most recent id added by CacheMissionId.
            if (newMissId == 0 && m_missManager.LstNewestBranchMiss.Count > 0)
            {
                newMissId = m_missManager.LstNewestBranchMiss[m_missManager.LstNewestBranchMiss.Count - 1];
            }
            if (newMissId != 0)
            {
                m_missManager.MissUI.ShowTraceBranchMission(newMissId);
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.BranchTracePanel.CloseTracePanel();
            }
        }

        public override void ActOnAcceptedTask()
        {
            base.ActOnAcceptedTask();
            this.CacheMissionId();
            m_missManager.MissUI.UpdateUIAfterSubAndAptMiss();
        }

        public void CacheMissionId()
        {
            m_missManager.LstNewestBranchMiss.Add(GetMissionId());
        }
    }
}
