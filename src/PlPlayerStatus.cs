/*
 * Tracks one player's progress for every level design: each design holds a list of chapter
 * statuses, and each chapter holds level statuses keyed by level id, each with a lock state and a
 * star count. Chapter and level operations work on the design last passed to
 * SetCurrentLevelDesign, so methods covering all designs switch it in turn and restore it
 * afterwards. While a design is marked fully open, the public getters turn any locked entry they
 * return into an opened one. The whole state is saved as a MiniJSON string under "PlayerStatus_"
 * plus a file name and read back the same way.
 */
using UnityEngine;


using System.Collections.Generic;

using MiniJSON;

public class PlPlayerStatus {
	public bool m_UnlockedPractice;


	string m_CurrentLevelDesign;

	/// <summary>
	/// Saved in JSON as its integer value (Won 0, Locked 1, Opened 2), so reordering the members
	/// would change what saved data means.
	/// </summary>
	public enum LockState {Won, Locked, Opened};//Won is NEVER set to chapters anymore

    private Dictionary<string, LevelDesignStatus> m_LevelDesignStatuses = new Dictionary<string, LevelDesignStatus>();

	/// <summary>
	/// Starts Locked with zero stars; Unlock and Lock both reset the stars to zero, while SetWon
	/// keeps a star count.
	/// </summary>
	public class Status {

		private int m_NbStar = 0;

		LockState m_LockState = LockState.Locked;

		public Status() {}//Status

		internal LockState GetLockState() {
			return m_LockState;
		}//GetLockState

		internal int GetNbStar() {
			return m_NbStar;
		}//GetNbStar

		internal void Unlock() {
			SetStatus(LockState.Opened, 0);
		}//Open

		internal bool IsWon() {
			return ( m_LockState == LockState.Won);
		}//IsWon

		internal bool IsOpen() {
			return ( m_LockState == LockState.Opened);
		}//IsOpened()

		internal bool IsLocked() {
			return ( m_LockState == LockState.Locked);
		}//IsLocked

		internal void Lock() {
			SetStatus(LockState.Locked, 0);
		}//Lock

		/// <summary>
		/// Copies the lock state and stars only; a level's id stays its own.
		/// </summary>
		internal void CopyStatus(Status _NewStatus){
			SetStatus(_NewStatus.m_LockState, _NewStatus.GetNbStar() );
		}//CopyStatus

		internal void SetStatus(LockState _LockState, int _NbStar) {
			m_LockState = _LockState;
			m_NbStar = _NbStar;
		}//LevelStatus

		internal void SetWon(int _NbStar) {
			SetStatus(LockState.Won, _NbStar);
		}//SetWon(int _NbStar)

		public override string ToString() {
			return "Status: "+m_LockState+" stars:"+m_NbStar;
		}//ToString()
	}//Status


	public class LevelStatus : Status {
		public readonly string m_NumLevel;
		
		internal LevelStatus(string _NumLevel) {
			m_NumLevel = _NumLevel;
		}//Status

		public override string ToString() {
			return "LevelStatus: "+m_NumLevel+" "+(base.ToString());
		}//ToString()
	}//LevelStatus
	

	public class ChapterStatus : Status {
		public bool m_LastLevelWon;
		
		internal readonly int m_Index = -1;
		
		public UglySortedList m_LLevelStatus = new UglySortedList();
		
		public ChapterStatus(int _Index) {
			m_Index = _Index;
		}//--ChapterStatus
		
		
		/// <summary>
		/// Chapter stars are not stored but summed from their levels by CountNbStars, so chapters
		/// set through this overload keep -1 as a marker.
		/// </summary>
		static int NB_STARS_ALWAYS_RECOMPUTED = -1;
		
		internal new void SetStatus(LockState m_LockState) {
			SetStatus(m_LockState, NB_STARS_ALWAYS_RECOMPUTED);
		}//--SetStatus
		
		
		/// <summary>
		/// Only won levels count; a non-won level with stars is logged as an error and left out.
		/// Example: levels Won with 2, Won with 3 and Opened with 0 give 5.
		/// </summary>
		public int CountNbStars() {
			int nb = 0;
			foreach (LevelStatus level in m_LLevelStatus.Values) {
				if (level.IsWon()) {
					nb += level.GetNbStar();
				} else {
					if (level.GetNbStar() > 0) { Debug.LogError("st invalid state: "+level); }
				}
			}//foreach_

			return nb;
		}//--CountNbStars


