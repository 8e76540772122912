/*
 * Moves a pet toward either its host or a combat target as a behaviour-tree leaf. The precondition
 * CalBattleCurPos does the core work: it decides whether movement is still needed, picks the
 * destination in m_curTargetPosition and writes the follow radius to the blackboard. DoEnter
 * clears the pet's action queue and sends the first move. DoExecute re-runs the precondition every
 * tick and finishes once it fails; otherwise it asks CheckReplan whether the target has drifted
 * enough to send a fresh move through PetReplanPath. DoExit always drops the blackboard move mark.
 */
using System;
using UnityEngine;
using Common;
using PelroTo;
using GameLogic;

namespace PelnoTra.PetBT
{
	internal class Action_MoveTo : BehaviorTree.NodeTerminal
	{
		//移动目标和相对位置点误差范围（误差过小会导致宠物没必要的左右晃动）
		private const float m_notMoveLine = 0.02f;
		//追踪攻击目标时距离因素系数
		private const float m_chaseAttackTargetDisFactor = 0.8f;
		/// <summary>
		/// Target drift measured on the previous CheckReplan call, compared with the current drift
		/// to tell whether the target is still moving.
		/// </summary>
		private float m_beforTargetselfDis = 0;
		/// <summary>
		/// Destination chosen by the precondition: the host's formation slot, the host itself, or
		/// the combat target's position.
		/// </summary>
		private Vector3 m_curTargetPosition = Vector3.zero;
		/// <summary>
		/// Target position at the last plan; drift is measured from here, and it is reset whenever
		/// a replan is sent or the target changes.
		/// </summary>
		private Vector3 m_targetBeforePos = Vector3.zero;
		/// <summary>
		/// Target that m_targetBeforePos belongs to; switching to a different target restarts drift
		/// tracking.
		/// </summary>
		private Character m_moveToTarget;
		/// <summary>
		/// Distance to the destination below which CheckReplan always asks for a replan.
		/// </summary>
		private float m_toTargetRePlanDisFactor = 1.5f;
		/// <summary>
		/// Largest drift of the target from its planned position that is tolerated without
		/// replanning.
		/// </summary>
		private float m_targetSelfRePlanDisFactor = 2.0f;

		public Action_MoveTo(BehaviorTree.Precondition pred = null, string name = "Action_MoveTo", params BehaviorTree.Node[] children)
			: base(pred, name, children)
		{
			// The default precondition is installed only here; a caller-supplied one is passed to
			// the base constructor instead.
			if (pred == null)
			{
				pred = new FPrecondition(o =>
				{
					bool ret = CalBattleCurPos(o);
                    return ret;
				}
				, "Precondition Action_MoveTo");
				SetPrecondition(pred);
			}
		}

		private bool CalBattleCurPos(Blackboard o)
		{
			// A missing target or a dead or sleeping pet ends movement at once.
			if(o == null || o.moveTarget == null || o.owner.IsDeadOrSleep())
			{
                o.Erase_MoveMark();
				return false;
			}

            //正在场景切换不允许追踪目标
            Common.GameManager.IGameScene gameScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
            // While the current scene is loading, the pet may not chase anything.
            if (gameScene != null)
            {
                Common.GameManager.IGameState curState = gameScene.GetCurrentState();
                if (curState != null)
                {
                    if (curState is GameStateBase)
                    {
                        GameStateBase gameState = curState as GameStateBase;
                        if (gameState.GetStateId() == GameStateId.SceneLoading)
                        {
                            o.Erase_MoveMark();
                            return false;
                        }
                    }
                }
            }

			//根据距离判断能否继续执行移动操作
			bool canMoveBuf = false;
			//计算当前距离
			if (o.moveTarget != null && o.moveTarget.transform != null)
			{
                //主人
                if (o.IsMoveToHost)
                {
                    canMoveBuf = CheckCharseAfterHostDisEnough(o);
                }
                else    //战斗目标（施法目标不在此追踪范围内）
                {
                    canMoveBuf = CheckCharseAfterCombatTargetDisEnough(o);
                }
			}

			// Even when a distance check passes, movement is refused in four cases: the
			// destination or the pet stands on a blocked cell, the pet has an active state from
			// IsExistCanNotMoveState, or the move mark has been cleared.
			canMoveBuf = canMoveBuf && (o.owner != null && o.owner.scene != null && o.owner.transform != null &&
                                        !o.owner.scene.navigator.IsBlocked(m_curTargetPosition) && !o.owner.scene.navigator.IsBlocked(o.owner.position) &&
										o.owner.pfsm != null && !o.owner.pfsm.IsExistCanNotMoveState() && o.moveMark);

			// Failure clears both the mark and the move target, so moving again needs a new
			// Write_MoveTo.
			if (!canMoveBuf)
			{
				o.Erase_MoveMark();
				o.Erase_MoveTo();
			}
			return canMoveBuf;
		}

