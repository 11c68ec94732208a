/*
 * Runs the profile screen where a player name and avatar are chosen, with ScMenuProfileSlot2 and
 * ScMenuProfileText2 handling avatar and text input. The OK button, or Return, creates a new
 * player or updates the selected one, saves it with the slot preferences and goes back. When a
 * player is already selected, a destroy button switches the static m_WhichMenu to Question.
 * UpdateQuestion then deletes the player on a yes answer.
 */
using UnityEngine;
using System;

public class ScMenuEditProfile : ScBase
{
	/// <summary>
	/// Static mode: in Question, Update and OnGUI also run m_Question until it is answered.
	/// </summary>
	public static ScMenuEditProfile.State m_WhichMenu;
	public enum State
	{
		Select,
		Question
	}
	
	// ********
	public static ScMenuEditProfile m_Inst = null;
	
	public ScMenuProfileSlot2 m_MenuSlot;
	public GUITexture m_AvataHalo;
	
	private Button 	 m_BtOk;
	private Button 	 m_BtDestroy;
	private Rect   	 m_DestroyRect;
	
	public ScMenuProfileText2 m_MenuText = new ScMenuProfileText2();
	private ScQuestion m_Question    = new ScQuestion();

	private GUITexture LoadAndResizeGUITexture(string name)
	{
		GUITexture texture = GameObject.Find(name).guiTexture;
		texture.pixelInset = GUIUtil.AdaptToScreenR(texture.pixelInset);
		return texture;
	}

	public override void Awake ()
	{
		base.Awake ();

		m_Inst = this;
		
		CreateScBackButton("Intro");
		
		// ***** Create MenuSlot
		m_MenuSlot = new ScMenuProfileSlot2(this);
	}
	
	void Start()
	{
		m_WhichMenu = State.Select;

		m_SceneToLoadBackOnReturn = "ScMenuEditProfile";
		
		m_AvataHalo = GameObject.Find("Av_Halo").guiTexture; 
		m_AvataHalo = LoadAndResizeGUITexture("Av_Halo");
		m_AvataHalo.enabled = false;
		
		GameObject F = GameObject.Find("Fond");
		F.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(F.guiTexture.pixelInset);

		// If player selected, then text is player name, otherwise, not
		int     TexNum = 2;
		// A new profile starts with avatar texture 2 and an empty name; a selected player supplies
		// both instead.
		string  Pseudo = string.Empty;
		if (PlPlayerMgr.m_IsPlayerSelected)
		{
			Pseudo = PlPlayerMgr.m_CurrentPlayerAvatar.m_Name;
			TexNum  = PlPlayerMgr.m_CurrentPlayerAvatar.m_TexNum;
		}
		
		// Start and create once again
		m_MenuSlot.Start(TexNum);
		
		// Start and create once again
		m_MenuText.Start(Pseudo);

		// ***** Create buttons
		Texture2D Tex = (Texture2D)Resources.Load("Images/MenuProfil/ok");
		m_BtOk = new Button("ProfileOK", new Vector2(1,1), new Vector2(Tex.width, Tex.height), Tex, null, null);
		m_BtOk.m_BtPixelInset = new Vector2(-100,-80);
		m_BtOk.InputDown += new Button.BtEvent(OnClickButtonOk);
		ButtonMgr.getSingleton().AddBouton(m_BtOk);
		
		// The destroy button and its label rect exist only for a selected player. Otherwise
		// m_BtDestroy stays null, which OnGUI checks.
		if (PlPlayerMgr.m_IsPlayerSelected)
		{
			Tex = (Texture2D)Resources.Load("Images/MenuProfil/supprimer");
			m_BtDestroy = new Button("ProfileDestroy", new Vector2(0,1), new Vector2(Tex.width, Tex.height), Tex, null, null);
			m_BtDestroy.m_BtPixelInset = new Vector2(50,-50);
			m_BtDestroy.InputDown += new Button.BtEvent(OnClickButtonDestroy);
			ButtonMgr.getSingleton().AddBouton(m_BtDestroy);
			
			m_DestroyRect = GUIUtil.AdaptToScreenR(new Rect(25,GUIUtil.IpadScreen.y-100,300,100));
		}
			
	}
	
	void FixedUpdate()
	{
		m_MenuSlot.FixedUpdate();
	}

	public void OnClickButtonDestroy()
	{
		m_Question.Start("Profile.ConfirmDestruction");
		m_WhichMenu = State.Question;
	}

