/*
 * Runs the chapter menu. Each chapter is an island GUITexture placed half a screen apart from the
 * next, scrolled by the shared m_T and wobbling around its slot, with a dragon image over it.
 * FixedUpdate recomputes scrolling, adds at most one dragon per m_Delay and repositions
 * everything. Update handles input: a short, still tap on an unlocked island starts that chapter.
 * OnGUI writes names and star counts over unlocked islands, plus the player's total and avatar.
 * Kill releases objects, button references and textures.
 */
using UnityEngine;

public class ScMenuChap : ScMenuChapBase
{
	public static ScMenuChap m_Inst;
	
	//! background gui
	public GUITexture m_Fondall = null;

    // Style
    public GUISkin m_Skin;

	// Island
	GUITexture []m_AIle = new GUITexture[ScMenuChapBase.NB_ISLANDS];
	/// <summary>
	/// Slots start null and are filled one at a time by AddOneDragon. Null slots are skipped when
	/// positioning and labelling.
	/// </summary>
	GameObject []m_ADragon = new GameObject[ScMenuChapBase.NB_ISLANDS];
	
	//! etoile
	public Texture2D	m_TexEtoile;
	float				m_EtoileResize = 0.6f;
	
	/// <summary>
	/// m_DelayTime is the next Time.time at which AddOneDragon may create a dragon.
	/// </summary>
	float m_DelayTime = 0;
	float m_Delay = 0.1f;
	
	public bool m_ScreenIsMoving = false;
	
	/// <summary>
	/// Per-island wobble: an angle advancing each fixed step and a radius driven by a damped random
	/// speed.
	/// </summary>
	float []m_Theta = new float[ScMenuChapBase.NB_ISLANDS];
	float []m_Radius = new float[ScMenuChapBase.NB_ISLANDS];
	float []m_VRadius = new float[ScMenuChapBase.NB_ISLANDS];

	// Get MathChapter & MathLevel Design
	public static bool m_WasAwaken = false;
	/// <summary>
	/// Static, so it can run without an instance. It sets m_WasAwaken after starting the chapter
	/// book and the player manager.
	/// </summary>
	public static void Awake_LL()
	{
        MthChapterBk.GetInstance().Start();     
        PlPlayerMgr.Start();
        m_WasAwaken = true;
	}

	public override void Awake()
	{
		base.Awake();
		// Creates the global managers only when ScIntro has not already awakened them.
		if (ScIntro.m_WasAwaken == false)
		{
			GOAllMgr.Create();
			ScIntro.AwakeAllMgr();
		}
		
		m_Inst = this; // for some callback to work.
		
		Awake_LL();

        CreateScBackButton("Intro");
        CreateOptionsButton();

        if (IsFeaturedShowButtonScrolling())
        {
            InitScrollButton(new Vector2(0.52f, 0.9f), new Vector2(0.48f, 0.9f), 0.005f);
        }

		// Global Stuff
		m_Fondall = GameObject.Find("Fondall").guiTexture;
		m_Fondall.pixelInset = GUIUtil.AdaptToScreenR(m_Fondall.pixelInset);
		
		// Initialize all islands
		for (int i=0; i<ScMenuChapBase.NB_ISLANDS; i++)
		{
			// Islands are looked up by the names ile1, ile2 and so on in index order.
			m_AIle[i] = GameObject.Find("ile"+(i+1)).guiTexture;
			m_AIle[i].pixelInset = GUIUtil.AdaptToScreenR(m_AIle[i].pixelInset);
            
			// computed stuff
			m_Theta[i] = i * Mathf.PI * 3 / 5;

			m_Radius[i] = 5; // start radius
			m_VRadius[i] = Random.Range(-0.1f,0.1f);
		}
		m_DelayTime = Time.time + m_Delay;
	}
	

	// Use this for initialization
	void Start()
	{
		// Scrolling starts on the current island: m_T = index / (count - 1). For example, index 2
		// of five islands gives 0.5.
		ScMenuChapBase.m_T = (float)ScMenuChapBase.GetCurrentIsleCurrentLevelDesign() / (float)(m_AIle.Length -1);

		MouseFingerAdv.m_EventRectForced = false;
		
		ScIntro.PlayMenuMusic();
		
		ScBase.m_SceneToLoadBackOnReturn = "ScMenuChap";
	}
	

