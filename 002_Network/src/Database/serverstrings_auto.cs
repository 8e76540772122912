/*
 * Loads the "serverstrings" dataset, whose rows are keyed by string and carry an integer id and
 * chs text, and expands server messages that refer to these rows. Localize finds
 * control-character-delimited segments, innermost first, and replaces each one with the result of
 * LocalizePart. LocalizePart resolves a leading number through Get(int) to a format string and
 * fills it with the remaining parts, each of which may itself be a reference. Get(int) turns a
 * numeric id into the row's string key through a map built once by CacheKey, then uses the same
 * load-and-cache path as Get(string). ParseNotice picks the current language's section out of a
 * tagged notice.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Collections.Generic.Lit;
using UniLuax;
using UniLua;
using Common;
#pragma warning disable 109
#pragma warning disable 162

namespace Database
{
public class ServerStrings
{
    private const string DBName = "serverstrings";
private string m_chs = string.Empty;

private static System.Collections.Generic.Dictionary<int, string> m_idstr2int;

/// <summary>
/// Loads every row to map its id field to its string key. When two rows share an id, the first one
/// is kept and the repeat is logged. m_ids[i] is the same entry as keys[i], because GetKeys(false)
/// returns the cached list itself.
/// </summary>
protected static void CacheKey ()
{
	ServerStrings.m_idstr2int = new System.Collections.Generic.Dictionary<int,string> ();
	List<string> keys = ServerStrings.GetKeys (false, null);
	for (int i=0; i<keys.Count; i++)
	{
		ServerStrings serverString = ServerStrings.Get (keys[i]);
		if (serverString != null)
		{
			if (!ServerStrings.m_idstr2int.ContainsKey (serverString.id))
			{
				ServerStrings.m_idstr2int.Add (serverString.id, ServerStrings.m_ids[i]);
			}
			else
			{
				Debug.LogError ("Repeat serverstring id " + serverString.id);
			}
		}
	}
}

/// <summary>
/// Builds the map on first use, and only while it is null; ClearCache and Reload leave it in place.
/// Unknown ids return null.
/// </summary>
public static ServerStrings Get (int id)
{
    if (ServerStrings.m_idstr2int == null) ServerStrings.CacheKey ();

	string key;
	if (ServerStrings.m_idstr2int.TryGetValue(id, out key))
	{
		return ServerStrings.Get (key);
	}
	return null;
}

/// <summary>
/// Char 127 opens a segment and char 11 closes it. Open positions are kept as a stack, so each
/// close pairs with the latest open. The substring passed on keeps the opening char and drops the
/// closing one. Example: "\x7F12\b\x7F7\x0B\x0B": the inner "\x7F7" becomes the chs of row 7, say
/// "Gold". Then "\x7F12\bGold" formats row 12's chs, say "Got {0}", giving "Got Gold".
/// </summary>
public static string Localize (string from)
{	
	char LZ_OPEN = (char)127;
	char LZ_CLOSE = (char)11;
	
	string src = from;	

	try
	{
		List<Op> ops = new List<Op> ();	

		int i = 0;
		while (i < from.Length)
		{
			if (from[i] == LZ_OPEN)
			{							    	
				Op op = new Op ();
				op.sp = i;
				ops.Add (op);
			}
			else if (from[i] == LZ_CLOSE)
			{
				// A close with no pending open is logged and then skipped as ordinary text.
				if (ops.Count > 0)
				{
					Op op = ops[ops.Count-1];
					
					op.ep = i;
					string temp = LocalizePart (from.Substring (op.sp, op.ep - op.sp));

					from = from.Remove (op.sp, op.ep - op.sp + 1);
					from = from.Insert (op.sp, temp);
					
					// Scanning restarts at the segment start so the inserted text is rescanned
					// while outer segments are still open. Once none are open, scanning restarts
					// at temp.Length.
					i = op.sp;
					ops.Remove (op);
					
					if (ops.Count == 0) 
					{
						i = temp.Length;
					}
					continue;
				}
				else
				{
					Common.ULogFile.sharedInstance.Log ("Error format: {0}", src);
				}
			}
			++i;
		}
	}
	catch (System.Exception ecp)
	{
		Common.ULogFile.sharedInstance.Log ("Parse serverstring error: {0} \r\n {1}", 
			src, 
			UnityEngine.StackTraceUtility.ExtractStringFromException (ecp));
	}

	// Also runs on a string left partly processed by an exception, and on a whole string that has
	// no markers.
	return LocalizePart (from);
}

/// <summary>
/// Handles three forms: parts split by backspace, a char-27 prefix, or a char-127 prefix. When
/// nothing resolves, or any step throws, the input is returned unchanged.
/// </summary>
protected static string LocalizePart (string from)
{
	char SPLIT_MARK = '\b';
	char LZ_OPEN = (char)127;
	char LZ2_OPEN = (char)27;
	
	string ret = from;

	try
	{
		if (!string.IsNullOrEmpty (from))
		{
			string [] parts = from.Split (new char[]{SPLIT_MARK}, from.Length);                  
			if (parts.Length > 1)
			{
				int idx = int.MinValue;                    
				// The first char of the first part is dropped as the opening marker, and the rest
				// must parse as an integer row id.
				string sub = parts[0].Substring (1);
				if (int.TryParse (sub, out idx))
				{
				    ServerStrings str = Get (idx);
                    if (str != null && !string.IsNullOrEmpty(str.chs))
					{
						string format = str.chs;                       
						string[] args = new string[parts.Length - 1];
						for (int i=1; i<parts.Length; ++i)
						{
							// A char-27 argument goes to Dataset.LocalizeChs. A char-127 argument
							// that parses as a number becomes that row's chs, or the raw part when
							// the row is missing. Anything else is passed through as it stands.
							if (parts[i].Length > 0 && parts[i][0] == LZ2_OPEN)
							{
								string argText = parts[i].Substring(1);
                                args[i-1] = Dataset.LocalizeChs(ref argText);
								continue;
							}                           
							else if (parts[i].Length > 0 && parts[i][0] == LZ_OPEN)
							{
								string argText = parts[i].Substring(1);
                                int subIndex = 0;
                                if (int.TryParse(argText, out subIndex))
                                {
                                    string temp = string.Empty;
                                    ServerStrings strTemp = Get(subIndex);
                                    temp = strTemp != null ? strTemp.chs : parts[i];

                                    // Only for row 209: when its first argument refers to rows 210
                                    // to 214, the text comes from TextManager via RankNameDic
                                    // instead.
                                    if (idx == 209 && i == 1)
                                    {
                                        if (subIndex >= 210 && subIndex <= 214)
                                        {
                                            temp = Locale.TextManager.GetText_S(RankNameDic(subIndex));
                                        }
                                    }

                                    args[i - 1] = temp;
                                    continue;
                                }
							}                           
							args[i-1] = parts[i];
						}
						// string.Format throws when the format uses more placeholders than there
						// are arguments. The catch then logs it and keeps the unformatted input.
						ret = string.Format(format, args);
					}                   
				}
			}
            else if (from.Length > 0 && from[0] == LZ2_OPEN)
            {
                string sub = from.Substring(1);
                ret = Dataset.LocalizeChs(ref sub);
            }
            else if (from.Length > 0 && from[0] == LZ_OPEN)
            {
                string sub = from.Substring(1);
                int subIndex = 0;
                if (int.TryParse(sub, out subIndex))
                {
                    ServerStrings str = Get(subIndex);
                    ret = str != null ? str.chs : from;
                }
                else if (sub.Length > 0 && sub[0] == LZ2_OPEN)
                {
                    sub = sub.Substring(1);
                    ret = Dataset.LocalizeChs(ref sub);
                }
            }
		}
	}
	catch (System.Exception)
	{
		Common.ULogFile.sharedInstance.Log ("Localize {0} failed", from);
	}
	return ret;
}
/// <summary>
/// Position of one pending segment; ep stays -1 until its close is found.
/// </summary>
private class Op
{                        
	public int sp = -1;
	public int ep = -1;
}

/// <summary>
/// Built once and holds nine open/close tag pairs. Pair i is at indexes 2i and 2i+1 and is taken as
/// LanguageType i.
/// </summary>
private static string[] lanFlag;

/// <summary>
/// For each language, takes the first open tag and the first close tag after it, stores the body
/// and removes the whole tagged block from src. Example: "A&lt;eng&gt;Hi&lt;/eng&gt;B" returns "Hi"
/// when the current language is LanguageType 2, and "AB" otherwise. A null src throws inside, so
/// the catch logs it and returns src.
/// </summary>
public static string ParseNotice(string src)
{    
    string lan = string.Empty;
    try
    {
        if (lanFlag == null)
        {
            lanFlag = new string[] { "<chs>", "</chs>", "<cht>", "</cht>", "<eng>", "</eng>", "<tha>", "</tha>", "<rus>", "</rus>", "<kor>", "</kor>", "<jpn>", "</jpn>", "<enu>", "</enu>", "<vietnam>", "</vietnam>" };
        }

        System.Collections.Generic.Dictionary<LanguageType, string> dic = new System.Collections.Generic.Dictionary<LanguageType, string>();

        for (int i = 0; i < 9; i++)
        {
            int curl = i * 2;
            int sp = src.IndexOf(lanFlag[curl]);
            if (sp >= 0)
            {
                int ep = src.IndexOf(lanFlag[curl + 1], sp);
                // A close tag placed before the open tag leaves that language's block in the text.
                if (ep > sp)
                {
                    dic.Add((LanguageType)i, src.Substring(sp + lanFlag[curl].Length, ep - sp - lanFlag[curl].Length));
                    src = src.Remove(sp, ep - sp + lanFlag[curl + 1].Length);
                }
            }
        }

        if (dic.TryGetValue(Database.Localize.language, out lan)) 
            return lan;

        return src;     
    }
    catch (System.Exception ex)
    {
        Common.ULogFile.sharedInstance.Log(ex.ToString());
        Common.ULogFile.sharedInstance.Log(src);
        lan = src;
    }        
    return lan;
}

/// <summary>
/// Called only with 210 to 214 from LocalizePart; any other value falls back to rankNameRus1.
/// </summary>
static Locale.TextDef RankNameDic(int serID)
{
    switch (serID)
    {
        case 210:
            return Locale.TextDef.rankNameRus9;
        case 211:
            return Locale.TextDef.rankNameRus4;
        case 212:
            return Locale.TextDef.rankNameRus2;
        case 213:
            return Locale.TextDef.rankNameRus1;
        case 214:
            return Locale.TextDef.rankNameRus5;
        default:
            return Locale.TextDef.rankNameRus1;
    }
}

/// <summary>
/// Format or plain text, decoded from UTF-8 by ReadOne. Empty when the row has none, which
/// LocalizePart treats as unresolved.
/// </summary>
public string chs { get { return m_chs; } }
		
private int m_id = default(int);

		
/// <summary>
/// Numeric id read from the row itself, separate from the string dataset key. Get(int) looks rows
/// up by this value.
/// </summary>
public int id { get { return m_id; } }
private static List<string> m_ids = default(List<string>);
private static Common.Collections.Generic.Lit.Dictionary<string, ServerStrings> m_idCache = new Common.Collections.Generic.Lit.Dictionary<string, ServerStrings>();

public static string DbName { get { return DBName; } }
public static Common.Collections.Generic.Lit.Dictionary<string, ServerStrings> idCacheData { get { return m_idCache; } }
public static void Touch() { }

/// <summary>
/// Runs on first use of the type and loads the dataset; Touch exists only to trigger this.
/// </summary>
static ServerStrings()
{

    if (LuaDatabase.sharedInstance.Load(DBName))
        DBLoadedItems.MarkAutoLoaded(DBName, typeof(ServerStrings));
}

public static bool EnsureLoaded() { return LuaDatabase.sharedInstance.Load(DBName); }
public static bool Load() { return LuaDatabase.sharedInstance.Load(DBName); }
public static bool IsLoaded() { return LuaDatabase.sharedInstance.IsLoaded(DBName); }
public static bool Unload() { return LuaDatabase.sharedInstance.Unload(DBName); }
/// <summary>
/// Clears cached rows and keys but not the numeric-id map built by CacheKey.
/// </summary>
public static bool Reload() { var reload = LuaDatabase.sharedInstance.Reload(DBName); ClearCache(); return reload; }

/// <summary>
/// Same as the integer-keyed tables, but LuaTable_sForEach visits string keys. Returns the number
/// of table rows cached.
/// </summary>
public static int CacheAll()
{
    ClearCache();
    var db = LuaDatabase.sharedInstance;
    var L = db.GetLuaState();
    var top = db.GetLuaTop();
    try
    {
        db.PushDataset(DBName);
        LuaDatabase.LuaTable_sForEach(L, (_L, id) =>
        {
            
            using (var q = db.CreateQuery(-1))
            {
                var one = ServerStrings.ReadOne(q, id);
                                if (one != null)
                                    m_idCache.Add(id, one);
            }
        });
    }
    finally
    {
        // Restores the Lua stack even if a row throws.
        db.SetLuaTop(top);
    }
    return m_idCache.Count;
}

public static void ClearCache()
{
    m_idCache.Clear();
    m_ids = null;
}

public static int Sweep(bool force = false)
{
    return 0;
}

/// <summary>
/// When sort is false the cached list itself is returned, and CacheKey relies on that. A sorted
/// request gets a copy.
/// </summary>
public static List<string> GetKeys(bool sort = false, System.Comparison<string> pred = null)
{
    if (m_ids == null)
        m_ids = LuaDatabase.sharedInstance.GetDatasetSKeys(DBName, sort, pred, true);

    var keys = m_ids;

    if (sort)
    {
        int count = m_ids.Count;
        keys = new List<string>(count);
        for (int i = 0; i < count; ++i)
            keys.Add(m_ids[i]);
        if (pred == null) keys.Sort();
        else keys.Sort(pred);
    }
    return keys;
}

/// <summary>
/// The key argument is not stored; m_id comes from the row's own "id" field.
/// </summary>
private static ServerStrings ReadOne(LuaDatabase.Query q, string id)
{
    if(q.IsTable())
    {
        var data = new ServerStrings();

        data.m_chs = Dataset.DecodeFromUtf8(q.RawGetString("chs"));
        data.m_id = q.RawGetInt("id");


        return data;
    }
    return null;
}

/// <summary>
/// A hit returns the shared instance. A miss pushes the value, removes it if it is not a table, and
/// otherwise caches the parsed row.
/// </summary>
public static ServerStrings Get(string id)
{
    ServerStrings data = null;
    if (m_idCache.TryGetValue(id, out data))
        return data;

    var db = LuaDatabase.sharedInstance;
    var index = db.PushDatasetValue(DBName, id);
    var _L = db.GetLuaState();
    if(!_L.IsTable(index))
    {
        _L.Remove(index);
        return null;
    }

    using(var q = db.CreateQuery(index))
    {
        data = ReadOne(q, id);
        if (data != null)
        {
            m_idCache.Add(id, data);
            return data;
        }
    }
    return null;
}
}
}
