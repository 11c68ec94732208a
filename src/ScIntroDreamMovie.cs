/*
 * Plays the intro movie through the attached MobileMovieTexture while a timed action series makes
 * the avatar speak two lines, then leaves the scene. Awake hooks the movie's end event and builds
 * the action manager, and Start queues a five-second wait followed by the two speech actions.
 * FixedUpdate ticks the manager and the avatar. The movie ending or a press on Skip both lead to
 * LoadFirstLevel, whose m_HasFinished guard lets only the first of them load a scene and also
 * stops further drawing.
 */
using UnityEngine;

[RequireComponent(typeof(MobileMovieTexture))]
public class ScIntroDreamMovie : ScBase
{
    public ActionMgr	m_ActionMgr;
    public GameObject   m_ButSkip;

    private MobileMovieTexture m_movieTexture;

    bool m_HasFinished = false;

    /// <summary>
    /// Static, so it is shared by every instance; LoadFirstLevel uses it to choose between starting
    /// chapter 0 directly and opening the level menu.
    /// </summary>
    public static bool m_IsLaunchedFromProfile = true;

    MthDecorAvatar	m_DecorAvatar;
    ActionSerie		m_ASerie;

    public override void Awake()
    {
        m_movieTexture = this.GetComponent<MobileMovieTexture>();
        // The end of the movie is routed into the same exit path as the Skip button.
        m_movieTexture.onFinished += OnFinished;

        // The inset is scaled once here, so the hit test in Update works on the screen-adapted
        // rectangle.
        m_ButSkip.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButSkip.guiTexture.pixelInset);

        m_ActionMgr = new ActionMgr();
        m_ActionMgr.Start();

        m_DecorAvatar = MthDecorAvatar.GetInstance();
    }

    void Start()
    {
        m_DecorAvatar.Start();

        m_ASerie = new ActionSerie();
        float _ypos = GUIUtil.IpadScreen.y - 100.0f;

        // The avatar itself is hidden while the movie plays, though its speech text is still drawn
        // in OnGUI.
        MthDecorAvatar.GetInstance().m_ShowAvatar = false;

        ActionAvatarSpeak _as = new ActionAvatarSpeak("Intro.IntroVideo", 3.0f,
                                        0.0f, _ypos,
                                        3,
                                        true, 10.0f, false);

        ActionAvatarSpeak _as2 = new ActionAvatarSpeak("Intro.IntroVideo2", 3.0f,
                                        0.0f, _ypos,
                                        3,
                                        true, 10.0f, false);

        // Queued in this order: a five-second pause, then the first line, then the second.
        m_ASerie.AddAction(new ActionWait(5.0f));
        m_ASerie.AddAction(_as);
        m_ASerie.AddAction(_as2);

        m_ASerie.StartAction();
        // The series advances only through m_ActionMgr, which FixedUpdate ticks.
        m_ActionMgr.Add(m_ASerie);
    }

    private void OnFinished(MobileMovieTexture sender)
    {
        
        Debug.Log(sender.Path + " has finished ");
        LoadFirstLevel();
    }

    public void FixedUpdate()
    {
        m_ActionMgr.FixedUpdate();
        m_DecorAvatar.FixedUpdate();
    }

    public void Update()
    {
        if ((m_ButSkip != null) && (MouseFinger.TestButtonDown(m_ButSkip.guiTexture)))
        {
            MthDecorAvatar.GetInstance().HideText();
            // Removing the series stops the remaining speech lines after a skip.
            m_ActionMgr.Remove(m_ASerie);

            LoadFirstLevel();
        }
    }

    protected override void OnGUI()
    {
        base.OnGUI();
        if (m_HasFinished) return;

        m_DecorAvatar.OnGUI();

        ActionFirstPage.DrawButtonText(m_ButSkip, "Skip",
                       ActionFirstPage.TextAlignment.Centered, 0.0f,
                       true, 3, false);
    }

    void LoadFirstLevel()
    {
        // Both the movie end and the Skip button call this, so the flag makes any second call
        // return without loading again.
        if (m_HasFinished) return;
        m_HasFinished = true;

        if ( m_IsLaunchedFromProfile )
        {
            MthChapterBk.GetInstance().Start();

            ScMenuLevel.ComputeMaxNbLevels();
            ScMenuChap_DB2.StartChapter_LL(0);
            // Targets sub-level 0 of chapter 0, matching the chapter started on the line before.
            ScInfoMgr.m_LevelToLoad = MthLevelBk.GetSubLevelFilename(0, 0);
            LoadLevel("MathPlay");
        }
        else
        {
            // For example, a stored isle index of 2 loads "ScMenuLevel3" followed by the game
            // suffix.
            LoadLevel("ScMenuLevel" + (ScMenuChapBase.GetCurrentIsleCurrentLevelDesign() + 1) + PrefMgr.m_Game_Suffix);
        }
    }
}
