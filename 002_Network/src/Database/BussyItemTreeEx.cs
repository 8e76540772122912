/*
 * Supplies the loader BussyItemTree.ReadOne calls for its type array, set once in the static
 * constructor to BussyItemTree.onLoadComplexField_type.
 */
using UnityEngine;
using Common;
using UniLuax;

using Database;

namespace Database
{
	public class BussyItemTreeEx {
		public delegate void LoadComplexField(BussyItemTree data, LuaDatabase.Query q);

		private static LoadComplexField OnLoadComplexField_type;
		static BussyItemTreeEx()
		{
			OnLoadComplexField_type = BussyItemTree.onLoadComplexField_type;
		}
		public static LoadComplexField onLoadComplexField_type {get { return OnLoadComplexField_type; }}
	}
}
