/*
 * Implements two victory scenes: ScWin1 closes a single chapter and ScWinAll closes the whole
 * game. ScWin1.Start records the chapter as won and saves the player, then loads the chapter
 * background, the side layers and the dragon art. Its Update springs the dragon into place with a
 * damped oscillation and fades in a halo, while OnGUI draws the titles, the star total and the
 * rate and share buttons. ScWinAll creates one dragon per chapter at runtime and spins them in a
 * circle around the player's avatar, and shows the stars earned out of the sum of all chapter
 * maximums. Both scenes use ScWin1's static rate and share handlers, and each destroys the dragon
 * textures it loaded in OnDestroy.
 */
using UnityEngine;

public class ScWin1 : ScBase
{
    // images
    GameObject m_Dragon;
    GameObject m_Background;
    GameObject m_Halo;

    float m_HaloAppearDelay = 1.0f;
    float m_HaloAppearsDuration = 1.0f;

    // Text
    GUISkin m_TextSkin1;
    GUISkin m_TextSkin2;

    float m_StartTime;

    Rect m_DragonRectFinal;
    Rect m_DragonRect = new Rect(-1, -1, 2, 2);

    public GameObject m_ButRate;
    public GameObject m_ButFB;

    Rect m_RectRate;
    Rect m_RectFB;

    public int m_NumChapter = 1;

    public Color m_TextColor = Color.white;

    public bool m_ClickDone;
    float m_EtoileResize = 0.8f;
    Texture2D m_TexEtoile;
    Texture2D m_FlagTex;
    Rect m_FlagRect;

    Texture2D m_TheTexFrontL;
    Texture2D m_TheTexFrontR;
    Rect m_RectTexFrontL;
    Rect m_RectTexFrontR;

    Texture2D m_BgTex;




    /// <summary>
    /// OpenFacebookForChapter indexes these share captions by chapter minus one, so with ten
    /// entries only chapters 1 to 10 are valid inputs.
    /// </summary>
    private static string[] FBNames = new string[] {
        "Ohh Dragons!",
        "Wait a minute...sneaky game...is this math?",
        "I'm well on my way to becoming a math superhero!",
        "I'm doing math and I'm not bored!",
        "Who knew I remembered algebra?",
        "I just solved a fractional equation...",
        "I think I'm about to be...wait for it",
        "Pssshhh...algebra is easy",
        "Solving algebraic equations",
        "Blowing my mind...just played a game" };
    /// <summary>
    /// Holds the descriptions that pair one-to-one with FBNames at the same index, so both arrays
    /// must stay the same length.
    /// </summary>
    private static string[] FBCaptions = new string[] {
        "... and learning at the same time",
        "Sneaky!!!!!",
        "I wish more games like this!",
        "Incredible!",
        "Amazing!",
        "can YOU do that?",
        "...a math genius!",
        "I wish I had DragonBox in my math class!",
        "like a dragon ninja!",
        "and actually learned algebra!" };

