/*
 * Wraps Unity PlayerPrefs in typed save and load helpers, each keyed by the name of a
 * GamePlayerSettings value through ToString. Every save stores the value and then calls
 * PlayerPrefs.Save so it is written at once. The _CN pair runs strings through a StringUtils
 * conversion on save and the reverse conversion on load, so a value saved with one must be read
 * back with the other.
 */
using Common;
using UnityEngine;
/// <summary>
/// use playerpref save game data
/// 
/// </summary>
public class PlayerSetting
{
	public PlayerSetting()
	{
	}

	//save value
	public static void SavePlayerSettings(GamePlayerSettings key, float fValue)
	{
		PlayerPrefs.SetFloat( key.ToString() , fValue);
		PlayerPrefs.Save();
	}
	
	public static void SavePlayerSettings(GamePlayerSettings key, int iValue)
	{
		PlayerPrefs.SetInt( key.ToString() , iValue);
		PlayerPrefs.Save();
	}
	
	public static void SavePlayerSettings(GamePlayerSettings key, string sValue)
	{		
		PlayerPrefs.SetString( key.ToString() , sValue);
		PlayerPrefs.Save();
	}
	
	public static void SavePlayerSettings_CN(GamePlayerSettings key, string sValue)
	{
		string save = StringUtils.WordToUnicode(sValue);
		PlayerPrefs.SetString( key.ToString() , save);	
		PlayerPrefs.Save();
	}
	
	//get value	
	public static float GetPlayerSettings_float(GamePlayerSettings key)
	{
		float f_temp = 0.0f;
		// PlayerPrefs returns 0 for a key that was never saved, so a missing setting and a stored
		// 0 look the same.
		f_temp = PlayerPrefs.GetFloat(key.ToString());
		return f_temp;
	}
	
	public static int GetPlayerSettings_int(GamePlayerSettings key)
	{
		int temp = 0;
		temp = PlayerPrefs.GetInt(key.ToString());
		return temp;
	}
	
	public static string GetPlayerSettings_str(GamePlayerSettings key)
	{
		string temp = string.Empty;
		// An unsaved key yields an empty string.
		temp = PlayerPrefs.GetString(key.ToString());        
		return temp;
	}
	
	public static string GetPlayerSettings_CN(GamePlayerSettings key)
	{
		string str = string.Empty;
		str = StringUtils.UnicodeToWord(PlayerPrefs.GetString(key.ToString()));
		return str;
	}
}
