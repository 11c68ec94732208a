using System;
using System.Collections.Generic;
using System.IO;


using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Resources;

using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;


using UnityEngine;

/// <summary>
/// script attach to displayed 
/// </summary>
public class ScMenuLevel2 : ScBase
{
	// index of the chapter of chapters to display
	public int m_NumChapter;

	// the number of level inside the chapter
	private int m_NbSubLevel;

	private int m_NbLevelLoaded;

	// the current player loaded
	private PlPlayerStatus m_Player;

	private Texture2D m_StarGaugeTex;
	private Texture2D m_LockTex;

	// the background badge
	private Texture2D m_BgTex;

	// this element is used to load the dragon texture in time
	private float m_StartTime;

	/// <summary>
	/// 
	/// </summary>
	public GUISkin m_GUISkin;

	public GUISkin m_GUISkinTuto;

	// contains GUI position and texture for each dragon
	// list construction using m_NbSUbLevel and m_NbLevelLoaded
	// and player progress
	public class OneDragon {

		public Rect m_R;

		// open dragon are clickable
		public bool m_IsOpen;

		// level and sublevel of this door
		public int m_Level;
		public int m_SubLevel;

		public bool DrawStar; // specification of elements to draw
		public bool DrawLock;

		public PlPlayerStatus.LevelStatus status;
		public int m_MaxNbStars;

		// apply a color gradiant on dragon if they are not completed
		public Color col;

		// global usage data to draw the dragon character
		public Texture2D DragonTex;

		// the rectangle where to  display 
		public Rect RDragon = new Rect( 0,0, 80,80 );
		public Rect RStar   = new Rect( 0,0, 80,40 );
		public Rect RLock   = new Rect( 0,0, 64,64 );
	}


	private Texture2D[] m_TexDragon = new Texture2D[10] ;

	private Vector2 StartGrid = new Vector2( 130, 40 );
	private Vector2 DecalGrid = new Vector2( 110, 90 );

	// ajuste the etoile display size
	private float m_EtoileResize = 0.6f;

	public ActionMgr m_AcrMgr = new ActionMgr();
	
	// for each door
	List<OneDragon> m_LOneDragon = new List<OneDragon>();

	// index of the selected door
	private int m_SelectedSubLevel = -1;

	public override void Awake() 
	{
		base.Awake();
		
		m_NumChapter = MthChapterMgr.m_ChapterCurrentID;
		
		// When this scene is opened without passing through the intro, the managers and current
		// chapter are set up here first.
		if (ScIntro.m_WasAwaken == false) {
			GOAllMgr.Create();
			
			ScIntro.AwakeAllMgr();			
			
			// initialize the chapter mgr to find the one with an id
			ScMenuChap.Awake_LL();
			
			ScMenuChap.StartChapter_LL(m_NumChapter);
		} 

		CreateScBackButton(PrefMgr.m_Game_MenuChapitre);
		CreateOptionsButton();
	}
	
	// Use this for initialization
	void Start () 
	{
		Resources.UnloadUnusedAssets();
	
		// Background files are numbered from 1 while chapters are numbered from 0.
		int intTexNum = m_NumChapter + 1;

		if (ScInfoMgr.m_LevelType == ScInfoMgr.LevelType.None) {
			ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;
		}
		
		LoadAndCenterBackground(intTexNum);
		ScInfoMgr.SetChapter(m_NumChapter);
		
		m_StarGaugeTex = Resources.Load("Images/MenuWin2/etoile") as Texture2D;
		m_LockTex      = Resources.Load("Images/fond/kadna") as Texture2D;
		
		m_Player = PlPlayerMgr.m_CurrentPlayer;
		m_StartTime = Time.time;
		
		m_SelectedSubLevel = -1;
		
		m_NbSubLevel = 0;
		for (int i = 0; i < MthLevelBk.GetNbLevel(); i++) {
			m_NbSubLevel += MthLevelBk.GetNbSubLevel(i);
		}
		
		// Bigger chapters get a tighter grid so up to seven rows fit; above 49 sublevels the grid
		// goes past seven rows.
		if (m_NbSubLevel > 49) {
			StartGrid = new Vector2( 130, 40 );
			DecalGrid = new Vector2( 110, 90 );
		} else if (m_NbSubLevel > 30) {
			StartGrid = new Vector2( 130, 90 );
			DecalGrid = new Vector2( 110, 100 );
		} else {
			StartGrid = new Vector2( 130, 100 );
			DecalGrid = new Vector2( 110, 110 );
		}


		List<MthLevelPto> _LPto = GetLPto();

		PrepareAllDragon( _LPto );

		StartChapterMusic();

		// Tutorial markers and star requirements are keyed by the global grid index, matching the
		// order in PrepareAllDragon.
		for (int i = 0 ; i < _LPto.Count ; i++) {
			// if there is a tuto
			if (_LPto[i].m_IntroTuto != null) {
				m_LTutoIndex.Add(i);
			}

			// if there is a letvel with lock
			if (_LPto[i].m_NbrStarsRequired > 0) {
				m_LLokedLvl.Add( i, _LPto[i].m_NbrStarsRequired );
			}
		}

		ScBase.m_SceneToLoadBackOnReturn = "ScMenuLevel";

		m_TexEtoile = Resources.Load("Images/MenuWin2/etoile") as Texture2D;
	}


