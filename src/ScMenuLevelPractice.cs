/*
 * Shows a vertically scrolling list of the current chapter's practice levels, each drawn as a row
 * texture with a star rating and the level's equation, and loads the tapped level into the play
 * scene. Awake builds every row from the level book and the player's saved status, and FixedUpdate
 * turns a scroll parameter m_T into a pixel offset that repositions the rows. Update turns drags
 * into m_T and taps into level loads, or the optional scroll buttons set a velocity instead. OnGUI
 * draws each visible equation over its row, laying it out once on first display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScMenuLevelPractice : ScBase
{
    private int m_NbLvlPerRow = 1;
    private float m_RowSpacing = 10f;
    private float m_LineOffsetY = 320f;
    private float m_HeightOfAllRows = 1000f;

    /// <summary>
    /// Set by Awake_LL once the player manager has been started.
    /// </summary>
    public static bool m_WasAwaken;
    public static ScMenuLevelPractice m_Inst;

    /// <summary>
    /// Holds one loaded level per entry of the level data, in the same order as the rows, so row i
    /// always maps to m_LLevelPto[i].
    /// </summary>
    private List<MthLevelPto> m_LLevelPto = new List<MthLevelPto>();
    /// <summary>
    /// Parallel to m_LLevelPto: true once that level's equation has been laid out, so OnGUI does
    /// that work only the first time a row is visible.
    /// </summary>
    private List<bool> m_LLevelPtoDone = new List<bool>();
    public MthBoard m_Board = new MthBoard();

    /// <summary>
    /// Indexed by the star count 0 to 3, loaded from the matching "Etoiles" images in Awake.
    /// </summary>
    public Texture2D[] m_TexStars = new Texture2D[4];

    private int m_NbRows;
    /// <summary>
    /// Pixel offset applied to every row, equal to -m_T * m_HeightOfAllRows.
    /// </summary>
    private float m_ScrollingValue;

    public GUITexture m_Fondall;
    public GameObject m_LevelLinePrefab;
    private GUITexture[] m_LevelRows;
    private GUITexture[] m_LevelStars;

    public GUISkin m_Skin;

    public bool m_ScreenIsMoving = false;
    public float m_TimeButtonDown = 0.0f;
    public float m_TButtonDown;
    public bool m_ButtonIsDown;

    /// <summary>
    /// Static scroll position, nominally 0 at the top and 1 at the bottom of the list, allowed to
    /// overshoot to -0.05 and 1.05.
    /// </summary>
    public static float m_T = 0f;
    public static float m_v = 0.02f;
    /// <summary>
    /// Scroll velocity in units of m_T per FixedUpdate step.
    /// </summary>
    public float m_vy = 0f;

    public SliderUtil m_SliderUtil = new SliderUtil();

    public Vector3 m_LastPosition = new Vector3(-1, -1, -1);
    public Vector3 m_PosButtonDown = new Vector3(-1, -1, -1);

    public Button m_BTScrollRight;    
    public Button m_BTScrollLeft;
    public Texture2D m_TxtScrollLeftUp;
    public Texture2D m_TxtScrollLeftDown;
    public Texture2D m_TxtScrollRightUp;
    public Texture2D m_TxtScrollRightDown;    

    private Texture2D m_BgTex = null;

    public float m_decreaseVy = 0.95f;

    public static void Awake_LL()
    {
        PlPlayerMgr.Start();
        m_WasAwaken = true;

        return;
    }

    public void InitScrollButton()
    {
        m_TxtScrollLeftUp = (Texture2D)Resources.Load("Images/IntroDB2/Up");
        m_TxtScrollLeftDown = (Texture2D)Resources.Load("Images/IntroDB2/Up");
        m_TxtScrollRightUp = (Texture2D)Resources.Load("Images/IntroDB2/Down");
        m_TxtScrollRightDown = (Texture2D)Resources.Load("Images/IntroDB2/Down");        

        m_BTScrollRight = new Button(
            "ScrollRight",
            new Vector2(0.85f, 0.9f),
            new Vector2(m_TxtScrollRightUp.width, m_TxtScrollRightUp.height),
            m_TxtScrollRightUp,
            null,
            m_TxtScrollRightDown                        
            );

        m_BTScrollLeft = new Button(
            "ScrollLeft",
            new Vector2(0.85f, 0.1f),
            new Vector2(m_TxtScrollLeftUp.width, m_TxtScrollLeftUp.height),
            m_TxtScrollLeftUp,
            null,
            m_TxtScrollLeftDown                        
            );

        m_BTScrollLeft.m_ReleaseTime = 0f;
        m_BTScrollRight.m_ReleaseTime = 0f;


        // While held, the button pushes the list with a speed divided by the number of chapters,
        // so more entries scroll more slowly per unit of m_T, and the button pulses between scale
        // 0.75 and 1.25.
        m_BTScrollLeft.Input+=delegate()
        {
            m_vy = -0.025f / MthLevelBk.GetNbLevel();
            m_BTScrollLeft.m_Scale.x = m_BTScrollLeft.m_Scale.y = 1f + Mathf.Sin(Time.time * 10f) * 0.25f;

        } ;

        // Releasing or leaving the button restores its normal scale.
        m_BTScrollLeft.InputUp += delegate()
        {
            m_BTScrollLeft.m_Scale.x = m_BTScrollLeft.m_Scale.y = 1f;
        };

        m_BTScrollLeft.OnInputExit += delegate()
        {
            m_BTScrollLeft.m_Scale.x = m_BTScrollLeft.m_Scale.y = 1f;
        };
  

        // Same as the left button with the opposite sign.
        m_BTScrollRight.Input += delegate()
        {
            m_vy = 0.025f / MthLevelBk.GetNbLevel();
            m_BTScrollRight.m_Scale.x = m_BTScrollRight.m_Scale.y = 1f + Mathf.Sin(Time.time * 10f) * 0.25f;

        };

        m_BTScrollRight.InputUp += delegate()
        {
            m_BTScrollRight.m_Scale.x = m_BTScrollRight.m_Scale.y = 1f;
        };

        m_BTScrollRight.OnInputExit += delegate()
        {
            m_BTScrollRight.m_Scale.x = m_BTScrollRight.m_Scale.y = 1f;
        };

        ButtonMgr.getSingleton().AddBouton(m_BTScrollLeft);
        ButtonMgr.getSingleton().AddBouton(m_BTScrollRight);
    }

    public override void Awake()
    {
        base.Awake();

        // Started without the intro: the managers are created first.
        if (!ScIntro.m_WasAwaken)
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

        CreateScBackButton(PrefMgr.m_Game_MenuChapPractice);
        CreateOptionsButton();

        m_Fondall = GameObject.Find("Fondall").guiTexture;
        m_Fondall.pixelInset = GUIUtil.AdaptToScreenR(m_Fondall.pixelInset);
        TextureUtil.LoadFromBytes(ref m_BgTex, "Images/fond/FondMaths");
        m_Fondall.texture = (Texture)m_BgTex;

        for (int i = 0; i < 4; ++i)
        {
            m_TexStars[i] = Resources.Load("Images/Fx/Etoiles/" + i + "Etoiles") as Texture2D;
        }
        // Sums the sub-levels of every chapter to get the number of rows to build.
        int nbChapter = MthLevelBk.GetNbLevel();
        int nbLvl = 0;
        for (int i = 0; i < nbChapter; ++i)
        {
            nbLvl += MthLevelBk.GetNbSubLevel(i);
        }


        List<object> l = MthLevelBk.GetInstance().GetLevelsData();
        foreach (object lvl in l)
        {
            IDictionary<string, object> lvl_IDictionary = (IDictionary<string, object>)lvl;
            string level = lvl_IDictionary["levelId"] as string;
            MthLevelPto pto = MthLevelBk.GetInstance().LoadLevelById(level, true);
            m_LLevelPto.Add(pto);
            m_LLevelPtoDone.Add(false);
        }


        // Each row i reads m_LLevelPto[i], so the level data list has to hold at least nbLvl
        // entries.
        m_LevelRows = new GUITexture[nbLvl];
        m_LevelStars = new GUITexture[nbLvl];
        float ratioNbLevelPerRow = (float)nbLvl / (float)m_NbLvlPerRow;
        // With m_NbLvlPerRow at 1 this gives one row per level.
        float nbRowsFloat = Mathf.RoundToInt(ratioNbLevelPerRow);
        m_NbRows = Mathf.RoundToInt(nbRowsFloat); ;

        for (int i = 0; i < nbLvl; ++i)
        {
            GameObject levelLine = Instantiate(m_LevelLinePrefab) as GameObject;
            levelLine.name = "LevelLine" + i;
            m_LevelRows[i] = levelLine.guiTexture;
            m_LevelRows[i].pixelInset = GUIUtil.AdaptToScreenR(m_LevelRows[i].pixelInset);;
            m_LevelStars[i] = levelLine.transform.FindChild("Stars").guiTexture;
            m_LevelStars[i].pixelInset = GUIUtil.AdaptToScreenR(m_LevelStars[i].pixelInset);

            int chapterId = MthChapterMgr.m_ChapterCurrentID;
            PlPlayerStatus.LevelStatus levelStatus = PlPlayerMgr.m_CurrentPlayer.GetOrCreateLevelStatus(chapterId, m_LLevelPto[i].m_LevelId);
            // The star count indexes m_TexStars, so it has to stay between 0 and 3.
            int nbStar = levelStatus.GetNbStar();
            m_LevelStars[i].texture = m_TexStars[nbStar];
        }

        // m_HeightOfAllRows is the scroll range in pixels: the stacked rows plus the top offset,
        // minus one screen. For example, rows 100 high, 10 rows, offset 320 and a 768 pixel screen
        // give 1100 + 320 - 768 = 652. It reads row 0, so at least one level is needed.
        m_LineOffsetY *= GUIUtil.AdaptScreenHeightFactor();
        m_HeightOfAllRows = (m_LevelRows[0].pixelInset.height * 1.1f) * m_NbRows + m_LineOffsetY - Screen.height;

        if ( ScMenuChapBase.IsFeaturedShowButtonScrolling() )
        {
            InitScrollButton();
        }        

    }
    void Start()
    {
        // Resets the static scroll position so the list opens at the top.
        m_T = 0f;
        m_Board.Start(true);
        MthMultDivResources.ChooseMultAndDivTexture( MthCardPto.CardType.Transparent );
        MthCardFunc_Bracket.GetInstance().Start();
        RlRuleMgr.PreferedCardType = MthCardPto.CardType.Transparent;

        MouseFingerAdv.m_EventRectForced = false;

        // Makes the back path from the level return to this menu.
        ScBase.m_SceneToLoadBackOnReturn = "ScMenuLevelPractice";

        DplMgr dplMgr = new DplMgr();

        MthCardLineList.m_ShowEqual = true;
    }


    /// <summary>
    /// Stacks the rows downward from the top of the screen: pixelInset y counts up from the bottom,
    /// so row i sits at Screen.height - (1.1 * height * i + m_LineOffsetY), shifted up by the
    /// scroll offset. Stars sit at the right edge, 80 scaled pixels above the row's base.
    /// </summary>
    void SetGUIPosition()
    {
        for (int i = 0; i < m_NbRows; ++i)
        {
            for (int j = 0; j < m_NbLvlPerRow; ++j)
            {
                int index = i * m_NbLvlPerRow + j;
                if (index >= m_LevelRows.Length)
                {
                    break;
                }

                Rect rect = m_LevelRows[index].pixelInset;
                rect.x = Mathf.Floor(m_RowSpacing);
                rect.y = Mathf.Floor(Screen.height - (rect.height * 1.1f * i + m_LineOffsetY) - m_ScrollingValue);
                m_LevelRows[index].pixelInset = rect;

                Rect rect2 = m_LevelStars[index].pixelInset;
                rect2.x = Mathf.Floor(Screen.width - rect2.width * 1.5f);
                rect2.y = Mathf.Floor(rect.y + 80f * GUIUtil.AdaptScreenHeightFactor());
                m_LevelStars[index].pixelInset = rect2;
            }
        }
    }


    /// <summary>
    /// Runs the scroll physics at the fixed rate and then moves every row to match.
    /// </summary>
    void FixedUpdate()
    {
        if (LeavingScene())
            return;


        RecomputeOffsetAndSpeed();

        m_ScrollingValue = -m_T * m_HeightOfAllRows;

        SetGUIPosition();
    }

    /// <summary>
    /// Only coasts when no drag is in progress: the velocity is added, m_T is clamped to [-0.05,
    /// 1.05], and the velocity decays by m_decreaseVy each step. Past the top it is replaced by a
    /// small positive push, and past 1.02 it is reduced each step, so an overshoot drifts back
    /// toward the valid range.
    /// </summary>
    void RecomputeOffsetAndSpeed()
    {
        if (m_ButtonIsDown == false)
        {
            m_T += m_vy;

            if (m_T < -0.05f)
            {
                m_T = -0.05f;
            }
            if (m_T > 1.05f)
            {
                m_T = 1.05f;
            }

            m_vy *= m_decreaseVy;
            if (m_T < 0.0f)
            {
                m_vy = 0.001f;
            }
            if (m_T > 1.02f)
            {
                m_vy -= 0.001f;
            }
        }
    }

    /// <summary>
    /// Maps a drag distance in pixels to a scroll position relative to where the drag began. With
    /// m_HeightOfAllRows 652, a drag of 326 pixels from m_T 0.8 gives 0.8 - 0.5 = 0.3.
    /// </summary>
    public virtual float ConvertXToT(float _X, float _CurrentT)
    {
        if (m_LevelRows.Length == 0 || m_NbRows == 0)
        {
            return 0;
        }
        return _CurrentT - _X / (m_HeightOfAllRows);
    }

    void UpdateMouse()
    {
        // A press records where and when it started and the scroll position at that moment, so
        // drag and tap tests measure from it.
        if (MouseFingerAdv.InputButtonDown())
        {
            m_PosButtonDown = m_LastPosition = MouseFingerAdv.InputPos();
            m_TimeButtonDown = Time.time;
            m_TButtonDown = m_T;
            m_SliderUtil.SetStartingSlidePos(m_T);
        }

        m_ButtonIsDown = false;
        // Dragging only works when the scroll buttons are not shown, and the -1 check ignores a
        // held input before any press was recorded. The slider samples give the release velocity
        // used for coasting.
        if (!ScMenuChapBase.IsFeaturedShowButtonScrolling() && MouseFingerAdv.InputButton() && m_LastPosition.y != -1)
        {
            m_LastPosition = MouseFingerAdv.InputPos();
            m_T = ConvertXToT(m_PosButtonDown.y - m_LastPosition.y, m_TButtonDown);
            m_ButtonIsDown = true;

            m_SliderUtil.AddSlidePos(m_T);
            m_vy = m_SliderUtil.ComputeSpeed();
        }

        bool isButtonClic = false;
        // A release on either scroll button is not treated as a tap on a row.
        if (ScMenuChapBase.IsFeaturedShowButtonScrolling())
        {
            isButtonClic = MouseFingerAdv.InputButtonUp( m_BTScrollLeft.GetTrueRect() ) ||
                           MouseFingerAdv.InputButtonUp( m_BTScrollRight.GetTrueRect() )
                ;
        }
        if (MouseFingerAdv.InputButtonUp() && !isButtonClic)
        {

            float duration = Time.time - m_TimeButtonDown;
            // A release counts as a tap only if it is short and moved less than the scaled
            // distance limit vertically; then any row under the pointer loads its level.
            if (duration < ScMenuChapBase.m_TimeMaxClic)
            {
                if (Mathf.Abs(MouseFingerAdv.InputPos().y - m_PosButtonDown.y) < ScMenuChapBase.m_DistMaxClic * GUIUtil.AdaptScreenHeightFactor())
                {
                    for (int i = 0; i < m_LevelRows.Length; ++i)
                    {
                        if (m_LevelRows[i].HitTest(MouseFingerAdv.InputPos()))
                        {
                            StartLoadLevel(i);
                            ScBase.PlayClickButtonSound();
                        }
                    }
                }
            }


            // Releasing in multi-touch mode clears the master finger so the next touch can take
            // it.
            if (MouseFinger.m_IsMultiTouch)
            {
                MouseFingerAdv.m_MasterFinger = -1;
            }
        }

    }

    /// <summary>
    /// Passes the level id to the play scene through ScInfoMgr and clears this menu's buttons
    /// before leaving.
    /// </summary>
    void StartLoadLevel(int _levelId)
    {
        ScInfoMgr.m_LevelToLoad = m_LLevelPto[_levelId].m_LevelId;
        LoadLevel("MathPlay", true);
        ButtonMgr.getSingleton().ClearAllBt();

    }

    public void Update()
    {
        if (DoUpdate())
            return;

        UpdateMouse();
    }

    protected override void OnGUI()
    {
        base.OnGUI();

        // Drawing is only done during the repaint event.
        if (Event.current.type.Equals(EventType.Repaint) == false)
            return;

        if (LeavingScene())
            return;

        if (PrefMgr.m_ShowVersion)
            GUI.Label(new Rect(10, 10, 200, 100), "Version " + PrefMgr.GetFullDisplayVersionNumber());

        GUISkin guiSkin = GUI.skin;
        Color c = GUI.color;
        GUI.color = Color.black;

        GUI.skin.font = FontMgr.GetFontTitle(3).font;
        GUI.skin.label.alignment = TextAnchor.UpperCenter;
        float width = 500f * GUIUtil.AdaptScreenWidthFactor();
        string title = MthChapterMgr.m_ChapterCurrent.m_Pto.m_Name;
        // The chapter title moves with the rows.
        Rect r = new Rect(Screen.width / 2f - width / 2, 20 + m_ScrollingValue, width, 100);
        GUI.Label(r, TextMgr.Get( title ) );
        GUI.skin.font = FontMgr.GetFontTuto(2).font;

        for (int i = 0; i < m_LevelRows.Length; ++i)
        {
            GUITexture go = m_LevelRows[i];
            Rect inset = go.pixelInset;
            // Converts the bottom-based pixelInset to top-based GUI coordinates and keeps a band
            // half the row's height, starting a quarter of the row from its top, for the equation.
            inset.y = Screen.height - inset.y;
            inset.y -= inset.height * 0.75f;
            inset.height *= 0.5f;

            // Skips rows whose band is entirely off screen.
            if (inset.y < Screen.height && inset.y + inset.height > 0)
            {
                if (!m_LLevelPtoDone[i])
                {
                    m_LLevelPto[i].m_EqtLine.ComputeEqtPosZoom(Vector2.one, new Vector2(0, 0));
                    DplMgr.m_Inst.InlineProcess(m_LLevelPto[i].m_EqtLine, true);
                    m_LLevelPtoDone[i] = true;
                }


                DplMgr.PlaceEqtInRect(m_LLevelPto[i].m_EqtLine, GUIUtil.AdaptScreenToIpadR(inset));
                m_LLevelPto[i].m_EqtLine.DrawLine();

                // The level number label uses the same band with a fixed scaled width.
                inset.width = 200 * GUIUtil.AdaptScreenWidthFactor();
                GUI.Label(inset, (i + 1).ToString() + ".");
            }
        }

        // Puts back the color, skin and alignment changed above.
        GUI.color = c;
        GUI.skin = guiSkin;
        GUI.skin.label.alignment = TextAnchor.UpperLeft;

        ButtonMgr.getSingleton().BtMgrOnGUI();
    }

    /// <summary>
    /// The background texture was loaded from bytes in Awake and is destroyed here with the scene.
    /// </summary>
    public override void Kill()
    {
        base.Kill();
        TextureUtil.DestroyTex(ref m_BgTex);
    }



}
