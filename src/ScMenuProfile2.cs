/*
 * Runs a profile-selection scene where the player picks, creates, renames or deletes one of
 * several saved avatar slots. Start maps the slot names and texture numbers stored in PrefMgr to
 * loaded PlPlayerAvatar objects, finds the scene's GUITextures and shows the select layout. The
 * state in m_WhichMenu routes Update, FixedUpdate, OnGUI and the back button. From Select, the
 * player moves to EditImage (m_MenuSlot picks an image) and then EditName (m_MenuText takes a
 * name), or to Question (m_Question confirms a deletion). SetTexturesSelect and SetTexturesEdit
 * reset both sub-menus and toggle the visible textures, and they are how sub-states return.
 * PrefMgr.m_SlotSelected is the shared selection index that most methods read.
 */
using UnityEngine; 
using System.Collections.Generic;

public class ScMenuProfile2 : ScBase
{
	/// <summary>
	/// Set in Awake, so it points to the most recently awakened instance of this scene.
	/// </summary>
	public static ScMenuProfile2 m_Inst = null;
	/// <summary>
	/// Static, so the current state is shared by every instance of this class.
	/// </summary>
	public static ScMenuProfile2.State m_WhichMenu;
	ScQuestion m_Question =	new ScQuestion();
	public ScMenuProfileText m_MenuText = new ScMenuProfileText();
	public ScMenuProfileSlot m_MenuSlot;
	/// <summary>
	/// Sized once from PrefMgr.GetMaxAllowedProfiles; index i matches index i of
	/// PrefMgr.m_ASlotAvatarName and m_ASlotAvatarTexNum, and a null entry means an empty slot.
	/// </summary>
	public PlPlayerAvatar[] m_AAvatarSlot = new PlPlayerAvatar[PrefMgr.GetMaxAllowedProfiles()];
	/// <summary>
	/// Start binds this many buttons, named Av_L1_1 to Av_L1_4 for the value 4.
	/// </summary>
	int m_NbAvatar = 4; // les avatars affichés sur le menu de selection
	/// <summary>
	/// Start fills only the first m_NbAvatar entries.
	/// </summary>
	GUITexture[] m_AGTAvatar = new GUITexture[8];
	GameObject m_GOModif = null;
	GameObject m_GOSuppr = null;
	GameObject m_GOPlay = null;
    GameObject m_GOPractice = null;
    GameObject m_GOKadnaPractice = null;
	/// <summary>
	/// Screen rects taken once in Start; the modify and delete clicks are tested against these
	/// rects, not against the live textures.
	/// </summary>
	Rect m_RectModif;
	Rect m_RectSuppr;
	Texture2D TexNeutre = null;
	/// <summary>
	/// Text key drawn under the modify button; SetTexturesSelect switches it between Profile.Modify
	/// and Profile.Create.
	/// </summary>
	string m_ModifText = "Profile.Modify";
	string m_NewName = "new";
	public GUITexture m_AvataHalo;
	public GUISkin m_ResultGUISkin = null;
    const int m_NbAvatarImage = 26;

    // debug var
    int m_SlotSelectedBackUp = 0;
    /// <summary>
    /// Captured when deletion is requested, so UpdateQuestion deletes that slot even if the
    /// selection changes meanwhile.
    /// </summary>
    int m_AvatarToDestroy = 0;

    /// <summary>
    /// Finds the object by name and rescales its pixelInset in place, so calling it twice on the
    /// same object would adapt it twice.
    /// </summary>
    private GUITexture LoadAndResizeGUITexture(string name)
    {
        GUITexture guitexture = GameObject.Find(name).guiTexture;
        guitexture.pixelInset = GUIUtil.AdaptToScreenR(guitexture.pixelInset);
        return guitexture;
    }

    #region callbacks

    /// <summary>
    /// The managers are awakened before m_Inst is set and the buttons are created, so those calls
    /// find them ready.
    /// </summary>
    public override void Awake()
	{		
		base.Awake();
		// Started without the intro (as the editor does): the managers first.
		if (!ScIntro.m_WasAwaken)
		{
			ScIntro.AwakeAllMgr();
		}
		m_Inst = this;
        CreateScBackButton("Intro");
        CreateOptionsButton();
        m_MenuSlot = new ScMenuProfileSlot(this); // il faut que le FillAvatarSlot ait lieu avant construction
    }

