using UnityEngine;
using Database;
using GameLogic.GameHellper;

namespace Locale
{
	/// <summary>
	/// Thin lookup over the localized string table; the static forms go through the singleton
	/// instance.
	/// </summary>
	public class TextManager : Singleton<TextManager>
	{
		public static string GetText_S(int id)
		{
			return Instance.GetText(id);
		}
		
		public static string GetText_S(TextDef key)
		{
			return Instance.GetText(key);
		}
		
		/// <summary>
		/// TextDef values are used directly as string ids, so reordering the enum changes which
		/// text is returned.
		/// </summary>
		public string GetText(TextDef key)
		{
			return GetText((int)key);
		}
		
		public string GetText(int id)
		{
			return Dataset.LocalizeString(id);
		}
		
		public string GetTextConfirm() { return GetText(TextDef.personality_confirm); }
		
		public string GetTextCancel() { return GetText(TextDef.D_4); }
	}
}
