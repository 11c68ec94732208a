/*
 * Runs the About screen: a credits column that scrolls up the right half of the screen, and a set
 * of link buttons drawn over scene objects. Awake sets the back button to return to "Intro", sizes
 * the credits column and loads the two logos, and Start finds and rescales the button objects.
 * Each frame, Update calls the shared DoUpdate first and stops if the scene is leaving or Back was
 * handled, then advances the scroll and tests clicks. OnGUI lays the credits out again from the
 * top on every call, and the height it measures once is what Update uses to wrap the scroll.
 */
using System;
using UnityEngine;

public class ScAbout : ScBase
{
    // btn layout
    public GameObject m_Rate;
    public GameObject m_Share;
    public GameObject m_Privacy;
    public GameObject m_EULA;
    public GameObject m_DBA;
    public GameObject m_VALROVIA;
    public GameObject m_Version;

    /// <summary>
    /// Column geometry in reference-screen units; Awake sets the width to half the reference width
    /// and the left edge to width minus that half, so the column fills the right half.
    /// </summary>
    private float m_CreditsPosX = 0;
    private float m_CreditsWidth = 0;
    /// <summary>
    /// Vertical offset added to every credits element; it drops over time, so the content moves up
    /// the screen.
    /// </summary>
    private float m_CreditsScrollY = 0;
    private float m_CurScrollSpeed = 0;

	private float m_ScrollSpeed = 50;
	private float m_CatSpacing = 100;
	private float m_FirstNameSpacing = 60;
	private float m_NameSpacing = 40;
	private float m_CreditsStartPosY = 300;

    // fin de scroll
    private float m_CreditsPosMax = 0;
    /// <summary>
    /// Running y cursor used during one layout pass; each draw helper advances it before placing
    /// its label.
    /// </summary>
    private float m_CreditsCurPosY = 0;
    
    private Texture2D m_TexDB2Logo;
	private Texture2D m_TexVALROVIALogo;

    public Font m_DefaultFont;

    /// <summary>
    /// Like FindAndAdaptToScreenR, but it reads guiTexture without a null check, so the named
    /// object must carry a GUITexture.
    /// </summary>
    GameObject FindObject(string name)
    {
        GameObject go = GameObject.Find(name);
        if(go)
            go.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(go.guiTexture.pixelInset);
        return go;
    }


    public override void Awake()
    {
        CreateScBackButton("Intro");
        
        m_CreditsWidth = GUIUtil.IpadScreen.x / 2;
        m_CreditsPosX = GUIUtil.IpadScreen.x - m_CreditsWidth;

        m_TexDB2Logo = Resources.Load("Images/MenuAbout/db2") as Texture2D;
        m_TexVALROVIALogo = Resources.Load("Images/MenuAbout/valrovia") as Texture2D;
        
        // The credits start half a reference screen down, so the first logo appears mid-screen
        // before scrolling.
        m_CreditsStartPosY = GUIUtil.IpadScreen.y / 2;
    }

    // Use this for initialization
    void Start()
    {
        FindAndAdaptToScreenR("Background");

        m_Rate = FindObject("Rate");
        m_Share = FindObject("Share");
        // Rate and Share stay visible only when their feature is available; Update and OnGUI
        // repeat the same checks before touching them.
        m_Rate.SetActive(RateApp.CanShowRateApp());
        m_Share.SetActive(Facebook.CanFeatureFacebookShare());
        m_Privacy = FindObject("Privacy");
        m_EULA = FindObject("EULA");
        m_DBA = FindObject("DBA");
        m_VALROVIA = FindObject("VALROVIA");
        m_Version = FindObject("Version");
    }