		/// <summary>
		/// Example for the host-follow check: an idle pet uses radius 1.6, so it follows only when
		/// the squared ground distance exceeds 2.56. A pet at (0,0,0) with its slot at (1,0,1.5)
		/// gives 1 + 2.25 = 3.25, so it moves. An unblocked slot then shrinks the radius to 0.2.
		/// </summary>
		private bool CheckCharseAfterHostDisEnough(Blackboard o)
		{
			bool ret = false;
			bool blocked = false;
			float radiusDis = CalRadiusDistance(o);
			if (radiusDis > 0.0f && o.owner.transform != null && o.owner.hostEntity != null && o.owner.hostEntity != null)
			{
                Vector3 hostPos = o.owner.hostEntity.position;

                // With a formation slot index, the pet aims at its offset slot; a blocked slot
                // falls back to the host's own position with the wide radius.
                if (o.owner.posIndexId != -1 && o.owner.hostEntity != null && o.owner.scene != null && o.owner.scene.navigator != null)
                {
                    //根据配置计算宠物相对角色的偏移位置
                    hostPos = o.owner.GetMovePos();
                    //计算偏移位置是否有障碍
                    blocked = o.owner.scene.navigator.IsBlocked(hostPos);

                    if (blocked)
                    {
                        hostPos = o.owner.hostEntity.position;
                        radiusDis = o.MaxReplanDistance;
                    }
                    else
                    {
                        //设置朝向
                        o.owner.facing = o.owner.hostEntity.facing;
                    }
                }
                //角色不在范围内，需要追踪
                Vector2 v2OwnerPos = MathLib.ToVector2_XOZ(o.owner.transform.position);
                Vector2 v2HostPos = MathLib.ToVector2_XOZ(ref hostPos);
                float dis = (v2OwnerPos - v2HostPos).sqrMagnitude;
                // A destination exactly at the origin counts as having no position and is never
                // followed.
                if (hostPos != UnityEngine.Vector3.zero && UnityEngine.Mathf.Pow(radiusDis, 2f) < dis)
                {
                    o.Write_MoveMark();
                    m_curTargetPosition = hostPos;
                    if (!blocked)
                    {
                        //跟随距离越小越好，否则会不动
                        radiusDis = o.MinReplanDistance;
                    }

                    //设置MOVE半径
                    o.Write_RadiusDistance(radiusDis);
                    //能否切换状态
                    if (o.owner.IsTransAble((uint)EntityState.Move))
                    {
                        ret = true;
                    }
				}
			}
			return ret;
		}

		/// <summary>
		/// Picks the follow radius from the pet's own state: Max while idle and Min while moving.
		/// An idle pet waits until the host is beyond 1.6, and a moving pet keeps going until it is
		/// within 0.2. Any other state yields 0, and the caller then skips following.
		/// </summary>
		private float CalRadiusDistance(Blackboard o)
		{
			float ret = 0.0f;
			if (o.owner.hostEntity != null && !o.owner.IsDeadOrSleep())
			{
				PelroTo.EntityFSM hostFSM = o.owner.hostEntity.fsm;
				EntityFSM ownerFSM = o.owner.fsm;
				if (hostFSM != null && ownerFSM != null && o.owner.hostEntity.transform != null)
				{
					EntityFState hostFState = hostFSM.GetCurrentState();
					EntityFState ownerFState = ownerFSM.GetCurrentState();
					if (ownerFState.GetId() == (uint)EntityState.Idle)
					{
						ret = o.MaxReplanDistance;
					}
					else if (ownerFState.GetId() == (uint)EntityState.Move)
					{
						ret = o.MinReplanDistance;
					}
				}
			}
			else
			{
                // Without a host, or with the pet dead or asleep, the mark is cleared and the
                // radius stays 0.
                o.Erase_MoveMark();
			}
			return ret;
		}

		/// <summary>
		/// The combat chase uses the radius already stored on the blackboard, such as the one
		/// Write_RadiusCombatDistance sets. The mark is written before the range test, so a pet
		/// already in range still has the mark set but gets false.
		/// </summary>
		private bool CheckCharseAfterCombatTargetDisEnough(Blackboard o)
		{
			bool ret = false;
            o.Write_MoveMark();
            m_curTargetPosition = o.moveTarget.position;
            Vector2 v2OwnerPos = MathLib.ToVector2_XOZ(o.owner.transform.position);
            Vector2 v2HostPos = MathLib.ToVector2_XOZ(ref m_curTargetPosition);
            //角色不在范围内，需要追踪
            float dis = (v2OwnerPos - v2HostPos).sqrMagnitude;
            if (m_curTargetPosition != Vector3.zero && UnityEngine.Mathf.Pow(o.radiusDistance, 2f) < dis)
			{
                o.Write_MoveMark();
                //能否切换状态
                if (o.owner.IsTransAble((uint)EntityState.Move))
                {
                    ret = true;
                }
			}
			return ret;	
		}

		/// <summary>
		/// A combat chase aims at 80% of the radius so the pet ends inside skill range; for
		/// example, radius 2.5 gives 2.0. Host following keeps the radius unchanged.
		/// </summary>
		private float MoveDistance(Blackboard o, float preDis)
		{
			float dis = preDis;
            if (o != null && !o.IsMoveToHost)
            {
                dis *= m_chaseAttackTargetDisFactor;
            }
			return dis;
		}

