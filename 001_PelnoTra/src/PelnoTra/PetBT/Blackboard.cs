/*
 * Holds the shared state that a pet's behaviour tree reads and writes: the owner and its action
 * controller, the movement target with its mark and radius, and the pending skill with its attack
 * target and target list. Nodes change it through the Write_ and Erase_ methods. Several getters
 * clean up as they read: attackTarget and skillMainlyTarget drop targets whose model is gone or
 * that are dead or asleep, and skillProto reloads or drops the prototype to match the stored id.
 * Initialize must be called before any method that reaches owner or its scene.
 */
using System.Collections.Generic;
using UnityEngine;
using PelnoTra.PFSM;
using Common;
using Database;
using GameLogic;
using PelroTo;

namespace PelnoTra.PetBT
{
	public class Blackboard
	{
		/// <summary>
		/// Flag values kept in the data table; Flag_Nil marks an erased flag.
		/// </summary>
		public const int Flag_Nil = -1;
		public const int Flag_False = 0;
		public const int Flag_True = 1;

        /// <summary>
        /// Data-table key for the object-interaction flag that hasSelectObjectHandled reads.
        /// </summary>
        public const int DT_Flag_InteractiveWithObject = 0;

		private Pet m_owner = null;
		private ActionCmdController m_controller;

		/// <summary>
		/// Set by the move checks while a chase is wanted; Action_MoveTo refuses to move once it is
		/// cleared.
		/// </summary>
		private bool m_moveMark = false;
		private Character m_moveTarget;		//移动状态目标
		private float m_radiusDistance = 0.0f;	//追踪角色目标的半径距离
		private Character m_prevTarget = null;

		private uint m_skillID;
		private SkillProtoClient m_skillProto;
		private bool m_autoAttack = false;
		private Character m_attackTarget;	//施法目标
		private Character m_skillMainlyTarget = null;		//技能主要释放目标
		private List<Character> m_skillTargets = new List<Character>();	//技能目标组

		/// <summary>
		/// Follow radii used by Action_MoveTo: the wide one while the pet is idle, the narrow one
		/// while it moves.
		/// </summary>
		public float MaxReplanDistance = 1.6f;
		public float MinReplanDistance = 0.2f;

		private Common.DataTable m_dataTable = new Common.DataTable();

		public Blackboard()
		{

		}

		public void Destory()
		{

		}

		public Pet owner { get { return m_owner; } }

		public ActionCmdController controller { get { return m_controller; } }

		public bool moveMark { get { return m_moveMark; } }

		public Character moveTarget { get { return m_moveTarget; } }

		public float radiusDistance { get { return m_radiusDistance; } }

		public Character prevTarget { get { return m_prevTarget; } }

        /// <summary>
        /// True only when the move target is the host, matched by code, and no attack target
        /// remains; reading attackTarget may itself clear a dead target first.
        /// </summary>
        public bool IsMoveToHost
        {
            get 
            {
                if (moveTarget != null && owner != null && owner.hostEntity != null
                    && moveTarget.code == owner.hostEntity.code && attackTarget == null)
                {
                    return true;
                }
                return false;
            }
        }

		public Character attackTarget
		{
			get
			{
				if (m_attackTarget != null)
				{
					//Pet目标
					if ( m_attackTarget.model == null || m_attackTarget.IsDeadOrSleep() )
					{
						Erase_AttackTarget();
					}
				}
				return m_attackTarget;
			}
		}

		public uint curUseSkill { get { return m_skillID; } }

		public SkillProtoClient skillProto 
		{ 
			get 
			{
                // A zero id with a leftover prototype clears it; a non-zero id reloads the
                // prototype from SkillManager when it is missing or belongs to another skill.
                if (m_skillID == 0 && m_skillProto != null)
                {
                    Erase_UseSkillProto();
                }
                else if(m_skillID != 0)
				{
					if (m_skillProto == null || m_skillID != m_skillProto.m_skillID)
					{
						m_skillProto = SkillManager.Instance.GetSkillProto(m_skillID);
					}
				}
				return m_skillProto; 
			} 
		}

		public bool autoAttack { get { return m_autoAttack; } }

		public Common.DataTable dataTable { get { return m_dataTable; } }

		public int hasSelectObjectHandled { get { return m_dataTable.Get<int>(DT_Flag_InteractiveWithObject); } }

		public void Initialize(Pet owner, ActionCmdController c)
		{
			m_owner = owner;
			m_controller = c;
		}

		#region Write Method
		//----moveTarget
		public void Write_MoveTo(Character target)
		{
			m_moveTarget = target;
		}

		//----ChaseOwner
		public void Erase_MoveTo()
		{
			m_moveTarget = null;
		}

		//----moveMark
		public void Write_MoveMark()
		{
			m_moveMark = true;
		}

		public void Erase_MoveMark()
		{
			m_moveMark = false;
		}

		//----followDistance
		public void Write_RadiusDistance(float f)
		{
			m_radiusDistance = f;
			// Negative radii are clamped to zero.
			if (m_radiusDistance < 0.0f)
			{
				m_radiusDistance = 0.0f;
			}
		}

		public void Erase_RadiusDistance()
		{
			m_radiusDistance = 0.0f;
		}

		//----interactiveFlag
		public void Write_SelectObjectHandleFlag(int flag)
		{
			m_dataTable.Set<int>(DT_Flag_InteractiveWithObject, flag);
		}

