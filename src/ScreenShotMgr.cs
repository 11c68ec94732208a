/*
 * Drives the game through a fixed sequence of scenes and captures a PNG in each, as a persistent
 * MonoBehaviour whose Update dispatches on m_State. Most states double as scene names: UpdateStd
 * waits m_WaitDelay seconds, captures <state>.png, advances m_State and loads the scene named by
 * the new state. Every step resets m_StartTime, so each wait counts from the previous step. The
 * chapter menu and MathPlay states take extra steps to load a player and to walk every level of
 * every chapter. Files go into one directory per language, and with m_AllLanguages set the whole
 * run repeats for each language.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ScreenShotMgr : MonoBehaviour
{
    /// <summary>
    /// States are visited in declared order by ++, and most names go to Application.LoadLevel as
    /// scene names, so reordering or renaming them changes the capture run.
    /// </summary>
    public enum State
    {
        Intro,
        ScOption,
        ScProfile2,
        ScMenuChap,
        ScMenuLevel1,
        MathPlay,
        ScVictory1,
        ScVictory5,
        ScAbout,
        Ending,

        Max
    }
    [System.NonSerialized] public bool m_AllLanguages = false;

    float m_StartTime;
    [System.NonSerialized] public State m_State = State.Intro;
    StateMathPlay m_StateMathPlay;
    int m_CurrentChapter;
    int m_CurrentLevel;
    int m_WhichDelayTutoGoal;
    float m_WaitDelay = 1.2f;
    /// <summary>
    /// Wait in seconds before each of the five captures made by UpdateTutoGoal, each counted from
    /// the previous capture.
    /// </summary>
    float[] m_DelayTutoGoal = {1.0f, 2.0f, 3.0f, 3.5f, 7.0f};
    float m_WaitDelayTuto = 2;
    string m_DirName;
    bool m_ChapterPrepared = false;

    string m_ScreenshotRootDir = "target/Screenshots";
    /// <summary>
    /// The last three digits of each name give a chapter digit and a two-digit level id; for
    /// example, Tuto120 is chapter 1, level "20".
    /// </summary>
    enum StateMathPlay
    {
        Tuto000,
        Tuto011,
        Tuto020,
        Tuto030,
        Tuto050,
        Tuto100,
        Tuto120,
        Tuto140,
        Tuto200,

        Max
    }

    public ScreenShotMgr()
    {
    }

    public static GameObject m_GOInst = null;
    /// <summary>
    /// Kept alive across scene loads, because the sequence loads a new scene at almost every step.
    /// </summary>
    void Awake()
    {
        m_GOInst = gameObject;
        DontDestroyOnLoad(m_GOInst);
    }

    /// <summary>
    /// Every run starts in English; ClearAll deletes nothing.
    /// </summary>
    void Start()
    {
        PrefMgr.ClearAll();
        StartLanguage(TextMgr.Language.English);
    }

    void StartLanguage (TextMgr.Language _Lang)
    {
        PrefMgr.SetCurrentLanguage(_Lang);
        Application.LoadLevel("Intro");
        m_StartTime = Time.time;
        m_State = State.Intro;
        m_DirName = CreateScreenshotDirectory(_Lang.ToString());
        m_ChapterPrepared = false;
    }

    /// <summary>
    /// Creates the root directory and the per-language subdirectory if they are missing, for
    /// example target/Screenshots/English.
    /// </summary>
    string CreateScreenshotDirectory(string _LangStr)
    {
        string dir = m_ScreenshotRootDir ?? (FileUtil.GetExternDataPath() + "/Screens");

        if (!Directory.Exists(dir))
            Directory.CreateDirectory(dir);

        dir = dir + "/" + _LangStr;

        if (!Directory.Exists(dir))
            Directory.CreateDirectory(dir);

        return dir;
    }

    void UpdateStd()
    {
        if(Time.time > m_StartTime + m_WaitDelay)
        {
            string fileName = m_DirName;
            fileName = fileName + "/" + m_State + ".png";
            Application.CaptureScreenshot(fileName);
            // After ScAbout this advances to Ending, which is not loaded as a scene; the Ending
            // case then waits its own delay.
            m_State++;
            if(m_State != State.Ending)
                Application.LoadLevel(m_State.ToString());
            m_StartTime = Time.time;
        }
    }

    /// <summary>
    /// Second step of the chapter menu state: it moves to ScMenuLevel1, starts chapter 0 through
    /// ScMenuChap and resets the chapter counter.
    /// </summary>
    void UpdateScMenuChap()
    {
        if (Time.time > m_StartTime + m_WaitDelay)
        {
            m_State++;
            ScMenuChap.m_Inst.StartChapter(0);
            m_CurrentChapter = 0;
            m_StartTime = Time.time;
        }
    }

    /// <summary>
    /// Takes five timed shots of the current tutorial level, named &lt;tuto&gt;_&lt;index&gt;.png.
    /// After the fifth it resets the index, moves to the next tutorial level and reloads MathPlay
    /// with the last two characters of that level's name as the level id; for example, Tuto011
    /// gives "11".
    /// </summary>
    void UpdateTutoGoal()
    {
        if(Time.time > m_StartTime + m_DelayTutoGoal[m_WhichDelayTutoGoal])
        {
            string fileName = m_DirName;
            fileName = fileName + "/" + m_StateMathPlay.ToString() + "_" + m_WhichDelayTutoGoal + ".png";
            Application.CaptureScreenshot(fileName);
            m_StartTime = Time.time;

            ++ m_WhichDelayTutoGoal;

            if (m_WhichDelayTutoGoal >= m_DelayTutoGoal.GetLength(0))
            {
                m_WhichDelayTutoGoal = 0;
                m_StateMathPlay++;
                string str = m_StateMathPlay.ToString();
                string levelId = str.Substring(str.Length - 2, 2);
                ScInfoMgr.m_LevelToLoad = levelId;
                Application.LoadLevel("MathPlay");
            }
        }
    }

    /// <summary>
    /// Tuto000 goes through the timed shots of UpdateTutoGoal; every other tutorial level gets one
    /// shot after m_WaitDelayTuto. If the next name's chapter digit differs from the current
    /// chapter, that chapter is started before MathPlay reloads. After the last tutorial level, the
    /// main state advances.
    /// </summary>
    void UpdateTuto()
    {
        if(m_StateMathPlay == StateMathPlay.Tuto000)
        {
            UpdateTutoGoal();
            return;
        }

        if(Time.time > m_StartTime + m_WaitDelayTuto)
        {
            string fileName = m_DirName;
            fileName = fileName + "/" + m_StateMathPlay + ".png";
            Application.CaptureScreenshot(fileName);
            m_StartTime = Time.time;

            m_StateMathPlay++;

            if(m_StateMathPlay == StateMathPlay.Max)
            {
                this.m_State++;
                Application.LoadLevel(m_State.ToString());
            }
            else
            {
                string str = m_StateMathPlay.ToString();
                int chapter = int.Parse(str.Substring(str.Length - 3, 1));
                if(chapter != m_CurrentChapter)
                {
                    m_CurrentChapter = chapter;
                    MthChapterMgr.StartChapter(chapter);
                    MthLevelBk.GetInstance().StartChapter(MthChapterMgr.m_ChapterCurrent.m_Pto);
                }

                string levelId = str.Substring(str.Length - 2, 2);
                ScInfoMgr.m_LevelToLoad = levelId;
                Application.LoadLevel("MathPlay");
            }
        }
    }

    string CurrentChapterAsString()
    {
        // Shown one-based with two digits, so chapter index 0 becomes "01".
        return (m_CurrentChapter + 1).ToString().PadLeft(2, '0');
    }

    string CurrentLevelAsString()
    {
        return (m_CurrentLevel + 1).ToString().PadLeft(2, '0');
    }

    /// <summary>
    /// Captures C&lt;chapter&gt;L&lt;level&gt;.png, for example C01L03 for chapter 0, level 2, then
    /// moves to the next level. Past the chapter's level count it starts the next chapter at level
    /// 0, and past the last chapter it advances the state and loads that scene. The next level's id
    /// comes from the "levelId" entry of the level data list.
    /// </summary>
    void UpdateMathPlay()
    {
        if (Time.time > m_StartTime + m_WaitDelayTuto)
        {
            string fileName = m_DirName;
            fileName = fileName + "/C" + CurrentChapterAsString() + "L" + CurrentLevelAsString() + ".png";
            Application.CaptureScreenshot(fileName);
            m_StartTime = Time.time;

            ++m_CurrentLevel;

            int iNbLevels = MthLevelBk.CountAllSubLevel();
            if(m_CurrentLevel >= iNbLevels)
            {
                ++ m_CurrentChapter;
                m_CurrentLevel = 0;
                if (m_CurrentChapter >= MthChapterBk.m_LChapterPto.Count)
                {
                    m_State++;
                    Application.LoadLevel(m_State.ToString());
                    return;
                }
                
                MthChapterMgr.StartChapter(m_CurrentChapter);
                MthLevelBk.GetInstance().StartChapter(MthChapterMgr.m_ChapterCurrent.m_Pto);
            }

            List<object> lLevels = MthLevelBk.GetInstance().GetLevelsData();
            IDictionary<string, object> dLevel = (IDictionary<string, object>)lLevels[m_CurrentLevel];
            ScInfoMgr.m_LevelToLoad = dLevel["levelId"] as string;
            Application.LoadLevel("MathPlay");
        }
    }

    void Update()
    {
        switch (m_State)
        {
            case State.Intro:
                UpdateStd();
                break;
            case State.ScOption:
                UpdateStd();
                break;
            case State.ScProfile2:
                UpdateStd();
                break;
            // Two timed steps: first load the avatar of the selected slot, set its level design
            // and capture the menu; after another delay, UpdateScMenuChap moves on.
            case State.ScMenuChap:
                if(Time.time > m_StartTime + m_WaitDelay)
                {
                    if(!m_ChapterPrepared)
                    {
                        m_ChapterPrepared = true;
                        PlPlayerMgr.LoadPlayer(ScMenuProfile2.m_Inst.m_AAvatarSlot[PrefMgr.m_SlotSelected]);
                        PlPlayerMgr.SetCurrentLevelDesign();
                        m_StartTime = Time.time;
                        string fileName = m_DirName;
                        fileName = fileName + "/" + m_State + ".png";
                        Application.CaptureScreenshot(fileName);

                    }
                    else
                    {
                        UpdateScMenuChap();
                    }
                }
                break;
            case State.ScMenuLevel1:
                // Runs on every frame in this state until UpdateStd fires. It prepares the first
                // tutorial level and resets the tutorial shot index.
                ScInfoMgr.m_LevelToLoad = "00";
                m_StateMathPlay = StateMathPlay.Tuto000;
                m_WhichDelayTutoGoal = 0;
                UpdateStd();
                break;
            case State.MathPlay:
                UpdateMathPlay();
                break;
            case State.ScVictory1:
                UpdateStd();
                break;
            case State.ScVictory5:
                UpdateStd();
                break;
            case State.ScAbout:
                UpdateStd();
                break;
            case State.Ending:
                if(Time.time > m_StartTime + m_WaitDelay)
                {
                    if(m_AllLanguages)
                    {
                        PrefMgr.NextLanguage();
                        // NextLanguage wraps to value 0 after the last language; that value is
                        // English, which ends the run.
                        if(PrefMgr.GetCurrentLanguage() == TextMgr.Language.English)
                            m_State = State.Max;
                        else StartLanguage(PrefMgr.GetCurrentLanguage());
                    }
                    else
                        m_State = State.Max; // to avoid repeat everything while waiting a screenshot or something
                }
                break;
            // Final state: nothing more happens.
            case State.Max:

                break;
        }
    }
}
