/*
 * Holds the game's settings as static state. EnsureLoaded loads the AppConfig asset from Resources
 * once. LoadPrefs then reads stored values through PreviewLabs.PlayerPrefs into fields and passes
 * them on to GOMusicMgr, GameDataMgr and PlPlayerMgr. SavePrefs and SavePrefsNoNotify write the
 * same keys back, so key names and encodings must match on both sides: enum names as strings,
 * booleans as 0/1 and volumes as integer hundredths. Getters that read _AppConfig need
 * EnsureLoaded to have succeeded first, LoadRemotePrefs can replace the first profile slot with
 * server data, and the stop date decides whether the game may run.
 */
using UnityEngine;
using System;

public class PrefMgr
{
	/// <summary>
	/// Set by EnsureLoaded and null until then, so product names, app ids and the practice flag
	/// cannot be read before loading.
	/// </summary>
	private static AppConfig _AppConfig;

	/// <summary>
	/// Guards EnsureLoaded. Loading is set before LoadPrefs runs, so a nested EnsureLoaded call
	/// made during loading returns at once instead of loading again.
	/// </summary>
	private enum LoadingState
	{
		Unloaded,
		Loading,
		Loaded,
	}

	static LoadingState m_LoadingState = LoadingState.Unloaded;

	private PrefMgr() {}
	
    /// <summary>
    /// Written to the "PrefsVersion" key on every save; this class never reads it back.
    /// </summary>
    static int m_PrefsVersion = 1;


    public enum Game
    {
        DB,
        Dream,
        Max
    }

    /// <summary>
    /// Starts at Max, which matches no real game, until LoadPrefs calls SetGame.
    /// </summary>
    public static Game m_Game = Game.Max;
    public static string m_Game_MenuChapitre = "ScMenuChap";
    public static string m_Game_MenuChapPractice = "ScMenuChapPractice";
    public static string m_Game_MenuLevelPractice = "ScMenuLevelPractice";
    public static string m_Game_Suffix = string.Empty;


    /// <summary>
    /// Static initializers run in textual order, so m_ShowVersion and m_LocalGameTrackingEnabled
    /// below are computed from m_ProdVersion already set to true, which makes both false.
    /// </summary>
    static public bool m_ProdVersion = true;
    static public bool m_DebugText = true;
    static public bool m_ShowVersion = !m_ProdVersion;

    /// <summary>
    /// True if we are allowed to send tracking stats.
    /// </summary>
    static bool m_GameTrackingEnabled = true;

    /// <summary>
    /// Comparable to m_GameTrackingEnabled but for storing data on the local disk.
    /// </summary>
    static bool m_LocalGameTrackingEnabled = !m_ProdVersion;

    static public bool m_ShowIntro = true;
    static public bool m_UseDoubleClickControl = false;
    static public bool m_UseKillBubbleCorner = true;

    /// <summary>
    /// These defaults are used only when the matching key has never been stored.
    /// </summary>
    private static readonly bool m_DefaultShowTuto = true;
    private static readonly float m_DefaultMusicVolume = 0.51f;
    private static readonly float m_DefaultSoundEffectVolume = 0.51f;
    public static readonly bool m_ShowRadarWhenWrong = false;

    /// <summary>
    /// Both slot arrays are sized by GetMaxAllowedProfiles, four entries each. m_SlotSelected
    /// indexes them, so it must stay within 0 to 3.
    /// </summary>
    public static string[] m_ASlotAvatarName = new string[GetMaxAllowedProfiles()];
    public static int[] m_ASlotAvatarTexNum = new int[GetMaxAllowedProfiles()];
    /// <summary>
    /// SavePrefsNoNotify writes m_SlotToSave, not m_SlotSelected, to the "SlotSelected" key;
    /// LoadPrefs sets both to the same value.
    /// </summary>
    public static int m_SlotSelected = 0;
    public static int m_SlotToSave = 0;

	private static bool m_PracticeIsOpen = false;

    static public bool m_ConserveGUIRatio = false;

    // gameplay control style
    public enum Screen
    {
        Large,
        Small,
        Max
    }
    static public Screen m_Screen = Screen.Small;

    public enum AndroidStore
    {
        GooglePlay,     // default. if the store file is empty or invalid, default to GooglePlay
        Amazon,
        AndroidPit,
    }

