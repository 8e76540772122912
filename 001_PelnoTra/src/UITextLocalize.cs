/*
 * Loads a tab-separated text table whose first row names the languages and whose later rows each
 * hold one text per language, keyed by row number. It builds two tables: for each language, a
 * lookup from text to key, and from each key, the text in every language. Localizing a UI object
 * looks up each label's current text in the source language and swaps in the target language's
 * text for the same key. The static entry points share one lazily created instance, and
 * AddChineseText adds rows for new Chinese texts.
 */
using Common;
using Common.CsvFile;
using Database;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using COMM = Common;
using Object = UnityEngine.Object;

public class UITextLocalize
{
	static public readonly string LocalizePath = COMM.FileUtils.ASSETSPATH + "/Database/_Localize.txt";

    /// <summary>
    /// Shared instance, made on first use by the static entry points.
    /// </summary>
    protected static UITextLocalize s_uiLocalizeTool = null;

    public delegate void DelegateLogInfo( string info );
    /// <summary>
    /// Receives warnings such as duplicate or missing texts; when it is null they are dropped.
    /// </summary>
    public DelegateLogInfo LogDelegate;

    public const char KSplitCh = '\t';
    public const string KLocalizeEx = ".txt";
    const string ChineseTxt = "Chinese";
	private bool m_isLoadedUIText;

    /// <summary>
    /// Returns null when the file is missing and an empty array for a file of 3 bytes or fewer.
    /// Each row's text goes through DecodeEscape with one reused builder, which is emptied by
    /// setting Length to 0 before each row.
    /// </summary>
    private string[] ReadAllLines( string file )
    {
        if ( File.Exists( file ) == false ) { return null; }
        List<string> listLine = new List<string>();

        using ( FileStream fs = new FileStream( file, FileMode.Open, FileAccess.Read ) )
        {
            var len = fs.Seek( 0, SeekOrigin.End );
            if ( len > 3 )
            {
                fs.Seek( 0, SeekOrigin.Begin );
                CsvRow row = new CsvRow(2);
                StringBuilder stringBuilder = new StringBuilder(128);

                using ( CsvFileReader reader = new CsvFileReader( fs ) )
                {
                    row.Clear();
                    while ( reader.ReadRow( row ) )
                    {
                        stringBuilder.Length = 0;
                        var line = COMM.StringUtils.DecodeEscape(row.LineText, stringBuilder);
                        listLine.Add( line );
                    }
                }
            }
        }

        return listLine.ToArray();
    }

    /// <summary>
    /// Maps a language name to a lookup from that language's text to its row key; when a text is
    /// duplicated, the first row keeps the key.
    /// </summary>
    private Dictionary<string, Dictionary<string, int>> m_languagesToKey = new Dictionary<string, Dictionary<string, int>>();
    /// <summary>
    /// Maps a row key to a lookup from language name to text. Every loaded row has an entry for
    /// every header language, empty when its column is missing.
    /// </summary>
    private Dictionary<int, Dictionary<string, string>> m_texts = new Dictionary<int, Dictionary<string, string>>();
    private List<string> m_languages = new List<string>();

    public UITextLocalize()
    {
        InitLocalize();
    }

