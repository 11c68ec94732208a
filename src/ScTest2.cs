/*
 * Chapter picker for a solution test that runs across scene loads, so its state lives in static
 * fields. Update rebuilds m_LChapterToTest from the toggles every frame. The Start button loads
 * the first sub-level of the first chosen chapter in the MathPlay scene. Next moves through the
 * chosen chapters and returns to the ScTest2 scene after the last one. Result lines in
 * m_TestResult are listed in a scroll view and can be exported as XML.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScTest2 : ScBase
{

    public static bool[] m_SelectedChap;
    public static int m_ActualIndex = 0;
    public static ScTest.TestResult m_TestResult = new ScTest.TestResult();
    public static List<int> m_LChapterToTest = new List<int>();
    public static bool TestSolutions = false;

    void Start()
    {
        // Init runs only while m_ActualIndex is 0. After Next has moved past the last chapter,
        // reloading this scene keeps the earlier toggles and results.
        if (m_ActualIndex == 0)
        {
            Init();
        }
    }
    public void Init()
    {
        PrefMgr.EnsureLoaded();
        ScIntro.AwakeAllMgr();
        PrefMgr.TogglePracticeLevelDesign();
        MthChapterBk.GetInstance().Start();

        m_SelectedChap = new bool[MthChapterBk.GetNbChapter()];

        for (int i = 0; i < m_SelectedChap.Length; i++)
        {
            m_SelectedChap[i] = false;
        }
    }
    public Vector2 m_ScrollPos = new Vector2(0, 0);

    public void Update()
    {
        m_LChapterToTest.Clear();
        for (int i = 0; i < m_SelectedChap.Length;i++)
        {
            if (m_SelectedChap[i])
                m_LChapterToTest.Add(i);
        }
    }
    public static void Next()
    {
        // Moving past the last chosen chapter reloads this scene instead of starting another
        // chapter.
        m_ActualIndex++;
        if (m_ActualIndex < m_LChapterToTest.Count)
        {
            ScMenuChap.StartChapter_LL(m_LChapterToTest[m_ActualIndex]);
            ScInfoMgr.m_LevelToLoad = MthLevelBk.GetSubLevelFilename(0,0);
            if (ScInfoMgr.m_LevelToLoad != null)
            {
                Application.LoadLevel("MathPlay");
            }
        }
        else
        {
            Application.LoadLevel("ScTest2");
        }
    }
    protected override void OnGUI()
    {
        for (int i = 0; i < m_SelectedChap.Length; i++)
        {
            Rect Select = new Rect(50, 50 + i * 40, 150, 30);
            m_SelectedChap[i] = GUI.Toggle(GUIUtil.AdaptToScreenR(Select), m_SelectedChap[i], "Chapter " + (i + 1).ToString());
        }
        Rect ButtonStart = new Rect(250, 250, 150, 40);
        // With no chapter ticked, the Start button alone is drawn disabled; GUI.enabled is set
        // back to true after it so the later controls stay usable.
        if (m_LChapterToTest.Count == 0)
        {
            GUI.enabled = false;
        }
        if (GUI.Button(GUIUtil.AdaptToScreenR(ButtonStart), "Start"))
        {
            TestSolutions = true;
            m_ActualIndex = 0;
            m_TestResult.m_ResultTestInfo.Clear();
            MthLevelRecorder.InputInfoReader.m_SolutionTester = true;
            ScMenuChap.StartChapter_LL(m_LChapterToTest[m_ActualIndex]);
            ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;

            ScInfoMgr.m_LevelToLoad = MthLevelBk.GetSubLevelFilename(0, 0);
            if (ScInfoMgr.m_LevelToLoad != null)
            {
                 Application.LoadLevel("MathPlay");
            }
        }
        GUI.enabled = true;

        // The content height grows by 40 per result line plus one extra row, so 5 lines give 240
        // before screen adaptation.
        Rect TestResult = new Rect(500, 50, 500, (m_TestResult.m_ResultTestInfo.Count + 1) * 40);
        Rect ScroolView = new Rect(500, 50, 400, 400);

        m_ScrollPos = GUI.BeginScrollView(GUIUtil.AdaptToScreenR(ScroolView), m_ScrollPos, GUIUtil.AdaptToScreenR(TestResult));
        for (int i = 0; i < m_TestResult.m_ResultTestInfo.Count; i++)
        {
            Rect Row = new Rect(500, 50 + i * 40, 400, 40);
            GUI.Label(GUIUtil.AdaptToScreenR(Row), m_TestResult.m_ResultTestInfo[i].ToString());   
        }
        GUI.EndScrollView();

        if (m_TestResult.m_ResultTestInfo.Count > 0)
        {
            Rect ExportButton = new Rect(550, 20, 120, 20);
            if (GUI.Button(GUIUtil.AdaptToScreenR(ExportButton), "Export"))
            {
                Export();
            }
        }
    }

    public void Export()
    {
        // Writes the result lines as XML to Target/SolutionTest.xml, one folder above the external
        // data path.
        FileUtil.SerializeXml(m_TestResult.m_ResultTestInfo, FileUtil.GetExternDataPath() + "/../Target/SolutionTest.xml");
    }
   
}
