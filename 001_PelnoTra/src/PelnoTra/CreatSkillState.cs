/*
 * Holds one factory delegate per skill state type, so a caller can build a state object for a
 * Skill without a switch over its kind. Each closed type CreatSkillState<T> has its own _invoke
 * field. The static constructor assigns the delegates for twelve concrete states, and each
 * delegate simply constructs that state around the given Skill. Callers read invoke for the state
 * type they want and call it with the Skill. For a T outside those twelve, the constructor leaves
 * invoke null.
 */
using Network.Messages;

namespace PelnoTra
{
    internal static class CreatSkillState<T> where T : SkillState
    {
        #region 技能状态

        /// <summary>
        /// Per-T slot: CreatSkillState&lt;Melee&gt;._invoke and
        /// CreatSkillState&lt;Spell&gt;._invoke are separate static fields, one for each closed
        /// generic type.
        /// </summary>
        internal static System.Func<Skill, T> _invoke;

        /// <summary>
        /// Runs once for each closed type, and every run writes all twelve slots. Touching any one
        /// of them fills the whole table, because writing another type's slot triggers that type's
        /// constructor too.
        /// </summary>
        static CreatSkillState()
        {
            CreatSkillState<Cycle>._invoke = (Skill s) => {
                return new Cycle(s);
            };
            CreatSkillState<Guide>._invoke = (Skill s) => {
                return new Guide(s);
            };
            CreatSkillState<ImmediateMelee>._invoke = (Skill s) => {
                return new ImmediateMelee(s);
            };
            CreatSkillState<Melee>._invoke = (Skill s) => {
                return new Melee(s);
            };
            CreatSkillState<Missile>._invoke = (Skill s) => {
                return new Missile(s);
            };
            CreatSkillState<MultTarget>._invoke = (Skill s) => {
                return new MultTarget(s);
            };
            CreatSkillState<Spell>._invoke = (Skill s) => {
                return new Spell(s);
            };
            CreatSkillState<Sprint>._invoke = (Skill s) => {
                return new Sprint(s);
            };
            CreatSkillState<SputterMissile>._invoke = (Skill s) => {
                return new SputterMissile(s);
            };
            CreatSkillState<SubInstant>._invoke = (Skill s) => {
                return new SubInstant(s);
            };
            CreatSkillState<Traction>._invoke = (Skill s) => {
                return new Traction(s);
            };
            CreatSkillState<TransformModel>._invoke = (Skill s) => {
                return new TransformModel(s);
            };
        }

        /// <summary>
        /// Read-only view of this T's slot; the delegate is null unless T is one of the twelve
        /// types assigned above.
        /// </summary>
        public static System.Func<Skill, T> invoke
        {
            get { return _invoke; }
        }

        #endregion
    }
}
