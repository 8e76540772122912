/*
 * Describes an instance mission target whose id, parsed from parameter index 0, is passed to the
 * copy panel. Progress is fixed at 0 of 1.
 */
using Database;
using System.Collections.Generic;
using Locale;
using Common;
using MapElement;

namespace NewMission
{
    public class BaseInstanceType : MissionTargetType
    {
        private const int instanceParaIndex = 0;
        public BaseInstanceType(Mission miss)
            : base(miss)
        {
            m_targetType = EnumOfMissTargetType.Instance;
        }

        public override int GetTargetId()
        {
            return int.Parse(m_ownerMiss.GetTaskNewInfo().m_lstTargetPara[instanceParaIndex]);
        }

        public override void GenSubGoleWhenDoing(List<SubGole> subGoles)
        {
            // No goals are added here; the copy panel is opened for the target id instead.
            CopyPanel.Open(GetTargetId());
        }
        public override int GetTargetCurrentCount()
        {
            return 0;
        }
        public override int GetTargetAimCount()
        {
            return 1;
        }
    }
}
