/*
 * Turns a task record, looked up by id, into the Mission subclass that will track it, built either
 * from a bare id or from server progress data. Both overloads check in the same order: cycle type,
 * then new-year type, then a non-zero epic group, then main or branch by m_task_type. A task that
 * matches none of these gives null. The id overload can also force a NotAcceptedMission.
 */
using Common;
using Database;
using Locale;
using PelnoTra;
using Network.Messages;

namespace NewMission
{
    public static class MissionSimpleFactory
    {
        //---------用于判定dabase取出来的Tasktype
        private const int MainTaskType = 0;
        private const int BranchTaskType = 1;
        //------------------------

        public static Mission CreateMission(int missId, bool isNotAccepted = false)
        {
            var task = TaskNew.Get(missId);
            // The not-accepted flag takes priority over every task type, so such a mission is
            // never given a typed subclass.
            if (isNotAccepted)
            {
                return new NotAcceptedMission(missId);
            }

            if (task.tasktype == (int)MissionType.cycleMiss)
            {
                return new CircularMission(missId);
            }

            if (task.tasktype == (int)MissionType.NewYearMiss)
            {
                return new NewYearMission(missId);
            }
            // The epic group check comes before the main/branch split, so a main task with a
            // non-zero epic_task_groupid becomes an EpicMission.
            if (task.epic_task_groupid != 0)
            {
                return new EpicMission(missId);
            }

            if (task.m_task_type == MainTaskType)
            {
                return new MainMission(missId);
            }

            if (task.m_task_type == BranchTaskType)
            {
                return new BranchMission(missId);
            }

            return null;
        }

        public static Mission CreateMission(acceptedBaseTask missProgress)
        {
            TaskNew task = TaskNew.Get(missProgress.m_taskID);

            // An id with no task record returns null here instead of a mission.
            if (task != null)
            {
                if (task.tasktype == (int)MissionType.cycleMiss)
                {
                    return new CircularMission(missProgress);
                }

                if (task.tasktype == (int)MissionType.NewYearMiss)
                {
                    return new NewYearMission(missProgress);
                }
                if (task.epic_task_groupid != 0)
                {
                    return new EpicMission(missProgress);
                }

                if (task.m_task_type == MainTaskType)
                {
                    return new MainMission(missProgress);
                }

                if (task.m_task_type == BranchTaskType)
                {
                    return new BranchMission(missProgress);
                }
            }

            return null;
        }
    }
}
