/*
 * A trace panel for epic missions: its auto-trace button asks the accepted mission to generate its
 * next sub-goal.
 */
using Common;
using Database;
using UnityEngine;
using Network.Messages;
using Locale;
using Network;

namespace NewMission
{
    public class EpicTracePanel: TraceMissionPanel
    {
        protected override void AddEventListener()
        {
            if (m_autoTraceBtn != null)
            {
                // Added with +=, so earlier handlers still run. If the mission is no longer
                // accepted, the click does nothing.
                UIEventListener.Get(m_autoTraceBtn).onClick += delegate(GameObject go)
                {
                    Mission mission = MissionManager.Instance.GetAcceptedMissionById(m_missId);
                    if (mission != null)
                    {
                        mission.GenSubGole();
                    }
                };
            }
        }
      
    }
}
