/*
 * Holds the three loaders that Achievement.ReadOne calls for the goal_kill, titleid and reward
 * array columns. The static constructor binds each to the matching LoadComplexField method of
 * Achievement on first use of the type. The properties only return them, so the loaders cannot be
 * replaced from outside. ReadOne still checks each for null before calling it.
 */
using Common.Collections.Generic.Lit;

namespace Database
{
    /// <summary>\~chinese
    /// 成就
    /// </summary>
    /// \~ \ingroup Database
    public class AchievementEx {

        private static LoadComplexField OnLoadComplexField_goal_kill;
        private static LoadComplexField OnLoadComplexField_titleid;
        private static LoadComplexField OnLoadComplexField_reward;

        static AchievementEx()
        {
            OnLoadComplexField_reward = new LoadComplexField (Achievement.LoadComplexField_reward);
            OnLoadComplexField_goal_kill = new LoadComplexField (Achievement.LoadComplexField_goal_kill);
            OnLoadComplexField_titleid = new LoadComplexField (Achievement.LoadComplexField_titleid);
        }

        #region complex fields onLoadComplexField handles
        /// \~ 
        public delegate void LoadComplexField(Achievement data, UniLuax.LuaDatabase.Query q);

        public static LoadComplexField onLoadComplexField_goal_kill
        {
            get { return OnLoadComplexField_goal_kill; }
        }

        public static LoadComplexField onLoadComplexField_titleid
        {
            get { return OnLoadComplexField_titleid; }
        }

        public static LoadComplexField onLoadComplexField_reward
        {
            get { return OnLoadComplexField_reward; }
        }

        #endregion

    }
}
