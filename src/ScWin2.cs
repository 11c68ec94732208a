/*
 * Runs the chapter-won screen. Start records the win for m_NumChapter, unlocks the next chapter,
 * saves the player, sizes the dragon and the rate and share buttons to the screen, and plays the
 * win sound. Update then animates the dragon with a damped bounce and, after a short delay, routes
 * a tap to rating, sharing or back to the chapter menu. The share helper takes a one-based chapter
 * number.
 */
using UnityEngine;

public class ScWin2 : ScBase
{
	private GameObject m_Dragon;
	private Rect m_DragonRect = new Rect(-1, -1, 2, 2);
	private GUISkin m_TextSkin;
	public int m_NumChapter = 1;

	private float m_StartTime;
	private Rect m_DragonRectFinal;

	public Color m_TextColor = new Color(1.0f, 0.75f, 0.0f);
	public GameObject m_ButRate;
	public GameObject m_ButFB;

	static string[] FBNames = {
		"Playing a game...",
		"But... But...",
		"Why didn't anyone told me",
		"Algebra is easy!",
		"I rule Algebra!",
	};

	static string[] FBCaptions = {
		"... and learning at the same time",
		"this was Maths!",
		"that Maths is just like a game ?",
		"I wish more games like this!",
		"I am done with my Algebra homework. And you?",
	};

	private void Start()
	{
		m_TextSkin = FontMgr.GetFontTitle(3);
		// Chapter status is indexed from zero, so chapter 1 uses slot 0.
		PlPlayerStatus.ChapterStatus _ChapterStatus = PlPlayerMgr.m_CurrentPlayer.GetOrCreateChapterStatus(m_NumChapter - 1);
		_ChapterStatus.m_LastLevelWon = true;

		// Unlock the next level.
		PlPlayerMgr.m_CurrentPlayer.VerifyChapterUnlock(m_NumChapter);

		PlPlayerMgr.SaveCurrentPlayer();

		ScMenuChapBase.SetCurrentIsleCurrentLevelDesign(m_NumChapter);

        m_Dragon = GameObject.Find("Dragon");
        float dragonMultiplier = 1;
        if(PrefMgr.m_Screen == PrefMgr.Screen.Small)
        {
            // On small screens the dragon's final size is twice its texture size.
            dragonMultiplier = 2.0f;
        }
		if(m_Dragon!=null)
		{
			m_DragonRectFinal.width = m_Dragon.guiTexture.texture.width * dragonMultiplier;
			m_DragonRectFinal.height = m_Dragon.guiTexture.texture.height * dragonMultiplier;
			// Setting x and y to minus half the size centers the final rect on the inset origin.
			m_DragonRectFinal.x = -m_DragonRectFinal.width / 2;
			m_DragonRectFinal.y = -m_DragonRectFinal.height / 2;
			m_DragonRectFinal = GUIUtil.AdaptToScreenR(m_DragonRectFinal);
			// This start inset is shown only until the first Update replaces it with the animated
			// rect.
			m_Dragon.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_DragonRect);
		}

		m_ButRate = GameObject.Find("ButRate");
		m_ButRate.SetActive( RateApp.CanShowRateApp() );

		m_ButRate.guiTexture.pixelInset = GUIUtil.AdaptToScreenR( m_ButRate.guiTexture.pixelInset );

		// The hit rect is taken from the adapted button and widened downward by
		// ExpandRectAtBottom.
		m_RectRate = GUIUtil.ExpandRectAtBottom(m_ButRate.guiTexture.GetScreenRect());

		m_ButFB = GameObject.Find("ButFacebook");

		m_ButFB.SetActive( Facebook.CanFeatureFacebookShare() );

		m_ButFB.guiTexture.pixelInset = GUIUtil.AdaptToScreenR( m_ButFB.guiTexture.pixelInset );

		m_RectFB = GUIUtil.ExpandRectAtBottom(m_ButFB.guiTexture.GetScreenRect());

