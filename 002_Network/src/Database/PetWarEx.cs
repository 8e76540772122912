/*
 * Holds the three loader delegates that PetWar.ReadOne calls for its array columns. The static
 * constructor binds each delegate to the matching PetWar method, and the delegates are exposed
 * only through getters.
 */
using UniLua;
using UniLuax;
using Common.Collections.Generic.Lit;
using Common;


namespace Database
{
	public class PetWarEx
	{
		static public LoadComplexField onLoadComplexField_monster
		{
			get { return OnLoadComplexField_monster; }
		}

		static public LoadComplexField onLoadComplexField_gift_1
		{
			get { return OnLoadComplexField_gift_1; }
		}

		static public LoadComplexField onLoadComplexField_monstericon
		{
			get { return OnLoadComplexField_monstericon; }
		}




		/// <summary>
		/// A loader receives the row being built together with the query positioned on that row's
		/// table.
		/// </summary>
		public delegate void LoadComplexField(PetWar data, LuaDatabase.Query q);

		private static PetWarEx.LoadComplexField OnLoadComplexField_monster;

		private static PetWarEx.LoadComplexField OnLoadComplexField_gift_1;

		private static PetWarEx.LoadComplexField OnLoadComplexField_monstericon;





		/// <summary>
		/// Runs on the first access to any getter, which happens inside ReadOne, so the delegates
		/// are already bound before the first row is read.
		/// </summary>
		static PetWarEx()
		{
			PetWarEx.OnLoadComplexField_gift_1 = new PetWarEx.LoadComplexField(PetWar.onLoadComplexField_gift_1);
			PetWarEx.OnLoadComplexField_monster = new PetWarEx.LoadComplexField(PetWar.onLoadComplexField_monster);
			PetWarEx.OnLoadComplexField_monstericon = new PetWarEx.LoadComplexField(PetWar.onLoadComplexField_monstericon);
		}









	}

}
