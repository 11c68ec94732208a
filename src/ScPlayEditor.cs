/*
 * Runs a level in an editor mode and gives a debug panel for testing the equation simplifier.
 * ScAwake starts the managers if Intro did not, loads a fixed sublevel and creates the
 * verification manager. ScStart adds a rubber button that toggles card destruction. Each frame,
 * ScUpdate updates the level and handles back and hint clicks, and ScOnGUI draws the level plus,
 * in debug editor mode, toggles for solver steps and rules. TestRuleApply reads those toggles,
 * rewrites the current equation in up to 10 passes, then solves a copy and logs how it compares
 * with the level's best solution.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScPlayEditor : ScPlayBase
{
    #region PUBLIC FILEDS #################################################

    /// <summary>
    /// ApplyLEqtFunc treats a true return as the function having changed the equation, and keeps
    /// looping while any function returns true.
    /// </summary>
    public delegate bool EqtFunction(ref MthCardLine _mcl);

    // SolverTest ################################
    public string       m_LevelToLoad = string.Empty;
    public string       m_ChapterToLoad = string.Empty;
    
    public bool         m_SolverDebug;
    public bool         m_InputDebug;
    public bool         m_HistDebug;

    public bool         AllSteps = true;
    public bool         AllRules = true;
    /// <summary>
    /// Nine flags matched by index to m_StepName; flag i enables step i in TestRuleApply, and index
    /// 8 lets its outer loop repeat.
    /// </summary>
    private bool[]      m_Steps;    
    /// <summary>
    /// Eight flags matched by index to m_RuleName; each one decides whether its VfFunc.TrySimplify
    /// function joins the list built in TestRuleApply.
    /// </summary>
    private bool[]      m_RulesSimplify;
    private string[]    m_RuleName;
    private string[]    m_StepName;

    /// <summary>
    /// Reference solution of the loaded level; TestRuleApply compares against it only when it is
    /// not null, and each LOAD Lvl press clears it first.
    /// </summary>
    public MthCardGroupAdd m_BestSolution = null;
    public float MyTimer = 0f;
    /// <summary>
    /// Passes made by TestRuleApply; reset to 0 at its start and capped at 10.
    /// </summary>
    public int m_NbrLoop = 0;
    public int m_NbrLoop2 = 0;

    public MthCardPto.CardType m_EqtPtoCdType = MthCardPto.CardType.Transparent;

    public Button m_BtRubber = null;
    /// <summary>
    /// Time accumulated while destruction is on; it drives the button's sine pulse and is reset to
    /// 0 when destruction is switched off.
    /// </summary>
    public float m_TimerRubber;

    public Texture2D    m_txtRubber;
    public Texture2D    m_txtRubberGreyed;

    public VfVerifMg m_VerifMgr = null;
    public ActionEncircleEq m_ActEn = null;

    #endregion ############################################################

    #region PUBLIC METHODS ################################################

    /// <summary>
    /// Every step and rule starts enabled, matching AllSteps and AllRules being true; the name
    /// arrays must keep the same order as the checks in TestRuleApply.
    /// </summary>
    public ScPlayEditor()
    {
        m_Steps = new bool[9];
        m_StepName = new string[9];
        for (int i = 0 ; i < m_Steps.Length ; ++i)
            m_Steps[i] = true;

        m_RulesSimplify = new bool[8];
        for (int i = 0 ; i < m_RulesSimplify.Length ; ++i)
            m_RulesSimplify[i] = true; 
        
        m_RuleName = new string[8];
        m_RuleName[0] = "Kill1";
        m_RuleName[1] = "XDivX";
        m_RuleName[2] = "NXAddNX"; 
        m_RuleName[3] = "NMultN";
        m_RuleName[4] = "XminX";
        m_RuleName[5] = "NAddN";
        m_RuleName[6] = "Kill0";
        m_RuleName[7] = "Bracket";


        m_StepName[0] = "IsQuadratic";
        m_StepName[1] = "AllXDeno";
        m_StepName[2] = "ApplyEqtFunc";
        m_StepName[3] = "IsolateX";
        m_StepName[4] = "DoAllSimp";
        m_StepName[5] = "FreeX";
        m_StepName[6] = "AllXOnSameSide";
        m_StepName[7] = "Factorise";
        m_StepName[8] = "Loop";

        // This is a static flag, so setting it here affects every MthCardLineHist user, not just
        // this scene.
        MthCardLineHist.m_CheckLine = false;
    }

    #endregion ############################################################

    public override void ScAwake()
    {
        // Started without Intro: the managers and the card bank, as the menus start them.
        if (!ScIntro.m_WasAwaken)
        {
            GOAllMgr.Create();
            ScIntro.AwakeAllMgr();
        }
        PrefMgr.TogglePlayLevelDesign();
        ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Editor;

        base.ScAwake();

        MthChapterBk.GetInstance().Start();

        // The level opened at start is fixed: chapter 4 is started first, then the file name of
        // sublevel 1 at difficulty 0 is fetched and loaded.
        int chapterId = 4;
        int sublevelId = 1;                
        int difficultyId = 0;

        ScMenuChap.StartChapter_LL(chapterId);        

        ScInfoMgr.m_LevelToLoad = MthLevelBk.GetSubLevelFilename(sublevelId, difficultyId);
        m_LvlInstance.Start(ScInfoMgr.m_LevelToLoad);

        MthCardBk.FlushAllTexture();

        m_GamingStatMrg.NotifyLevelStart(m_LvlInstance);

        m_CurrentLevelStringId = ScInfoMgr.m_LevelToLoad;

        m_VerifMgr = new VfVerifMg();

        // ScStart sizes the rubber button from m_txtRubber, so these textures must be loaded here
        // before ScStart runs.
        m_txtRubber = Resources.Load("Images/Fx/Rubber") as Texture2D;
        m_txtRubberGreyed = Resources.Load("Images/Fx/RubberGrey") as Texture2D;
    }

    public override void ScStart()
    {
        base.ScStart();
        // Back leads to Intro, as HandleGUIButtonClicks says (the base's back button has no scene).
        CreateScBackButton("Intro");

        // Turns off m_Auto for every rule of the level prototype.
        foreach ( RlRuleMgr.RuleInfo dic in m_LvlInstance.m_Pto.m_LRule)
            dic.m_Auto = false;

        m_ActionMgr.Add(new ActionComputeDeckFromEq(this));
        MthCardLineHist.m_Activated = false;

        // The button is sized from the coloured texture but starts showing the greyed one.
        m_BtRubber = new Button("Rubber", new Vector2(0.1f, 0.85f), new Vector2(m_txtRubber.width, m_txtRubber.height), m_txtRubberGreyed, m_txtRubberGreyed, (Texture2D)null);
        ButtonMgr.getSingleton().AddBouton(m_BtRubber);

        m_BtRubber.InputDown += () =>
        {
            // Flips the shared static flag; the texture follows it, and the timer reset makes the
            // next pulse start again from sin(0).
            RlRuleCardDestruction.m_CardDestructionActivated = !RlRuleCardDestruction.m_CardDestructionActivated;
            if (RlRuleCardDestruction.m_CardDestructionActivated)
                m_BtRubber.m_Texture = m_txtRubber;
            else
            {
                m_BtRubber.m_Texture = m_txtRubberGreyed;
                m_TimerRubber = 0f;
            }
        };

        m_BtRubber.BTUpdate += () =>
        {
            if (RlRuleCardDestruction.m_CardDestructionActivated)
            {
                m_TimerRubber += Time.deltaTime;
                // The sine term is added to the scale every frame rather than set, so the scale
                // swings around its value at activation; at a timer of about 0.157 s, sin(1.57) is
                // about 1 and the step adds 0.05.
                m_BtRubber.m_Scale.x += Mathf.Sin(m_TimerRubber * 10f) * 0.05f;
                m_BtRubber.m_Scale.y = m_BtRubber.m_Scale.x;
            }
            else
                m_BtRubber.m_Scale.y = m_BtRubber.m_Scale.x = 1f;
        };
    }

    /// <summary>
    /// Handler meant for the BtKillCard update: on input release over a card, it destroys that card
    /// alone, unsubscribes itself and unblocks input; the break means only the first card hit is
    /// destroyed.
    /// </summary>
    public void KillUp()
    {
        //Test tous les eventuelle button a supprimer
        List<MthCardBase> ToKill = m_LvlInstance.GetEqtLine().GetEqCard();
        foreach (MthCardBase card in ToKill)
        {
            if (MouseFingerAdv.InputButtonUp(card.GetVisibleCardRect()))
            {
                RlRuleCardDestruction Rdest = new RlRuleCardDestruction();
                List<MthCardBase> LLittleDel = new List<MthCardBase>();
                LLittleDel.Add(card);
                Rdest.ApplyRule(m_LvlInstance.GetEqtLine(), LLittleDel, false);
                ButtonMgr.getSingleton().GetBt("BtKillCard").BTUpdate -= KillUp;
                m_LvlInstance.m_BlockInput = false;
                break;
            }
        }      
    }
        

    /// <summary>
    /// Runs the whole list repeatedly until one full pass has no function returning true, and
    /// returns true if any function applied at least once. For example, if a rule applies in pass 1
    /// and none apply in pass 2, it stops and returns true. An empty list returns false. There is
    /// no pass limit, so it ends only when the functions stop reporting changes.
    /// </summary>
    public bool ApplyLEqtFunc(ref MthCardLine _Eqt, List<EqtFunction> _LEqtFunction)
    {
        bool AtLeastOneDone = false;
        bool FirstApply = false;
        do
        {
            AtLeastOneDone = false;
            foreach (EqtFunction MyFunc in _LEqtFunction)
            {
                if (MyFunc(ref _Eqt))
                {
                    AtLeastOneDone = true;
                    FirstApply = true;
                }
            }
        } while (AtLeastOneDone);
        return FirstApply;
    }
    
    /// <summary>
    /// Depth-first walk that logs every MthCardEltCpx element, recursing into each element that is
    /// a group.
    /// </summary>
    public void printCpx(MthCardGroupBase _gp)
    {
        for (int i = 0; i < _gp.m_LEqtGroupElt.Count; i++)
        {
            if (_gp.m_LEqtGroupElt[i].m_Value is MthCardEltCpx)
                Debug.Log("CdCpx : " + _gp.m_LEqtGroupElt[i].m_Value.Print());
            if (_gp.m_LEqtGroupElt[i].m_Value.IsAGroup())
                this.printCpx(_gp.m_LEqtGroupElt[i].m_Value as MthCardGroupBase);
        }
    }
    
    public void TestRuleApply()
    {
        MthCardLine MyEquation = m_LvlInstance.GetEqtLine();
        Debug.Log("Player : " + MyEquation.Print()); 

        List<EqtFunction> LEqtFunction = new List<EqtFunction>();
        // The list order is fixed here, from Kill1 to Bracket, and each pass of ApplyLEqtFunc
        // calls the functions in this order.
        if ( m_RulesSimplify[0] )
            LEqtFunction.Add(VfFunc.TrySimplifyKill1);
        if ( m_RulesSimplify[1] )
            LEqtFunction.Add(VfFunc.TrySimplifyXDivX);
        if ( m_RulesSimplify[2] )
            LEqtFunction.Add(VfFunc.TrySimplifyNXAddNX);
        if ( m_RulesSimplify[3] )
            LEqtFunction.Add(VfFunc.TrySimplifyNmultN);
        if ( m_RulesSimplify[4] )
            LEqtFunction.Add(VfFunc.TrySimplifyXminX);
        if ( m_RulesSimplify[5] )
            LEqtFunction.Add(VfFunc.TrySimplifyNAddN);
        if ( m_RulesSimplify[6] )
            LEqtFunction.Add(VfFunc.TrySimplifyKill0);
        if ( m_RulesSimplify[7] )
            LEqtFunction.Add(VfFunc.TrySimplifyBracket);

        bool loop = false;
        m_NbrLoop = 0;
        do
        {            
            int PosOrNeg = 0;
            loop = false;
            //IsQuadraticEquation
            if ( m_Steps[0] )
            {
                // A result of 1 divides both sides by X and -1 multiplies them by X; any other
                // value leaves the equation as it is.
                PosOrNeg = MyEquation.IsQuadratic(MthCardBk.m_CardKey);
                if (PosOrNeg == 1)
                    MyEquation.ApplyDiv(VfFunc.X_CARD);
                else if ( PosOrNeg == -1)
                    MyEquation.ApplyMult(VfFunc.X_CARD);
            }            
            
            //All X are in deno
            if ( m_Steps[1] && MyEquation.AllXAreDeno() )                
            {
                // When every X is in a denominator, the X terms are gathered on one side and the
                // rules are run; multiplying by X then brings them out before a full
                // simplification.
                VfFunc.PutAllXOnSameSide(ref MyEquation);                
                ApplyLEqtFunc(ref MyEquation, LEqtFunction);
                MyEquation.ApplyMult(VfFunc.X_CARD);
                MthCardFunc.DoAllSimplificationRecursiv(MyEquation);
            }

            //Func Eqt
            if ( m_Steps[2] )
                ApplyLEqtFunc(ref MyEquation, LEqtFunction);

            //IsolateX
            if ( m_Steps[3] )
                VfFunc.IsolateX(ref MyEquation);

            //Do All Simplification
            if (m_Steps[4] )
                MthCardFunc.DoAllSimplificationRecursiv(MyEquation);
            
            //FreeX
            if ( m_Steps[5] )
            {
                bool loop2;
                
                ApplyLEqtFunc(ref MyEquation, LEqtFunction);
                // If FreeX changed the equation, it is simplified and the rules are run again. If
                // no rule applied, continue jumps to the while test with loop false, so the pass
                // ends early without steps 6 and 7 and without counting in m_NbrLoop.
                loop2 = VfFunc.FreeX(ref MyEquation);
                if ( loop2 )
                {
                    MthCardFunc.DoAllSimplificationRecursiv(MyEquation);
                    loop = ApplyLEqtFunc(ref MyEquation, LEqtFunction);
                    if ( !loop )
                        continue;
                }
            }

            // A move of X terms or a factorisation asks for another pass.
            if (m_Steps[6] && VfFunc.PutAllXOnSameSide(ref MyEquation))
                loop = true;

            if ( m_Steps[7] )
            {
                ApplyLEqtFunc(ref MyEquation, LEqtFunction);
                if (VfFunc.TryFactorise(ref MyEquation))
                    loop = true;
            }
            m_NbrLoop++;
        }
        while (loop && m_Steps[8] && m_NbrLoop < 10);

        if ( m_BestSolution != null )
        {
            // The solver gets a clone, so the equation shown to the player is left as it is; the
            // best solution is also cloned before the comparison.
            MthCardLine copy = MyEquation.Clone() as MthCardLine;
            MthCardGroupAdd s1 = VfVerifMg.EquationSolver(ref copy);
            MthCardGroupAdd good = m_BestSolution.Clone() as MthCardGroupAdd;

            MthCardBase.ComparedAbsoluteValue res1 = s1.CompareAbsoluteValue(good);
            Debug.Log("Ref Result :" + good.Print());
            Debug.Log("Player Result:" + s1.Print());
            Debug.Log("Verdict : " + res1);
        }
    }

    public override void ScUpdate()
    {
		base.ScUpdate();

		// Clears every registered button when leaving, including the rubber button.
		if( LeavingScene() ) {
			ButtonMgr.getSingleton().ClearAllBt();
        }
        m_LvlInstance.Update();
        HandleGUIButtonClicks();
    }

    public override void ScFixedUpdate()
    {
        base.ScFixedUpdate();
    }

    public override void ScOnGUI()
    {
		base.ScOnGUI();
		
		m_MthDecor.OnGUI();
		m_LvlInstance.OnGUI();
        // The action manager's GUI is hidden while the tutorial blocks.
        if (!m_TutoMgr.IsBlocking()) 
            m_ActionMgr.OnGUI();
		
		m_MthDecor.OnGUIFront();
        m_TutoMgr.OnGUI();
        
        if ( PrefMgr.m_EditorMode == PrefMgr.EditorMode.Debug )
        {
            // The toggles sit 120 units from the right edge of the reference screen, and
            // AdaptToScreenR scales them to the real screen.
            m_SolverDebug = GUI.Toggle(GUIUtil.AdaptToScreenR(new Rect(GUIUtil.IpadScreen.x - 120, 100, 100, 20)), m_SolverDebug, "SolverDebug");
            m_InputDebug = GUI.Toggle(GUIUtil.AdaptToScreenR(new Rect(GUIUtil.IpadScreen.x - 120, 140, 100, 20)), m_InputDebug, "InputDebug");
            m_HistDebug = GUI.Toggle(GUIUtil.AdaptToScreenR(new Rect(GUIUtil.IpadScreen.x - 120, 180, 100, 20)), m_HistDebug, "HistDebug");
    
            if (m_InputDebug)
                m_MouseUtil.OnGui();
   

            if (m_SolverDebug)
            {
                if (GUI.Button(GUIUtil.AdaptToScreenR(new Rect(800, 50, 100, 40)), "Run Test"))
                {
                    TestRuleApply();
                }
                m_LevelToLoad = GUI.TextField(GUIUtil.AdaptToScreenR(new Rect(150, 50, 100, 40)), m_LevelToLoad);
                m_ChapterToLoad = GUI.TextField(GUIUtil.AdaptToScreenR(new Rect(500, 50, 100, 40)), m_ChapterToLoad);

                if (GUI.Button(GUIUtil.AdaptToScreenR(new Rect(620, 50, 100, 40)), "LOAD Chpt"))
                {
                    int chapterId;
                    // Chapter text that is not a number is ignored.
                    if (int.TryParse(m_ChapterToLoad, out chapterId))
                        ScMenuChap.StartChapter_LL(chapterId);
                }


                if (GUI.Button(GUIUtil.AdaptToScreenR(new Rect(270, 50, 100, 40)), "LOAD Lvl"))
                {
                    MthLevelPto lvlPto = null;
                    m_BestSolution = null;
                    // An empty name skips loading. A failed load leaves the equation unchanged,
                    // but m_BestSolution has already been cleared.
                    if( m_LevelToLoad != string.Empty )
                        lvlPto = MthLevelBk.GetInstance().LoadLevelById(m_LevelToLoad, true);
                    if (lvlPto != null)
                    { 
                        // Replaces the last equation line of the level with the loaded one, then
                        // queues a deck rebuild from it.
                        m_LvlInstance.m_EqtLineList.m_LEqtLine[m_LvlInstance.m_EqtLineList.m_LEqtLine.Count - 1] = lvlPto.m_EqtLine;

                        m_ActionMgr.Add(new ActionComputeDeckFromEq(this));
                        if (lvlPto.m_BestSolution != null)
                            m_BestSolution = lvlPto.m_BestSolution.Clone() as MthCardGroupAdd;
                        else m_BestSolution = null;
                    }
                }

                // The label shows the value the button will set; the single toggles below can
                // still override each flag afterwards.
                if (GUI.Button(GUIUtil.AdaptToScreenR(new Rect(20, 260, 150, 30)), "All Steps to " + !AllSteps))
                {
                    AllSteps = !AllSteps;
                    for (int i = 0; i < m_Steps.Length; ++i)
                        m_Steps[i] = AllSteps;
                }
                    
                // These toggles are drawn every frame and write the user's choice back into the
                // flags.
                for (int i = 0; i < m_Steps.Length; ++i)
                    m_Steps[i] = GUI.Toggle(GUIUtil.AdaptToScreenR(new Rect(20, 300 + i * 20, 200, 20)), m_Steps[i], "Step -> " + m_StepName[i]);

                if (GUI.Button(GUIUtil.AdaptToScreenR(new Rect(20, 510, 150, 30)), "All Rules to " + !AllRules))
                {
                    AllRules = !AllRules;
                    for (int i = 0; i < m_RulesSimplify.Length; ++i)
                        m_RulesSimplify[i] = AllRules;
                }
                for (int i = 0; i < m_RulesSimplify.Length; ++i)
                    m_RulesSimplify[i] = GUI.Toggle(GUIUtil.AdaptToScreenR(new Rect(20, 550 + i * 20, 100, 20)), m_RulesSimplify[i], m_RuleName[i]);
            }        
        }        

        m_VerifMgr.OnGUI();        

        GUISelectLvl();
    }

    public override void ScOnDestroy()
    {
        base.ScOnDestroy();
    }

    protected override void OnReplayButtonClicked()
    {
        base.OnReplayButtonClicked();
        ScBase.PlayClickButtonSound();

        // Replay restarts the scene by adding a fresh ScPlayEditor to the same game object and
        // destroying this one.
        gameObject.AddComponent<ScPlayEditor>();
        Object.Destroy(this);
    }

    protected void HandleGUIButtonClicks()
    {
        if (IsUserTriggersBack())
        {
            m_GamingStatMrg.NotifyLevelQuit();
            m_TutoMgr.EndTuto();
            ScBase.PlayClickButtonSound();
            MthCardBk.FlushAllTexture();
            m_MyHistMgr.Kill();
            // ScAwake sets the type to Editor, so this goes to ScMenuLevel only if the type was
            // changed to Game after that.
            if (ScInfoMgr.m_LevelType == ScInfoMgr.LevelType.Game)
                LoadLevel("ScMenuLevel", true);
            else
                LoadLevel("Intro", true);
        }

        // Runs the hint tutorial when one is available and the hint button is released.
        if (m_TutoMgr.HasHintTuto() && MouseFinger.TestButtonUp(m_RButtonHint))
        {
            m_TutoMgr.DoHintTuto();
            ScBase.PlayClickButtonSound();
        }
    }

    public void GUISelectLvl()
    {
    }
}
