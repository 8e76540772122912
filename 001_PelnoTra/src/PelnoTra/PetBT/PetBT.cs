/*
 * Drives a pet's automatic combat through a behaviour tree built once in the constructor. The root
 * priority selector first evaluates target selection, whose precondition does its work on the
 * blackboard and always reports false. When the blackboard's autoAttack flag is set, the tree then
 * tries moving back to the host, choosing a skill, and using or approaching with that skill. Every
 * decision reads and writes the shared Blackboard given to Initialize, and FPrecondition turns the
 * private check methods into tree preconditions. Run skips the tree while the owner sleeps, is
 * mounted or is about to be mounted.
 */
using System;
using BehaviorTree;

namespace PelnoTra.PetBT
{
    /// <summary>
    /// Wraps a blackboard predicate as a tree precondition; a null name becomes empty, which also
    /// suppresses its debug log line.
    /// </summary>
    internal class FPrecondition : Precondition
    {
        public FPrecondition(Func<Blackboard, bool> func, string name)
        {
            m_evaluator = func;
            m_name = name ?? string.Empty;
        }

        /// <summary>
        /// With no evaluator the precondition passes. The context is cast with as, so a
        /// non-Blackboard context reaches the predicate as null. Only passing checks that have a
        /// name are written to the debugger's frame record, and only while the debugger is enabled.
        /// </summary>
        public override bool Evaluate(object context)
        {
            if (m_evaluator != null)
            {
                var ret = m_evaluator(context as Blackboard);

                if (BTDebugger.enabled)
                {
                    if (ret)
                    {
                        if (!string.IsNullOrEmpty(m_name))
                        {
                            BehaviorTree.BTDebugger.frameRecord.AppendFormat("FPrecondition ok: {0}\n", m_name);
                        }
                    }
                }

                return ret;
            }

            return true;
        }

        Func<Blackboard, bool> m_evaluator;
        string m_name = string.Empty;
    }

    public class PetBT
    {
        public PetBT()
        {
            LastFrameRecord = string.Empty;
            // Children are listed in priority order. Root holds target selection, then the
            // AutoFight branch. AutoFight holds Move, then skill selection (immediate skill before
            // ordinary selection), then NormalFight (use skill before moving). Each node property
            // builds a fresh node, so the tree is created only here.
            m_root = new PrioritySelector(null, "Root",
                FAction_SelectAttackTarget,
                new PrioritySelector(new FPrecondition(o => o.autoAttack, "FPrecondition AutoFight"), "AutoFight",
                    Sequence_Move, PrioritySelector_SelectSkill, PrioritySelector_NormalFight)
                );
        }

        public PelroTo.Entity owner { get { return m_owner; } }

        /// <summary>
        /// Bind only records the owner entity; the tree reads its owner from the blackboard, so
        /// Initialize is still needed before Run.
        /// </summary>
        public void Bind(PelroTo.Entity entity)
        {
            m_owner = entity;
        }

        #region Actions

