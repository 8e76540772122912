/*
 * Behaviour-tree leaf nodes that drive the local player: picking and dropping targets, click and
 * joystick movement, chasing a skill target, walking to characters, NPCs, objects or points,
 * talking to NPCs, using mission objects and firing a skill. Every node receives the same
 * Blackboard as its input and talks to the others through it. For example, the move-to break flag
 * written on selection cancels a running click-move, and the radius written for combat sets how
 * close the chase nodes plan to get. Most nodes issue commands in DoEnter, poll the player's
 * action command controller in DoExecute, and erase their blackboard entries in DoExit.
 */
using UnityEngine;
using BehaviorTree;
using PelroTo;
using Game;
using System.Collections.Generic;

namespace PelnoTra.PlayerBT
{
    /// <summary>
    /// Adds no overrides, so entering, executing and exiting this node do whatever NodeTerminal
    /// does by default.
    /// </summary>
    public class Action_Idle : NodeTerminal
    {
        public Action_Idle(Precondition pred = null, string name = "Action_Idle", params Node[] children) : base(pred, name, children) { }

    }

    /// <summary>
    /// Applies a newly chosen target to the host and, for hostile characters, primes the blackboard
    /// for an attack.
    /// </summary>
    public class Action_SelectTarget : NodeTerminal
    {
        public Action_SelectTarget(Precondition pred = null, string name = "Action_SelectTarget", params Node[] children)
            : base(pred, name, children)
        {
            // The default precondition holds only while the host's selected id differs from the
            // blackboard's curSelectedCode. DoEnter then sets the host id to that code, so the
            // node fires once per change of selection.
            if (pred == null)
            {
                pred = new FPrecondition((o) =>
                {
                    return o.controller.host.GetCurSelectedTargetId() != o.curSelectedCode;
                }, "FPrecondition Action_SelectTarget");
                SetPrecondition(pred);
            }
        }

