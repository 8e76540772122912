/*
 * Keeps a pet's skill slots and hang-up slots in step with its skills, for the local owner only.
 * Initial skills fill active slots from index 1 in list order, skipping the two general skills; a
 * single added skill goes after the current active slots. An active skill gains a hang-up slot
 * when its slot is added and loses it when replaced (mark 1). PetRemoveActiveSkill removes both
 * slots together with the skill.
 */
using System.Collections.Generic;
using Network.Messages;

namespace PelnoTra
{
    public class PetSkillComponent : SkillComponent
    {
        public override void SetSkillInfo(uint skillId, bool isNew = true)
        {
            base.SetSkillInfo(skillId, isNew);

            PetAddSkill(skillId);
        }

        /// <summary>
        /// The new slot index is one past the active-slot count: with three active slots the skill
        /// goes to index 4. Mark 0 means no hang-up slot is deleted.
        /// </summary>
        void PetAddSkill(uint skillId)
        {
            if (owner.IsLocal())
            {
                var activeSkillMaxCount = initiative.GetArrayCount();
                SkillSlotInfo info = new SkillSlotInfo();
                info.m_skillID = skillId;

                info.m_index = (uint)(activeSkillMaxCount + 1);
                SkillProtoClient proto = SkillManager.Instance.GetSkillProto(skillId);

                if (proto != null)
                {
                    SetSkillSlot(0, info, 0, (int)proto.m_skillType);
                }
            }
        }

        public override void SetSkillInit(List<SkillInfo> tempList)
        {
            base.SetSkillInit(tempList);

            SetActiveSkillSlot(tempList);
        }

        //设置主动技能
        void SetActiveSkillSlot(List<SkillInfo> skillInfos)
        {
            if (owner.IsLocal())
            {
                // Both general skills must exist; if either is missing, an error with the pet id
                // is logged and no slots are set.
                if (generalSkill1 == null || generalSkill2 == null)
                {
                    Pet host = owner as Pet;
                    Common.ULogFile.sharedInstance.LogError("error: Pet skill don't have Base Skill ,skillId = ", host.id);
                    return;
                }

                if (skillInfos != null)
                {
                    // The index grows for every non-general skill, even when its prototype is
                    // missing, so slot numbers follow list order: [general1, A, general2, B] gives
                    // A index 1 and B index 2.
                    var index = 1u;
                    for (int i = 0; i < skillInfos.Count; i++)
                    {
                        uint skillId = skillInfos[i].m_id;

                        //无视通用技能
                        if (skillId == generalSkill1.m_id || skillId == generalSkill2.m_id)
                        {
                            continue;
                        }

                        SkillSlotInfo info = new SkillSlotInfo();
                        info.m_skillID = skillId;
                        info.m_index = index;

                        SkillProtoClient proto = SkillManager.Instance.GetSkillProto(skillId);

                        if (proto != null)
                        {
                            SetSkillSlot(0, info, 0, (int)proto.m_skillType);
                        }
                        index++;
                    }
                }
            }
        }

        public override void SetSkillSlot(uint mark, SkillSlotInfo skillSlotInfo, uint oldIndex, int skillType)
        {
            base.SetSkillSlot(mark, skillSlotInfo, oldIndex, skillType);

            // Mark 1 is a replacement: the hang-up slot at that index is removed when the new
            // skill is active.
            if (mark == 1)
            {
                SkillProtoClient skillProto = SkillManager.Instance.GetSkillProto(skillSlotInfo.m_skillID);

                //技能替换
                if (owner.IsLocal() && SkillManager.Instance.IsActiveSkill(skillProto.m_skillType))
                {
                    DelHangUpSkillSlot((byte)skillSlotInfo.m_index);
                }
            }
        }

        protected override void AddSkillSlot(Common.DataTable table, SkillSlotInfo inf)
        {
            base.AddSkillSlot(table, inf);

            SkillProtoClient proto = SkillManager.Instance.GetSkillProto(inf.m_skillID);

            //主动技能
            if (owner.IsLocal() && SkillManager.Instance.IsActiveSkill(proto.m_skillType))
            {
                AddHangUpSkillSlot((byte)inf.m_index);
            }
        }

        //宠物移除技能
        public void PetRemoveActiveSkill(uint skillId)
        {
            if (owner.IsLocal())
            {
                var index = FindSlotIndexByID(skillId);
                // When the skill has a slot (index not -1), the active slot and the hang-up slot
                // at that index are removed; RemoveSkill runs either way.
                if (index != -1)
                {
                    initiative.Remove(index);

                    DelHangUpSkillSlot((byte)index);
                }

                RemoveSkill(skillId);
            }
        }
    }
}
