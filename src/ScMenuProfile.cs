/*
 * Runs the profile screen in one of two modes chosen by m_WhichMenu: Select shows existing players
 * in eight avatar slots and loads the chosen one, and Edit pages through the avatar pictures and
 * takes a name to create a new player. Update tracks the selected slot, refreshes button states on
 * a change, then handles the mode's buttons, each of which ends by loading another scene. A
 * button's tint carries its state: grey means active, the darker 0.25 grey means inactive, and
 * black marks a press. OnGUI moves the halo to the selected slot and draws names and button labels
 * with doubled colors.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScMenuProfile : ScBase
{
	public enum MenuProfile
	{
		Select,
		Edit,
	}
	public MenuProfile m_WhichMenu;

	/// <summary>
	/// Number of avatar pictures, named avata1 to avata26.
	/// </summary>
	private const int m_NbAvatarImage = 26;
	private List<PlPlayerAvatar> m_LAvatar;
	private Texture2D TexNeutre;
	private GUITexture m_AvataHalo;

    public GUISkin m_ResultGUISkin;

	private GUITexture m_BackButton;

	private GUITexture m_Play;

	private GUITexture m_Edit;

	private GUITexture m_Left;
	private GUITexture m_Right;

	private int m_Selected;
	private int m_AvatarPage;
	
	private GUITexture[] m_AGTAvatar = new GUITexture[8];

	private string m_NewName = "new";
	/// <summary>
	/// Characters stripped from a new player name.
	/// </summary>
	private char[] ForbiddenChar = new char[] { ';', '=', '+', '<', '>', '|', '\"', '[', ']','\'','<', '>', '|', '\\', '/', ':', '*', '?','\t' };

	/// <summary>
	/// Finds the named scene object and scales its pixel rectangle to the screen.
	/// </summary>
	private GUITexture LoadAndResizeGUITexture(string name)
	{
		GUITexture tmp = GameObject.Find(name).guiTexture;
		tmp.pixelInset = GUIUtil.AdaptToScreenR(tmp.pixelInset);;
		return tmp;
	}

	// Use this for initialization
	void Start () 
	{
		// Started without the intro (as the editor does): the managers first.
		if (!ScIntro.m_WasAwaken)
		{
			ScIntro.AwakeAllMgr();
		}
		m_LAvatar = PlPlayerMgr.GetLPlayer();
		m_Selected = 0;

		// The eight slots form a 2 by 4 grid: slot 5 gives row 2, column 2, so the object
		// "Av_L2_2".
		for(int i = 0 ; i < 8 ; ++i)
		{
			int coordJ = i / 4 + 1 ;
			int coordI =  i % 4 + 1;
			m_AGTAvatar[i] = GameObject.Find("Av_L" + coordJ + "_" + coordI).guiTexture;
			Rect tmp = m_AGTAvatar[i].pixelInset;
			tmp.width *= GUIUtil.AdaptScreenWidthFactor();
			tmp.height *= GUIUtil.AdaptScreenHeightFactor();
			m_AGTAvatar[i].pixelInset = tmp;
		}

		TexNeutre = (Texture2D)Resources.Load("Images/Avatars/avatarNeutre");

		m_AvataHalo = LoadAndResizeGUITexture("Av_Halo");
		m_BackButton = LoadAndResizeGUITexture("BackButton");

		m_Play = LoadAndResizeGUITexture("BtnPlay");
		m_Play.color = new Color(0.25f,0.25f,0.25f);

		if(m_WhichMenu == MenuProfile.Select)
		{
			m_Edit = LoadAndResizeGUITexture("BtnEdit");
			m_Edit.color = new Color(0.25f,0.25f,0.25f);
		}

		m_Left = LoadAndResizeGUITexture("BtnLeft");
		m_Right = LoadAndResizeGUITexture("BtnRight");

		// Paging only exists in Edit mode, and it starts at page 0 where going left is off.
		m_Left.enabled = false;
		m_Right.enabled = (m_WhichMenu == MenuProfile.Edit);

		switch (m_WhichMenu) {
		case MenuProfile.Select:
			SetTexturesSelect();
				break;
		case MenuProfile.Edit:						
			SetTexturesEdit();
			break;
		}
	}

	/// <summary>
	/// Shows each existing player's avatar in the first slots and the neutral picture in the rest.
	/// </summary>
	private void SetTexturesSelect()
	{
		m_LAvatar = PlPlayerMgr.GetLPlayer();
				for(int i = 0; i < 8 ;++i)
				{
					if(i < m_LAvatar.Count)
					{
							m_AGTAvatar[i].texture = (Texture2D)Resources.Load(m_LAvatar[i].m_TexName);
					}
					else
					{		
							m_AGTAvatar[i].texture = TexNeutre;		
					}
				}
	}

	/// <summary>
	/// Clamps the page at 0 and only enables the left arrow above it. There is no upper limit
	/// because the picture number wraps: page 3, slot 2 gives (24 + 2) % 26 + 1 = 1, and page 0,
	/// slot 0 gives 1.
	/// </summary>
	private void SetTexturesEdit()
	{
		if(m_AvatarPage <= 0)
		{	
			m_AvatarPage = 0;	
			m_Left.enabled = false;
		}
		else
		{
			m_Left.enabled = true;
		}
		
		for(int i = 0 ; i < 8 ; ++i)
		{

			int tmp = (m_AvatarPage * 8 + i) % m_NbAvatarImage + 1;
			m_AGTAvatar[i].texture = (Texture2D)Resources.Load("Images/Avatars/avata" + tmp);
		}
	}

	/// <summary>
	/// Removes one forbidden character per pass until none remain, so "a&lt;b&gt;" becomes "ab".
	/// </summary>
	private void RemoveAllForbiddenChar(ref string _Name)
	{
		bool bHadChange = true;
		while(bHadChange)
		{
			bHadChange = false;
			int index = _Name.IndexOfAny(ForbiddenChar);
			if(index != -1)
			{
				_Name = _Name.Remove(index,1);
				bHadChange = true;
			}
		}
	}

	private bool ContainsOnlySpace(string _Name)
	{
		for(int i = 0 ; i < _Name.Length ; ++i)
		{
			// Spaces and tabs are the only characters treated as blank.
			if(_Name[i] != ' ' && _Name[i] != '\t')
				return false;
		}

		return true;
	}

	/// <summary>
	/// Cleans the name in place through the ref argument, so the stripped name is what the text
	/// area shows and what is saved. An empty or blank result is rejected.
	/// </summary>
	private bool IsAValidName(ref string _Name)
	{
		RemoveAllForbiddenChar(ref _Name);

		if(_Name.Length == 0)
			return false;
					
		if(ContainsOnlySpace(_Name))
			return false;

		return true;
	}

	public void Update()
	{
		bool bHasChanged = false;

		// Only a press on a different slot counts as a change.
		for(int i = 0 ; i < 8 ; ++i)
		{
			if(MouseFinger.TestButtonDown(m_AGTAvatar[i]))
			{	
				if(m_Selected != i)
				{
					m_Selected = i;
					bHasChanged = true;
				}
			}
		}

		if(bHasChanged)
		{
			switch (m_WhichMenu) {
			case MenuProfile.Select:
				// A slot with a player loads that player and dims Edit; an empty slot clears the
				// current player and makes Edit active.
				if(m_Selected >= 0 && m_Selected < m_LAvatar.Count)
				{
					PlPlayerMgr.LoadPlayer(m_LAvatar[m_Selected]);
					m_Edit.color = new Color(0.25f,0.25f,0.25f);
				}
				else
				{
					PlPlayerMgr.SetNoPlayer();
					m_Edit.color = Color.grey;
				}
					break;

			case MenuProfile.Edit:

				// The name is checked when the avatar selection changes, and again by Play, since
				// the text may be edited after.
				if(IsAValidName(ref m_NewName))
				{
					m_Play.color = Color.grey;					
				}
				else
				{
					m_Play.color = new Color(0.25f,0.25f,0.25f);
				}
					break;
			}
			
		}
				
		if(m_WhichMenu == MenuProfile.Select)
		{
			UpdateButtonSelect();
		}
		else
		{
			UpdateButtonEdit();
		}	

	}

	private void UpdateButtonSelect()
	{
		if(MouseFinger.TestButtonDown(m_BackButton))
		{
			m_BackButton.color = Color.black;
			LoadLevelAsync("Intro");
		}

		// Edit only responds when its tint marks it active.
		if(MouseFinger.TestButtonDown(m_Edit) && m_Edit.color == Color.grey)
		{
			m_Edit.color = Color.black;
			LoadLevelAsync("ScProfileEdit");
		}


		// Play stays active only while the selection holds a player.
		if(m_Selected >= 0 && m_Selected < m_LAvatar.Count)
		{    
			m_Play.color = Color.grey;
			if(MouseFinger.TestButtonDown(m_Play))
			{	
			
				PlPlayerMgr.LoadPlayer(m_LAvatar[m_Selected]);
				m_Play.color = Color.black;
				LoadLevelAsync(PrefMgr.m_Game_MenuChapitre);
			}
		}
		else
		{
			m_Play.color = new Color(0.25f,0.25f,0.25f);
		}
	}

	private void UpdateButtonEdit()
	{
		if(MouseFinger.TestButtonDown(m_BackButton))
		{
			m_BackButton.color = Color.black;
			LoadLevelAsync("ScProfileSelect");
		}

		// Play is active only after a selection change passed the name check.
		if(m_Play.color == Color.grey)
		{		
			if(MouseFinger.TestButtonDown(m_Play) && IsAValidName(ref m_NewName))
			{	
				// The avatar number is 1-based: the picture shown in the chosen slot of this page.
				PlPlayerMgr.CreatePlayer(m_NewName,(m_AvatarPage * 8 + m_Selected) % m_NbAvatarImage + 1);
				m_Play.color = Color.black;
				LoadLevelAsync(PrefMgr.m_Game_MenuChapitre);
			}					
		}

		if(m_Left.enabled && MouseFinger.TestButtonDown(m_Left))
		{
			m_AvatarPage--;
			SetTexturesEdit();
		}

		if(m_Right.enabled && MouseFinger.TestButtonDown(m_Right))
		{
			m_AvatarPage++;
			SetTexturesEdit();
		}		
	}

	protected override void OnGUI()
	{
		base.OnGUI();

		if (LeavingScene())
			return;

		{
            // Puts the halo at the selected slot, slightly nearer in z.
            Vector3 pos = m_AGTAvatar[m_Selected].transform.localPosition;
            pos.z -= 0.05f;
            m_AvataHalo.transform.localPosition = pos;
		}

		

		GUISkin guiSkin = GUI.skin;
        GUI.skin.font = FontMgr.GetFontTitle(3).font;

		int i = 0;
		if(m_WhichMenu == MenuProfile.Select)
		{
			Rect labelRect = new Rect(0f, 0f, 300f, 100f);
			for(i = 0 ; i < m_LAvatar.Count; ++i)
			{
				// The slot's position is in screen fractions with y upward, so it is scaled and
				// flipped into GUI pixels; each name is drawn tilted by 2 degrees and the rotation
				// is undone afterwards.
				labelRect.x = m_AGTAvatar[i].transform.localPosition.x * Screen.width;
				labelRect.y = (1f - m_AGTAvatar[i].transform.localPosition.y) * Screen.height;
				GUIUtility.RotateAroundPivot(-2f, new Vector2(labelRect.x, labelRect.y));
				GUI.Label(labelRect, m_LAvatar[i].m_Name);
				GUIUtility.RotateAroundPivot(2f, new Vector2(labelRect.x, labelRect.y));				
			}
		}
		else
		{
			Vector2 size = GUIUtil.MeasureString("name : ");
			Rect labelRect = new Rect(Screen.width / 3 - size.x - 10, Screen.height * 2 / 3, size.x + 5, size.y + 5);
			GUI.Label(labelRect, "name : " );

			labelRect = new Rect(Screen.width / 3, Screen.height * 2 / 3, Screen.width / 3, size.y + 5);
			m_NewName = GUI.TextArea(labelRect, m_NewName);
		}

		GUI.skin = guiSkin;

		Color saveColor = GUI.color;
        ActionFirstPage.DrawButtonText(m_BackButton.gameObject, "Profile.Back", ActionFirstPage.TextAlignment.Centered);
        // Label colors are doubled, so the active grey becomes white and the inactive tint a mid
        // grey.
        GUI.color = DoubleColor(m_Play.color);
        ActionFirstPage.DrawButtonText(m_Play.gameObject, "Play", ActionFirstPage.TextAlignment.Centered);

		if(m_Edit != null && m_Edit.enabled == true)
		{
			GUI.color = DoubleColor(m_Edit.color);
            ActionFirstPage.DrawButtonText( m_Edit.gameObject, "Profile.EditProfile", ActionFirstPage.TextAlignment.Centered );
		}

		GUI.color = saveColor;
	}

	/// <summary>
	/// Alpha is kept as it is.
	/// </summary>
	public Color DoubleColor(Color src)
	{
		return new Color(src.r * 2f, src.g * 2f, src.b * 2f , src.a);
	}
}
