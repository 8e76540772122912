/*
 * Declares the LoadComplexField delegate for Rank rows and exposes, read-only, the static hook
 * that Rank.ReadOne calls for fresh_time when it is not null.
 */
using UniLua;
using Common.Collections.Generic.Lit;

namespace Database
{
    public class RankEx
    {
        private static LoadComplexField OnLoadComplexField_fresh_time;
        public static LoadComplexField onLoadComplexField_fresh_time
        {
            get
            {
                return OnLoadComplexField_fresh_time;
            }
        }

        public delegate void LoadComplexField(Database.Rank data, UniLuax.LuaDatabase.Query q);
    }
}
