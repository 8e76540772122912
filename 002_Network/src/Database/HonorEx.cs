/*
 * Exposes, through read-only static properties, delegates that all share one signature taking an
 * Honor record and a LuaDatabase.Query. The private fields hold the delegates and the getters only
 * hand back what those fields contain. The static constructor binds the Assassin, Paladin, Wizard
 * and SoulReaper fields to Honor's static methods of the same names.
 */
namespace Database
{
	public class HonorEx
	{
		/// <summary>
		/// Signature shared by every delegate here: the record being filled plus the query it is
		/// read from.
		/// </summary>
		public delegate void LoadComplexField(Honor data, UniLuax.LuaDatabase.Query q);

		private static HonorEx.LoadComplexField OnLoadComplexField_Assassin;

		private static HonorEx.LoadComplexField OnLoadComplexField_Paladin;

		private static HonorEx.LoadComplexField OnLoadComplexField_SoulReaper;

		private static HonorEx.LoadComplexField OnLoadComplexField_Wizard;

		private static HonorEx.LoadComplexField OnLoadComplexField_newplayer_2;

		private static HonorEx.LoadComplexField OnLoadComplexField_newplayer_1;

		private static HonorEx.LoadComplexField OnLoadComplexField_Mechanic;

		public static HonorEx.LoadComplexField onLoadComplexField_Assassin
		{
			get
			{
				return HonorEx.OnLoadComplexField_Assassin;
			}
		}

		public static HonorEx.LoadComplexField onLoadComplexField_Paladin
		{
			get
			{
				return HonorEx.OnLoadComplexField_Paladin;
			}
		}

		public static HonorEx.LoadComplexField onLoadComplexField_SoulReaper
		{
			get
			{
				return HonorEx.OnLoadComplexField_SoulReaper;
			}
		}

		public static HonorEx.LoadComplexField onLoadComplexField_Wizard
		{
			get
			{
				return HonorEx.OnLoadComplexField_Wizard;
			}
		}

		public static HonorEx.LoadComplexField onLoadComplexField_newplayer_2
		{
			get
			{
				return HonorEx.OnLoadComplexField_newplayer_2;
			}
		}

		public static HonorEx.LoadComplexField onLoadComplexField_newplayer_1
		{
			get
			{
				return HonorEx.OnLoadComplexField_newplayer_1;
			}
		}

		public static HonorEx.LoadComplexField onLoadComplexField_Mechanic
		{
			get
			{
				return HonorEx.OnLoadComplexField_Mechanic;
			}
		}

		/// <summary>
		/// Runs once before any static member is first used, so the getters see these bindings
		/// without an explicit setup call.
		/// </summary>
		static HonorEx()
		{
			HonorEx.OnLoadComplexField_Assassin = new HonorEx.LoadComplexField(Honor.LoadComplexField_Assassin);
			HonorEx.OnLoadComplexField_Paladin = new HonorEx.LoadComplexField(Honor.LoadComplexField_Paladin);
			HonorEx.OnLoadComplexField_Wizard = new HonorEx.LoadComplexField(Honor.LoadComplexField_Wizard);
			HonorEx.OnLoadComplexField_SoulReaper = new HonorEx.LoadComplexField(Honor.LoadComplexField_SoulReaper);
		}
	}
}