    /// <summary>
    /// Remplit le m_AAvatarSlot ici, comme ca toutes les autres classes y accèdent
    /// </summary>
    void FillAvatarSlot()
    {
        // For each slot, takes the first loaded player whose name and texture number both match
        // the values saved for that slot. A slot with an empty or null name, or with no matching
        // player, stays null. For example, a slot saved as "Tom" with texture 3 does not match a
        // player "Tom" with texture 5.
        List<PlPlayerAvatar> AvatarList = null;
        // pas un membre... allez savoir pourquoi
        AvatarList = PlPlayerMgr.GetLPlayer();

        for (int index = 0; index < m_AAvatarSlot.Length; ++index)
        {
            m_AAvatarSlot[index] = null;
            string slotName = PrefMgr.m_ASlotAvatarName[index];
            int slotTexNum = PrefMgr.m_ASlotAvatarTexNum[index];
            if (slotName != string.Empty && slotName != null)
            {
                for (int perso = 0; perso < AvatarList.Count; ++perso)
                {
                    if (AvatarList[perso].m_Name == slotName && AvatarList[perso].m_TexNum == slotTexNum)
                    {
                        m_AAvatarSlot[index] = AvatarList[perso];
                        break;
                    }
                }
            }
        }
    }

	/// <summary>
	/// Slots are filled first, because SetTexturesSelect below reads m_AAvatarSlot to choose each
	/// button image.
	/// </summary>
	void Start()
	{
		FillAvatarSlot();

		int ilevh2;
		// The state is forced to Select here, so the switch below takes the Select branch.
		m_WhichMenu = ScMenuProfile2.State.Select;

		TexNeutre = (Texture2D)Resources.Load( "Images/Avatars/avatarNeutre" );

		m_GOModif = (GameObject)( LoadAndResizeGUITexture( "AvModif" ).gameObject );
		m_RectModif = GUIUtil.ExpandRectAtBottom( m_GOModif.guiTexture.GetScreenRect() );

		m_GOSuppr = (GameObject)( LoadAndResizeGUITexture ("AvSuppr" ).gameObject);
		m_RectSuppr = GUIUtil.ExpandRectAtBottom( m_GOSuppr.guiTexture.GetScreenRect() );

		m_GOPlay = (GameObject)( LoadAndResizeGUITexture( "BtnPlay" ).gameObject);
        m_GOPractice = (GameObject)(LoadAndResizeGUITexture("BtnPractice").gameObject);
        m_GOKadnaPractice = (GameObject)(LoadAndResizeGUITexture("KadnaPractice").gameObject);
        ManageViewPracticeButton();

		// on crée les boutons contenant chacun leur avatar 
		for( ilevh2=0 ; ilevh2<m_NbAvatar; ilevh2++)
		{
			// For example, ilevh2 = 3 gives nLine 1 and nCol 4, so the name is "Av_L1_4".
			int nLine = ilevh2 / 4 + 1; // 1 based
			int nCol = ilevh2 % 4 + 1; // 1 based

			string name = "Av_L" + nLine + "_" + nCol;
			GameObject gob = GameObject.Find(name);
			m_AGTAvatar[ilevh2] = gob.guiTexture;
			Rect rc = m_AGTAvatar[ilevh2].pixelInset;
			// Only width and height are scaled; x and y of the inset keep their scene values.
			rc.width *= GUIUtil.AdaptScreenWidthFactor();
			rc.height *= GUIUtil.AdaptScreenHeightFactor();
			m_AGTAvatar[ilevh2].pixelInset = rc;
		}
	
		// attache le halo au bouton
		m_AvataHalo = LoadAndResizeGUITexture( "Av_Halo" );

		// active le contenu du menu
		switch( m_WhichMenu )
		{
		case ScMenuProfile2.State.Select:
			SetTexturesSelect();
			break;
		case ScMenuProfile2.State.EditImage:
			SetTexturesEdit();
			break;
		}

		// le bouton back renvoie à cette scene
		ScBase.m_SceneToLoadBackOnReturn = "ScProfile2";
        m_SlotSelectedBackUp = PrefMgr.m_SlotSelected;
    }