    // Use this for initialization
    void Start()
    {
        CreateScBackButton(string.Empty);

        m_TextSkin1 = FontMgr.GetFontTitle(3);
        m_TextSkin2 = FontMgr.GetFontTitle(2);

        m_ClickDone = false;

        m_Background = GameObject.Find("Background");
        if (m_Background != null)
        {
            GUITexture guiTexture = m_Background.GetComponent<GUITexture>();

            string l_TailleStr = MthChapterMgr.m_ChapterCurrent.m_Pto.m_BackgroundImage;
            TextureUtil.LoadFromBytes(ref m_BgTex, "Images/fond/" + l_TailleStr);
            guiTexture.texture = m_BgTex;

            // Trimming every trailing 'b' gives the stem for the two foreground layers: a
            // background named X2b becomes X2, which loads X2Plan1 and X2Plan2.
            l_TailleStr = l_TailleStr.TrimEnd('b');

            TextureUtil.LoadFromBytes(ref m_TheTexFrontL, "Images/fond/" + l_TailleStr + "Plan1");
            TextureUtil.LoadFromBytes(ref m_TheTexFrontR, "Images/fond/" + l_TailleStr + "Plan2");

            // The foreground layers are scaled by the width factor and pinned to the top corners:
            // with factor 1.5 and a right texture 200 px wide, its rect is 300 px wide and starts
            // at x = Screen.width - 300.
            float l_factor = GUIUtil.AdaptScreenWidthFactor();

            if (m_TheTexFrontL != null)
            {
                m_RectTexFrontL = new Rect(
                    0,
                    0,
                    l_factor * m_TheTexFrontL.width,
                    l_factor * m_TheTexFrontL.height);
            }
            if (m_TheTexFrontR != null)
            {
                m_RectTexFrontR = new Rect(
                    Screen.width - l_factor * m_TheTexFrontR.width,
                    0,
                    l_factor * m_TheTexFrontR.width,
                    l_factor * m_TheTexFrontR.height);
            }
        }

        m_Halo = GameObject.Find("Halo");
        // The halo starts fully transparent, and Update raises its alpha once the appear delay has
        // passed.
        m_Halo.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Halo.guiTexture.pixelInset);
        Color color = m_Halo.guiTexture.color;
        color.a = 0;
        m_Halo.guiTexture.color = color;

        m_FlagTex = Resources.Load("Images/Tutorial/NewPowerN") as Texture2D;
        // The flag rect is kept in reference-screen units, centred horizontally on IpadScreen and
        // 10 units above the top; OnGUI adapts it to the real screen on every draw.
        m_FlagRect = new Rect(
            GUIUtil.IpadScreen.x / 2f - m_FlagTex.width / 2f,
            -10,
            m_FlagTex.width,
            m_FlagTex.height);

        // m_NumChapter is one-based while the chapter status index is zero-based, hence the minus
        // one. The status is marked won, VerifyChapterUnlock runs and the player is saved before
        // any UI is built.
        m_NumChapter = MthChapterMgr.m_ChapterCurrentID + 1;
        PlPlayerStatus.ChapterStatus l_ChapterStatus = PlPlayerMgr.m_CurrentPlayer.GetOrCreateChapterStatus(m_NumChapter - 1);
        l_ChapterStatus.m_LastLevelWon = true;

        PlPlayerMgr.m_CurrentPlayer.VerifyChapterUnlock(m_NumChapter);
        PlPlayerMgr.SaveCurrentPlayer();

        ScMenuChapBase.SetCurrentIsleCurrentLevelDesign(m_NumChapter);

        Texture2D l_BtTex = Resources.Load("Images/MenuWin2/BtnSuivant") as Texture2D;
        Button l_Bt = new Button(
                "WinChapNext",
                new Vector2(0.85f, 0.75f),
                new Vector2(l_BtTex.width, l_BtTex.height),
                l_BtTex,
                null,
                null);
        // Pressing the next button calls OnBtnSkipPressed, which picks the following scene.
        l_Bt.InputDown += new Button.BtEvent(OnBtnSkipPressed);
        ButtonMgr.getSingleton().AddBouton(l_Bt);

        m_TexEtoile = Resources.Load("Images/MenuWin2/etoile") as Texture2D;

        m_Dragon = GameObject.Find("Dragon");

        // Dragon art comes from Dragons, or from DragonsDemi on small screens, where it is drawn
        // at scale 2; chapter 3 loads Dragons/L3_08. If the full-size file is missing on a larger
        // screen, the half-size file is loaded instead and also doubled, so the on-screen size
        // stays the same.
        string l_DragonPath = "Dragons";
        if (PrefMgr.m_Screen == PrefMgr.Screen.Small)
        {
            l_DragonPath += "Demi";
        }

        Texture2D l_DragonTex = null;
        TextureUtil.LoadFromBytes(ref l_DragonTex, l_DragonPath + "/L" + m_NumChapter + "_08");
        m_Dragon.guiTexture.texture = l_DragonTex;

