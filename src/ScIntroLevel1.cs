/*
 * Plays a timed intro before the first level. Update advances a State machine, and m_TimeStart is
 * reset on each transition. OnGUI draws the forest, the intro text and the fade for whichever
 * state is current. The sequence waits, slides the forest, fades in the halo, shows the eyes,
 * fades out the box, types the text with a skip button, fades to black and loads chapter 0,
 * sub-level 0. Update and OnGUI share the state, the fade colours and the text action, and the
 * text action is created in OnGUI before Update first uses it.
 */
using UnityEngine;

public class ScIntroLevel1 : ScBase
{
    enum State
    {
        Start = 0,
        ForestMove,
        HaloAppears,
        EyesAppears,
        DisapearBox,
        DisplayText,
        FadeOut,
        LoadingScene,
    }

    /// <summary>
    /// m_TimeStart holds Time.time at entry to the current state, and every duration below is
    /// measured from it.
    /// </summary>
    State m_CurState = State.Start;
    float m_TimeStart = 0f;

    GameObject m_Background;
    GameObject m_Box;
    GameObject m_Eyes;
    GameObject m_Halo;
    GameObject m_FadeToBlack;

    GUITexture m_HaloGuiTex;
    GUITexture m_FadeGuiTex;

    /// <summary>
    /// Set by Update on entering FadeOut and read by OnGUI to decide whether to draw the growing
    /// black overlay.
    /// </summary>
    bool m_StartFade = false;

    // Tex Item
    Texture2D m_ForestTex1 = null;
    /// <summary>
    /// Forest position in reference-screen pixels, converted with GUIUtil.AdaptToScreenR on each
    /// draw. OnGUI moves it down during ForestMove.
    /// </summary>
    Rect m_ForestRect1 = new Rect();

    // Param
    float m_ForestMoveDuration = 1.2f;
    /// <summary>
    /// All durations are in seconds. For the fades, 1 / duration * Time.deltaTime is the alpha
    /// change per frame that completes a full fade in that time.
    /// </summary>
    float m_HaloAppearsDuration = 0.25f;
    float m_EyesAppearsDuration = 2;
    float m_EyesBeforeAppearsDuration = 1;
    float m_FadeToBlackDuration = 1;
    float m_BoxDisappearsDuration = 1;
    float m_DisplayTextDuration = 8;
    float m_DisplaySkipBtnDelay = 2.5f;

    // Text
    Color m_FadeCol;
    /// <summary>
    /// Working copies of the overlay and box colours whose alpha is changed in place during the
    /// fades.
    /// </summary>
    Color m_FadeBoxCol;

    // Skip
    Button m_ButNext = null;

    /// <summary>
    /// Created by OnGUI in the DisplayText state and driven by DoAction in Update.
    /// </summary>
    ActionShowText m_ActionShowText = null;