	void SetGUIPosition()
	{		
		// background
		Rect r = m_Fondall.pixelInset;
		// The background slides from x = -50 at m_T 0 to -Screen.width + 50 at m_T 1.
		r.x = -50 - m_T * (Screen.width - 100);
		m_Fondall.pixelInset = r;
		
		float specialx, specialy;
		// computes for islands
		for (int i=0; i<m_AIle.Length; i++)
		{
			r = m_AIle[i].pixelInset;
			
			// This step's offset uses the previous angle and radius. The updates below take effect
			// on the next step.
			specialx = Mathf.Cos(m_Theta[i]) * m_Radius[i];
			specialy = Mathf.Sin(m_Theta[i]) * m_Radius[i];
			
			m_Theta[i] += 0.01f*Mathf.PI/5.0f;
			// A random kick in [-0.03, 0.03] minus a fifth of the current speed pulls the radial
			// speed back toward zero.
			m_VRadius[i] += (Random.Range(-0.03f,0.03f) - m_VRadius[i]/5.0f);
			m_Radius[i] +=  m_VRadius[i];
			
			
			// around center
			r.y = Mathf.Floor(Screen.height/2 - r.height/2 + specialy);
			// At m_T = k / (count - 1), island k is centred, because i*W/2 - m_T*W*(count-1)/2
			// reduces to (i - k)*W/2.
			r.x = Mathf.Floor(Screen.width/2 - r.width/2 + (Screen.width/2 * i) - m_T * (Screen.width*(m_AIle.Length-1)/2) + specialx);

			m_AIle[i].pixelInset = r;
			
			// Handle dragon apparition
			if (m_ADragon[i] != null)
			{
				// Zero scale leaves the GUITexture sized by pixelInset alone.
				m_ADragon[i].transform.localScale = Vector3.zero;
				
				// Recenter
				Rect pos = new Rect();
				// The dragon rectangle is the texture size times the screen factors, centred on
				// the island.
				pos.x = Mathf.Floor(r.x) + r.width/2 - GUIUtil.AdaptScreenWidthFactor()*m_ADragon[i].guiTexture.texture.width/2;
				pos.y = Mathf.Floor(r.y) + r.height/2 - GUIUtil.AdaptScreenHeightFactor()*m_ADragon[i].guiTexture.texture.height/2;
				pos.width = GUIUtil.AdaptScreenWidthFactor()*m_ADragon[i].guiTexture.texture.width;
				pos.height = GUIUtil.AdaptScreenHeightFactor()*m_ADragon[i].guiTexture.texture.height;					
				
				m_ADragon[i].guiTexture.pixelInset = pos;
			}
		}
	}

	// ****************************************************
	//! Mouvements de l'ile
	// ****************************************************
	void FixedUpdate()
	{		
		if (LeavingScene()) return; 
		
		RecomputeOffsetAndSpeed();
		// Scrolling is recomputed first, so the positions set below use the current m_T.
		AddOneDragon();
		
		SetGUIPosition();
	}

    public override float ConvertXToT(float _X, float _CurrentT)
    {
        // Dragging half a screen moves m_T by 1/(count - 1), one island, which matches the
        // half-screen spacing.
        return _CurrentT + _X / Screen.width * 2 / (m_AIle.Length - 1);
    }

    private bool HasMoved()
    {
        // True when the scroll has moved more than a sixth of one island step since the press.
        return (Mathf.Abs(m_T - m_TButtonDown) / 2) * (m_AIle.Length-1) > .5f/6;
    }

