/*
 * Provides a toggle button that opens a centred browsing panel over the editor. The panel lets the
 * user walk folders under the chapters data root and pick either a folder or an entry of the
 * shared level list. Clicking the button flips m_Open. While open, UpdateBtFinder blocks other
 * input and closes the panel on any press outside it, and Draw paints the panel on each GUI pass.
 * m_SelectDirectory chooses between listing the subfolders of dI and listing m_LPto, and a row
 * needs two clicks before it is taken; the results leave through the events, with the selected
 * index and path kept in static fields shared by every instance.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class BtFinder : Button
{	
	public bool m_Open;
	public bool m_BlockRootDirectory;
	public bool m_EditionOption;
	
	/// <summary>
	/// Draw passes dI.FullName to the new-item and folder actions, and m_SelectedPath to
	/// m_DuplicateFile and m_DelFile.
	/// </summary>
	public delegate void FinderFunc(string _sz);
	public delegate void FinderFuncPto(MthLevelPto _lvlPto);
	/// <summary>
	/// Raised by ParcourDossier once it has entered the chosen subfolder and switched to list mode.
	/// </summary>
	public event FinderFunc m_SelectDirectorySelectionFunc;
	public event FinderFunc m_SelectFileSelectionFunc;
	/// <summary>
	/// Raised by ParcourListePto with the chosen m_LPto entry when the already selected row is
	/// clicked again.
	/// </summary>
	public event FinderFuncPto m_SelectLvlPto;
	public event FinderFunc m_NewFile;
	public event FinderFunc m_DelFile;
	public event FinderFunc m_DuplicateFile;
	public event FinderFunc m_NewDirectory;
	public event FinderFunc m_DelDirectory;
	public event FinderFunc m_DuplicateDirectory;

	private Vector2 m_PanneauPos = Vector2.zero;
	/// <summary>
	/// Panel bounds in screen pixels; UpdateBtFinder also treats a press inside them as not closing
	/// the panel.
	/// </summary>
	private Rect m_PanneauRect = new Rect(0,0,0,0);
	private Vector2 m_ScrollPos = Vector2.zero;
	private Rect m_RectBtDossier = new Rect(0,0,0,0);
	private Rect m_ScrollViewRect = new Rect(0,0,0,0);
	/// <summary>
	/// Visible window of the list, while m_ScrollViewRect is the scrolled content whose height each
	/// browse method recomputes as (rows + 1) * 50 scaled units.
	/// </summary>
	private Rect m_ScrollRectPos = new Rect(0,0,0,0);

	private Rect m_RectBtNouveau = new Rect(0,0,0,0);
	private Rect m_RectBtDupliquer = new Rect(0,0,0,0);
	private Rect m_RectBtSupprimer = new Rect(0,0,0,0);
	private Rect m_RectBtRename = new Rect(0,0,0,0);
	
	
	public Texture2D m_OpenTxt; 
	public Texture2D m_CloseTxt; 
	public Texture2D m_PanneauTxt; 
	
	public DirectoryInfo dI;
	/// <summary>
	/// True lists the subfolders of dI and false lists the m_LPto entries; Init clears it when
	/// started on an existing folder.
	/// </summary>
	public bool m_SelectDirectory=true;
	/// <summary>
	/// Static, so every BtFinder shows the same list; it is filled outside this class and only read
	/// here.
	/// </summary>
	public static List<MthLevelPto> m_LPto = new List<MthLevelPto>();
	
	public bool m_RestartScene;
	/// <summary>
	/// -1 means no row is selected, and the index refers to whichever list the current mode shows,
	/// so each mode switch resets it to -1.
	/// </summary>
	public static int m_IndexSelected = -1;
	public static string m_SelectedPath = string.Empty;
	static private string m_SelectedFileName = string.Empty;
	
	public BtFinder(string _path = "")
	{
		m_BtName = "BtFinder";
		
		// function calls
		InputDown += new BtEvent(Clicked);
		BTUpdate += new BtEvent(UpdateBtFinder);
		
		
		// textures
		m_OpenTxt = Resources.Load("Images/Editor/btnExplorateurHOVER") as Texture2D;
		m_CloseTxt = Resources.Load("Images/Editor/btnExplorateur") as Texture2D;
		m_PanneauTxt = Resources.Load("Images/Editor/fondExplorateur") as Texture2D;
		m_Texture = m_CloseTxt;
				
		m_GreyedTexture = Resources.Load("Images/Editor/btnExplorateurHOVER") as Texture2D;
		m_Greyed = false;
		
		// size
		m_Size.x = m_Texture.width;
		m_Size.y = m_Texture.height;
		
		// position
		
		m_Position = new Vector2(Screen.width / 2f / (float)Screen.width
			,(m_Texture.height * ScPlayEditor2.m_AdaptToScreen) / 2  / (float)Screen.height );
		
		// offset
		m_BtPixelInset = Vector2.zero;
		
		// The panel is 410 scaled units wide and starts 205 left of the button's x fraction of
		// 0.5, so it is centred: with a factor of 1 on a 1920-pixel screen it spans x 755 to 1165.
		m_PanneauPos = new Vector2(
			(m_Position.x * Screen.width) - 205 * ScPlayEditor2.m_AdaptToScreen
			,m_Position.y * Screen.height);
		
		// The vertical start is half the scaled button height plus a 10-unit gap.
		m_PanneauPos.y += 10 * ScPlayEditor2.m_AdaptToScreen;

		m_PanneauRect = new Rect(m_PanneauPos.x, m_PanneauPos.y, 410 * ScPlayEditor2.m_AdaptToScreen, 502 * ScPlayEditor2.m_AdaptToScreen);

		// Child pos
		m_RectBtDossier = m_PanneauRect;
		m_RectBtDossier.x += 20 * ScPlayEditor2.m_AdaptToScreen;
		m_RectBtDossier.y += 40 * ScPlayEditor2.m_AdaptToScreen;
		m_RectBtDossier.width -= 40 * ScPlayEditor2.m_AdaptToScreen;
		m_RectBtDossier.height = 40* ScPlayEditor2.m_AdaptToScreen;

		m_ScrollRectPos = m_PanneauRect;
		m_ScrollRectPos.x += 20 * ScPlayEditor2.m_AdaptToScreen;
		// The list window is inset 20 on each side and starts 100 below the panel top, leaving
		// room for the folder header placed at 40. It gives up 200 of height for the header and
		// the bottom buttons, so at factor 1 it is 370 by 302.
		m_ScrollRectPos.y += 100 * ScPlayEditor2.m_AdaptToScreen;
		m_ScrollRectPos.width -= 40 * ScPlayEditor2.m_AdaptToScreen;
		m_ScrollRectPos.height -= 200 * ScPlayEditor2.m_AdaptToScreen;
		
		// The content is 40 narrower than the window, and its height of 1000 is only a starting
		// value that every browse method overwrites.
		m_ScrollViewRect = new Rect(20 * ScPlayEditor2.m_AdaptToScreen,0,m_ScrollRectPos.width - 40* ScPlayEditor2.m_AdaptToScreen ,1000);
		ButtonMgr.getSingleton().AddBouton(this);
		
		m_Open = false;


		m_RectBtNouveau = m_PanneauRect;
		m_RectBtNouveau.y += m_PanneauRect.height - 50 * ScPlayEditor2.m_AdaptToScreen;
		m_RectBtNouveau.x += 20 * ScPlayEditor2.m_AdaptToScreen;
		// The three bottom buttons share the panel width: at factor 1 each is 410/3 - 20 ≈ 116.7
		// wide and placed at 20, 146.7 and 273.3 from the panel's left with 10-unit gaps. That
		// ends 20 short of the right edge, 50 above the bottom.
		m_RectBtNouveau.width = (m_PanneauRect.width/3) - 20 * ScPlayEditor2.m_AdaptToScreen;
		m_RectBtNouveau.height = 40 * ScPlayEditor2.m_AdaptToScreen;

		m_RectBtDupliquer = m_RectBtNouveau;
		m_RectBtDupliquer.x += m_RectBtNouveau.width + 10 * ScPlayEditor2.m_AdaptToScreen;

		m_RectBtSupprimer = m_RectBtDupliquer;
		m_RectBtSupprimer.x += m_RectBtDupliquer.width + 10 * ScPlayEditor2.m_AdaptToScreen;

		m_RectBtRename = m_RectBtDupliquer;
		m_RectBtRename.y -= m_RectBtDupliquer.height + 5 * ScPlayEditor2.m_AdaptToScreen;

		Init(_path);
	}
	
	
	private void Init(string _path="")
	{
		// With no path the finder starts at the chapters root in folder mode, creating that folder
		// if needed. A path that does not exist falls back to the same root.
		if (_path == string.Empty || !Directory.Exists(_path))
		{
			if (!Directory.Exists(FileUtil.GetExternDataPath()+"/../Target/ChaptersData/"))
				Directory.CreateDirectory(FileUtil.GetExternDataPath()+"/../Target/ChaptersData/");

			dI = new DirectoryInfo(FileUtil.GetExternDataPath()+"/../Target/ChaptersData/");
		}
		else
		{
			if (Directory.Exists(_path))
			{
				dI = new DirectoryInfo(_path);
				// Starting on a given folder skips folder mode, so the panel opens straight onto
				// the level list.
				m_SelectDirectory = false;
			}
		}
	}
	
	
	private void Clicked()
	{
		// Called by the button's own press, by an outside press and by a confirming second click;
		// closing releases the input block that UpdateBtFinder reapplies on every update while
		// open.
		m_Open = !m_Open;
		if (m_Open)
		{
			m_Texture = m_OpenTxt;
		}
		else
		{
			m_Texture = m_CloseTxt;
			ActionBlockInput.ForceUnblockInput();
		}
	}
	
	
	private void UpdateBtFinder()
	{
		if (m_Open)
		{
			ActionBlockInput.ForceBlockInput();
			
			// A press closes the panel only if it misses both the panel and the button, because a
			// press on the button already reaches Clicked through InputDown and would otherwise
			// toggle twice.
			if (MouseFingerAdv.InputButtonDown() &&
				!MouseFingerAdv.InputButtonDown(m_PanneauRect) && 
				!MouseFingerAdv.InputButtonDown(GetTrueRect()))
			{
				Clicked();
			}
		}
	}
	
	
	/// <summary>
	/// Lets outside code select a row. In list mode it also takes m_SelectedPath from the index-th
	/// file of dI, ignoring an out-of-range index, and -1 clears both the path and the file name.
	/// </summary>
	public void setIndex(int _index)
	{
		m_IndexSelected = _index;
		
		if (_index != -1)
		{
			m_ScrollPos.y = _index * (40 * ScPlayEditor2.m_AdaptToScreen);

			if(!m_SelectDirectory)
			{
				FileInfo[] fi = dI.GetFiles();
				if (_index < fi.Length)
				{
					m_SelectedPath = fi[_index].FullName;
				}

			}
		}
		else
		{
			m_SelectedPath = string.Empty;
			m_SelectedFileName = string.Empty;
		}
	}
	
	
	public override void Draw()
	{
		base.Draw();
		// The caller's skin is saved and put back at the end, so the green and blue skins used
		// here do not carry over to other GUI drawing.
		GUISkin oDefaultSkin = GUI.skin;

		GUI.skin = FontMgr.m_Inst.m_SkinCBOGreen;
		if (m_Open)
		{		
			GUI.DrawTexture(m_PanneauRect,m_PanneauTxt);
			
			
			if (m_EditionOption)
			{
				if (GUI.Button(m_RectBtNouveau,"Nouveau"))
				{
					if (m_SelectDirectory)
					{
						if (m_NewDirectory != null)
							m_NewDirectory(dI.FullName);
					}
					// créer un fichier
					else
					{
						if (m_NewFile != null)
							m_NewFile(dI.FullName);
					}
				}

				// Duplicate and delete stay greyed out until a row is selected, and GUI.enabled is
				// turned back on before the list is drawn.
				if (m_IndexSelected == -1)
				{
					GUI.enabled = false;
				}
				if (GUI.Button(m_RectBtDupliquer,"Dupliquer"))
				{
					if (m_SelectDirectory)
					{
						// In folder mode the action gets dI.FullName, the folder being shown, not
						// the highlighted child.
						if (m_DuplicateDirectory != null)
							m_DuplicateDirectory(dI.FullName);
					}
					else
					{
						if ( m_DuplicateFile != null)
							m_DuplicateFile(m_SelectedPath);
					}
				}
				if (GUI.Button(m_RectBtSupprimer,"Supprimer"))
				{
					if (m_SelectDirectory)
					{
						if (m_DelDirectory != null)
							m_DelDirectory(dI.FullName);
					}
					else
					{
						if ( m_DelFile != null)
							m_DelFile(m_SelectedPath);
					}
				}
				GUI.enabled = true;
			}

			if (!m_SelectDirectory)
			{
				ParcourListePto();
			}
			else
			{
				ParcourDossier();
			}
			
		}		
		
		GUI.skin = oDefaultSkin;
	}


	// ParcourFichier()
	private void ParcourFichier()
	{
		if (GUI.Button(m_RectBtDossier,dI.Name))
		{
			if (!m_BlockRootDirectory)
			{
				m_SelectDirectory = true;
				m_SelectedPath = string.Empty;
				m_IndexSelected = -1;
				m_ScrollPos.y = 0;
				dI = dI.Parent;
			}
		}
		
		FileInfo[] fiChildren = dI.GetFiles();
		
		m_ScrollViewRect.height = (fiChildren.Length + 1) * (50 * ScPlayEditor2.m_AdaptToScreen);
		m_ScrollPos = GUI.BeginScrollView(m_ScrollRectPos, m_ScrollPos, m_ScrollViewRect);
		
			MthLevelPto curLevelPto;
		
			for(int i=0;i<fiChildren.Length;++i)
			{
				if (i == m_IndexSelected)
				{
					GUI.skin = FontMgr.m_Inst.m_SkinCBOBlue;
				}
				
				bool bSelected = false;

				string szBtLevelRules = FileUtil.LoadFileInTxt(fiChildren[i].FullName, false);
				Dictionary<string, object> dicConfig = (Dictionary<string, object>)MiniJSON.Json.Deserialize(szBtLevelRules);

				Dictionary<string, object> dicLevel = (Dictionary<string, object>)dicConfig["config"];


				curLevelPto = new MthLevelPto();
				curLevelPto.SetDataFromJson(dicLevel, true);
				
				if (GUI.Button( new Rect(20 * ScPlayEditor2.m_AdaptToScreen,10 * ScPlayEditor2.m_AdaptToScreen + i*(50* ScPlayEditor2.m_AdaptToScreen),30 * ScPlayEditor2.m_AdaptToScreen,40 * ScPlayEditor2.m_AdaptToScreen),i.ToString()))
				{
					bSelected = true;
				}
				
				if (GUI.Button( new Rect(60 * ScPlayEditor2.m_AdaptToScreen,10 * ScPlayEditor2.m_AdaptToScreen + i*(50* ScPlayEditor2.m_AdaptToScreen),m_ScrollRectPos.width-90 * ScPlayEditor2.m_AdaptToScreen,40 * ScPlayEditor2.m_AdaptToScreen),curLevelPto.m_EqtLine.Print()))
				{
					bSelected = true;
				}
				
				if (bSelected)
				{
					if (m_IndexSelected != i)
					{
						m_IndexSelected = i;
						m_SelectedPath = fiChildren[i].FullName;
						m_SelectedFileName = fiChildren[i].Name;
						m_SelectedFileName = m_SelectedFileName.Replace(".txt",string.Empty);
					}
					else
					{
						Clicked();
						if (m_SelectFileSelectionFunc != null) 
							m_SelectFileSelectionFunc(fiChildren[i].FullName);

					}
				}
					
				if (i == m_IndexSelected)
				{
						GUI.skin = FontMgr.m_Inst.m_SkinCBOGreen;
				}
			}
		
		GUI.EndScrollView();
	}

	// ParcourListePto()
	private void ParcourListePto()
	{
		// The header shows the current folder name. Clicking it moves to the parent folder in
		// folder mode and clears the selection and scroll, unless m_BlockRootDirectory is set.
		if (GUI.Button(m_RectBtDossier,dI.Name))
		{
			if (!m_BlockRootDirectory)
			{
				m_SelectDirectory = true;
				m_SelectedPath = string.Empty;
				m_IndexSelected = -1;
				m_ScrollPos.y = 0;
				dI = dI.Parent;
			}
		}
		
		// The content height keeps one spare row: with 3 entries at factor 1 it is 200, while the
		// rows sit at y 10, 60 and 110, each 40 high.
		m_ScrollViewRect.height = (m_LPto.Count + 1) * (50 * ScPlayEditor2.m_AdaptToScreen);
		m_ScrollPos = GUI.BeginScrollView(m_ScrollRectPos, m_ScrollPos, m_ScrollViewRect);
		for(int i=0;i<m_LPto.Count;++i)
		{
			// Only the selected row uses the blue skin, and green is set back right after that row
			// so later rows are unaffected.
			if (i == m_IndexSelected)
			{
				GUI.skin = FontMgr.m_Inst.m_SkinCBOBlue;
			}

			bool bSelected = false;
				
			if (GUI.Button( new Rect(20 * ScPlayEditor2.m_AdaptToScreen,10 * ScPlayEditor2.m_AdaptToScreen + i*(50* ScPlayEditor2.m_AdaptToScreen),30 * ScPlayEditor2.m_AdaptToScreen,40 * ScPlayEditor2.m_AdaptToScreen),i.ToString()))
			{
				bSelected = true;
			}
			
			if (GUI.Button( new Rect(60 * ScPlayEditor2.m_AdaptToScreen,10 * ScPlayEditor2.m_AdaptToScreen + i*(50* ScPlayEditor2.m_AdaptToScreen),m_ScrollRectPos.width-90 * ScPlayEditor2.m_AdaptToScreen,40 * ScPlayEditor2.m_AdaptToScreen),m_LPto[i].m_EqtLine.Print()))
			{
				bSelected = true;
			}

			if (bSelected)
			{
				// The first click on a row only selects it; a second click on the selected row
				// closes the panel and hands that entry to m_SelectLvlPto.
				if (m_IndexSelected != i)
				{
					m_IndexSelected = i;
					
				}
				else
				{
					Clicked();
					
					if (m_SelectLvlPto != null) 
						m_SelectLvlPto(m_LPto[i]);
					
				}

			}
			
			if (i == m_IndexSelected)
			{
				GUI.skin = FontMgr.m_Inst.m_SkinCBOGreen;
			}
			
		}
		
		GUI.EndScrollView();
	}

	// ParcourDossier()
	private void ParcourDossier()
	{
		// Only subdirectories of dI are listed; files do not appear in this mode.
		DirectoryInfo[] diChildren = dI.GetDirectories();
		
		m_ScrollViewRect.height = (diChildren.Length + 1) * (50 * ScPlayEditor2.m_AdaptToScreen);
		m_ScrollPos = GUI.BeginScrollView(m_ScrollRectPos, m_ScrollPos, m_ScrollViewRect);
		for(int i=0;i<diChildren.Length;++i)
		{
			
			if (i == m_IndexSelected)
			{
				GUI.skin = FontMgr.m_Inst.m_SkinCBOBlue;
			}
			
			if (GUI.Button( new Rect(60 * ScPlayEditor2.m_AdaptToScreen,10 * ScPlayEditor2.m_AdaptToScreen + i*(50* ScPlayEditor2.m_AdaptToScreen),m_ScrollRectPos.width-90 * ScPlayEditor2.m_AdaptToScreen,40 * ScPlayEditor2.m_AdaptToScreen),diChildren[i].Name))
			{
				
				if (i != m_IndexSelected)
				{
					m_IndexSelected = i;
				}
				else
				{
					// Entering a folder switches to list mode and resets the index and scroll,
					// since the old index belonged to the folder list.
					dI = diChildren[i];
					m_SelectDirectory = false;
					m_IndexSelected = -1;
					m_ScrollPos.y = 0;
					if (m_SelectDirectorySelectionFunc != null) 
						m_SelectDirectorySelectionFunc(dI.FullName);
					
				}

			}
			
			if (i == m_IndexSelected)
			{
				GUI.skin = FontMgr.m_Inst.m_SkinCBOGreen;
			}
			
		}
		
		GUI.EndScrollView();
	}
}