	public void Update()
	{
		if (DoUpdate())
			return;
		
		m_MenuSlot.Update();

		m_MenuText.Update();
		
		if (m_WhichMenu == State.Question)
			UpdateQuestion();
		
		// The OK button is active only while the name is non-empty, and the flag is written only
		// when that changes.
		if (m_BtOk.m_Activated && m_MenuText.m_Text == String.Empty)
			m_BtOk.m_Activated = false;
		else
		if (!m_BtOk.m_Activated && m_MenuText.m_Text != String.Empty)
			m_BtOk.m_Activated = true;

		if (m_BtOk.m_Activated && Input.GetKeyDown(KeyCode.Return))
			OnClickButtonOk();
	}

	/// <summary>
	/// For a selected player, the player is loaded and its level design set before
	/// ModifyCurrentPlayer applies the new name and avatar; otherwise a player is created from
	/// them. The typed name is then checked against fixed words that open levels and practice or
	/// close practice, and it is still saved as the name.
	/// </summary>
	public void OnClickButtonOk()
	{
		PlayClickButtonSound();

		// If player is select, we ask Mgr (and PrefMgr) to update
		if (PlPlayerMgr.m_IsPlayerSelected)
		{
			// We load chosen player
			PlPlayerMgr.LoadPlayer(PlPlayerMgr.m_CurrentPlayerAvatar);
			
			// Key update
			PlPlayerMgr.SetCurrentLevelDesign();

			PlPlayerMgr.ModifyCurrentPlayer(m_MenuText.m_Text, m_MenuSlot.GetChosenAvatar());
		}
		else // We ask Mgr to make a player
			PlPlayerMgr.CreatePlayer(m_MenuText.m_Text, m_MenuSlot.GetChosenAvatar());

		// ***** Magic word to open ALL levels
		if (m_MenuText.m_Text == "ALLOPEN")
		{
			GOMusicMgr.PlayClip2D("Sons/SndTic2", 1.0f);
			PlPlayerMgr.OpenAllCurrentPlayer();
			if (PrefMgr.IsPracticeAvailable())
				PrefMgr.OpenPractice();
			PrefMgr.SavePrefs();
		}
		
		// ***** Magic word to open levels only
		if (m_MenuText.m_Text == "OPENLEVELS")
		{
			GOMusicMgr.PlayClip2D("Sons/SndTic2", 1.0f);
			PlPlayerMgr.OpenAllCurrentPlayer();
			PrefMgr.SavePrefs();
		}
		
		// ***** Magic word to show bonus
		if (m_MenuText.m_Text == "BONUS")
		{
			GOMusicMgr.PlayClip2D("Sons/SndTic2", 1.0f);
			
			if (PrefMgr.IsPracticeAvailable())
				PrefMgr.OpenPractice();
			PrefMgr.SavePrefs();
		}
		
		// ***** Magic word to close bonus
		if (m_MenuText.m_Text == "NOBONUS")
		{
			GOMusicMgr.PlayClip2D("Sons/SndTic2", 1.0f);
			
			if (PrefMgr.IsPracticeAvailable())
				PrefMgr.ClosePractice();
			PrefMgr.SavePrefs();
		}


		PlPlayerMgr.SaveCurrentPlayer();

		// Name and avatar are also stored in the preference arrays at the selected slot index
		// before saving.
		PrefMgr.m_ASlotAvatarName[PrefMgr.m_SlotSelected]   = m_MenuText.m_Text;
		PrefMgr.m_ASlotAvatarTexNum[PrefMgr.m_SlotSelected] = m_MenuSlot.GetChosenAvatar();
		
		PrefMgr.SavePrefs();

		OnButtonBackClicked();
	}

	/// <summary>
	/// Once answered, any answer returns to Select; only yes destroys the player, clears the
	/// selection and goes back.
	/// </summary>
	private void UpdateQuestion()
	{
		m_Question.Update();
		if (m_Question.m_Answered)
		{
			if (m_Question.m_AnswerYes)
			{
				PlPlayerMgr.DestroyCurrentPlayer();
				PlPlayerMgr.m_IsPlayerSelected = false;
				OnButtonBackClicked();
			}
			m_WhichMenu = State.Select;
		}
	}

	protected override void OnGUI()
	{
		if (LeavingScene())
			return;
			
		// Destroy
		if (m_BtDestroy != null && m_BtDestroy.m_Activated)
		{
			// The destroy caption is drawn only while its button exists and is active.
			Color SaveColor = GUI.color;
			GUI.color = new Color(0.64f, 0.59f, 0.5f);
			FontMgr.GUILabelCenteredInRect(m_DestroyRect, "Profile.Destroy", FontMgr.Type.Title, 3, true);
			GUI.color = SaveColor;
		}

		//  ***** MenuSlot - MenuText
		m_MenuSlot.OnGUI();
		m_MenuText.OnGUI();
		
		if (m_WhichMenu == State.Question)
			m_Question.OnGUI();

		// Buttons are drawn last, after both menus and the question dialog.
		ButtonMgr.getSingleton().BtMgrOnGUI();
	}
}
