/*
 * Builds one static behavior tree for the player and runs it each frame against whichever
 * Blackboard was last given to SetBlackboard. The static constructor assembles each branch and
 * then a root priority selector, with earlier branches given priority: input move, target
 * selection, object interaction, immediate skill, stop-to-fight, auto fight, copy-map path
 * finding, normal fight, and finally the auto-miss branch. Several preconditions also write to the
 * blackboard while they are evaluated, so reordering branches changes what state later branches
 * see. Run evaluates the root, ticks it only when evaluation passes, then ticks the blackboard and
 * erases per-frame data last.
 */
using System;
using System.Collections.Generic;
using BehaviorTree;
using PelroTo;
using Common;

namespace PelnoTra.PlayerBT
{
    public static class PlayerBT
    {
        /// <summary>
        /// Built once by the static constructor and shared by every blackboard. Run reads
        /// m_blackboard.owner straight away, so SetBlackboard has to be called before the first
        /// Run.
        /// </summary>
        static Node m_root = null;
        static Blackboard m_blackboard = null;

        /// <summary>
        /// Branch nodes are kept in static fields so the constructor can build each one before
        /// placing them all in the root's child array.
        /// </summary>
        static Sequence Sequence_Input_Move = null;
        static Sequence Sequence_Input_SelectTarget = null;
        static PrioritySelector PrioritySelector_Handle_Collection = null;
        static PrioritySelector PrioritySelector_Handle_UseableObject = null;
        static PrioritySelector PrioritySelector_Handle_Npc = null;
        static PrioritySelector PrioritySelector_Interactive_WithObject = null;
        static PrioritySelector PrioritySelector_Use_ImmediateSkill = null;
        static FAction Action_StopMoveIfCanFight = null;
        static FAction Action_AutoFight = null;
        static FAction Action_PathFindingInCopy = null;
        static FPrecondition Precondition_NormalFight = null;
        static PrioritySelector PrioritySelector_NormalFight = null;

        /// <summary>
        /// Holds the last text returned by BTDebugger.EndSample so it is only replaced when a
        /// frame's sample differs; SetBlackboard resets it to empty.
        /// </summary>
        static string LastFrameRecord = null;

