/*
 * Describes a kill-monster mission target whose monster id sits at parameter index 0. The progress
 * text shows the monster's display name with the current and aim counts. Goal generation first
 * checks whether the local player's selected monster matches the target, and if so aims at it
 * directly. If not, it adds the base goals and a move-and-kill pair built from a minimap monster
 * stub.
 */
using Database;
using System.Collections.Generic;
using Locale;
using Common;
using MapElement;

namespace NewMission
{
    public class BaseKillMonsterType : MissionTargetType
    {
        private const int monsterNumIndex = 1;
        private const int monsterDataIndex = 0;
        public BaseKillMonsterType(Mission miss)
            : base(miss)
        {
            m_targetType = EnumOfMissTargetType.KillMonster;
            var entityTable = MissionManager.Instance.NewAutoMiss.EntityTable;
            m_targetMapDelegate = entityTable.GetMapNameOfMonster;
        }

        public override string GetMissProgressDescription()
        {
            // The name is looked up through the owning mission's GetTargetId rather than this
            // class's override. For example, 4 of 10 kills ends the text with ": 4/10".
            string monsterName = Database.Monster.Get(m_ownerMiss.GetTargetId()).ShowName;
            return StringUtils.CombineString(new string[] { TextManager.GetText_S(TextDef.Mission_ProgressKillMonster),
                                " [ff0000]", monsterName, "[-]: ",
                                m_ownerMiss.GetTargetCurrentCount().ToString(), "/", m_ownerMiss.GetTargetAimCount().ToString() });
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
            // On a match, both goals are queued first, and then the monster's code is written into
            // the attack-target slot and the auto-mission-target slot of the blackboard.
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
            // Without minimap info, no goals are added.
            if (mapBody == null)
                return;
            List<MonsterStubData> lstMonster = mapBody.mapMonsterStubs.FindAll(t => t.m_id == GetTargetId());
            MonsterStubData monster = GetTargetFromListRamdonly(lstMonster);
            if (monster != null)
            {
                subGoles.Add(new MoveToPoistionGole(monster.m_pos));
                subGoles.Add(new TargetMonster(monster.m_id, GetTargetAimCount(), GetTargetCurrentCount()));
            }
        }
    }
}
