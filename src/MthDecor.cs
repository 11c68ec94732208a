/*
 * Sets up a level's background, its left and right front overlays, an optional corner dragon image
 * and cinema-style black bars that slide in from the top and bottom of the screen. Start calls
 * StartDecor first, which loads the background onto the "Fond" object; the crack-effect plane then
 * reuses that object's texture. FixedUpdate advances the crack effect and the bar animation.
 * OnGUIFront, OnGUIShowLevel and DrawCine draw from the rects computed earlier. InitCine and
 * CineStartDisappearing drive the bar states: GUI input stays blocked while bars show, and the
 * deck is hidden until they are gone.
 */
using UnityEngine;

public class MthDecor
{
    public enum CinemaScreenState
    {
        Invisible,
        Appearing,
        Visible,
        Disappearing
    }

    #region MEMBERS
    /// <summary>
    /// Zero-based level index; OnGUIShowLevel shows it plus one.
    /// </summary>
    private int m_CurrentLevelIdx;

    public CinemaScreenState m_CineState;
    public float m_CineStartTime;
    /// <summary>
    /// Seconds that both the sliding-in and the sliding-out of the bars take.
    /// </summary>
    public float m_CineApparitionLength = 1.0f;
    /// <summary>
    /// Current bar height in pixels, from 0 up to m_CineBlackRectHeightFinal.
    /// </summary>
    public float m_CineBlackRectHeight;
    public float m_CineBlackRectHeightFinal;
    public Rect m_CineRectTop;
    public Rect m_CineRectBottom;
    public Texture2D m_CineTex;

    private GameObject m_TheFond;
    private GameObject m_TheFondFade;

    private Texture2D m_TheTexFrontL;
    private Texture2D m_TheTexFrontR;
    /// <summary>
    /// Static, so the last loaded chapter and level outlive each MthDecor instance; -1 means
    /// nothing loaded yet.
    /// </summary>
    static private int DragonLastChapter = -1;
    static private int DragonLastIdx = -1;

    private Rect m_RectTexFrontL;
    private Rect m_RectTexFrontR;
    private string m_BackgroundImage;
    private string m_BackgroundImageOld;

    public Texture2D m_TexBottomDragon;
    public bool m_DrawBottomDragon = false;
    public Rect m_RDragon;
    private Rect m_RectLabel;

    private GameObject m_GOCrack;
    public static FxCrack m_FxCrack;
    private Texture2D m_BgTex;
    #endregion

    private Logger m_Logger = LogManager.getLogger(typeof(MthDecor), Level.Error);

    // Use this for initialization
    public void Start(int _CurrentLevelIdx)
    {
        StartDecor(_CurrentLevelIdx);

        //Dragon
        m_RDragon = GUIUtil.AdaptToScreenR(new Rect(GUIUtil.IpadScreen.x - 100, GUIUtil.IpadScreen.y - 100, 90, 90));
        // The level label sits a third of the dragon's width to its left and 10 pixels above it.
        m_RectLabel = new Rect(m_RDragon.x - m_RDragon.width / 3, m_RDragon.y - 10, m_RDragon.width, m_RDragon.height);

        m_GOCrack = GameObject.Find("DataMisc/FxCrackPlane");
        if (m_GOCrack != null)
        {
            m_FxCrack = m_GOCrack.GetComponent("FxCrack") as FxCrack;

            // The crack plane shows the same texture as the background, so StartDecor must already
            // have set m_TheFond.
            m_GOCrack.renderer.material.mainTexture = m_TheFond.guiTexture.texture;
        }

        m_CineTex = Resources.Load("Images/Fx/white64") as Texture2D;
    }

    public void StartDecor(int _CurrentLevelIdx)
    {
        LoadLevelBackground();
        m_CurrentLevelIdx = _CurrentLevelIdx;

        if (PrefMgr.m_Game == PrefMgr.Game.DB)
        {
            LoadCurrentBottomDragon(MthLevelBk.GetInstance().FindLevelId(_CurrentLevelIdx));
        }
    }