        /// <summary>
        /// Runs as a precondition. It re-selects only when there is no attack target or the current
        /// one fails the skill check. It always returns false, so its node never ticks and the root
        /// moves on to AutoFight. With no skill set, it first picks one matched to the current
        /// target and clears the old skill targets.
        /// </summary>
        bool SelectCombatTarget(Blackboard o)
        {
            if (o.attackTarget == null || !CombatUtil.CheckTargetValidWithSkill(o.owner, o.attackTarget, o.skillProto))
            {
                var bActive = o.owner.props.GetPetStateProp(PetState.Active) != 0;//选择攻击目标
                var bPassive = o.owner.props.GetPetStateProp(PetState.Passive) != 0;

                if (o.skillProto == null)//没有设置自动技能
                {
                    var autoSkillId = CombatUtil.MatchSkillID(o.owner, o.attackTarget);
                    if (autoSkillId != 0)
                    {
                        o.Write_UseSkillID(autoSkillId);//选择第一个主动技能
                        o.Erase_SkillTargets();
                    }
                }

                // Active mode leaves the target unchanged here; only passive mode searches for
                // one.
                if (bActive ) { }
                else if (bPassive)
                {
                    var targetId = (ulong)0;

                    // Passive mode takes the first valid character on the host's hate list, and
                    // falls back to the pet's own hate list only when the host list gave nothing
                    // (targetId still 0).
                    if (o.owner.hostEntity != null && o.owner.hostEntity.props != null && o.owner.hostEntity.props.hatelistProp != null)
                    {
                        for (int hatecount = 0; hatecount < o.owner.hostEntity.props.hatelistProp.Count; hatecount++)
                        {
                            var charId = o.owner.hostEntity.props.hatelistProp[hatecount];
                            var entity = o.owner.scene.Find<Character>(charId);

                            if (CombatUtil.CheckTargetValidWithSkill(o.owner, entity, o.skillProto))
                            {
                                targetId = charId;
                                break;
                            }
                        }
                    }

                    if (targetId == 0 && o.owner.props != null && o.owner.props.hatelistProp != null)
                    {
                        for (int hatecount = 0; hatecount < o.owner.props.hatelistProp.Count; hatecount++)
                        {
                            var charId = o.owner.props.hatelistProp[hatecount];

                            var entity = o.owner.scene.Find<Character>(charId);
                            if (CombatUtil.CheckTargetValidWithSkill(o.owner, entity, o.skillProto))
                            {
                                targetId = charId;
                                break;
                            }
                        }
                    }

                    // The chosen id is checked again before it is written; when none was found,
                    // both the attack code and the skill targets are cleared.
                    var e = o.owner.scene.Find<Character>(targetId);
                    if (targetId != 0 && CombatUtil.CheckTargetValidWithSkill(o.owner, e, o.skillProto))
                        o.Write_AttackCode(targetId);
                    else
                    {
                        o.Erase_AttackCode();
                        o.Erase_SkillTargets();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Move precondition. With no target, or with an invalid one (which is erased), the pet is
        /// told to move to its host and the Move sequence runs. A valid target returns false, so
        /// the fight branches take over. The whole else-if chain sits under the owner null check,
        /// so a null owner returns true without writing anything.
        /// </summary>
        bool CheckMove(Blackboard o)
        {
            var canMove = true;

            if (o.owner != null)
                if (o.attackTarget == null)
                {
                    o.Write_MoveTo(o.owner.hostEntity);
                    canMove = true;
                }
                else if (!CombatUtil.CheckTargetValidWithSkill(o.owner, o.attackTarget, o.skillProto))
                {
                    o.Erase_AttackTarget();
                    o.Write_MoveTo(o.owner.hostEntity);
                    canMove = true;
                }
                else
                    canMove = false;

            return canMove;
        }

        bool CheckCombatTargetAvailable(Blackboard o)
        {
            return o.attackTarget != null && CombatUtil.CheckTargetValidWithSkill(o.owner, o.attackTarget, o.skillProto);
        }

        /// <summary>
        /// Passes for an immediate skill the owner can use now. Non-trigger immediate skills get
        /// their targets recomputed from the attack target before Action_UseImmediateSkill runs;
        /// trigger skills keep whatever targets are stored.
        /// </summary>
        bool CheckIsImmediateSkill(Blackboard o)
        {
            var ret = false;
            var isimmediate = o.skillProto != null && SkillManager.Instance.IsImmediateSkill(o.skillProto);

            if (isimmediate && CombatUtil.CanUseSkill(o.owner))
            {
                if (!SkillManager.Instance.IsTriggerSkill(o.skillProto))
                    o.Write_SkillTargets(CombatUtil.MatchSkillTarget(o.owner,
                        CombatUtil.ResetSkillTargetWithTarget(o.skillProto, o.owner, o.attackTarget), o.skillProto));

                ret = true;
            }
            else
                ret = false;

            return ret;
        }

        /// <summary>
        /// Skill selection is needed only when there is a target to fight and either no skill is
        /// chosen or the chosen skill has no main target yet.
        /// </summary>
        bool CheckSkillAvailable(Blackboard o)
        {
            return CombatUtil.CanUseSkill(o.owner) && o.autoAttack && o.attackTarget != null && (o.skillProto == null || o.skillMainlyTarget == null);
        }

        /// <summary>
        /// Picks an automatic skill if none is set, then aims it. Skills that need no main target,
        /// and assistant skills, are aimed by ResetAssistantSkillTarget, while the stored attack
        /// target stays the original one. A valid aim writes the skill targets and a 0.8 combat
        /// radius; any failure clears the current combat.
        /// </summary>
        void SelectSkill(Blackboard o)
        {
            Character triggerTarget = o.attackTarget;
            var e = triggerTarget;

            if (o.skillProto == null)
            {
                var autoSkillId = CombatUtil.MatchSkillID(o.owner, triggerTarget);
                if (autoSkillId != 0)
                {
                    o.Write_UseSkillID(autoSkillId);
                    o.Erase_SkillTargets();
                }
            }

            var noSkillTarget = true;
            if (o.skillProto != null)
            {
                if (!SkillManager.Instance.IsSkillNeedMainlyTarget(o.skillProto) || SkillManager.Instance.IsAssistantSkill(o.skillProto))
                    e = CombatUtil.ResetAssistantSkillTarget(o.skillProto, o.owner);

                if (CombatUtil.CheckTargetValidWithSkill(o.owner, e, o.skillProto))
                {
                    var skillTargets = CombatUtil.MatchSkillTarget(o.owner, e, o.skillProto);
                    if (skillTargets != null)
                    {
                        o.Write_SkillTargets(skillTargets);
                        o.Write_AttackTarget(triggerTarget);
                        o.Write_RadiusCombatDistance(0.8f);
                        noSkillTarget = false;
                    }
                }
            }
            if (noSkillTarget) 
                o.EraseCurrCombat();
        }
        #endregion

        /// <summary>
        /// Excludes immediate skills, which the UseImmediateSkill branch handles, so NormalFight
        /// only uses ordinary skills that already have targets.
        /// </summary>
        bool CheckCanUseSkill(Blackboard o)
        {
            var ret = CombatUtil.CanUseSkill(o.owner);

            return ret && o.IsExistSkillTarget() && o.skillProto != null && o.autoAttack && !SkillManager.Instance.IsImmediateSkill(o.skillProto);
        }

        #region Node

        /// <summary>
        /// Each node getter returns a new node on every read; the constructor reads each one once.
        /// </summary>
        FAction FAction_SelectAttackTarget
        {
            get
            {
                return new FAction(new FPrecondition(o => SelectCombatTarget(o), "FPrecondition Select AttackTarget"), "Select AttackTarget", null);
            }
        }

        FAction FAction_SelectSkill
        {
            get
            {
                return new FAction(new FPrecondition(o => CheckSkillAvailable(o), "FPrecondition CheckSkillAvailable"), "SelectSkill", o => SelectSkill(o));
            }
        }

        PrioritySelector PrioritySelector_UseImmediateSkill
        {
            get { return new PrioritySelector(new FPrecondition(o => CheckIsImmediateSkill(o), "FPrecondition CheckIsImmediateSkill"), "UseImmediateSkill", new Action_UseImmediateSkill()); }
        }

        PrioritySelector PrioritySelector_SelectSkill 
        {
            get
            {
                return new PrioritySelector(new FPrecondition(o => CheckCombatTargetAvailable(o), "FPrecondition CheckCombatTargetAvailable"), "UseSkill",
                    PrioritySelector_UseImmediateSkill, FAction_SelectSkill);
            }
        }

        PrioritySelector PrioritySelector_NormalFight 
        {
            get
            {
                return new PrioritySelector(new FPrecondition(o => CheckCanUseSkill(o), "FPrecondition CheckCanUseSkill"), "MoveTo UseSkill",
                    new Action_UseSkill(), new Action_MoveTo());
            }
        }

        Sequence Sequence_Move
        {
            // The inner selector has a null precondition, so Action_MoveTo runs whenever CheckMove
            // passes; the destination is the one CheckMove wrote with Write_MoveTo.
            get { return new Sequence(new FPrecondition(o => CheckMove(o), "FPrecondition Move"), "Move", new PrioritySelector(null, null, new Action_MoveTo())); }
        }
        #endregion

        /// <summary>
        /// Must be called before Run, which dereferences the blackboard stored here; Uninitialize
        /// clears both references.
        /// </summary>
        public void Initialize(PelroTo.Entity owner, Blackboard blackboard)
        {
            m_owner = owner;
            m_blackboard = blackboard;
        }

        public void Uninitialize()
        {
            m_owner = null;
            m_blackboard = null;
        }

        private string LastFrameRecord;
        public void Run()
        {
            if (m_blackboard.owner != null)
            {
                // A sleeping, mounted or mounting pet skips the tree and leaves the blackboard
                // untouched.
                if (m_blackboard.owner.isSleep || m_blackboard.owner.mounted || m_blackboard.owner.isReadyForMountOn)
                    return;

                BTDebugger.enabled = false;
                BTDebugger.BeginSample();
                // The tree ticks only when the root's evaluation passes. The sampled debug text is
                // kept in LastFrameRecord only if the debugger is enabled after evaluation and the
                // text changed.
                if (m_root.Evaluate(m_blackboard))
                    m_root.Tick(m_blackboard, m_blackboard);
                if (BTDebugger.enabled)
                {
                    var x = BTDebugger.EndSample();
                    if (x != LastFrameRecord)
                    {
                        LastFrameRecord = x;
                    }
                }
            }
        }

        Node m_root;
        Blackboard m_blackboard;
        PelroTo.Entity m_owner;
    }
}