    /// <summary>
    /// When practice can be shown, Play moves further left (-160 instead of -90, scaled by the
    /// width factor) to make room for the practice button. m_GOKadnaPractice is shown only while
    /// PrefMgr.PracticeIsOpen() is false.
    /// </summary>
    private void ManageViewPracticeButton()
    {
        Rect rcPlay = m_GOPlay.guiTexture.pixelInset;
        if (PrefMgr.CanShowPractice()) // si on veut avec avatar spécial et si le profil courant en est un 
        {
            rcPlay.x = -160 * GUIUtil.AdaptScreenWidthFactor();
            m_GOPractice.guiTexture.enabled = true;
            m_GOKadnaPractice.guiTexture.enabled = !PrefMgr.PracticeIsOpen();
        }
        else
        {
            rcPlay.x = -90 * GUIUtil.AdaptScreenWidthFactor();
            m_GOPractice.guiTexture.enabled = false;
            m_GOKadnaPractice.guiTexture.enabled = false;
        }
        m_GOPlay.guiTexture.pixelInset = rcPlay;
    }
	#endregion

	#region state
	/// <summary>
	/// Returns to the slot grid. Both sub-menus are reset first, so their old answers are not read
	/// again.
	/// </summary>
	public void SetTexturesSelect()
	{
		m_MenuSlot.ResetAnswers();
		m_MenuText.ResetAnswers();

		// le halo
		m_AvataHalo.enabled = true;

		m_WhichMenu = ScMenuProfile2.State.Select;

		// le fond
		int iAvatar;
		for(iAvatar=0;iAvatar< m_NbAvatar; iAvatar++)
		{
			// si l'avatar est dans l'ecran
			bool bModif = ( iAvatar + 1 ) <= m_AAvatarSlot.Length;
			m_AGTAvatar[iAvatar].enabled = bModif;
			if( bModif )
			{
				// s'il existe, son image est celle de l'avatar
				if( m_AAvatarSlot[iAvatar] != null )
					m_AGTAvatar[iAvatar].texture = (Texture2D)Resources.Load( m_AAvatarSlot[iAvatar].m_TexName );				
				else  // sinon c'est une image neutre
					m_AGTAvatar[iAvatar].texture = TexNeutre;
			}
		}
		// sciemment different du premier, car il agit sur TexState
		// si le profil selectionné existe , on peut le modifier et le supprimer
		if( PrefMgr.m_SlotSelected >= 0 && PrefMgr.m_SlotSelected < m_AAvatarSlot.Length && m_AAvatarSlot[PrefMgr.m_SlotSelected] != null && m_AAvatarSlot[PrefMgr.m_SlotSelected].m_Name != null )
		{
			m_GOModif.guiTexture.enabled = true;
			m_ModifText = "Profile.Modify";
			m_GOSuppr.guiTexture.enabled = true;
		}
		else // sinon seulement le createur
		{
			// A slot index outside the range, such as -1, also hides the create button.
			m_GOModif.guiTexture.enabled = ( PrefMgr.m_SlotSelected >= 0 && PrefMgr.m_SlotSelected < m_AAvatarSlot.Length );
			m_ModifText = "Profile.Create";
			m_GOSuppr.guiTexture.enabled = false;
		}
		// The play and practice buttons are hidden in both branches; in the shown code only Start
		// calls ManageViewPracticeButton.
		m_GOPlay.guiTexture.enabled = false;
        m_GOPractice.guiTexture.enabled = false;
        m_GOKadnaPractice.guiTexture.enabled = false;
	}
	
