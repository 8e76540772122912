/*
 * Holds the current and starting UI language. SetLanguage saves a new choice to PlayerPrefs and
 * updates only the current one, so doesLanguageChanged reports a switch.
 */
using UnityEngine;
using Common;

namespace Database
{
public static class Localize
{
 	public static string KLanguagePrefsKey = "language_prefs_key";
    public static LanguageType _curLan = LanguageType.rus;
    /// <summary>
    /// Initialised from _curLan, which is declared first and so already holds rus.
    /// </summary>
    public static LanguageType _oriLan = _curLan;

	public static bool doesLanguageChanged
	{
		get
		{
			return !(_oriLan == _curLan);
		}
	}

	public static bool SetLanguage(LanguageType lan)
	{
		// Returns false and writes nothing when the language is unchanged.
		if (lan == _curLan)return false;

		PlayerPrefs.SetInt(KLanguagePrefsKey, (int)lan);
		PlayerPrefs.Save(); 
			 
		_curLan = lan;

		return true;
	}

	public static LanguageType language
	{
		get { return _curLan; }
	}
 	 
	public static LanguageType orignal
	{
		get { return _oriLan; }  
	}

}
}
