/*
 * Holds three optional static hooks of one delegate type, which SweepingDrop.ReadOne calls, when
 * non-null, to fill extra fields from a row's query. Each hook is exposed through a read-only
 * property over its own private field.
 */
using Common;
using UniLua;
using UniLuax;

namespace Database
{
    public class SweepingDropEx
    {
        public delegate void LoadComplexField(SweepingDrop data, LuaDatabase.Query q);

        private static LoadComplexField OnLoadComplexField_golden;
        public static LoadComplexField onLoadComplexField_golden
        { get { return OnLoadComplexField_golden; } }

        private static LoadComplexField OnLoadComplexField_purple;
        public static LoadComplexField onLoadComplexField_purple
        { get { return OnLoadComplexField_purple; } }

        private static LoadComplexField OnLoadComplexField_gold;
        public static LoadComplexField onLoadComplexField_gold
        { get { return OnLoadComplexField_gold; } }
    }
}