    /// <summary>
    /// Set at the end of LoadPrefs from the Resources text asset. It stays GooglePlay if that asset
    /// is absent or does not hold an exact enum name.
    /// </summary>
    static AndroidStore m_AndroidStore = AndroidStore.GooglePlay;

    public enum EditorMode
    {
        Normal,
        Debug,
    }

    public static EditorMode m_EditorMode = EditorMode.Normal;
	
	/// <summary>
	/// Default name for slot 0 when no "Slot0" key exists. UpgradePrefsFormat replaces it with a
	/// fixed name when the old-format "Language" key is present.
	/// </summary>
	private static string m_ForcedFirstAvatarName = String.Empty;
    private static bool   m_CanLoadFromExternDataFolder = true;

    // only allow launching the game up until this time
    private static System.DateTime m_StopDate = new System.DateTime(3000, 1, 1);   // out of the pipeline, resolves to valid but will never match against Now

    /// <summary>
    /// Only logs an error; no stored key is removed.
    /// </summary>
    public static void ClearAll()
    {
        Debug.LogError("DELETE ALL PREFS - ignored - shouldn't be called in Production code");
    }

    /// <summary>
    /// Loads at most once. If the AppConfig asset is missing, it throws before the state changes,
    /// so a later call tries again. If LoadPrefs throws, the state stays Loading and later calls
    /// return without loading.
    /// </summary>
    public static void EnsureLoaded() 
    {
        if (m_LoadingState != LoadingState.Unloaded) 
        {
			return;
		}
		
		_AppConfig = (AppConfig)Resources.Load("AppConfig", typeof(AppConfig));
		if (_AppConfig == null) 
		{
			Debug.LogWarning("PrefMgr: Resources/AppConfig.asset missing");
			throw new Exception("AppConfig missing");
		}
		
        m_LoadingState = LoadingState.Loading;

        // GetProductShortName reads _AppConfig, so this line must stay after the asset is loaded.
        Debug.Log( "Starting: " + PrefMgr.GetFullDisplayVersionNumber() );

        // Outside production the launch deadline becomes two months after the build time. If the
        // build id is missing or cannot be parsed, BuildIdToDateTime returns the current time, so
        // the deadline is two months after this launch.
        if( !m_ProdVersion )
        {
            m_StopDate = BuildIdToDateTime().AddMonths(2);
        }

        try
        {
            LoadPrefs();
        }
        catch (Exception ex)
        {
            Debug.LogError("Failed loading prefs");
            Debug.LogException(ex);
            throw ex;   // dunno why Unity doesn't include this callstack
        }

        m_LoadingState = LoadingState.Loaded;
    }
	
    /// <summary>
    /// Only DB and Dream change the chapter menu scene name and the suffix; Max leaves both as they
    /// were. The practice menu names are never changed here.
    /// </summary>
    public static void SetGame (Game _game)
    {
        m_Game = _game;

        switch (_game)
        {
            case Game.DB:
                m_Game_MenuChapitre = "ScMenuChap";
                m_Game_Suffix = string.Empty;
                break;
            case Game.Dream:
                m_Game_MenuChapitre = "ScMenuChapitre_DB2";
                m_Game_Suffix = "_DB2";
                break;
        }
    }
    
    /// <summary>
    /// Needs _AppConfig to be loaded; the result has the form "&lt;short name&gt;
    /// &lt;version&gt;_&lt;build number&gt;".
    /// </summary>
    public static string GetFullDisplayVersionNumber()
    {
		return GetProductShortName() + " " + GetFullVersionNumber();
    }

    public static string GetFullProductName()
    {
		return _AppConfig.m_FullProductName;
    }

    // Maths Playground
    static string GetProductShortName()
    {
        return _AppConfig.m_ShortProductName;
    }

    public static string GetFullVersionNumber()
    {
        return Version.version + "_" + Version.buildNumber;  // "v0.0.3 beta_375"
    }

    public static int GetMaxAllowedProfiles()
    {
        return 4;
    }

    public static AndroidStore GetAndroidStore()
    {
        return m_AndroidStore;
    }

    public static float m_pCardSize;
    private static float m_pCardZoomFactor;
    private static float m_pCardFingerDistY;
    public static float m_CardZoomFactor { get { return m_pCardZoomFactor; } }
    public static float m_CardFingerDistY { get { return m_pCardFingerDistY; } }
    public static float m_CardSize { get { return m_pCardSize; } }