	public void SetTexturesEdit()
	{
		m_MenuSlot.ResetAnswers();
		m_MenuText.ResetAnswers();

		// le halo
		m_AvataHalo.enabled = false;

		m_WhichMenu = ScMenuProfile2.State.EditImage;

		// le fond
		int iAvatar;
		for(iAvatar=0;iAvatar< m_NbAvatar; iAvatar++)
		{
			m_AGTAvatar[iAvatar].enabled = false;
		}
		// desactive les deux boutons de edit
		m_GOModif.guiTexture.enabled = false;
		m_GOSuppr.guiTexture.enabled = false;
		m_GOPlay.guiTexture.enabled = false;
        m_GOPractice.guiTexture.enabled = false;
        m_GOKadnaPractice.guiTexture.enabled = false;
	}
	#endregion
	#region updates
	/// <summary>
	/// Only the image chooser of EditImage gets a fixed-step update.
	/// </summary>
	void FixedUpdate()
	{
		switch( m_WhichMenu )
		{
		case ScMenuProfile2.State.EditImage:
            {
                m_MenuSlot.FixedUpdate();
            }
			break;
		}
	}

	/// <summary>
	/// m_AvatarToDestroy is taken before the state changes, so UpdateQuestion knows which slot to
	/// clear.
	/// </summary>
	public void ButtonDestroyPushed()
	{
		m_Question.Start( "Profile.ConfirmDestruction" );
		m_AvatarToDestroy = PrefMgr.m_SlotSelected;
		m_WhichMenu = State.Question;
	}

	public void Update()
	{
		// When the base class's DoUpdate returns true, no state handler runs this frame.
		if( DoUpdate() )
			return;

		switch( m_WhichMenu )
		{
		case ScMenuProfile2.State.Select:
			UpdateButtonSelect();
			break;
		case ScMenuProfile2.State.EditImage:
			UpdateButtonEditImage();
			break;
		case ScMenuProfile2.State.EditName:
			UpdateButtonEditName();
			break;
		case ScMenuProfile2.State.Question:
			UpdateQuestion();
			break;
		}
	}
#endregion
	#region update buttons
    protected override void OnOptionBtnClicked()
    {
        // The selection from scene start is put back before the options scene opens.
        PrefMgr.m_SlotSelected = m_SlotSelectedBackUp;
        base.OnOptionBtnClicked();
    }
	/// <summary>
	/// From a sub-state, back steps one level up and plays the click sound. From Select, the base
	/// handler runs and returns without this sound. In the Question case, one pass of
	/// UpdateButtonSelect runs and m_WhichMenu stays unchanged.
	/// </summary>
	protected override void OnButtonBackClicked()
	{
        switch (m_WhichMenu)
        {
            case ScMenuProfile2.State.Select:
                base.OnButtonBackClicked();
                return;
            case ScMenuProfile2.State.EditImage:
                SetTexturesSelect();
                break;
            case ScMenuProfile2.State.EditName:
                SetTexturesEdit();
                break;
            case ScMenuProfile2.State.Question:
                UpdateButtonSelect();
                break;
        }
		PlayClickButtonSound();
	}

	/// <summary>
	/// Loads the selected slot's player and saves prefs. If that slot is empty, it falls back to
	/// the slot saved at Start, loads that player without saving, or else marks no player as
	/// selected.
	/// </summary>
	private void SetSelectedPlayerSlot()
	{		
		PlPlayerAvatar avatar = m_AAvatarSlot[PrefMgr.m_SlotSelected];
		if( avatar != null )
		{
			PlPlayerMgr.LoadPlayer( avatar );
			PlPlayerMgr.SetCurrentLevelDesign();
			PrefMgr.SavePrefs();
		}
		else // bizarre, faudrait pas
		{
			// on sort de là dans une config connue
			PrefMgr.m_SlotSelected = m_SlotSelectedBackUp;
			avatar = m_AAvatarSlot[PrefMgr.m_SlotSelected];
			if( avatar != null )
			{
				PlPlayerMgr.LoadPlayer( avatar );
				PlPlayerMgr.SetCurrentLevelDesign();
			}
			else
			{
				PlPlayerMgr.m_IsPlayerSelected = false;
			}
		}
	}

