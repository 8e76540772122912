/*
 * Opens a skill cast. On enable it reads skill id, level, timestamp and target codes from the
 * command; local players and pets take their targets from the controller blackboard instead. It
 * then turns toward the main target, creates the skill, registers it in the character's skill
 * cache and sends the request. If no skill results, the transition finishes at once. CheckTransImp
 * then chooses between UseSkill and Idle, and for UseSkill hands the skill and its command to the
 * parent FSM through SKillCmdData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Locale;

using Common;

using Network;
using Network.Messages;


using PelroTo;

namespace PelnoTra
{
    /// <summary>
    /// Carries the created skill and the original command from Prepare to the parent FSM at
    /// hand-off.
    /// </summary>
    public class SKillCmdData
    {
        public Skill m_skill;
        public CtrCmd m_cmd;
    }

    public class Prepare : TransitionState
    {
        const int BossMonsterType = 1;
        
        /// <summary>
        /// Set to USESKILL in the constructor and only read through type.
        /// </summary>
        FSMPrepareType m_type;
        Skill m_skill = null;
        Character m_character = null;

        public Prepare()
            : base(PelroTo.EntityState.Prepare, PelroTo.EntityState.UseSkill)
        {
            m_type = FSMPrepareType.USESKILL;
        }

        public FSMPrepareType type
        {
            get
            {
                return m_type;
            }
        }

        Character character
        {
            get
            {
                if (m_character == null)
                {
                    m_character = bww as Character;
                }

                return m_character;
            }
        }

        /// <summary>
        /// 0 when no skill has been created.
        /// </summary>
        public uint skillInstanceId
        {
            get
            {
                if(m_skill != null)
                {
                    return m_skill.instId;
                }

                return 0;
            }
        }

        public SkillProtoClient skillProto
        {
            get
            {
                if(m_skill != null)
                {
                    return m_skill.skillDef;
                }

                return null;
            }

        }
        protected override bool OnEnable()
        {
            
            UInt32 skillId = 0;
            UInt32 skillLv = 0;
            UInt64 targetId = 0;

            UInt32 timeStamp = 0;
            // The payload order is skill id, level, timestamp, count, then count UInt64 codes. The
            // first code names the main target looked up in the scene.
            List<UInt64> targets = new List<UInt64>();
            Character target = null;

            if (bww == null || bww.transform == null || bww.scene == null)
            {
                return false;
            }

            if (m_cmd != null)
            {
                using (DataReader dr = m_cmd.CreateReader())
                {
                    if (dr != null)
                    {
                        skillId = dr.Read<UInt32>();
                        skillLv = dr.Read<UInt32>();
                        timeStamp = dr.Read<UInt32>();

                        int targetCount = dr.Read<int>();

                        for (int i = 0; i < targetCount; ++i)
                        {
                            targetId = dr.Read<UInt64>();
                            targets.Add(targetId);
                        }

                        if (targets.Count != 0)
                        {
                            UInt64 tempTargetId = targets[0];
                            target = bww.scene.FindEntity(tempTargetId) as Character;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // For a local entity the command's target list is replaced by the blackboard's. Skill
            // id, level and timestamp still come from the command. Without a player controller or
            // pet, the list stays empty while the command's main target is kept.
            if (bww.IsLocal())
            {
                targets.Clear();

                var playerCtrl = character.actionCmdController as PelnoTra.PlayerController;
                if(playerCtrl != null )
                {
                    target = playerCtrl.blackboard.skillMainlyTarget;

                    var t = playerCtrl.blackboard.skillTargets;
                    for(int i =0; i < t.Count; ++i)
                    {
                        targets.Add(t[i].code);
                    }
                }
                else
                {
                    var pet = bww as PelnoTra.Pet;
                    if(pet != null)
                    {
                        target = pet.blackboard.skillMainlyTarget;
                        var t = pet.blackboard.skillTargets;
                        for (int i = 0; i < t.Count; ++i)
                        {
                            targets.Add(t[i].code);
                        }
                    }
                }
            }

            // Turns only when the positions differ, so no zero-length direction is set.
            if (target != null && (target.position2d != bww.position2d))
            {
                bww.SetDirection2d(target.position2d - bww.position2d, false, false);
            }

            m_skill = SkillFactory.Create(skillId, skillLv);
            if (m_skill != null)
            {
                // A cache result of 0 drops the skill, which ends the transition below.
                if (character.skillCache.EnCache(m_skill, targets, timeStamp) == 0)
                {
                    m_skill = null;
                }
                else
                {
                    // Bind, create and request run in this order, so the request goes out with
                    // character and target already bound.
                    m_skill.BindObject(character, target, true);
                    m_skill.OnCreate();
                    m_skill.SendRequest();
                }
            }

            if (m_skill == null)
            {
                // Finishes the transition and reports failure, so no skill is left pending.
                FinishTransition();
                return false;
            }

            return true;
        }

        protected override void OnDisable()
        {
            if (m_skill != null)
            {
                // Only the local reference is cleared; after a hand-off the parent's user data
                // still holds the skill.
                m_skill = null;
            }
        }

        protected override float GetTransitionTime()
        {
            // Non-spell skills report a transition time of zero; spells report float.MaxValue.
            if (m_skill.IsSpell() == false)
            {
                return 0f;
            }

            return float.MaxValue;
        }

        protected override uint CheckTransImp(float dt)
        {
            uint ret = (uint)PelroTo.EntityState.Idle;            
            // With no skill the result is Idle.
            if (m_skill == null)
            {
                return ret;
            }

            // A skill not linked to an action stays at Idle and is not handed over.
            if (m_skill.linkToAction == true)
            {
                if (m_skill.IsSpell() == false)
                {
                    ret = (uint)PelroTo.EntityState.Idle;
                }
                else if (m_skill.currState == null || m_skill.IsSpellState() == true)
                {
                    ret = (uint)PelroTo.EntityState.UseSkill;
                }
                else
                {
                    ret = (uint)PelroTo.EntityState.Idle;
                }

                // For UseSkill the command goes to the parent through SetUserData (UseSkill reads
                // it) and m_cmd is cleared here so it is not used twice.
                if (ret == (uint)PelroTo.EntityState.UseSkill)
                {
                    SKillCmdData challengeSkillCmd = new SKillCmdData();
                    challengeSkillCmd.m_skill = m_skill;
                    challengeSkillCmd.m_cmd = m_cmd;
                    m_cmd = null;
                    GetParent().SetUserData(challengeSkillCmd);
                }
            }
            return ret;
        }

        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }

        protected override void OnDestroy()
        {
            m_skill = null;
        }
    }
}
