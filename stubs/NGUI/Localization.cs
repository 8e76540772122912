// Stand-in for NGUI: Localization, the kit's list of known languages and the chosen one. Languages
// come from the first row of a "Localization" text asset (KEY,lang1,lang2,...); the choice is kept
// in player prefs.
using UnityEngine;

public static class Localization
{
    static string[] mLanguages;
    static bool mLoaded;
    static string mLanguage;

    public static string[] knownLanguages
    {
        get
        {
            if (!mLoaded)
            {
                mLoaded = true;
                TextAsset asset = Resources.Load("Localization") as TextAsset;
                if (asset != null && !string.IsNullOrEmpty(asset.text))
                {
                    string header = asset.text.Split('\n')[0].Trim();
                    string[] cols = header.Split(',');
                    if (cols.Length > 1)
                    {
                        mLanguages = new string[cols.Length - 1];
                        for (int i = 1; i < cols.Length; ++i) mLanguages[i - 1] = cols[i].Trim();
                    }
                }
            }
            return mLanguages;
        }
    }

    public static string language
    {
        get
        {
            if (string.IsNullOrEmpty(mLanguage))
            {
                string[] langs = knownLanguages;
                mLanguage = PlayerPrefs.GetString("Language", langs != null && langs.Length > 0 ? langs[0] : "English");
            }
            return mLanguage;
        }
        set
        {
            if (mLanguage != value)
            {
                mLanguage = value;
                PlayerPrefs.SetString("Language", value);
            }
        }
    }
}