	/// <summary>
	/// Opens the image chooser on the slot's current texture number, or on texture 2 when the slot
	/// has no named player.
	/// </summary>
	void UpdateEditAvatar()
	{
		// change le menu
		SetTexturesEdit();
		
		// remet l'image qui etait en place
		if( m_AAvatarSlot[PrefMgr.m_SlotSelected] != null && m_AAvatarSlot[PrefMgr.m_SlotSelected].m_Name != null )
		{
			m_MenuSlot.Start( m_AAvatarSlot[PrefMgr.m_SlotSelected].m_TexNum );
		}
		else
		{
			m_MenuSlot.Start( 2 );
		}
	}
	/// <summary>
	/// Handles at most one click per frame, since each action returns. Because &amp;&amp; binds
	/// before ||, the first test is true either when the selected empty slot is clicked or when the
	/// enabled modify rect is clicked. Both open the editor.
	/// </summary>
	public void UpdateButtonSelect()
	{
		// le halo est placé sur le bon bouton ou rien
		if( PrefMgr.m_SlotSelected >= 0 && PrefMgr.m_SlotSelected < m_AAvatarSlot.Length )
		{
			m_AvataHalo.enabled = true;
			// The halo is reparented under the selected button so that it follows that button.
			m_AvataHalo.transform.parent = m_AGTAvatar[PrefMgr.m_SlotSelected].gameObject.transform;
		}
		else
		{
			m_AvataHalo.enabled = false;
		}

		// ets ce que le button modification a été cliqué le but de l'affaire
		int slot = PrefMgr.m_SlotSelected;

		// actions qui ne terminent pas
		if( slot >= 0 && slot < m_AAvatarSlot.Length && m_AAvatarSlot[slot] == null && MouseFinger.TestButtonUp( m_AGTAvatar[slot] )
			|| m_GOModif.guiTexture.enabled && MouseFinger.TestButtonUp( m_RectModif )
			)
		{
			PlayClickButtonSound();
			UpdateEditAvatar();			
			return;
		}
		if( m_GOSuppr.guiTexture.enabled && MouseFinger.TestButtonUp( m_RectSuppr ) )
		{
			PlayClickButtonSound();
			ButtonDestroyPushed();			
			return;
		}

		// si on a cliqué sur un avatar vide
		for( int i=0; i<m_NbAvatar; ++i)
		{
			if( i < m_AAvatarSlot.Length && m_AAvatarSlot[i] == null && m_AGTAvatar[i].enabled && MouseFinger.TestButtonUp( m_AGTAvatar[i] ) )
			{
				PlayClickButtonSound();
				PlPlayerMgr.SetNoPlayer(); // le joueur courant est irrelevant
				PrefMgr.m_SlotSelected = i;
				SetTexturesSelect();				
				return;
			}
			else if( i < m_AAvatarSlot.Length && m_AAvatarSlot[i] != null && m_AGTAvatar[i].enabled && MouseFinger.TestButtonUp( m_AGTAvatar[i] ) )
			{
				PlayClickButtonSound();
				if( PrefMgr.m_SlotSelected != i )
				{
					PrefMgr.m_SlotSelected = i;
                    // special player marre
					PrefMgr.m_SlotToSave = i;
					SetTexturesSelect();					
				}
				else
				{
					UpdateEditAvatar();					
				}
				return;
			}
		}
	}

	/// <summary>
	/// Yes goes on to name entry, prefilled with the slot's existing name or empty; No returns to
	/// Select.
	/// </summary>
	private void UpdateButtonEditImage()
	{
		m_MenuSlot.Update();
		if( m_MenuSlot.m_Answered )
		{
			if( m_MenuSlot.m_AnswerYes )
			{
				// affiche le texte anterieur
				if( PrefMgr.m_SlotSelected >= 0 && PrefMgr.m_SlotSelected < m_AAvatarSlot.Length && m_AAvatarSlot[PrefMgr.m_SlotSelected] != null && m_AAvatarSlot[PrefMgr.m_SlotSelected].m_Name != null )
					m_MenuText.Start( m_AAvatarSlot[PrefMgr.m_SlotSelected].m_Name );
				else
					m_MenuText.Start( string.Empty );
				m_WhichMenu = ScMenuProfile2.State.EditName;
			}
			else
			{
				SetTexturesSelect();
			}
		}
	}