        /// <summary>
        /// Attack setup needs three things: a Character target, a selection count of at least two,
        /// and a target that is not local. Any other selection only updates the host id and the
        /// displayed selection. Even then, NPCs and mission objects still stop combat.
        /// </summary>
        protected override void  DoEnter(object input)
        {
            var o = input as Blackboard;
            if (o.curSelected != null)
            {
                LocalPlayer owner = o.owner;
                Entity curSelected = o.curSelected;
                if (curSelected != null)
                {
                    Character cur = curSelected as Character;
                    // The cast gives null for entities that are not Characters, so those skip the
                    // attack branch.
                    if (o.selectionCount >= 2 && cur != null)
                    {
                        if (!cur.IsLocal())
                        {
                            // When the target is attackable, the matched skill, attack target and
                            // skill targets are written. Otherwise the player only receives the
                            // system check message.
                            if (CombatUtil.IsCanBeAttackMainTarget(owner, cur))
                            {
                                uint itemProtoId = CombatUtil.MatchSkillID(owner, cur);
                                // The owner is dismounted before attacking, and only when it is
                                // the local player.
                                if (owner.IsLocal())
                                {
                                    owner.RequestMountDownImediately();
                                }

                                bool isWaitTimeHangOverBeginFlag = o.IsWaitTimeHangOver;
                                if (!isWaitTimeHangOverBeginFlag)
                                {
                                    o.Write_WaitTimeHangOverBeginFlag(false);
                                }

                                // Raising the break flag makes Action_MoveTo.DoExecute return
                                // Finish on its next tick, so a click-move in progress gives way
                                // to the attack. It also stops that node's DoExit from setting the
                                // wait-time-hang-over flag.
                                o.Write_MoveToBreakFlag(true);
                                o.Write_UseSkillProto(itemProtoId);
                                // The old attack target is erased before the new code is written,
                                // so a target from an earlier selection is not kept.
                                o.Erase_AttackTarget();
                                o.Write_AttackTarget(cur.code);
                                o.Write_SkillTargets(CombatUtil.MatchSkillTarget(o.owner, cur, o.skillProto));
                                // A skill id of 0 means no skill matched, so the player is warned.
                                // Otherwise the combat radius is set to 0.8.
                                if (itemProtoId == 0)
                                {
                                    CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, o.owner);
                                }
                                else
                                {
                                    o.Write_RadiusCombatDistance(0.8f);
                                }

                            }
                            else
                            {
                                CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, o.owner);
                            }
                        }
                    }
                    // Selecting an NPC or mission object ends local-player combat, whatever the
                    // selection count.
                    if (curSelected is Npc || curSelected is MissionObject)
                    {
                        CombatUtil.StopLPCombat(o);
                    }
                }
                // Syncing the host id to curSelectedCode makes the default precondition false, so
                // the node does not enter again until the selection changes.
                owner.SetCurSelectedTargetId(o.curSelectedCode);
                o.Write_DisplaySelected(o.curSelected);
            }
        }

        /// <summary>
        /// The selected-object entry is erased on every exit status, so a selection is consumed
        /// once.
        /// </summary>
        protected override void  DoExit(object input, RunningStatus exitId)
        {
            var o = input as Blackboard;
            o.Erase_ObjectSelected();
        }

    }
    /// <summary>
    /// Clears the host's selection by setting its selected target id to 0. It has no default
    /// precondition, so when it runs depends only on the precondition passed in.
    /// </summary>
    public class Action_DeselectTarget : NodeTerminal
    {
        public Action_DeselectTarget(Precondition pred = null, string name = "Action_DeselectTarget", params Node[] children)
            : base(pred, name, children) { }

        protected override void DoEnter(object input)
        {
            var o = input as Blackboard;
            var host = o.controller.host;
            host.SetCurSelectedTargetId(0);
        }
    }

    /// <summary>
    /// Click-to-move node. Its path state is static, so all instances share it.
    /// </summary>
    internal class Action_MoveTo : NodeTerminal
    {
        /// <summary>
        /// Final waypoint of the most recently planned path. It stays null until the path callback
        /// reports points and is reset on every exit.
        /// </summary>
        private static Vector2? last = null;

        public Action_MoveTo(Precondition pred, string name = "Action_MoveTo", params Node[] children)
            : base(pred, name, children) { }

        /// <summary>
        /// Set to false when the last path callback got a null or empty point list. DoExecute then
        /// finishes at once.
        /// </summary>
        private static bool isValid = true;
        /// <summary>
        /// Movement starts only if the Move action is enabled. The controller is first cleared and
        /// any running action stopped, so the new path replaces it. The lock-attack flag is cleared
        /// either way.
        /// </summary>
        protected override void  DoEnter(object input)
        {
            var o = input as Blackboard;
            PlayerController ctrller = o.controller;
            LocalPlayer owner = o.owner;
            if (owner.IsActionEnable(ActionCmdId.Move))
            {
                ctrller.Clear();
                if (ctrller.IsActionExecuting())
                {
                    ctrller.StopAction();
                }

                // SendMessage_MoveTo is the callback that receives the planned points. It sets
                // last and isValid, which DoExecute reads.
                owner.Action_MoveTo(o.moveTarget, SendMessage_MoveTo);
                o.Erase_MoveTo();
                // The break flag is cleared after the move is issued, so a break raised by an
                // earlier selection does not cancel this fresh move.
                o.Write_MoveToBreakFlag(false);
            }
            CombatUtil.ClearLPLockAttackFlag(o);
        }

        /// <summary>
        /// Records the path end and whether it has points. It then emits the waypoint signal and
        /// sends the network move message, and does both even when the list is null or empty.
        /// </summary>
        static void SendMessage_MoveTo(ulong code, List<Vector2> ptlist)
        {
            if ( ptlist!=null && ptlist.Count> 0)
            {
                isValid = true;
                last = ptlist[ptlist.Count - 1];
            }
            else
            {
                isValid = false;
            }

            //特化的移动点消息
            Game.Sig.Map.emit_PlayerMoveToWayPointInfo(code, ptlist);
            //正常的移动点消息

            NetCmd.SendMessage_MoveTo(code, ptlist);
        }


        /// <summary>
        /// Keeps running only while all of these hold: the host exists, the last path was valid, no
        /// break was raised, there is no attack target or copyPathFinding is off, and the action
        /// controller is still executing.
        /// </summary>
        protected override RunningStatus DoExecute(object input, object output)
        {
            var o = input as Blackboard;
            PlayerController ctrller = o.controller;
            Character host = ctrller.host;
            if (host != null && host.transform != null && isValid && !o.isMoveToBreakFlag)
            {
                if (o.attackTarget == null || !o.copyPathFinding)
                {
                    // The first case covers the time before the path callback has reported an end
                    // point.
                    var bExe1 = !last.HasValue;
                    // The second case requires the host not to be exactly at the end point, and
                    // that end point to match the move target projected to XZ, or the move target
                    // to be zero. For example, end (5,3) with moveTarget (5,0,3) keeps running
                    // until position2d equals (5,3). A new moveTarget with a different end makes
                    // the node finish.
                    var bExe2 = last.HasValue && (host.position2d != last.Value
                        && (o.moveTarget == Vector3.zero || last.Value == MathLib.ToVector2_XOZ(o.moveTarget)));
                    if ( bExe1 || bExe2)
                    {
                        bool bExecute = host.actionCmdController.IsActionExecuting();
                        if (bExecute)
                        {
                            // MoveToFlag stays true only while this node reports Executing. DoExit
                            // clears it.
                            o.Write_MoveToFlag(true);
                            return RunningStatus.Executing;
                        }
                    }
                }
            }
            return RunningStatus.Finish;
        }

        /// <summary>
        /// Resetting last makes the next move start in the "no end point yet" case. The hang-over
        /// flag is set only when the move ended without a selection break.
        /// </summary>
        protected override void  DoExit(object input, RunningStatus exitId)
        {
            var o = input as Blackboard;
            last = null;
            o.Write_MoveToFlag(false);

            bool isBreak = o.isMoveToBreakFlag;
            if (!isBreak)
            {
                o.Write_WaitTimeHangOverBeginFlag(true);
            }

        }

    }

    /// <summary>
    /// Joystick movement: while a drag lasts, writes a Move command with the drag direction every
    /// tick.
    /// </summary>
    internal class Action_MoveDir : NodeTerminal
    {
        public Action_MoveDir(Precondition pred, string name = "Action_MoveDir", params Node[] children)
            : base(pred, name, children) { }

        protected override void DoEnter(object input)
        {
            var o = input as Blackboard;
            PlayerController ctrller = o.controller;
            LocalPlayer owner = o.owner;
            bool isDraging = o.isDraging;
            // Starting a drag clears the controller while it is executing and movement is allowed,
            // so the joystick overrides a queued action.
            if (isDraging)
            {
                bool ctrlExe = ctrller.IsActionExecuting();
                bool bMove = ctrller.host.IsActionEnable(ActionCmdId.Move);
                if (ctrlExe && bMove)
                {
                    ctrller.Clear();
                }
            }
            // The displayed selection is dropped when it is more than 20 units from the owner in
            // 2D. Both transforms are checked first.
            if (o.displaySelected != null && o.displaySelected.transform != null && owner != null && owner.transform != null)
            {
                float distance = owner.GetDistance2d(o.displaySelected.position2d);
                if (distance > 20)
                {
                    o.Erase_DisplaySelected();
                }
            }
            CombatUtil.ClearLPLockAttackFlag(o);
        }

        /// <summary>
        /// Each tick while dragging, it overwrites the controller's current command with Move plus
        /// the drag direction and erases the joystick command. When the drag ends, it erases the
        /// joystick end entry and finishes.
        /// </summary>
        protected override RunningStatus DoExecute(object input, object output)
        {
            var o = input as Blackboard;
            bool isDraging = o.isDraging;
            if (isDraging)
            {
                PlayerController ctrller = o.controller;
                CtrCmd curCmd = ctrller.GetCmd();
                curCmd.SetId(ActionCmdId.Move);
                using (var w = curCmd.CreateWriter())
                {
                    w.Write(o.dragDirection);
                }
                o.Erase_JoystickCmd();
                return RunningStatus.Executing;
            }
            else
            {
                o.Erase_JoystickCmdEnd();
                return RunningStatus.Finish;
            }
        }

        /// <summary>
        /// Unlike Action_MoveTo, the hang-over flag is set on every exit, including interrupted
        /// ones.
        /// </summary>
        protected override void DoExit(object input, RunningStatus exitId)
        {
            var o = input as Blackboard;
            o.Write_WaitTimeHangOverBeginFlag(true);
        }

    }

    /// <summary>
    /// Chases the blackboard's skill main target and replans the path when the target drifts from
    /// the point last planned to.
    /// </summary>
    public class Action_MoveForChase : NodeTerminal
    {
        /// <summary>
        /// Squared 2D distances. The replan threshold rises from 1.5 to 5 as the target's squared
        /// drift goes from 1.8 to 6, since 1.8 plus 4.2 is 6.
        /// </summary>
        public const float Range_MinReplanDistanceSq = 1.5f;
        public const float Range_MaxReplanDistanceSq = 5f;
        public const float Range_MinDistanceSq = 1.8f;
        public const float Range_MaxDistanceSq = 6f;
        public const float Range_DistanceSq = 4.2f;

        /// <summary>
        /// The point last planned toward. Action_MoveTo refreshes it by ref, and drift is measured
        /// from it.
        /// </summary>
        private Vector3 m_curTargetPosition = Vector3.zero;
        /// <summary>
        /// Code of the target being chased. It is kept between ticks so a switch of target can be
        /// detected.
        /// </summary>
        private ulong m_targetCode = 0;

        public Action_MoveForChase(Precondition pred = null, string name = "Action_MoveForChase", params Node[] children)
            : base(pred, name, children)
        {
            // The default precondition requires four things: the owner can enter the Move state,
            // the target has a transform, the target is farther than radiusDistance, and the FSM
            // has no can-not-move state.
            if (pred == null)
            {
                pred = new FPrecondition((o) =>
                {
                    bool isEnough = false;
                    float distance = o.radiusDistance;
                    bool isValid = o.owner.IsTransAble((uint)EntityState.Move);
                    if (isValid)
                    {
                        var target = o.skillMainlyTarget;
                        if (target != null && target.transform != null && o.controller != null)
                        {
                            float targetDistance = target.GetDistance2d(o.controller.host.position2d);
                            isEnough = targetDistance > distance;
                        }
                    }
                    return isEnough && o.owner != null && o.owner.pfsm != null && !o.owner.pfsm.IsExistCanNotMoveState();

                }, "FPrecondition Action_MoveForChase");
                SetPrecondition(pred);
            }
        }

        /// <summary>
        /// A new target code forces a replan. The target is then looked up again by code, its
        /// squared drift from m_curTargetPosition is compared with an interpolated threshold, and
        /// the node reports Executing while the controller runs.
        /// </summary>
        protected override RunningStatus DoExecute(object input, object output)
        {
            var o = input as Blackboard;
            var controller = o.controller;
            var host = controller.host;
            bool change = false;
            var target = o.skillMainlyTarget;
            if (target != null)
            {
                if (target.code != this.m_targetCode)
                {
                    this.m_targetCode = target.code;
                    change = true;
                }
            }
            // Looking the target up by code yields the live scene object. If it has left the
            // scene, no replan happens.
            target = host.scene.Find<Character>(this.m_targetCode); //取到真正的动态对象
            if (target != null && target.transform != null)
            {
                float sqrdis = target.GetSqrDistance2d(this.m_curTargetPosition);
                float startDisReplan = Range_MinReplanDistanceSq;
                // Worked example: sqrdis 3.9 gives (3.9-1.8)/4.2 = 0.5, so startDis is 1.5+0.5*3.5
                // = 3.25 and a replan happens. With sqrdis 1.6 the factor clamps to 0 and startDis
                // is 1.5, so it also replans. With sqrdis 1.4 it does not replan.
                float startCheat = (sqrdis - Range_MinDistanceSq) / Range_DistanceSq;
                startCheat = Mathf.Clamp01(startCheat);
                float startDis = startDisReplan + startCheat * (Range_MaxReplanDistanceSq - Range_MinReplanDistanceSq);
                if (sqrdis >= startDis || change)
                {
                    // 80% of the blackboard radius is passed as the allowed error for the new
                    // path.
                    ReplanPath(o.controller, target.position, o.radiusDistance * 0.8f);
                }
            }
            // The result depends only on whether a move is still executing, not on the distance to
            // the target.
            bool bExecute = host.actionCmdController.IsActionExecuting();
            if (bExecute)
            {
                return RunningStatus.Executing;
            }
            return RunningStatus.Finish;
        }

        /// <summary>
        /// Issues a new path toward target unless the navigator reports it blocked or MoveTo is
        /// disabled. It returns whether a move was issued.
        /// </summary>
        private bool ReplanPath(PlayerController ctrl, Vector3 target, float error)
        {
            var host = ctrl.host;
            bool isBlocked = host.scene.navigator.IsBlocked(ref target);
            if (!isBlocked && host.IsActionEnable(ActionCmdId.MoveTo))
            {
                ctrl.Clear();
                bool isValid = !isBlocked;
                if (isValid)
                {
                    if (ctrl.IsActionExecuting())
                    {
                        ctrl.StopAction();
                    }

                    // m_curTargetPosition is passed by ref, so the next drift check measures from
                    // the point this call leaves in it.
                    host.Action_MoveTo(target, error, ref m_curTargetPosition, NetCmd.SendMessage_MoveTo);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The radius distance is erased so it does not carry over to later nodes.
        /// </summary>
        protected override void  DoExit(object input, RunningStatus exitId)
        {
            var o = input as Blackboard;
            o.Erase_RadiusDistance();
        }

        /// <summary>
        /// Plans the first path toward the target's current position. It skips the plan when there
        /// is no target or the target is local. Code and position are stored first, so the first
        /// DoExecute sees no change of target.
        /// </summary>
        protected override void DoEnter(object input)
        {
            var o = input as Blackboard;
            var ctrl = o.controller;
            var host = ctrl.host;

            var current = o.skillMainlyTarget;
            if (current == null || current.IsLocal()) return;
            this.m_targetCode = current.code;
            this.m_curTargetPosition = current.position;

            // The navigator receives the stored position by ref before the first move is issued.
            bool isBlocked = host.scene.navigator.IsBlocked(ref this.m_curTargetPosition);
            if (!isBlocked && host.IsActionEnable(ActionCmdId.Move))
            {
                ctrl.Clear();
                bool isValid1 = !isBlocked;
                if (isValid1)
                {
                    if (ctrl.IsActionExecuting())
                    {
                        ctrl.StopAction();
                    }

                    host.Action_MoveTo(this.m_curTargetPosition, o.radiusDistance * 0.8f, ref m_curTargetPosition, NetCmd.SendMessage_MoveTo);
                }
            }
        }

    }

    /// <summary>
    /// Same replanning chase as Action_MoveForChase, but the target is the auto mission target,
    /// falling back to the host's current selection.
    /// </summary>
    public class Action_MoveToCharacter : NodeTerminal
    {
        public const float Range_MinReplanDistanceSq = 1.5f;
        public const float Range_MaxReplanDistanceSq = 5f;
        public const float Range_MinDistanceSq = 1.8f;
        public const float Range_MaxDistanceSq = 6f;
        public const float Range_DistanceSq = 4.2f;

        private Vector3 m_curTargetPosition = Vector3.zero;
        private ulong m_targetCode = 0;

        public Action_MoveToCharacter(Precondition pred = null, string name = "Action_MoveToCharacter", params Node[] children)
            : base(pred, name, children)
        {
            if (pred == null)
            {
                pred = new FPrecondition((o) =>
                {
                    bool isEnough = false;
                    float distance = o.radiusDistance;
                    bool isValid = o.owner.IsTransAble((uint)EntityState.Move);
                    if (isValid)
                    {
                        // The auto mission target takes priority over the clicked selection.
                        Entity target = o.GetAutoMissTarget();
                        if (target == null)
                        {
                            target = o.controller.host.GetCurSelectedTarget();
                        }
                        if (target != null && target.transform != null)
                        {
                            float targetDistance = target.GetDistance2d(o.controller.host.position2d);
                            isEnough = targetDistance > distance;
                        }
                    }
                    return isEnough && o.owner != null && o.owner.pfsm != null && !o.owner.pfsm.IsExistCanNotMoveState();

                }, "FPrecondition Action_MoveToCharacter");
                SetPrecondition(pred);
            }
        }

        /// <summary>
        /// Uses the same drift threshold as the chase node. The target is looked up with
        /// FindEntity, so any entity type qualifies, and no transform check is made before
        /// measuring.
        /// </summary>
        protected override RunningStatus DoExecute(object input, object output)
        {
            var o = input as Blackboard;
            var controller = o.controller;
            var host = controller.host;
            bool change = false;
            Entity target = o.GetAutoMissTarget();
            if (target == null)
            {
                target = host.GetCurSelectedTarget();
            }
            if (target != null)
            {
                if (target.code != this.m_targetCode)
                {
                    this.m_targetCode = target.code;
                    change = true;
                }
            }
            target = host.scene.FindEntity(this.m_targetCode);
            if (target != null)
            {
                float sqrdis = target.GetSqrDistance2d(this.m_curTargetPosition);
                float startDisReplan = Range_MinReplanDistanceSq;
                float startCheat = (sqrdis - Range_MinDistanceSq) / Range_DistanceSq;
                startCheat = Mathf.Clamp01(startCheat);
                float startDis = startDisReplan + startCheat * (Range_MaxReplanDistanceSq - Range_MinReplanDistanceSq);
                if (sqrdis >= startDis || change)
                {
                    ReplanPath(o.controller, target.position, o.radiusDistance * 0.8f);
                }
            }
            bool bExecute = host.actionCmdController.IsActionExecuting();
            if (bExecute)
            {
                return RunningStatus.Executing;
            }
            return RunningStatus.Finish;
        }

        /// <summary>
        /// Identical to the chase node's replanning: skipped when the target is blocked or MoveTo
        /// is disabled.
        /// </summary>
        private bool ReplanPath(PlayerController ctrl, Vector3 target, float error)
        {
            var host = ctrl.host;
            bool isBlocked = host.scene.navigator.IsBlocked(ref target);
            if (!isBlocked && host.IsActionEnable(ActionCmdId.MoveTo))
            {
                ctrl.Clear();
                bool isValid = !isBlocked;
                if (isValid)
                {
                    if (ctrl.IsActionExecuting())
                    {
                        ctrl.StopAction();
                    }

                    host.Action_MoveTo(target, error, ref m_curTargetPosition, NetCmd.SendMessage_MoveTo);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Erases the radius distance on exit.
        /// </summary>
        protected override void DoExit(object input, RunningStatus exitId)
        {
            var o = input as Blackboard;
            o.Erase_RadiusDistance();
        }

        /// <summary>
        /// Resolves the target in the same priority order as DoExecute. Local targets are ignored,
        /// and the code and position are recorded before the first move.
        /// </summary>
        protected override void DoEnter(object input)
        {
            var o = input as Blackboard;
            var ctrl = o.controller;
            var host = ctrl.host;

            Entity current = o.GetAutoMissTarget();
            if (current == null)
            {
                current = host.GetCurSelectedTarget();
            }
            if (current == null || current.IsLocal()) return;
            this.m_targetCode = current.code;
            this.m_curTargetPosition = current.position;

            bool isBlocked = host.scene.navigator.IsBlocked(ref this.m_curTargetPosition);
            if (!isBlocked && host.IsActionEnable(ActionCmdId.Move))
            {
                ctrl.Clear();
                bool isValid1 = !isBlocked;
                if (isValid1)
                {
                    if (ctrl.IsActionExecuting())
                    {
                        ctrl.StopAction();
                    }

                    host.Action_MoveTo(this.m_curTargetPosition, o.radiusDistance * 0.8f, ref m_curTargetPosition, NetCmd.SendMessage_MoveTo);
                }
            }
        }
    }

    /// <summary>
    /// Starts an NPC conversation once the player is within radiusDistance of the NPC.
    /// </summary>
    public class Action_TalkToNpc : NodeTerminal
    {
        /// <summary>
        /// Subtracted from the measured distance to allow slight overshoot. With radius 2, a
        /// distance of 2.005 becomes 1.995 and counts as in range.
        /// </summary>
        private const float Distance_Epsilon = 0.01f;
        public Action_TalkToNpc(Precondition pred = null, string name = "Action_TalkToNpc", params Node[] children) : base(pred, name, children) {
            // The default precondition fails while any action executes. It also requires an NPC
            // target, from the auto mission target or the selection, within the radius, and no
            // can-not-move state.
            if (pred == null)
            {
                pred = new FPrecondition((o) =>
                {
                    if (o.controller.IsActionExecuting())
                    {
                        return false;
                    }
                    bool isEnough = false;
                    float distance = o.radiusDistance;
                    Npc target = o.GetAutoMissTarget() as Npc;
                    if (target == null)
                    {
                        target = o.controller.host.GetCurSelectedTarget() as Npc;
                    }
                    if (target != null && target.transform != null && o.controller.host.transform != null)
                    {
                        float targetDistance = target.GetDistance2d(o.controller.host.position2d);
                        float distanceSq = targetDistance - Distance_Epsilon;
                        isEnough = distanceSq <= distance;
                    }
                    return isEnough
                        && o.owner != null && o.owner.pfsm != null && !o.owner.pfsm.IsExistCanNotMoveState();

                }, "FPrecondition Action_TalkToNpc");
                SetPrecondition(pred);
            }
        }

        protected override void DoExit(object input, RunningStatus exitId)
        {
        }

        /// <summary>
        /// Finishes on the first tick, so the conversation is started only by DoEnter.
        /// </summary>
        protected override RunningStatus DoExecute(object input, object output)
        {
            return RunningStatus.Finish;
        }

        /// <summary>
        /// Emits the talk signal with the NPC's code and id, turns the NPC to face the host, and
        /// writes 1 to the select-object handle flag.
        /// </summary>
        protected override void  DoEnter(object input)
        {
            var o = input as Blackboard;
            Npc target = o.GetAutoMissTarget() as Npc;
            if (target == null)
            {
                target = o.controller.host.GetCurSelectedTarget() as Npc;
            }
            if (target != null)
            {
                Game.Sig.npc.emit_NPCTalk( target.code, target.id);
                target.LookAt( o.controller.host.position);
                o.Write_SelectObjectHandleFlag(1);
            }

        }
    }

    /// <summary>
    /// Reuses Action_MoveToCharacter unchanged. When no precondition is given, the base constructor
    /// has already installed that class's default precondition.
    /// </summary>
    public class Action_MoveToNpc : Action_MoveToCharacter
    {
        public Action_MoveToNpc(Precondition pred = null, string name = "Action_MoveToNpc", params Node[] children) : base(pred, name, children) {
            if (pred == null)
            {
                pred = new FPrecondition((o) =>
                {
                    return o.owner != null && o.owner.pfsm != null && !o.owner.pfsm.IsExistCanNotMoveState();

                }, "FPrecondition Action_MoveToNpc");
            }
        }
    }

    /// <summary>
    ///  参考点：玩家坐标
    /// </summary>
    public class Action_MoveToObject : NodeTerminal
    {
        private Vector3 m_curTargetPosition = Vector3.zero;
        public Action_MoveToObject(Precondition pred = null, string name = "Action_MoveToObject", params Node[] children) : base(pred, name, children)
        {
            if (pred == null)
            {
                pred = new FPrecondition((o) =>
                {
                    return o.owner != null && o.owner.pfsm != null && !o.owner.pfsm.IsExistCanNotMoveState();

                }, "FPrecondition Action_MoveToObject");
            }
        }

        /// <summary>
        /// Reports Executing while the controller runs and Finish once it stops. No replanning is
        /// done here.
        /// </summary>
        protected override RunningStatus DoExecute(object input, object output)
        {
            var o = input as Blackboard;
            var controller = o.controller;
            var host = controller.host;
            float distance = o.radiusDistance;
            float distanceSq = distance * distance;
            bool bExecute = host.actionCmdController.IsActionExecuting();
            if (bExecute)
            {
                return RunningStatus.Executing;
            }
            return RunningStatus.Finish;
        }

        /// <summary>
        /// The selected-object entry is erased on exit, as in Action_SelectTarget.
        /// </summary>
        protected override void  DoExit(object input, RunningStatus exitId)
        {
            var o = input as Blackboard;
            o.Erase_ObjectSelected();
        }

        /// <summary>
        /// Issues a single move toward the auto mission target, falling back to the selection.
        /// Unlike the character variants, it does not skip local targets and records no code for
        /// replanning.
        /// </summary>
        protected override void DoEnter(object input)
        {
            var o = input as Blackboard;
            var ctrl = o.controller;
            var host = ctrl.host;

            Entity target = o.GetAutoMissTarget();
            if (target == null)
            {
                target = host.GetCurSelectedTarget();
            }

            if (target == null) return;
            this.m_curTargetPosition = target.position;

            bool isBlocked = host.scene.navigator.IsBlocked(ref this.m_curTargetPosition);
            if (!isBlocked && host.IsActionEnable(ActionCmdId.Move))
            {
                ctrl.Clear();
                bool isValid1 = !isBlocked;
                if (isValid1)
                {
                    if (ctrl.IsActionExecuting())
                    {
                        ctrl.StopAction();
                    }
                    host.Action_MoveTo(this.m_curTargetPosition, o.radiusDistance * 0.8f, ref m_curTargetPosition, NetCmd.SendMessage_MoveTo);
                }
            }
        }

    }

    internal class Action_MoveToPosition : NodeTerminal
    {
        public Action_MoveToPosition(Precondition pred = null, string name = "Action_MoveToPosition", params Node[] children) : base(pred, name, children)
        {
            if (pred == null)
            {
                pred = new FPrecondition((o) =>
                {
                    return o.owner != null && o.owner.pfsm != null && !o.owner.pfsm.IsExistCanNotMoveState();

                }, "FPrecondition Action_MoveToPosition");
            }
        }

        /// <summary>
        /// Moves to moveTarget within radiusDistance. If planning fails and the target cell is
        /// blocked, it tries the four diagonal neighbours one unit away and stops at the first that
        /// succeeds.
        /// </summary>
        protected override void DoEnter(object input)
        {
            var o = input as Blackboard;
            PlayerController ctrller = o.controller;
            LocalPlayer owner = o.owner;
            if (owner == null) return;

            if (owner.IsActionEnable(ActionCmdId.Move))
            {
                ctrller.Clear();
                if (ctrller.IsActionExecuting())
                {
                    ctrller.StopAction();
                }

                if (!owner.Action_MoveTo(o.moveTarget, o.radiusDistance, ProccessMoveTo))
                {
                    Navigator navigator = owner.scene.navigator;
                    Vector3 target = o.moveTarget;
                    if (navigator != null && navigator.IsBlocked(target))
                    {
                        bool found = false;
                        // The dx/dz loops visit only diagonals. For a target at (10,_,10) they try
                        // (9,9), (9,11), (11,9), (11,11) in that order.
                        for (int dx = -1; dx <= 1 && !found; dx++)
                        {
                            for (int dz = -1; dz <= 1 && !found; dz++)
                            {
                                if (dz != 0 && dx != 0)
                                {
                                    Vector3 candidate = target;
                                    candidate.x += dx;
                                    candidate.z += dz;
                                    if (!navigator.IsBlocked(candidate) && owner.Action_MoveTo(candidate, o.radiusDistance, ProccessMoveTo))
                                    {
                                        found = true;
                                    }
                                }
                            }
                        }
                    }
                }
                // IsAutoMoving is set whenever movement was enabled, even if no candidate path was
                // found.
                o.IsAutoMoving = true;
            }
            // Combat state and the lock-attack flag are cleared whether or not movement was
            // allowed.
            o.EraseCombat();
            CombatUtil.ClearLPLockAttackFlag(o);
        }

        /// <summary>
        /// Path callback: sends the network move first, then considers mounting.
        /// </summary>
        private static void ProccessMoveTo(ulong code, List<Vector2> ptlist)
        {
            NetCmd.SendMessage_MoveTo(code, ptlist);
            CheckRequsetMountUp(code, ptlist);
        }

        /// <summary>
        /// Only acts for the persisted player code and a non-empty path. It sums the segment
        /// lengths, so (0,0), (3,4), (3,10) gives 5+6 = 11, and requests mounting when the total
        /// reaches the configured minimum.
        /// </summary>
        private static void CheckRequsetMountUp(ulong code, List<Vector2> ptlist)
        {
            if (code == LPersistentData.playerCode && ptlist != null && ptlist.Count > 0)
            {
                float totalDistance = 0f;
                for (int i = 0; i < ptlist.Count - 1; i++)
                {
                    float sqrLength = (ptlist[i + 1] - ptlist[i]).sqrMagnitude;
                    if (sqrLength > 0f)
                    {
                        totalDistance += Mathf.Sqrt(sqrLength);
                    }
                }

                if (totalDistance >= MountDatas.datas.GetMinDistanceForMountUp())
                {
                    var scene = WorldState.activeScene;
                    if (scene != null)
                    {
                        // The player is found again in the active scene. The mount request is
                        // skipped if the scene is missing or the found character is not a
                        // LocalPlayer.
                        LocalPlayer player = scene.Find<Character>(code) as LocalPlayer;
                        if (player != null)
                        {
                            player.RequsetMountUpEquiped();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Base for interacting with mission objects. Its generic helpers take the object type to look
    /// for and the FSM state to leave on exit.
    /// </summary>
    public class Action_MissObject : NodeTerminal
    {
        private const float Distance_Epsilon = 0.01f;

        public Action_MissObject(Precondition pred = null, string name = "Action_MissObject", params Node[] children)
            : base(pred, name, children) { }

        /// <summary>
        /// Installs OnCheckPrecondition&lt;T&gt; only when no precondition is given, and labels it
        /// with T's type name.
        /// </summary>
        protected virtual void SetPrecondition<T>(Precondition pred) where T : MissionObject
        {
            if (pred == null)
            {
                pred = new FPrecondition(OnCheckPrecondition<T>, "FPrecondition Action_MissObject: " + typeof(T).Name);
                SetPrecondition(pred);
            }
        }

        /// <summary>
        /// If the local player's FSM is still in state T, queued actions are cleared and it returns
        /// to _Begin. The host's selection is cleared in every case.
        /// </summary>
        protected virtual void DoWhenExit<T>(object input) where T : TransitionState
        {
            var o = input as Blackboard;
            var owner = o.controller.host as LocalPlayer;
            if (owner != null)
            {
                var cur = owner.fsm.GetCurrentState();
                if (cur is T)
                {
                    owner.actionCmdController.Clear();
                    owner.fsm.TryTransTo(EntityState._Begin);
                }
            }
            o.controller.host.ClearCurrentSelection();
        }

        /// <summary>
        /// Reports Executing while the controller runs a queued action, such as the one DoWhenEnter
        /// queues.
        /// </summary>
        protected override RunningStatus DoExecute(object input, object output)
        {
            var o = input as Blackboard;
            var controller = o.controller;
            var host = controller.host;
            bool bExecute = o.controller.IsActionExecuting();
            if (!bExecute)
            {
                return RunningStatus.Finish;
            }
            return RunningStatus.Executing;
        }

        /// <summary>
        /// Queues an action command with id actId for a T target that is a mission object, a
        /// copy-use object or an item source. It also marks the blackboard as handling a mission
        /// object and stores the target position on the player.
        /// </summary>
        protected virtual void DoWhenEnter<T>(object input, ActionCmdId actId) where T : MissionObject
        {
            var o = input as Blackboard;
            T target = o.GetAutoMissTarget() as T;
            if (target == null)
            {
                target = o.controller.host.GetCurSelectedTarget() as T;
            }
            if (target != null)
            {
                bool IsMissionObject = target.IsMissionObject();
                bool IsCopyUseObject = target.IsCopyUseObject();
                bool IsItemObject = target.IfCanGetItem();
                if (IsMissionObject ||IsCopyUseObject || IsItemObject)
                {
                    o.IsHandlingMissObj = true;
                    LocalPlayer player = o.owner;
                    player.SetTargetPosition(target.position);
                    if (player != null)
                    {
                        ActionCmdController cmdController = player.actionCmdController;
                        if (cmdController != null)
                        {
                            ActionCmd ac = ActionCmd.New();
                            ac.m_id = (int)actId;
                            ac.m_period = 30f;
                            using (DataWriter dw = ac.CreateWriter())
                            {
                                // The payload holds the target code and then its id, so the
                                // handler of actId must read them in that order.
                                dw.Write(target.code);
                                dw.Write(target.id);
                            }

                            cmdController.QueueAction(ac);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fails while any action is executing or when no T target exists. Otherwise it passes when
        /// the 2D distance minus the epsilon is at most radiusDistance. Unlike Action_TalkToNpc, it
        /// has no can-not-move check.
        /// </summary>
        private static bool OnCheckPrecondition<T>(Blackboard o) where T : MissionObject
        {
            if (o.controller.IsActionExecuting())
            {
                return false;
            }
            float distance = o.radiusDistance;
            T target = o.GetAutoMissTarget() as T;
            if (target == null)
            {
                target = o.controller.host.GetCurSelectedTarget() as T;
            }
            if (target != null)
            {
                float targetDistance = target.GetDistance2d(o.controller.host.position2d);
                bool isEnough = targetDistance - Distance_Epsilon <= distance;
                return isEnough;
            }
            return false;
        }
    }

    public class Action_UseImmediateSkill : NodeTerminal
    {
        public Action_UseImmediateSkill(Precondition pred = null, string name = "Action_UseImmediateSkill", params Node[] children)
            : base(pred, name, children)
        {
            // The default precondition always passes, so the node runs whenever the tree reaches
            // it.
            if (pred == null)
            {
                pred = new FPrecondition((o) =>
                {
                    return true;

                }, "FPrecondition Action_UseImmediateSkill");
                SetPrecondition(pred);
            }
        }

        /// <summary>
        /// With a skill proto set and usable on the main target, it creates the skill, collects the
        /// target codes and caches it. Only a nonzero result from EnCache leads to binding,
        /// creation and a request to the server. An unusable skill warns the player unless it is a
        /// trigger skill or auto-attack is on.
        /// </summary>
        protected override void  DoEnter(object input)
        {

            var o = input as Blackboard;
            if (o.skillProto != null)
            {
                if (CombatUtil.CanUserUseSkill(o.owner, o.skillMainlyTarget, o.skillProto))
                {
                    var skillInst = SkillFactory.Create(o.skillProto.m_skillID);
                    if (skillInst != null)
                    {
                        var targets = new List<ulong>(o.skillTargets.Count);
                        for (int i = 0; i < o.skillTargets.Count; ++i)
                        {
                            targets.Add(o.skillTargets[i].code);
                        }
                        if (o.owner.skillCache.EnCache(skillInst, targets) != 0)
                        {
                            skillInst.BindObject(o.owner, o.owner, true);
                            skillInst.OnCreate();
                            skillInst.SendRequest();
                        }

                    }
                    // The cached skill id is erased once that same skill has been attempted.
                    if (o.skillProto != null && o.skillProto.m_skillID == o.cacheSkillID)
                        o.Erase_CacheSkillID();
                }
                else
                {
                    bool isTriggerSkill = Singleton<SkillManager>.Instance.IsTriggerSkill(o.skillProto);
                    if (!isTriggerSkill && !o.autoAttack)
                    {
                        CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, o.owner);
                    }
                }
            }

            // Targets and proto are erased on every path, so the same skill is not fired again on
            // the next entry.
            o.Erase_SkillTargets();
            o.Erase_UseSkillProto();
        }

        /// <summary>
        /// Finishes at once, since all the work happens in DoEnter.
        /// </summary>
        protected override RunningStatus DoExecute(object input, object output)
        {
            return RunningStatus.Finish;
        }
    }

}