		public override string ToString() {
			return "ChapterStatus : "+m_LastLevelWon+" "+(base.ToString())+" - "+CountNbStars();
		}//ToString()
	}//ChapterStatus



	/// <summary>
	/// m_FullyOpen drives UnlockIfFullyOpen; Clear resets it along with all chapters.
	/// </summary>
	internal class LevelDesignStatus {
		internal bool m_FullyOpen = false;
		internal List<ChapterStatus> m_LChapterStatuses = new List<ChapterStatus>();

		public LevelDesignStatus() {}

		public void Clear()
		{
			m_FullyOpen = false;
			m_LChapterStatuses.Clear();
		}//Clear
	}//LevelDesignStatus
	

	/// <summary>
	/// Gives every level design known to GameDataMgr its starting state: chapter 0 open with its
	/// first level, all other chapters locked.
	/// </summary>
	public PlPlayerStatus() {

        CloseAllLevelDesigns();
	} //PlPlayerStatus  Cons

    public void SetCurrentLevelDesign(string _LevelDesign)
    {
        m_CurrentLevelDesign = _LevelDesign;
    }//SetCurrentLevelDesign

    List<ChapterStatus> ChapterStatusesForCurrentLevelDesign() {
        return CurrentLevelDesignStatus().m_LChapterStatuses;
    }//ChapterStatusesForCurrentLevelDesign

    /// <summary>
    /// Throws when no design is selected. A design seen for the first time gets a new entry that
    /// CloseAllCurrent resets; the entry is stored in the dictionary first because CloseAllCurrent
    /// calls back into this method and would otherwise recurse without end.
    /// </summary>
    LevelDesignStatus CurrentLevelDesignStatus()
    {
        if (m_CurrentLevelDesign == null)
        {
            throw new System.Exception("No Current Level Design selected");
        }//if_

        LevelDesignStatus ldStatus;

        if (m_LevelDesignStatuses.ContainsKey(m_CurrentLevelDesign))
        {
            ldStatus = m_LevelDesignStatuses[m_CurrentLevelDesign];
        }
        else
        {
            ldStatus = new LevelDesignStatus();
            m_LevelDesignStatuses[m_CurrentLevelDesign] = ldStatus;

            CloseAllCurrent();
        }//else

        return ldStatus;
    }//CurrentLevelDesignStatus







    /// <summary>
    /// Resets all designs, then marks levels 00, 01, 10 and 11 of chapter 0 in the current design
    /// as won with two stars each, so CountResult then gives 8.
    /// </summary>
    public void FakeExample()
    {
        CloseAllLevelDesigns();

        GetOrCreateLevelStatus(0, "00").SetWon(2);
        GetOrCreateLevelStatus(0, "01").SetWon(2);
        GetOrCreateLevelStatus(0, "10").SetWon(2);
        GetOrCreateLevelStatus(0, "11").SetWon(2);
    }//FakeExample


    public void CloseAllLevelDesigns()
    {
        // The original design, even null, is put back after the loop.
        string currentOrigLevelDesign = m_CurrentLevelDesign;
        List<string> lLevelDesignKeys = GameDataMgr.Instance.GetLevelDesignLoadersKeys();
        foreach (string key in lLevelDesignKeys)
        {       
            SetCurrentLevelDesign(key);
            CloseAllCurrent();
        }//foreach_

        SetCurrentLevelDesign(currentOrigLevelDesign);
    }//CloseAllLevelDesigns


	/// <summary>
	/// Clear sets FullyOpen to false first, so the chapters created below stay locked; chapters 1
	/// up to NB_ISLANDS - 1 are created and locked.
	/// </summary>
	void CloseAllCurrent() {

        CurrentLevelDesignStatus().Clear();

		OpenChapter(0); // Need the first chapter
		for(int i=1; i<ScMenuChapBase.NB_ISLANDS; i++) {
			GetOrCreateChapterStatus(i).Lock(); // Need all others chapters closed / null
		}//for_

        CurrentLevelDesignStatus().m_FullyOpen = false;

	}//CloseAllCurrent


