using UniLua;

namespace Database
{
	/// <summary>
	/// Holds the complex-field loaders that Mount.ReadOne checks.
	/// </summary>
	public class MountEx
	{
		public delegate void LoadComplexField(Mount data, UniLuax.LuaDatabase.Query q);
		
		// ----- static methods {{{
		
		static LoadComplexField OnLoadComplexField_Speed;
		
		// ----- static methods }}}
		
		// ----- static properties {{{
		
		/// <summary>
		/// 得到 onLoadComplexField_Speed
		/// </summary>
		public static LoadComplexField onLoadComplexField_Speed { get { return OnLoadComplexField_Speed; } }
		
		// ----- static properties }}}
		
		static MountEx() {
			// Reading the property from Mount.ReadOne triggers this initializer, so the Speed hook
			// is set before the first row is read.
			OnLoadComplexField_Speed = new LoadComplexField(Mount.onLoadComplexField_Speed);
		}
	}
}
