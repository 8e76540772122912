/*
 * Describes a mission target in which the player uses a map object, whose id is slot 2 of the task
 * target parameters. The map is resolved from that id through the entity table's useable-object
 * lookup. When it builds the accepted state, it writes the object id as the aim index of the first
 * process entry. Its progress text shows the object's name with the current and aim counts. During
 * the Doing state it adds map-travel steps, picks one matching object in the target minimap at
 * random, and appends a move to it and a use step carrying the counts.
 */
using System.Collections.Generic;
using Common;
using Database;
using MapElement;
using Network.Messages;

namespace NewMission
{
    public class BaseUseableObjType : MissionTargetType
    {
        const int useableObjDataIndex = 2;//目标数据
        const int useableObjNumIndex = 1;//单位数据数
        public BaseUseableObjType(Mission miss)
            : base(miss)
        {
            m_targetType = EnumOfMissTargetType.UseableObj;
            EntityMappingTable entityTable = MissionManager.Instance.NewAutoMiss.EntityTable;
            this.m_targetMapDelegate = entityTable.GetMapNameOfUseableObj;
        }

        public override acceptedBaseTask GenAcceptedMissionState(TaskNew task)
        {
            acceptedBaseTask acceptedTask = base.GenAcceptedMissionState(task);
            // Overwrites the aim index of the single process entry the base created with the
            // object id parsed from slot 2 of the given task.
            acceptedTask.m_taskProcess[0].m_aimIndex = int.Parse(task.m_lstTargetPara[useableObjDataIndex]);
            return acceptedTask;
        }

        public override void SetMissionObjEffect()
        {
            MissionManager.Instance.MissUtils.ShowAllMissObjEffect((int)m_targetType);
        }

        public override string GetMissProgressDescription()
        {
            Database.Object data = Database.Object.Get(m_ownerMiss.GetTargetId());
            string useableObjName = data.name;
            // Example: with current 2 and aim 5, the text is the localized prefix, the object name
            // inside colour tags, then ": 2/5".
            return StringUtils.CombineString(Locale.TextManager.GetText_S(Locale.TextDef.Mission_3), "[ff0000]", useableObjName, "[-]: ", m_ownerMiss.GetTargetCurrentCount().ToString(), "/", m_ownerMiss.GetTargetAimCount().ToString());
        }

        public override int GetTargetId()
        {
            return int.Parse(m_ownerMiss.GetTaskNewInfo().m_lstTargetPara[useableObjDataIndex]);
        }

        public override void GenSubGoleWhenDoing(List<SubGole> subGoles)
        {
            base.GenSubGoleWhenDoing(subGoles);
            GenMoveToUseableObjSubGole(subGoles);
        }

        public void GenMoveToUseableObjSubGole(List<SubGole> subGoles)
        {
            MapInfoData.MapBody miniMapInfo = this.GetMiniMapInfo();
            if (miniMapInfo == null)
            {
                return;
            }
            // Several placed objects may share the id, so all are collected and one is chosen at
            // random. Repeated plans can therefore lead to different copies. An empty list gives
            // null and no steps.
            List<UseableObjData> lstUseableObj = miniMapInfo.mapUseableObjs.FindAll((UseableObjData t) => t.m_id == this.GetTargetId());
            UseableObjData useableObj = GetTargetFromListRamdonly(lstUseableObj);
            if (useableObj != null)
            {
                subGoles.Add(new MoveToPoistionGole(useableObj.m_pos));
                // The use step records the aim and current counts as they are when the plan is
                // built.
                subGoles.Add(new TargetUseableObj(useableObj.m_id, this.GetTargetAimCount(), this.GetTargetCurrentCount()));
            }
        }
    }
}