    /// <summary>
    /// Rebuilds all three tables from the file and sets the loaded flag only if the file exists.
    /// Otherwise the tables stay empty and the flag stays false, so the static Localize retries.
    /// This runs from the constructor, where LogDelegate is still null, so duplicate warnings from
    /// the first load are dropped.
    /// </summary>
    private void InitLocalize()
    {
        m_languages.Clear();
        m_languagesToKey.Clear();
        m_texts.Clear();
        
		if ( File.Exists( LocalizePath ) )
        {
            string[] lines = File.ReadAllLines( LocalizePath, Encoding.UTF8 );

            int chineseIndex = 1;
            if ( lines.Length > 0 )
            {
                List<string> temp = ParseLocalizeCVSLine( ref lines[ 0 ] );
                m_languages = temp;
                for ( int j = 0; j < temp.Count; j++ )
                {
                    if ( temp[ j ].Equals( ChineseTxt ) )
                    {
                        chineseIndex = j;
                        break;
                    }
                }
            }

            for ( int i = 1; i < lines.Length; i++ )
            {
                List<string> result = ParseLocalizeCVSLine( ref lines[ i ] );

                // The key is the file's line index, so the first text row is key 1.
                int key = i;
                for ( int j = 0; j < m_languages.Count; j++ )
                {
                    string language = m_languages[ j ];
                    Dictionary<string, int> lanKey = null;
                    if ( m_languagesToKey.TryGetValue( language, out lanKey) == false )
                    {
                        lanKey = new Dictionary<string, int>();
                        m_languagesToKey.Add( language, lanKey );
                    }

                    Dictionary<string, string> texts = null;
                    if ( m_texts.TryGetValue( key, out texts ) == false )
                    {
                        texts = new Dictionary<string, string>();
                        m_texts[ key ] = texts;
                    }

                    if ( j < result.Count )
                    {
                        // Every double quote is removed, including any left inside a field.
                        string text = result[ j ].Replace( "\"", string.Empty );
                        texts[ language ] = text;
                        // Empty texts are not indexed, so an empty label never matches a row.
                        if ( text.Length > 0 )
                        {
                            if ( lanKey.ContainsKey( text ) )
                            {
                                AddInfo( language + " has repeat text: " + text );
                            }
                            else { lanKey.Add( text, key ); }
                        }
                    }
                    else
                    {
                        texts[ language ] = string.Empty;
                    }
                }
            }
			
			m_isLoadedUIText = true;
        }
        else
        {
            Debug.LogError( "Count found file:" + LocalizePath );
        }
    }

    /// <summary>
    /// Splits on tabs that lie outside double quotes. A field longer than 3 characters wrapped in
    /// quotes loses the outer pair, so a quoted ab gives ab. A line ending in a tab gets a trailing
    /// empty field only while fewer fields than languages were found: a, tab, b, tab with three
    /// languages gives a, b and an empty string.
    /// </summary>
    private List<string> ParseLocalizeCVSLine( ref string line )
    {
        List<string> result = new List<string>();

        int last = 0;
        bool isString = false;

        for ( int i = 0; i < line.Length; i++ )
        {
            if ( line[ i ] == '"' ) { isString = !isString; }

            if ( line[ i ] == KSplitCh && !isString )
            {
                string word = line.Substring( last, i - last );
                if ( word.Length > 3 && word[ 0 ] == '"' && word[ word.Length - 1 ] == '"' ) { word = word.Substring( 1, word.Length - 2 ); }
                result.Add( word );
                last = i + 1;
            }
        }

        if ( last < line.Length )
        {
            string word = line.Substring( last, line.Length - last );
            if ( word.Length > 3 && word[ 0 ] == '"' && word[ word.Length - 1 ] == '"' ) { word = word.Substring( 1, word.Length - 2 ); }
            result.Add( word );
        }
        else if ( last == line.Length && result.Count < m_languages.Count )
        {
            result.Add( string.Empty );
        }

        return result;
    }

    public Dictionary<string, Dictionary<string, int>> languagesToKey
    {
        get { return m_languagesToKey; }
    }

    public Dictionary<int, Dictionary<string, string>> texts
    {
        get { return m_texts; }
    }

    public List<string> languages
    {
        get { return m_languages; }
    }

    /// <summary>
    /// Stores each newline as a backslash followed by n and drops carriage returns, matching how
    /// label texts are looked up. A known text returns its existing key. Otherwise the new key
    /// starts at the row count plus 1 and skips used keys, so with keys 1 to 5 and 7 present it
    /// tries 7, then takes 8. A new row holds only the Chinese text.
    /// </summary>
    public int AddChineseText( string text )
    {
        text = text.Replace( "\n", "\\n" );
        text = text.Replace( "\r", string.Empty );

        int key = -1;
        Dictionary<string, int> lanKey = null;
        if ( m_languagesToKey.TryGetValue( ChineseTxt, out lanKey ) == false )
        {
            lanKey = new Dictionary<string, int>();
            m_languagesToKey.Add( ChineseTxt, lanKey );
        }
        if ( lanKey.TryGetValue( text, out key ) == false )
        {
            // New key is the first row key after the existing rows that is not already in use.
            key = m_texts.Count + 1;
            while ( m_texts.ContainsKey( key ) ) { key++; }
            lanKey.Add( text, key );

            Dictionary<string, string> texts = new Dictionary<string, string>();
            m_texts.Add( key, texts );
            texts.Add( ChineseTxt, text );
        }
        return key;
    }

