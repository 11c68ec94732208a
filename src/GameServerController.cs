using System;
using System.Collections;

using UnityEngine;
using VALROVIA.GameServer.Api;

public class GameServerController : MonoBehaviour
{
    private static GameServerController _Instance;
    static string m_GameName;

    private void Awake()
    {
        _Instance = this;
    }

    public static GameServerController GetInstance()
    {
        return _Instance;
    }

    public void SetGameName(string _GameName)
    {
        m_GameName = _GameName;
    }

    public void SetServerURL(string _serverURL)
    {
        GameServer.SetServerURL(_serverURL);
    }

    public void SetCSRF(string _csrf)
    {
        GameServer.SetCSRF(_csrf);
        ScInit.GetInstance().ReceivedCSRF();
    }

	/// <summary>
	/// SetGameName must be called first. Registering AfterSave here makes every pref save trigger a
	/// POST.
	/// </summary>
	public void CompleteInitialization()
	{
        if (m_GameName == null)
        {
            throw new Exception("Invalid setup: missing GameName");
        }

        Debug.Log("Game initialized for Game: " + m_GameName + " on server: " + GameServer.GetServerURL());

        NotifyMgr.AfterSavePrefs += AfterSave;

        // Start by fetching data from server and then overwrite prefs.
        StartGETUserGameData();
	}

    // The 1st step of SAVE is to update and serialize UserGameStatus, then delegate the network call to CRT
    void AfterSave()
    {
        // Save takes three steps: build from prefs, serialize, then POST in a coroutine.
        UserGameStatus ugs = BuildUserGameStatusFromPrefs();
        Dump(ugs);
        string _Json = UserGameStatus.Serialize(ugs);
        Debug.Log("POSTING " + _Json);
        StartPOSTUserGameData(_Json);
    }

    void Dump(UserGameStatus ugs)
    {
        Debug.Log("Language: " + ugs.language);
        Debug.Log("Avatar: " + ugs.avatar);
        Debug.Log("Status: " + ugs.status);
    }

    //- "avatar" : a json:object with avatar (change of "skin" in game language)
    //- "language" : a string with the current game language one of supported language in the game
    //- "status" : the current status of game,i.e, player levels information, e.g, stars shard, etc.
    //  Note that player name is not included here. It is generally acquired in the main web site.
	static UserGameStatus BuildUserGameStatusFromPrefs()
	{
        string _Language = PrefMgr.GetCurrentLanguage().ToString();
        PlPlayerAvatar _Avatar = PlPlayerMgr.m_CurrentPlayerAvatar;
        PlPlayerStatus _Status = PlPlayerMgr.m_CurrentPlayer;

        return new UserGameStatus(_Language, _Avatar, _Status);
	}

    // The 3rd step of LOAD is to update preferences, then check that everything is set 
    void SetUserGameStatusIntoPrefs(UserGameStatus ugs)
    {
        PrefMgr.LoadRemotePrefs(ugs);

        // System info is posted only after a successful load.
        StartCoroutine(POSTUserGameDataSysInfo());
    }

    void StartGETUserGameData()
    {
        StartCoroutine(GETUserGameData());
    }

    void StartPOSTUserGameData(string _Json)
    {
        StartCoroutine(POSTUserGameData(_Json));
    }

    // The 2nd step of LOAD is to process data from serialized UserGameStatus
    IEnumerator GETUserGameData()
    {
        IEnumerator getRoutine = GameServer.GetData(m_GameName, "UserGameStatus");
        var routine = this.StartCoroutine<string>(getRoutine);
        yield return routine.coroutine;

        try
        {
            HandleGetData(routine.Value);
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to GETUserGameData: " + e.Message);
            GameServer.SetError("Failed to retrieve profile data from server.\nCheck your connection or contact an administrator.");
            // Rethrown after the on-screen error is set, so ReceivedGetData is never called on
            // failure.
            throw e;
        }

        ScInit.GetInstance().ReceivedGetData();
    }

    void HandleGetData(string _JsonGetData)
    {
        Debug.Log(_JsonGetData);
        UserGameStatus ugs;
        // A literal "{}" means no stored profile; null is passed on to LoadRemotePrefs.
        if (_JsonGetData.Equals("{}"))
        {
            // Initializa Empty UserGameStatus 
            ugs = null;
        }
        else {
            ugs = UserGameStatus.Deserialize(_JsonGetData);
            Dump(ugs);
        }
        SetUserGameStatusIntoPrefs(ugs);
    }

    IEnumerator POSTUserGameData(string _Json)
    {
        IEnumerator postRoutine = GameServer.PostData(m_GameName, "UserGameStatus", _Json);
        var routine = this.StartCoroutine<string>(postRoutine);
        yield return routine.coroutine;

        try
        {
            HandlePostData(routine.Value);
            // A successful save clears any displayed error, which lets a later failure show again.
            GameServer.SetError(string.Empty);
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to POSTUserGameData: " + e.Message);
            GameServer.SetError("Attempting to restore connection\nChanges made now may not be saved.\nCheck your connection or contact an administrator.");
        }
    }

    IEnumerator POSTUserGameDataSysInfo()
    {
        // We are not interested in getting the latest error, we are in the beggining of the game!
        string _Json = ErrorReporter.GetInstance().BuildPostData("N/A", "N/A", LogType.Exception);
            
        IEnumerator postRoutine = GameServer.PostData(m_GameName, "LatestSysInfo", _Json);
        var routine = this.StartCoroutine<string>(postRoutine);
        yield return routine.coroutine;

        try
        {
            HandlePostData(routine.Value);
        }
        catch (Exception e)
        {
            // A failure here is only logged and sets no on-screen error.
            Debug.LogError("Failed to POSTUserGameDataSysInfo: " + e.Message);
        }
    }

    void HandlePostData(string _PostData)
    {
        Debug.Log(_PostData);
    }

    /// <summary>
    /// Loads a message from the Api to the User
    /// </summary>
    void OnGUI()
    {
        string errorMsg = GameServer.GetError();

        // Skipped until fonts are loaded, because the label needs FontMgr.
        if (errorMsg != string.Empty && FontMgr.m_Inst != null)
        {
            // Make the GUI span 1/6 of the screen, using the full screen width
            float width = Screen.width;
            float height = Screen.height / 6f;
            Rect position = new Rect((Screen.width / 2f) - (width / 2f), 0, width, height);

            // Save the previous values to restore after the message is displayed
            Color _BackupColor = GUI.color;
            GUI.DrawTexture(position, Resources.Load("Images/Fx/haloN") as Texture2D);
            TextAnchor _FallBackAlignment = GUI.skin.label.alignment;
            GUISkin _BkSkin = GUI.skin;

            GUI.color = Color.red;
            // This changes the font on the shared skin object itself, which the skin restore below
            // does not undo.
            GUI.skin.font = FontMgr.GetFont(FontMgr.Type.Title, 1).font;
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.Label(position, errorMsg);
            
            // Restore the previous values
            GUI.color = _BackupColor;
            GUI.skin.label.alignment = _FallBackAlignment;
            GUI.skin = _BkSkin;
        }
    }
}