		/// <summary>
		/// Example for the rule below: a pet 3.0 from its destination, with the target 0.5 from its
		/// planned spot now and 0.49 on the last call, sees a change of 0.01, so no replan. A
		/// target still moving more than 0.02 per call, drift beyond 2.0, or a pet closer than 1.5
		/// triggers one.
		/// </summary>
		private bool CheckReplan(Character owner, Character target)
		{
			bool ret = false;
			// A zero vector marks that no reference position has been taken yet.
			if (m_targetBeforePos == Vector3.zero)
			{
				m_targetBeforePos = target.position;
			}

			if (m_moveToTarget == null ||
				(m_moveToTarget != null && m_moveToTarget != target))
			{
				m_moveToTarget = target;
				m_targetBeforePos = target.position;
			}

			float curOwnerTargett = owner.GetDistance2d(m_curTargetPosition);
			float curTargetSelfPos = target.GetDistance2d(m_targetBeforePos);
			// No replan while the pet is at least 1.5 from its destination and the target has
			// moved up to 2.0 from where it was last planned, and by no more than 0.02 since the
			// previous tick; otherwise a replan is asked for.
			if (curOwnerTargett >= m_toTargetRePlanDisFactor &&
				curTargetSelfPos <= m_targetSelfRePlanDisFactor && Math.Abs(m_beforTargetselfDis - curTargetSelfPos) <= m_notMoveLine)
			{
				ret = false;
			}
			else
			{
				ret = true;
			}
			// Stored on every call, replan or not, so the next call compares consecutive ticks.
			m_beforTargetselfDis = curTargetSelfPos;

			return ret;
		}

		private bool PetReplanPath(Character owner, ActionCmdController ctrl, Vector3 target, float error)
		{
			// Returns true only when a move was sent; a blocked destination or a disabled MoveTo
			// action leaves the current movement untouched.
			if (owner != null && owner.scene != null)
			{
				Navigator nav = owner.scene.navigator;
				if (nav != null)
				{
					//是否包含障碍
					bool blocked = nav.IsBlocked(ref target);
					//目标点是否有阻挡物
					//如果重新规划的路径有阻挡，则停止该行走命令的发送
					if (!blocked && owner.IsActionEnable(ActionCmdId.MoveTo))
					{
						// The pending queue is cleared and any running action stopped, so the new
						// move replaces the old one instead of waiting behind it.
						ctrl.Clear();
						//Control the granularity of the sender !
						if (!blocked)
						{
							if (ctrl.IsActionExecuting())
							{
								ctrl.StopAction();
							}
							owner.Action_MoveTo(target, error, ref m_curTargetPosition, NetCmd.SendMessage_MoveTo);
							return true;
						}
					}
				}
			}
			return false;
		}

		protected override void DoEnter(object input)
		{
			Blackboard o = (input as Blackboard);
			ActionCmdController ctrl = o.controller;
			Pet owner = o.owner;
			if (owner != null &&
				owner.transform != null &&
				owner.scene != null &&
				ctrl != null &&
				owner.IsActionEnable(ActionCmdId.Move))
			{
				//清除以前行为
				ctrl.Clear();
				if (ctrl.IsActionExecuting())
				{
					ctrl.StopAction();
				}

				if(o.moveTarget != null)
				{
                    // Relies on m_curTargetPosition having been set by the precondition; nothing
                    // is sent when either end is blocked.
                    if ( !owner.scene.navigator.IsBlocked(m_curTargetPosition) && !owner.scene.navigator.IsBlocked(owner.position))
                    {
                        owner.Action_MoveTo(m_curTargetPosition, MoveDistance(o, o.radiusDistance), ref m_curTargetPosition, NetCmd.SendMessage_MoveTo);
                        // The chased target is recorded as prevTarget only when a move was
                        // actually sent.
                        o.Write_PrevTarget(o.moveTarget);
                    }                        
				}
			}
		}

		protected override BehaviorTree.RunningStatus DoExecute(object input, object output)
		{
			Blackboard o = (input as Blackboard);
			ActionCmdController ctrl = o.controller;
			Pet owner = o.owner;
			bool finished = false;
			Character target = o.moveTarget;
			if (target != null && ctrl != null && owner != null && owner.transform != null && target.transform != null)
			{
				// Re-evaluating the precondition each tick refreshes the destination and radius,
				// and its failure ends the node.
				finished = !CalBattleCurPos(o);

				if (CheckReplan(owner, target) && !finished)
				{
					// Resetting the reference makes the next drift be measured from the point just
					// planned to.
					m_targetBeforePos = target.position;
					PetReplanPath(owner, o.controller, m_curTargetPosition, MoveDistance(o, o.radiusDistance));
				}
			}
			return (finished ? BehaviorTree.RunningStatus.Finish : BehaviorTree.RunningStatus.Executing);
		}

		protected override void DoExit(object input, BehaviorTree.RunningStatus exitId)
		{
			Blackboard o = input as Blackboard;
            // Runs whatever the exit status is.
            o.Erase_MoveMark();
		}
	}
}
