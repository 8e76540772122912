/*
 * Describes a collect-type mission target. The task's target parameters hold an item id at index 0
 * and a collectable object id at index 2, and these feed the progress text and the target id.
 * While the mission is in progress, the base goals are added first. Then, when the minimap lists
 * collection points with the target id, one of them becomes a move goal followed by a collect
 * goal.
 */
using System;
using Database;
using System.Collections.Generic;
using Locale;
using Common;
using MapElement;

namespace NewMission
{
    public class BaseCollectType : MissionTargetType
    {
        private const int collectionNameIndex = 0;
        private const int collectionObjDataIndex = 2; 
        public BaseCollectType(Mission miss)
            : base(miss)
        {
            m_targetType = EnumOfMissTargetType.Collect;
            var entityTable = MissionManager.Instance.NewAutoMiss.EntityTable;
            m_targetMapDelegate = entityTable.GetMapNameOfCollection;
        }

        public override void SetMissionObjEffect()
        {
			MissionManager.Instance.MissUtils.ShowAllMissObjEffect((int)m_targetType);
        }

        public override string GetMissProgressDescription()
        {
            TaskNew info = m_ownerMiss.GetTaskNewInfo();
            string itemName = Item.Get(int.Parse(info.m_lstTargetPara[collectionNameIndex])).name;
            string objName = Database.Object.Get(int.Parse(info.m_lstTargetPara[collectionObjDataIndex])).name;
            // Example: with current count 3 and aim count 10, the text ends with the item name
            // between the two markup tags, followed by ": 3/10".
            return StringUtils.CombineString(new string[] { TextManager.GetText_S(TextDef.Mission_ProgressCollect)
                , " [ff0000]", itemName, "[-]: ",
                                m_ownerMiss.GetTargetCurrentCount().ToString(), "/", m_ownerMiss.GetTargetAimCount().ToString() });
        }

        public override int GetTargetId()
        {
            return int.Parse(m_ownerMiss.GetTaskNewInfo().m_lstTargetPara[collectionObjDataIndex]);
        }

        public override void GenSubGoleWhenDoing(List<SubGole> subGoles)
        {
            base.GenSubGoleWhenDoing(subGoles);
            GenMoveToCollectionSubGole(subGoles);
        }
        public void GenMoveToCollectionSubGole(List<SubGole> subGoles)
        {
            var mapBody = GetMiniMapInfo();
            if (mapBody != null && mapBody.mapCollections != null)
            {
                List<CollectionData> lstCollection = mapBody.mapCollections.FindAll(t => t.m_id == GetTargetId());
                CollectionData collection = GetTargetFromListRamdonly(lstCollection);
                // Goals are added only when a collection point is picked and the list exists. The
                // move goal is queued before the collect goal, so the point is reached first.
                if (collection != null && subGoles != null)
                {
                    subGoles.Add(new MoveToPoistionGole(collection.m_pos));
                    subGoles.Add(new TargetCollection(collection.m_id, GetTargetAimCount(), GetTargetCurrentCount()));
                }
            }
        }


    }
}