    private static TextMgr.Language m_CurrentLanguage;
    /// <summary>
    /// Cycles through language values 0 to 17 by modulo; from value 17 the next one is (17+1)%18 =
    /// 0.
    /// </summary>
    public static void NextLanguage()
    {
		int maxLanguage = 18;
		
        int newLan = ((int)m_CurrentLanguage + 1) % maxLanguage;
        SetCurrentLanguage((TextMgr.Language)newLan);
    }
	
	public static void SetCurrentLanguage(TextMgr.Language _which)
	{
		m_CurrentLanguage = _which;
	}
    public static TextMgr.Language GetCurrentLanguage() { return m_CurrentLanguage; }

    static bool m_CurrentShowTuto;
    public static bool GetShowTuto() { return m_CurrentShowTuto; }
    public static void ToggleShowTuto() { m_CurrentShowTuto = !m_CurrentShowTuto; }

    /// <summary>
    /// GameCanRun compares the current time against this value.
    /// </summary>
    public static System.DateTime StopDate { get { return m_StopDate; } }

	public static EditorMode GetEditorMode() { return m_EditorMode; }

    public static bool IsPracticeAvailable()
    {
        return _AppConfig.m_PracticeAvailable;
    }
    
    public static string GetAppIdIOS()
    {
        return _AppConfig.m_AppIdIOS;
    }

    public static string GetAppIdOSX()
    {
        return _AppConfig.m_AppIdOSX;
    }

	/// <summary>
	/// Returns the Android app id from the config.
	/// </summary>
	public static string GetAppName()
	{
		return _AppConfig.m_AppIdAndroid;
	}

    public static string GetAppIdMetro()
    {
        return _AppConfig.m_AppIdMetro;
    }