    /// <summary>
    /// Walks levels in the order the collection's Values yields them and stops at the first locked
    /// one; returns null when the chapter doesn't exist or its first level is locked. Does not
    /// create the chapter.
    /// </summary>
    public LevelStatus FindLastUnlockedLevelForChapter(int _ChapterID)
    {
        LevelStatus lastLevel = null;

        ChapterStatus chStatus = FindChapter(_ChapterID, false);
        if (chStatus != null)
        {
            foreach (LevelStatus levelStatus in chStatus.m_LLevelStatus.Values)
            {
                if (levelStatus.IsLocked())
                {
                    break;
                }//if_

                lastLevel = levelStatus;
            }//foreach_
        }//if_

        return lastLevel;
    }//FindLastUnlockedLevelForChapter


	/// <summary>
	/// A missing chapter counts as not finished; only m_LastLevelWon is read, not the lock state.
	/// </summary>
	public bool HasFinishChapter(int _ChapterID) {
		bool hasWon = false;
		ChapterStatus chStatus = FindChapter(_ChapterID, false);

		if (chStatus != null) {
			hasWon = chStatus.m_LastLevelWon;
		}//if_

		return hasWon;
	}//HasFinish

    public void OpenAllLevelDesigns()
    {
        string currentOrigLevelDesign = m_CurrentLevelDesign;
        List<string> lLevelDesignKeys = GameDataMgr.Instance.GetLevelDesignLoadersKeys();
        foreach (string key in lLevelDesignKeys)
        {
            SetCurrentLevelDesign(key);
            OpenAllUpToChapter(ScMenuChapBase.NB_ISLANDS);
        }//foreach_

        SetCurrentLevelDesign(currentOrigLevelDesign);
    }//OpenAllLevelDesigns

    public void OpenAllChapter0()
    {
        OpenAllUpToChapter(1);
    }//OpenAllChapter0


    /// <summary>
    /// Clears the design, opens chapters 0 to _MaxChapter - 1, then sets FullyOpen, so any chapter
    /// or level fetched later through the public getters is unlocked on access. Example:
    /// OpenAllChapter0 passes 1, opening only chapter 0 now, yet a later lookup of chapter 3
    /// returns it opened.
    /// </summary>
    public void OpenAllUpToChapter(int _MaxChapter)
    {
        CurrentLevelDesignStatus().Clear();

        for (int numChap = 0; numChap < _MaxChapter; numChap++)
        {
            OpenChapter(numChap);
        }//for_

        CurrentLevelDesignStatus().m_FullyOpen = true;

    }//OpenAllUpToChapter



    /// <summary>
    /// Opens the chapter if it is locked, then unlocks its first level, "0" for the Dream game and
    /// "00" otherwise; Unlock sets that level to Opened with zero stars whatever its state was.
    /// </summary>
    public void OpenChapter(int _NumChapter)
    {
        ChapterStatus chStatus = GetOrCreateChapterStatus(_NumChapter);

        if (chStatus.IsLocked()) chStatus.Unlock();

        if (PrefMgr.m_Game == PrefMgr.Game.Dream) // Arthur intro regroup in the same chapter (3)
        {
            GetOrCreateLevelStatus(_NumChapter, "0").Unlock();
        }
        else
        {
            GetOrCreateLevelStatus(_NumChapter, "00").Unlock();
        }//else

    }//OpenChapter







    /// <summary>
    /// Linear search by m_Index; new chapters are appended, so the list is in creation order, not
    /// index order. No unlock rule applies here, unlike GetOrCreateChapterStatus.
    /// </summary>
    ChapterStatus FindChapter(int _ChapterID, bool _DoCreate)
    {
        foreach (ChapterStatus chStatus in ChapterStatusesForCurrentLevelDesign())
        {
            if (chStatus.m_Index == _ChapterID)
            {
                return chStatus;
            }//if_
        }//foreach_

        if (_DoCreate)
        {
            ChapterStatus newChapterStatus = new ChapterStatus(_ChapterID);
            ChapterStatusesForCurrentLevelDesign().Add(newChapterStatus);
            return newChapterStatus;
        }//if _DoCreate

        return null;
    }//FindChapter