    public Texture2D GetBackgroundTexture()
    {
        return m_TheFond.guiTexture.texture as Texture2D;
    }

    public void LoadLevelBackground()
    {
        m_TheFond = GameObject.Find("Fond");
        m_TheFondFade = GameObject.Find("FondFade");

        Rect uvSize = new Rect();
        // The inset is offset by half the screen, e.g. (-512,-384,1024,768) on a 1024x768 screen,
        // so the texture spans the whole screen around the object's position.
        uvSize.x = (-1 * Screen.width / 2);
        uvSize.y = (-1 * Screen.height / 2);
        uvSize.width = Screen.width;
        uvSize.height = Screen.height;
        m_TheFond.guiTexture.pixelInset = uvSize;
        m_TheFondFade.guiTexture.pixelInset = uvSize;

        string bgImg;
        MthLevelPto levelPto = MthLevelInst.m_Instance.m_Pto;

        // A level's own background wins; a missing or empty one falls back to the current
        // chapter's image.
        if (levelPto == null || levelPto.m_BackgroundImage == null || levelPto.m_BackgroundImage == string.Empty)
            bgImg = MthChapterMgr.m_ChapterCurrent.m_Pto.m_BackgroundImage;
        else
            bgImg = levelPto.m_BackgroundImage;

        // In the help scene an already loaded, identical image is not reloaded, and the front
        // overlay rects stay as they were.
        if (MthLevelInst.m_Instance.m_ScRoot is ScPlayHelp && m_BgTex != null && m_BackgroundImageOld == bgImg) return;

        m_BackgroundImageOld = bgImg;
        TextureUtil.LoadFromBytes(ref m_BgTex, "Images/fond/" + bgImg);
        m_TheFond.guiTexture.texture = m_BgTex;
        // All trailing 'b' characters are stripped to get the base name of the overlays, e.g.
        // "forestb" becomes "forest" and then "forestPlan1" and "forestPlan2".
        bgImg = bgImg.TrimEnd(new char[] { 'b' });
        m_BackgroundImage = bgImg;
        LoadCurrentBackgroundTexture();

        // Overlays are scaled by the screen width factor; the right one is pinned to the top-right
        // by subtracting its scaled width from Screen.width.
        float adaptRatio = GUIUtil.AdaptScreenWidthFactor();
        if (m_TheTexFrontL != null)
            m_RectTexFrontL = new Rect(0, 0, adaptRatio * m_TheTexFrontL.width, adaptRatio * m_TheTexFrontL.height);
        if (m_TheTexFrontR != null)
            m_RectTexFrontR = new Rect(Screen.width - adaptRatio * m_TheTexFrontR.width, 0, adaptRatio * m_TheTexFrontR.width, adaptRatio * m_TheTexFrontR.height);
    }

