/*
 * Loads a translation table for each supported language when the single static instance is
 * created. Strings are looked up by key in the table for the language PrefMgr reports as current.
 * Each language also records its resource suffix and whether it uses Latin script. After loading,
 * each table's keys are compared with the reference table in both directions, and gaps are logged
 * when text debugging is on. Get returns the translation formatted with its arguments, or the key
 * itself when the current table lacks it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Debug = UnityEngine.Debug;

public class TextMgr
{
    //! An enum for languages.
    /*!
      This enum defines the language used in the activity.
    */
    public enum Language
    {
        English,
        French,
        Norwegian,
        Swedish,
        Spanish,
        Korean,
        Italian,
        Portuguese,
        Danish,
        German,
        Russian,
        ChineseSimplified,
        ChineseTraditional,
        Finnish,
        Dutch,
        Basque,
        Estonian,
        Turkish,
        /// <summary>
        /// Max gets no dictionary, so looking it up throws KeyNotFoundException.
        /// </summary>
        Max
    }

    private Dictionary<TextMgr.Language, Dictionary<string, string>> m_Dictionaries = new Dictionary<TextMgr.Language, Dictionary<string, string>>();
    private Dictionary<TextMgr.Language, string> m_DictExtension = new Dictionary<TextMgr.Language, string>();
    /// <summary>
    /// Defaults to true; Korean, Russian, both Chinese variants and Turkish are loaded as false.
    /// </summary>
    private Dictionary<TextMgr.Language, bool> m_DictIsLatin = new Dictionary<TextMgr.Language, bool>();

    /// <summary>
    /// Private, so m_Inst is the only instance. Loading the same language twice would make
    /// Dictionary.Add throw.
    /// </summary>
    private TextMgr()
    {
        LoadDictionary(TextMgr.Language.English, "en-US");
        LoadDictionary(TextMgr.Language.French, "fr-FR");
        LoadDictionary(TextMgr.Language.Norwegian, "no-NO");
        LoadDictionary(TextMgr.Language.Swedish, "sv-SE");
        LoadDictionary(TextMgr.Language.Spanish, "es-ES");
        LoadDictionary(TextMgr.Language.Korean, "ko-KR", false);
        LoadDictionary(TextMgr.Language.Italian, "it-IT");
        LoadDictionary(TextMgr.Language.Portuguese, "pt-PT");
        LoadDictionary(TextMgr.Language.Danish, "da-DK");
        LoadDictionary(TextMgr.Language.German, "de-DE");
        LoadDictionary(TextMgr.Language.Russian, "ru-RU", false);
        LoadDictionary(TextMgr.Language.ChineseSimplified, "zh-CN", false);
        LoadDictionary(TextMgr.Language.ChineseTraditional, "zh-TW", false);
        LoadDictionary(TextMgr.Language.Finnish, "fi-FI");
        LoadDictionary(TextMgr.Language.Dutch, "nl-NL");
        LoadDictionary(TextMgr.Language.Basque, "eu-ES");
        LoadDictionary(TextMgr.Language.Estonian, "et-EE");
        LoadDictionary(TextMgr.Language.Turkish, "tr-TR", false);
        // Runs after every load so that all tables are present for the comparison.
        CheckDictionaries();

    }

    /// <summary>
    /// Created during static initialization, so all language resources load the first time TextMgr
    /// is used.
    /// </summary>
    static public TextMgr m_Inst = new TextMgr();
    /// <summary>
    /// Keys already reported missing; each unknown key is logged once per run.
    /// </summary>
    static List<string> m_LUnknownKey = new List<string>();

    private void CheckDictionaries()
    {

        // The table at index 0 serves as the reference for all the others.
        Dictionary<string, string>[] DictsTab = new List<Dictionary<string, string>>(m_Dictionaries.Values).ToArray();

        for (int i = 1; i < DictsTab.Length; i++)
        {

            // The first call finds keys table i lacks; the second finds keys that only table i
            // has.
            CompareDictionaries(DictsTab[0], DictsTab[i]);
            CompareDictionaries(DictsTab[i], DictsTab[0]);

        }
    }

    private void CompareDictionaries(Dictionary<string, string> _Dico1,
                                     Dictionary<string, string> _Dico2)
    {

        foreach (string Key in _Dico1.Keys)
        {
            if (!_Dico2.ContainsKey(Key))
            {
                string DicoName = "Unknown Dico";

                // The message names the table lacking the key through that table's own
                // LanguageName entry, if it has one.
                if (_Dico2.ContainsKey("LanguageName"))
                {
                    DicoName = _Dico2["LanguageName"];
                }

                if (PrefMgr.m_DebugText)
                {
                    Debug.LogError("Dictionary " + DicoName + " missing key " + Key);

                }
            }
        }

    }

    public Dictionary<string, string> GetDictionary(TextMgr.Language _Language)
    {
        return m_Dictionaries[_Language];
    }

    static public string GetExtension(TextMgr.Language _Language)
    {
        return m_Inst.m_DictExtension[_Language];
    }


    static string GetParametrisedWord(string _Key)
    {
        Dictionary<string, string> CurrentDict = m_Inst.GetDictionary(PrefMgr.GetCurrentLanguage());

        // A missing key returns the key itself so the caller still gets text.
        if (!CurrentDict.ContainsKey(_Key))
        {
            if (!m_LUnknownKey.Contains(_Key))
            {
                Debug.Log("Localization : Key unknown : " + _Key);
                m_LUnknownKey.Add(_Key);
            }

            return _Key;
        }

        return CurrentDict[_Key];
    }

    static public string Get(string _Key, params object[] _Args)
    {
        string ParamElt = GetParametrisedWord(_Key);

        // Without a translation, the key itself becomes the format string. A placeholder with no
        // matching argument makes string.Format throw FormatException.
        return string.Format(ParamElt, _Args);
    }

    private void LoadDictionary(TextMgr.Language _Language, string _extensionName, bool _IsLatin = true)
    {
        // The suffix is appended to a fixed resource path prefix; for example, fr-FR loads the
        // resource whose name ends in _fr-FR.
        m_Dictionaries.Add(_Language, Parse("Languages/DragonBox_" + _extensionName));
        m_DictExtension.Add(_Language, _extensionName);
        m_DictIsLatin.Add(_Language, _IsLatin);
    }


    private Dictionary<string, string> Parse(string resourceName)
    {
        // Resources.Load takes a path relative to a Resources folder, without a file extension.
        TextAsset txt = (TextAsset)Resources.Load(resourceName);
        if (txt.text == null)
            Debug.LogError("No text found for resource: " + resourceName);
        return TranslationParser.parse(txt.text);
    }

    static public bool IsLatinLanguage(TextMgr.Language _Language)
    {
        return m_Inst.m_DictIsLatin[_Language];
    }
}