	protected override void UpdateMouse()
	{
        base.UpdateMouse();

        // Input Up
        if (MouseFingerAdv.InputButtonUp())
        {
            // On release, the nearest island becomes current. For example, m_T 0.6 with five
            // islands rounds 2.4 to 2.
            int prevT = Mathf.RoundToInt(m_T * (m_AIle.Length - 1));
            ScMenuChapBase.SetCurrentIsleCurrentLevelDesign(prevT);

            float time = Time.time - m_TimeButtonDown;

            // A tap counts only if it is short, the scroll barely moved and the horizontal travel
            // is under m_DistMaxClic scaled by the height factor.
            if (time < m_TimeMaxClic && !HasMoved())
            {
                if (Mathf.Abs(MouseFingerAdv.InputPos().x - m_PosButtonDown.x) < m_DistMaxClic * GUIUtil.AdaptScreenHeightFactor())
                {
                    for (int i = 0; i < m_AIle.Length; i++)
                    {
                        if (m_AIle[i].HitTest(MouseFingerAdv.InputPos()))
                        {
                            if (ChapterIsOpen(i))
                            {
                                // A red channel of 0.5 gives the chosen dragon a dark red tint.
                                Color col = Color.red;
                                col.r /= 2;

                                if (m_ADragon[i] != null)
                                {
                                    m_ADragon[i].guiTexture.color = col;
                                }

                                StartChapter(i);
                                ScBase.PlayClickButtonSound();
                            }
                            else
                            {
                                GOMusicMgr.PlayClip2D("Sons/locked_chapter_or_level/locked_chapter3", 1);
                            }
                        }
                    }
                }
            }

            if (MouseFinger.m_IsMultiTouch)
            {
                MouseFingerAdv.m_MasterFinger = -1;
            }
        }
	}

	public void Update()
	{
		if (DoUpdate()) return; 

		UpdateMouse();
	}

	// ****************************************************
	// Is the chapter unlocked
	// ****************************************************
	private bool ChapterIsOpen(int _which) 
	{
		// VerifyChapterUnlock refreshes the unlock state before IsLocked is read, so a chapter can
		// become open here.
		PlPlayerStatus playerStatus = PlPlayerMgr.m_CurrentPlayer;

        // Verify beat previous chapter for example
        playerStatus.VerifyChapterUnlock(_which);
		
		PlPlayerStatus.ChapterStatus chapterStatus = playerStatus.GetOrCreateChapterStatus(_which);
        if (chapterStatus.IsLocked())
        {
            return false;
        }


        return true;
	}
	

	
	// ****************************************************
	//! affichage des titre dans les iles et commun a tous les etats
	// ****************************************************
	 protected override void OnGUI()
	{
		base.OnGUI();

		if (LeavingScene())
		{
			return; 
		}
        if (PrefMgr.m_ShowVersion)
        {
            GUI.Label(new Rect(10, 10, 200, 100), "Version " + PrefMgr.GetFullDisplayVersionNumber());
        }

        GUISkin tempSkin = GUI.skin;

        GUI.skin.font = FontMgr.GetFontTitle(2).font;

		// affichage des titre dans les iles
		for (int i = 0; i < m_ADragon.Length; i++) 
		{
			// The star texture is loaded on first use, once a dragon exists for a chapter in the
			// list.
			if (m_ADragon[i] != null && i < MthChapterBk.m_LChapterPto.Count) 
			{
				// star and text
				if (m_TexEtoile == null) 
				{
					m_TexEtoile = (Texture2D)Resources.Load("Images/MenuWin2/etoile");
				}
				
				PlPlayerStatus playerStatus = PlPlayerMgr.m_CurrentPlayer;
				PlPlayerStatus.ChapterStatus chapterStatus = playerStatus.GetOrCreateChapterStatus(i);

				if (!chapterStatus.IsLocked()) 
				{
					Rect r1 = new Rect();
					
					// Always left and above islands
					Rect isleRect = m_AIle[i].pixelInset;
					// Every title takes island 0's vertical position, so all titles share one line
					// while following their own island horizontally.
					Rect baseRect = m_AIle[0].pixelInset;
					
					r1.x = isleRect.x + isleRect.width / 3;
					r1.y = baseRect.y + baseRect.height;
					
					r1.height = 200;
					r1.width = 200;
				
					string name = TextMgr.Get("MenuChap.ChapterX", i + 1);
					GUI.Label(r1, name);
					// The star sits one text line below the name, and the count, such as 5/12,
					// follows 10 pixels to its right.
					r1.y += GUIUtil.MeasureString(name).y * 1;
						
					r1.width = m_TexEtoile.width * m_EtoileResize * GUIUtil.AdaptScreenWidthFactor();
					r1.height = m_TexEtoile.height * m_EtoileResize * GUIUtil.AdaptScreenHeightFactor();
					GUI.DrawTexture(r1, m_TexEtoile);
							
					// nombre d'étoile
					r1.x = r1.x + r1.width + 10;
					r1.height = 200;
					r1.width = 200;
					
                    int nbStar = chapterStatus.CountNbStars();                    
                    GUI.Label(r1, nbStar + "/" + (MthChapterBk.m_LChapterPto[i].m_NbStarMax));
				}
			}
		}
		
		
		// Until m_TexEtoile is assigned in the inspector or loaded above, the total is not drawn.
		if (m_TexEtoile != null) 
		{
			// The total is right-aligned at 5/6 of the screen width by subtracting the measured
			// text width. The star follows after a scaled 10-pixel gap, centred on the text
			// height.
			Rect r1 = new Rect(Screen.width * 5/6, Screen.height - 70 * GUIUtil.AdaptScreenHeightFactor(), 200, 100);

			int result = PlPlayerMgr.m_CurrentPlayer.CountResult();

			string disp = result.ToString();
			Vector2 size = GUIUtil.MeasureString(disp);
			r1.x -= size.x;
			GUI.Label(r1, disp);
			Rect texRect = r1;
			texRect.x += size.x + 10 * GUIUtil.AdaptScreenWidthFactor();
			texRect.width = m_TexEtoile.width * m_EtoileResize * GUIUtil.AdaptScreenWidthFactor();
			texRect.height = m_TexEtoile.height * m_EtoileResize * GUIUtil.AdaptScreenHeightFactor();
			texRect.y += size.y/2 - texRect.height/2; 
			GUI.DrawTexture(texRect, m_TexEtoile); // etoile
			
			// affiche Avatar
			Texture2D tex = PlPlayerMgr.GetCurrentAvatarTex();
            if (tex != null)
            {
                texRect.x += texRect.width;
                texRect.width = tex.width * 0.5f * GUIUtil.AdaptScreenWidthFactor();
                texRect.height = tex.height * 0.5f * GUIUtil.AdaptScreenHeightFactor();
                texRect.y -= texRect.height / 2;
                GUI.DrawTexture(texRect, tex);
            }
		}

        GUI.skin = tempSkin;
		ButtonMgr.getSingleton().BtMgrOnGUI();
	}
	
	
	/// <summary>
	/// Stat the chapter info
	/// </summary>
	/// <param name="which"></param>
	public static void StartChapter_LL(int which)
	{
        // m_ChapterCurrent is read only after MthChapterMgr.StartChapter has run on the stored
        // chapter.
        ScMenuChapBase.SetCurrentIsleCurrentLevelDesign(which);
		MthChapterMgr.StartChapter(ScMenuChapBase.GetCurrentIsleCurrentLevelDesign());		

		MthLevelBk.GetInstance().StartChapter(MthChapterMgr.m_ChapterCurrent.m_Pto);
	}	