        float l_DragonScale = 1;
        if (PrefMgr.m_Screen == PrefMgr.Screen.Small)
        {
            l_DragonScale = 2;
        }

        if (m_Dragon.guiTexture.texture == null
            && PrefMgr.m_Screen != PrefMgr.Screen.Small)
        {
            l_DragonPath += "Demi";
            Texture2D l_DemiDragoTex = null;
            TextureUtil.LoadFromBytes(ref l_DemiDragoTex, l_DragonPath + "/L" + m_NumChapter + "_08");
            m_Dragon.guiTexture.texture = l_DemiDragoTex;
            l_DragonScale = 2;
        }

        // The dragon texture can be null
        if (m_Dragon != null && m_Dragon.guiTexture.texture != null)
        {
            // The final rect is centred on the anchor (x = -width/2), so Update can scale all four
            // values by one factor and the dragon grows around its centre.
            m_DragonRectFinal.width = m_Dragon.guiTexture.texture.width * l_DragonScale;
            m_DragonRectFinal.height = m_Dragon.guiTexture.texture.height * l_DragonScale;
            m_DragonRectFinal.x = -m_DragonRectFinal.width / 2;
            m_DragonRectFinal.y = -m_DragonRectFinal.height / 2;
            m_DragonRectFinal = GUIUtil.AdaptToScreenR(m_DragonRectFinal);

            // Until the first Update runs, the dragon uses the tiny 2x2 placeholder rect.
            m_Dragon.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_DragonRect);
        }

        m_ButRate = GameObject.Find("ButRate");
        // The rate and share buttons are active only when their services allow it. Update tests
        // taps against the screen rects widened downward by ExpandRectAtBottom.
        m_ButRate.SetActive(RateApp.CanShowRateApp());
        m_ButRate.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButRate.guiTexture.pixelInset);
        m_RectRate = GUIUtil.ExpandRectAtBottom(m_ButRate.guiTexture.GetScreenRect());

        m_ButFB = GameObject.Find("ButFacebook");
        m_ButFB.SetActive(Facebook.CanFeatureFacebookShare());
        m_ButFB.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButFB.guiTexture.pixelInset);
        m_RectFB = GUIUtil.ExpandRectAtBottom(m_ButFB.guiTexture.GetScreenRect());

        FindAndAdaptToScreenR("Background");

        m_StartTime = Time.time;

        AudioClip l_clip = (AudioClip)Resources.Load("Sons/win_chapter_alt");
        GOMusicMgr.PlayClip2D(l_clip, 1.0f);

        // Désactive tout y compris les connexions (permet de retourner le jouer dans l'îlot sélectionné)
        ButtonMgr.getSingleton().ClearAllBt();
        ButtonMgr.getSingleton().ClearCache();

        SetDefaultFadeTexture();
    }

    void OnBtnSkipPressed()
    {
        // On side A this returns to the chapter menu, or to ScVictoryAll after chapter 10; on the
        // other side it always returns to the practice chapter menu.
        if (ScIntro.IsSideA())
        {
            if (m_NumChapter == 10)
            {
                LoadLevel("ScVictoryAll", true);
            }
            else
            {
                LoadLevel(PrefMgr.m_Game_MenuChapitre, true);
            }
        }
        else
        {
            LoadLevel(PrefMgr.m_Game_MenuChapPractice, true);
        }
    }

    public void Update()
    {
        // While DoUpdate reports true, the whole frame is skipped, button handling included.
        if (DoUpdate())
        {
            return;
        }

        float l_t = Time.time - m_StartTime;

        if (ScIntro.IsSideA())
        {
            // Computes a damped spring factor: it is 1 at t = 0, dips to about 0.35 near t = 0.26
            // s (sin is 1 and exp(-0.44) is about 0.65), overshoots to about 1.27 near t = 0.79 s,
            // and settles at 1 as exp(-t/0.6) decays.
            float l_Factor = 1.0f - (Mathf.Exp(-l_t / 0.6f) * Mathf.Sin(l_t * 6.0f));

            Rect l_R = new Rect();
            // Scaling x and y along with width and height keeps the rect centred, because the
            // final rect's origin is minus half its size.
            l_R.x = (m_DragonRectFinal.x * l_Factor);
            l_R.y = (m_DragonRectFinal.y * l_Factor);
            l_R.width = (m_DragonRectFinal.width * l_Factor);
            l_R.height = (m_DragonRectFinal.height * l_Factor);

            m_Dragon.guiTexture.pixelInset = l_R;
            m_Dragon.guiTexture.enabled = true;

            // Alpha grows by 0.5 per m_HaloAppearsDuration seconds, so with a 1 s duration it
            // reaches 0.5 about 1 s after the delay ends; the last step can go slightly past 0.5.
            if (l_t > m_HaloAppearDelay)
            {
                Color l_Color = m_Halo.guiTexture.color;
                if (l_Color.a < 0.5f)
                {
                    l_Color.a += 0.5f / m_HaloAppearsDuration * Time.deltaTime;
                    m_Halo.guiTexture.color = l_Color;
                }
            }
        }

        // Taps are ignored for the first 0.1 s. After that, rate takes priority over share, and
        // m_ClickDone makes the solution-tester path advance the test only once.
        if (l_t > 0.1f)
        {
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
            else if (MthLevelRecorder.InputInfoReader.m_SolutionTester && m_ClickDone == false)
            {
                ScTest2.Next();
                m_ClickDone = true;
            }
        }
        // The button manager updates on every frame that is not skipped, including frames inside
        // the 0.1 s guard.
        ButtonMgr.getSingleton().Update();
    }

    public static void HandleRateButton()
    {
        // Card textures are flushed and unused assets unloaded before the rate dialog opens;
        // HandleFBButton does the same before sharing.
        MthCardBk.FlushAllTexture();
        Resources.UnloadUnusedAssets();
        RateApp.OpenRateDialog();
    }
    private static bool IsLastChapter(int _Chapter)
    {
        // The last chapter is the one whose number equals the island count, and its share message
        // gets no teaser for a next chapter.
        return (_Chapter == ScMenuChapBase.NB_ISLANDS);
    }
    public static void HandleFBButton(int _Chapter)
    {
        MthCardBk.FlushAllTexture();
        Resources.UnloadUnusedAssets();
        OpenFacebookForChapter(_Chapter);
    }
    public static void OpenFacebookForChapter(int _Chapter)
    {
        // Builds the share post from the chapter number. For chapter 4 it uses that chapter's
        // screenshot image, caption FBNames[3] and description FBCaptions[3], and a message naming
        // chapter 4 followed by a teaser for chapter 5 unless 4 is the last chapter.
        string imageURL = "http://app.example/fb/img/DB2_Screenshot_Chapter"
            + _Chapter.ToString()
            + ".png";
        string imageCaption = FBNames[_Chapter - 1];
        string imageDescription = FBCaptions[_Chapter - 1];
        string url = "I just finished DragonBox Chapter " + _Chapter.ToString();
        if (!IsLastChapter(_Chapter))
        {
            url += "... bring on chapter " + (_Chapter + 1).ToString() + ".";
        }

        Facebook.OpenFacebookShare(
            "YOUR_FACEBOOK_APP_ID",
            "http://app.example/",
            imageURL,
            imageCaption,
            imageDescription,
            url,
            "http://www.app.example/fbresponse.php");
    }


    protected override void OnGUI()
    {
        base.OnGUI();

        // Nothing is drawn while the scene is being left.
        if (LeavingScene())
        {
            return;
        }

        // The skin and colour are saved here and restored further down, after the text has used
        // its own fonts and tint.
        GUISkin l_BackupSkin = GUI.skin;
        Color l_BackupColor = GUI.color;

        Rect l_FlagRect = GUIUtil.AdaptToScreenR(m_FlagRect);
        // Rotating 180 degrees around the flag's centre draws it upside down in place, and the
        // opposite rotation restores the GUI matrix before any text is drawn.
        GUIUtility.RotateAroundPivot(180.0f, l_FlagRect.center);
        GUI.DrawTexture(l_FlagRect, m_FlagTex);
        GUIUtility.RotateAroundPivot(-180.0f, l_FlagRect.center);

        GUI.skin.font = m_TextSkin1.font;
        GUI.color = m_TextColor;

        // Places the second line from the first line's measured size: at factor 1, with the first
        // line at 55 and 40 high, the offset is -15 and the congratulations line goes at 55 + 40 -
        // 3.75 = 91.25.
        float l_FirstTextCenterY = 55 * GUIUtil.AdaptScreenHeightFactor();
        Vector2 l_SizeFirstLine = GUIUtil.DrawTextXCentered(
            l_FirstTextCenterY,
            TextMgr.Get("ChapterWin.ChapterXFinished", m_NumChapter));

        float l_TextOffset = l_SizeFirstLine.y - l_FirstTextCenterY;

        GUI.skin.font = m_TextSkin2.font;
        GUIUtil.DrawTextXCentered(l_FirstTextCenterY + l_SizeFirstLine.y + l_TextOffset / 4.0f, TextMgr.Get("ChapterWin.Congrats"));

        GUI.color = l_BackupColor;

        if (RateApp.CanShowRateApp())
        {
            ActionFirstPage.DrawButtonText(
                m_ButRate,
                "RateApp",
                ActionFirstPage.TextAlignment.Below,
                0,
                true,
                3,
                false);// dimme
        }

        if (Facebook.CanFeatureFacebookShare())
        {
            ActionFirstPage.DrawButtonText(
                m_ButFB,
                "Share",
                ActionFirstPage.TextAlignment.Below,
                0,
                true,
                3,
                false);// dimme
        }

        GUI.skin.font = m_TextSkin1.font;

        if (m_TexEtoile != null)
        {
            // Right-aligns the star total against the horizontal centre by shifting the label left
            // by its own width. The star icon follows 10 scaled pixels to the right and is centred
            // vertically on the text line.
            Rect l_R = new Rect(Screen.width / 2f, Screen.height - 100 * GUIUtil.AdaptScreenHeightFactor(), 200, 100);

            int l_StarTot = PlPlayerMgr.m_CurrentPlayer.CountResult();
            string l_text = (l_StarTot).ToString();
            Vector2 l_Size = GUIUtil.MeasureString(l_text);
            l_R.x -= l_Size.x;
            GUI.Label(l_R, l_text);
            Rect l_R2 = l_R;
            l_R2.x += l_Size.x + 10 * GUIUtil.AdaptScreenWidthFactor();
            l_R2.width = m_TexEtoile.width * m_EtoileResize * GUIUtil.AdaptScreenWidthFactor();
            l_R2.height = m_TexEtoile.height * m_EtoileResize * GUIUtil.AdaptScreenHeightFactor();
            l_R2.y += l_Size.y / 2 - l_R2.height / 2;
            GUI.DrawTexture(l_R2, m_TexEtoile);
        }

        GUI.skin = l_BackupSkin;
        // The side layers are drawn after the text and buttons so they sit in front of them, and
        // the button manager's GUI is drawn last.
        if (m_TheTexFrontR != null)
        {
            GUI.DrawTexture(m_RectTexFrontR, m_TheTexFrontR);
        }
        if (m_TheTexFrontL != null)
        {
            GUI.DrawTexture(m_RectTexFrontL, m_TheTexFrontL);
        }

        ButtonMgr.getSingleton().BtMgrOnGUI();
    }
    void OnDestroy()
    {
        // The dragon texture was loaded from bytes for this scene, so it is detached from the
        // GUITexture and then destroyed; Kill releases the background texture in the same way.
        if (m_Dragon != null && m_Dragon.guiTexture.texture != null)
        {
            Texture2D l_Tex = (Texture2D)m_Dragon.guiTexture.texture;
            m_Dragon.guiTexture.texture = null;
            TextureUtil.DestroyTex(ref l_Tex);
        }
    }

    override public void Kill()
    {
        base.Kill();

        TextureUtil.DestroyTex(ref m_BgTex);
    }

    protected override bool BackButtonReturnsWhereItBelongs()
    {
        return true;
    }
}