	public static void StartChapterMusic ()
	{
		AudioClip clip = FindChapterMusic( MthChapterMgr.m_ChapterCurrentID );

		GOMusicMgr.PlayMusic( clip, 1f );
	}


	private static AudioClip FindChapterMusic( int _ChapterCurrentID)
	{
		string file = "SndLoop_Game_" + _ChapterCurrentID;
		string path = "Music/" + file;

		AudioClip sndLoop = (AudioClip)Resources.Load(path);

		if (sndLoop == null) {
			
			// Falls back to one of five shared loops, then to loop 0; the exception reports only
			// the first path tried.
			string file2 = "SndLoop_Game_" + (_ChapterCurrentID % 5); 
			string path2 = "Music/" + file2;

			sndLoop = (AudioClip)Resources.Load(path2);
		}

		if (sndLoop == null) {
			sndLoop = (AudioClip)Resources.Load("Music/SndLoop_Game_0");
		}

		
		if ( sndLoop == null ) {
			throw new Exception("Sound resource " + path + " not found" );
		}
		return sndLoop;
	}


	void PrepareAllDragon( List<MthLevelPto> _LvlPto ) 
	{

		m_LOneDragon.Clear();

		// One running index over all levels and sublevels, shared with OnGUI, Update, m_LLokedLvl
		// and m_LTutoIndex; all of them must walk the levels in this same order.
		int idx = 0; // global to patch on mutliple levels
		int idxPto = 0;
		for (int iLevel = 0; iLevel < MthLevelBk.GetNbLevel(); iLevel++)
		{
			for (int iSubLevel = 0; iSubLevel < MthLevelBk.GetNbSubLevel(iLevel); iSubLevel++)
			{
				OneDragon onedata = new OneDragon();

				// The last sublevel of a level takes the next level's texture, so m_TexDragon must
				// hold at least the level count plus one entries.
				int idxTex = iLevel;
				if(iSubLevel == MthLevelBk.GetNbSubLevel(iLevel)-1 )
					idxTex +=1;

				if(m_TexDragon[idxTex] == null) {
					TextureUtil.LoadFromBytes(ref m_TexDragon[idxTex], "DragonsDemi/" + ScInfoMgr.m_ATexDragonName[idxTex] );
				}

				onedata.DragonTex = m_TexDragon[idxTex];

				// where the dragon is drawn
				Rect rTexSize = RelativeTexturePosition( onedata.DragonTex, 80, 80 );

				onedata.m_Level = iLevel;
				onedata.m_SubLevel = iSubLevel;

				Vector2 pos;
				// Seven icons per row; index 9 lands in row 1, column 2, so with StartGrid
				// (130,40) and DecalGrid (110,90) it sits at x = 130 + 2*110 = 350, y = 40 + 90 =
				// 130, before screen adaptation.
				pos.x = StartGrid.x + ((idx % 7) * DecalGrid.x);
				pos.y = StartGrid.y + ((idx / 7) * DecalGrid.y);
				
				onedata.DrawStar = true;
				
				onedata.m_R = GUIUtil.AdaptToScreenR( new Rect(pos.x - 10, pos.y - 10, 100, 100) );

				// adjust dragon to center and size dependance
				onedata.RDragon = GUIUtil.AdaptToScreenR( 
					new Rect( 
				        pos.x + rTexSize.x, 
				        pos.y + rTexSize.y, 
				        rTexSize.width,  
				        rTexSize.height 
					)
				);

				// star gauge
				onedata.RStar   = GUIUtil.AdaptToScreenR(
					new Rect(pos.x + 18, pos.y + 70, 19, 19) 
				);

				// lock
				Rect rLockSize = RelativeTexturePosition(m_LockTex, 80, 80);
				onedata.RLock   = GUIUtil.AdaptToScreenR(  
					new Rect( 
				         pos.x + rLockSize.x + 18,
					     pos.y + rLockSize.y + 18, 
						 rLockSize.width, 
				         rLockSize.height  
					)
				);

				string subLevelID = MthLevelBk.GetSubLevelId(iLevel , iSubLevel);
				// Relies on GetLPto having produced one entry per sublevel in the same nested
				// order, so idxPto tracks idx.
				MthLevelPto lvlPto = _LvlPto[idxPto];
				idxPto++;
				
				//////////////////////////////////
				// max star
				//////////////////////////////////
				
				onedata.m_MaxNbStars = 3;
				
				// Star count follows which star kinds the level shows: both give 3, only the Yum
				// one gives 2, neither gives 1. NbCoup without Yum also keeps 3.
				if (lvlPto.m_ShowStarYum == true && lvlPto.m_ShowStarNbCoup == false) {
					onedata.m_MaxNbStars = 2;
					
				} else if (lvlPto.m_ShowStarYum == false && lvlPto.m_ShowStarNbCoup == false) {
					onedata.m_MaxNbStars = 1;
				}
				
				// find status of the current level in the current chapter
				// and create a new one by default
				
				onedata.status = m_Player.GetOrCreateLevelStatus( m_NumChapter, subLevelID );
				
				if (onedata.status.IsLocked( )) {
					
					// is this a close door
					onedata.m_IsOpen = false;
					// Locked dragons are shown darkened and half transparent with a lock instead
					// of stars.
					onedata.col = new Color(0f,0f,0f,0.5f);
					onedata.DrawStar = false;
					onedata.DrawLock = true;
					
				} else { // open door
					
					onedata.m_IsOpen = true;
					if (onedata.status.IsWon()) {
						onedata.col = Color.white;
						onedata.DrawStar = true;
					}
					else {
						onedata.col = new Color(1f,1f,1f,0.5f);
						onedata.DrawStar = false;
					}
					
					// Start resets m_SelectedSubLevel to -1 before this runs, so this highlight
					// never applies there.
					if (idx == m_SelectedSubLevel) {
						onedata.col = new Color(0.5f, 0f, 0f, 1f);
					}
				}

				m_LOneDragon.Add(onedata);
				idx++;
			}
		}
	}
	
