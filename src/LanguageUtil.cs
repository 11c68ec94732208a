/*
 * Maps a language name to its enum value by an exact, case-sensitive match against the first 18
 * values; null or no match returns the default.
 */
using UnityEngine;

public class LanguageUtil
{
    public static TextMgr.Language StringToLanguage(string languageVal, TextMgr.Language defaultLanguage)
    {
        var language = defaultLanguage;
        if ( null != languageVal )
        {
            for (int i = 0; i < 18; i++)
            {
                TextMgr.Language cur = (TextMgr.Language) i;
                if ( cur.ToString() == languageVal )
                {
                    language = cur;
                    break;
                }
            }
        }
        return language;
    }
}
