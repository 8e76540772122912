/*
 * Describes a talk-to-NPC mission target whose NPC id is the first task target parameter.
 * Submission depends only on the owning mission having reached the Done state, not on counts,
 * which are fixed at 0 of 1. During the Doing state it adds the base map-travel steps, then a move
 * to the NPC found in the target map's minimap data and a step that targets that NPC.
 */
using System.Collections.Generic;
using MapElement;

namespace NewMission
{
    public class BaseTalkToNpcType : MissionTargetType
    {
        const int npcDataIndex = 0;//目标数据

        public BaseTalkToNpcType(Mission miss)
            : base(miss)
        {
            m_targetType = EnumOfMissTargetType.TalkToNpc;
            EntityMappingTable entityTable = MissionManager.Instance.NewAutoMiss.EntityTable;
            // The map comes from the entity table's lookup of the NPC id, so GetTargetMap and
            // GetMiniMapInfo both key on that NPC.
            this.m_targetMapDelegate = entityTable.GetMapNameOfNpc;
        }

        public override bool CanSubmit()
        {
            // Replaces the count test, which with the fixed 0 of 1 below would never pass.
            return m_ownerMiss.MissStateType == MissionStateType.Done;
        }

        public override string GetMissProgressDescription()
        {
            return string.Empty;
        }

        public override int GetTargetId()
        {
            return int.Parse(m_ownerMiss.GetTaskNewInfo().m_lstTargetPara[npcDataIndex]);
        }

        public override void ifNeedUpdateNpcSymbol()
        {
            MissionManager.Instance.NpcSymbol.UpdateNpcSymbolByNpcId(this.GetTargetId());
        }

        /// <summary>
        /// 产生任务步骤
        /// </summary>
        /// <param name="subGoles">Sub goles.</param>
        public override void GenSubGoleWhenDoing(List<SubGole> subGoles)
        {
            base.GenSubGoleWhenDoing(subGoles);
            GenMoveToNpcSubGole(subGoles);
        }

        public void GenMoveToNpcSubGole(List<SubGole> subGoles)
        {
            MapInfoData.MapBody miniMapInfo = this.GetMiniMapInfo();
            if (miniMapInfo == null)
            {
                return;
            }
            // If the minimap holds no stub with this id, nothing is added beyond the map steps.
            NpcStubData npc = miniMapInfo.mapNpcStubs.Find((NpcStubData t) => t.m_id == this.GetTargetId());
            if (npc != null)
            {
                subGoles.Add(new MoveToPoistionGole(npc.m_pos));
                subGoles.Add(new TargetNpc(npc.m_id));
            }
        }

        public override int GetTargetAimCount()
        {
            return 1;
        }

        public override int GetTargetCurrentCount()
        {
            return 0;
        }
    }
}