    public void UpdateCinemaScreen()
    {
        switch (m_CineState)
        {
            case CinemaScreenState.Appearing:
                // Linear growth: with a final height of 96 and a length of 1 s, the height is 48
                // after 0.5 s.
                m_CineBlackRectHeight = (Time.fixedTime - m_CineStartTime) * m_CineBlackRectHeightFinal / m_CineApparitionLength;
                // Past the length, the height snaps to the final value so that it never
                // overshoots.
                if (Time.fixedTime > m_CineStartTime + m_CineApparitionLength)
                {
                    m_CineState = CinemaScreenState.Visible;
                    m_CineBlackRectHeight = m_CineBlackRectHeightFinal;
                }
                break;
            case CinemaScreenState.Disappearing:
                // Mirror of the growth: the height shrinks from its final value to 0 over the same
                // length.
                m_CineBlackRectHeight = m_CineBlackRectHeightFinal - (Time.fixedTime - m_CineStartTime) * m_CineBlackRectHeightFinal / m_CineApparitionLength;
                if (Time.fixedTime > m_CineStartTime + m_CineApparitionLength)
                {
                    // Once the bars are gone, the Dream avatar comes back, the deck shows again
                    // and input is unblocked.
                    m_CineState = CinemaScreenState.Invisible;
                    m_CineBlackRectHeight = 0;
                    ComputeCineRect();
                    if (PrefMgr.m_Game == PrefMgr.Game.Dream)
                    {
                        ScPlayHelp scene = ((ScPlayHelp)ScPlayBase.m_CurrentScene);
                        scene.m_MthDecorAvatar.m_ShowAvatar = true;
                    }
                    MthLevelInst.m_Instance.m_DeckIsVisible = true;
                    ActionBlockInput.ForceUnblockInput();
                }
                break;
        }

        //Update Rects position
        ComputeCineRect();

        //Block input on GUI
        if (m_CineState != CinemaScreenState.Invisible)
            ActionBlockInput.ForceBlockInput();
    }

    /// <summary>
    /// Both bars span the full width; the top one starts at y=0 and the bottom one ends at the
    /// screen's bottom edge. A height of 0 gives empty rects.
    /// </summary>
    public void ComputeCineRect()
    {
        m_CineRectTop.x = 0;
        m_CineRectTop.y = 0;
        m_CineRectTop.width = Screen.width;
        m_CineRectTop.height = m_CineBlackRectHeight;
        m_CineRectBottom.x = 0;
        m_CineRectBottom.y = Screen.height - m_CineBlackRectHeight;
        m_CineRectBottom.width = Screen.width;
        m_CineRectBottom.height = m_CineBlackRectHeight;
    }

    /// <summary>
    /// Restarts the slide-in from height 0. The final height is an eighth of the screen height in
    /// integer math, e.g. 768 gives 96. In the Dream game, _HideAvatar decides whether the avatar
    /// shows during the cinema.
    /// </summary>
    public void InitCine(bool _HideAvatar = true)
    {
        m_CineStartTime = Time.fixedTime;
        m_CineState = CinemaScreenState.Appearing;
        m_CineBlackRectHeight = 0;
        m_CineBlackRectHeightFinal = Screen.height / 8;
        ComputeCineRect();

        //Dreamland specifique
        if (PrefMgr.m_Game == PrefMgr.Game.Dream)
        {
            // In the Dream game the current scene is cast to ScPlayHelp to reach its avatar.
            ScPlayHelp scene = ((ScPlayHelp)ScPlayBase.m_CurrentScene);
            scene.m_MthDecorAvatar.m_ShowAvatar = !_HideAvatar;
        }

        MthLevelInst.m_Instance.m_DeckIsVisible = false;
    }

    /// <summary>
    /// Restarts the timer; the shrink formula starts from the full height, so a call made while
    /// bars are still appearing makes them jump to full height before shrinking.
    /// </summary>
    public void CineStartDisappearing()
    {
        m_CineStartTime = Time.fixedTime;
        m_CineState = CinemaScreenState.Disappearing;
    }

    private void LoadCurrentBottomDragon(string _CurrentFileName)
    {
        int currentChapter = MthChapterMgr.m_ChapterCurrentID;
        // GetLevel's result plus one gives a one-based level number.
        int currentLevel = MthLevelBk.GetLevel(_CurrentFileName) + 1;
        m_DrawBottomDragon = true;
        m_Logger.Debug("LoadCurrentBottomDragon {0} {1} {2} {3}", _CurrentFileName, m_TexBottomDragon, !(DragonLastChapter == currentChapter), !(DragonLastIdx == currentLevel));
        // True when the chapter or the level differs from the last dragon load.
        bool b = DragonLastChapter != currentChapter || !(DragonLastIdx == currentLevel);
        DragonLastChapter = currentChapter;
        DragonLastIdx = currentLevel;

        // Also reloads when this instance holds no texture, even if the static chapter and level
        // match.
        if (b || m_TexBottomDragon == null)
            LoadCurrentDragonTexture();
    }

