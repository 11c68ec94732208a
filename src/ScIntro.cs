/*
 * Runs the title menu. Awake loads preferences, wakes the shared managers and sends a build that
 * may no longer run to ScGameExpired; Start sets music and layout, restores the saved profile slot
 * and builds floating islands, each carrying a chapter's dragon. Update routes input either to the
 * first-page buttons or to the quit confirmation in m_Question, while FixedUpdate drifts the
 * visible islands toward random targets. The static side flag chooses the play path (side A,
 * islands shown) or the practice path (side B). Changing profile slot reloads the player, saves
 * the slot and rebuilds the dragons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScIntro : ScBase
{
    //
	// ATTRIBUTES
	//

	#region Attributes

	public enum State
	{
		Intro,
		Question
	}

	public enum State2
	{
		Intro,
		Intro2
	}
	
	/// <summary>
	/// Switched to Question by OnApplicationQuitConfirm and back to Intro when the player answers
	/// no; Update and OnGUI both branch on it.
	/// </summary>
	public State m_State;
	
	public static ScIntro m_Inst;

	/// <summary>
	/// Set by AwakeAllMgr, which other scenes can also call to start the managers.
	/// </summary>
	public static bool m_WasAwaken = false;
	
	private Texture2D m_NoAvatarTex;
	private Texture2D m_CurrentAvatarTex;
	
	/// <summary>
	/// Kept in iPad reference coordinates; GUIUtil.AdaptToScreenR converts it each time it is drawn
	/// or hit-tested.
	/// </summary>
	private Rect m_AvatarTexRect;

    public float m_TimeStartIntro2;

	private Vector2 m_AvatarPos = Vector2.zero;

    public MouseUtil m_MouseUtil = new MouseUtil();

    public bool MouseWasUp = true;
    
    public bool m_DisableBubbleShader = false;
	
	private ScQuestion m_Question = new ScQuestion();

	private ActionFirstPage m_ActionFirstPage = null;
	
	/// <summary>
	/// Index into m_AAvatarSlot, wrapping at both ends when stepping between profiles.
	/// </summary>
	private int m_CurrentSlot = 0;

	// dragons stuff
	private float m_DragonZoom = 0.5f;
	/// <summary>
	/// Holds one texture per island from the last CreateDragonList, in chapter order, so index
	/// numChap matches; the textures are destroyed and the list refilled on each rebuild.
	/// </summary>
	private List<Texture2D> m_DragonTexList = new List<Texture2D>();
    private List<GameObject> m_IslandList = new List<GameObject>();
    /// <summary>
    /// Parallel to m_IslandList: entry i is the local position island i is drifting toward.
    /// </summary>
    private List<Vector2> m_IslandPosTargetList = new List<Vector2>();
    /// <summary>
    /// Each coordinate of a drift target lies within plus or minus this distance.
    /// </summary>
    private float m_MaxIslandMvtDist = 0.02f;
    /// <summary>
    /// Distance an island moves in each FixedUpdate.
    /// </summary>
    private float m_IslandMvtSpeed = 0.0001f;

	/// <summary>
	/// Slot i matches PrefMgr.m_ASlotAvatarName[i] and m_ASlotAvatarTexNum[i]; empty slots stay
	/// null.
	/// </summary>
	public PlPlayerAvatar[] m_AAvatarSlot = new PlPlayerAvatar[PrefMgr.GetMaxAllowedProfiles()];

	#endregion Attributes


    /// <summary>
    /// Static, so the chosen side survives reloading the scene; side A offers play and islands,
    /// side B offers practice.
    /// </summary>
    public static bool m_IsSideA = true;

    public static bool IsSideA()
    {
        return m_IsSideA;
    }
    public static bool IsSideB()
    {
        return !m_IsSideA;
    }

	//
	// METHODS
	//	

    public override void Awake()
    {
        m_Logger.SetLevel(Level.Debug);
        base.Awake();
        ScIntro.m_Inst = this;
        PrefMgr.EnsureLoaded();

        AwakeAllMgr();

        // No return follows the redirect, so the rest of Awake still runs in this scene.
        if (!PrefMgr.GameCanRunNow())
        {
            LoadLevel("ScGameExpired");
        }

        m_ActionFirstPage = new ActionFirstPage();

        MthCardFunc_Bracket.GetInstance().m_DisableShader = m_DisableBubbleShader;
	
        // Fallback picture shown when no player is selected.
        m_NoAvatarTex = (Texture2D)Resources.Load("Images/Avatars/avatarNeutre");
    }

    public static void AwakeAllMgr()
    {
        // The managers read the settings: loaded first, also for a scene started without Intro.
        PrefMgr.EnsureLoaded();
        m_WasAwaken = true;
        ErrorReporter.GetInstance();
        GamingStatsMgr.GetInstance();
        PlPlayerMgr.Start();
        MthCardBk.Start();
        MthCardCardBank.Start();
        TextureBk.Start();
    }

    public static void PlayMenuMusic()
    {
        AudioClip audioClip = (AudioClip)Resources.Load("Music/" + "SndLoop_Game_WhilePlaying");

	    GOMusicMgr.PlayMusic(audioClip, 1.0f);
	}



    private void Start()
    {
        ScPlayEditor2.m_CurrentChapter = string.Empty;

        PlayMenuMusic();

        float screenRatio = (float)Screen.width / (float)Screen.height;
        // Widens the cover plane for screens wider than 4:3. At 1920x1080 the ratio is about 1.78,
        // so x and z scale by about 1.34; 1024x768 gives 1.333, still above 1.33, so it scales by
        // about 1.0025.
        if (screenRatio > 1.33f)
        {
            GameObject GoPlaneCache = GameObject.Find("PlaneCacheY");
            if (GoPlaneCache != null)
            {
                Vector3 scale = GoPlaneCache.transform.localScale;
                scale.x *= screenRatio / 1.33f;
                scale.z *= screenRatio / 1.33f;
                GoPlaneCache.transform.localScale = scale;
            }

        }

        ButtonMgr.getSingleton().ClearAllBt();
        m_SceneToLoadBackOnReturn = "Intro";

        CreateOptionsButton();

        // Order matters: FillAvatarSlot restores m_CurrentSlot, and CreateIslandList must fill
        // m_IslandList before SetSelectedPlayerSlot rebuilds dragons by indexing it.
        FillAvatarSlot();

        CreateIslandList();

        SetSelectedPlayerSlot(true);

        UpdateSelectedAvatarTexture();
    }
		
	
	/// <summary>
	/// Picks the selected player's picture or the neutral one, shows the buttons that fit the
	/// selection, and centres the picture rectangle.
	/// </summary>
	private void UpdateSelectedAvatarTexture()
	{
		m_CurrentAvatarTex = m_NoAvatarTex;
		if (PlPlayerMgr.m_IsPlayerSelected) {
			m_CurrentAvatarTex = PlPlayerMgr.GetCurrentAvatarIntroTex();
		}

        // Create-profile shows only without a player; play on side A or practice on side B shows
        // only with one.
        m_ActionFirstPage.m_ButProfile.SetActive(!PlPlayerMgr.m_IsPlayerSelected);
		if (ScIntro.IsSideA())
		{
	        m_ActionFirstPage.m_ButPlay.SetActive(PlPlayerMgr.m_IsPlayerSelected);
		}
		else
		{
            m_ActionFirstPage.m_ButPractice.SetActive(PlPlayerMgr.m_IsPlayerSelected);
		}
        m_ActionFirstPage.m_ButModifyProfile.SetActive(PlPlayerMgr.m_IsPlayerSelected);

        // Centres the texture horizontally in the reference width, shifted right by 8, at a fixed
        // height of 286; width/2 is integer division.
        m_AvatarPos.x = (GUIUtil.IpadScreen.x / 2) - (m_CurrentAvatarTex.width / 2) + 8;
        m_AvatarPos.y = 286;
        
		m_AvatarTexRect = new Rect(m_AvatarPos.x, m_AvatarPos.y, m_CurrentAvatarTex.width, m_CurrentAvatarTex.height);
	}
	
    /// <summary>
    /// Rebuilds the slot array from saved preferences by matching name and texture number against
    /// the loaded players; the first match wins and unmatched slots stay null.
    /// </summary>
    private void FillAvatarSlot()
    {
        List<PlPlayerAvatar> lPlayer = null;
        lPlayer = PlPlayerMgr.GetLPlayer();
        for (int i = 0; i < m_AAvatarSlot.Length; i++)
        {
            m_AAvatarSlot[i] = null;

            string avatarName = PrefMgr.m_ASlotAvatarName[i];
            int avatarTexNum = PrefMgr.m_ASlotAvatarTexNum[i];

            if (avatarName != string.Empty && avatarName != null)
            {
                for (int iPlayer = 0; iPlayer < lPlayer.Count; iPlayer++)
                {
                    if (lPlayer[iPlayer].m_Name == avatarName &&
                        lPlayer[iPlayer].m_TexNum == avatarTexNum)
                    {
                        m_AAvatarSlot[i] = lPlayer[iPlayer];
                        break;
                    }
                }
            }
        }

        m_CurrentSlot = PrefMgr.m_SlotSelected;
    }

    private void SetSelectedPlayerSlot(bool _DoSave = false)
    {
        // An empty slot marks no player selected instead of loading one; only a filled slot saves
        // when _DoSave is set.
        PlPlayerAvatar avatar = m_AAvatarSlot[m_CurrentSlot];
        if (avatar != null)
        {
            PlPlayerMgr.LoadPlayer(avatar);

            PlPlayerMgr.SetCurrentLevelDesign();

            if (_DoSave)
            {
                PrefMgr.m_SlotToSave = m_CurrentSlot;
                PrefMgr.SavePrefs();
            }
        }
        else
        {
            PlPlayerMgr.m_IsPlayerSelected = false;
        }

        if (PrefMgr.m_SlotSelected != m_CurrentSlot)
        {
			PrefMgr.m_SlotSelected = m_CurrentSlot;

			// Clears useless locked levels caches derived from a different profile.
			MthChapterBk.ClearChapterList();
		}

        // The avatar and dragons are refreshed after every slot change, whether or not the slot
        // held a player.
        UpdateSelectedAvatarTexture();

        CreateDragonList();
    }
    
    /// <summary>
    /// Returns 1 for a locked chapter; otherwise returns the last unlocked level index, which
    /// becomes the number in the dragon file name.
    /// </summary>
    private int GetIslandDragonId(int chapterId)
    {
        int nextUnlockedLevelId = 1;
        PlPlayerStatus player = PlPlayerMgr.m_CurrentPlayer;
        PlPlayerStatus.ChapterStatus chapterStatus = player.GetOrCreateChapterStatus(chapterId);
        if (!chapterStatus.IsLocked())
        {
            nextUnlockedLevelId = ScMenuChap.FindLastUnlockedLevelIdxForChapter(player, chapterId);
        }

        return nextUnlockedLevelId;
    }

    private void CreateIslandList()
    {
        m_IslandList.Clear();
        m_IslandPosTargetList.Clear();
        // Islands are found by name, "Island1" upward; missing ones are skipped, and each found
        // one gets its screen-adapted inset and a first drift target.
        for (int numChap = 0; numChap < ScMenuChapBase.NB_ISLANDS; numChap++)
        {
            GameObject goIsland = GameObject.Find("Island" + (numChap + 1));
            if (goIsland != null)
            {
                goIsland.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(goIsland.guiTexture.pixelInset);
                m_IslandList.Add(goIsland);
                m_IslandPosTargetList.Add(GetRandomIslandMvtDir());
            }
        }
    }

    private void CreateDragonList()
    {
        // Dragon levels are read after TogglePlayLevelDesign and SetCurrentLevelDesign; side B
        // calls TogglePracticeLevelDesign at the end.
        PrefMgr.TogglePlayLevelDesign();
        
		// Textures from the previous rebuild are destroyed before the list is cleared so they are
		// not left loaded.
		if (m_DragonTexList.Count > 0)
		{
			// Unloads dragon textures individually.
			for (int i = 0; i < m_DragonTexList.Count; ++i)
			{
	            Texture2D usedTexture = m_DragonTexList[i];
            	TextureUtil.DestroyTex(ref usedTexture);
			}
		}
		
        m_DragonTexList.Clear();
        PlPlayerMgr.SetCurrentLevelDesign();
    
        for (int numChap = 0; numChap < ScMenuChapBase.NB_ISLANDS; numChap++)
        {
            GameObject goIsland = m_IslandList[numChap];

            // Without a player, or on side B, the island is hidden. Side A with no player skips
            // the dragon entirely, while side B still builds dragons on hidden islands.
            if (!PlPlayerMgr.m_IsPlayerSelected ||
                ScIntro.IsSideB())
            {
                goIsland.SetActive(false);
                
                if (ScIntro.IsSideA())
                    continue;
            }
            if (ScIntro.IsSideA())
            {
                goIsland.SetActive(true);
            }

            // Destroy the previous dragon if it exists, then create a new one.
            GameObject goDragonPrev = GameObject.Find("dragon" + (numChap + 1));
            if (goDragonPrev != null)
            {
                UnityEngine.Object.Destroy(goDragonPrev);
            }

			// Creates new texture object for the current dragon
			Texture2D dragonTex = null;
			int chapitreId = numChap;
			int levelId = GetIslandDragonId(chapitreId);
			// Example: chapter 0 whose last unlocked level is 3 gives "DragonsDemi/L1_03"; a
			// locked chapter gives "..._01".
			string nom = "DragonsDemi/L" + (chapitreId + 1) + "_0" + levelId;
			TextureUtil.LoadFromBytes(ref dragonTex, nom);
			// Missing artwork stops the rebuild with an exception naming the resource.
			if(dragonTex == null)
			{
			    // Erreur / assert 
			    throw new System.Exception("Resource '"+ nom + "' not found");
			}
			
            m_DragonTexList.Add(dragonTex);
            
            // Create texture for the dragon
            goDragonPrev= new GameObject("dragon"+(numChap+1));
            // Parenting makes the dragon drift with its island; the z offset of one draws it above
            // the island.
            goDragonPrev.transform.parent = goIsland.transform;
            goDragonPrev.transform.localPosition = new Vector3(0, 0, goIsland.transform.localPosition.z+1);
            GUITexture guiTextureIsle = goIsland.guiTexture;
            GUITexture guiTextureDragon = goDragonPrev.AddComponent<GUITexture>();
            guiTextureDragon.texture = m_DragonTexList[numChap];

            // Define dragon posX and posY
            Texture2D islandTexture = goIsland.guiTexture.texture as Texture2D;
            // Example: a 200x160 dragon at zoom 0.5 is 100x80. On a 300x250 island it sits at
            // (150-50, 250-40) = (100, 210) in reference units. That point is adapted to the
            // screen and added to the island inset, which was already adapted.
            float zoom_dragon_width = dragonTex.width * m_DragonZoom;
            float zoom_dragon_height = dragonTex.height * m_DragonZoom;

            Vector2 pos = GUIUtil.AdaptToScreen(
                new Vector2(islandTexture.width / 2 - zoom_dragon_width / 2,
                            islandTexture.height - zoom_dragon_height / 2));

            zoom_dragon_width *= GUIUtil.AdaptScreenWidthFactor();
            zoom_dragon_height *= GUIUtil.AdaptScreenHeightFactor();
            Rect posDragon = new Rect(guiTextureIsle.guiTexture.pixelInset.x + pos.x,
                                         guiTextureIsle.guiTexture.pixelInset.y + pos.y,
                                         zoom_dragon_width, zoom_dragon_height);

            guiTextureDragon.pixelInset = posDragon;
        }
        
		if (ScIntro.IsSideB())
		{
	        PrefMgr.TogglePracticeLevelDesign();
		}
    }
    
    /// <summary>
    /// Steps forward with wraparound until a filled slot is found. The count caps the recursion, so
    /// with every slot empty it returns the slot just after the start: 3 slots starting at 0 gives
    /// 1.
    /// </summary>
    private int GetNextUsedSlot(int _CurrentSlot, int _NbSlotParsed)
    {
		_CurrentSlot++;
    	if (_CurrentSlot == m_AAvatarSlot.Length)
		{
			_CurrentSlot = 0;
		}

		if (m_AAvatarSlot[_CurrentSlot] == null
            && _NbSlotParsed < m_AAvatarSlot.Length) 
        {
    	    _CurrentSlot = GetNextUsedSlot(_CurrentSlot, ++_NbSlotParsed);
    	}

    	return _CurrentSlot;
    }
    
    private void GoToNextProfileSlot()
    {
        // From an empty slot it jumps to the next filled one; from a filled slot it steps one
        // place, possibly onto an empty slot where a profile can be created.
        if (m_AAvatarSlot[m_CurrentSlot] == null)
        {
        	int NbSlotParsed = 0;
	        m_CurrentSlot = GetNextUsedSlot(m_CurrentSlot, NbSlotParsed);
		} 
		else 
        {
			m_CurrentSlot++;

		    if (m_CurrentSlot == m_AAvatarSlot.Length)
		    {
			    m_CurrentSlot = 0;
		    }
		}

        // Passing true saves the new slot to preferences.
        SetSelectedPlayerSlot(true);
    }

    /// <summary>
    /// Mirror of GetNextUsedSlot going backwards, with the same cap and the same result when all
    /// slots are empty.
    /// </summary>
    private int GetPrevUsedSlot(int _CurrentSlot, int _NbSlotParsed)
    {
		_CurrentSlot--;

		if (_CurrentSlot < 0)
		{
			_CurrentSlot = m_AAvatarSlot.Length - 1;
		}

		if (m_AAvatarSlot[_CurrentSlot] == null
            && _NbSlotParsed < m_AAvatarSlot.Length) 
        {
    	    _CurrentSlot = GetPrevUsedSlot(_CurrentSlot, ++_NbSlotParsed);
    	}

    	return _CurrentSlot;
    }
    
    private void GoToPrevProfileSlot()
    {
        // SetSelectedPlayerSlot clears m_IsPlayerSelected for an empty slot, so from there it
        // jumps back to a filled one; with a player selected it steps back one place.
        if (!PlPlayerMgr.m_IsPlayerSelected)
        {
        	int NbSlotParsed = 0;
	        m_CurrentSlot = GetPrevUsedSlot(m_CurrentSlot, NbSlotParsed);
		} 
		else
		{
			m_CurrentSlot--;

		    if (m_CurrentSlot < 0)
		    {
			    m_CurrentSlot = m_AAvatarSlot.Length - 1;
		    }
		}

        SetSelectedPlayerSlot(true);
    }

	public void Update () {

		// When DoUpdate returns true, the state handlers are skipped for this frame.
		if (DoUpdate()) return;

		switch (m_State) {
		case State.Intro:
			UpdateIntro();
			break;
		case State.Question:
			UpdateQuestion();
			break;
		}
    }

    private void UpdateIntro()
    {
        m_ActionFirstPage.Update();
	
		HandleClicks();
    }

    private void UpdateQuestion()
    {
		m_Question.Update();

		if (m_Question.m_Answered) {
			if (m_Question.m_AnswerYes) {
				OnApplicationQuit();
			} else {
				m_State = State.Intro;
			}
			// Resetting the flag keeps the same answer from being handled again next frame.
			m_Question.m_Answered = false;
		}
    }
    
	/// <summary>
	/// Returns true when the back button is consumed: always while leaving the scene, and in Intro
	/// when quitting is allowed, after opening the quit question.
	/// </summary>
	protected override bool HandleOnScBackButton()
	{
		if (LeavingScene()) {
			return true;
		}
		
		if (m_State == State.Intro && ActionFirstPage.CanShowQuit() && IsUserTriggersBack())
		{
			PlayClickButtonSound();
			OnApplicationQuitConfirm();
			return true;
		}
		
		return false;
	}

	private void HandleClicks()
	{
		if (MouseFinger.TestButtonDown(m_ActionFirstPage.m_RectWeb))
        {
			PlayClickButtonSound();
		    LoadLevel("ScAbout");
		}

        // The avatar picture acts as a second play button on side A.
        if (ScIntro.IsSideA())
        {
		    if (m_ActionFirstPage.m_ButPlay.activeSelf)
		    {
			    if (MouseFinger.TestButtonDown(m_ActionFirstPage.m_RectPlay) ||
    			    MouseFinger.TestButtonDown(GUIUtil.AdaptToScreenR(m_AvatarTexRect)))
    		    {
    		        PrefMgr.TogglePlayLevelDesign();
				    OnClickLoadChapterMenu();
			    }
		    }
        }

        if (ScIntro.IsSideB())
        {
		    // The Dream game hides the practice button; its avatar stays the way to practice.
		    if ((m_ActionFirstPage.m_ButPractice.activeSelf || PrefMgr.m_Game == PrefMgr.Game.Dream) &&
                (MouseFinger.TestButtonDown(m_ActionFirstPage.m_ButPractice) ||
                MouseFinger.TestButtonDown(GUIUtil.AdaptToScreenR(m_AvatarTexRect))))
		    {
			    OnClickLoadPracticeMenu();
		    }
        }

		if (MouseFinger.TestButtonDown(m_ActionFirstPage.m_RectNextProfile))
        {
			PlayClickButtonSound();
		    GoToNextProfileSlot();
		}
		
		if (MouseFinger.TestButtonDown(m_ActionFirstPage.m_RectPrevProfile))
        {
			PlayClickButtonSound();
		    GoToPrevProfileSlot();
		}

		// && binds tighter than ||, so the create rectangle counts only while its button is
		// active, but the modify rectangle or the avatar picture always open the profile menu.
		if (m_ActionFirstPage.m_ButCreateProfile.activeSelf
            && MouseFinger.TestButtonDown(m_ActionFirstPage.m_RectCreateProfile)
			|| MouseFinger.TestButtonDown(m_ActionFirstPage.m_RectModifyProfile)
            || MouseFinger.TestButtonDown(GUIUtil.AdaptToScreenR(m_AvatarTexRect)))
        {
			OnClickLoadProfileMenu();
		}
	
        
		if (MouseFinger.TestButtonDown(m_ActionFirstPage.m_ButEditor))
        {
			OnClickEditor();
		}
		
		// Side switching fires on release rather than on press.
		if (MouseFinger.TestButtonUp(m_ActionFirstPage.m_ButSide))
        {
			OnClickChangeSide();
		}

		if (m_ActionFirstPage.m_ButQuit != null &&
			m_ActionFirstPage.m_ButQuit.guiTexture.enabled &&
			MouseFinger.TestButtonDown(m_ActionFirstPage.m_RectQuit))
        {
			PlayClickButtonSound();
			OnApplicationQuitConfirm();
		}

		if (MouseFinger.TestButtonDown(m_ActionFirstPage.m_ButHallOfFame))
        {
			PlayClickButtonSound();
            LoadLevel("ScHallOfFame");
		}
	}

    /// <summary>
    /// Returns a target local position, not a direction: each coordinate is uniform within plus or
    /// minus m_MaxIslandMvtDist. The Vector3 is narrowed to Vector2 on return.
    /// </summary>
    private Vector2 GetRandomIslandMvtDir()
    {
        float maxRange = 1;
        float targetX = UnityEngine.Random.Range(-maxRange, maxRange);
        float targetY = UnityEngine.Random.Range(-maxRange, maxRange);
        var vectorTarget = new Vector3(targetX * m_MaxIslandMvtDist, targetY * m_MaxIslandMvtDist);
        return vectorTarget;
    }
    
    /// <summary>
    /// Moves each active island one fixed step toward its target. The squared distance is compared
    /// with the squared step to avoid a square root. A target 0.02 away takes about 200
    /// FixedUpdates to reach.
    /// </summary>
    private void ComputeIslandsRandomMvt()
    {
        for (int i = 0; i < m_IslandList.Count; ++i)
        {
            var island = m_IslandList[i];
            if (!island.activeSelf)
            {
                continue;
            }

            Vector2 posCur = new Vector2(island.transform.localPosition.x, 
                                         island.transform.localPosition.y);
            Vector2 posTarget = (Vector2)m_IslandPosTargetList[i];
            
            Vector2 posDelta = posTarget - posCur;
            float maxReachDist = Vector2.SqrMagnitude(posDelta);
            // Within one step of the target a new target is drawn, but this step still uses the
            // old delta; a zero delta normalizes to zero, so the island holds still.
            if (maxReachDist <= m_IslandMvtSpeed * m_IslandMvtSpeed)
            {
                m_IslandPosTargetList[i] = GetRandomIslandMvtDir();
            }
            
            Vector3 transIslePos = island.transform.localPosition;
            transIslePos.x += m_IslandMvtSpeed * posDelta.normalized.x;
            transIslePos.y += m_IslandMvtSpeed * posDelta.normalized.y;
            transIslePos.z = island.transform.localPosition.z;
            
            island.transform.localPosition = new Vector3(transIslePos.x, transIslePos.y, transIslePos.z);
        }
    }
    
    private void FixedUpdate() {
        ComputeIslandsRandomMvt();
    }

	/// <summary>
	/// The intro page is drawn every frame, with the quit question drawn over it while it is
	/// active.
	/// </summary>
	protected override void OnGUI ()
	{
		base.OnGUI();
		
		if (LeavingScene()) {
			return;
		}

		OnGUIIntro();

		if (m_State == State.Question) {
			OnGUIQuestion();
		}
		
	}

	private void OnGUIIntro()
	{
		if (m_CurrentAvatarTex != null)
		{
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_AvatarTexRect), m_CurrentAvatarTex);
		}

        if (PrefMgr.m_ShowVersion)
        {
            GUI.Label(new Rect(10, 10, 200, 100), "Version " + PrefMgr.GetFullDisplayVersionNumber());
        }

        m_ActionFirstPage.OnGUI();
        
		ButtonMgr.getSingleton().BtMgrOnGUI();
    }

	private void OnGUIQuestion()
	{
		m_Question.OnGUI();
	}

    /// <summary>
    /// In a web or Flash player with _forceNewPage it opens a named window through JavaScript,
    /// adding "/" to the URL; otherwise it uses Application.OpenURL.
    /// </summary>
    public static void OpenUrl(string _url, string _title, bool _forceNewPage)
    {
        if (_forceNewPage &&
		    (Application.isWebPlayer ||
		    Application.platform == RuntimePlatform.FlashPlayer))
        {
		    Application.ExternalEval("window.open('" + EscapeJsString(_url) + "/','" + EscapeJsString(_title) + "')");
	    }
        else
        {
		    Application.OpenURL(_url);
	    }
    }

    private static string EscapeJsString(string _value)
    {
        if (_value == null)
        {
            return string.Empty;
        }

        // Backslashes are escaped first so the escapes added afterwards are not doubled; for
        // example it's becomes it\'s, and null becomes an empty string.
        return _value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }


    void OnClickLoadProfileMenu()
    {
        // This guard, shared by the click handlers, stops a second scene load once one has begun.
        if (LeavingScene())
        {
            return;
        }

        // loading next scene
        m_ActionFirstPage.EndAction();
        PlayClickButtonSound();
        ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;
        LoadLevel("ScProfile3");
    }

    void OnClickLoadChapterMenu()
    {
        if (LeavingScene())
        {
            return;
        }

        GamingStatsMgr g = GamingStatsMgr.GetInstance();
        g.NotifyGamePlay();

        // loading next scene
		m_ActionFirstPage.EndAction();
		PlayClickButtonSound();
        ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;

        PlPlayerStatus.ChapterStatus chapterStatus = PlPlayerMgr.m_CurrentPlayer.GetOrCreateChapterStatus(0);
        // A player with no stars in the first chapter and a level design not fully open is sent to
        // the first level's intro instead of the chapter menu.
        if (chapterStatus.CountNbStars() == 0 && !PlPlayerMgr.m_CurrentPlayer.IsLevelDesignFullyOpen())
        {
            LoadLevel("IntroLevel1");
        }
        else 
        {
            LoadLevel(PrefMgr.m_Game_MenuChapitre);
        }
    }

    void OnClickLoadPracticeMenu()
    {
        if (LeavingScene())
        {
            return;
        }

        PrefMgr.TogglePracticeLevelDesign();
        
        GamingStatsMgr g = GamingStatsMgr.GetInstance();
        g.NotifyGamePlay();

        // loading next scene
        m_ActionFirstPage.EndAction();
        PlayClickButtonSound();
        ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;

        LoadLevel(PrefMgr.m_Game_MenuChapPractice);
    }

    void OnClickEditor()
    {
        if (LeavingScene())
        {
            return;
        }

        // loading next scene
		m_ActionFirstPage.EndAction();
		PlayClickButtonSound();
        // Marks the next scene as editor work and loads it through Application.LoadLevel, not the
        // base LoadLevel.
        ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Editor;
        Application.LoadLevel("ScCreateChapter");
    }

    void OnClickChangeSide()
    {
        if (LeavingScene())
        {
            return;
        }

		PlayClickButtonSound();
        // Flips the static side, then shows islands only on side A with a player selected, and
        // clears the chapter cache.
        m_IsSideA = !m_IsSideA;
        m_ActionFirstPage.ChangeSide();

        foreach (var island in m_IslandList)
        {
            island.SetActive(ScIntro.IsSideA() && PlPlayerMgr.m_IsPlayerSelected);
        }
        
        MthChapterBk.ClearChapterList();
    }

    void OnApplicationQuitConfirm()
    {
		// Opens the quit confirmation; from now on Update and OnGUI route to m_Question until it
		// is answered.
		m_Question.Start("Intro.ConfirmQuit");
        m_State = State.Question;
    }

    void OnApplicationQuit()
    {
        GamingStatsMgr g = GamingStatsMgr.GetInstance();
        g.NotifyGameQuit();
		m_ActionFirstPage.EndAction();
        Quit();
    }

	void Quit() {
		Application.Quit();
	}

    /// <summary>
    /// Drops references to textures, first-page buttons and islands so this scene's objects can be
    /// released.
    /// </summary>
    public override void Kill()
    {
        m_NoAvatarTex = null;
        m_TexBackButtonDown = null;
        m_TexBackButtonUp = null;
        m_TexHintButton = null;
        m_TexOptionButtonDown = null;
        m_TexOptionButtonUp = null;
        m_TexReplayButtonDown = null;
        m_TexReplayButtonUp = null;
        m_TexReportBugButton = null;
        m_TexUndoButtonDown = null;
        m_TexUndoButtonUp = null;
	
		m_ActionFirstPage.m_ButCreateProfile = null;
		m_ActionFirstPage.m_ButEditor = null;
		m_ActionFirstPage.m_ButModifyProfile = null;
		m_ActionFirstPage.m_ButPlay = null;
		m_ActionFirstPage.m_ButNextProfile = null;
		m_ActionFirstPage.m_ButQuit = null;
		m_ActionFirstPage.m_ButSide = null;
		m_ActionFirstPage.m_ButPlay = null;
		m_ActionFirstPage = null;

        // Entries are nulled before the list is cleared and dropped.
        if (m_IslandList != null)
        {
            for (int i = 0; i < m_IslandList.Count; i++)
            {
                m_IslandList[i] = null;
            }
            m_IslandList.Clear();
            m_IslandList = null;
        }
    }

}
