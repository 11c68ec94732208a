/*
 * Runs a level editor scene for an equation card game, with two modes kept in the static
 * m_EditorMode: Edition draws IMGUI fields that edit the level description held in the static
 * m_LvlPtoEdition, and PlayTest plays that level, tracking the move count and the best solution
 * reached. Each switch between modes clears every ButtonMgr button, changes the mode and then
 * calls ScAwake and ScStart again, so both must rebuild every button and layout rect. BtFinder
 * events load, create, duplicate or delete levels and directories, then set m_RestartScene so the
 * next ScUpdate rebuilds the editor through RestartEditor. A built-in solver, TestSolverEqt,
 * repeatedly applies VfFunc simplifiers chosen by toggle buttons whose states ScUpdate copies into
 * m_RulesSimplify and m_Steps every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class ScPlayEditor2 : ScPlayBase
{
	/// <summary>
	/// Drives the sliding Text Intro / CardDelay panel: a click moves Close to Opening, ScUpdate
	/// slides the rects left until they reach their target and sets Open, and a second click runs
	/// Closing back to Close.
	/// </summary>
	public enum NewPowerState
	{
		Open, Close, Opening, Closing
	}

	/// <summary>
	/// Chooses which GUI ScOnGUI draws: GUI_Editor for Edition, GUI_PlayTest for PlayTest.
	/// </summary>
	public enum EditorMode
	{
		Edition, PlayTest
	}

	/// <summary>
	/// Position in VfFunc.m_LEqt shown by the Next/Prec buttons in play test; reset to 0 by each
	/// Solve.
	/// </summary>
	public int m_SolverIndex;
	/// <summary>
	/// Static, so the mode survives the ScAwake/ScStart rebuild that follows a mode switch; leaving
	/// the scene resets it to Edition.
	/// </summary>
	public static ScPlayEditor2.EditorMode m_EditorMode;

	/// <summary>
	/// The static buttons outlive rebuilds; ScStart creates the finder and params buttons only
	/// while they are null and otherwise re-registers them with ButtonMgr, and leaving the scene
	/// nulls them all.
	/// </summary>
	public static BtFinder m_BtFinder;
	public static BtRules m_BtRules;
	public static BtDeck m_BtDeck;
	public static BtParams m_BtParams;
	public static BtRubber m_BtRubber;
	public Texture2D m_FondEditor;

	public ScPlayEditor2.NewPowerState m_NewPowState = ScPlayEditor2.NewPowerState.Close;

	/// <summary>
	/// Horizontal UI scale, Screen.width / 1024, set in ScStart; a 2048-pixel-wide screen gives 2,
	/// doubling every scaled rect offset and size.
	/// </summary>
	public static float m_AdaptToScreen;
	public static float m_AdaptToScreenY;

	public string m_BgPath = "Images/fond/";
	public string m_BgLevelName = string.Empty;
	/// <summary>
	/// Text form of m_LvlPtoEdition.m_BestCountPossible; keeping the text separate lets the field
	/// show input that does not parse without overwriting the stored count.
	/// </summary>
	public string m_BestCountStr = "0";

	/// <summary>
	/// All layout rects stay empty until ScStart computes them from the screen size and
	/// m_AdaptToScreen.
	/// </summary>
	public Rect m_RectBestCountField = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectBestCountLabel = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectCurCountLabel = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectBgTxtField = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectTutoLabelField = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectTutoBtField = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectTutoGridField = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectBtLoadBg = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectBtTester = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectBtSave = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectBtChapter = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectBtBackToEditor = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectNewPowerString = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectNewPowerFloat = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectBtNewPower = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectBtDelayCardApparition = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectBtSolver = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectNbrStarsRequired = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectPlayRecordSolution = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectRecordTest = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	public Rect m_RectCompareValue = new Rect(0.0f, 0.0f, 0.0f, 0.0f);

	/// <summary>
	/// Nine solver step switches whose meaning by index is given in m_StepName; ScUpdate refreshes
	/// them from m_VfLBtSteps each frame.
	/// </summary>
	private bool[] m_Steps;
	/// <summary>
	/// Eight rule switches named in m_RuleName; TestSolverEqt reads indexes 0 to 6 to choose which
	/// VfFunc simplifiers go into its function list.
	/// </summary>
	private bool[] m_RulesSimplify;

	private string[] m_RuleName;
	private string[] m_StepName;

	private BtToggle[] m_VfLBtRules;
	private BtToggle[] m_VfLBtSteps;

	public VfVerifMg m_VfMgr;
	public static string m_CurrentChapter = string.Empty;
	/// <summary>
	/// While true, ScUpdate keeps reopening the finder; selecting a file or a level clears it.
	/// </summary>
	public static bool m_StartScreen = true;
	public int m_NbrStarsRequired;
	public bool m_ShowSolver;
	/// <summary>
	/// Filled lazily from Resources the first time the Load Bg picker opens.
	/// </summary>
	public Texture2D[] m_LBackgournd;

	public float m_FloatDelay;

	public string m_NewPowerString = string.Empty;

	/// <summary>
	/// Entries of the tutorial SelectionGrid; index 0, "None", is stored in the level as an empty
	/// string, and the others as the tutorial type name.
	/// </summary>
	public string[] m_LIntroTuto;

	private int m_CurrentTutoSel;
	private bool m_IsTutoSelOpened;
	private bool m_IsLoadBgSelOpened;

	/// <summary>
	/// Set by finder events and consumed at the start of the next ScUpdate, which then calls
	/// RestartEditor.
	/// </summary>
	public bool m_RestartScene;
	/// <summary>
	/// When true, ScStart skips its reset of the rules and guidance toggles so settings from a
	/// loaded level or a finished play test are kept; ScStart clears it afterwards.
	/// </summary>
	public bool m_ReloadPto;
	/// <summary>
	/// Static level description being edited; it persists across rebuilds and is recreated only
	/// while m_once is true.
	/// </summary>
	public static MthLevelPto m_LvlPtoEdition;

	/// <summary>
	/// True until ScAwake first creates m_LvlPtoEdition; leaving the scene sets it back to true so
	/// the next entry starts from an empty level.
	/// </summary>
	public static bool m_once = true;

	/// <summary>
	/// Time until which the "no X" warning is drawn; set to Time.time + 2, so the warning stays up
	/// for two seconds.
	/// </summary>
	public float m_WarningTimeStart;

	/// <summary>
	/// Bound to the "Record Test" toggle; together with m_RecordDone it limits a play test to a
	/// single recording that starts automatically and stops when the level is won.
	/// </summary>
	public bool m_AutoRecordLvl;
	public bool m_RecordDone;

	/// <summary>
	/// Turns off line checking in the card history before any scene setup runs; InitHist turns it
	/// back on for the NextLine history modes during play test.
	/// </summary>
	public ScPlayEditor2()
	{
		MthCardLineHist.m_CheckLine = false;
	}

	/// <summary>
	/// Runs at the scene start and again after every mode switch or restart; in Edition mode it
	/// forces all rules active before the level starts, creates the shared empty level description
	/// only once, then starts the chapter and the level and tells the stats manager that a level
	/// began.
	/// </summary>
	public override void ScAwake()
	{
		PrefMgr.TogglePlayLevelDesign ();

		ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Editor;

		// always edit level with rules unlocked
		if (m_EditorMode == EditorMode.Edition) {
			RlRuleBase.m_ForceActivation = true;					
		}

		// Because m_once is static, a rebuild keeps the level being edited instead of replacing it
		// with an empty one.
		if(m_once)
		{
			m_LvlPtoEdition = MthLevelPto.CreateEmptyLvlPto();
			m_LvlPtoEdition.m_FormatInLine = true;
			m_once = false;
		}
		base.ScAwake();
		MthChapterBk.GetInstance().Start();
		ScMenuChap.StartChapter_LL(0);
		m_LvlInstance.Start(string.Empty);
		MthCardBk.FlushAllTexture();
		m_GamingStatMrg.NotifyLevelStart(m_LvlInstance);
	}

	/// <summary>
	/// Copies the level's history mode into the static MthCardLineHist settings; line checking is
	/// on only for the three NextLine modes. Without guidance the level becomes GameNoHelp and
	/// every rule loses its automatic flag. The NoHelp history mode disables every normal tool,
	/// then re-enables the tool bar and six deck, turn and destruction rules, activating history
	/// without line checking. It ends by creating a fresh history manager, and ScStart calls it
	/// only in PlayTest.
	/// </summary>
	public void InitHist()
	{
		MthCardLineHist.m_Activated = (m_LvlInstance.m_Pto.m_HistoryMode != MthLevelPto.HistoryMode.No);
		MthCardLineHist.m_HistMode = m_LvlInstance.m_Pto.m_HistoryMode;
		MthCardLineHist.m_CheckLine = (m_LvlInstance.m_Pto.m_HistoryMode == MthLevelPto.HistoryMode.NextLineAutomatic || m_LvlInstance.m_Pto.m_HistoryMode == MthLevelPto.HistoryMode.NextLineCorrection || m_LvlInstance.m_Pto.m_HistoryMode == MthLevelPto.HistoryMode.NextLineHighlighted);

		if (m_LvlInstance.m_Pto.m_Guidance == false)
		{
			ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.GameNoHelp;

			foreach (RlRuleMgr.RuleInfo ruleInfo in m_LvlInstance.m_Pto.m_LRule)
			{
				ruleInfo.m_Auto = false;
			}
		}
		else
		{
			ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;
		}

		// This branch overrides the m_Activated and m_CheckLine values set above for the NoHelp
		// mode.
		if (MthCardLineHist.m_HistMode == MthLevelPto.HistoryMode.NoHelp)
		{
			m_LvlInstance.m_RuleMgr.m_ToolMgr.m_ToolNormal.DisableAll();
			m_LvlInstance.m_RuleMgr.m_ToolMgr.m_ToolNormal.m_IsAvalaible = true;
			m_LvlInstance.m_RuleMgr.m_ToolMgr.m_ToolNormal.m_RuleDeckToDiv.m_IsActive = true;
			m_LvlInstance.m_RuleMgr.m_ToolMgr.m_ToolNormal.m_RuleDeckToAdd.m_IsActive = true;
			m_LvlInstance.m_RuleMgr.m_ToolMgr.m_ToolNormal.m_RuleDeckToBubble.m_IsActive = true;
			m_LvlInstance.m_RuleMgr.m_ToolMgr.m_ToolNormal.m_RuleDeckToMult.m_IsActive = true;
			m_LvlInstance.m_RuleMgr.m_ToolMgr.m_ToolNormal.m_RuleTurnInDeck.m_IsActive = true;
			m_LvlInstance.m_RuleMgr.m_ToolMgr.m_ToolNormal.m_RuleCardDestruction.m_IsActive = true;

			MthCardLineHist.m_Activated = true;
			MthCardLineHist.m_CheckLine = false;
		}

		m_MyHistMgr = new MthCardLineHist(this);
	}

	/// <summary>
	/// Builds the buttons and layout for the current mode after base setup; it runs on every
	/// rebuild, so anything it adds to ButtonMgr must be recreated or re-added each time.
	/// </summary>
	public override void ScStart()
	{
		base.ScStart();
		ButtonMgr.getSingleton().ClearCache();
        CreateScBackButton("ScCreateChapter");

		// The editor background is loaded once per instance and assumes a scene object named
		// "Fond" exists.
		if (m_FondEditor == null)
		{
			m_FondEditor = Resources.Load("Images/Editor/fond") as Texture2D;
			GameObject.Find("Fond").guiTexture.texture = m_FondEditor;
		}

		float _width = Screen.width;
		m_AdaptToScreen = _width / 1024f;					

		if (m_EditorMode == ScPlayEditor2.EditorMode.Edition)
		{
			// when enter into editor always rule unlocked
			RlRuleBase.m_ForceActivation = true;
			MthCardLineHist.m_Activated = false;
			m_LvlInstance.m_RuleMgr.m_ToolMgr.m_ShowToolBar = true;
			// Places the create-card tool 180 units above the bottom of the iPad reference screen.
			m_LvlInstance.m_RuleMgr.m_ToolMgr.GetTool("RlToolCreateCard").m_Where.y = GUIUtil.IpadScreen.y - 180f;

			// Handlers are subscribed only when the finder is first created, so later rebuilds,
			// which re-add the existing instance, do not attach them twice.
			if (m_BtFinder == null)
			{
				m_BtFinder = new BtFinder(m_CurrentChapter);
				m_BtFinder.m_SelectFileSelectionFunc += new BtFinder.FinderFunc(this.EventFileSelected);
				m_BtFinder.m_NewFile += new BtFinder.FinderFunc(this.EventNewFile);
				m_BtFinder.m_DuplicateFile += new BtFinder.FinderFunc(this.EventDuplicateFile);
				m_BtFinder.m_DelFile += new BtFinder.FinderFunc(this.EventDelFile);
				m_BtFinder.m_NewDirectory += new BtFinder.FinderFunc(this.EventNewDirectory);
				m_BtFinder.m_DelDirectory += new BtFinder.FinderFunc(this.EventDelDirectory);
				m_BtFinder.m_DuplicateDirectory += new BtFinder.FinderFunc(this.EventDuplicateDirectory);
				m_BtFinder.m_BlockRootDirectory = true;

				m_BtFinder.m_SelectLvlPto += new BtFinder.FinderFuncPto(this.EventLvlPtoSelected);
			}
			else
			{
				ButtonMgr.getSingleton().AddBouton(m_BtFinder);
			}

			// enable edition option in finder
			m_BtFinder.m_EditionOption = true;
			// Rules and deck buttons are rebuilt on every start, unlike the reused finder and
			// params buttons; the deck takes its mode from the edited level.
			m_BtRules = new BtRules();
			ButtonMgr.getSingleton().AddBouton(m_BtRules);
			m_BtDeck = new BtDeck();
			m_BtDeck.m_DeckMode = m_LvlPtoEdition.m_DeckMode;

			if (m_BtParams == null)
			{
				m_BtParams = new BtParams();
			}
			else
			{
				ButtonMgr.getSingleton().AddBouton(m_BtParams);
			}

			m_BtRubber = new BtRubber();

			// On a fresh start it simulates a click on the all-rules toggle and, if guidance is
			// toggled on, a click on guidance to flip it; each button is activated just around its
			// simulated click and deactivated after.
			if (m_ReloadPto == false)
			{
				m_BtRules.m_BtAllRules.m_Activated = true;
				m_BtRules.m_BtAllRules.SimulClicked();
				m_BtRules.m_BtAllRules.m_Activated = false;
				m_BtParams.m_BtGuidance.m_Activated = true;

				if (m_BtParams.m_BtGuidance.m_Toggle)
				{
					m_BtParams.m_BtGuidance.SimulClicked();
				}

				m_BtParams.m_BtGuidance.m_Activated = false;
			}

			m_BestCountStr = m_LvlPtoEdition.m_BestCountPossible.ToString();
		}
		else
		{
			RlRuleBase.m_ForceActivation = false;
			m_LvlInstance.m_RuleMgr.m_ToolMgr.m_ShowToolBar = true;
		}

		// Rects scale with m_AdaptToScreen; at a width of 1024 the Tester rect is 150x40 at x =
		// width - 180, y = height - 120. Save and Retour Editor share one rect, as do Tester and
		// Play Solution, because each pair belongs to a different mode and only one mode is drawn.
		m_RectRecordTest = new Rect(Screen.width - 180 * m_AdaptToScreen, Screen.height - 150 * m_AdaptToScreen, 150 * m_AdaptToScreen, 20 * m_AdaptToScreen);
		m_RectBtTester = new Rect(Screen.width - 180 * m_AdaptToScreen, Screen.height - 120 * m_AdaptToScreen, 150 * m_AdaptToScreen, 40 * m_AdaptToScreen);
		m_RectBtSave = new Rect(Screen.width - 180 * m_AdaptToScreen, Screen.height - 70 * m_AdaptToScreen, 150 * m_AdaptToScreen, 40 * m_AdaptToScreen);
		m_RectBtChapter = new Rect(Screen.width - 180 * m_AdaptToScreen, Screen.height - 170 * m_AdaptToScreen, 150 * m_AdaptToScreen, 40 * m_AdaptToScreen);
		m_RectBtBackToEditor = new Rect(Screen.width - 180 * m_AdaptToScreen, Screen.height - 70 * m_AdaptToScreen, 150 * m_AdaptToScreen, 40 * m_AdaptToScreen);
		m_RectPlayRecordSolution = new Rect(Screen.width - 180 * m_AdaptToScreen, Screen.height - 120 * m_AdaptToScreen, 150 * m_AdaptToScreen, 40 * m_AdaptToScreen);
		m_RectBestCountField = new Rect(515 * m_AdaptToScreen, Screen.height - 40 * m_AdaptToScreen, 50.0f , 25.0f);
		m_RectBestCountLabel = new Rect(400 * m_AdaptToScreen, Screen.height - 40 * m_AdaptToScreen, 110.0f, 40.0f);
		m_RectCurCountLabel = new Rect(400 * m_AdaptToScreen, Screen.height - 80 * m_AdaptToScreen, 110.0f, 40.0f);
		m_RectBgTxtField = new Rect(60 * m_AdaptToScreen, 10 * m_AdaptToScreen, 60 * m_AdaptToScreen, 20 * m_AdaptToScreen);
		m_RectBtLoadBg = new Rect(150 * m_AdaptToScreen, 10 * m_AdaptToScreen, 75 * m_AdaptToScreen, 40 * m_AdaptToScreen);
		m_RectNbrStarsRequired = new Rect(260 * m_AdaptToScreen, 10 * m_AdaptToScreen, 75 * m_AdaptToScreen, 50 * m_AdaptToScreen);
		m_RectTutoLabelField = new Rect(Screen.width - 270 * m_AdaptToScreen, 20, 200 * m_AdaptToScreen, 40 * m_AdaptToScreen);
		m_RectTutoBtField = new Rect(Screen.width - 450 * m_AdaptToScreen, 10, 160 * m_AdaptToScreen, 60 * m_AdaptToScreen);
		m_RectTutoGridField = new Rect(Screen.width - 450 * m_AdaptToScreen, 70, 380 * m_AdaptToScreen, Screen.height - 70);

		// The power panel rects start at width - 40 * scale, so most of their 190-pixel width lies
		// off screen until the Opening state slides them in.
		m_RectBtNewPower = new Rect(Screen.width - 40 * m_AdaptToScreen, Screen.height / 2.0f, 190, 30);
		m_RectBtDelayCardApparition = new Rect(Screen.width - 40 * m_AdaptToScreen, Screen.height / 2.0f + 70, 190, 30);
		m_RectNewPowerString = new Rect(Screen.width - 40 * m_AdaptToScreen, Screen.height / 2.0f + 30, 190, 40);
		m_RectNewPowerFloat = new Rect(Screen.width - 40 * m_AdaptToScreen, Screen.height / 2.0f + 100, 190, 40);
		m_RectBtSolver = new Rect(Screen.width - 250 * m_AdaptToScreen, 10, 80 * m_AdaptToScreen, 40 * m_AdaptToScreen);
		m_RectCompareValue = new Rect(Screen.width - 140 * m_AdaptToScreen, 10, 80 * m_AdaptToScreen, 40 * m_AdaptToScreen);

        if (m_LvlPtoEdition != null)
        {
            m_BgLevelName = m_LvlPtoEdition.m_BackgroundImage;
        }

        // The order of this array defines the SelectionGrid indexes that map to tutorial names
        // stored in the level.
        m_LIntroTuto = new string[]
                {
                    "None",
                    typeof (MthTutoCleanBothSides).Name,
                    typeof (MthTutoKill0s).Name,
                    typeof (MthTutoGoal2).Name,
                    typeof (MthTutoTurn).Name,
                    typeof (MthTutoTurnInMult).Name,
                    typeof (MthTutoXmXTo0).Name,
                    typeof (MthTutoXdivXTo1).Name,
                    typeof (MthTutoKill1).Name,
                    typeof (MthTutoAppears1).Name,
                    typeof (MthTutoNMultN).Name,
                    typeof (MthTutoNAddN).Name,
                    typeof (MthTutoADivA).Name,
                    typeof (MthTutoNAAddNA).Name,
                    typeof (MthTutoDeckToAdd).Name,
                    typeof (MthTutoDeckToMult).Name,
                    typeof (MthTutoDeckToDiv).Name,
                    typeof (MthTutoOnlyBox).Name,
                    typeof (MthTutoTooManyBoxes).Name,
                    typeof (MthTutoTurnInMult).Name,
                    typeof (MthTutoTurnOnlyCard).Name,
                    typeof (MthTutoNaddNToN).Name,
                    typeof (MthTutoAddOnWrongSide).Name,
                    typeof (MthTutoXTransformation).Name,
                    typeof (MthTuto2SeeBothSide).Name,
                    typeof (MthTutoNinja2Sides).Name,
                    typeof (MthTutoDistribute).Name,
                    typeof (MthTutoDistribute2).Name,
                    typeof (MthTutoFactorize).Name,
                    typeof (MthTutoFactorizeDiv).Name,
                    typeof (MthTutoCreateCard).Name,
                    typeof (MthTutoCreateCard2).Name,
                    typeof (MthTutoAntiCreateCard).Name,
                    typeof (MthTutoChangeSide).Name,
                    typeof (MthTutoSplitN).Name,
                    typeof (MthTutoKillBubble).Name,
                    typeof (MthTutoDeckToBubble).Name,
                    typeof (MthTutoMoveToBubble).Name,
                    typeof (MthTutoCreateAOnA).Name
                };

		// Play test needs the history and guidance settings from the level, so InitHist runs here
		// after the rest of the setup.
		if (m_EditorMode == ScPlayEditor2.EditorMode.PlayTest)
		{
			InitHist();
		}

		if (m_ReloadPto)
		{
			m_ReloadPto = false;
		}

		// Fills the Text Intro and CardDelay fields from the level so that ComputeLvlEditorPto
		// writes the same values back unless they are edited.
		m_NewPowerString = m_LvlPtoEdition.m_NewPowerKey;
		m_FloatDelay = m_LvlPtoEdition.m_DelayBeforeCardApparition;

		InitVerifDebugger();

		m_RecordDone = false;

		m_MthDecor.LoadLevelBackground();
	}

	// Init all buttons in editor mode
	private void InitVerifDebugger()
	{
		// Every solver step and rule starts enabled. Rule toggles form a column at width - 15 *
		// scale and step toggles one at width - 200 * scale, each row at m_RectBtSolver.y + 50 +
		// (i + 1) * 30; with the solver rect at y = 10 the first row sits at 90. The toggles stay
		// deactivated until the solver panel is shown. Array positions must match the indexes
		// TestSolverEqt reads.
		this.m_VfMgr = new VfVerifMg();

		this.m_Steps = new bool[9];
		this.m_StepName = new string[9];

		for (int i = 0; i < this.m_Steps.Length; i++)
		{
			this.m_Steps[i] = true;
		}

		this.m_RulesSimplify = new bool[8];

		for (int i = 0; i < this.m_RulesSimplify.Length; i++)
		{
			this.m_RulesSimplify[i] = true;
		}

		this.m_RuleName = new string[8];
		this.m_RuleName[0] = "Kill1";
		this.m_RuleName[1] = "XDivX";
		this.m_RuleName[2] = "NXAddNX";
		this.m_RuleName[3] = "NMultN";
		this.m_RuleName[4] = "XminX";
		this.m_RuleName[5] = "NAddN";
		this.m_RuleName[6] = "Kill0";
		this.m_RuleName[7] = "Bracket";

		this.m_StepName[0] = "IsQuadratic";
		this.m_StepName[1] = "AllXDeno";
		this.m_StepName[2] = "ApplyEqtFunc";
		this.m_StepName[3] = "IsolateX";
		this.m_StepName[4] = "DoAllSimp";
		this.m_StepName[5] = "FreeX";
		this.m_StepName[6] = "AllXOnSameSide";
		this.m_StepName[7] = "Factorise";
		this.m_StepName[8] = "Loop";

		this.m_VfLBtRules = new BtToggle[8];

		for (int i = 0; i < this.m_VfLBtRules.Length; i++)
		{
			this.m_VfLBtRules[i] = new BtToggle(this.m_RuleName[i], this.m_RulesSimplify[i]);
			this.m_VfLBtRules[i].m_Position = UnityEngine.Vector2.zero;
			this.m_VfLBtRules[i].m_BtPixelInset = new UnityEngine.Vector2((float)(Screen.width) - 15 * m_AdaptToScreen, m_RectBtSolver.y + 50 + (i + 1) * 30);
			this.m_VfLBtRules[i].m_Activated = this.m_ShowSolver;
			ButtonMgr.getSingleton().AddBouton(this.m_VfLBtRules[i]);
		}

		this.m_VfLBtSteps = new BtToggle[9];

		for (int i = 0; i < this.m_StepName.Length; i++)
		{
			this.m_VfLBtSteps[i] = new BtToggle(this.m_StepName[i], this.m_Steps[i]);
			this.m_VfLBtSteps[i].m_Position = UnityEngine.Vector2.zero;
			this.m_VfLBtSteps[i].m_BtPixelInset = new UnityEngine.Vector2((float)Screen.width - 200 * m_AdaptToScreen, m_RectBtSolver.y + 50 + (i + 1) * 30);
			this.m_VfLBtSteps[i].m_Activated = this.m_ShowSolver;
			ButtonMgr.getSingleton().AddBouton(this.m_VfLBtSteps[i]);
		}
	}

	/// <summary>
	/// Rebuilds the editor in Edition mode after a finder event: it clears all buttons, closes the
	/// power panel, runs ScAwake and ScStart, clears the finder's restart request and reloads the
	/// required star count from the level.
	/// </summary>
	private void RestartEditor()
	{
		ButtonMgr.getSingleton().ClearAllBt();

		m_EditorMode = ScPlayEditor2.EditorMode.Edition;
		m_NewPowState = ScPlayEditor2.NewPowerState.Close;
		m_NewPowerString = string.Empty;
		m_FloatDelay = 0.0f;
		ScAwake();
		ScStart();
		m_BtFinder.m_RestartScene = false;
		m_NbrStarsRequired = m_LvlPtoEdition.m_NbrStarsRequired;
	}

	/// <summary>
	/// Per frame: handles a pending restart and scene exit, keeps the finder open when nothing is
	/// selected, animates the power panel, updates the level, records the best solution on a win in
	/// play test, syncs the solver toggles and handles automatic recording.
	/// </summary>
	public override void ScUpdate()
	{
		if (m_RestartScene)
		{
			m_RestartScene = false;
			RestartEditor();
		}

		// On exit the static buttons are dropped and m_once is reset, so the next entry into the
		// scene starts from empty state in Edition mode.
		if (LeavingScene())
		{
			ButtonMgr.getSingleton().ClearAllBt();
			m_BtDeck = null;
			m_BtFinder = null;
			m_BtParams = null;
			m_BtRubber = null;
			m_BtRules = null;
			m_once = true;
			m_EditorMode = EditorMode.Edition;
		}

		base.ScUpdate();

		if (m_BtFinder != null)
		{
			// An index of -1 means no level is selected; the finder is clicked open whenever it is
			// closed in that case or on the start screen.
			if (BtFinder.m_IndexSelected == -1 || m_StartScreen)
			{
				if (m_BtFinder.m_Open == false)
				{
					m_BtFinder.SimulClicked();
				}
			}
		}

		if (LeavingScene())
		{
			ButtonMgr.getSingleton().ClearAllBt();
		}

		// Slides at 100 pixels per second; at width 1024 and scale 1 the panel moves from x = 984
		// to 824, which takes about 1.6 seconds, and the two text areas follow the button's x.
		if (m_NewPowState == NewPowerState.Opening)
		{
			if (m_RectBtNewPower.x > Screen.width - 200 * m_AdaptToScreen)
			{
				m_RectBtNewPower.x -= Time.deltaTime * 100;
				m_RectBtDelayCardApparition.x -= Time.deltaTime * 100;
				float _rectX = m_RectBtNewPower.x;
				m_RectNewPowerFloat.x = _rectX;
				m_RectNewPowerString.x = _rectX;
			}
			else
			{
				m_NewPowState = ScPlayEditor2.NewPowerState.Open;
			}
		}

		if (m_NewPowState == NewPowerState.Closing)
		{
			if (m_RectBtNewPower.x < Screen.width - 40 * m_AdaptToScreen)
			{
				m_RectBtNewPower.x += Time.deltaTime * 100;
				m_RectBtDelayCardApparition.x += Time.deltaTime * 100;
				float _rectX = m_RectBtNewPower.x;
				m_RectNewPowerFloat.x = _rectX;
				m_RectNewPowerString.x = _rectX;
			}
			else
			{
				m_NewPowState = ScPlayEditor2.NewPowerState.Close;
			}
		}

		m_LvlInstance.Update();
		HandleGUIButtonClicks();

		// While the level stays won in play test, every frame records the current move count as
		// the best count and the side holding no X as the best solution. Complex cards on both
		// sides are exploded first, so the stored side holds plain cards.
		if (m_EditorMode == ScPlayEditor2.EditorMode.PlayTest && MthLevelFunc.IsWon())
		{
			m_LvlPtoEdition.m_BestCountPossible = MthLevelInst.GetNbMove();
			m_BestCountStr = m_LvlPtoEdition.m_BestCountPossible.ToString();
			MthCardGroupBase _left = MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
			MthCardGroupBase _right = MthLevelInst.m_Instance.GetEqtLine().m_RightSide;

			List<MthCardBase> _line = new List<MthCardBase>();
			(_left as MthCardGroupAdd).GetAllChildRecus(ref _line);

			for (int i = 0; i < _line.Count; i++)
			{
				if (_line[i] is MthCardEltCpx)
				{
					(_line[i] as MthCardEltCpx).Explose();
				}
			}

			_line.Clear();
			(_right as MthCardGroupAdd).GetAllChildRecus(ref _line);

			for (int i = 0; i < _line.Count; i++)
			{
				if (_line[i] is MthCardEltCpx)
				{
					(_line[i] as MthCardEltCpx).Explose();
				}
			}

			int _xcount = 0;
			_left.CountCard(ref _xcount, MthCardBk.m_CardKey, false);

			// If the left side holds an X card, the right side is stored as the solution, and the
			// other way round.
			if (_xcount > 0)
			{
				m_LvlPtoEdition.m_BestSolution = _right as MthCardGroupAdd;
			}
			else
			{
				m_LvlPtoEdition.m_BestSolution = _left as MthCardGroupAdd;
			}

			// Stops the automatic recording once on a win; m_RecordDone keeps AutoRecordLvl from
			// starting it again.
			if (m_AutoRecordLvl && m_RecordDone == false && m_EditorMode == EditorMode.PlayTest && m_LvlInstance.m_Recoder.m_State == MthLevelRecorder.RecordState.RECORDING)
			{
				m_LvlInstance.m_Recoder.StopRecord();
				m_RecordDone = true;
			}
		}

		// Copies the toggle states each frame so TestSolverEqt sees the current choices.
		for (int i = 0; i < this.m_RulesSimplify.Length; i++)
		{
			this.m_RulesSimplify[i] = this.m_VfLBtRules[i].m_Toggle;
		}

		for (int i = 0; i < this.m_Steps.Length; i++)
		{
			this.m_Steps[i] = this.m_VfLBtSteps[i].m_Toggle;
		}

		this.AutoRecordLvl();

		// L replays the recording named "Ch" + directory name + "-Lvl" + selected index, for
		// example "ChA-Lvl2" for index 2 in directory A.
		if (Input.GetKeyDown(KeyCode.L))
		{
			string _chapterLvlName = "Ch" + m_BtFinder.dI.Name + "-Lvl" + BtFinder.m_IndexSelected;
			m_LvlInstance.m_Reader.Start(m_LvlInstance.m_Recoder.Load(_chapterLvlName, true));
		}
	}

	/// <summary>
	/// Starts recording when play test begins with Record Test on and the recorder is stopped;
	/// after the win sets m_RecordDone it does not start again.
	/// </summary>
	public void AutoRecordLvl()
	{
		if (m_AutoRecordLvl && m_RecordDone == false && m_EditorMode == EditorMode.PlayTest && m_LvlInstance.m_Recoder.m_State == MthLevelRecorder.RecordState.STOP)
		{
			m_LvlInstance.m_Recoder.StartRecord();
		}
	}

	public override void ScFixedUpdate()
	{
		base.ScFixedUpdate();
	}

	/// <summary>
	/// Draws the editing controls; it writes most edits straight into m_LvlPtoEdition, while the
	/// stars, intro text and delay stay in fields until ComputeLvlEditorPto or Save copies them.
	/// </summary>
	private void GUI_Editor()
	{
		GUI.skin = FontMgr.m_Inst.m_SkinCBOGreen;
		GUI.Label(m_RectBestCountLabel, "Best Count");
		string _bestCount = GUI.TextField(m_RectBestCountField, m_BestCountStr);

		// Only a changed field is parsed; text that does not parse keeps the previous stored count
		// while still showing the typed text.
		if (_bestCount != m_BestCountStr)
		{
			m_BestCountStr = _bestCount;
			int _bestCountValue;

			if (int.TryParse(m_BestCountStr, out _bestCountValue))
			{
				m_LvlPtoEdition.m_BestCountPossible = _bestCountValue;
			}
		}

		m_BgLevelName = GUI.TextField(m_RectBgTxtField, m_BgLevelName);

		// The rect is widened and shifted for the label and field, then shifted back, so it ends
		// each frame where it started. int.TryParse sets the value to 0 on failure, so text that
		// does not parse resets the required stars to 0.
		m_RectNbrStarsRequired.width = 100 * m_AdaptToScreen;
		GUI.Label(m_RectNbrStarsRequired, "Nbr Stars Required :");
		m_RectNbrStarsRequired.x += 100 * m_AdaptToScreen;
		m_RectNbrStarsRequired.width = 50 * m_AdaptToScreen;
		int.TryParse(GUI.TextField(m_RectNbrStarsRequired, m_NbrStarsRequired.ToString()), out m_NbrStarsRequired);
		m_RectNbrStarsRequired.x -= 100 * m_AdaptToScreen;

		if (GUI.Button(m_RectBtLoadBg, "Load Bg"))
		{
			m_IsLoadBgSelOpened = m_IsLoadBgSelOpened == false;
		}

		if (m_IsLoadBgSelOpened)
		{
			if (m_LBackgournd == null)
			{
				InitLBackground("Images/fond");
			}

			GUIStyle _sTest = new GUIStyle();
			int _iColumn = 0;
			int _itemWidth = 51;
			int _itemHeight = 38;

			for (int i = 0; i < m_LBackgournd.Length; i++)
			{
				if (m_LBackgournd[i] != null)
				{
					Rect _rectBtBgTxt = m_RectBtLoadBg;
					_rectBtBgTxt.width = _itemWidth;
					_rectBtBgTxt.height = _itemHeight;

					// Thumbnails stack downward in columns whose height is Screen.height - (button
					// bottom) - 150; at height 768 with the button at y 10 and height 40 that is
					// 568, so item 15 (offset 570) wraps to column 1 at y = 10 + 40 + 570 - 568 =
					// 52 and x shifted by 51.
					_iColumn = (int)((i * _itemHeight) / (Screen.height - (m_RectBtLoadBg.y + m_RectBtLoadBg.height) - 150));
					_rectBtBgTxt.y += m_RectBtLoadBg.height;
					_rectBtBgTxt.y += (i * _itemHeight);
					_rectBtBgTxt.y -= (Screen.height - (m_RectBtLoadBg.y + m_RectBtLoadBg.height) - 150) * _iColumn;
					_rectBtBgTxt.x += _itemWidth * _iColumn;

					if (GUI.Button(_rectBtBgTxt, m_LBackgournd[i], _sTest))
					{
						m_FondEditor = m_LBackgournd[i];
						m_LvlPtoEdition.m_BackgroundImage = m_FondEditor.name;
						m_BgLevelName = m_FondEditor.name;

						m_MthDecor.LoadLevelBackground();
						m_IsLoadBgSelOpened = false;
						break;
					}
				}
				else
				{
					// The list is walked only up to its first null entry.
					break;
				}
			}
		}

		// Either button toggles the panel; because || short-circuits, the second button is not
		// drawn in a frame where the first is clicked. Clicks during Opening or Closing change
		// nothing, and Close moves only to Opening because the second test checks Open.
		if (GUI.Button(m_RectBtNewPower, " - Text Intro -") ||
			GUI.Button(m_RectBtDelayCardApparition, " - CardDelay -"))
		{
			if (m_NewPowState == ScPlayEditor2.NewPowerState.Close)
			{
				m_NewPowState = ScPlayEditor2.NewPowerState.Opening;
			}

			if (m_NewPowState == ScPlayEditor2.NewPowerState.Open)
			{
				m_NewPowState = ScPlayEditor2.NewPowerState.Closing;
			}
		}

		if (m_NewPowState == NewPowerState.Open)
		{
			m_NewPowerString = GUI.TextArea(m_RectNewPowerString, m_NewPowerString);
			// float.TryParse sets the delay to 0 when the text does not parse.
			float.TryParse(GUI.TextArea(m_RectNewPowerFloat, m_FloatDelay.ToString()), out m_FloatDelay);
		}

		string _sTuto = string.Empty;

		if (m_LvlPtoEdition.m_IntroTuto == null)
		{
			_sTuto = "None";
		}
		else
		{
			// Substring(7) drops the first seven characters of the stored name, so "MthTutoKill1"
			// is shown as "Kill1".
			_sTuto = (m_LvlPtoEdition.m_IntroTuto == string.Empty) ? "None" : m_LvlPtoEdition.m_IntroTuto;

			if (_sTuto != "None")
				_sTuto = _sTuto.Substring(7);
		}

		_sTuto = "Tutorial : \n" + _sTuto;

		if (GUI.Button(m_RectTutoBtField, _sTuto))
		{
			m_IsTutoSelOpened = m_IsTutoSelOpened == false;
		}

		if (m_IsTutoSelOpened)
		{
			int _newIndex = GUI.SelectionGrid(m_RectTutoGridField, m_CurrentTutoSel, m_LIntroTuto, 2);

			if (_newIndex != m_CurrentTutoSel)
			{
				m_CurrentTutoSel = _newIndex;
				m_LvlPtoEdition.m_IntroTuto = (this.m_LIntroTuto[this.m_CurrentTutoSel] == "None") ? string.Empty : this.m_LIntroTuto[this.m_CurrentTutoSel];
			}
		}
		else
		{
			// The record toggle, Tester and Save are drawn only while the tutorial grid is closed.
			m_AutoRecordLvl = GUI.Toggle(m_RectRecordTest, m_AutoRecordLvl, "Record Test");

			if (GUI.Button(m_RectBtTester, "Tester"))
			{
				// A level without an X card cannot be tested; the line is counted on a clone, and
				// with no X the warning shows for two seconds.
				MthCardLine _line = m_LvlInstance.GetEqtLine().Clone() as MthCardLine;
				int _nbX = 0;
				_line.CountCard(ref _nbX, MthCardBk.m_CardKey, false);

				if (_nbX > 0)
				{
					// Entering play test turns off card destruction and forced rule activation,
					// writes the current line into the level and assigns it to the level instance
					// before the rebuild, which then runs InitHist.
					RlRuleCardDestruction.m_CardDestructionActivated = false;
					m_EditorMode = ScPlayEditor2.EditorMode.PlayTest;
					RlRuleBase.m_ForceActivation = false;
					ComputeLvlEditorPto();

					MthLevelInst.m_Instance.m_Pto = m_LvlPtoEdition;
					ButtonMgr.getSingleton().ClearAllBt();
					ScAwake();
					ScStart();
					m_NewPowState = ScPlayEditor2.NewPowerState.Close;
				}
				else
				{
					m_WarningTimeStart = Time.time + 2;
				}
			}

			// Save stores the stars, and if the line holds an X it writes the level into the
			// finder list at the selected slot; SaveAndGenerateFiles runs even when no X is found.
			if (GUI.Button(m_RectBtSave, "Sauvegarder"))
			{
				MthCardLine _line = m_LvlInstance.GetEqtLine().Clone() as MthCardLine;
				m_LvlPtoEdition.m_NbrStarsRequired = m_NbrStarsRequired;

				int _xCount = 0;
				_line.CountCard(ref _xCount, MthCardBk.m_CardKey, false);

				if (_xCount > 0)
				{
					ComputeLvlEditorPto();
					SaveFile(m_LvlPtoEdition, BtFinder.m_SelectedPath);
				}
				else
				{
					m_WarningTimeStart = Time.time + 2;
				}

				ScCreateLvl.SaveAndGenerateFiles(ScCreateLvl.m_DataChapterPath, ScCreateLvl.m_FondLevelName, ScCreateLvl.m_ForegroundName);
			}
		}

		// Input is unblocked before toggling so that hiding the panel leaves input free; showing
		// it blocks input again below.
		if (GUI.Button(m_RectBtSolver, "Solver"))
		{
			ActionBlockInput.ForceUnblockInput();
			m_ShowSolver = !m_ShowSolver;
			ActivateBTSolver(m_ShowSolver);
		}

		if (GUI.Button(m_RectCompareValue, "Compare"))
		{
			MthCardGroupAdd _left = (MthCardGroupAdd)m_LvlInstance.GetEqtLine().m_LeftSide;
			MthCardGroupAdd _right = (MthCardGroupAdd)m_LvlInstance.GetEqtLine().m_RightSide;

			Debug.Log(_left.CompareAbsoluteValue(_right).ToString());
		}

		// While shown, input stays blocked every frame; the Solve button is drawn half a screen
		// lower by shifting the shared solver rect and shifting it back.
		if (m_ShowSolver)
		{
			ActionBlockInput.ForceBlockInput();
			GUI.Box(new Rect(Screen.width - 350 * m_AdaptToScreen, 60, 340 * m_AdaptToScreen, Screen.height / 1.8f), string.Empty);
			m_RectBtSolver.y += Screen.height / 2.0f;

			if (GUI.Button(m_RectBtSolver, "Solve"))
			{
				TestSolverEqt(m_LvlInstance.GetEqtLine());
				m_ShowSolver = false;
				ActionBlockInput.ForceUnblockInput();
				ActivateBTSolver(m_ShowSolver);
			}

			m_RectBtSolver.y -= Screen.height / 2.0f;
		}

		// The warning is drawn while the current time is still below m_WarningTimeStart.
		if (Time.time - m_WarningTimeStart < 0)
		{
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(new Rect(Screen.width / 2.0f - 200.0f, Screen.height / 2.0f - 100.0f, 400.0f, 200.0f)), Resources.Load("Images/Fx/black64") as Texture2D);
			GUI.Label(GUIUtil.AdaptToScreenR(new Rect(Screen.width / 2.0f - 150.0f, Screen.height / 2.0f, 400.0f, 200.0f)), "WARNING NO X IN EQUATION");
		}
	}

	/// <summary>
	/// Shows or hides all 17 solver toggles together.
	/// </summary>
	private void ActivateBTSolver(bool _value)
	{
		for (int i = 0; i < m_VfLBtRules.Length; i++)
		{
			m_VfLBtRules[i].m_Activated = _value;
		}

		for (int i = 0; i < m_VfLBtSteps.Length; i++)
		{
			m_VfLBtSteps[i].m_Activated = _value;
		}
	}

	/// <summary>
	/// Draws play-test controls: the current and best counts, solution replay, return to the
	/// editor, and solver stepping.
	/// </summary>
	private void GUI_PlayTest()
	{
		GUI.skin = FontMgr.m_Inst.m_SkinCBOBlue;
		GUI.Label(m_RectCurCountLabel, "Count " + MthLevelInst.GetNbMove().ToString());
		GUI.Label(m_RectBestCountLabel, "Best Count");
		GUI.Label(m_RectBestCountField, m_BestCountStr);

		if (m_AutoRecordLvl == false)
		{
			// Replay runs only without automatic recording, when no replay is already reading, and
			// when a recording file exists under Target/Records beside the data folder.
			if (GUI.Button(m_RectPlayRecordSolution, "Play Solution"))
			{
				if (m_LvlInstance.m_ReadMode == false)
				{
					string _chapterLvlName = "Ch" + m_BtFinder.dI.Name + "-Lvl" + BtFinder.m_IndexSelected;
					string _path = Application.dataPath + "/../Target/Records/" + _chapterLvlName + ".txt";

					if (File.Exists(_path))
					{
						m_LvlInstance.m_Reader.Start(m_LvlInstance.m_Recoder.LoadFromTarget(_chapterLvlName));
					}
				}
			}
		}

		// Returning saves the recording if automatic recording was on, kills the history manager,
		// switches to Edition with m_ReloadPto set so the rule and guidance toggles keep their
		// state, and converts the best solution into m_LBestSolution before rebuilding.
		if (GUI.Button(m_RectBtBackToEditor, "Retour Editor"))
		{
			if (m_AutoRecordLvl)
			{
				if (m_EditorMode == ScPlayEditor2.EditorMode.PlayTest && m_LvlInstance.m_Recoder.m_State == MthLevelRecorder.RecordState.RECORDING)
				{
					m_LvlInstance.m_Recoder.StopRecord();
					m_RecordDone = true;
				}

				string _chapterLvlName = "Ch" + m_BtFinder.dI.Name + "-Lvl" + BtFinder.m_IndexSelected;
				m_LvlInstance.m_Recoder.Save(_chapterLvlName);
			}

			if (m_MyHistMgr != null)
			{
				m_MyHistMgr.Kill();
			}

			ButtonMgr.getSingleton().ClearAllBt();
			m_EditorMode = ScPlayEditor2.EditorMode.Edition;
			m_ReloadPto = true;

			if (m_LvlPtoEdition.m_LBestSolution != null)
			{
				m_LvlPtoEdition.m_LBestSolution.Clear();
			}

			// The list is replaced, so it ends empty when no best solution was reached during the
			// test.
			m_LvlPtoEdition.m_LBestSolution = new List<MthLevelPto.StringPos>();
			List<MthCardBase> _line = new List<MthCardBase>();
			if (m_LvlPtoEdition.m_BestSolution != null)
				m_LvlPtoEdition.m_BestSolution.GetAllChildRecus(ref _line);

			for (int i = 0; i < _line.Count; i++)
			{
				if (_line[i] is MthCardEltCpx)
				{
					(_line[i] as MthCardEltCpx).Explose();
				}
			}

			if (m_LvlPtoEdition.m_BestSolution != null)
			{
				for (int i = 0; i < m_LvlPtoEdition.m_BestSolution.m_LEqtGroupElt.Count; i++)
				{
					m_LvlPtoEdition.m_LBestSolution.Add(m_LvlPtoEdition.m_BestSolution.m_LEqtGroupElt[i].m_Value.ToStrPos());
				}
			}

			m_LvlInstance.m_Pto = m_LvlPtoEdition;
			ScAwake();
			ScStart();
			m_AutoRecordLvl = false;
		}

		// Solves a clone of the current line, so the live line changes only through Next and Prec.
		if (GUI.Button(new Rect(Screen.width - 200, 20, 80, 40), "Solve"))
		{
			VfFunc.m_LEqt.Clear();
			TestSolverEqt(m_LvlInstance.GetEqtLine().Clone() as MthCardLine);
			m_SolverIndex = 0;
		}

		// Next moves one step forward and shows that equation as the last line; past the end the
		// index is clamped back, so with three entries index 2 stays 2 and the line is not
		// replaced.
		if (GUI.Button(new Rect(Screen.width - 100, 20, 80, 40), "Next"))
		{
			if (m_SolverIndex < VfFunc.m_LEqt.Count)
			{
				m_SolverIndex++;

				if (m_SolverIndex < VfFunc.m_LEqt.Count)
				{
					m_LvlInstance.m_EqtLineList.m_LEqtLine[m_LvlInstance.m_EqtLineList.m_LEqtLine.Count - 1] = VfFunc.m_LEqt[m_SolverIndex];
				}
				else
				{
					m_SolverIndex = VfFunc.m_LEqt.Count - 1;
				}

				m_LvlInstance.ActivateDplMgr(false);
			}
		}

		// Prec moves back one step; from index 0 it drops to -1 and is reset to 0 without
		// replacing the line.
		if (GUI.Button(new Rect(Screen.width - 300, 20, 80, 40), "Prec"))
		{
			if (m_SolverIndex >= 0)
			{
				m_SolverIndex--;

				if (m_SolverIndex >= 0)
				{
					m_LvlInstance.m_EqtLineList.m_LEqtLine[m_LvlInstance.m_EqtLineList.m_LEqtLine.Count - 1] = VfFunc.m_LEqt[m_SolverIndex];
				}
				else
				{
					m_SolverIndex = 0;
				}

				m_LvlInstance.ActivateDplMgr(false);
			}
		}

		GUI.Label(new Rect(Screen.width - 200, 70, 80, 40), m_SolverIndex + "/" + VfFunc.m_LEqt.Count);
	}
		

	/// <summary>
	/// Both mode GUIs change GUI.skin, so the skin is saved beforehand and restored before
	/// ButtonMgr draws its buttons last.
	/// </summary>
	public override void ScOnGUI()
	{
		base.ScOnGUI();

		m_LvlInstance.OnGUI();
		m_ActionMgr.OnGUI();
		GUISkin _baseSkin = GUI.skin;

		if (m_EditorMode == EditorMode.Edition)
		{
			GUI_Editor();
		}
		else
		{
			GUI_PlayTest();
		}

		GUI.skin = _baseSkin;
		ButtonMgr.getSingleton().BtMgrOnGUI();
	}

	// Function call at destroy
	public override void ScOnDestroy()
	{
		base.ScOnDestroy();
		RlRuleBase.m_ForceActivation = false;
	}

	// Handle GUI buttons clicks
	protected void HandleGUIButtonClicks()
	{
		if (IsUserTriggersBack())
		{
            RlRuleCreateCard.ClearList();
			LoadLevel("ScCreateChapter", true, false);
		}
	}

	// Compute level editor pto from eqtLine
	private void ComputeLvlEditorPto()
	{
		List<MthCardBase> _line = new List<MthCardBase>();
		MthCardGroupAdd _left = m_LvlInstance.GetEqtLine().m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd _right = m_LvlInstance.GetEqtLine().m_RightSide as MthCardGroupAdd;

		_left.GetLCardInGroup(ref _line);
		m_LvlPtoEdition.m_LLeftEqt.Clear();

		for (int i = 0; i < _left.m_LEqtGroupElt.Count; i++)
		{
			m_LvlPtoEdition.m_LLeftEqt.Add(_left.m_LEqtGroupElt[i].m_Value.ToStrPos());
		}

		_line.Clear();
		_right.GetLCardInGroup(ref _line);
		m_LvlPtoEdition.m_LRightEqt.Clear();

		for (int i = 0; i < _right.m_LEqtGroupElt.Count; i++)
		{
			m_LvlPtoEdition.m_LRightEqt.Add(_right.m_LEqtGroupElt[i].m_Value.ToStrPos());
		}

		m_LvlPtoEdition.m_EqtLine = m_LvlInstance.GetEqtLine().Clone() as MthCardLine;
		m_LvlPtoEdition.m_LevelId = string.Empty;

		m_LvlPtoEdition.m_Timer = new MthLevelPto.TimerData(false, 10, false);

		m_LvlPtoEdition.m_NewPowerKey = m_NewPowerString;
		m_LvlPtoEdition.m_DelayBeforeCardApparition = m_FloatDelay;
		m_LvlPtoEdition.m_NbrStarsRequired = m_NbrStarsRequired;
		MthCardGroupDeck.UpdateDeckListCardStr(m_LvlInstance.m_CardGroupDeck);
	}

	#region FILE_EVENT

	// Call when a file is selected in the BtFinder
	private void EventFileSelected(string _sz)
	{
        RlRuleCreateCard.ClearList();

		string _sJson = FileUtil.LoadFileInTxt(_sz, false);

		Dictionary<string, object> _dJson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(_sJson);
		Dictionary<string, object> _dConfig = (Dictionary<string, object>)_dJson["config"];

		m_LvlPtoEdition = new MthLevelPto();
		m_LvlPtoEdition.SetDataFromJson(_dConfig, true);
		ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Editor;

		MthLevelInst.m_Instance.m_Pto = m_LvlPtoEdition;
		MthLevelInst.m_Instance.Start(string.Empty);

		RlRuleMgr.PreferedCardType = m_LvlPtoEdition.GetPreferedCardType();

		m_BtRules.m_LBtToggleRules.Clear();
		m_BtRules.m_LBtToggleRules = new List<BtToggleRules>();
		m_BtRules.Init();

		m_BtParams.m_LBtParam.Clear();
		m_BtParams.m_LBtParam = new List<Button>();
		m_BtParams.InitParam();

		m_RestartScene = true;
		m_StartScreen = false;
		m_ReloadPto = true;
		m_MthDecor.LoadLevelBackground();
	}

	// Call when a lvl pto is selected in the BtFinder
	private void EventLvlPtoSelected(MthLevelPto _lvlPto)
	{
		_lvlPto.CopyTo(ref m_LvlPtoEdition);
		ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Editor;

		MthLevelInst.m_Instance.m_Pto = m_LvlPtoEdition;
		MthLevelInst.m_Instance.Start(string.Empty);

		m_BtRules.m_LBtToggleRules.Clear();
		m_BtRules.m_LBtToggleRules = new List<BtToggleRules>();
		m_BtRules.Init();

		m_BtParams.m_LBtParam.Clear();
		m_BtParams.m_LBtParam = new List<Button>();
		m_BtParams.InitParam();

		m_RestartScene = true;
		m_StartScreen = false;
		m_ReloadPto = true;
		m_MthDecor.LoadLevelBackground();
	}

	// Create new file
	private void EventNewFile(string _sz)
	{
        RlRuleCreateCard.ClearList();

		m_LvlPtoEdition = MthLevelPto.CreateEmptyLvlPto();
		m_LvlPtoEdition.m_DisplayHorizontaly = true;
		m_LvlPtoEdition.m_ShowStarYum = true;
		m_LvlPtoEdition.m_ShowStarNbCoup = true;
		m_LvlPtoEdition.m_LLeftEqt.Add(MthCardBk.m_CardKey.ToStrPos());

		BtFinder.m_IndexSelected = -1;

		SaveFile(m_LvlPtoEdition, string.Empty);
		BtFinder.m_IndexSelected = BtFinder.m_LPto.Count - 1;
		ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Editor;

		MthLevelInst.m_Instance.Start(string.Empty);

		m_BtRules.m_LBtToggleRules.Clear();
		m_BtRules.m_LBtToggleRules = new List<BtToggleRules>();
		m_BtRules.Init();

		m_BtParams.m_LBtParam.Clear();
		m_BtParams.m_LBtParam = new List<Button>();
		m_BtParams.InitParam();

		m_RestartScene = true;
		m_ReloadPto = true;
	}

	// Del file
	private void EventDelFile(string _sz)
	{
		if (BtFinder.m_IndexSelected != -1)
		{
			BtFinder.m_LPto.RemoveAt(BtFinder.m_IndexSelected);
			BtFinder.m_IndexSelected = -1;
		}
	}

	// Duplicate file
	private void EventDuplicateFile(string _sz)
	{
		if (BtFinder.m_IndexSelected != -1)
		{
			MthLevelPto _copy = new MthLevelPto();
			BtFinder.m_LPto[BtFinder.m_IndexSelected].CopyTo(ref _copy);
			BtFinder.m_LPto.Add(_copy);
			BtFinder.m_IndexSelected = BtFinder.m_LPto.Count - 1;
		}
	}

	// Create new directory
	private void EventNewDirectory(string _sz)
	{
		int _count = 0;
		string _newPath = "Dossier_lvl_";
		_newPath += _count.ToString();

		DirectoryInfo _dirInfo = new DirectoryInfo(_sz);

		while (Directory.Exists(_dirInfo.FullName + "/" + _newPath))
		{
			_count++;
			_newPath = "Dossier_lvl_" + _count.ToString();
		}

		_newPath = _dirInfo.FullName + "/" + _newPath;
		_newPath = Directory.CreateDirectory(_newPath).FullName;

		DirectoryInfo[] _LDInfo = _dirInfo.GetDirectories();

		for (int i = 0; i < _LDInfo.Length; i++)
		{
			if (_LDInfo[i].FullName == _newPath)
			{
				m_BtFinder.setIndex(i);
				break;
			}
		}
	}

	// Del directory
	private void EventDelDirectory(string _sz)
	{
		DirectoryInfo _dirInfo = new DirectoryInfo(_sz);
		DirectoryInfo[] _LDInfo = _dirInfo.GetDirectories();

		for (int i = 0; i < _LDInfo.Length; i++)
		{
			if (i == BtFinder.m_IndexSelected)
			{
				Directory.Delete(_LDInfo[i].FullName, true);
				m_BtFinder.setIndex(-1);
				break;
			}
		}
	}

	// Duplicate directory
	private void EventDuplicateDirectory(string _sz)
	{
		DirectoryInfo _currentInfo = new DirectoryInfo(_sz);
		DirectoryInfo[] _lDInfo = _currentInfo.GetDirectories();

		DirectoryInfo _oldDirInfo = null;
		DirectoryInfo _newDirInfo = null;

		for (int i = 0; i < _lDInfo.Length; i++)
		{
			if (i == BtFinder.m_IndexSelected)
			{
				_oldDirInfo = new DirectoryInfo(_lDInfo[i].FullName);
				break;
			}
		}

		EventNewDirectory(_sz);
		_lDInfo = _currentInfo.GetDirectories();

		for (int i = 0; i < _lDInfo.Length; i++)
		{
			if (i == BtFinder.m_IndexSelected)
			{
				_newDirInfo = new DirectoryInfo(_lDInfo[i].FullName);
				break;
			}
		}

		if (_oldDirInfo != null && _newDirInfo != null)
		{
			FileInfo[] _lFiles = _oldDirInfo.GetFiles();

			for (int i = 0; i < _lFiles.Length; i++)
			{
				File.Copy(_lFiles[i].FullName, _newDirInfo.FullName + "/" + _lFiles[i].Name);
			}

			for (int i = 0; i < _lDInfo.Length; i++)
			{
				if (_lDInfo[i].FullName == _newDirInfo.FullName)
				{
					m_BtFinder.setIndex(i);
					break;
				}
			}
		}
	}

	#endregion // FILE_EVENT

	#region FUNC

	// Function save file
	public void SaveFile(MthLevelPto _LvlPto, string _path)
	{
		MthLevelPto _newLvl = new MthLevelPto();
		_LvlPto.CopyTo(ref _newLvl);

		if (BtFinder.m_IndexSelected != -1)
		{
			BtFinder.m_LPto[BtFinder.m_IndexSelected] = _newLvl;
		}
		else
		{
			BtFinder.m_LPto.Add(_newLvl);
		}
	}

	// Init background Texture
	public void InitLBackground(string _Directory)
	{
		UnityEngine.Object[] _TextLoad = Resources.LoadAll(_Directory);
		m_LBackgournd = new Texture2D[_TextLoad.Length];
		_TextLoad.CopyTo(m_LBackgournd, 0);
	}

	#endregion FUNC

	#region Solver

	// Test solver
	public void TestSolverEqt(MthCardLine _EqtToSolve)
	{
		List<ScPlayEditor2.EqtFunction> _LEqtFunction = new List<ScPlayEditor2.EqtFunction>();

		if (this.m_RulesSimplify[0])
		{
			_LEqtFunction.Add(VfFunc.TrySimplifyKill1);
		}

		if (this.m_RulesSimplify[1])
		{
			_LEqtFunction.Add(VfFunc.TrySimplifyXDivX);
		}

		if (this.m_RulesSimplify[2])
		{
			_LEqtFunction.Add(VfFunc.TrySimplifyNXAddNX);
		}

		if (this.m_RulesSimplify[3])
		{
			_LEqtFunction.Add(VfFunc.TrySimplifyNmultN);
		}

		if (this.m_RulesSimplify[4])
		{
			_LEqtFunction.Add(VfFunc.TrySimplifyXminX);
		}

		if (this.m_RulesSimplify[5])
		{
			_LEqtFunction.Add(VfFunc.TrySimplifyNAddN);
		}

		if (this.m_RulesSimplify[6])
		{
			_LEqtFunction.Add(VfFunc.TrySimplifyKill0);
		}

		bool _StuffSimplify = false;
		int _NbSimplified = 0;

		do
		{
			int _test = 0;
			_StuffSimplify = false;

			if (this.m_Steps[0])
			{
				_test = _EqtToSolve.IsQuadratic(MthCardBk.m_CardKey);

				// IsQuadratic returning 1 divides both sides by X and -1 multiplies both sides by
				// X; any other value leaves the line unchanged.
				if (_test == 1)
				{
					_EqtToSolve.ApplyDiv(VfFunc.X_CARD);
				}
				else if (_test == -1)
				{
					_EqtToSolve.ApplyMult(VfFunc.X_CARD);
				}

				_EqtToSolve.DoAllSimplificationRecursiv();
				this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);
				_EqtToSolve.DoAllSimplificationRecursiv();
			}

			// When some X is not in a denominator, X terms are gathered on one side and factorised
			// until TryFactorise reports no change, then the quadratic check runs again.
			if (_EqtToSolve.AllXAreDeno() == false)
			{
				VfFunc.PutAllXOnSameSide(ref _EqtToSolve);
				this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);
				bool _useMe = true;

				while (_useMe)
				{
					_useMe = VfFunc.TryFactorise(ref _EqtToSolve);
					this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);
				}

				_EqtToSolve.DoAllSimplificationRecursiv();
				this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);
				_EqtToSolve.DoAllSimplificationRecursiv();

				_test = _EqtToSolve.IsQuadratic(MthCardBk.m_CardKey);

				if (_test == 1)
				{
					_EqtToSolve.ApplyDiv(VfFunc.X_CARD);
				}
				else if (_test == -1)
				{
					_EqtToSolve.ApplyMult(VfFunc.X_CARD);
				}

				_EqtToSolve.DoAllSimplificationRecursiv();
				this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);
				_EqtToSolve.DoAllSimplificationRecursiv();

				// An X nested inside an inner add group is freed by simplifying brackets,
				// developing, and simplifying brackets again.
				if (FreeXWithDev(_EqtToSolve))
				{
					_useMe = true;

					while (_useMe)
					{
						_useMe = VfFunc.TrySimplifyBracket(ref _EqtToSolve);
					}

					_EqtToSolve.DoAllSimplificationRecursiv();
					VfFunc.TryDevelop(ref _EqtToSolve);
					_EqtToSolve.DoAllSimplificationRecursiv();
					_useMe = true;

					while (_useMe)
					{
						_useMe = VfFunc.TrySimplifyBracket(ref _EqtToSolve);
					}
				}
			}

			this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);

			if (this.m_Steps[1])
			{
				if (_EqtToSolve.AllXAreDeno() || (this.m_Steps[1] == true))
				{
					this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);
					List<MthCardBase> _LADen = VfFunc.GetAllXDen(_EqtToSolve);

					// Both sides are multiplied by each X denominator that is still in the line,
					// simplifying after each multiplication.
					for (int i = 0; i < _LADen.Count; i++)
					{
						if (_LADen[i].IsDeno() && _EqtToSolve.ContainCardRecurs(_LADen[i]))
						{
							_EqtToSolve.ApplyMult(_LADen[i]);

							_EqtToSolve.DoAllSimplificationRecursiv();
							this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);

							_EqtToSolve.DoAllSimplificationRecursiv();
						}
					}

					_EqtToSolve.DoAllSimplificationRecursiv();
				}
			}

			if (this.m_Steps[2])
			{
				this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);
			}

			if (this.m_Steps[3])
			{
				_EqtToSolve.DoAllSimplificationRecursiv();
				VfFunc.IsolateX(ref _EqtToSolve);
				_EqtToSolve.DoAllSimplificationRecursiv();
			}

			if (this.m_Steps[4])
			{
				this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);
				_EqtToSolve.DoAllSimplificationRecursiv();
			}

			if (this.m_Steps[5])
			{
				bool _useMe2 = true;
				bool _updated = false;

				this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);
				_updated = VfFunc.FreeX(ref _EqtToSolve);

				if (_updated == true)
				{
					_StuffSimplify = true;
				}

				// Caps FreeX repetitions at 30 so a FreeX that keeps reporting changes cannot loop
				// forever.
				int antiloop = 0;

				while (_updated && antiloop < 30)
				{
					_EqtToSolve.DoAllSimplificationRecursiv();
					this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);
					_updated = VfFunc.FreeX(ref _EqtToSolve);
					antiloop = antiloop + 1;
				}

				if (antiloop >= 30)
				{
					_NbSimplified = 101;
					break;
				}

				VfFunc.ExploseAllCreateCard(ref _EqtToSolve);
				this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction);
				_EqtToSolve.DoAllSimplificationRecursiv();
				_useMe2 = true;

				VfFunc.UpdateBracket(ref _EqtToSolve);

				while (_useMe2)
				{
					_useMe2 = VfFunc.TrySimplifyBracket(ref _EqtToSolve);

					if (_useMe2)
					{
						_StuffSimplify = true;
					}
				}

				_EqtToSolve.DoAllSimplificationRecursiv();
			}

			if (this.m_Steps[7])
			{
				if (VfFunc.PutAllXOnSameSide(ref _EqtToSolve))
				{
					_StuffSimplify = true;
				}

				if (this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction))
				{
					_StuffSimplify = true;
				}

				if (VfFunc.TryFactorise(ref _EqtToSolve))
				{
					_StuffSimplify = true;
				}
			}

			// Developing is tried only when nothing else changed in this pass, and gathering X on
			// one side (step 6) only when developing changed nothing as well.
			if (_StuffSimplify == false)
			{
				_StuffSimplify = VfFunc.TryDevelop(ref _EqtToSolve);
			}

			if (_StuffSimplify == false)
			{
				if (this.m_Steps[6])
				{
					if (VfFunc.PutAllXOnSameSide(ref _EqtToSolve))
					{
						_StuffSimplify = true;
					}
				}
			}

			// With nothing changed and exactly one X card that is not recto, both sides are
			// multiplied by -1 built with the preferred card type.
			if (_StuffSimplify == false)
			{
				List<MthCardBase> _LStuffX = new List<MthCardBase>();
				_EqtToSolve.CountCard(_LStuffX, MthCardBk.m_CardKey, false);

				if (_LStuffX.Count == 1)
				{
					if (_LStuffX[0].m_IsRecto == false)
					{
						_EqtToSolve.m_LeftSide.ApplyMult(new MthCardEltNum(-1, RlRuleMgr.PreferedCardType));
						_EqtToSolve.m_RightSide.ApplyMult(new MthCardEltNum(-1, RlRuleMgr.PreferedCardType));
					}
				}
			}

			_EqtToSolve.DoAllSimplificationRecursiv();

			if (this.ApplyLEqtFunc(ref _EqtToSolve, _LEqtFunction))
			{
				_StuffSimplify = true;
			}

			_NbSimplified += 1;
		}
		while (_StuffSimplify && this.m_Steps[8] && _NbSimplified < 100);
	}

	// Apply function in _LEqtFunction
	public bool ApplyLEqtFunc(ref MthCardLine _Eqt, List<ScPlayEditor2.EqtFunction> _LEqtFunction)
	{
		bool _UpdatLoop = false;
		bool _ToReturn = false;
		int _nbCall = 0;

		do
		{
			_UpdatLoop = false;

			foreach (ScPlayEditor2.EqtFunction _func in _LEqtFunction)
			{
				if (_func(ref _Eqt))
				{
					_UpdatLoop = true;
					_ToReturn = true;
				}
			}

			_nbCall += 1;
		}
		while (_UpdatLoop && _nbCall < 50);

		if (_nbCall >= 50)
		{
			Debug.Log("Solver failed solving eqt");
		}

		return _ToReturn;
	}

	// Check if any X have dev
	public bool FreeXWithDev(MthCardLine _eqt)
	{
		List<MthCardBase> _LCards = new List<MthCardBase>();
		_eqt.CountCard(_LCards, MthCardBk.m_CardKey, false);
		bool _result = false;

		for (int k = 0; k < _LCards.Count; k++)
		{
			MthCardGroupAdd _lastDev = (MthCardGroupAdd)_LCards[k].GetBoardParent();
			MthCardBase _parent = _LCards[k];

			while (_lastDev != _parent)
			{
				_parent = _parent.m_Parent;

				if (_parent is MthCardGroupAdd && _parent != _lastDev)
				{
					_result = true;
					break;
				}
			}
		}

		return _result;
	}

	#endregion // Solver

	/// <summary>
	/// Signature of a solver step: it takes the line by reference and returns true when it changed
	/// it.
	/// </summary>
	public delegate bool EqtFunction(ref MthCardLine _mcl);
}
