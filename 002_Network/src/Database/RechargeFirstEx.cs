/*
 * Declares the LoadComplexField delegate for RechargeFirst rows and a read-only static hook bound
 * at start to RechargeFirst.OnLoadComplexField_item_1, which RechargeFirst.ReadOne calls to fill
 * reward.
 */
using UniLua;
using Common.Collections.Generic.Lit;

namespace Database
{
    public class RechargeFirstEx
    {
        private static LoadComplexField OnLoadComplexField_item_1 = new LoadComplexField(Database.RechargeFirst.OnLoadComplexField_item_1);
        public static LoadComplexField onLoadComplexField_item_1
        {
            get
            {
                return OnLoadComplexField_item_1;
            }
        }

        public delegate void LoadComplexField(Database.RechargeFirst data, UniLuax.LuaDatabase.Query q);
    }
}