	void LoadAndCenterBackground( int _ChaptitreId ) 
	{
		GameObject goBackground = GameObject.Find("Fond");

		string fileName = "Fond" + _ChaptitreId + "b";


		TextureUtil.LoadFromBytes( ref m_BgTex, "Images/fond/" + fileName );

		goBackground.guiTexture.texture = m_BgTex;
		Center(goBackground);
	}
	
	void Center(GameObject _GO) {
		
		_GO.transform.position = new Vector3(0.5f, 0.5f, 0);
		// Zero scale lets the GUITexture size come only from its pixel inset, which is then scaled
		// to the screen.
		_GO.transform.localScale = new Vector3(0,0,0);
		
		// ajust for screen resolution
		_GO.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(_GO.guiTexture.pixelInset);
	}

	/// <summary>
	/// Get the data necessary to make a texture be displayed fit a square
	/// if a texture is wider make it smaller vertically
	/// if it is higher make if smaller horizontally
	/// center inside the square
	/// </summary>
	/// <returns>The texture position.</returns>
	/// <param name="_Texture">_ texture.</param>
	/// <param name="_Width">_ width.</param>
	/// <param name="_Height">_ height.</param>
	private Rect RelativeTexturePosition( Texture2D _Texture, int _Width, int _Height )
	{
		int w = _Width;
		int h = _Height;
		int x = 0;
		int y = 0;
		
		// Keeps aspect ratio inside the box; a 200x100 texture in 80x80 becomes 80x40 at y = 20.
		// Integer division truncates, and a texture of zero height would divide by zero.
		if (_Texture.width > _Texture.height) {
			h = _Height * _Texture.height / _Texture.width;
			y = (_Height - h) / 2;
		} else  {
			w = _Width * _Texture.width / _Texture.height;
			x = (_Width - w) / 2;
		}
		
		return new Rect(x,y, w,h );
	}
	
