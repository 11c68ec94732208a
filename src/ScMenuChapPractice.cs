/*
 * Shows the practice chapter menu as one GUITexture tile per chapter, in groups of m_NbChapPerRow
 * stacked vertically, with groups placed side by side and scrolled horizontally by the base class.
 * Awake creates the tiles and computes the scrollable width. FixedUpdate advances m_T and
 * repositions the tiles. Update turns short, nearly still releases into clicks that start a
 * chapter and load the practice level scene. OnGUI measures chapter names and star counts once
 * into ChapterInfo entries, then draws the title and those labels over on-screen tiles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScMenuChapPractice : ScMenuChapBase
{
	public static ScMenuChapPractice m_Inst;

	private GUITexture[] m_ChapRows = null;
	private int m_NbRows;
	private List<PlPlayerStatus.ChapterStatus> m_LChapterStatus = new List<PlPlayerStatus.ChapterStatus>();
	
	private float m_WidthOfAllColumn;
	
	private int m_NbChapPerRow = 4;
	private float m_RowSpacing = 50;
	private float m_ChapRowOffsetY = 250; // Vertical offset before first chapter map
	public GUITexture m_Fondall;

	public GameObject m_ChapRowPrefab;
	
	private List<ScMenuChapPractice.ChapterInfo> m_LChapterInfo = new List<ScMenuChapPractice.ChapterInfo>();

	public GUISkin m_Skin = null;
	
	private Texture2D m_BgTex;
	
	public bool m_ScreenIsMoving = false;
	public static bool m_WasAwaken = false;
	
	public static void Awake_LL()
	{
		MthChapterBk.GetInstance().Start(); // Key update
		
		PlPlayerMgr.Start();
		m_WasAwaken = true;
	}
	
	public override void Awake()
	{
		base.Awake();
		
		// Creates and wakes the global managers only if ScIntro has not done so already.
		if(ScIntro.m_WasAwaken == false)
		{
			GOAllMgr.Create();
			ScIntro.AwakeAllMgr();
		}
		
		m_Inst = this;
		
		Awake_LL();
			
		if (ScIntro.IsSideA())
		{
			ScIntro.m_IsSideA = false;
		}
		
		// ***** Instantiate GUITexture and Count rows
		m_ChapRows = new GUITexture[MthChapterBk.GetNbChapter()];
		float a = (float)m_ChapRows.Length / (float)m_NbChapPerRow;
			
		// m_NbRows counts groups of m_NbChapPerRow chapters, rounded up: 10 chapters give 2.5, so
		// 3 groups.
		m_NbRows = (int) Mathf.CeilToInt(a);
		
		// ***** Set GUI positions
		CreateScBackButton("Intro");
		CreateOptionsButton();

		// ******** Background Fond (all)
		m_Fondall = GameObject.Find("Fondall").guiTexture;
		m_Fondall.pixelInset = GUIUtil.AdaptToScreenR(m_Fondall.pixelInset);
		TextureUtil.LoadFromBytes(ref m_BgTex, "Images/fond/FondMaths");
		m_Fondall.texture = m_BgTex;

		// ******** Chapter line
		for (int i=0; i<m_ChapRows.Length ; ++i)
		{
			GameObject ChapterButton = UnityEngine.Object.Instantiate(m_ChapRowPrefab) as GameObject;
			ChapterButton.name = "ChapLine" + i;
			m_ChapRows[i] = ChapterButton.guiTexture;
			m_ChapRows[i].pixelInset = GUIUtil.AdaptToScreenR(m_ChapRows[i].pixelInset);
			
			// Each tile gets its status from the current player, created if missing, in the same
			// index order as m_ChapRows.
			PlPlayerStatus.ChapterStatus CS = PlPlayerMgr.m_CurrentPlayer.GetOrCreateChapterStatus(i);
			m_LChapterStatus.Add(CS);
		}
		
		// Both spacings are scaled before the scrollable width is computed from them. That width
		// is all groups plus margins minus the screen, floored at 0. For example, 200-pixel tiles,
		// 50 spacing and 3 groups on a 1024-pixel screen give 800-1024, so 0 and no scrolling. The
		// first tile is read, so at least one chapter is needed.
		m_ChapRowOffsetY = m_ChapRowOffsetY * GUIUtil.AdaptScreenHeightFactor();
		m_RowSpacing = m_RowSpacing * GUIUtil.AdaptScreenHeightFactor();
			
		// ********** Easier to compute here :
		m_WidthOfAllColumn = (m_ChapRows[0].pixelInset.width + m_RowSpacing) * m_NbRows + m_RowSpacing - Screen.width;
		
		if (m_WidthOfAllColumn <= 0)
			m_WidthOfAllColumn = 0;

		if (IsFeaturedShowButtonScrolling())
			InitScrollButton(new UnityEngine.Vector2(0.52f, 0.95f), new UnityEngine.Vector2(0.48f, 0.95f), 0.02f);
	}

	void Start()
	{
		MouseFingerAdv.m_EventRectForced = false;
		m_SceneToLoadBackOnReturn = "ScMenuChapPractice";
	
		m_LChapterInfo.Clear();
	}
	
	/// <summary>
	/// Places tile i*m_NbChapPerRow+j at column i and slot j. Its x shifts left by
	/// m_T*m_WidthOfAllColumn, and its y steps down by Screen.height/m_NbChapPerRow (integer
	/// division) less a quarter tile height. With 200-pixel tiles, 50 spacing and m_T at 0, column
	/// 1 sits at x 300. The break stops at the end of a partial last group.
	/// </summary>
	void SetGUIPosition()
	{
		Rect pixelInset;
	
		for (int i=0; i<m_NbRows ; ++i)
			for (int j=0; j<m_NbChapPerRow ; ++j)
			{
				int current = (i*m_NbChapPerRow)+j;
				
				if (current >= m_ChapRows.Length)
				 	break;
				
				pixelInset = m_ChapRows[current].pixelInset;
				pixelInset.x = Mathf.Floor((m_RowSpacing+(pixelInset.width+m_RowSpacing)*i) - m_T*m_WidthOfAllColumn);
				pixelInset.y = Mathf.Floor(Screen.height - ((Screen.height/m_NbChapPerRow)-pixelInset.height/4)*j - m_ChapRowOffsetY);
				m_ChapRows[current].pixelInset = pixelInset;
			}
	}
	
	void FixedUpdate()
	{
		if (LeavingScene())
			return;
		
		RecomputeOffsetAndSpeed();
		
		SetGUIPosition();
	}
	
	/// <summary>
	/// Scales pixels by the scrollable width instead of the screen, so dragging m_WidthOfAllColumn
	/// pixels crosses from 0 to 1. When there is no scroll width, the position is left unchanged.
	/// </summary>
	public override float ConvertXToT(float _X, float _CurrentT)
	{
		if (m_WidthOfAllColumn <= 0)
			return _CurrentT;
		return _CurrentT + _X/m_WidthOfAllColumn;
	}
	
	protected override void UpdateMouse()
	{
		base.UpdateMouse();
		
		bool scrollButtonUP = false;
		if(IsFeaturedShowButtonScrolling())
		{
			scrollButtonUP = MouseFingerAdv.InputButtonUp(m_BTScrollLeft.GetTrueRect()) 
							 || MouseFingerAdv.InputButtonUp(m_BTScrollRight.GetTrueRect());
		}
		// A release counts as a click only if it lasted under m_TimeMaxClic and moved less than
		// m_DistMaxClic scaled by screen height. Releases on the scroll buttons are excluded.
		if (MouseFingerAdv.InputButtonUp() &&  (!scrollButtonUP))
		{
			float TimePressed = Time.time - m_TimeButtonDown;

			if (TimePressed < m_TimeMaxClic)
				if (Mathf.Abs(MouseFingerAdv.InputPos().x-m_PosButtonDown.x) < m_DistMaxClic*GUIUtil.AdaptScreenHeightFactor())
				// We really clicked !
				{
					// Every tile hit by the release position starts its chapter; the loop does not
					// stop at the first hit.
					for (int i=0 ; i<m_ChapRows.Length ; ++i)
						if (m_ChapRows[i].HitTest(MouseFingerAdv.InputPos()))
						{
							StartChapter(i);
							PlayClickButtonSound();
						}
				}
			if (MouseFinger.m_IsMultiTouch)
				MouseFingerAdv.m_MasterFinger = -1;
		}
	}

	public void Update()
	{
		if (DoUpdate())
			return;
		
		UpdateMouse();	
	}
	
	/// <summary>
	/// Builds one ChapterInfo per tile, in tile order. The label rect is shifted right by 10% of
	/// the tile width and flipped from bottom-up GUITexture coordinates to top-down GUI
	/// coordinates. The font size is fitted to that rect, and texts are measured with the fonts
	/// OnGUI draws them with.
	/// </summary>
	private void ComputeLChapterInfo()
	{
		GUISkin SaveSkin = GUI.skin;
		
		for (int i=0; i<m_ChapRows.Length ; ++i)
		{			
			ChapterInfo CI = new ChapterInfo();

			// Mesures
			GUITexture G 		= m_ChapRows[i];
			// Chapter data is read by tile index. An empty name is replaced by a numbered one that
			// is also stored back into the chapter data; other names go through TextMgr.Get.
			MthChapterPto M 	= MthChapterBk.m_LChapterPto[i];
			
			Rect rect = G.pixelInset;            rect.x += rect.width * 0.1f;            rect.y = Screen.height - rect.y - rect.height;

			// nom
			if (M.m_Name == String.Empty)
				CI.m_Name = M.m_Name = "Chapter " + (i+1);
			else
				CI.m_Name = TextMgr.Get(M.m_Name);

			CI.m_FontSize = FontMgr.GetFontAdaptedForRect(rect, CI.m_Name, FontMgr.Type.Title, 2, false);
			
			GUI.skin.font = FontMgr.GetFont(FontMgr.Type.Title, CI.m_FontSize).font;
			CI.m_NameSize = GUI.skin.label.CalcSize(new GUIContent (CI.m_Name));

			// star
			CI.m_StrNbStar 		= m_LChapterStatus[i].CountNbStars().ToString() + "/" + M.m_NbStarMax;
			// Star text, earned/maximum such as 3/12, is measured one font size larger than the
			// name.
			GUI.skin.font 		= FontMgr.GetFont(FontMgr.Type.Title, CI.m_FontSize+1).font;
			CI.m_StrNbStarSize 	= GUI.skin.label.CalcSize(new GUIContent (CI.m_StrNbStar));
			
			
			// rajout
			m_LChapterInfo.Add(CI);
		}
		GUI.skin = SaveSkin;
	}
	
	protected override void OnGUI()
	{
		base.OnGUI();
		
		if (m_ChapRows == null)
			return;
		
		if (LeavingScene())
			return;

		if (PrefMgr.m_ShowVersion)
		{
			Rect rect = new Rect(10, 10, 200,100);
			GUI.Label(rect, "Version " + PrefMgr.GetFullDisplayVersionNumber());
		}
		
		// Built lazily here because it uses GUI.skin and CalcSize, which Unity allows only inside
		// OnGUI. Start clears the list, so each scene start rebuilds it.
		if (m_LChapterInfo.Count == 0 && MthChapterBk.m_LChapterPto.Count > 0)
			ComputeLChapterInfo();
		
		if (m_LChapterInfo.Count > 0)
		{
			// Restore GUISkin !
			GUISkin SaveSkin = GUI.skin;
			TextAnchor SaveTextAnchor = GUI.skin.label.alignment;
			GUI.skin.label.alignment = TextAnchor.UpperLeft;

			// Color
			Color SaveColor = GUI.color;
			GUI.color = Color.black;

			// Title		
			GUI.skin.font = FontMgr.GetFontTitle(3).font;
			Vector2 strSize = GUIUtil.MeasureString(TextMgr.Get("Intro.Practice"));
			Rect strRect = new Rect(Screen.width / 2 - (strSize.x * 0.5f), 20, strSize.x, strSize.y);
			GUI.Label(strRect, TextMgr.Get("Intro.Practice"));
		
			// Chapters
			GUI.color = Color.red;
			Rect rect;
			rect = new UnityEngine.Rect();
			Rect output_rect;
			output_rect = new UnityEngine.Rect();
			for (int i=0 ; i<m_ChapRows.Length ; ++i)
			{
				rect = m_ChapRows[i].pixelInset;
				float save_x = rect.x;
				rect.x += rect.width * 0.1f;
				if((rect.x < Screen.width ) && (rect.x + rect.width > 0))
				{
					rect.y = Screen.height - rect.y - rect.height;
	///// Centering
	output_rect.x = rect.x + (rect.width / 2) - (m_LChapterInfo[i].m_NameSize.x / 2);
	output_rect.y = rect.y + (rect.height / 2) - (m_LChapterInfo[i].m_NameSize.y / 2) ;
	output_rect.width = rect.width;
	output_rect.height = rect.height;
					GUI.skin.font 		= FontMgr.GetFont(FontMgr.Type.Title, m_LChapterInfo[i].m_FontSize).font;
					GUI.Label(output_rect, m_LChapterInfo[i].m_Name);
				}
				// star
				rect.width  = 200* GUIUtil.AdaptScreenWidthFactor();
				// The star label uses a 200-unit rect scaled by screen width, starts from the
				// unshifted tile x, and is raised 20 scaled units above the name rect.
				rect.x = save_x;
				if((rect.x < Screen.width ) && (rect.x + rect.width > 0))
				{
					rect.y -= 20* GUIUtil.AdaptScreenHeightFactor();
	///// Centering
	output_rect.x = rect.x + (rect.width / 2) - (m_LChapterInfo[i].m_StrNbStarSize.x / 2);
	output_rect.y = rect.y + (rect.height / 2) - (m_LChapterInfo[i].m_StrNbStarSize.y / 2) ;
	output_rect.width = rect.width;
	output_rect.height = rect.height;
					GUI.skin.font 		= FontMgr.GetFont(FontMgr.Type.Title, m_LChapterInfo[i].m_FontSize+1).font;
					GUI.Label(output_rect, m_LChapterInfo[i].m_StrNbStar);
				}
			}
				
			GUI.color         = SaveColor;
			GUI.skin.label.alignment = SaveTextAnchor;
			GUI.skin          = SaveSkin;
		}
		
		ButtonMgr.getSingleton().BtMgrOnGUI();
	}

	/// <summary>
	/// MthChapterMgr.StartChapter must run first because the next line reads the chapter it makes
	/// current.
	/// </summary>
	public static void StartChapter_LL(int which)
	{
		MthChapterMgr.StartChapter(which);
		MthLevelBk.GetInstance().StartChapter(MthChapterMgr.m_ChapterCurrent.m_Pto);
	}
	
	public void StartChapter(int which)
	{
		m_Logger.Debug ("StartChapter " + which);
		StartChapter_LL(which);
		
		LoadLevel(PrefMgr.m_Game_MenuLevelPractice);
	}
	
	/// <summary>
	/// Clears the ButtonMgr singleton's buttons and cache when this menu is destroyed.
	/// </summary>
	void OnDestroy()
	{
		ButtonMgr.getSingleton().ClearAllBt();
		ButtonMgr.getSingleton().ClearCache();
	}

	public override void Kill()
	{
		base.Kill();
		
		TextureUtil.DestroyTex(ref m_BgTex);
	}
	
	/// <summary>
	/// Per-chapter text and measured sizes cached by ComputeLChapterInfo, indexed like m_ChapRows.
	/// </summary>
	public class ChapterInfo
	{
		public int     m_FontSize;
		public string  m_Name;
		public Vector2 m_NameSize;
		public string  m_StrNbStar;
		public Vector2 m_StrNbStarSize;
	}
}
