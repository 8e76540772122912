/*
 * Casts a pet skill directly, without a prepare command, as a behaviour-tree leaf. On entry it
 * checks the skill and main target with CombatUtil and builds the skill through SkillFactory. It
 * then passes the target codes to the pet's skill cache; when the cache accepts them, it binds and
 * creates the skill and sends the request. The skill and its targets are cleared from the
 * blackboard either way, so each request is used once, and the node finishes on its first tick.
 */
using System.Collections.Generic;
using UnityEngine;
using PelnoTra.PFSM;
using Common;
using GameLogic;
using Database;
using PelroTo;

namespace PelnoTra.PetBT
{
	public class Action_UseImmediateSkill : BehaviorTree.NodeTerminal
	{
		public Action_UseImmediateSkill(BehaviorTree.Precondition pred = null, string name = "Action_UseImmediateSkill", params BehaviorTree.Node[] children)
			: base(pred, name, children)
		{
			if (pred == null)
			{
				// The default precondition always passes; every check happens in DoEnter.
				pred = new FPrecondition(
					o =>
					{
                        return true;
					}
					, "Precondition Action_UseImmediateSkill");
				SetPrecondition(pred);
			}
		}

		protected override void DoEnter(object input)
		{
			Blackboard o = input as Blackboard;
			if (o.skillProto != null)
			{
				if (CombatUtil.CanUserUseSkill(o.owner, o.skillMainlyTarget, o.skillProto))
				{
					Skill skill = SkillFactory.Create(o.skillProto.m_skillID, 0);
					if (skill != null)
					{
						List<ulong> targets = new List<ulong>();
						for (int i = 0; i < o.skillTargets.Count; i++)
						{
							targets.Add(o.skillTargets[i].code);
						}
						// A zero result from the cache means the skill was not accepted, and
						// nothing is sent.
						if (o.owner.skillCache.EnCache(skill, targets) != 0)
						{
							skill.BindObject(o.owner, o.owner, true);
							skill.OnCreate();
							skill.SendRequest();
						}						
					}
				}
				else if ( !SkillManager.Instance.IsTriggerSkill( o.skillProto ) && !o.autoAttack )
				{
                    // The failure message is sent only for non-trigger skills outside auto attack.
                    CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, o.owner);
				}

                o.Erase_SkillTargets();
                o.Erase_UseSkillProto();
            }
		}

		protected override BehaviorTree.RunningStatus DoExecute(object input, object output)
		{
			return BehaviorTree.RunningStatus.Finish;
		}
	}
}