        /// <summary>
        /// Every branch field must be assigned before m_root is created at the end, because the
        /// root's Node array takes the field values as they are at that moment.
        /// </summary>
        static PlayerBT()
        {
            m_root = null;
            m_blackboard = null;

            FPrecondition Precondition_MoveObj_WithSelect_Input = new FPrecondition(o => Precondition_InputMove(o), "FPrecondition_InputMove");
            // Clears the current target first, then prefers tap-to-move over drag-direction
            // movement. Both need an owner with a pfsm and no can't-move state. The tap path also
            // needs the Move action enabled, while the drag path needs a legal transition into the
            // Move state.
            Sequence_Input_Move = new Sequence(Precondition_MoveObj_WithSelect_Input, "move player", 
                new Node[] { new Action_DeselectTarget(null, "Action_DeselectTarget"), new PrioritySelector(null, "move type select",
                    new Node[] { new Action_MoveTo(new FPrecondition(o => (o.moveTouched || o.isInMoveTo) && o.owner != null && o.owner.pfsm != null && !o.owner.pfsm.IsExistCanNotMoveState()
                        && o.owner.IsActionEnable(ActionCmdId.Move), "FPrecondition Action_MoveTo"), "Action_MoveTo"),
                                 new Action_MoveDir(new FPrecondition(o => (o.isDraging || o.isDragJustEnd) && o.owner != null && o.owner.pfsm != null && !o.owner.pfsm.IsExistCanNotMoveState()
                                                 && o.owner.IsTransAble(EntityState.Move), "FPrecondition Action_MoveDir"), "Action_MoveDir") }) }); 


            // Fires only while something is selected and no missing-object handling is under way.
            FPrecondition Precondition_SelectTarget_WithNothing_Input = new FPrecondition(o => o.curSelected != null && !o.IsHandlingMissObj, "FPrecondition InputSelectTarget");
            // Drops the old target and resets handling and auto-miss flags before choosing the new
            // target by type: Npc first, then character, then PelroTo.Object. With
            // Global.DoubleSelect on, an object needs selectionCount of at least 2, so one tap
            // (count 1) fails; with it off, any count passes.
            Sequence_Input_SelectTarget = new Sequence(Precondition_SelectTarget_WithNothing_Input, "select target from current selected object",
                new Node[] { new Sequence(null, null, new Node[] { new Action_DeselectTarget(null, "Action_DeselectTarget"),
                    new FAction(null, "Clear select handler flag", o =>
                                                                   {
                                                                       o.Erase_SelectObjectHandleFlag();
                                                                       o.Clean_AllAutoMissFlag();
                                                                       o.IsAutoMiss = false;
                                                                   }),  new PrioritySelector(null, "Choose target type",
                                                new Node[]{ new Action_SelectTarget( new FPrecondition(o => o.curSelected is Npc, "FPrecondition Action_SelectTarget npc"), "Action_SelectTarget"),
                                                    new Action_SelectTarget( new FPrecondition(o => o.IsSelectCharacter(), "FPrecondition, Action_SelectTarget character"), "Action_SelectTarget"),
                                                    new Action_SelectTarget( new FPrecondition(o => o.curSelected is PelroTo.Object && ((o.selectionCount >= 2 && Global.DoubleSelect) || !Global.DoubleSelect), "FPrecondition, Action_SelectTarget Object"), "Action_SelectTarget")
                                                    })})
                                                    }

                );

            // Applies when either the auto-miss target or the owner's selected target is a
            // Collection.
            FPrecondition Precondition_Action_HandleSelectTarget_Collection = new FPrecondition(o => (o.GetAutoMissTarget() as Collection) != null || (o.owner.GetCurSelectedTarget() as Collection) != null, "FPrecondition Collection");
            // Sets a 1.5 interaction radius, then lists Action_Collect before Action_MoveToObject,
            // so collecting is tried first and walking to the object is the fallback.
            PrioritySelector_Handle_Collection = new PrioritySelector(Precondition_Action_HandleSelectTarget_Collection, "Handle Collection", new Node[] { new Sequence(null, null, new Node[] { new FAction(null, "Set target's radius", o => o.Write_RadiusDistance(1.5f)),
                new PrioritySelector(null, "MoveTo Collect", new Node[]{
                    new Action_Collect(null, "Action_Collect"), new Action_MoveToObject(null, "Action_MoveToObject")}) })});

            FPrecondition Precondition_Action_HandleSelectTarget_UseableObject = new FPrecondition(o => (o.GetAutoMissTarget() as UseableObject) != null || (o.owner.GetCurSelectedTarget() as UseableObject) != null, "FPrecondition Handle_UseableObject");
            PrioritySelector_Handle_UseableObject = new PrioritySelector(Precondition_Action_HandleSelectTarget_UseableObject, "Handle UseableObject", new Node[] { new Sequence(null, null, new Node[] { new FAction(null, "Set target's radius", o => o.Write_RadiusDistance(1.5f)),
                new PrioritySelector(null, "MoveTo use object", new Node[]{
                    new Action_UseableObj(null, "Action_UseableObj"), new Action_MoveToObject(null, "Action_MoveToObject")}) })});

            FPrecondition Precondition_Action_HandleSelectTarget_Npc = new FPrecondition(o => (o.GetAutoMissTarget() as Npc) != null || (o.owner.GetCurSelectedTarget() as Npc) != null, "FPrecondition Handle_Npc");
            // The auto-miss target is preferred over the selected one. The radius is max(1.5,
            // logicBodyRadius + 0.5): a body radius of 2 gives 2.5, while 0.6 gives 1.5. Talking
            // is tried before moving to the Npc.
            PrioritySelector_Handle_Npc = new PrioritySelector(Precondition_Action_HandleSelectTarget_Npc, "handle npc", new Node[] { new Sequence(null, null, new Node[] { new FAction(null, "Set target's radius", o => { float distance = 1.5f; Npc obj = o.GetAutoMissTarget() as Npc; if (obj == null) obj = o.owner.GetCurSelectedTarget() as Npc;  if(obj != null) distance = UnityEngine.Mathf.Max(distance, obj.logicBodyRadius + 0.5f); o.Write_RadiusDistance(distance); }),
                new PrioritySelector(null, "MoveTo talk with npc", new Node[]{
                    new Action_TalkToNpc(null, "Action_TalkToNpc"), new Action_MoveToNpc(null, "Action_MoveToNpc")}) })});

            // Tries Collection, then UseableObject, then Npc, so a target matching an earlier type
            // is handled there.
            PrioritySelector_Interactive_WithObject = new PrioritySelector(new FPrecondition(o => Precondition_InteractiveWithObject(o), "Precondition_InteractiveWithObject"), "Interactive with object",
               new Node[] { new PrioritySelector(null, "select type", new Node[] { PrioritySelector_Handle_Collection, PrioritySelector_Handle_UseableObject, PrioritySelector_Handle_Npc })});

            // Passes when the chosen skill is immediate and the owner is not in global cooldown.
            // For a non-trigger skill it also recomputes the skill targets from attackTarget
            // during evaluation, before the action runs.
            PrioritySelector_Use_ImmediateSkill = new PrioritySelector(new FPrecondition(o => { bool result = false; bool isImmediate = o.skillProto != null && SkillManager.Instance.IsImmediateSkill(o.skillProto);
                if (isImmediate && o.owner.skills.IsNotInGlobalCD())
                {
                    if (!SkillManager.Instance.IsTriggerSkill(o.skillProto))
                        o.Write_SkillTargets(CombatUtil.MatchSkillTarget(o.owner, CombatUtil.
                            ResetSkillTargetWithTarget(o.skillProto, o.owner, o.attackTarget), o.skillProto), true);
                    result = true;
                }
                else
                    result = false;
                    return result;
                }, "FPrecondition Use_ImmediateSkill"), "Use immediate skill", new Node[] { new Action_UseImmediateSkill(null, "Action_UseImmediateSkill") });

            // Fires while the owner is moving, has a skill and a valid skill target, and
            // prevSkillMovedFlag is unset. The action clears and stops the controller and then
            // sets that flag, which keeps this branch from firing again while it stays set.
            Action_StopMoveIfCanFight = new FAction(new FPrecondition(o => !o.prevSkillMovedFlag &&
                                                                      o.IsSkillTargetValid() && o.skillProto != null && o.owner.IsXState(EntityState.Move), "FPrecondition StopMoveIfCanFight"), "StopMoveIfCanFight",
                                                                o => { o.controller.Clear(); o.controller.StopAction(); o.Write_PrevSkillMovedFlag(); }
                );


            Action_AutoFight = new FAction(new FPrecondition(o => Precondition_AutoFight(o), "Precondition AutoFight"), "AutoFight", Action_AutoFight_ChooseSkill_And_Target
                );

            Action_PathFindingInCopy = new FAction(new FPrecondition(o => Precondition_PathFindInCopy(o), "Precondition PathFindInCopy"), "PathFind in copy map", Action_PathFindInCopy);

            // Immediate skills are excluded here because the earlier branch handles them. Using
            // the skill is tried before chasing the target.
            Precondition_NormalFight = new FPrecondition(o => { bool result = CombatUtil.CanUseSkill(o.owner, o); result = result && o.IsSkillTargetValid() && o.skillProto != null && !SkillManager.Instance.IsImmediateSkill(o.skillProto); return result; }, 
                        "FPrecondition NormalFight");
            PrioritySelector_NormalFight = new PrioritySelector(Precondition_NormalFight, "NormalFight", new Node[] {new Action_UseSkill(null, "Action_UseSkill"), new Action_MoveForChase(null, "Action_MoveForChase")
            });

            LastFrameRecord = string.Empty;
            // AutoMissBranch.root comes last, so it only runs when no earlier branch's
            // precondition passes.
            m_root = new PrioritySelector(null, "Root",
                new Node[] { Sequence_Input_Move, Sequence_Input_SelectTarget, PrioritySelector_Interactive_WithObject, PrioritySelector_Use_ImmediateSkill, Action_StopMoveIfCanFight,Action_AutoFight, Action_PathFindingInCopy, PrioritySelector_NormalFight, AutoMissBranch.root});
                
        }