	/// <summary>
	/// draws the level grid and the chapter star count
	/// </summary>
	protected override void OnGUI() 
	{
		base.OnGUI();

		if (LeavingScene()) return;

		if (PrefMgr.m_ShowVersion) {
			GUI.Label(new Rect(10,10, 200, 100), "Version " + PrefMgr.GetFullDisplayVersionNumber());
		}
		
		// save skin
		GUISkin savedSkin = GUI.skin;

		m_GUISkin = FontMgr.GetFontTitle( 2 ); // font type = 2
		m_GUISkinTuto = FontMgr.GetFontTuto( 2 ); 

		GUI.skin.font = m_GUISkin.font;
		string myTitle = TextMgr.Get("MenuLevel.Title");
		GUIUtil.DrawTextXCentered(Screen.height - 80 * GUIUtil.AdaptScreenHeightFactor(), myTitle);
		
		Color savedColor = GUI.color;
		
		// at start nothing  show
		if(m_LOneDragon.Count == 0)
			return;

		int idx = 0; // global to patch on mutliple levels

		for (int iLevel = 0; iLevel < MthLevelBk.GetNbLevel(); iLevel++)
		{
			for (int iSubLevel = 0; iSubLevel < MthLevelBk.GetNbSubLevel(iLevel); iSubLevel++)
			{
				// patch to fade in the dragons
				OneDragon onedragon = m_LOneDragon[idx];

				GUI.color = onedragon.col;
				
				if( onedragon.DragonTex != null )
					GUI.DrawTexture( onedragon.RDragon, onedragon.DragonTex );
				
				GUI.color = savedColor;

				if (onedragon.DrawStar == true) 
				{
					int nbStarsGotten = onedragon.status.GetNbStar();
					
					Rect RStar2 = onedragon.RStar;
					
					// clic star
					for (int i = 0; i < onedragon.m_MaxNbStars; i++) {
						
						
						Color curCol = GUI.color;
						// Stars past the earned count are drawn in translucent grey, so the gauge
						// always shows the maximum reachable.
						if( i >= nbStarsGotten ) {
							GUI.color = new Color(0.666f, 0.666f, 0.666f, 0.666f);
						}
						
						GUI.DrawTexture( RStar2, m_StarGaugeTex );
						
						GUI.color = curCol;
						
						// next star position
						RStar2.x += RStar2.width;
						
					}
				}
				
				if (onedragon.DrawLock)  {
					GUI.DrawTexture( onedragon.RLock, m_LockTex); // handle locked dragons gray
				}
				
				if( m_LTutoIndex.Contains(idx) ) {
					GUI.DrawTexture( GeometryUtil.ZoomRect(onedragon.RLock, 0.5f), Resources.Load("Images/Fx/BTN05") as Texture2D );
				}
				  
				// The star requirement is hidden while either lock action is running on this
				// dragon, so the animation is not drawn over.
				if(m_ActUnlock == null || m_ActUnlock.m_Dragon != m_LOneDragon[idx])
				if(m_ActUnlock2 == null || m_ActUnlock2.m_Dragon != m_LOneDragon[idx])
				if(m_LLokedLvl.ContainsKey(idx) && onedragon.status.IsWon() == false)
				{

					GUI.DrawTexture( onedragon.RLock, Resources.Load("Images/Fx/cadenas") as Texture2D );


					Rect rBestOf = onedragon.RLock;
					// esté droite du verrous
					rBestOf.x += rBestOf.width / 2;
					rBestOf.y -= rBestOf.width / 2; // -width

					// dessin du cadre de l'étoile
					GUI.DrawTexture(rBestOf, Resources.Load("Images/Fx/rate_star") as Texture2D );

					Color colSaved = GUI.color;
					GUI.color = Color.black;

					GUI.Label(new Rect(rBestOf.center.x - 10, rBestOf.center.y - 10, 20, 20), m_LLokedLvl[idx].ToString() );

					GUI.color = colSaved;
				}

				GUI.skin.font = m_GUISkinTuto.font;
				GUI.Label(onedragon.RDragon, (idx+1).ToString());

				idx++;

				// a levle is loaded every time an image is drawn
				if (idx >= m_NbLevelLoaded) return;
				
			}
		}
		
		m_AcrMgr.OnGUI();


		// show total star count

		GUI.skin.font = FontMgr.GetFontTitle(2).font;

		if( m_TexEtoile != null ) {

			Rect r = new Rect( Screen.width*5/6 , Screen.height - 70 * GUIUtil.AdaptScreenHeightFactor(), 200, 100);

			// total star won in this chapter
			PlPlayerStatus player = PlPlayerMgr.m_CurrentPlayer;
			PlPlayerStatus.ChapterStatus chapterStatus = player.GetOrCreateChapterStatus( m_NumChapter );
			
			int iNbstarWon = chapterStatus.CountNbStars();
			
			// ecrit le nombre d'etoile gagnée
			
			string starWonText = iNbstarWon.ToString();

			Vector2 szText = GUIUtil.MeasureString( starWonText );

			// reculon la position du texte pour ajouter préciser l'étoile
			r.x -= szText.x;

			GUI.Label( r, starWonText );

			// la position prend la taille du text que je sauvegarde puis augmente 
			// decale suivant la taille du texte calculé
			r.x += szText.x + 10 * GUIUtil.AdaptScreenWidthFactor();

			// etoile
			// texture size with resize factor
			r.width  = m_TexEtoile.width  * m_EtoileResize * GUIUtil.AdaptScreenWidthFactor();
			r.height = m_TexEtoile.height * m_EtoileResize * GUIUtil.AdaptScreenHeightFactor();

			// nombre aligne avec centrée sur les bords
	        r.y += szText.y/2 - r.height/2; // center on middle of numner

			GUI.DrawTexture( r, m_TexEtoile );
		
			// clochette centré sur les bords
			Texture2D clochetteTore = PlPlayerMgr.GetCurrentAvatarTex();
		
			if(clochetteTore != null ) {
				r.x += r.width;
				r.width  = clochetteTore.width  * 0.5f * GUIUtil.AdaptScreenWidthFactor();
				r.height = clochetteTore.height * 0.5f * GUIUtil.AdaptScreenHeightFactor();

				r.y -= r.height/2; // center on middle of numner
				GUI.DrawTexture( r, clochetteTore );
			}
		}


		GUI.skin = savedSkin;

		ButtonMgr.getSingleton().BtMgrOnGUI();
	}
	
