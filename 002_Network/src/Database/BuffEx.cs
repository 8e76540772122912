/*
 * Holds the loaders that Buff.ReadOne calls for its four array fields, one delegate per field,
 * each set to a Buff.LoadComplex method.
 */
using UnityEngine;
using Common;
using UniLuax;

using Database;

namespace Database
{
	public class BuffEx {
		public delegate void LoadComplexField(Buff data, LuaDatabase.Query q);

		/// <summary>
		/// These are assigned only in the static constructor and exposed through getters with no
		/// setter, so each stays pointed at its Buff method.
		/// </summary>
		private static LoadComplexField OnLoadComplexField_BuffDuration;
		private static LoadComplexField OnLoadComplexField_Property;
		private static LoadComplexField OnLoadComplexField_DamagePlus;
		private static LoadComplexField OnLoadComplexField_DamageMultiply;
		static BuffEx()
		{
			OnLoadComplexField_Property = Buff.LoadComplexProperty;
			OnLoadComplexField_DamagePlus = Buff.LoadComplexDamagePlus;
			OnLoadComplexField_DamageMultiply = Buff.LoadComplexDamageMultiply;
			OnLoadComplexField_BuffDuration = Buff.LoadComplexBuffDuration;
		}
		public static LoadComplexField onLoadComplexField_BuffDuration {get { return OnLoadComplexField_BuffDuration; }}
		public static LoadComplexField onLoadComplexField_Property {get { return OnLoadComplexField_Property; }}
		public static LoadComplexField onLoadComplexField_DamagePlus {get { return OnLoadComplexField_DamagePlus; }}
		public static LoadComplexField onLoadComplexField_DamageMultiply {get { return OnLoadComplexField_DamageMultiply; }}
	}
}