		FindAndAdaptToScreenR("Background");

		m_StartTime = Time.time;

		AudioClip _SonWin = (AudioClip)Resources.Load("Sons/win_chapter_alt");
		GOMusicMgr.PlayClip2D(_SonWin, 1);
	}

	private Rect m_RectRate;
	private Rect m_RectFB;

	public void Update()
	{
		DoUpdate();

		float _TimeT = Time.time - m_StartTime;
		// A damped oscillation around 1. At t = 0 it is 1; near t = 0.26 it dips to about 0.35;
		// near t = 0.79 it overshoots to about 1.27; and it settles to 1 as the exponential
		// decays.
		float _Mult = 1 - Mathf.Exp(-_TimeT / 0.6f) * Mathf.Sin(_TimeT * 6);
		
		Rect _R = new Rect();
		// Scaling position and size by the same factor scales the rect about the inset origin, so
		// a centered rect stays centered.
		_R.x = m_DragonRectFinal.x * _Mult;
		_R.y = m_DragonRectFinal.y * _Mult;
		_R.width = m_DragonRectFinal.width * _Mult;
		_R.height = m_DragonRectFinal.height * _Mult;
		m_Dragon.guiTexture.pixelInset = _R;
		m_Dragon.guiTexture.enabled = true;

		// add hit boxes
		if (_TimeT > 0.1f)
		{
			// Taps are ignored for the first 0.1 seconds. The button tests come first, so a tap on
			// a shown button does not also leave for the menu.
			if (RateApp.CanShowRateApp() && MouseFinger.TestButtonDown(m_RectRate))
			{
				PlayClickButtonSound();
				HandleRateButton();
			}
			else if (Facebook.CanFeatureFacebookShare() && MouseFinger.TestButtonDown(m_RectFB))
			{
				PlayClickButtonSound();
				HandleFBButton(m_NumChapter);
			}
			else if (Input.GetButtonDown("Fire1"))
			{
				LoadLevel(PrefMgr.m_Game_MenuChapitre, true);
			}
		}
	}

	public static void HandleRateButton()
	{
		// Frees card textures and unused assets before handing over to the rating dialog.
		MthCardBk.FlushAllTexture();
		Resources.UnloadUnusedAssets();

		RateApp.OpenRateDialog();
	}

	public static void HandleFBButton(int _Chapter)
	{
		MthCardBk.FlushAllTexture();
		Resources.UnloadUnusedAssets();

		string _Link = "http://game.example/img/DB_Screenshot_Chapter"+_Chapter+".png";
		// _Chapter must be 1 to 5 to index the five names and captions.
		string _Name = FBNames[_Chapter-1];
		string _Caption = FBCaptions[_Chapter-1];
		string _Msg = "I completed DragonBox Chapter "+_Chapter+"!";

        Facebook.OpenFacebookShare("YOUR_FACEBOOK_APP_ID", "http://game.example/", _Link, _Name, _Caption, _Msg, "http://www.game.example/fbresponse.php");
	}

	protected override void OnGUI()
	{
		base.OnGUI();
		if(LeavingScene())
		{
			return;
		}

		GUISkin _Sk = GUI.skin;

		Color _OldCol = GUI.color;

		GUI.skin.font = m_TextSkin.font;
		GUI.color = m_TextColor;

		float _CenterY = 10;

		throw new System.Exception("This class isn't in use. If we ever reenable it, we should fix the text localization below to use parametrized values");
	}

	private void OnDestroy()
	{
		if (m_Dragon != null && m_Dragon.guiTexture.texture != null)
		{
			Texture2D _Tex = (Texture2D)m_Dragon.guiTexture.texture;
			// The reference is cleared before the texture is destroyed so the GUITexture is not
			// left pointing at it.
			m_Dragon.guiTexture.texture = null;
			TextureUtil.DestroyTex(ref _Tex);
		}
	}
}
