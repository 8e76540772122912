/*
 * Behavior-tree leaf that queues a skill's Prepare command for the blackboard's owner. The
 * constructor installs a default precondition, which checks range, skill FSM and skill validity
 * and writes fallback values to the blackboard. DoEnter then checks the target, sends the command,
 * sets the global cooldown and clears the used skill state. DoExecute only drops a missing, dead
 * or sleeping attack target and finishes at once.
 */
namespace PelnoTra.PlayerBT {
    using BehaviorTree;
    using UnityEngine;
    using PelroTo;

    public class Action_UseSkill : NodeTerminal {
        public Action_UseSkill(Precondition pred = null, string name = "Action_UseSkill", params Node[] children)
            : base(pred, name, children)
        {
            // The default precondition is built only when the caller passed none, after base has
            // already received null.
            if (pred == null) {
                pred = new FPrecondition((o =>
                {
                    var rValid = CombatUtil.CheckDistanceValid(o.owner, o.skillMainlyTarget, o.radiusDistance);
                    if (!rValid) {
                        // Out of range fails the precondition and writes 0.8 as the radius combat
                        // distance.
                        o.Write_RadiusCombatDistance(0.8f);
                    } else if (CombatUtil.CheckUseSkillFsm(o.owner)) {
                        // If the skill is invalid, its proto is erased but a nonzero skill ID is
                        // kept as the cached skill ID, and the precondition fails.
                        if (!CombatUtil.CheckSkillValid(o.owner, o.skillProto)) {
                            var id = 0u;
                            if (o.skillProto != null) id = o.skillProto.m_skillID;
                            o.Erase_UseSkillProto();
                            if (id != 0u) o.Write_CacheSkillID(id);
                            rValid = false;
                        }
                    } else {
                        // If the skill FSM check fails, the precondition also fails even when in
                        // range.
                        rValid = false;
                    }
                    return rValid;
                }), "FPrecondition Action_UseSkill");
                SetPrecondition(pred);
            }
        }

        protected override void DoEnter(object input)
        {
            var blackboard = input as Blackboard;
            // A self-targeted skill skips the target check; any other invalid target drops the
            // whole current combat.
            if (blackboard.skillMainlyTarget != blackboard.owner && !CombatUtil.CheckTargetValidWithSkill(blackboard.owner, blackboard.skillMainlyTarget, blackboard.skillProto)) {
                blackboard.EraseCurrCombat();
                return;
            }
            //如果是Catch Or Sprint 类技能，这里的攻击目标就是技能目标
            if (Singleton<SkillManager>.Instance.IsHaveCatchOrSprintEffect(blackboard.skillProto) != 0u) {
                blackboard.Write_SkillTargets(CombatUtil.MatchSkillTarget(blackboard.owner, blackboard.skillMainlyTarget, blackboard.skillProto), true);
            }
            if (blackboard.owner != null && blackboard.skillProto != null) {
                if (CombatUtil.CanUserUseSkill(blackboard.owner, blackboard.skillMainlyTarget, blackboard.skillProto)) {
                    blackboard.owner.RequestMountDown();
                    var controller = blackboard.controller;
                    if (controller != null) {
                        // The payload is the skill ID followed by three zero uints; this write
                        // order is what the queued command carries.
                        var cmd = ActionCmd.New();
                        cmd.m_id = (int)ActionCmdId.Prepare;
                        cmd.m_period = 30.0f;
                        using (var writer = cmd.CreateWriter()) {
                            writer.Write(blackboard.skillProto.m_skillID);
                            writer.Write((uint)0);
                            writer.Write((uint)0);
                            writer.Write((uint)0);
                        }
                        controller.QueueAction(cmd);
                    }
                    // The cooldown field is divided by 1000, so 1500 passes 1.5 to
                    // GetMinAttackIntervalTime.
                    blackboard.owner.skills.SetGlobalCD(blackboard.owner.GetMinAttackIntervalTime(blackboard.skillProto.m_globalCD / 1000.0f));
                    // The cached ID is cleared only when it matches the skill just used.
                    if (blackboard.skillProto.m_skillID == blackboard.cacheSkillID) blackboard.Erase_CacheSkillID();
                    blackboard.Erase_UseSkillProto();
                    // An attack target with the owner's own code is cleared.
                    if (blackboard.attackTarget != null && blackboard.attackTarget.code == blackboard.owner.code) {
                        blackboard.Erase_AttackTarget();
                    }
                } else {
                    blackboard.EraseCurrCombat();
                    // The failure message is sent only for non-trigger skills that were not chosen
                    // by auto attack.
                    if (!Singleton<SkillManager>.Instance.IsTriggerSkill(blackboard.skillProto) && !blackboard.autoAttack) {
                        CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, blackboard.owner);
                    }
                }
            } else {
                blackboard.EraseCurrCombat();
            }
        }

        protected override RunningStatus DoExecute(object input, object output)
        {
            var bd = input as Blackboard;

            var target = bd.attackTarget;
            // Dead or sleeping is only tested when the target's FSM has a current state, and the
            // node always finishes in one tick.
            if (target == null || (target != null && target.fsm != null && target.fsm.GetCurrentState() != null && target.IsDeadOrSleep())) {
                bd.Erase_AttackTarget();
            }

            return RunningStatus.Finish;
        }
    }
}
