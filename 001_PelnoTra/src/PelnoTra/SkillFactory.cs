/*
 * Builds runtime Skill objects from SkillProtoClient prototypes and keeps pools of spare skills
 * and skill states so they can be reused. Create looks up the prototype through SkillManager and
 * takes a spare pooled Skill or constructs a new one. It then attaches SkillState objects chosen
 * from the skill's type, class, misc value, missile settings and effect list, and each state is
 * also drawn from a per-type pool. DestorySkill returns states to their pools, and returns the
 * skill to its pool once every state reports spare. Both pools are emptied when the scene signals
 * a quit to login.
 */
using System;
using System.Collections.Generic;
using Common;

namespace PelnoTra
{
	public static class SkillFactory
	{
		private const int maxCount = 100;
		/// <summary>
		/// Pre-incremented in GenInstanceId, so generated ids start at 1; 0 stays free because the
		/// public Create treats an overwriteInstId of 0 as a request for a new id.
		/// </summary>
		private static uint InstanceIdGen = 0;

		public delegate Skill CreateFunc(uint instId, SkillProtoClient skillDef);

		/// <summary>
		/// Constructors added by Register, keyed by the simple name of the constructor's return
		/// type; Dictionary.Add throws if the same type name is registered twice.
		/// </summary>
		private static Dictionary<string,CreateFunc> m_createFuncs = new Dictionary<string,CreateFunc>();
		/// <summary>
		/// Pool of skills handed back through UninitializeSkill. An entry is not removed when it is
		/// reused, because GetNewSkill chooses by the isSpare flag; the list can therefore hold
		/// idle and active skills at the same time.
		/// </summary>
		private static List<Skill> m_skillList = new List<Skill>();
		/// <summary>
		/// Per-type state pools keyed by exact runtime type, so a pooled state is found again only
		/// by GetSkillState for that same type, never for a base or derived type.
		/// </summary>
		private static Common.Collections.Generic.Lit.Dictionary<Type, List<SkillState>> m_skillStateListDic = new Common.Collections.Generic.Lit.Dictionary<Type, List<SkillState>>();

		static SkillFactory()
		{
			Game.Sig.scene.slot_QuitToLogin += OnQuitLogin;
		}

		private static uint GenInstanceId()
		{
			 return ++InstanceIdGen;
		}

		public static void Register<T>(Func<uint,SkillProtoClient,T> func) where T : Skill
		{
			m_createFuncs.Add(func.Method.ReturnType.Name, (uint i, SkillProtoClient s) => {return func(i, s);});
		}

		/// <summary>
		/// Reuses the first spare skill in the pool by re-initialising it in place with the new id
		/// and prototype; a new Skill is constructed only when no entry is spare.
		/// </summary>
		private static Skill GetNewSkill(uint instId, SkillProtoClient skillDef)
		{
			Skill newSkill = null;
			//优先取技能中闲置的技能来用
			for(int i = 0; i < m_skillList.Count; ++i){
				Skill tmp = m_skillList[i];
				if (tmp.isSpare) {
					tmp.Initialize(instId, skillDef);
					newSkill = tmp;
					break;
				}
			}

			if (newSkill == null) {
				newSkill = new Skill(instId, skillDef);
			}
			return newSkill;
		}

		/// <summary>
		/// Searches the typeof(T) pool for a spare state and re-initialises it for the given skill.
		/// A missing or empty pool, or a pool with no spare entry, falls through to
		/// CreatSkillState&lt;T&gt;.invoke.
		/// </summary>
		private static T GetSkillState<T>(Skill skill) where T : SkillState
		{
			T newSkillState = null;
			List<SkillState> list = null;
			//试图从m_skillStateListDic获取指定类型的技能状态
			if (m_skillStateListDic.TryGetValue(typeof(T), out list) && list != null && list.Count > 0) {
				for (int i = 0; i < list.Count; ++i) {
					SkillState skillState = list[i];
					if (skillState.isSpare) {
						//优先把技能转成T类型
						newSkillState = skillState as T;
						if (newSkillState != null) {
							newSkillState.Initialize(skill);
							break;
						}
					}
				}
			}

			if (newSkillState == null) {
				newSkillState = CreatSkillState<T>.invoke(skill);
			}
			return newSkillState;
		}

