/*
 * Plays an intro slideshow of seven full-width storyboard images, showing each for three seconds,
 * and then loads the first playable sublevel; a skip button jumps straight there. Start finds the
 * images by name, sizes them and leaves only the first one active. Update advances the slides on a
 * timer, and both the timed path and the skip button load the level through LoadFirstLevel, with
 * m_IsFinished making that load happen once.
 */
using UnityEngine;

public class ScIntroDream : ScBase
{
    GameObject[] m_AStoryBoard = new GameObject[7];
    float TimeStart;
    int icurrent;
    bool m_IsFinished;
    public GameObject m_ButSkip;

	void Start ()
    {
        for (int i = 0; i < m_AStoryBoard.Length; i++)
        {
            m_AStoryBoard[i] = GameObject.Find("storyboard" + i);

            // Scales a 1024x579 reference frame to the screen width while keeping its aspect: at
            // 2048 px wide the factor is 2, the image becomes 2048x1158, and the negative
            // half-size offsets centre it on the GUITexture anchor.
            float l_factorX = (float)Screen.width / 1024;

            float l_height = 579 * l_factorX;
            m_AStoryBoard[i].guiTexture.pixelInset = new Rect(-Screen.width / 2, -l_height / 2, Screen.width, l_height);

            if (i > 0)
            {
                m_AStoryBoard[i].SetActive(false);
            }

            TimeStart = Time.time;

            icurrent = 0;
        }

        m_ButSkip.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButSkip.guiTexture.pixelInset);
	}


	public void Update ()
    {
        if (Time.time > TimeStart + 3.0f)
        {
            icurrent++;

            if (icurrent < m_AStoryBoard.Length)
            {
                m_AStoryBoard[icurrent - 1].SetActive(false);
                m_AStoryBoard[icurrent].SetActive(true);

                TimeStart = Time.time;
            }
            else if (!m_IsFinished)
            {
                LoadFirstLevel();
                m_IsFinished = true;
            }
        }

        // The skip button shares the timed path's once-only guard.
        if (!m_IsFinished && m_ButSkip != null && MouseFinger.TestButtonDown(m_ButSkip.guiTexture))
        {
            LoadFirstLevel();
            m_IsFinished = true;
        }
	}

    protected override void OnGUI()
    {
        base.OnGUI();

        ActionFirstPage.DrawButtonText(m_ButSkip, "Skip", ActionFirstPage.TextAlignment.Centered, 0, true, 3, false);// dimme
    }

    void LoadFirstLevel()
    {
        // Starts the settings and the chapter data before picking sublevel 0 of level 0 to load.
        PrefMgr.EnsureLoaded();
        MthChapterBk.GetInstance().Start();
        ScMenuChap_DB2.StartChapter_LL(0);

        ScInfoMgr.m_LevelToLoad = MthLevelBk.GetSubLevelFilename(0, 0);

        LoadLevel("MathPlay", true);
    }
}
