/*
 * Holds the delegate that OpenBag.ReadOne calls to load the needgold field, initialised to
 * OpenBag.onLoadComplexField_needgold and exposed read-only.
 */
using UnityEngine;
using Common;
using Common.Collections.Generic.Lit;
using UniLua;
using UniLuax;
namespace Database
{
    public class OpenBagEx
    {
        public delegate void LoadComplexField(OpenBag data, LuaDatabase.Query q);
		// The callback to load field needgold (int[2]).
		private static LoadComplexField OnLoadComplexField_needgold = new LoadComplexField(OpenBag.onLoadComplexField_needgold);
		public static LoadComplexField onLoadComplexField_needgold {
			get { return OnLoadComplexField_needgold; }
		}
    }
}