		/// <summary>
		/// States are attached in a fixed order: a Spell state for Spell-type skills, then a Sprint
		/// state if any listed effect has EffectType 5 (only the first such effect counts), then at
		/// most one state from the else-if chain, where the first matching test wins. For example,
		/// a Guide skill with a non-empty m_absorbSfx gets Traction even if it also has a missile
		/// effect.
		/// </summary>
		private static Skill Create(uint instId, SkillProtoClient skillDef)
		{
			//创建技能，若技能中有技能状态列表则添加至新技能
			Skill newSkill = GetNewSkill(instId, skillDef);

			if (skillDef.m_skillType == SkillType.Spell) {
				SkillState spell = GetSkillState<Spell>(newSkill);
				newSkill.InsertState(spell);
			}
			var skill = Database.Skill.Get((int)skillDef.m_skillID);
			if (skill != null && skill.Effects != null) {				
				for (int i = 0; i < skill.Effects.GetArrayCount(); i++) {					
					var effect = Database.SkillEffect.Get(skill.Effects.Get<int>(i));
					if (effect != null && effect.EffectType == 5) {
						SkillState sprint = GetSkillState<Sprint>(newSkill);
						newSkill.InsertState(sprint);
						break;
					}
				}
			}
			if (skillDef.m_skillType == SkillType.SubInstant) {
				SkillState subInstant = GetSkillState<SubInstant>(newSkill);
				newSkill.InsertState(subInstant);
			} else if (skillDef.m_skillType == SkillType.Guide) {
				if (!String.IsNullOrEmpty(skillDef.m_absorbSfx)) {
					SkillState guide = GetSkillState<Traction>(newSkill);
					newSkill.InsertState(guide);
				} else {
					SkillState guide = GetSkillState<Guide>(newSkill);
					newSkill.InsertState(guide);
				}
			} else if (skillDef.m_skillClass == SkillClass.Transform) {
				SkillState transform = GetSkillState<TransformModel>(newSkill);
				newSkill.InsertState(transform);
			} else if (skillDef.m_misc == 1) {
				SkillState repeat = GetSkillState<Cycle>(newSkill);
				newSkill.InsertState(repeat);
			} else if (!String.IsNullOrEmpty(skillDef.m_missileSfx)) {
				SkillState missile = null;
				if(skillDef.m_skillMissileSfxMode == 0)
				{
					missile = GetSkillState<Missile>(newSkill);
				}
				else if(skillDef.m_skillMissileSfxMode == 1)
				{
					missile = GetSkillState<SputterMissile>(newSkill);
				}
				else if(skillDef.m_skillMissileSfxMode == 2)
				{
					missile = GetSkillState<MultTarget>(newSkill);
				}
				newSkill.InsertState(missile);
			} else if (skillDef.m_globalCD != -1 && !String.IsNullOrEmpty(skillDef.m_action)) {
				// Melee needs both a global cooldown other than -1 and an action name; a skill
				// with no action falls through to ImmediateMelee whatever its cooldown is.
				SkillState melee = GetSkillState<Melee>(newSkill);
				newSkill.InsertState(melee);
			} else if (String.IsNullOrEmpty(skillDef.m_action)) {
				SkillState immediateMelee = GetSkillState<ImmediateMelee>(newSkill);
				newSkill.InsertState(immediateMelee);
			}

			return newSkill;
		}

		/// <summary>
		/// Returns null when SkillManager has no prototype for skillId. A non-zero overwriteInstId
		/// is used unchanged as the instance id, while 0 draws a fresh id from GenInstanceId.
		/// </summary>
		public static Skill Create(uint skillId, uint overwriteInstId = 0)
		{
			//使用skillId获取SkillProto
			SkillProtoClient skillDef = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
			if (skillDef != null) {
				uint instId = (overwriteInstId == 0) ? GenInstanceId() : overwriteInstId;
				Skill skill = Create(instId, skillDef);
				return skill;
			}

			return null;
		}

		/// <summary>
		/// Uninitialises every state, and only states whose Uninitialize returns true go back to
		/// their type pool. It then hands the skill to UninitializeSkill, which pools the skill
		/// only if every state now reports isSpare.
		/// </summary>
		public static void DestorySkill(Skill skill)
		{
			if (skill != null) {
				List<SkillState> stateList = skill.statesList;
				if(stateList != null && stateList.Count >0)
				{
					for (int i = 0; i < stateList.Count; ++i) {
						SkillState state = stateList[i];
						if (state.Uninitialize()) {
							AddSkillState(state);
						}
					}
				}
				UninitializeSkill(skill);
			}
		}

		/// <summary>
		/// Returns early while any attached state is not spare, so such a skill is neither
		/// uninitialised nor pooled.
		/// </summary>
		public static void UninitializeSkill(Skill skill)
		{
			if (skill != null) {
				for (int i = 0; i < skill.statesList.Count; ++i) {
					if (!skill.statesList[i].isSpare) {
						return;
					}
				}
				skill.Uninitialize();

				// The size test runs before the add, so the pool can reach maxCount + 1 entries:
				// at 100 entries one more is added, and at 101 none are.
				if (m_skillList.Count <= maxCount && !m_skillList.Contains(skill)) {
					m_skillList.Add(skill);
				}
			}
		}

		/// <summary>
		/// The first state of a type creates that type's list. After that, duplicates are skipped
		/// and the same size cap as the skill pool applies.
		/// </summary>
		public static void AddSkillState(SkillState state)
		{
			//获取技能状态类型（用于判断是不是T类型）
			Type stateType = state.GetType();
			//获取技能状态列表
			List<SkillState> skillList = null;
			//如果存在T类型的技能状态列表则添加，不存在则创建后添加
			if (m_skillStateListDic.TryGetValue(stateType, out skillList)) {
				if (skillList.Count <= maxCount && !skillList.Contains(state)) {
					skillList.Add(state);
				}
			} else {
				skillList = new List<SkillState>();
				skillList.Add(state);
				m_skillStateListDic.Add(stateType, skillList);
			}
		}

		private static void OnQuitLogin()
		{
			ClearAll ();
		}

		private static void ClearAll()
		{
			if (m_skillList != null) {
				m_skillList.Clear ();
			}
			if (m_skillStateListDic != null) {
				m_skillStateListDic.Clear ();
			}
		}
	}
}
