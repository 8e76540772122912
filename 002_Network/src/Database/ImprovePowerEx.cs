/*
 * Holds one delegate, bound once in the static constructor to
 * ImprovePower.LoadComplexField_allParameter and returned by a read-only static property.
 */
namespace Database
{
	public class ImprovePowerEx
	{
		public delegate void LoadComplexField(ImprovePower data, UniLuax.LuaDatabase.Query q);

		private static ImprovePowerEx.LoadComplexField OnLoadComplexField_allParameter;

		public static ImprovePowerEx.LoadComplexField onLoadComplexField_allParameter
		{
			get
			{
				return ImprovePowerEx.OnLoadComplexField_allParameter;
			}
		}

		static ImprovePowerEx()
		{
			ImprovePowerEx.OnLoadComplexField_allParameter = new ImprovePowerEx.LoadComplexField(ImprovePower.LoadComplexField_allParameter);
		}
	}
}