	/// <summary>
	/// On Yes, either creates a player or loads and modifies the slot's player, then stores the
	/// current player in the slot. It saves the player and writes the name and texture number back
	/// to the PrefMgr slot arrays. On No, it returns to image choice.
	/// </summary>
	private void UpdateButtonEditName()
	{
		m_MenuText.Update();
		if( m_MenuText.m_Answered )
		{
			if( m_MenuText.m_AnswerYes )
			{	
				// cree le nouveau joueur
				if( m_AAvatarSlot[PrefMgr.m_SlotSelected] == null )
				{// cas creation
                    PlPlayerMgr.CreatePlayer(m_MenuText.m_Text, m_MenuSlot.m_AvatarChoosen);
				}
				else
				{// cas de la modif
					PlPlayerMgr.LoadPlayer( m_AAvatarSlot[PrefMgr.m_SlotSelected] );
					PlPlayerMgr.ModifyCurrentPlayer( m_MenuText.m_Text, m_MenuSlot.m_AvatarChoosen );
				}
				// c'est lui qui est chargé
				m_AAvatarSlot[PrefMgr.m_SlotSelected] = PlPlayerMgr.m_CurrentPlayerAvatar;

				// Cas patron d'entrée en glob
				if( m_MenuText.m_Text == "ALLOPEN" )
				{
					GOMusicMgr.PlayClip2D("Sons/SndTic2", 1.0f);
					PlPlayerMgr.OpenAllCurrentPlayer();
                    if (PrefMgr.IsPracticeAvailable())
                    {
                        PrefMgr.OpenPractice();
                    }
					PrefMgr.SavePrefs();
				}
				// Cas patron d'entrée en glob pour les niveaux
				if( m_MenuText.m_Text == "OPENLEVELS" )
				{
					GOMusicMgr.PlayClip2D("Sons/SndTic2", 1.0f);
					PlPlayerMgr.OpenAllCurrentPlayer();
					PrefMgr.SavePrefs();
				}
				// Cas patron d'entrée en activant les bonus
				if( m_MenuText.m_Text == "BONUS" )
				{
					GOMusicMgr.PlayClip2D("Sons/SndTic2", 1.0f);
                    if (PrefMgr.IsPracticeAvailable())
                    {
                        PrefMgr.OpenPractice();
                    }
					PrefMgr.SavePrefs();
				}
				// Cas patron d'enlever les bonus et glob
				if( m_MenuText.m_Text == "NOBONUS" )
				{
					GOMusicMgr.PlayClip2D("Sons/SndTic2", 1.0f);
                    if (PrefMgr.IsPracticeAvailable())
                    {
                        PrefMgr.ClosePractice();
                    }
					PrefMgr.SavePrefs();
				}
								
				PlPlayerMgr.SaveCurrentPlayer();
				
				// le noter 
				PrefMgr.m_ASlotAvatarName[PrefMgr.m_SlotSelected] = m_MenuText.m_Text;
				PrefMgr.m_ASlotAvatarTexNum[PrefMgr.m_SlotSelected] = m_MenuSlot.m_AvatarChoosen;
				PrefMgr.SavePrefs();

				// sortie en force
				SetTexturesSelect();
			}
			else
			{
				SetTexturesEdit();
			}			
		}
	}
	/// <summary>
	/// On Yes, destroys the slot's player if there is one, clears the saved name, sets the texture
	/// number to 1, saves, and empties the slot. Either answer returns to Select.
	/// </summary>
	private void UpdateQuestion()
	{
		m_Question.Update();
		if( m_Question.m_Answered )
		{
			if( m_Question.m_AnswerYes )
			{
				if( m_AAvatarSlot[m_AvatarToDestroy]!= null )
				{
					PlPlayerMgr.LoadPlayer( m_AAvatarSlot[m_AvatarToDestroy] );
					PlPlayerMgr.DestroyCurrentPlayer();
				}
				// il ne faut pas memoriser mm s'il n'y a pas de joueur en commun, ...c'est immonde
				PrefMgr.m_ASlotAvatarName[m_AvatarToDestroy] = string.Empty;
				PrefMgr.m_ASlotAvatarTexNum[m_AvatarToDestroy] = 1;
				// et qu'on m'embete plus
				PrefMgr.SavePrefs();
				m_AAvatarSlot[m_AvatarToDestroy] = null;
			}
			SetTexturesSelect();
		}
	}
	#endregion
	#region OnGUI
	/// <summary>
	/// When LeavingScene is true, nothing more is drawn, not even the ButtonMgr buttons. The image
	/// chooser's GUI is drawn only when PrefMgr.m_Game is Game.DB.
	/// </summary>
	protected override void OnGUI()
	{
		base.OnGUI();

		if( LeavingScene() )
			return;

		switch( m_WhichMenu )
		{
		case ScMenuProfile2.State.Select:
			OnGUISelect();
			break;
		case ScMenuProfile2.State.EditImage:
                if (PrefMgr.m_Game == PrefMgr.Game.DB)
                {
				    m_MenuSlot.OnGUI();
                }
				break;
		case ScMenuProfile2.State.EditName:
			m_MenuText.OnGUI();
			break;
		case ScMenuProfile2.State.Question :
			m_Question.OnGUI();
			break;
		}
        ButtonMgr.getSingleton().BtMgrOnGUI();
	}