public class ScWinAll : ScBase
{
    GameObject[] m_Dragon;
    int m_NbChapters;

    // images
    GameObject m_Halo;

    float m_HaloAppearDelay = 0.1f;
    float m_HaloAppearsDuration = 1.0f;

    float m_StartTime;

    // data
    int m_StarTot;
    int m_StarMax;

    public GameObject m_ButRate;
    public GameObject m_ButFB;
    Rect m_RectRate;
    Rect m_RectFB;

    public Color m_TextColor = Color.white;
    float m_EtoileResize = 0.4f;

    Texture2D m_TexEtoile;
    /// <summary>
    /// Holds the size multiplier that Update applies to the dragons' halved texture size.
    /// </summary>
    float factScreenSmall;

    // Use this for initialization
    void Start()
    {
        CreateScBackButton("Intro");

        m_NbChapters = MthChapterBk.m_LChapterPto.Count;
        // The array length follows the chapter list, so the circle holds one dragon per chapter.
        m_Dragon = new GameObject[m_NbChapters];
        factScreenSmall = 2f;

        string l_DragonPath = "DragonsDemi";
        for (int i = 0; i < m_Dragon.Length; i++)
        {
            m_Dragon[i] = new GameObject("Dragon" + (i + 1));

            Transform tr = m_Dragon[i].transform;
            // Anchors each dragon at the viewport centre with zero scale, so its size comes only
            // from pixelInset; z = 2 sets its draw order among the GUI textures.
            tr.position = new Vector3(.5f, .5f, 2);
            tr.localScale = new Vector3(0, 0, 1);

            GUITexture gt = (GUITexture)m_Dragon[i].AddComponent<GUITexture>();
            gt.pixelInset = new Rect(-220f, -210f, 443f, 420f);
            // Each dragon stays hidden until Update computes its first position.
            gt.enabled = false;

            if (gt != null)
            {
                Texture2D l_DragonTex = null;
                // Index i loads L(i+1)_08, so index 0 loads DragonsDemi/L1_08.
                TextureUtil.LoadFromBytes(ref l_DragonTex, l_DragonPath + "/L" + (i + 1) + "_08");
                gt.texture = l_DragonTex;
                if (gt.texture == null
                    && PrefMgr.m_Screen != PrefMgr.Screen.Small)
                {
                    l_DragonPath += "Demi";
                    Texture2D l_DemiDragoTex = null;
                    TextureUtil.LoadFromBytes(ref l_DemiDragoTex, l_DragonPath + "/L" + (i + 1) + "_08");
                    gt.texture = l_DemiDragoTex;
                    factScreenSmall = 2f;
                }

                gt.pixelInset = GUIUtil.AdaptToScreenR(gt.pixelInset);
            }

        }

        m_TexEtoile = Resources.Load("Images/MenuWin2/etoile") as Texture2D;

        m_ButRate = GameObject.Find("ButRate");
        m_ButRate.SetActive(RateApp.CanShowRateApp());
        m_ButRate.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButRate.guiTexture.pixelInset);
        m_RectRate = GUIUtil.ExpandRectAtBottom(m_ButRate.guiTexture.GetScreenRect());

