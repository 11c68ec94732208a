/*
 * A singleton that selects a named level-design set and reads its text files from the matching
 * Resources folder. Each lookup builds a fresh map from key to folder loader. The selected key is
 * normally m_DirLevelDesign, set by SetLevelDesignOrDefault or NextLevelDesign. While practice is
 * switched on, the practice set overrides it without touching that field, so SwitchToDefault
 * restores the earlier choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataMgr
{
    private GameDataMgr()
    {
    }

    public static GameDataMgr Instance
    {
        get { return m_Instance; }
    }

    private static readonly GameDataMgr m_Instance = new GameDataMgr();

    private string m_DirLevelDesign;

    private interface LevelDesignLoader
    {
        string ReadFileText(string _Filename);
    }

    private class ResourceLevelDesignLoader : LevelDesignLoader
    {
        private readonly string m_Folder;

        internal ResourceLevelDesignLoader(string _Folder)
        {
            m_Folder = _Folder;
        }

        /// <summary>
        /// Loads the TextAsset at folder/filename, for example LevelDB2/ChapterBk.
        /// </summary>
        public string ReadFileText(string _Filename)
        {
            string filepath = m_Folder + "/" + _Filename;
            TextAsset loadedText = (TextAsset) Resources.Load(filepath);
            return loadedText.text;
        }
    }

    public string ReadChapterBkText()
    {
        return ReadFileText("ChapterBk");
    }

    public string ReadChapterText(string _Filename)
    {
        return ReadFileText(_Filename);
    }

    /// <summary>
    /// Practice is never stored as the base set; it maps to AppDB2. An unknown key falls back to
    /// AppDB2, and then to index 0.
    /// </summary>
    public void SetLevelDesignOrDefault(string _Current)
    {
        if (_Current == "Practice")
        {
            _Current = "AppDB2";
        }

        IList<string> keys = GetLevelDesignLoadersKeys();
        int idx = FindIdx(keys, _Current);
        if (idx == -1)
        {
            idx = FindIdx(keys, DefaultLevelDesignLoaderKey());
        }

        if (idx == -1)
        {
            idx = 0;
        }

        string next = keys[idx];
        SetDirLevelDesign(next);
    }

    public List<string> GetLevelDesignLoadersKeys()
    {
        return new List<string>(GetLevelDesignLoaders().Keys);
    }

    /// <summary>
    /// Advances past the selected key, skipping Practice and wrapping. With keys in insertion
    /// order, AppDB2 is index 1, so the next index 2 is Practice; it skips to 3 and wraps to 0,
    /// giving AppStore. While practice is on, the stored key changes but reads still use Practice.
    /// </summary>
    public string NextLevelDesign()
    {

        string current = SelectedLevelDesignLoaderKey();
        IList<string> keys = GetLevelDesignLoadersKeys();
        int idx = FindIdx(keys, current);
        int nextIdx = idx + 1;
        // The practice set is never a base set, so it is skipped.
        if (nextIdx < keys.Count && keys[nextIdx] == m_DirBonusLevelDesign)
        {
            nextIdx++;
        }
        if (nextIdx >= keys.Count)
        {
            nextIdx = 0;
        }

        string nextLevelDesign = keys[nextIdx];
        SetDirLevelDesign(nextLevelDesign);
        return nextLevelDesign;
    }

    private bool m_UseBonusLevelDesign = false;

    public void SwitchToPractice()
    {
        m_UseBonusLevelDesign = true;
    }

    public void SwitchToDefault()
    {
        m_UseBonusLevelDesign = false;
    }

    private string m_DirBonusLevelDesign = "Practice";

    /// <summary>
    /// Returns the index of the last equal key, or -1 when none matches.
    /// </summary>
    private int FindIdx(IList<string> keys, string current)
    {
        int ret = -1;
        for (int i = 0; i < keys.Count; i++)
        {
            string key = keys[i];
            if (key == current)
            {
                ret = i;
            }
        }
        return ret;
    }

    private void SetDirLevelDesign(string _NextLevelDesign)
    {
        m_DirLevelDesign = _NextLevelDesign;
    }

    /// <summary>
    /// Built anew on each call; each key names a set and maps to a loader for its Resources folder.
    /// </summary>
    private IDictionary<string, LevelDesignLoader> GetLevelDesignLoaders()
    {
        IDictionary<string, LevelDesignLoader> ret = new Dictionary<string, LevelDesignLoader>();
        ret.Add("AppStore", new ResourceLevelDesignLoader("LevelAppStore"));
        ret.Add("AppDB2", new ResourceLevelDesignLoader("LevelDB2"));
        ret.Add("Practice", new ResourceLevelDesignLoader("LevelPractice"));
        return ret;
    }

    public string SelectedLevelDesignLoaderKey()
    {
        if (m_UseBonusLevelDesign)
        {
            return m_DirBonusLevelDesign;
        }
        return m_DirLevelDesign;
    }

    private string DefaultLevelDesignLoaderKey()
    {
        string defaultLevelDesign;
         defaultLevelDesign = "AppDB2";
        return defaultLevelDesign;
    }

    /// <summary>
    /// Needs a base key set beforehand unless practice is on, because the lookup uses the selected
    /// key.
    /// </summary>
    private string ReadFileText(string _Filename)
    {
        string text = GetLevelDesignLoaders()[SelectedLevelDesignLoaderKey()].ReadFileText(_Filename);
        return text;
    }
}
