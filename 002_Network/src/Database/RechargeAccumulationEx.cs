/*
 * Declares the LoadComplexField delegate for RechargeAccumulation rows and a read-only static hook
 * bound at start to RechargeAccumulation.OnLoadComplexField_item_1, which ReadOne invokes to fill
 * reward.
 */
using UniLua;
using Common.Collections.Generic.Lit;

namespace Database
{
    public class RechargeAccumulationEx
    {
        private static LoadComplexField OnLoadComplexField_item_1 = new LoadComplexField(Database.RechargeAccumulation.OnLoadComplexField_item_1);
        public static LoadComplexField onLoadComplexField_item_1
        {
            get
            {
                return OnLoadComplexField_item_1;
            }
        }

        public delegate void LoadComplexField(Database.RechargeAccumulation data, UniLuax.LuaDatabase.Query q);
    }
}
