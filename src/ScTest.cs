/*
 * Runs the equation solver over the levels of ten chapters and records how often its answer
 * matches each level's best solution. Awake prepares the managers and chapter data. Start then
 * calls StartTest, which loads every sub-level, passes it to ApplyTest and writes one
 * semicolon-separated line per level, plus a percentage line per chapter, to ./Target/Test.csv.
 * ApplyTest rewrites the level equation through a fixed sequence of steps, using ApplyLEqtFunction
 * to run a small rule list until nothing changes. The per-chapter percentages are stored in
 * m_LTestsResult and drawn by OnGUI.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ScTest : MonoBehaviour
{
    /// <summary>
    /// StartTest adds one entry per run, and OnGUI reads the list every frame.
    /// </summary>
    public List<TestResult> m_LTestsResult = new List<TestResult>();
    /// <summary>
    /// Log of one test run. ToString writes the name, then the file path, then each info line, each
    /// followed by a newline.
    /// </summary>
    public class TestResult
    {
        public string m_TestName;
        public string m_FilePath;

        public List<string> m_ResultTestInfo = new List<string>();
        public override string ToString()
        {
            string TestResult = string.Empty;
            TestResult += m_TestName + "\n";
            TestResult += "Result saved to -> " + m_FilePath + "\n";
            foreach (string ResultInfo in m_ResultTestInfo)
            {
                TestResult += ResultInfo + "\n";
            }
            return TestResult;
        }
    }
    /// <summary>
    /// Static counter written into each result line. StartTest restarts it at 1 for every chapter
    /// and increments it after each sub-level.
    /// </summary>
    private static int m_LvlIndex = 0;

    void Awake()
    {
        // Unity runs Awake before Start, so the managers and chapter data are ready when StartTest
        // loads chapters.
        ScIntro.AwakeAllMgr();
        MthChapterBk.GetInstance().Start();
    }
    void Start()
    {
        StartTest();
    }
    /// <summary>
    /// Builds one result line with these fields: index and id, printed equation, reduced best
    /// solution, solver answer, and TRUE or FALSE. A passing level reads like "Index-&gt; 3
    /// ID-&gt; 12;&lt;equation&gt;;&lt;best&gt;;&lt;answer&gt;;TRUE;".
    /// </summary>
    public string ApplyTest(MthLevelPto _LvlPto)
    {
        string Result = string.Empty;
        List<EqtFunction> LEqtFunc = new List<EqtFunction>();

        // ApplyLEqtFunction tries these rules in this order on every pass, and the same list
        // reduces both the expected answer and the equation.
        LEqtFunc.Add(VfFunc.TrySimplifyKill1);
        LEqtFunc.Add(VfFunc.TrySimplifyXDivX);
        LEqtFunc.Add(VfFunc.TrySimplifyNXAddNX);
        LEqtFunc.Add(VfFunc.TrySimplifyNmultN);
        LEqtFunc.Add(VfFunc.TrySimplifyXminX);
        LEqtFunc.Add(VfFunc.TrySimplifyNAddN);
        LEqtFunc.Add(VfFunc.TrySimplifyKill0);


        // Solving works on the object returned by Clone; the level's own m_EqtLine is only
        // printed.
        MthCardLine Eqt = _LvlPto.m_EqtLine.Clone() as MthCardLine;
        Result += "Index-> " + m_LvlIndex.ToString() + "     ID-> " + _LvlPto.m_LevelId.ToString() + ";";
        Result += _LvlPto.m_EqtLine.Print() + ";";

        // Variable for test only
        MthCardLine BestSolution = new MthCardLine();
        // The expected answer is a line with a clone of X_CARD on the left and, on the right, a
        // clone of the level's best solution or an empty group. Both sides get the line as parent,
        // and the line is reduced with the same rules so the comparison uses its simplified form.
        MthCardGroupAdd XGpAdd = new MthCardGroupAdd(); 
        XGpAdd.Add(VfFunc.X_CARD.Clone());
        BestSolution.m_LeftSide = XGpAdd;
        BestSolution.m_RightSide = new MthCardGroupAdd();

        if (_LvlPto.m_BestSolution != null)
        {
            BestSolution.m_RightSide = (MthCardGroupBase)_LvlPto.m_BestSolution.Clone();
        }
        XGpAdd.m_Parent = BestSolution;
        BestSolution.m_RightSide.m_Parent = BestSolution;
        
        // Apply simplification
        ApplyLEqtFunction(ref BestSolution, LEqtFunc);

        // print best solution
        if (_LvlPto.m_BestSolution != null)
        {
            Result += BestSolution.m_RightSide.Print() + ";";
        }
        else
        {
            Result += "Pas de best solution;";
        }



        // Resolve the equation
        bool ApplyAnyFunc = false;

        // Skip if is a hole card 
        if (VfFunc.IsAnyHoleCArd(Eqt))
        {
            // Equations containing a hole card are not solved; the line ends with FALSE, which
            // StartTest counts as a failure.
            return Result + "FALSE";
        }

        int IteratEqtCount = 0;
        // Each pass applies a fixed sequence of rewrites. The loop repeats while a pass reports a
        // change and stops after 100 passes.
        do
        {
            ApplyAnyFunc = false;

            // multiply or divide by the variable x if the equation is quadratic
            int IsQuadratic = 0;
            // A result of 1 divides by X_CARD and -1 multiplies by it; any other value leaves the
            // equation unchanged.
            IsQuadratic = Eqt.IsQuadratic(MthCardBk.m_CardKey);
            if (IsQuadratic == 1)
            {
                Eqt.ApplyDiv(VfFunc.X_CARD);

            }
            else if (IsQuadratic == -1)
            {
                Eqt.ApplyMult(VfFunc.X_CARD);
            }

            MthCardFunc.DoAllSimplificationRecursiv(Eqt);
            ApplyLEqtFunction(ref Eqt, LEqtFunc);
            MthCardFunc.DoAllSimplificationRecursiv(Eqt);

            // if it is not only deno
            if (!Eqt.AllXAreDeno())
            {
                VfFunc.PutAllXOnSameSide(ref Eqt);
                ApplyLEqtFunction(ref Eqt, LEqtFunc);

                bool TryAgainWithNeed = true;

                // Factorising is retried until TryFactorise reports no change, with the rule list
                // run after each attempt.
                while (TryAgainWithNeed)
                {
                    TryAgainWithNeed = VfFunc.TryFactorise(ref Eqt);
                    ApplyLEqtFunction(ref Eqt, LEqtFunc);
                }

                MthCardFunc.DoAllSimplificationRecursiv(Eqt);
                ApplyLEqtFunction(ref Eqt, LEqtFunc);
                MthCardFunc.DoAllSimplificationRecursiv(Eqt);

                IsQuadratic = Eqt.IsQuadratic(MthCardBk.m_CardKey);
                 if (IsQuadratic == 1)
                 {
                     Eqt.ApplyDiv(VfFunc.X_CARD);
                 }
                 else if (IsQuadratic == -1)
                 {
                     Eqt.ApplyMult(VfFunc.X_CARD);
                 }
                 MthCardFunc.DoAllSimplificationRecursiv(Eqt);
                 ApplyLEqtFunction(ref Eqt, LEqtFunc);
                 MthCardFunc.DoAllSimplificationRecursiv(Eqt);

                // When FreeXWithDev returns true, brackets are simplified until nothing changes,
                // the equation is developed, and brackets are simplified again.
                if (VfFunc.FreeXWithDev(Eqt))
                {
                    TryAgainWithNeed = true;

                    while (TryAgainWithNeed)
                    {
                        TryAgainWithNeed = VfFunc.TrySimplifyBracket(ref Eqt);
                    }
                    MthCardFunc.DoAllSimplificationRecursiv(Eqt);
                    VfFunc.TryDevelop(ref Eqt);
                    MthCardFunc.DoAllSimplificationRecursiv(Eqt);
                    TryAgainWithNeed = true;
                    while (TryAgainWithNeed)
                    {
                        TryAgainWithNeed = VfFunc.TrySimplifyBracket(ref Eqt);
                    }
                }
            }


            ApplyLEqtFunction(ref Eqt, LEqtFunc);

            // Multiply by all Xden

            List<MthCardBase> LAllDeno = VfFunc.GetAllXDen(Eqt);
            // Each entry is checked again just before it is used, because the multiplications
            // inside this loop change Eqt.
            for (int NumDeno = 0; NumDeno < LAllDeno.Count; NumDeno++)
            {
                if (LAllDeno[NumDeno].IsDeno())
                {
                    if (Eqt.ContainCardRecurs(LAllDeno[NumDeno]))
                    {
                        Eqt.ApplyMult(LAllDeno[NumDeno]);
                        MthCardFunc.DoAllSimplificationRecursiv(Eqt);
                        ApplyLEqtFunction(ref Eqt, LEqtFunc);
                        MthCardFunc.DoAllSimplificationRecursiv(Eqt);
                    }
                }
            }


            MthCardFunc.DoAllSimplificationRecursiv(Eqt);
            ApplyLEqtFunction(ref Eqt, LEqtFunc);
            MthCardFunc.DoAllSimplificationRecursiv(Eqt);

            // Put all X on the same side
            VfFunc.IsolateX(ref Eqt);

            MthCardFunc.DoAllSimplificationRecursiv(Eqt);
            ApplyLEqtFunction(ref Eqt, LEqtFunc);
            MthCardFunc.DoAllSimplificationRecursiv(Eqt);

            // Free all X

            bool TestAgain = false;
            ApplyLEqtFunction(ref Eqt, LEqtFunc);

            // FreeX returns true when it changed the equation. It is then retried after
            // simplification, up to 30 more times.
            TestAgain = VfFunc.FreeX(ref Eqt);

            if (TestAgain)
            {
                ApplyAnyFunc = true;
            }
            int SubFreeLoop = 0;
            while (TestAgain && SubFreeLoop < 30)
            {
                MthCardFunc.DoAllSimplificationRecursiv(Eqt);
                ApplyLEqtFunction(ref Eqt, LEqtFunc);

                TestAgain = VfFunc.FreeX(ref Eqt);
                SubFreeLoop++;
            }

            if (SubFreeLoop >= 30)
            {
                // Hitting the 30-try cap sets the counter to 101 and leaves the loop, so the check
                // after the loop reports the equation as unsolvable.
                IteratEqtCount = 101;
                break;
            }

            // Call the explosion method
            VfFunc.ExploseAllCreateCard(ref Eqt);
            ApplyLEqtFunction(ref Eqt, LEqtFunc);
            MthCardFunc.DoAllSimplificationRecursiv(Eqt);

            // Update Bracket
            VfFunc.UpdateBracket(ref Eqt);

            // Simplify brackets
            bool TryAgainBracket = true;

            while (TryAgainBracket)
            {
                // Each successful bracket simplification marks the pass as having made progress.
                TryAgainBracket = VfFunc.TrySimplifyBracket(ref Eqt);

                if (TryAgainBracket)
                {
                    ApplyAnyFunc = true;
                }
            }
            MthCardFunc.DoAllSimplificationRecursiv(Eqt);

            // Put all X on the same side
            if (VfFunc.PutAllXOnSameSide(ref Eqt))
            {
                ApplyAnyFunc = true;
            }

            // Apply others functions
            if (ApplyLEqtFunction(ref Eqt, LEqtFunc))
            {
                ApplyAnyFunc = true;
            }



            // Factorise
            if (VfFunc.TryFactorise(ref Eqt))
            {
                ApplyAnyFunc = true;
            }

            // Develop
            if (!ApplyAnyFunc)
            {
                ApplyAnyFunc = VfFunc.TryDevelop(ref Eqt);
            }

            // Put all X on the same side
            if (!ApplyAnyFunc)
            {
                if (VfFunc.PutAllXOnSameSide(ref Eqt))
                {
                    ApplyAnyFunc = true;
                }
            }

            // explose Denominateur
            if (!ApplyAnyFunc)
            {
                // When exactly one card matching m_CardKey is counted and its m_IsRecto is false,
                // both sides are multiplied by -1. This step does not set ApplyAnyFunc by itself.
                List<MthCardBase> LDen = new List<MthCardBase>();
                Eqt.CountCard(LDen, MthCardBk.m_CardKey, false);
                if (LDen.Count == 1)
                {
                    if (!LDen[0].m_IsRecto)
                    {

                        Eqt.m_LeftSide.ApplyMult(new MthCardEltNum(-1, RlRuleMgr.PreferedCardType));
                        Eqt.m_RightSide.ApplyMult(new MthCardEltNum(-1, RlRuleMgr.PreferedCardType));
                    }
                }
            }

            MthCardFunc.DoAllSimplificationRecursiv(Eqt);
            if (ApplyLEqtFunction(ref Eqt, LEqtFunc))
            {
                ApplyAnyFunc = true;
            }

            IteratEqtCount++;
        }
        while (ApplyAnyFunc && IteratEqtCount < 100);

        int SidCountLeft = 0;
        Eqt.m_LeftSide.CountCard(ref SidCountLeft, MthCardBk.m_CardKey, false);
        int SidCountRight = 0;
        Eqt.m_RightSide.CountCard(ref SidCountRight, MthCardBk.m_CardKey, false);
        // The answer is the side with fewer cards matching m_CardKey, and a tie picks the left
        // side. For example, counts of 1 on the left and 0 on the right select the right side.
        MthCardBase ResultCard = ((SidCountLeft > SidCountRight) ? Eqt.m_RightSide : Eqt.m_LeftSide);

        // An unsolvable result gets no semicolon, and TRUE or FALSE is still appended after it
        // when a best solution exists.
        if (IteratEqtCount >= 100)
        {
            Result += "UNSOLVABLE EQUATION";
        }
        else
        {
            Result += ResultCard.Print() + ";";
        }
        if (_LvlPto.m_BestSolution != null)
        {
            // Any comparison result other than DifferentValue counts as a match.
            if (ResultCard.CompareAbsoluteValue(BestSolution.m_RightSide) != MthCardBase.ComparedAbsoluteValue.DifferentValue)
            {
                Result += "TRUE;";
            }
            else
            {
                Result += "FALSE;";
                ResultCard.CompareAbsoluteValue(BestSolution.m_RightSide);
            }
        }
        return Result;
    }

   

    /// <summary>
    /// Rules take the line by reference, so they can replace it as well as edit it. Callers treat a
    /// true return as "the equation changed".
    /// </summary>
    public delegate bool EqtFunction(ref MthCardLine _mcl);

    /// <summary>
    /// Runs every rule in list order, pass after pass, until a pass in which no rule fires, with a
    /// cap of 50 passes and a Debug.Log message when the cap is reached. It returns true if any
    /// rule fired in any pass, which callers use to mark their own pass as having made progress.
    /// </summary>
    public bool ApplyLEqtFunction(ref MthCardLine _Eqt, List<EqtFunction> _LEqtFunction)
    {
        bool ApplyAnyFunc = false;
        bool ApplyAtLeastOneFunc = false;
        int iterat = 0;
        do
        {
            ApplyAnyFunc = false;
            foreach (EqtFunction EqtFunc in _LEqtFunction)
            {
                if (EqtFunc(ref _Eqt))
                {
                    ApplyAnyFunc = true;
                    ApplyAtLeastOneFunc = true;
                }
            }
            iterat++;
        }
        while (ApplyAnyFunc && iterat < 50);

        if (iterat >= 50)
        {
            Debug.Log("Failed solving equation : " + _Eqt.Print());
        }
        return ApplyAtLeastOneFunc;
    }


    public void StartTest()
    {
        m_LvlIndex = 0;
        TestResult LogTestResult = new TestResult();
        LogTestResult.m_TestName = "--Test Equation Solver--";
        LogTestResult.m_FilePath = ".//Target//Test.csv";

        List<string> AllResult = new List<string>();

        // Clear Text
        FileUtil.SaveTxtInFile(string.Empty, "./Target/Test.csv", false);

        for (int Chap = 0; Chap < 10; Chap++)
        {
            // Called once per chapter, before that chapter is started.
            PrefMgr.TogglePlayLevelDesign();
            ScMenuChap.StartChapter_LL(Chap);
            AllResult.Add("Chapitre -> " + (Chap + 1).ToString() + " (Classique) :");
            List<bool> LPercent = new List<bool>();

            m_LvlIndex = 1;
            foreach (MthLevelBk.LevelInfo LvlInfo in MthLevelBk.GetInstance().m_LevelInfo)
            {
                foreach (MthLevelBk.SubLevelInfo SubLvlInfo in LvlInfo.m_LSubLevelInfo)
                {
                    AllResult.Add(ApplyTest(MthLevelBk.GetInstance().LoadLevelById(SubLvlInfo.m_Name, true)));
                    // A level counts as passed when its line contains TRUE anywhere.
                    if (AllResult[AllResult.Count - 1].Contains("TRUE"))
                    {
                        LPercent.Add(true);
                    }
                    else
                    {
                        LPercent.Add(false);
                    }

                    m_LvlIndex++;
                }
            }
            int NbT = 0;
            foreach (bool IsTrue in LPercent)
            {
                if (IsTrue)
                {
                    NbT++;
                }
            }
            // The division is done on integers before conversion to float, so the fraction is
            // dropped: 7 passes out of 9 give 700 / 9 = 77, shown as "77% TRUE".
            float Percent = NbT * 100 / LPercent.Count;
            AllResult.Add("Result;--;--;--;" + Percent.ToString() + "% TRUE");
            LogTestResult.m_ResultTestInfo.Add("Chapitre " + (Chap + 1).ToString() + " Resultat -> " + Percent.ToString() + "% TRUE");
        }



        FileUtil.AppendLinesToFile(AllResult, "./Target/Test.csv", false);

        m_LTestsResult.Add(LogTestResult);
    }
  

    void OnGUI()
    {
        foreach (TestResult TestResult in m_LTestsResult)
        {
            // Every stored result is drawn in the same 500 by 500 rectangle at 50, 50.
            GUI.Label(new Rect(50, 50, 500, 500), TestResult.ToString());
        }
    }
}
