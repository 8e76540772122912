/*
 * Holds the loader delegates that PlayerDesc.ReadOne calls for its complex columns. The static
 * constructor binds them to PlayerDesc's internal helper methods. Each getter returns whatever its
 * field holds, and ReadOne skips any delegate that is null.
 */
using UniLua;
using UniLuax;
using Common.Collections.Generic.Lit;
using Common;


namespace Database
{
	public class PlayerDescEx
	{
		static public LoadComplexField onLoadComplexField_Equip
		{
			get { return OnLoadComplexField_Equip; }
		}

		static public LoadComplexField onLoadComplexField_BornSkill
		{
			get { return OnLoadComplexField_BornSkill; }
		}

		static public LoadComplexField onLoadComplexField_model
		{
			get { return OnLoadComplexField_model; }
		}




		/// <summary>
		/// A loader receives the row being built together with the query positioned on that row's
		/// table.
		/// </summary>
		public delegate void LoadComplexField(PlayerDesc data, LuaDatabase.Query q);

		private static PlayerDescEx.LoadComplexField OnLoadComplexField_Equip;

		private static PlayerDescEx.LoadComplexField OnLoadComplexField_BornSkill;

		private static PlayerDescEx.LoadComplexField OnLoadComplexField_model;





		/// <summary>
		/// Binds Equip to LoadComplexField_Equip. It binds model to LoadComplexField_CreateEquip,
		/// which fills Model from the "model" column.
		/// </summary>
		static PlayerDescEx()
		{
			PlayerDescEx.OnLoadComplexField_Equip = new PlayerDescEx.LoadComplexField(PlayerDesc.LoadComplexField_Equip);
			PlayerDescEx.OnLoadComplexField_model = new PlayerDescEx.LoadComplexField(PlayerDesc.LoadComplexField_CreateEquip);
		}









	}

}