    void Start()
    {
        // Get Item
        m_Background = GameObject.Find("Background");
        m_Box = GameObject.Find("Box");
        m_Eyes = GameObject.Find("BoxEyes");
        m_Halo = GameObject.Find("Halo");
        m_FadeToBlack = GameObject.Find("FadeToBlack");

        m_HaloGuiTex = m_Halo.guiTexture;
        m_FadeGuiTex = m_FadeToBlack.guiTexture;

        // The colours are captured before anything is changed, so each fade starts from the alpha
        // set on the scene's GUITextures.
        m_FadeCol = m_FadeGuiTex.color;
        m_FadeBoxCol = m_Box.guiTexture.color;

        // Adapt to iPad 
        m_Background.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Background.guiTexture.pixelInset);
        m_Box.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Box.guiTexture.pixelInset);
        m_Eyes.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Eyes.guiTexture.pixelInset);
        m_Halo.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Halo.guiTexture.pixelInset);
        m_FadeToBlack.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_FadeToBlack.guiTexture.pixelInset);

        // Disable Eyes & Halo & FadeToBlack
        m_Eyes.guiTexture.enabled = false;
        m_Halo.guiTexture.enabled = false;
        m_FadeGuiTex.enabled = false;

        // Get Tex
        m_ForestTex1 = GameObject.Find("Forest").guiTexture.texture as Texture2D;

        // Create
        m_ForestRect1 = new Rect(0, GUIUtil.IpadScreen.y - m_ForestTex1.height + 1, m_ForestTex1.width, m_ForestTex1.height);

        // The Start state waits one second from this moment before the forest starts moving.
        m_TimeStart = Time.time;

        ScMenuLevel2.StartChapterMusic();
    }

    public void Update()
    {
        // Check State
        switch (m_CurState)
        {
            case State.Start:
                {
                    if (Time.time > m_TimeStart + 1)
                    {
                        m_CurState = State.ForestMove;
                        m_TimeStart = Time.time;
                    }
                    break;
                }

            case State.ForestMove:
                {
                    if (Time.time > m_TimeStart + m_ForestMoveDuration)
                    {
                        // Display Halo
                        m_Halo.guiTexture.enabled = true;
                        // The halo is enabled at alpha 0 so the fade-in starts fully transparent.
                        Color halocol = m_HaloGuiTex.color;
                        halocol.a = 0;
                        m_HaloGuiTex.color = halocol;

                        m_CurState = State.HaloAppears;
                        m_TimeStart = Time.time;
                    }
                    break;
                }

            case State.HaloAppears:
                {
                    // Fade In Halo
                    Color halocol = m_HaloGuiTex.color;
                    // Adds 1 / 0.25 = 4 alpha per second, so alpha is close to 1 when the 0.25 s
                    // timer ends.
                    halocol.a += 1 / m_HaloAppearsDuration * Time.deltaTime;
                    m_HaloGuiTex.color = halocol;

                    if (Time.time > m_TimeStart + m_HaloAppearsDuration)
                    {
                        m_CurState = State.EyesAppears;
                        m_TimeStart = Time.time;
                    }
                    break;
                }

            case State.EyesAppears:
                {
                    // Display Eyes
                    if (m_Eyes.guiTexture.enabled == false && Time.time > m_TimeStart + m_EyesBeforeAppearsDuration)
                    {
                        m_Eyes.guiTexture.enabled = true;
                    }
                    else
                        if (m_Eyes.guiTexture.enabled == true && Time.time > m_TimeStart + m_EyesBeforeAppearsDuration + m_EyesAppearsDuration)
                        {
                            m_Eyes.guiTexture.enabled = false;

                            m_CurState = State.DisapearBox;
                            m_TimeStart = Time.time;
                        }


                    break;
                }

            case State.DisapearBox:
                {
                    // Fade Out Box
                    m_FadeBoxCol.a -= 1 / m_BoxDisappearsDuration * Time.deltaTime;
                    m_Box.guiTexture.color = m_FadeBoxCol;
                    m_HaloGuiTex.color = m_FadeBoxCol;

                    // Checking that the box is still enabled makes this transition fire only once.
                    if (m_Box.guiTexture.enabled == true && Time.time > m_TimeStart + m_BoxDisappearsDuration)
                    {
                        // Disappear Box
                        m_Box.guiTexture.enabled = false;

                        m_CurState = State.DisplayText;
                        m_TimeStart = Time.time;
                    }
                    break;
                }

            case State.DisplayText:
                {
                    // This call needs m_ActionShowText to exist. The switch into DisplayText
                    // happens in Update, and OnGUI in the same frame creates the action before the
                    // next Update reaches this line.
                    m_ActionShowText.DoAction();

                    // Create Btn Skip
                    if (m_ButNext == null && Time.time > m_TimeStart + m_DisplaySkipBtnDelay)
                    {
                        Texture2D texPasswordSkip = Resources.Load("Images/MenuWin2/BtnSuivant") as Texture2D;
                        m_ButNext = new Button("introNext", new Vector2(0.85f, 0.8f), new Vector2(texPasswordSkip.width, texPasswordSkip.height), texPasswordSkip, null, null);
                        m_ButNext.InputDown += new Button.BtEvent(OnBtnSkipPressed);
                        ButtonMgr.getSingleton().AddBouton(m_ButNext);
                    }

                    // Without a skip press, the text runs for the full 8 s before fading out.
                    if (Time.time > m_TimeStart + m_DisplayTextDuration)
                    {
                        m_CurState = State.FadeOut;
                        m_TimeStart = Time.time;
                    }
                    break;
                }

            case State.FadeOut:
                {
                    if (m_StartFade == false)
                    {
                        m_StartFade = true;
                    }

                    // OnGUI raises the overlay alpha during this second. When the second ends, the
                    // GUITexture takes that accumulated colour and is enabled so the black remains
                    // while the level loads.
                    if (Time.time > m_TimeStart + m_FadeToBlackDuration)
                    {
                        m_CurState = State.LoadingScene;
                        m_TimeStart = Time.time;

                        // Start Fade In
                        m_FadeGuiTex.color = m_FadeCol;
                        m_FadeGuiTex.enabled = true;

                        LoadFirstLevel();
                    }
                    break;
                }

            case State.LoadingScene:
                break;
            default:
                break;
        }

        // ButtonMgr is updated in every state, so the skip button can respond once it has been
        // created.
        ButtonMgr.getSingleton().Update();
    }


    /// <summary>
    /// Draws the forest twice: once at m_ForestRect1 and once rotated 180 degrees about the screen
    /// centre, which gives an upside-down copy at the top. As ForestMove raises y, the two copies
    /// move apart. The pivot rotation is undone so later GUI drawing is unaffected. The rectangle
    /// starts with its bottom one pixel past GUIUtil.IpadScreen.y.
    /// </summary>
    void DrawForest()
    {
        // Draw Forest
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_ForestRect1), m_ForestTex1);

        Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
        GUIUtility.RotateAroundPivot(180, center);
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_ForestRect1), m_ForestTex1);
        GUIUtility.RotateAroundPivot(-180, center);
    }

    void DrawFadeToBlack()
    {
        Color old = GUI.color;
        // Runs on every FadeOut OnGUI pass and adds deltaTime / 1 s to the alpha each time.
        // GUI.color is restored afterwards.
        m_FadeCol.a += 1 / m_FadeToBlackDuration * Time.deltaTime;
        GUI.color = m_FadeCol;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_FadeGuiTex.texture);
        GUI.color = old;
    }

    /// <summary>
    /// Jumps straight to FadeOut with a fresh timer, which cuts the remaining text time.
    /// </summary>
    void OnBtnSkipPressed()
    {
        m_CurState = State.FadeOut;
        m_TimeStart = Time.time;
    }

    protected override void OnGUI()
    {
        base.OnGUI();

        // The forest is drawn in every state except LoadingScene.
        if (m_CurState != State.LoadingScene)
        {
            DrawForest();
        }

        // Check Draw
        switch (m_CurState)
        {
            case State.Start:
                break;

            case State.ForestMove:
                {
                    // Move Forest
                    m_ForestRect1.y += m_ForestTex1.height * 0.3f / m_ForestMoveDuration * Time.deltaTime;
                    break;
                }

            case State.HaloAppears:
                break;
            case State.EyesAppears:
                break;

            case State.DisplayText:
                {
                    if (m_ActionShowText == null)
                    {
                        // The rectangle is sized from the string measured in the title font,
                        // centred horizontally, with its centre a quarter of the way down the
                        // reference screen.
                        string whyNeed = TextMgr.Get("Goal.YouMust");
                        GUI.skin.font = FontMgr.GetFontTitle(3).font;
                        Vector2 size = GUIUtil.AdaptScreenToIpad(GUIUtil.MeasureString(whyNeed));
                        Rect rectangle = new Rect(GUIUtil.IpadScreen.x / 2 - size.x / 2, GUIUtil.IpadScreen.y / 4 - size.y / 2, size.x, size.y);

                        m_ActionShowText = new ActionShowText(rectangle, FontMgr.Type.Title, 3, "Goal.YouMust", m_DisplayTextDuration, Color.black, true);
                        // The text types at 20 letters per second. The action is started once and
                        // redrawn on every pass.
                        m_ActionShowText.m_NbLetterPerSec = 20;
                        m_ActionShowText.m_CenterInRect = false;
                        m_ActionShowText.StartAction();
                    }
                    m_ActionShowText.OnGUI();

                    // Buttons are drawn only in this state.
                    ButtonMgr.getSingleton().BtMgrOnGUI();
                    break;
                }

            case State.FadeOut:
                {
                    if (m_StartFade == true)
                    {
                        DrawFadeToBlack();
                    }
                    break;
                }

            default:
                break;
        }


    }

    /// <summary>
    /// Prepares chapter 0 and sub-level (0, 0), sets ScMenuLevel as the return scene and loads
    /// MathPlay. It is called once, when the fade ends.
    /// </summary>
    void LoadFirstLevel()
    {
        MthChapterBk.GetInstance().Start();
        // Prepare ALL
        ScMenuChap_DB2.StartChapter_LL(0); ;

        // Load level 1-1
        ScInfoMgr.m_LevelToLoad = MthLevelBk.GetSubLevelFilename(0, 0);
        ScBase.m_SceneToLoadBackOnReturn = "ScMenuLevel";
        ScInfoMgr.SetChapter(0);
        LoadLevel("MathPlay", true, false);
    }
}