    /// <summary>
    /// Also searches inactive children. A label whose normalized text has a key but no non-empty
    /// target text is logged and left unchanged, yet still makes the result true; false means no
    /// label matched any row.
    /// </summary>
    private bool Localize( System.Collections.Generic.Dictionary<string, int> lanKey, ref string toLanguage, GameObject prefab )
    {
        bool success = false;
        UILabel[] labels = prefab.GetComponentsInChildren<UILabel>( true );
        for ( int l = 0; l < labels.Length; ++l )
        {
            int key = -1;
            string text = labels[ l ].text.Replace( "\n", "\\n" ).Replace( "\r", string.Empty );
            if ( text.Length > 0 && lanKey.TryGetValue( text, out key ) )
            {
                System.Collections.Generic.Dictionary<string, string> texts = null;

                if ( m_texts.TryGetValue( key, out texts ) )
                {
                    string result = string.Empty;
                    if ( texts.TryGetValue( toLanguage, out result ) && result.Length > 0 )
                    {
                        // Turns the stored backslash-n pairs back into real newlines.
                        labels[ l ].text = result.Replace( "\\n", "\n" );
                    }
                    else
                    {
                        AddInfo( prefab.name + " Not find text " + labels[ l ].text + " by " + toLanguage );
                    }
                    success = true;
                }
            }
        }

        return success;
    }

    private void AddInfo( string info )
    {
        if ( LogDelegate != null ) { LogDelegate( info ); }
    }

    /// <summary>
    /// Fails, logging only the source language, when the source has no lookup or the target is not
    /// a header language.
    /// </summary>
    public bool Localize( string fromLanguage, string toLanguage, GameObject ui )
    {
        Dictionary<string, int> lanKey = null;
        m_languagesToKey.TryGetValue( fromLanguage, out lanKey );

        if ( lanKey == null || m_languages.Exists( lan => lan == toLanguage ) == false )
        {
            AddInfo( "Error. not found resource language" + fromLanguage );
            return false;
        }

        return Localize( lanKey, ref toLanguage, ui );
    }

    /// <summary>
    /// Always translates from the Chinese column into the given language.
    /// </summary>
    public static bool LocalizeFromChinese( LanguageType to_lan , GameObject ui)
    {
        if (s_uiLocalizeTool == null)
        {
            s_uiLocalizeTool = new UITextLocalize();
        }
        string from_lan = GetLanuage(LanguageType.LAN_SimplifiedChinese);
        string to_lanstr = GetLanuage(to_lan);
        return s_uiLocalizeTool.Localize(from_lan,to_lanstr,ui);
    }

    /// <summary>
    /// Maps a language to its header column name; Simplified Chinese and any value not listed map
    /// to Chinese.
    /// </summary>
    private static string GetLanuage( LanguageType lan )
    {
        switch (lan)
        {
            case LanguageType.LAN_TraditionalChinese:
                return "Traditional";
            case LanguageType.LAN_English:
                return "English";
            case LanguageType.LAN_Thai:
                return "Thai";
            case LanguageType.LAN_Russian:
                return "Russian";
            case LanguageType.LAN_USEnglish:
                return "American";
            case LanguageType.LAN_Korean:
                return "Korean";
            case LanguageType.LAN_Japanese:
                return "Japanese";
            case LanguageType.LAN_Vietnamese:
                return "Vietnam";
            case LanguageType.LAN_SimplifiedChinese:
            default:
                return ChineseTxt;
        }
    }
    /// <summary>
    /// Acts only when a Transform is given and Database.Localize reports a language change. It
    /// reloads the table if an earlier load failed, then translates from the original language to
    /// the current one.
    /// </summary>
    public static bool Localize( Transform ui )
    {	
        if ( ui != null && Database.Localize.doesLanguageChanged )
        {
            if ( s_uiLocalizeTool == null )
            {
                s_uiLocalizeTool = new UITextLocalize();
            }
			else if (!s_uiLocalizeTool.m_isLoadedUIText)
			{
				s_uiLocalizeTool.InitLocalize();
			}

            string fromLan = GetLanuage( Database.Localize.orignal );
            string toLan = GetLanuage( Database.Localize.language );

            return s_uiLocalizeTool.Localize( fromLan, toLan, ui.gameObject );
        }
        return false;
    }
}