	/// <summary>
	/// Throws on a null chapter; returns null when the level is missing and _DoCreate is false.
	/// </summary>
	LevelStatus FindLevel(ChapterStatus _Chap, string _LevelID, bool _DoCreate) {

		if (_Chap == null) {
			throw new System.Exception("null _Chap");
		}//if_

		if (_Chap.m_LLevelStatus.ContainsKey(_LevelID)) {
			return (LevelStatus)_Chap.m_LLevelStatus[_LevelID];
        }
        else
		{
			if (_DoCreate) {

				LevelStatus newLevelStatus = new LevelStatus(_LevelID);

				_Chap.m_LLevelStatus.Add(_LevelID, newLevelStatus);

				if ( !_Chap.m_LLevelStatus.ContainsKey(_LevelID) ) {
					throw new System.Exception("BUG");
				}//if_

				return newLevelStatus;
			}//if _DoCreate
		}//else

		return null;
	}//

    public bool IsLevelDesignFullyOpen()
    {
        return CurrentLevelDesignStatus().m_FullyOpen;
    }//IsLevelDesignFullyOpen



    /// <summary>
    /// Only Locked entries change; won or opened ones keep their state and stars, and null is
    /// ignored.
    /// </summary>
    private void UnlockIfFullyOpen( Status status)
    {
        if (status != null && IsLevelDesignFullyOpen() && status.IsLocked())
        {
            status.Unlock();
        }//if_
        
    }//UnlockIfFullyOpen



	public ChapterStatus GetOrCreateChapterStatus(int _ChapterID) {
		ChapterStatus status = FindChapter(_ChapterID, true);

        UnlockIfFullyOpen(status);

		return status;
	}//GetOrCreateChapterStatus


    /// <summary>
    /// Never creates: returns null when either the chapter or the level is missing.
    /// </summary>
    public LevelStatus GetLevelStatus(int _ChapterID, string _LevelID)
    {
        LevelStatus status = GetLevelStatus(_ChapterID, _LevelID, false);

        UnlockIfFullyOpen(status);

        return status;
    }//GetLevelStatus



    public LevelStatus GetOrCreateLevelStatus(int _ChapterID, string _LevelID)
    {
        LevelStatus status = GetLevelStatus(_ChapterID, _LevelID, true);

        UnlockIfFullyOpen(status);

        return status;
    }//GetOrCreateLevelStatus


    private LevelStatus GetLevelStatus(int _ChapterID, string _LevelID, bool _DoCreate) {
		ChapterStatus chStatus = FindChapter(_ChapterID, _DoCreate);

		if (chStatus != null) {
			return FindLevel(chStatus, _LevelID, _DoCreate);
		}//if chStatus

		return null;

	}//GetLevelStatus

	/// <summary>
	/// Creates the chapter and level when missing but skips the fully-open rule, since the given
	/// state is copied straight over.
	/// </summary>
	public void SetLevelStatus(int _ChapterID, string _LevelID, LevelStatus _NewStatus) {
		ChapterStatus chStatus = FindChapter(_ChapterID, true);
		LevelStatus lvStatus = FindLevel(chStatus, _LevelID, true);

		lvStatus.CopyStatus(_NewStatus);

	}//SetLevelStatus

    /// <summary>
    /// Example: chapter 2 locked while chapter 1 has m_LastLevelWon true opens chapter 2; chapter 0
    /// and already opened chapters return at once. Both chapters are created if absent.
    /// </summary>
    public void VerifyChapterUnlock(int _NumChapter)
    {
        ChapterStatus chStatus = GetOrCreateChapterStatus(_NumChapter);

        if (_NumChapter == 0 || chStatus.IsOpen())
        {
            // Already unlocked or is first Level
            return;
        }//if_

        ChapterStatus previousStatus = GetOrCreateChapterStatus(_NumChapter - 1);

        if (!previousStatus.m_LastLevelWon)
        {
            // The level is still locked
            return;
        }//if_

        OpenChapter(_NumChapter);

    }//VerifyChapterUnlock



    /// <summary>
    /// Sums only the current design's chapters.
    /// </summary>
    public int CountResult()
    {
		int nb = 0;

		foreach (ChapterStatus chStatus in ChapterStatusesForCurrentLevelDesign()) {
			nb += chStatus.CountNbStars();
		}//foreach_

		return nb;

	}//CountResult

