/*
 * Describes a planes-instance mission target whose parameters are read by position from the owning
 * mission's task record: slot 0 holds the target map id, slot 1 the target NPC id and slot 2 an
 * optional mini-show id. During the Doing state the base class first adds map-travel steps. This
 * class then finds the NPC in the target map's minimap data and appends a move to its position and
 * a step targeting it. Progress is fixed at 0 of 1, so the inherited count check in CanSubmit (0
 * >= 1) is false.
 */
using System;
using System.Collections.Generic;
using MapElement;
using Network.Messages;

namespace NewMission
{
    public class BasePlanesInstanceType : MissionTargetType
    {
        const int targetMapIndex = 0;   //目标地图

        const int targetNpcIndex = 1;   //npc

        const int miniShowIndex = 2;   //临时地图npc

        public BasePlanesInstanceType(Mission miss) : base(miss)
        {
            m_targetType = EnumOfMissTargetType.PlanesInstance;
            EntityMappingTable entityTable = MissionManager.Instance.NewAutoMiss.EntityTable;
            // GetTargetMap passes GetTargetId, the NPC id from slot 1, to this delegate. The map
            // travelled to is therefore the one the entity table lists for that NPC, not the id in
            // slot 0.
            this.m_targetMapDelegate = entityTable.GetMapNameOfNpc;
        }

        public override int GetTargetId()
        {
            return int.Parse(m_ownerMiss.GetTaskNewInfo().m_lstTargetPara[targetNpcIndex]);
        }

        public int GetTargetMapId()
        {
            return int.Parse(m_ownerMiss.GetTaskNewInfo().m_lstTargetPara[targetMapIndex]);
        }

        public override string GetMissProgressDescription()
        {
            throw new NotSupportedException();
        }

        public int GetMiniShowId()
        {
            int m_miniShowId;
            // Text in slot 2 that is not an integer gives -1 instead of the exception that the
            // int.Parse calls above would raise.
            if (int.TryParse(m_ownerMiss.GetTaskNewInfo().m_lstTargetPara[miniShowIndex],out m_miniShowId))
            {
                return m_miniShowId;
            }
            return -1;
        }

        public override int GetTargetCurrentCount()
        {
            return 0;
        }

        public override int GetTargetAimCount()
        {
            return 1;
        }

        public override void GenSubGoleWhenDoing(List<SubGole> subGoles)
        {
            base.GenSubGoleWhenDoing(subGoles);
            this.GenMoveToNpcSubGole(subGoles);
        }

        public void GenMoveToNpcSubGole(List<SubGole> subGoles)
        {
            MapInfoData.MapBody miniMapInfo = this.GetMiniMapInfo();
            // With no map name or no minimap data, no NPC steps are added, but the map steps
            // already in the list stay.
            if (miniMapInfo == null)
            {
                return;
            }
            // Only the first stub whose id equals the target NPC id is used. The move to its
            // position is added before the step that targets it.
            NpcStubData npc = miniMapInfo.mapNpcStubs.Find((NpcStubData t) => t.m_id == this.GetTargetId());
            if (npc != null)
            {
                subGoles.Add(new MoveToPoistionGole(npc.m_pos));
                subGoles.Add(new TargetNpc(npc.m_id));
            }
        }

        public override void ifNeedUpdateNpcSymbol()
        {
            MissionManager.Instance.NpcSymbol.UpdateNpcSymbolByNpcId(this.GetTargetId());
        }
    }
}
