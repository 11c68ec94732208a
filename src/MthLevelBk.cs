/*
 * Loads one chapter's JSON level list and answers questions about it: finding levels by id or
 * index, extracting a level's configuration to build an MthLevelPto, and grouping ids into levels
 * and sublevels. StartChapter must run first. It parses the file into m_ChapterData, rewrites the
 * ids for the DB game, and then builds m_LevelInfo, which the static accessors read through the
 * m_Inst singleton. Ids are two-character strings: the first digit is the level and the second the
 * sublevel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class MthLevelBk
{
    public string m_Filename;
    /// <summary>
    /// Parsed JSON root; its "levels" entry is a list of objects, each holding a "levelId" string
    /// and a "config" object.
    /// </summary>
    IDictionary<string, System.Object> m_ChapterData;
    /// <summary>
    /// Indexed by level digit; each entry holds its sublevel ids in file order.
    /// </summary>
    public List<LevelInfo> m_LevelInfo = new List<LevelInfo>();

    public class SubLevelInfo
    {
        public string m_Name = string.Empty;

        public SubLevelInfo(string _name)
        {
            m_Name = _name;
        }
    }

    public class LevelInfo
    {
        public List<SubLevelInfo> m_LSubLevelInfo = new List<SubLevelInfo>();
    }

    /// <summary>
    /// The first instance constructed becomes the shared one; later instances are not registered.
    /// </summary>
    public MthLevelBk()
    {
        if (m_Inst == null)
            m_Inst = this;
    }

    private static MthLevelBk m_Inst = null;
    public static MthLevelBk GetInstance()
    {
        if (m_Inst == null)
            m_Inst = new MthLevelBk();

        return m_Inst;
    }

    #region Chapter Data

    public List<System.Object> GetLevelsData()
    {
        return m_ChapterData["levels"] as List<System.Object>;
    }

    public void StartChapter(MthChapterPto _Chapter)
    {
        m_Filename = _Chapter.m_CurrentFile;
        var levelContent = GameDataMgr.Instance.ReadChapterText(m_Filename);
        // MiniJSON produces dictionaries and List<object>, which is why the later code casts to
        // those types.
        m_ChapterData = (IDictionary<string, object>)MiniJSON.Json.Deserialize(levelContent);

        // The rewrite must come before CreateLevelInfo, which groups levels by the first digit of
        // each id.
        if (PrefMgr.m_Game == PrefMgr.Game.DB)
            ChangeLevelIDFormat();

        CreateLevelInfo();
    }

    public MthLevelPto LoadLevelById(string _LevelId, bool _DoCreateEquation = true)
    {
        // look for the level data
        var levelData = FindLevelData(_LevelId);
        return MthLevelPto.BuildFromJson(levelData, m_Filename, _LevelId, _DoCreateEquation);
    }

    /// <summary>
    /// Returns the level's "config" object. An unknown id makes FindLevelIdx return -1, and
    /// indexing the list with -1 throws.
    /// </summary>
    IDictionary<string, System.Object> FindLevelData(string _LevelId)
    {
        var levelsData = (List<object>)m_ChapterData["levels"];
        var levelData = (IDictionary<string, System.Object>)levelsData[FindLevelIdx(_LevelId)];
        return (IDictionary<string, System.Object>)levelData["config"];
    }

    public int NbLevels()
    {
        var levelsData = (List<object>)m_ChapterData["levels"];
        return levelsData.Count;
    }

    public string FindLevelId(int _LevelIdx)
    {
        var levelsData = (List<object>)m_ChapterData["levels"];
        var levelData = levelsData[_LevelIdx];
        var levelObj = (IDictionary<string, System.Object>)levelData;
        var levelId = (string)levelObj["levelId"];
        return levelId;
    }

    /// <summary>
    /// Scans in file order and returns the first match; on a miss it logs and returns -1.
    /// </summary>
    public int FindLevelIdx(string _LevelId)
    {
        var levelsData = (List<object>)m_ChapterData["levels"];
        var i = 0;
        foreach (var data in levelsData)
        {
            var levelObj = (IDictionary<string, System.Object>)data;
            var levelId = (string)levelObj["levelId"];

            if (levelId == _LevelId)
                return i;

            i++;
        }
        
        Debug.Log("Level Not Found : (" + _LevelId + ")");

        return -1;
    }

    /// <summary>
    /// Sums the current player's stars over every sublevel of the current chapter by walking
    /// m_LevelInfo. Because GetOrCreateLevelStatus is used, a status is created for any sublevel
    /// the player has no record of.
    /// </summary>
    public static int GetNbrStarsWonInCurrentChapter()
    {
        int nStars = 0;
        for (int iLvl = 0; iLvl < MthLevelBk.GetNbLevel(); iLvl++)
        {
            for (int iSubLvl = 0; iSubLvl < MthLevelBk.GetNbSubLevel(iLvl); iSubLvl++)
            {
                string LevelID = MthLevelBk.GetSubLevelId(iLvl, iSubLvl);
                PlPlayerStatus.LevelStatus curPlayerLS = PlPlayerMgr.m_CurrentPlayer.GetOrCreateLevelStatus(MthChapterMgr.m_ChapterCurrentID, LevelID);
                nStars += curPlayerLS.GetNbStar();
            }
        }

        return nStars;
    }


    /// <summary>
    /// change the level ID format : 0 -> 00
    /// !! USE ONLY WITH STORY MODE !!
    /// </summary>
    void ChangeLevelIDFormat()
    {
        var levelsData = (List<System.Object>)m_ChapterData["levels"];
        if (levelsData.Count == 0)
            return;

        IDictionary<string, System.Object> level0 = (IDictionary<string, System.Object>)levelsData[0];
        var id0 = (string)level0["levelId"];
        
        if (id0.Length == 2)
            return;

        // The ids are left unchanged when the file has seven levels or fewer. Otherwise N levels
        // are spread over 7 groups: each group gets N/7 sublevels, and the first N%7 groups get
        // one more. E.g. N=16 gives 2 per group, with groups 0 and 1 getting 3, producing
        // 00,01,02,10,11,12,20,21,...,60,61.
        int NbLevel = levelsData.Count;
        if (NbLevel > 7)
        {
            int curLevel = 0;
            int curSubLevel = 0;
            int NbSubLevelMax = NbLevel / 7;
            // Number of groups that receive one extra sublevel, i.e. N mod 7.
            int NbBiggerLevel = NbLevel - NbSubLevelMax * 7;

            
            foreach (var levelData in levelsData)
            {
                string NewLevelId = curLevel.ToString() + curSubLevel.ToString();
                IDictionary<string, System.Object> l = (IDictionary<string, System.Object>)levelData;
                l["levelId"] = NewLevelId;

                curSubLevel++;

                var isOverMaxLevel = false;
                if (curLevel < NbBiggerLevel)
                    isOverMaxLevel = (curSubLevel >= NbSubLevelMax + 1);
                else
                    isOverMaxLevel = (curSubLevel >= NbSubLevelMax);

                if (isOverMaxLevel)
                {
                    curLevel++;
                    curSubLevel = 0;
                }
            }

        }

    }

    #endregion


	#region Level Infos

    /// <summary>
    /// Rebuilds m_LevelInfo from the current ids. It pads the list with empty LevelInfo entries up
    /// to each level digit, so a skipped digit leaves an empty level, and appends each id in file
    /// order; the sublevel digit is not used for placement.
    /// </summary>
    void CreateLevelInfo()
    {
        m_LevelInfo.Clear();

        int iLevel;
        MthLevelBk.SubLevelInfo curLevel;

        var levelsData = (List<object>)m_ChapterData["levels"];
        foreach (var data in levelsData)
        {
            var level = (IDictionary<string, System.Object>)data;
            var levelId = (string)level["levelId"];
            

            iLevel = GetLevel(levelId);
            
            while (m_LevelInfo.Count <= iLevel)
            {
                m_LevelInfo.Add(new MthLevelBk.LevelInfo());
            }
        
            curLevel = new MthLevelBk.SubLevelInfo(levelId);
            m_LevelInfo[iLevel].m_LSubLevelInfo.Add (curLevel);
        }
    }
    
    /// <summary>
    /// Reads the first character as a single digit, so only levels 0..9 fit; "12" gives 1. A
    /// non-digit makes int.Parse throw FormatException.
    /// </summary>
    public static int GetLevel( string _levelId )
    {
        return int.Parse(_levelId[0].ToString());
    }
    
    /// <summary>
    /// Reads the second character; "12" gives 2.
    /// </summary>
    public static int GetSubLevel(string _levelId)
    {
        return int.Parse(_levelId[1].ToString());
    }
    
    public static int GetNbLevel()
    {
        return m_Inst.m_LevelInfo.Count;
    }
    
    /// <summary>
    /// A level beyond the list reports zero sublevels.
    /// </summary>
    public static int GetNbSubLevel( int _LevelID )
    {
        if (_LevelID >= MthLevelBk.GetNbLevel())
            return 0;
        
        return m_Inst.m_LevelInfo[_LevelID].m_LSubLevelInfo.Count;
    }
    
    /// <summary>
    /// Returns null when there is no singleton or an index is beyond the stored levels or
    /// sublevels.
    /// </summary>
    public static string GetSubLevelId(int _LevelID, int _SubLevelIdx)
    {
        if( m_Inst == null || m_Inst.m_LevelInfo == null )
            return null;
        
        if (_LevelID >= GetNbLevel())
            return null;
        
        if (_SubLevelIdx >= GetNbSubLevel(_LevelID))
            return null;
        
        return m_Inst.m_LevelInfo[_LevelID].m_LSubLevelInfo[_SubLevelIdx].m_Name;
    }
    
    /// <summary>
    /// Returns the same stored id as GetSubLevelId.
    /// </summary>
    public static string GetSubLevelFilename(int _LevelID, int _SubLevelID)
    {
        if (_LevelID >= GetNbLevel())
            return null;
        
        if (_SubLevelID >= GetNbSubLevel(_LevelID))
            return null;
        
        return m_Inst.m_LevelInfo[_LevelID].m_LSubLevelInfo[_SubLevelID].m_Name;
        
    }
    
    /// <summary>
    /// Total of ids across all levels, which after CreateLevelInfo equals the number of levels in
    /// the file.
    /// </summary>
    public static int CountAllSubLevel()
    {
        int NbTotalSubLevel = 0;
        
        for (int iLevel = 0; iLevel < m_Inst.m_LevelInfo.Count; iLevel++)
        {
            NbTotalSubLevel += m_Inst.m_LevelInfo[iLevel].m_LSubLevelInfo.Count;
        }
        
        return NbTotalSubLevel;
    }
	#endregion

}
