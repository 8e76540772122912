/*
 * Describes a daily mission target that points at an NPC. Parameter index 0 holds the NPC id, and
 * the aim count is fixed at 1. While the mission is in progress, it adds the base goals, then a
 * move goal to the minimap NPC stub with that id, then a talk-to-NPC goal.
 */
using Database;
using System.Collections.Generic;
using Locale;
using Common;
using MapElement;

namespace NewMission
{
    public class BaseDailyType : MissionTargetType
    {
        private const int TargetNpcIdIndex = 0;
        private const int DailyIdIndex = 1;
        public BaseDailyType(Mission miss)
            : base(miss)
        {
            m_targetType = EnumOfMissTargetType.DailyMiss;
            var entityTable = MissionManager.Instance.NewAutoMiss.EntityTable;
            m_targetMapDelegate = entityTable.GetMapNameOfNpc;
        }

        public override int GetTargetId()
        {
            return int.Parse(m_ownerMiss.GetTaskNewInfo().m_lstTargetPara[TargetNpcIdIndex]);
        }

        public override void GenSubGoleWhenDoing(List<SubGole> subGoles)
        {
            base.GenSubGoleWhenDoing(subGoles);
            GenMoveToNpcSubGole(subGoles);
        }

        public void GenMoveToNpcSubGole(List<SubGole> subGoles)
        {
            var mapBody = GetMiniMapInfo();
            if (mapBody == null)
                return;
            // Find returns the first stub with the id. If none matches, no goals are added.
            NpcStubData Npc = mapBody.mapNpcStubs.Find(t => t.m_id == GetTargetId());
            if (Npc != null)
            {
                subGoles.Add(new MoveToPoistionGole(Npc.m_pos));
                subGoles.Add(new TargetNpc(Npc.m_id));
            }
        }

        public override int GetTargetAimCount()
        {
            return 1;
        }
    }
}