        /// <summary>
        /// Any tap, drag or just-ended drag sets the break-skill flag. Combat and auto-miss state
        /// are cleared unless both lockedAttackFlag and autoAttack are set; for example, autoAttack
        /// on with lockedAttackFlag off still clears combat. The branch also passes with no touch
        /// while an earlier move-to is still in progress.
        /// </summary>
        static bool Precondition_InputMove(Blackboard o)
        {
            bool hasMoveTouch = (o.moveTouched || o.isDraging || o.isDragJustEnd);
            if (hasMoveTouch)
            {
                o.Write_BreakSkillFlag(true);
                if (!o.lockedAttackFlag || !o.autoAttack)
                {
                    o.IsAutoMiss = false;
                    o.EraseCombat();
                    o.Clean_AllAutoMissFlag();
                }
            }
            return (hasMoveTouch) || o.isInMoveTo;
        }

        /// <summary>
        /// When there is no target and no pending answer, IsHandlingMissObj is reset so the next
        /// target can be handled. The branch then passes only if the owner and its model exist, a
        /// target is present, hasSelectObjectHandled is not 1, and no missing object is being
        /// handled.
        /// </summary>
        static bool Precondition_InteractiveWithObject(Blackboard o)
        {
            if (o.GetAutoMissTarget() == null && o.owner.GetCurSelectedTarget() == null && !o.IsWaitForAnswer)
                o.IsHandlingMissObj = false;
            return o.owner != null && o.owner.model != null && (o.owner.GetCurSelectedTarget() != null || o.GetAutoMissTarget() != null) && 
                o.hasSelectObjectHandled != 1 && !o.IsHandlingMissObj;
        }