	public void StartChapter(int which)
	{		
		m_Logger.Debug("StartChapter " + which);
		
		// An index past the last chapter loads the PrefMgr.m_Game_MenuChapitre scene instead.
		if (which >= MthChapterBk.GetNbChapter())
		{
			LoadLevel(PrefMgr.m_Game_MenuChapitre);
		}
		else
		{

            StartChapter_LL(which);

			string thisScene = "ScMenuLevel";
			
			thisScene += PrefMgr.m_Game_Suffix;
	
			LoadLevel(thisScene);
		}
	}	
	
	void AddOneDragon()
	{
		if (Time.time < m_DelayTime) return;

		m_DelayTime = Time.time + m_Delay;

		// Creates only the first missing dragon and then stops, so with n islands all dragons
		// exist after about n * m_Delay seconds.
		for (int ii=0; ii<m_ADragon.Length; ii++)
		{
			if (m_ADragon[ii] == null)
			{
				GameObject oneDragon = new GameObject();
										
				oneDragon.AddComponent("GUITexture");
				
				// The dragon is placed at its island's position, one unit further along z.
				oneDragon.transform.localPosition = m_AIle[ii].transform.localPosition + new Vector3(0,0, 1);
				oneDragon.transform.localScale = Vector3.zero;
				
				GUITexture guit = oneDragon.guiTexture;
				
				Texture2D tex = null;
				Color col = new Color();

                ComputeChapterDragon(ref tex, ref col, ii);

				((GUITexture)guit).guiTexture.texture = (Texture2D)tex;
				((GUITexture)guit).guiTexture.color = col;

				m_ADragon[ii] = oneDragon;
				break;
			}
		}
	}