    private void LoadCurrentDragonTexture()
    {
        // Chapter ID 2 and level 3 give "DragonsDemi/L3_03", since the chapter is made one-based
        // here and the level already is.
        TextureUtil.LoadFromBytes(ref m_TexBottomDragon, "DragonsDemi/L" + (DragonLastChapter + 1) + "_0" + DragonLastIdx);
    }

    private void LoadCurrentBackgroundTexture()
    {
        TextureUtil.LoadFromBytes(ref m_TheTexFrontL, "Images/fond/" + m_BackgroundImage + "Plan1");
        TextureUtil.LoadFromBytes(ref m_TheTexFrontR, "Images/fond/" + m_BackgroundImage + "Plan2");
        if (m_TheTexFrontL != null)
        {
            m_TheTexFrontL.wrapMode = TextureWrapMode.Repeat;
            m_TheTexFrontR.wrapMode = TextureWrapMode.Repeat;
        }
    }

    /// <summary>
    /// m_FxCrack is static, so the crack effect is shared by every MthDecor.
    /// </summary>
    public void FixedUpdate()
    {
        if (m_FxCrack != null)
        {
            m_FxCrack.Update();
        }

        UpdateCinemaScreen();
    }

    public void OnGUI()
    {
    }

    /// <summary>
    /// The right overlay is drawn before the left. The dragon shows only when DB loaded it, on side
    /// A, and when its texture exists.
    /// </summary>
    public void OnGUIFront()
    {
        if (m_TheTexFrontR != null)
            GUI.DrawTexture(m_RectTexFrontR, m_TheTexFrontR);
        if (m_TheTexFrontL != null)
            GUI.DrawTexture(m_RectTexFrontL, m_TheTexFrontL);

        if (m_DrawBottomDragon && ScIntro.IsSideA() && m_TexBottomDragon != null)
            GUI.DrawTexture(m_RDragon, m_TexBottomDragon, ScaleMode.ScaleToFit);
    }

    /// <summary>
    /// Shows "chapter-level" one-based, e.g. chapter ID 0 and level index 4 give "1-5".
    /// </summary>
    public void OnGUIShowLevel()
    {
		GUISkin oldSkin = GUI.skin;
		GUI.skin.font = FontMgr.GetFontTuto(2).font;
        int chIdx = MthChapterMgr.m_ChapterCurrentID + 1;
        int lvlIdx = m_CurrentLevelIdx + 1;

        GUI.Label(m_RectLabel, chIdx.ToString() + "-" + lvlIdx.ToString());
		GUI.skin = oldSkin;
    }

    public void DarkenBackground()
    {
        // Tints the background to half grey at half alpha.
        m_TheFond.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public void OnDestroy()
    {
        if (m_TexBottomDragon != null)
        {
            TextureUtil.DestroyTex(ref m_TexBottomDragon);
        }

        TextureUtil.DestroyTex(ref m_BgTex);
        TextureUtil.DestroyTex(ref m_TheTexFrontL);
        TextureUtil.DestroyTex(ref m_TheTexFrontR);
        m_BackgroundImage = null;
    }

    /// <summary>
    /// Tints the white texture black for both bars, then restores GUI.color so later GUI drawing
    /// keeps its colour. The rects come from UpdateCinemaScreen or InitCine.
    /// </summary>
    public void DrawCine()
    {
        if (m_CineState != CinemaScreenState.Invisible)
        {
            Color oldColor = GUI.color;

            GUI.color = Color.black;
            GUI.DrawTexture(m_CineRectTop, m_CineTex);
            GUI.DrawTexture(m_CineRectBottom, m_CineTex);

            GUI.color = oldColor;
        }
    }
}