	public bool m_SelectionModeOpen;
	
	public Texture2D m_TexEtoile;

	// Update is called once per frame
	public void Update() 
	{
		if( DoUpdate() ) return;

		 ButtonMgr.getSingleton().Update();

		// Clearing the finished lock display lets the next click on a locked level show it again.
		if(m_ActUnlock != null && m_ActUnlock.m_DoAction == false)
			m_ActUnlock = null;
		
		// The unlock animation has ended, so the level it unlocked is opened now and the frame
		// ends here.
		if(m_ActUnlock2 != null && m_ActUnlock2.m_DoAction == false)
		{
			Play(m_ActUnlock2.m_Dragon);
			m_ActUnlock2 = null;
			return;
		}

		m_AcrMgr.FixedUpdate();

		{
			// Dragons are revealed progressively: 40 per second after Start, so a grid of 49 icons
			// is fully drawn after about 1.2 s. OnGUI stops its loop once idx reaches this count.
			m_NbLevelLoaded = (int)((Time.time - m_StartTime) * 40);
			{
				for (int idx = 0; idx < m_LOneDragon.Count; idx++) {
					if ( MouseFinger.TestButtonUp(m_LOneDragon[idx].m_R) ) {
						
						// The first level and already won levels always open. A level right after
						// a won one opens at once unless it needs stars; one that needs stars
						// either shows the star requirement or plays the unlock animation.
						if ( m_LOneDragon[idx].status.IsWon() || idx==0 ) {

							m_SelectedSubLevel = idx;
							Play(m_LOneDragon[idx]);

						}else if(idx>0 && m_LOneDragon[idx - 1].status.IsWon()) {
							if(m_LLokedLvl.ContainsKey(idx) && MthLevelBk.GetNbrStarsWonInCurrentChapter() < m_LLokedLvl[idx]) {
								
								if(m_ActUnlock == null) {
									m_ActUnlock = new	ActionShowLevelLock( m_LOneDragon[idx] );
									m_AcrMgr.Add (m_ActUnlock);
								}
								
							}
							else if(m_LLokedLvl.ContainsKey(idx) && MthLevelBk.GetNbrStarsWonInCurrentChapter() >= m_LLokedLvl[idx]) {
								// Only one unlock animation at a time; Play is called from Update
								// once this action reports it has finished.
								if(m_ActUnlock2 == null) {
									m_ActUnlock2 = new	ActionUnlockLvl( m_LOneDragon[idx] );
									m_AcrMgr.Add (m_ActUnlock2);
									m_SelectedSubLevel = idx;
								}
							}
							else if( ! m_LLokedLvl.ContainsKey(idx)) 
							{
								m_SelectedSubLevel = idx;
								Play(m_LOneDragon[idx]);
							}
							
						}else {
							
							m_SelectedSubLevel = idx;
							Play(m_LOneDragon[idx]);
							
						}
					}
				}
			}
		}
	}
	
