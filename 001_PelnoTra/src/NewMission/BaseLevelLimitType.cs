/*
 * Describes a level-limit mission target. Parameter index 0 holds a level, which is read both as
 * the target id and as the aim count. No goals are generated for this target.
 */
using Database;
using System.Collections.Generic;

namespace NewMission
{
    public class BaseLevelLimitType : MissionTargetType
    {
        private const int LevelLimitIndex = 0;
        public BaseLevelLimitType(Mission miss)
            : base(miss)
        {
            m_targetType = EnumOfMissTargetType.LevelLimit;
        }

        public override int GetTargetId()
        {
            return int.Parse(m_ownerMiss.GetTaskNewInfo().m_lstTargetPara[LevelLimitIndex]);
        }

        public override void GenSubGoleWhenDoing(List<SubGole> subGoles)
        {

        }
        public override int GetTargetAimCount()
        {
            TaskNew info = m_ownerMiss.GetTaskNewInfo();
            return int.Parse(info.m_lstTargetPara[LevelLimitIndex]);
        }
    }
}
