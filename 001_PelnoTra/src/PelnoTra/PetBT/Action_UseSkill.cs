/*
 * Queues a pet skill through a Prepare action command as a behaviour-tree leaf. Its precondition
 * checks range first: when out of range, it points the blackboard at the main skill target and
 * fails, so the tree can move instead. DoEnter validates the target, rematches targets for catch
 * or sprint skills, queues the command, starts the global cooldown and clears the used skill.
 * DoExecute only drops an attack target that is missing or dead, then finishes.
 */
using UnityEngine;
using GameLogic;
using Common;
using Database;
using PelroTo;

namespace PelnoTra.PetBT
{
	public class Action_UseSkill : BehaviorTree.NodeTerminal
	{
		public Action_UseSkill(BehaviorTree.Precondition pred = null, string name = "Action_UseSkill", params BehaviorTree.Node[] children)
			: base(pred, name, children)
		{
			if (pred == null)
			{
				pred = new FPrecondition(
					o =>
					{
						bool flag = CombatUtil.CheckDistanceValid(o.owner, o.skillMainlyTarget, o.radiusDistance);
						if(!flag)
						{
							// The chase radius is 80% of the skill range, so the pet stops inside
							// it.
							o.Write_MoveTo(o.skillMainlyTarget);
                            o.Write_RadiusCombatDistance(0.8f);
						}
						else if (CombatUtil.CheckUseSkillFsm(o.owner))
						{
							//主动技能未满足释放条件
							if ( !CombatUtil.CheckSkillValid(o.owner, o.skillProto ) && ! CombatUtil.CheckSkillValid(o.owner, o.skillProto))
							{
                                o.EraseCurrCombat();
                                flag = false;
							}
						}
						else
						{
							// When the pet's FSM does not allow casting, the node is skipped
							// without changing the blackboard.
							flag = false;
						}
						return flag;
					}
					, "FPrecondition Action_UseSkill");
				SetPrecondition(pred);
			}
		}

		protected override void DoEnter(object input)
		{
			Blackboard o = input as Blackboard;
			// A zero skill id means no skill is pending.
			if(o.curUseSkill == 0)
			{
				return;
			}

			// Skills aimed at the pet itself skip the target validity check.
			if(o.skillMainlyTarget != o.owner && !CombatUtil.CheckTargetValidWithSkill(o.owner, o.skillMainlyTarget, o.skillProto) )
			{
                o.EraseCurrCombat();
				return;
			}

			if(SkillManager.Instance.IsHaveCatchOrSprintEffect(o.skillProto) != 0)
			{
				o.Write_SkillTargets(CombatUtil.MatchSkillTarget(o.owner, o.skillMainlyTarget, o.skillProto));
			}

			if (o.owner != null && o.skillProto != null)
			{
				if (CombatUtil.CanUserUseSkill(o.owner, o.skillMainlyTarget, o.skillProto))
				{
					Character target = o.attackTarget;

					if (target != null)
					{
						Pet ownerPet = o.owner;
						if (ownerPet != null)
						{
							ActionCmdController ctrl = ownerPet.actionCmdController;
							if (ctrl != null)
							{
								// The command carries the skill id followed by three zero words,
								// with m_period set to 30, and the controller queue consumes it
								// later.
								ActionCmd cmd = ActionCmd.New();
								ActionCmdEx.SetId(cmd, ActionCmdId.Prepare);
								cmd.m_period = 30f;
								using (DataWriter dw = cmd.CreateWriter())		//30ms
								{
									dw.Write<uint>(o.curUseSkill);
                                    dw.Write<uint>(0);
                                    dw.Write<uint>(0);
                                    dw.Write<uint>(0);
                                    
								}
								ctrl.QueueAction(cmd);
							}
						}
					}
                    // m_globalCD is in milliseconds, so 1500 becomes 1.5 seconds before
                    // GetMinAttackIntervalTime adjusts it. The cooldown starts and the skill is
                    // cleared even when no attack target was set and no command was queued.
                    o.owner.skills.SetGlobalCD(o.owner.GetMinAttackIntervalTime(o.skillProto.m_globalCD / 1000.0f));
                    o.Erase_UseSkillProto();
                    o.Erase_AttackTarget();
				}
				else
				{
                    // On failure the whole current combat is dropped; only non-trigger skills
                    // outside auto attack report it.
                    o.EraseCurrCombat();
					if ( !SkillManager.Instance.IsTriggerSkill( o.skillProto ) && !o.autoAttack )
					{   
						CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, o.owner);
					}
				}

			}
			else
			{
                o.EraseCurrCombat();
			}
			
		}

		protected override BehaviorTree.RunningStatus DoExecute(object input, object output)
		{
			Blackboard o = input as Blackboard;
			Character target = o.attackTarget;
			//施法目标空或者不满足条件清除
			//施法物体空或者不满足条件清除
			if( target == null || ( target != null && target.fsm != null && target.fsm.GetCurrentState() != null && target.IsDeadOrSleep() ) )
			{
				// A target counts as dead here only when its FSM has a current state.
				o.Erase_AttackTarget();
			}
			return BehaviorTree.RunningStatus.Finish;
		}
	}
}
