/*
 * Describes a kill-and-collect mission target. Parameter index 0 holds an item id and index 2
 * holds a monster id, which is also the target id. The progress text names the item with the
 * current and aim counts. Goal generation prefers the monster the local player already has
 * selected. Otherwise it falls back to the base goals plus a monster picked from the minimap stubs
 * with the target id.
 */
using Database;
using System.Collections.Generic;
using Locale;
using Common;
using MapElement;

namespace NewMission
{
    public class BaseKillAndCollectType : MissionTargetType
    {
        private const int itemNameIndex = 0;
        private const int itemNumIndex = 1;
        private const int monsterDataIndex = 2;
        public BaseKillAndCollectType(Mission miss)
            : base(miss)
        {
            m_targetType = EnumOfMissTargetType.KillAndCollect;
            var entityTable = MissionManager.Instance.NewAutoMiss.EntityTable;
            m_targetMapDelegate = entityTable.GetMapNameOfMonster;
        }

        public override string GetMissProgressDescription()
        {
            TaskNew info = m_ownerMiss.GetTaskNewInfo();
            string monsterName = Database.Monster.Get(int.Parse(info.m_lstTargetPara[monsterDataIndex])).ShowName;
            string itemName = Item.Get(int.Parse(info.m_lstTargetPara[itemNameIndex])).name;
            // The item name, not the monster name, goes into the text, and a full-width colon
            // separates it from the counts, e.g. "...[-]： 2/5".
            return StringUtils.CombineString(new string[] { TextManager.GetText_S(TextDef.Mission_ProgressKillAndCollect) ,
                                " [ff0000]", itemName,"[-]", "： ", m_ownerMiss.GetTargetCurrentCount().ToString(), "/", m_ownerMiss.GetTargetAimCount().ToString() });
        }

        public override int GetTargetId()
        {
            return int.Parse(m_ownerMiss.GetTaskNewInfo().m_lstTargetPara[monsterDataIndex]);
        }

        public override void GenSubGoleWhenDoing(List<SubGole> subGoles)
        {
            PelnoTra.PlayerController player = WorldState.activeScene.GetLocalPlayerController() as PelnoTra.PlayerController;
            var bb = player.blackboard;
            PelnoTra.Monster monster = bb.displaySelected as PelnoTra.Monster;
            // The selected monster's id is compared as a ulong against the mission's target id. On
            // a match, its code is written as both the attack target and the auto-mission target,
            // and the move goal uses its live position rather than a stub position.
            if (monster != null && monster.props.id == (ulong)m_ownerMiss.GetTargetId())
            {
                subGoles.Add(new MoveToPoistionGole(monster.position));
                subGoles.Add(new TargetMonster((int)monster.props.id, GetTargetAimCount(), GetTargetCurrentCount()));
                bb.Write_AttackTarget(monster.code);
                bb.Write_AutoMissTarget(monster.code);
            }
            else
            {
                base.GenSubGoleWhenDoing(subGoles);
                GenMoveToMonsterSubGole(subGoles);
            }
        }

        public void GenMoveToMonsterSubGole(List<SubGole> subGoles)
        {
            var mapBody = GetMiniMapInfo();
            // Map info may be absent; then no goals are added, as in the collect type.
            if (mapBody == null)
                return;
            List<MonsterStubData> lstMonster = mapBody.mapMonsterStubs.FindAll(t => t.m_id == GetTargetId());
            // One stub is taken from all stubs with the target id. Nothing is added when that
            // yields null.
            MonsterStubData monster = GetTargetFromListRamdonly(lstMonster);
            if (monster != null)
            {
                subGoles.Add(new MoveToPoistionGole(monster.m_pos));
                subGoles.Add(new TargetMonster(monster.m_id, GetTargetAimCount(), GetTargetCurrentCount()));
            }
        }
    }
}