	// when the user click on a dragon
	// ask for its data load
	public void Play( ScMenuLevel2.OneDragon _dragon ) 
	{
    	string pathClip;

		if( _dragon.m_IsOpen ) {
			ScInfoMgr.m_LevelToLoad = MthLevelBk.GetSubLevelFilename(_dragon.m_Level, _dragon.m_SubLevel);
			// The very first level of the first chapter opens in its own intro scene rather than
			// the normal play scene.
			if ( m_NumChapter == 0 && _dragon.m_Level == 0 && _dragon.m_SubLevel == 0) {
				LoadLevel( "IntroLevel1" );
			} else {
				LoadLevel( "MathPlay" );
			}
			
			ButtonMgr.getSingleton().ClearAllBt();
			
			pathClip = "Sons/SndEff_click_sound";
			
		} else {
			// locked level
			pathClip = "Sons/locked_chapter_or_level/locked_chapter3";
		}

		AudioClip clip = (AudioClip)Resources.Load (pathClip);

		GOMusicMgr.PlayClip2D( clip, 1.0f );

	}



	void OnDestroy() 
	{
		// Only frees indices below the level count; the extra texture taken by a last sublevel at
		// index equal to the level count is not covered by this loop.
		for(int i=0; i<MthLevelBk.GetNbLevel(); i++) {
			if(m_TexDragon[i] != null) TextureUtil.DestroyTex(ref m_TexDragon[i]);
		}

		for (int i = 0; i < (int)m_LOneDragon.Count; i++)
		{
			m_LOneDragon[i].DragonTex = null;
		}
		
	}

	/// <summary>
	/// Gets all the pto for each schenrio
	/// </summary>
	/// <returns>The list of pto.</returns>
	public List<MthLevelPto> GetLPto() 
	{
		List<MthLevelPto> l = new List<MthLevelPto>();

		for (int iLevel = 0; iLevel < MthLevelBk.GetNbLevel(); iLevel++)
		{
			for (int iSubLevel = 0; iSubLevel < MthLevelBk.GetNbSubLevel(iLevel); iSubLevel++)
			{
				string _strChapDataId = MthLevelBk.GetSubLevelId(iLevel, iSubLevel);

				MthLevelPto _LPto = MthLevelBk.GetInstance().LoadLevelById( _strChapDataId, false );

				l.Add( _LPto );
			}
		}

		return l;
	}

	///////////////////////////////////////////////////////////////////////////////
	// builtin kill function

	public override void Kill() 
	{
		base.Kill();

		// kill textures
		TextureUtil.DestroyTex( ref m_BgTex );
	}

	private Dictionary<int, int> m_LLokedLvl = new Dictionary<int, int>(); // pièges ( levle index , nb d'étois requise );

	private List<int> m_LTutoIndex = new List<int>();


	public ActionShowLevelLock m_ActUnlock; // action bloc locked level by displaying number of stars needed
	
	public ActionUnlockLvl m_ActUnlock2;// action unlock the next level after having gotten the needed stars
}