    /// <summary>
    /// Version.buildId must match the pattern yyyy-MM-dd_HH-mm-ss exactly, in the invariant
    /// culture. An id that fails to parse is logged and, like a null or empty id, yields
    /// DateTime.Now.
    /// </summary>
    private static System.DateTime BuildIdToDateTime()
    {
        if( Version.buildId != null && Version.buildId.Length > 0 )
        {
            try
            {
                return System.DateTime.ParseExact(Version.buildId, "yyyy-MM-dd_HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch( Exception ex )
            {
                Debug.LogError("Failed to parse Version.buildId '" + Version.buildId + "': " + ex);
            }
        }

        return DateTime.Now;
    }

    /// <summary>
    /// UpgradePrefsFormat runs first because it can write "LanguageName" and set the slot 0 default
    /// that the reads below use. The avatar slots and m_SlotSelected must be filled before
    /// SetSelectedSlotAvatar looks them up.
    /// </summary>
    static public void LoadPrefs()
    {
        UpgradePrefsFormat();

        {
            string gameVal = PreviewLabs.PlayerPrefs.GetString("GameName");
            // A missing or unknown game name falls back to DB.
            var game = StringToGame(gameVal, Game.DB);
            SetGame(game);
        }
        
        {
            string editorKeyVal = PreviewLabs.PlayerPrefs.GetString("LevelDesign");
            GameDataMgr.Instance.SetLevelDesignOrDefault(editorKeyVal);
        }

        // Tutoriel
        m_CurrentShowTuto = GetBoolPref("ShowTutorials", m_DefaultShowTuto);

        // With no stored value, the screen style comes from DetectDeviceScreen, which gives Large.
        // SetScreen also sets the card size values.
        SetScreen( (Screen)PreviewLabs.PlayerPrefs.GetInt("Screen", (int)DetectDeviceScreen()) );

        // Volumes are stored as integer hundredths; GetPercentPref turns them back into fractions
        // before they reach GOMusicMgr.
        GOMusicMgr.AddMusicVol(GetPercentPref("MusicVol", m_DefaultMusicVolume));
        GOMusicMgr.AddSoundEffectVol(GetPercentPref("SoundEffectVol", m_DefaultSoundEffectVolume));

        {
            string languageName = PreviewLabs.PlayerPrefs.GetString("LanguageName") as string;
            // A missing or unrecognised language name falls back to the device language through
            // DefaultSystemLanguage.
            var lang = LanguageUtil.StringToLanguage(languageName, DefaultSystemLanguage());
            SetCurrentLanguage(lang);
        }

        // Store avatar configuration in each profile
        m_ASlotAvatarName[0] = PreviewLabs.PlayerPrefs.GetString("Slot0", m_ForcedFirstAvatarName);
        // Slots 1 to 3 default to an empty name, and every slot's texture number defaults to 1.
        for (int i=1; i<m_ASlotAvatarName.Length; i++)
        {
            m_ASlotAvatarName[i] = PreviewLabs.PlayerPrefs.GetString("Slot" + i, string.Empty);
        }
        for (int i=0; i<m_ASlotAvatarName.Length; i++)
        {
            m_ASlotAvatarTexNum[i] = PreviewLabs.PlayerPrefs.GetInt("SlotTexNum" + i, 1);
        }

        m_SlotSelected = PreviewLabs.PlayerPrefs.GetInt("SlotSelected", 0);
        m_SlotToSave = m_SlotSelected;
		
		// Stored as 0 or 1; any nonzero value reads as open.
		m_PracticeIsOpen = Convert.ToBoolean(PreviewLabs.PlayerPrefs.GetInt("PracticeIsOpen",0));

        // Indexes the slot arrays with the stored selection, so a stored "SlotSelected" outside 0
        // to 3 makes this throw.
        SetSelectedSlotAvatar();

        m_AndroidStore = IdentifyAndroidStore();
    }

    /// <summary>
    /// Applies server-side profile data to slot 0 only, then saves without the NotifyMgr callback
    /// that SavePrefs adds. With null data the current language is kept and the player is
    /// deselected. Otherwise the remote language (current language as fallback), avatar and status
    /// replace slot 0, and that avatar is loaded.
    /// </summary>
    static public void LoadRemotePrefs(UserGameStatus ugs)
    {
        EnsureLoaded(); // to have profile strings filled (even thoug no longer used)

        int slot = 0;   // hardcoded to first slot

        // assign remote values to local memory
        if (ugs == null) // no data available - deactivate
        {
            // do not set the language back to English, that just feels terrible
            SetCurrentLanguage(GetCurrentLanguage()); // as opposed to m_DEFAULTLanguage - remains in memory for later GPS ops
            m_SlotSelected = slot;

            // unselect the currently active player; its local profile stays
            PlPlayerMgr.m_IsPlayerSelected = false;
        }
        else // remote data found - apply it
        {
            SetCurrentLanguage(LanguageUtil.StringToLanguage(ugs.language, GetCurrentLanguage()));
            m_ASlotAvatarName[slot] = ugs.avatar.m_Name;
            m_ASlotAvatarTexNum[slot] = ugs.avatar.m_TexNum;
            m_SlotSelected = slot;

            PlPlayerMgr.m_CurrentPlayer = ugs.status;

            PlPlayerMgr.LoadPlayer(ugs.avatar);
        }
        
        // save to disk so on next startup we don't immedietely have to revert to defaults (even if already invalid)
        SavePrefsNoNotify();
    }

    /// <summary>
    /// Loads the first avatar in PlPlayerMgr's list whose name and texture number both match the
    /// selected slot; if none matches, no avatar is loaded.
    /// </summary>
    static private void SetSelectedSlotAvatar()
    {
        string slotAvatarName = m_ASlotAvatarName[m_SlotSelected];
        int slotAvatarTexNum  = m_ASlotAvatarTexNum[m_SlotSelected];

        foreach (PlPlayerAvatar avatar in PlPlayerMgr.GetLPlayer())
        {
            if (avatar.m_Name == slotAvatarName && avatar.m_TexNum == slotAvatarTexNum)
            {
                PlPlayerMgr.LoadPlayer(avatar);
                break;
            }
        }
    }

    /// <summary>
    /// Converts the old integer "Language" key into the "LanguageName" string key and deletes the
    /// old key, so this runs only once per stored profile. On Android, four of the languages are
    /// replaced by the device language instead of being kept.
    /// </summary>
    static void UpgradePrefsFormat()
    {
        bool oldPrefExists = PreviewLabs.PlayerPrefs.HasKey("Language");

        if (oldPrefExists)
        {
            m_ForcedFirstAvatarName = "Joe";
        }

        if (oldPrefExists)
        {
            // attempt to convert from the enum GET to the string SET
            TextMgr.Language language = (TextMgr.Language)PreviewLabs.PlayerPrefs.GetInt("Language");

            if (Application.platform == RuntimePlatform.Android)
            {
                if (language == TextMgr.Language.Norwegian || language == TextMgr.Language.Korean || language == TextMgr.Language.Spanish || language == TextMgr.Language.Swedish)
                {
                    language = DefaultSystemLanguage();
                }
            }

            PreviewLabs.PlayerPrefs.SetString("LanguageName", language.ToString());

            PreviewLabs.PlayerPrefs.DeleteKey("Language");
        }
    }


    /// <summary>
    /// Compares gameVal, case-sensitively, with the name of each value below Max; null, empty or
    /// unknown strings return defaultGame. For example, "Dream" gives Game.Dream, while "dream"
    /// gives the default.
    /// </summary>
    static Game StringToGame(string gameVal, Game defaultGame)
    {
        Game resultGame = defaultGame; // default to the default if we don't find anything better

        if (gameVal != null) // we found a string
        {
            for (int iLevel = 0; iLevel < (int)Game.Max; ++iLevel)
            {
                Game thisGame = (Game)iLevel;
                if (thisGame.ToString() == gameVal)
                {
                    resultGame = thisGame;
                    break;
                }
            }
        }

        return resultGame;
    }

    /// <summary>
    /// Enum.IsDefined with a string accepts only an exact, case-sensitive name, so the
    /// case-insensitive Parse only runs on a valid name. The empty string from a missing asset is
    /// not defined and leaves GooglePlay, as does any exception, which is logged.
    /// </summary>
    static AndroidStore IdentifyAndroidStore()
    {
        AndroidStore store = AndroidStore.GooglePlay;   // fallback

        string enumText = string.Empty;

        try
        {
            enumText = ReadAndroidStorePrefs();
            if (Enum.IsDefined(typeof(AndroidStore), enumText)) // case-sensitive
            {
                store = (AndroidStore)Enum.Parse(typeof(AndroidStore), enumText, true);
            }
        }
        catch( Exception ex )
        {
            Debug.LogError("Couldn't read of convert storepref '" + enumText +"' to AndroidStore enum: " + ex);
        }

        return store;
    }

    static string ReadAndroidStorePrefs()
    {
        // sadly this can't be in persistent data or even Preferences folders, so we are encoding it in Resources folder for now :(

        // read file relative to 'Resources' folder using a reserved filename - if it doesn't exist we'll load an empty one
        TextAsset storePrefs = (TextAsset)Resources.Load("AndroidStore");
        // A missing "AndroidStore" asset gives an empty string. Otherwise surrounding whitespace
        // is trimmed, so a trailing newline does not spoil the name match.
        if (storePrefs == null)
        {
            return string.Empty;
        }

        string prefsTxt = storePrefs.text.Trim();

        return prefsTxt;
    }


    /// <summary>
    /// Based on the languageEnum or string used in the PrefMgr files figure out which version to use for this game.
    /// </summary>
    /// <returns></returns>
    static TextMgr.Language DefaultSystemLanguage()
    {
        // Device languages not listed below, English included, give English; Chinese maps to
        // ChineseSimplified.
        TextMgr.Language lang = TextMgr.Language.English;	// fallback

        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                // default, so we're all set already
                break;

            case SystemLanguage.Spanish:    // default for applet
                lang = TextMgr.Language.Spanish;
                break;

            case SystemLanguage.Swedish:
                lang = TextMgr.Language.Swedish;
                break;

            case SystemLanguage.French:
                lang = TextMgr.Language.French;
                break;

            case SystemLanguage.Norwegian:
                lang = TextMgr.Language.Norwegian;
                break;

            case SystemLanguage.Portuguese:
                lang = TextMgr.Language.Portuguese;
                break;
            
            case SystemLanguage.Danish:
                lang = TextMgr.Language.Danish;
                break;

            case SystemLanguage.German:
                lang = TextMgr.Language.German;
                break;

            case SystemLanguage.Russian:
                lang = TextMgr.Language.Russian;
                break;
            
            case SystemLanguage.Korean:
                lang = TextMgr.Language.Korean;
                break;

            case SystemLanguage.Chinese:
                lang = TextMgr.Language.ChineseSimplified;
                break;
            
            case SystemLanguage.Finnish:
                lang = TextMgr.Language.Finnish;
                break;

            case SystemLanguage.Dutch:
                lang = TextMgr.Language.Dutch;
                break;

            case SystemLanguage.Basque:
                lang = TextMgr.Language.Basque;
                break;

            case SystemLanguage.Estonian:
                lang = TextMgr.Language.Estonian;
                break;

            case SystemLanguage.Turkish:
                lang = TextMgr.Language.Turkish;
                break;

            default:
                break;
        }

        return lang;
    }

    /// <summary>
    /// Writes all preferences, then calls NotifyMgr.OnAfterSavePrefs; LoadRemotePrefs uses the
    /// variant without that call.
    /// </summary>
    static public void SavePrefs()
    {
        SavePrefsNoNotify();

        NotifyMgr.OnAfterSavePrefs();
    }

    /// <summary>
    /// Writes every key that LoadPrefs reads, in the same encodings, then flushes with Save.
    /// </summary>
    static private void SavePrefsNoNotify()
    {
        PreviewLabs.PlayerPrefs.SetString("LevelDesign", GetSelectedLevelDesignLoaderKey());

        // Tutoriel
        SetBoolPref("ShowTutorials", m_CurrentShowTuto);

        PreviewLabs.PlayerPrefs.SetInt("Screen", (int)m_Screen);

        SetPercentPref("MusicVol", GOMusicMgr.m_MusicVol);
        SetPercentPref("SoundEffectVol", GOMusicMgr.m_SoundEffectVol);

        PreviewLabs.PlayerPrefs.SetString("LanguageName", m_CurrentLanguage.ToString());

        for (int i=0; i<m_ASlotAvatarName.Length; i++)
        {
            // A slot with a null name is skipped, texture number included. After LoadPrefs no slot
            // is null, because every read there has a default.
            if (m_ASlotAvatarName[i] != null)
            {
                PreviewLabs.PlayerPrefs.SetString("Slot" + i, m_ASlotAvatarName[i]);
                PreviewLabs.PlayerPrefs.SetInt("SlotTexNum" + i, m_ASlotAvatarTexNum[i]);
            }
        }
        PreviewLabs.PlayerPrefs.SetInt("SlotSelected", m_SlotToSave);

        PreviewLabs.PlayerPrefs.SetInt("PracticeIsOpen", Convert.ToInt32(m_PracticeIsOpen));
		
        PreviewLabs.PlayerPrefs.SetInt("PrefsVersion", m_PrefsVersion);
        PreviewLabs.PlayerPrefs.SetString("GameName", m_Game.ToString());

        PreviewLabs.PlayerPrefs.Save();
    }

    /// <summary>
    /// Only a stored 1 counts as true; 0 or any other number is false.
    /// </summary>
    static bool GetBoolPref(string key, bool defaultValue)
    {
        int defaultVal = defaultValue ? 1 : 0;
        int result = PreviewLabs.PlayerPrefs.GetInt(key, defaultVal);
        return (result == 1);
    }

    /// <summary>
    /// Fractions are stored as whole hundredths and truncated. A value of 0.75 becomes 75 and reads
    /// back as 0.75, while 0.257 becomes 25 and reads back as 0.25.
    /// </summary>
    static float GetPercentPref(string key, float percentValue)
    {
        int defaultValue = (int)(percentValue * 100.0f);
        int result = PreviewLabs.PlayerPrefs.GetInt(key, defaultValue);
        return 0.01f * result;
    }

    static void SetBoolPref(string key, bool newValue)
    {
        int intVal = newValue ? 1 : 0;
        PreviewLabs.PlayerPrefs.SetInt(key, intVal);
    }

    /// <summary>
    /// Truncates to hundredths in the same way, so a volume survives a save and load only to two
    /// decimals.
    /// </summary>
    static void SetPercentPref(string key, float percentValue)
    {
        int intVal = (int)(percentValue * 100.0f);
        PreviewLabs.PlayerPrefs.SetInt(key, intVal);
    }

    /// <summary>
    /// True if we are allowed to send tracking stats. See the comments on the property m_GameTrackingEnabled for more!
    /// </summary>
    /// <returns>True if we should send tracking events to our server.</returns>
    static public bool GameTrackingEnabled()
    {
        return PrefMgr.m_GameTrackingEnabled;
    }

    static public bool LocalGameTrackingEnabled()
    {
        return m_LocalGameTrackingEnabled;
    }

    /// <summary>
    /// Always false in production, whatever m_CanLoadFromExternDataFolder holds.
    /// </summary>
    static public bool CanLoadFromExternDataFolder()
    {
        return !m_ProdVersion && m_CanLoadFromExternDataFolder;
    }

    static public bool GameCanRunNow()
    {
        return GameCanRun(System.DateTime.Now);
    }

    /// <summary>
    /// True only while Now is strictly earlier than the stop date; a time equal to it already
    /// counts as too late. In production the stop date keeps its initial value.
    /// </summary>
    static public bool GameCanRun(System.DateTime Now)
    {
        return Now.CompareTo(m_StopDate) < 0;
    }

    static public void ToggleDebug()
    {
        DebugMgr.ToggleDebug();
    }

    static public bool GetShowDebug()
    {
        return DebugMgr.m_ShowDebug != DebugMgr.ShowDebugStatus.Nothing;
    }

    /// <summary>
    /// GameDataMgr changes its selected design first, then PlPlayerMgr takes it up; the two methods
    /// below follow the same order.
    /// </summary>
    static public void ToggleLevelDesign()
    {
        GameDataMgr.Instance.NextLevelDesign();
        PlPlayerMgr.SetCurrentLevelDesign();
    }

    static public void ToggleEditorMode()
    {}

    static public void TogglePlayLevelDesign()
    {
        GameDataMgr.Instance.SwitchToDefault();
        PlPlayerMgr.SetCurrentLevelDesign();
    }

    static public void TogglePracticeLevelDesign()
    {
        GameDataMgr.Instance.SwitchToPractice();
        PlPlayerMgr.SetCurrentLevelDesign();
    }

    static public string GetSelectedLevelDesignLoaderKey()
    {
        return GameDataMgr.Instance.SelectedLevelDesignLoaderKey();
    }

    /// <summary>
    /// Large and Small both set a card size of 72 pixel-perfect units with no finger offset. Small
    /// computes its zoom as 72/72 = 1, the same as Large. Max matches no case and leaves the
    /// previous card values.
    /// </summary>
    static void SetScreen(Screen _screen)
    {
        m_Screen = _screen;

        switch (m_Screen)
        {
            case Screen.Large:
                m_pCardSize = 72.0f;
                m_pCardZoomFactor = 1.0f;
                m_pCardFingerDistY = 0.0f;
                break;

            case Screen.Small:
                m_pCardSize = 72.0f; // sizes are all defined in new Pixel Perfect (PP) units
                m_pCardZoomFactor = m_pCardSize / 72.0f;
                m_pCardFingerDistY = 0.0f;
                break;
        }
    }

    static Screen DetectDeviceScreen()
    {
        return Screen.Large;
    }

    /// <summary>
    /// Cycles Large, Small and back, since Max equals 2; from Small, (1+1)%2 = 0 gives Large.
    /// </summary>
    static public void NextScreen()
    {
        int nextScreen = (int)m_Screen;
        nextScreen = (nextScreen + 1) % (int)Screen.Max;
        SetScreen((Screen)nextScreen);
    }

    static public Vector2 GetCardZoomVector()
    {
        return new Vector2(m_CardZoomFactor, m_CardZoomFactor);
    }

    //
    // Open or close the practice world
    //
    
    static public void OpenPractice()
    {
        // Practice can only be opened or closed when the config allows it; otherwise the call is
        // logged and ignored.
        if(!IsPracticeAvailable())
        {
            Debug.LogError("Trying to open practice in a non practice enabled build. Ignoring");
            return;
        }
        
        m_PracticeIsOpen = true;
    }
    static public void ClosePractice()
    {
        if(!IsPracticeAvailable())
        {
            Debug.LogError("Trying to close practice in a non practice enabled build. Ignoring");
            return;
        }

        m_PracticeIsOpen = false;
	}
	
    /// <summary>
    /// Should be used to decide if the practice world UI should even be visible
    /// </summary>
    /// <returns>true if this is a version with practice world available</returns>
    static public bool CanShowPractice()
    {
        return IsPracticeAvailable();
    }
	
    /// <summary>
    /// Behind the Complexity Lock Level school version is a set of coded features intended for school entities. 
    /// </summary>
    /// <returns>true if this is a version with school features available.</returns>
	static public bool IsSchoolVersion() {
		return false;
	}
	
    /// <summary>
    /// Will return true if we are in Given Practice mode. Note that this only has meaning if practice world is enabled.
    /// </summary>
    /// <returns>true if we are in Given Practice mode.</returns>
    static public bool PracticeIsOpen()
    {
        // When the config disables practice, this reports closed regardless of the stored flag.
        if(!CanShowPractice())
        {
            return false;
        }
		
        return m_PracticeIsOpen;
	}

}