    public static PlPlayerStatus FromJsonDict( Dictionary<string, object> dict )
    {
        PlPlayerStatus plPlStatus = new PlPlayerStatus();

        plPlStatus.ResetFromJsonDict(dict);

        return plPlStatus;
    }//FromJsonDict

    /// <summary>
    /// Produces one "Chapters_" plus design key per design, each holding its chapter list and
    /// FullyOpen flag, plus an "UnlockedPractice" entry.
    /// </summary>
    public Dictionary<string, object> ToJsonDict()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>( m_LevelDesignStatuses.Count );

        foreach ( string levelDesign in m_LevelDesignStatuses.Keys )
        {
            LevelDesignStatus levelDesignStatus = m_LevelDesignStatuses[ levelDesign ];
            Dictionary<string, object> levelDesignStatusJson = LevelDesignStatusToJsonDict(levelDesignStatus);

            dict.Add( "Chapters_" + levelDesign, levelDesignStatusJson );
        }//foreach
        dict.Add("UnlockedPractice", m_UnlockedPractice);

        return dict;
    }//ToJsonDict

	string AsJson() {
        return Json.Serialize( ToJsonDict(), false );
	}//AsJson
	
	/// <summary>
	/// Writes the JSON under "PlayerStatus_" plus the file name and deletes the "Chapters_" and
	/// "Levels_" keys for the same name; PlPlayerMgr flushes the preferences afterwards.
	/// </summary>
	public void Save(string _filename) {

		PreviewLabs.PlayerPrefs.SetString("PlayerStatus_"+_filename, AsJson());

        PreviewLabs.PlayerPrefs.DeleteKey("Chapters_" + _filename);
        PreviewLabs.PlayerPrefs.DeleteKey("Levels_" + _filename);


	}//Save

    /// <summary>
    /// Each chapter becomes Index, LockState, LastLevelWon and a Levels list; each level becomes
    /// NumLevel, LockState and NbStar, with lock states written as integers.
    /// </summary>
    Dictionary<string, object> LevelDesignStatusToJsonDict( LevelDesignStatus levelDesignStatus )
    {
        List<Dictionary<string, object>> chaptersJson = new List<Dictionary<string, object>>(levelDesignStatus.m_LChapterStatuses.Count);
        foreach (ChapterStatus chStatus in levelDesignStatus.m_LChapterStatuses)
        {
            var chDict = new Dictionary<string, object>(ScMenuChapBase.NB_ISLANDS);
            chDict.Add("Index", chStatus.m_Index);
            chDict.Add("LockState", (int)chStatus.GetLockState());
            chDict.Add("LastLevelWon", chStatus.m_LastLevelWon);

            List<Dictionary<string, object>> levelsJson = new List<Dictionary<string, object>>();
            foreach (LevelStatus levelStatus in chStatus.m_LLevelStatus.Values)
            {
                Dictionary<string, object> levelJson = new Dictionary<string, object>(3);
                levelJson.Add("NumLevel", levelStatus.m_NumLevel);
                levelJson.Add("LockState", (int)levelStatus.GetLockState());
                levelJson.Add("NbStar", levelStatus.GetNbStar());

                levelsJson.Add(levelJson);
            }//foreach_

            chDict.Add("Levels", levelsJson);

            chaptersJson.Add(chDict);
        }//foreach_

        Dictionary<string, object> levelDesignJsonDict = new Dictionary<string, object>(2);
        levelDesignJsonDict.Add("Chapters", chaptersJson);
        levelDesignJsonDict.Add("FullyOpen", levelDesignStatus.m_FullyOpen);

        return levelDesignJsonDict;

    }//CurrentLevelDesignStatusToJsonDict

	public static void Destroy(string _filename) {
		PreviewLabs.PlayerPrefs.DeleteKey("PlayerStatus_"+_filename);
	}//Destroy

	public static void Rename(string _newfilename, string _oldfilename) {
		// Copies the JSON string to the new key and then deletes the old one; if both names match,
		// the status is kept.
		string tmpVal = PreviewLabs.PlayerPrefs.GetString("PlayerStatus_"+_oldfilename);
		PreviewLabs.PlayerPrefs.SetString("PlayerStatus_"+_newfilename, tmpVal);
		if (_newfilename != _oldfilename) {
			PreviewLabs.PlayerPrefs.DeleteKey("PlayerStatus_"+_oldfilename);
		}//if_
	}//Renamefilename

	/// <summary>
	/// A missing or empty string leaves the current state untouched; otherwise the JSON must be an
	/// object, or the cast throws.
	/// </summary>
	public void Load(string _filename) {

		string loadstr = PreviewLabs.PlayerPrefs.GetString("PlayerStatus_"+_filename);

		if (loadstr == null || loadstr.Length == 0) {
			return;
		}//if_

		Dictionary<string, object> dict = (Dictionary<string, object>) Json.Deserialize( loadstr );
        ResetFromJsonDict( dict );
    }//Load

    /// <summary>
    /// Each design found in the data is cleared and refilled; designs absent from the data keep
    /// their current contents. The current design is restored afterwards, and UnlockedPractice
    /// defaults to false when missing.
    /// </summary>
    public void ResetFromJsonDict(Dictionary<string, object> statuses)
    {
        string currentOrigLevelDesign = m_CurrentLevelDesign;
        
        foreach ( string key in statuses.Keys )
        {
            if ( ! key.StartsWith( "Chapters_" ) )
                continue;

            string levelDesignKey = key.Substring( "Chapters_".Length );
            Dictionary<string, object> _LevelDesignStatus = (Dictionary<string, object>)statuses[ key ];

            SetCurrentLevelDesign(levelDesignKey);
            CurrentLevelDesignStatus().Clear();

            LoadStatusesForLevelDesign(_LevelDesignStatus);

        }//foreach_

        SetCurrentLevelDesign(currentOrigLevelDesign);
        this.m_UnlockedPractice = GetUnlockedPractice(statuses);
    }//ResetFromJsonDict

    private bool GetUnlockedPractice(Dictionary<string, object> statuses)
    {
        bool unlockedPractice = false;
        if (statuses.ContainsKey("UnlockedPractice"))
        {
            unlockedPractice = (bool)statuses["UnlockedPractice"];
        }//if_
        return unlockedPractice;
    }//GetUnlockedPractice

    /// <summary>
    /// FullyOpen is set before the chapters are read, so the getters used below may unlock entries
    /// on access; the saved lock state is then applied over them, so stored values win. Chapters
    /// loaded this way keep -1 in their star field.
    /// </summary>
    private void LoadStatusesForLevelDesign(Dictionary<string, object> _LevelDesignStatus)
    {
        bool fullyOpen = (bool)_LevelDesignStatus["FullyOpen"];
        CurrentLevelDesignStatus().m_FullyOpen = fullyOpen;

        List<object> _ChapterStatuses = (List<object>)_LevelDesignStatus["Chapters"];
        foreach (object _ChapterStatus in _ChapterStatuses)
        {
            Dictionary<string, object> chStatus = (Dictionary<string, object>)_ChapterStatus;
            int chapterIndex = IntOf(chStatus["Index"]);
            ChapterStatus chapter = GetOrCreateChapterStatus(chapterIndex);

            chapter.SetStatus((LockState)IntOf(chStatus["LockState"]));
            chapter.m_LastLevelWon = (bool)chStatus["LastLevelWon"];

            foreach (object _LevelStatus in (List<object>)chStatus["Levels"])
            {
                Dictionary<string, object> levelJson = (Dictionary<string, object>)_LevelStatus;

                string levelNumber = (string)levelJson["NumLevel"];
                LockState lockState = (LockState)IntOf(levelJson["LockState"]);
                int numStars = IntOf(levelJson["NbStar"]);

                LevelStatus level = GetOrCreateLevelStatus(chapterIndex, levelNumber);
                level.SetStatus(lockState, numStars);
            }//foreach
        }//foreach_
    }//LoadStatusesForLevelDesign

    /// <summary>
    /// Unboxes directly, so the value must be a boxed Int32; any other numeric type makes the cast
    /// throw.
    /// </summary>
    int IntOf(object int32)
    {
        return (System.Int32)int32;
    }//IntOf
}//PlPlayerStatus