        /// <summary>
        /// When an attack target appears during copy-map path finding under auto attack, the player
        /// controller is stopped and path finding is turned off. If auto attack's wait time is not
        /// over and no path finding is active, a skill not chosen by hand click is dropped and the
        /// branch fails. Because the first block can clear copyPathFinding, the same call may then
        /// fail in the second block. Otherwise the branch passes when a skill is usable, a target
        /// exists, and either no skill or no main target is set.
        /// </summary>
        static bool Precondition_AutoFight(Blackboard o)
        {
            if (o.attackTarget != null && o.autoAttack && o.copyPathFinding)
            {
                PlayerController player = o.owner.actionCmdController as PlayerController;
                if (player != null)
                {
                    player.StopAction();
                    player.Clear();
                }
                o.Write_CopyPathFinding(false);
            }
            if (o.autoAttack && !o.IsWaitTimeHangOver && !o.copyPathFinding)
            {
                if (o.skillProto != null && !o.skillProto.m_isHandClick)
                    o.Erase_UseSkillProto();
                return false;
            }
            return CombatUtil.CanUseSkill(o.owner, o) && o.attackTarget != null && (o.skillProto == null || o.skillMainlyTarget == null);
        }

        /// <summary>
        /// Chooses a skill for the attack target. An id of 0 means no skill matched. haveCombat
        /// stays true unless skill targets were written, and true ends in EraseCurrCombat. Copy-map
        /// path finding is turned off in every case.
        /// </summary>
        static void Action_AutoFight_ChooseSkill_And_Target(Blackboard o)
        {
            Character attackTarget = o.attackTarget;
            Character skillTarget = attackTarget;
            uint useSkillId = CombatUtil.MatchSkillID(o.owner, attackTarget);
            bool haveCombat = true;
            if (useSkillId != 0)
            {
                o.Write_UseSkillProto(useSkillId);
                o.Erase_SkillTargets();
                // The skill may redirect its target, and validity is checked against that
                // redirected target, yet the original attackTarget is what gets written below.
                skillTarget = CombatUtil.ResetSkillTargetWithTarget(o.skillProto, o.owner, skillTarget);
                if (CombatUtil.CheckTargetValidWithSkill(o.owner, skillTarget, o.skillProto))
                {
                    List<Character> targets = CombatUtil.MatchSkillTarget(o.owner, skillTarget, o.skillProto);
                    if(targets != null)
                    {
                        o.Write_SkillTargets(targets, true);
                        o.Write_AttackTarget(attackTarget, true);
                        o.Write_RadiusCombatDistance(0.8f);
                        haveCombat = false;
                    }
                }
            }
            if (haveCombat)
                o.EraseCurrCombat();
            if (o.copyPathFinding)
                o.Write_CopyPathFinding(false);
        }