    // Update is called once per frame
    public void Update()
    {
        // DoUpdate returns true when the scene is leaving or Escape triggered Back, so no
        // scrolling or clicks happen in that frame.
        if (DoUpdate())
        {
            return;
        }

        // While the full-screen test reports a press, the speed is 0 and the credits pause.
        if (MouseFinger.TestButton(new Rect(0, 0, Screen.width, Screen.height)))
        {
            m_CurScrollSpeed = 0;
        }
        else
        {
            m_CurScrollSpeed = m_ScrollSpeed;
        }

        // At the default speed of 50 units per second, one 60 fps frame moves the credits up by
        // about 0.83 units.
        m_CreditsScrollY -= m_CurScrollSpeed * Time.deltaTime;

        // The guard on 0 matters: before the first OnGUI has measured the height, the scroll is at
        // or below 0 and would reset at once. Once the last line has passed the top, the scroll
        // resets to half a reference screen, so the list starts again from lower down.
        if ((m_CreditsPosMax != 0) && (m_CreditsScrollY <= -m_CreditsPosMax))
        {
            m_CreditsScrollY = GUIUtil.IpadScreen.y / 2;
        }

        // Clicks on Rate and Share are read only when the feature is available, because Start hid
        // those objects otherwise.
        if (RateApp.CanShowRateApp() && MouseFinger.TestButtonDown(m_Rate.guiTexture))
        {
            PlayClickButtonSound();
            RateApp.OpenRateDialog();
        }
        if (Facebook.CanFeatureFacebookShare() && MouseFinger.TestButtonDown(m_Share.guiTexture))
        {
            PlayClickButtonSound();
            string i18n_FacebookMessage = String.Empty;
            string i18n_FacebookText = String.Empty;
            string i18n_FacebookCaption = String.Empty;
            string i18n_FacebookDescription = String.Empty;
            Facebook.OpenFacebookShare("FACEBOOK_APP_ID", "http://product.example/", i18n_FacebookMessage, i18n_FacebookText, i18n_FacebookCaption, i18n_FacebookDescription, "http://www.product.example/fbresponse.php");
        }
        if (MouseFinger.TestButtonDown(m_Privacy.guiTexture))
        {
            PlayClickButtonSound();
            ScIntro.OpenUrl("http://company.example/privacy", "DragonBox", true);
        }
        if (MouseFinger.TestButtonDown(m_EULA.guiTexture))
        {
            PlayClickButtonSound();
            ScIntro.OpenUrl("http://company.example/eula", "DragonBox", true);
        }
        if (MouseFinger.TestButtonDown(m_DBA.guiTexture))
        {
            PlayClickButtonSound();
            ScIntro.OpenUrl("http://www.product.example/", "DragonBox", true);
        }
        if (MouseFinger.TestButtonDown(m_VALROVIA.guiTexture))
        {
            PlayClickButtonSound();
            ScIntro.OpenUrl("http://www.company.example/", "DragonBox", true);
        }
    }

    /// <summary>
    /// Centers a label over a button's on-screen rect. A non-zero offset is given in reference
    /// units and is scaled to the screen before it is added. When _Localized is true, _txt is a key
    /// passed to TextMgr.Get.
    /// </summary>
    public void DrawButtonText(GameObject _Button, string _txt, Vector2 _Offset, float _AngleRotation = 0, bool _Localized = true)
    {
        Rect buttonRect = _Button.guiTexture.GetScreenRect();
        if (_Offset != Vector2.zero)
        {
            _Offset = GUIUtil.AdaptToScreen(_Offset);
            buttonRect.x += _Offset.x;
            buttonRect.y += _Offset.y;
        }

        String txt = _txt;
        if (_Localized)
        {
            txt = TextMgr.Get(_txt);
        }

        ActionFirstPage.DrawButtonText(buttonRect, txt, _AngleRotation, ActionFirstPage.TextAlignment.Centered, 0f, true, 3, false);
    }

    /// <summary>
    /// The credits are drawn first, so the button labels and then the ButtonMgr buttons are painted
    /// over them in this OnGUI pass.
    /// </summary>
    protected override void OnGUI()
    {
        base.OnGUI();

        if (LeavingScene())
        {
            return;
        }

        GUISkin oldSkin = GUI.skin;

        GUI.skin.font = FontMgr.GetFontTitle(2).font;

        DrawScrollingCredits();

        DrawButtonText(m_DBA, "About.dbacom", Vector2.zero, -2f, true);
        DrawButtonText(m_VALROVIA, "About.wwtkcom", Vector2.zero, 2f, true);
        if (RateApp.CanShowRateApp())
        {
            // The negative y offset raises the Rate and Share labels above their buttons' rects.
            DrawButtonText(m_Rate, "RateApp", new Vector2(0, -50), 0, true);
        }
        if (Facebook.CanFeatureFacebookShare())
        {
            DrawButtonText(m_Share, "Share", new Vector2(0, -50), 0, true);
        }
        DrawButtonText(m_Privacy, "About.Privacy", Vector2.zero, -2f, true);
        DrawButtonText(m_EULA, "About.EULA", Vector2.zero, 2f, true);

        GUI.skin = oldSkin;

        ButtonMgr.getSingleton().BtMgrOnGUI();
    }

