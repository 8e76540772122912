/*
 * Holds the hooks that Skill.ReadOne calls after reading a record's plain fields: nine static
 * delegate slots, each behind a get-only property. Only the Effects slot gets a delegate,
 * Skill.LoadComplexField; the others stay null, so ReadOne skips them.
 */
namespace Database
{
	public class SkillEx
	{
		// auto generated
        public delegate void LoadComplexField(Skill data, UniLuax.LuaDatabase.Query q);

		static LoadComplexField OnLoadComplexField_SkillEx;
		public static LoadComplexField onLoadComplexField_SkillEx { get { return OnLoadComplexField_SkillEx; } }

		static LoadComplexField OnLoadComplexField_DamagePlus;
		public static LoadComplexField onLoadComplexField_DamagePlus { get { return OnLoadComplexField_DamagePlus; } }

		/// <summary>
		/// Bound when SkillEx's static fields are initialized; the property has no setter, so this
		/// is the only assignment and ReadOne's Effects check always passes.
		/// </summary>
		static LoadComplexField OnLoadComplexField_Effects = new LoadComplexField(Skill.LoadComplexField);
		public static LoadComplexField onLoadComplexField_Effects { get { return OnLoadComplexField_Effects; } }

		static LoadComplexField OnLoadComplexField_TriggerSkill;
		public static LoadComplexField onLoadComplexField_TriggerSkill { get { return OnLoadComplexField_TriggerSkill; } }

		static LoadComplexField OnLoadComplexField_ChannalBuff;
		public static LoadComplexField onLoadComplexField_ChannalBuff { get { return OnLoadComplexField_ChannalBuff; } }

		static LoadComplexField OnLoadComplexField_DamageMultiply;
		public static LoadComplexField onLoadComplexField_DamageMultiply { get { return OnLoadComplexField_DamageMultiply; } }

		static LoadComplexField OnLoadComplexField_TriggerChance;
		public static LoadComplexField onLoadComplexField_TriggerChance { get { return OnLoadComplexField_TriggerChance; } }

		static LoadComplexField OnLoadComplexField_AutoSkillCondition;
		public static LoadComplexField onLoadComplexField_AutoSkillCondition { get { return OnLoadComplexField_AutoSkillCondition; } }

		static LoadComplexField OnLoadComplexField_SkillData;
		public static LoadComplexField onLoadComplexField_SkillData { get { return OnLoadComplexField_SkillData; } }

		// end of auto generated
	}
}