        /// <summary>
        /// Runs only under auto attack with no attack target, on a copy-type map with a
        /// CopyProcessPanel open. It fails once the current schedule equals the total and every
        /// sub-schedule is complete, because nothing is left to walk to. For example, schedule 2 of
        /// 3 passes.
        /// </summary>
        static bool Precondition_PathFindInCopy(Blackboard o)
        {
            bool result = CombatUtil.CanUseSkill(o.owner, o) && CombatUtil.CheckUseSkillFsm(o.owner) && o.autoAttack && o.attackTarget == null && (o.skillProto == null || o.skillMainlyTarget == null);
            if (result)
            {
                result = false;
                Scene curScene = o.owner.scene;
                if (curScene != null)
                {
                    int curSceneMapId = o.owner.scene.mapId;
                    if (CombatUtil.CheckCopyMapType(curSceneMapId))
                    {
                        CopyProcessPanel pannel = Singleton<UIManager>.Instance.FindUISceneByType<CopyProcessPanel>();
                        if (pannel != null)
                        {
                           
                                if (pannel.process.m_curSchedule == pannel.process.m_allSchedule &&
                                    CopyProcessPanel.IsSubScheduleComplete(pannel.process.m_scheduleList))
                                {
                                    result = false;
                                }
                                else
                                {
                                    result = true;
                                }
                            
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// m_curSchedule is used 1-based into the map's sub-condition list, and the Count check
        /// guards that index: schedule 2 needs Count &gt; 1 and reads element 1. The pair's Key
        /// selects a schedule init whose pathfinding table cells 0 and 1 give X and Z. The
        /// destination is written with Y set to 0, and copyPathFinding is set so
        /// Precondition_AutoFight can cancel this walk when a target appears.
        /// </summary>
        static void Action_PathFindInCopy(Blackboard o)
        {
            Scene curScene = o.owner.scene;
            if (curScene != null)
            {
                int curSceneMapId = o.owner.scene.mapId;
                Database.Mapsetting mapsetting = Database.Mapsetting.Get(curSceneMapId);
                CopyProcessPanel pannel = Singleton<UIManager>.Instance.FindUISceneByType<CopyProcessPanel>();
                if (pannel != null && pannel.process != null)
                {
                    Network.Messages.GS2U_CopyMapProcess process = pannel.process;
                    List<KeyValuePair<int, int>> scheduleInitIdlist = mapsetting.m_lstCopySubCondition;
                    if (scheduleInitIdlist != null && scheduleInitIdlist.Count > process.m_curSchedule - 1)
                    {
                        KeyValuePair<int, int> pariId = scheduleInitIdlist[process.m_curSchedule - 1];
                        int idInit = pariId.Key;
                        Database.CopymapScheduleInit scheduleInit = Database.CopymapScheduleInit.Get(idInit);
                        if (scheduleInit != null)
                        {
                            DataTable table =  scheduleInit.pathfinding;
                            if (table != null)
                            {
                                int destX = 0;
                                int destY = 0;
                                if (table.TryGet<int>(0, out destX) && table.TryGet<int>(1, out destY))
                                {
                                    o.Write_MoveTo(new UnityEngine.Vector3(destX, 0f, destY));
                                    o.Write_CopyPathFinding(true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the blackboard is swapped; the tree itself stays shared across calls.
        /// </summary>
        public static void SetBlackboard(Blackboard blackboard)
        {
            m_blackboard = blackboard;
            LastFrameRecord = string.Empty;
        }

        /// <summary>
        /// Does nothing until the blackboard has an owner. DeltaTime is written before evaluation
        /// so nodes see this frame's value.
        /// </summary>
        public static void Run(float deltaTime)
        {
            if (m_blackboard.owner == null)
                return;
            BTDebugger.enabled = false;
            BTDebugger.BeginSample();

            m_blackboard.DeltaTime = deltaTime;
            if (m_root.Evaluate(m_blackboard))
                m_root.Tick(m_blackboard, m_blackboard);

            // Ticked after the tree so the tree acts on this frame's data first.
            m_blackboard.Tick(deltaTime);

            if (BTDebugger.enabled)
            {
                string newStr = BTDebugger.EndSample();
                if (newStr != LastFrameRecord)
                {
                    LastFrameRecord = newStr;
                }
            }
            // Called last, so whatever it erases was still readable by the tree and by the
            // blackboard tick during this frame.
            m_blackboard.PreFrameErase();
        }

        
    }
}
