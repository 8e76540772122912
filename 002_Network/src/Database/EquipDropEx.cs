/*
 * Exposes a read-only static hook that EquipDrop.ReadOne calls, when it is set, with each new
 * EquipDrop and its Lua query.
 */
using UniLuax;
using UniLua;
using Common;

namespace Database
{
	public class EquipDropEx
	{
		// <wrap class{equipdrop}
		public delegate void LoadComplexField(EquipDrop data, LuaDatabase.Query q);
		static LoadComplexField OnLoadComplexField_DropSource;
		static public LoadComplexField onLoadComplexField_DropSource
		{
			get { return OnLoadComplexField_DropSource; }
		}
		// >
	}
}