		public void Erase_SelectObjectHandleFlag()
		{
			m_dataTable.Set<int>(DT_Flag_InteractiveWithObject, Blackboard.Flag_Nil);
		}

		//----skillFlag
		public void Write_UseSkillID(uint id)
		{
			m_skillID = id;
			m_skillProto = SkillManager.Instance.GetSkillProto(id);
		}

		public void Erase_UseSkillID()
		{
			m_skillID = 0;
			m_skillProto = null;
		}

        public void Write_UseSkillProto(SkillProtoClient skillProto)
        {
			m_skillID = skillProto.m_skillID;
			m_skillProto = skillProto;
        }

		public void Erase_UseSkillProto()
		{
			m_skillID = 0;
			m_skillProto = null;
		}

		//----Auto Attack
		public void Write_AutoAttack()
		{
			m_autoAttack = true;
		}

		public void Erase_AutoAttack()
		{
			m_autoAttack = false;
		}

		//SkillTargets
		public Character skillMainlyTarget
		{
			get
			{
				if (m_skillMainlyTarget != null)
				{
					//宠物目标
					if (m_skillMainlyTarget.model == null || m_skillMainlyTarget.IsDeadOrSleep())
					{
						Erase_SkillTargets();
					}
				}
				return m_skillMainlyTarget;
			}
		}

		public List<Character> skillTargets { get { return m_skillTargets; } }

		public void Write_SkillTargets(Character target)
		{
            if (target != null)
            {
				// Writing the current main target again, matched by code, leaves the existing list
				// unchanged.
				if (m_skillMainlyTarget == null || m_skillMainlyTarget.code != target.code)
				{
					List<Character> tmpList = new List<Character>();
					tmpList.Add(target);
					Write_SkillTargets(tmpList);
				}
            }
		}

		public void Write_SkillTargets(uint target)
		{
			// The lookup by code is skipped only when both targets are set and the main target
			// already has that code.
			if(m_attackTarget == null || m_skillMainlyTarget == null || (m_skillMainlyTarget != null && m_skillMainlyTarget.code != (ulong)target) )
			{
				Character targetChar = owner.scene.Find<Character>((ulong)target);
				List<Character> tmp = new List<Character>();
                tmp.Add(targetChar);

				Write_SkillTargets(tmp);
			}
		}

		public void Write_SkillTargets(List<Character> targets)	
		{
			if (targets != null && targets.Count > 0)
			{
                // The old list is replaced, not merged, and the first entry becomes the main
                // target.
                Erase_SkillTargets();
                m_skillMainlyTarget = targets[0];
                if (m_skillMainlyTarget != null)
                {
                    // The main target also becomes the attack target, unless it is the owner
                    // itself.
                    if (m_skillMainlyTarget.code != owner.code)
                    {
                        if (attackTarget == null || m_skillMainlyTarget.code != attackTarget.code)
                        {
                            Write_AttackTarget(m_skillMainlyTarget);
                        }
                    }
                }
                for (int i = 0; i < targets.Count; i++)
                {
                    m_skillTargets.Add(targets[i]);
                }
			}
            else
            {
                // A null or empty list leaves every target unchanged and only logs an error.
                ULogFile.sharedInstance.LogErrorEx("RunningLog", "Combat--Write Skill Targets failed! skill id:{0}", skillProto == null ? 0 : skillProto.m_skillID);
			}
		}

		public void Erase_SkillTargets()
		{
			m_skillTargets.Clear();
            m_skillMainlyTarget = null;
		}

		//----m_attackTarget
		public void Write_AttackTarget(Character target)
		{
			// The owner is never stored as its own attack target; this check compares references,
			// not codes.
			if(m_attackTarget == null || (m_attackTarget != null && target != m_attackTarget) )
			{
				if (target != owner)
				{					
                    m_attackTarget = target;
				}
			}
		}

		public void Erase_AttackTarget()
		{
			m_attackTarget = null;
		}

		//----radiusCombatDis
		public void Write_RadiusCombatDistance(float factor = 1)
		{
			float r = 0.0f;
			// The factor scales the skill range; when CalculationSkillRange fails, the stored
			// radius stays as it was.
			if (CombatUtil.CalculationSkillRange(skillProto, skillMainlyTarget, factor, out r))
			{
				Write_RadiusDistance(r);
			}
		}

		public void Write_AttackCode(ulong code)
		{
			Write_AttackTarget(owner.scene.Find<Character>(code));
		}

        public void Erase_AttackCode()
		{
            m_attackTarget = null;
		}

		#endregion

		/// <summary>
		/// Clears the move target, the current skill and targets, and the data table; autoAttack,
		/// moveMark and the radius are kept.
		/// </summary>
		public void EraseAll()
		{
			Erase_MoveTo();
			EraseCurrCombat();
			m_dataTable.Clear();
		}

		/// <summary>
		/// Drops only the pending skill and its targets; EraseCombat also ends auto attack.
		/// </summary>
		public void EraseCurrCombat()
		{
			Erase_UseSkillID();
			Erase_AttackTarget();
			Erase_SkillTargets();
		}

		public void EraseCombat()
		{
			EraseCurrCombat();
			Erase_AutoAttack();
		}

		public void Write_PrevTarget(Character target)
		{
			m_prevTarget = target;
		}

		/// <summary>
		/// Reads through the cleaning getters, so a dead target counts as absent and is erased.
		/// </summary>
		public bool IsExistSkillTarget()
		{
			return (attackTarget != null) || (skillMainlyTarget != null);
		}
	}
}