    /// <summary>Computes the dragon texture and colour shown for the given chapter</summary>
    private void ComputeChapterDragon(ref Texture2D _Tex, ref Color _Col, int _Chapter)
    {
        PlPlayerStatus player = PlPlayerMgr.m_CurrentPlayer;

        player.VerifyChapterUnlock(_Chapter);
        PlPlayerStatus.ChapterStatus chapterStatus = player.GetOrCreateChapterStatus(_Chapter);

        // The chapter is unlocked, so all previous are finished
        // so get the last unlocked level
		
		// Locked Chapter
        if (chapterStatus.IsLocked())
        {
            // A locked chapter gets dark grey at half opacity over the kadna texture.
            _Col.r = _Col.b = _Col.g = 0.2f;
            _Col.a = 0.5f;
            _Tex = Resources.Load("Images/fond/kadna") as Texture2D; // Unknown Chapter
        }
		// Unlocked Chapter
        else
        {
            _Col = Color.grey;
			
			// User the highter level unlock for the chapter access
			int lastUnlockedLevelNo = FindLastUnlockedLevelIdxForChapter(player, _Chapter);

			 // For example, chapter index 2 with last level 3 gives DragonsDemi/L3_03. A missing
			 // texture throws.
			 string level = "DragonsDemi/L" + (_Chapter + 1) + "_0" + lastUnlockedLevelNo;
				
			TextureUtil.LoadFromBytes(ref _Tex, level);

            if (_Tex == null)
            {
                throw new System.Exception("Resource '" + level + "' not found");
            }
        }
    }
	
	/// <summary>
	/// Returns the level unlock index in chapter ChapterId
	/// The index is in the range [1,8]
	/// </summary>
	/// <returns>
	/// The levelidx.
	/// </returns>
	/// <param name='ChapterId'>
	/// Chapter identifier.
	/// </param>
	public static int FindLastUnlockedLevelIdxForChapter (PlPlayerStatus Player, int ChapterId)
	{
		// Stays 1 when no unlocked level is found for the chapter.
		int lastUnlockedLevelIdx = 1;
		// if chapter is finish return 8
		if (Player.IsLevelDesignFullyOpen () || Player.HasFinishChapter (ChapterId)) {
			lastUnlockedLevelIdx = 8;
		}
		// else compute last unlock level for the chapter
		else {
			PlPlayerStatus.LevelStatus lastUnlockedLevelForChapter = Player.FindLastUnlockedLevelForChapter (ChapterId);
			if (lastUnlockedLevelForChapter != null) {
				// Adding 1 to GetLevel's result makes the index 1-based.
				lastUnlockedLevelIdx = MthLevelBk.GetLevel (lastUnlockedLevelForChapter.m_NumLevel) + 1;
			}
		}
		return lastUnlockedLevelIdx;
	}

	void OnDestroy()
	{
        ButtonMgr.getSingleton().ClearAllBt();
        ButtonMgr.getSingleton().ClearCache();

	}


    public override void Kill()
    {
        base.Kill();

        // Ref this
        m_Inst = null;

        // GUITexture
        m_Fondall = null;

        // Dragon GameObjects are destroyed, and the array is then dropped.
        for (int i = 0; i < m_ADragon.Length; i++)
        {
            Object.Destroy(m_ADragon[i]);
            m_ADragon[i] = null;
        }
        m_ADragon = null;

        // Only the GUITexture components held in m_AIle are destroyed here.
        for (int i = 0; i < m_AIle.Length; i++)
        {
            Object.Destroy(m_AIle[i]);
            m_AIle[i] = null;
        }
        m_AIle = null;
        
        // Btn
        m_Fondall = null;
        m_BtBack = null;
        m_BtOptions = null;
        m_BtReplayLevel = null;
        m_BTScrollLeft = null;
        m_BTScrollRight = null;
        m_BtUndoMove = null;

        // Unused assets are unloaded last, after the references above have been cleared.
        MthCardBk.FlushAllTexture();

        Resources.UnloadUnusedAssets();
    }

}
