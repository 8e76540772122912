using UnityEngine;
using Database;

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
		
		public static string GetText_S(LocaleTextDef_SideBarChat key)
		{
			return Instance.GetText((int)key);
		}
		
		public static string GetText_S(uint id)
		{
			return Instance.GetText((int)id);
		}
		
		/// <summary>
		/// A TextForMatType member used on its own holds a text key, as TextDef members do.
		/// </summary>
		public static string GetText_S(TextForMatType key)
		{
			return Instance.GetText((int)key);
		}
		
		public static string GetText_S(TextForMatType type, int id)
		{
			return GetText(type, id);
		}
		
		/// <summary>
		/// Text number id of the group type, held in the string table under the key
		/// "&lt;type&gt;_&lt;id&gt;"; an empty string when the table has none.
		/// </summary>
		public static string GetText(TextForMatType type, int id)
		{
			strings s = strings.Get(type.ToString() + "_" + id);
			return s != null ? s.text : string.Empty;
		}
		
		/// <summary>
		/// Text held in the string table under a named key; the key itself when it has none.
		/// </summary>
		public static string GetText(string key)
		{
			return Dataset.LocalizeChs(ref key);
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
