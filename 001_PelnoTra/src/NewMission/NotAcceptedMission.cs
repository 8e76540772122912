/*
 * Mission shown before it is accepted. Its target object is built from the task's target_type
 * using the base target classes, not the main or branch variants. Creating it from a mission id
 * sets its state to Done if the manager lists the mission as completed, and to NotAccepted
 * otherwise. Creating it from a progress record leaves the state as the base constructor sets it.
 * Its current count is fixed at 0.
 */
using Database;
using Network.Messages;

namespace NewMission
{
    public class NotAcceptedMission : Mission
    {
        public NotAcceptedMission(int missId)
            : base(missId)
        {
            // Runs after the base constructor, so its choice replaces whatever state the base
            // assigned.
            this.CheckMissState();
        }

        public NotAcceptedMission(acceptedBaseTask missProcess)
            : base(missProcess)
        {
        }

        public override void CreateMissTargetType()
        {
            base.CreateMissTargetType();
            // A target_type outside these eight values leaves m_missTargetType as the base call
            // set it.
            switch (GetTaskNewInfo().target_type)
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
                case (int)EnumOfMissTargetType.Instance:
                    m_missTargetType = new BaseInstanceType(this);
                    break;
                case (int)EnumOfMissTargetType.PlanesInstance:
                    m_missTargetType = new BasePlanesInstanceType(this);
                    break;
                case (int)EnumOfMissTargetType.LevelLimit:
                    m_missTargetType = new BaseLevelLimitType(this);
                    break;
                default:
                    break;
            }
        }

        private void CheckMissState()
        {
            if (m_missManager.IsMissionCompleted(GetMissionId()))
            {
                m_missStateType = MissionStateType.Done;
            }
            else
            {
                m_missStateType = MissionStateType.NotAccepted;
            }
        }

        public override void UpdataTracePanelAfterAcceptOrUpdate()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public override void UpdataTracePanelAfterSubmit()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public override int GetTargetCurrentCount()
        {
            // Reports zero progress for a mission not yet accepted, whatever any process record
            // holds.
            return 0;
        }
    }
}