    void DrawScrollingCredits()
    {
        // The cursor restarts at the top each call, so every frame lays out the whole list again
        // from the current scroll offset.
        m_CreditsCurPosY = m_CreditsStartPosY;

        var oldSkin = GUI.skin;
        var oldLabelAlignment = GUI.skin.label.alignment;
        // Labels span the full column width, and centered alignment places each line in the middle
        // of the column.
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;

        // The logo is centered in the column: left edge plus half the width, minus half the
        // texture width.
        Rect textElemPos = GUIUtil.AdaptToScreenR(new Rect(m_CreditsPosX + m_CreditsWidth / 2 - m_TexDB2Logo.width / 2f,
                                                           m_CreditsScrollY + m_CreditsCurPosY,
                                                           m_TexDB2Logo.width,
                                                           m_TexDB2Logo.height));
        GUI.DrawTexture(textElemPos, m_TexDB2Logo);

        // Rows move down by the space each item uses: the logo height plus 30, then 30 after the
        // version line, then m_CatSpacing before the second logo and 50 after it.
        m_CreditsCurPosY += m_TexDB2Logo.height + 30;

        GUI.skin.font = m_DefaultFont;
        GUI.Label(GUIUtil.AdaptToScreenR(new Rect(m_CreditsPosX,
                                                  m_CreditsScrollY + m_CreditsCurPosY,
                                                  m_CreditsWidth,
                                                  100)), "version: " + PrefMgr.GetFullDisplayVersionNumber());

        m_CreditsCurPosY += 30;
        GUI.Label(GUIUtil.AdaptToScreenR(new Rect(m_CreditsPosX,
                                                  m_CreditsScrollY + m_CreditsCurPosY,
                                                  m_CreditsWidth,
                                                  100)), "created by");
        
        m_CreditsCurPosY += m_CatSpacing;

		GUI.DrawTexture(GUIUtil.AdaptToScreenR(new Rect(m_CreditsPosX + m_CreditsWidth / 2 - m_TexVALROVIALogo.width / 2f,
                                                        m_CreditsScrollY + m_CreditsCurPosY,
                                                        m_TexVALROVIALogo.width,
                                                        m_TexVALROVIALogo.height)), m_TexVALROVIALogo);

        GUI.skin.font = FontMgr.GetFontTitle(2).font;
        m_CreditsCurPosY += 50;

        DrawCreditsCategory("Programming");
        DrawCreditsName("Paul Durand", true);
        DrawCreditsName("Marc Leroy", false);
        DrawCreditsName("Hugo Petit", false);
        DrawCreditsName("Lucas Moreau", false);
        
        DrawCreditsCategory("Game & Level Design");
        DrawCreditsName("Thomas Girard", true);
        DrawCreditsName("Nicolas Roux", false);

        DrawCreditsCategory("Graphic Design");
        DrawCreditsName("Julien Blanc", true);
        DrawCreditsName("Pierre Mercier", false);
        DrawCreditsName("Emma Mercier", false);
        
        DrawCreditsCategory("Sound Design");
        DrawCreditsName("Antoine Fournier", true);

        DrawCreditsCategory("Special Thanks");
        DrawCreditsName("Claire Bonnet", true);
        DrawCreditsName("Leo", false);
        DrawCreditsName("Max", false);
        DrawCreditsName("Noah", false);
        DrawCreditsName("Diego Perez (trailer)", false);
        DrawCreditsName("Mila", false);
        DrawCreditsName("Tom", false);
        DrawCreditsName("Sara", false);
        DrawCreditsName("Marco", false);
        DrawCreditsName("Lucia", false);
        DrawCreditsName("Omar", false);
        DrawCreditsName("Nadia", false);

        GUI.skin.label.alignment = oldLabelAlignment;
        GUI.skin = oldSkin;

        // The height is recorded only on the first pass, with a margin of 50. For example, a
        // category with one leading name and two more adds 100 + 60 + 40 + 40 = 240 units.
        if (m_CreditsPosMax == 0)
        {
            m_CreditsPosMax = m_CreditsCurPosY + 50;
        }
    }

    /// <summary>
    /// Adds m_CatSpacing above a category heading and draws it with the larger font.
    /// </summary>
    void DrawCreditsCategory(string _Name)
    {
		GUI.skin.font = FontMgr.GetFontTuto(3).font;

        m_CreditsCurPosY += m_CatSpacing;
        GUI.Label(GUIUtil.AdaptToScreenR(new Rect(m_CreditsPosX,
                                                  m_CreditsScrollY + m_CreditsCurPosY,
                                                  m_CreditsWidth,
                                                  100)), _Name);
    }
    
    /// <summary>
    /// The first name under a heading gets m_FirstNameSpacing (60), which separates it from the
    /// heading more than the 40 used between later names.
    /// </summary>
    void DrawCreditsName(string _Name, bool _IsFirstName = false)
    {
		GUI.skin.font = FontMgr.GetFontTuto(2).font;

        m_CreditsCurPosY += _IsFirstName ? m_FirstNameSpacing : m_NameSpacing;
        GUI.Label(GUIUtil.AdaptToScreenR(new Rect(m_CreditsPosX,
                                                  m_CreditsScrollY + m_CreditsCurPosY,
                                                  m_CreditsWidth,
                                                  100)), _Name);
    }
}
