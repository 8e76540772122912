/*
 * Holds the loader that Achievecollection.ReadOne calls for the items array column. The static
 * constructor binds it to Achievecollection.LoadComplexField_items, and onLoadComplexField_items
 * only exposes it for reading.
 */
using Common.Collections.Generic.Lit;

namespace Database
{
    /// <summary>\~chinese
    /// 成就收集
    /// </summary>
    /// \~ \ingroup Database
    public class AchievecollectionEx {

        private static LoadComplexField OnLoadComplexField_items;

        static AchievecollectionEx()
        {
            OnLoadComplexField_items = new LoadComplexField (Achievecollection.LoadComplexField_items);
        }

        #region complex fields onLoadComplexField handles
        /// \~ 
        public delegate void LoadComplexField(Achievecollection data, UniLuax.LuaDatabase.Query q);

        public static LoadComplexField onLoadComplexField_items
        {
            get { return OnLoadComplexField_items; }
        }

        #endregion

    }
}