        m_ButFB = GameObject.Find("ButFacebook");
        // this one always shown
        m_ButFB.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButFB.guiTexture.pixelInset);
        m_RectFB = GUIUtil.ExpandRectAtBottom(m_ButFB.guiTexture.GetScreenRect());

        FindAndAdaptToScreenR("Background");

        m_StartTime = Time.time;

        AudioClip l_clip = (AudioClip)Resources.Load("Sons/win_game_clap");
        GOMusicMgr.PlayClip2D(l_clip, 1.0f);

        m_Halo = GameObject.Find("Halo");
        m_Halo.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Halo.guiTexture.pixelInset);
        Color color = m_Halo.guiTexture.color;
        color.a = 0;
        m_Halo.guiTexture.color = color;

        // The stars earned come from the player's results, and the maximum is the sum of every
        // chapter's m_NbStarMax.
        m_StarTot = PlPlayerMgr.m_CurrentPlayer.CountResult();

        foreach (MthChapterPto l_pto in MthChapterBk.m_LChapterPto)
        {
            m_StarMax += l_pto.m_NbStarMax;
        }

        PlPlayerMgr.SaveCurrentPlayer();

        // Finishing the game opens practice mode when it is available, and then the preferences
        // are saved.
        if (PrefMgr.IsPracticeAvailable())
        {
            PrefMgr.OpenPractice();
        }
        PrefMgr.SavePrefs();
    }

    public void Update()
    {
        if (DoUpdate())
        {
            return;
        }

        float l_t = Time.time - m_StartTime;
        // Uses the same damped spring as ScWin1, applied here to both the dragon size and the
        // circle radius.
        float l_Factor = 1.0f - (Mathf.Exp(-l_t / 0.6f) * Mathf.Sin(l_t * 6.0f));

        Rect l_FinalRect = new Rect();
        for (int i = 0; i < m_Dragon.Length; i++)
        {
            // Takes half the texture size times factScreenSmall, using integer division for the
            // half: a texture 400 wide at factor 1 gives 400 px before screen adaptation.
            l_FinalRect.width = m_Dragon[i].guiTexture.texture.width / 2 * l_Factor * factScreenSmall;
            l_FinalRect.height = m_Dragon[i].guiTexture.texture.height / 2 * l_Factor * factScreenSmall;

            // Each dragon starts at its slot angle i*2π/n and turns one full circle back to it as
            // 1 - exp(-t/0.6) goes from 0 to 1. With 10 dragons, index 1 starts at 36° and is
            // about 63% through its turn at t = 0.6 s.
            float l_AngStart = ((float)i) * Mathf.PI * 2 / m_Dragon.Length;
            float l_AngEnd = ((float)i) * Mathf.PI * 2 / m_Dragon.Length + Mathf.PI * 2;
            float l_AngFactor = 1 - Mathf.Exp(-l_t / 0.6f);
            float l_Ang = l_AngStart * (1 - l_AngFactor) + l_AngEnd * l_AngFactor;
            // The radius follows the spring factor: it starts at 300, dips to about 106, swells to
            // about 381 and then settles at 300.
            float l_radius = 300 * l_Factor;

            l_FinalRect.x = (float)(Mathf.Cos(l_Ang) * l_radius - l_FinalRect.width / 2);
            l_FinalRect.y = (float)(Mathf.Sin(l_Ang) * l_radius - l_FinalRect.height / 2);

            m_Dragon[i].guiTexture.pixelInset = GUIUtil.AdaptToScreenR(l_FinalRect);
            m_Dragon[i].guiTexture.enabled = true;
        }

        // After 0.1 s, rate has priority, then share, and any other Fire1 press returns to the
        // Intro scene.
        if (l_t > 0.1f)
        {
            if (RateApp.CanShowRateApp() && MouseFinger.TestButtonDown(m_RectRate))
            {
                PlayClickButtonSound();
                HandleRateButton();
            }
            else if (MouseFinger.TestButtonDown(m_RectFB))
            {
                PlayClickButtonSound();
                HandleFBButton();
            }
            else if (Input.GetButtonDown("Fire1"))
            {
                LoadLevel("Intro", true);
            }
        }

        if (l_t > m_HaloAppearDelay)
        {
            Color l_Color = m_Halo.guiTexture.color;
            if (l_Color.a < 0.5f)
            {
                l_Color.a += 0.5f / m_HaloAppearsDuration * Time.deltaTime;
                m_Halo.guiTexture.color = l_Color;
            }
        }
    }

    void HandleRateButton()
    {
        ScWin1.HandleRateButton();
    }
    /// <summary>
    /// Uses the chapter count as the chapter number, so the post refers to the last chapter and
    /// must stay within the ten entries of the share arrays.
    /// </summary>
    void HandleFBButton()
    {
        ScWin1.HandleFBButton(m_NbChapters);
    }

    protected override void OnGUI()
    {
        base.OnGUI();

        if (LeavingScene())
        {
            return;
        }

        GUISkin l_BackupSkin = GUI.skin;
        Color l_BackupColor = GUI.color;

        Texture2D l_Avatar = PlPlayerMgr.GetCurrentAvatarTex();
        if (l_Avatar != null)
        {
            float l_W = l_Avatar.width * GUIUtil.AdaptScreenWidthFactor();
            float l_H = l_Avatar.height * GUIUtil.AdaptScreenHeightFactor();
            // The avatar is centred horizontally and placed 30 scaled pixels below the middle of
            // the screen.
            Rect l_AvattarRect = new Rect(Screen.width / 2f - l_W / 2, Screen.height / 2f - l_H / 2 + 30 * GUIUtil.AdaptScreenHeightFactor(), l_W, l_H);

            GUI.DrawTexture(l_AvattarRect, l_Avatar);
        }

        DrawText();

        GUI.skin.font = FontMgr.GetFontTitle(2).font;
        GUI.color = m_TextColor;
        if (m_TexEtoile != null)
        {
            // Right-aligns the earned/max text against 65% of the screen width at 51% height. The
            // icon, drawn at 40% of its size, follows 5 scaled pixels to the right and is offset
            // by a third of the text height.
            Rect l_R = new Rect(Screen.width * 0.65f, Screen.height * 0.51f, 200, 100);

            string l_text = (m_StarTot).ToString() + "/" + m_StarMax;
            Vector2 l_Size = GUIUtil.MeasureString(l_text);
            l_R.x -= l_Size.x;

            GUI.color = m_TextColor;
            GUI.Label(l_R, l_text);

            Rect l_R2 = l_R;
            l_R2.x += l_Size.x + 5 * GUIUtil.AdaptScreenWidthFactor();
            l_R2.width = m_TexEtoile.width * m_EtoileResize * GUIUtil.AdaptScreenWidthFactor();
            l_R2.height = m_TexEtoile.height * m_EtoileResize * GUIUtil.AdaptScreenHeightFactor();
            l_R2.y += l_Size.y / 3 - l_R2.height / 2;
            GUI.DrawTexture(l_R2, m_TexEtoile);
        }

        GUI.color = l_BackupColor;
        GUI.skin = l_BackupSkin;
    }

    void DrawText()
    {
        GUI.skin.font = FontMgr.GetFontTitle(3).font;
        GUI.color = m_TextColor;

        TextAnchor l_Backup = GUI.skin.label.alignment;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;

        string l_text = TextMgr.Get("Win.Mastered");

        Vector2 l_SizeText = GUIUtil.MeasureString(l_text);

        // Places the title about 130 scaled pixels above the screen middle, less half of its
        // measured height; the label alignment is restored afterwards.
        GUIUtil.DrawTextXCentered(Screen.height / 2f - l_SizeText.y / 2 - 130 * GUIUtil.AdaptScreenHeightFactor(), l_text);

        GUI.skin.label.alignment = l_Backup;
    }

    void OnDestroy()
    {
        // After detaching each dragon texture loaded in Start, destroys it, skipping empty slots
        // and textures that failed to load.
        for (int i = 0; i < m_Dragon.Length; i++)
        {
            if (m_Dragon[i] == null)
            {
                continue;
            }
            GUITexture gt = m_Dragon[i].guiTexture;
            if (gt != null && gt.texture != null)
            {
                Texture2D l_Tex = (Texture2D)gt.texture;
                gt.texture = null;
                TextureUtil.DestroyTex(ref l_Tex);
            }
        }
    }

}