	/// <summary>
	/// The skin reference is saved and put back at the end, but the font changes are made on that
	/// same skin object.
	/// </summary>
	void OnGUISelect()
	{
		GUISkin skin = GUI.skin;

		GUI.skin.font = FontMgr.GetFontTitle(3).font;
		// si c'est la selection normale
		if( m_WhichMenu == ScMenuProfile2.State.Select )
		{
			Rect rc = new Rect( 0, 0, 300, 100);

			int i;
			for(i=0;i<m_AAvatarSlot.Length;i++)
			{
				if( m_AAvatarSlot[i] != null )
				{
					Vector2 size = GUIUtil.MeasureString( m_AAvatarSlot[i].m_Name );
					// Centres the name under the button. With x = 0.25, width 1024, inset width
					// 128 and text width 60, rc.x = 256 + 64 - 30 = 290; y is flipped because GUI
					// coordinates start at the top.
					rc.x = m_AGTAvatar[i].transform.localPosition.x * Screen.width + m_AGTAvatar[i].pixelInset.width / 2 - size.x / 2;
					rc.y = (1f - m_AGTAvatar[i].transform.localPosition.y) * Screen.height;
                    // The label is tilted -2 degrees around its top-left corner, and the +2
                    // rotation afterwards undoes it for later GUI calls.
                    GUIUtility.RotateAroundPivot(-2.0f, new Vector2(rc.x, rc.y));
					GUI.Label( rc, m_AAvatarSlot[i].m_Name );
                    GUIUtility.RotateAroundPivot(2.0f, new Vector2(rc.x, rc.y));
				}
			}
		}	
		else
		{
			// dessine une textface
			Vector2 size = GUIUtil.MeasureString( "name : " );
			Rect rc = new Rect( Screen.width/3-size.x-10, Screen.height * 2 / 3, size.x + 5, size.y+5);
			GUI.Label( rc, "name : ");
			rc = new Rect( Screen.width/3, Screen.height * 2 / 3, Screen.width/3, size.y+5);
			m_NewName = GUI.TextArea(rc, m_NewName );
		}

		GUI.skin.font = FontMgr.GetFontTitle(2).font;
		// le nom 
		if( m_GOModif.guiTexture.enabled )
		{
			ActionFirstPage.DrawButtonText( m_GOModif, m_ModifText, ActionFirstPage.TextAlignment.Below, 0, true, 3, false );
		}
		if( m_GOSuppr.guiTexture.enabled )
		{
			ActionFirstPage.DrawButtonText( m_GOSuppr, "Profile.Destroy", ActionFirstPage.TextAlignment.Below, 0, true, 3, false );
		}

		GUI.skin.font = FontMgr.GetFontTitle(3).font;
		// la question
		Rect rcText = new Rect();
		// The prompt is centred horizontally with its middle at one sixth of the screen height;
		// with height 768 and text height 40, y = 128 - 20 = 108.
		string text = TextMgr.Get( "Profile.ChooseAvatar" );
		Vector2 size2 = GUIUtil.MeasureString( text );
		rcText.x = Screen.width / 2 - size2.x / 2;
		rcText.y = Screen.height / 6 - size2.y / 2;
		rcText.width = size2.x;
		rcText.height = size2.y;
		GUI.Label (rcText, text );
		
		GUI.skin = skin;
	}
	#endregion
	public enum State { Select, EditImage, Question, EditName };
}
