/*
 * Runs one playable level scene: ScAwake loads the level, ScStart builds the replay, undo and
 * show-solution buttons, and each frame moves a four-phase state machine through Play,
 * WinDetected, AnimWin and MenuScore. StateUpdate, called from ScUpdate, detects the win and
 * handles taps on the score menu. ScOnGUI draws the scene and makes the WinDetected to AnimWin and
 * AnimWin to MenuScore moves. Showing the solution sets a static flag and restarts the level
 * through StartNextLevel, whose closing ScStart then starts the level reader's playback. A
 * solution-tester mode replays each level's solution, logs TRUE or FALSE per level and advances on
 * its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScPlayHelp : ScPlayBase
{
	/// <summary>
	/// Phases in the order a level goes through them; StateUpdate and ScOnGUI each perform some of
	/// the moves between them.
	/// </summary>
	public enum State
	{
		Play,
		WinDetected,
		AnimWin,
		MenuScore
	}

	public Texture2D m_ShowSoluceTxt;
	
	/// <summary>
	/// Starts true so ReleaseResourcesIfNecessary does nothing until the move into MenuScore sets
	/// it false; the first tap on the score menu then flushes once.
	/// </summary>
	private bool m_HasCleanedMemory = true;
	public State m_State;
	/// <summary>
	/// Time.time when the X card animation started; WinDetected moves on by itself 1 second after
	/// it, or 2 with the radar effect.
	/// </summary>
	public float m_TimeWon;
	private ActionAnimWinSousLevel m_ActionAnimWinSousLevel;
	public MthLevelBk m_LvlBk;
	public MthMenuWinBase m_MenuWin;
	public MthDecorAvatar m_MthDecorAvatar;
	/// <summary>
	/// Gates the ShowSolution button, which is enabled only after Replay was pressed on this level;
	/// StartNextLevel clears it when the level index changes.
	/// </summary>
	private bool m_HasPressedRestart;
	public Button m_BtShowSolution;
	public bool m_SolutionIsWrong;
	public bool m_ForceNextLvl;
	/// <summary>
	/// Solution-tester frame counter: it grows each update once the reader has finished its demo,
	/// and a value above 1000 while still in Play marks the level FALSE.
	/// </summary>
	public int m_PassCount;
	public bool m_Solutionfound;
	public bool m_RulesShooted;
	/// <summary>
	/// Static so it survives the restart that PlaySolution triggers; ScStart reads it to decide
	/// whether to start solution playback.
	/// </summary>
	public static bool m_IsShowingSolution = false;

	/// <summary>
	/// Parallel lists: m_LRulesStatus[i] holds whether the rule named m_RulesToShoot[i] was active
	/// before the win switched it off.
	/// </summary>
	List<string> m_RulesToShoot = new List<string>();
	List<bool> m_LRulesStatus = new List<bool>();

	/// <summary>
	/// Called once per win from StateUpdate, guarded by m_RulesShooted; it refills both lists, then
	/// records each named rule's activation before turning it off.
	/// </summary>
	void DisableRulesToShoot()
	{
		m_RulesToShoot.Clear();
		m_LRulesStatus.Clear();
		//clean
		m_RulesToShoot.Add("ChangeSide");
		m_RulesToShoot.Add("Appears1");
		m_RulesToShoot.Add("DeckToAdd");
		m_RulesToShoot.Add("DeckToBubble");
		m_RulesToShoot.Add("DeckToDiv");
		m_RulesToShoot.Add("DeckToMult");
		m_RulesToShoot.Add("CreateAOnA");
		// Reading the status before SetRuleAttribute matters; in the reverse order every rule
		// would be recorded as inactive and never restored.
		for (int i = 0; i < m_RulesToShoot.Count; i++)
		{
			m_LRulesStatus.Add(RlRuleMgr.m_Inst.IsRulesActivated(m_RulesToShoot[i]));
			RlRuleMgr.m_Inst.SetRuleAttribute(m_RulesToShoot[i], false, false);
		}
		m_RulesShooted = true;
	}
	
	/// <summary>
	/// Re-enables only the rules that were active before the win. It then empties both lists, so a
	/// second call, or a call when nothing was switched off, changes nothing.
	/// </summary>
	void ResetRulesStatus()
	{
		for (int i = 0; i < m_LRulesStatus.Count; i++)
		{
			if (m_LRulesStatus[i] == true)
			{
				RlRuleMgr.m_Inst.SetRuleAttribute(m_RulesToShoot[i], true, false);
			}
		}
		m_LRulesStatus.Clear();
		m_RulesToShoot.Clear();
		m_RulesShooted = false;
	}

	/// <summary>
	/// Always builds an MthMenuWin3; the AnimWin branch of ScOnGUI casts m_MenuWin to that type.
	/// </summary>
	void CreateMenuWin()
	{
		m_MenuWin = new MthMenuWin3(this);
	}

	void OpenMenuWin(int _level1, bool _WasThresholdLevel)
	{
		m_MenuWin.Open(_level1, _WasThresholdLevel);
	}

	void MenuWinOnGUI()
	{
		m_MenuWin.OnGUI();
	}

	bool MenuWinHasFinished()
	{
		return m_MenuWin.HasFinished();
	}

	/// <summary>
	/// The global managers are created, if the intro scene has not done so, before the level book
	/// is fetched and the level is loaded.
	/// </summary>
	public override void ScAwake()
	{
		m_Logger.SetLevel(Level.Error);
		m_ShowSoluceTxt = (Texture2D)Resources.Load("Images/HUD/solution");
		if (PrefMgr.m_Game == PrefMgr.Game.Dream)
		{
			m_MthDecorAvatar = MthDecorAvatar.GetInstance();
			m_MthDecorAvatar.m_ShowAvatar = true;
			ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;
		}

		RlRuleCreateCard.ClearList();
		base.ScAwake();
		RlRuleBase.m_ForceActivation = false;
		AwakeOtherScenes();
		m_LvlBk = MthLevelBk.GetInstance();
		CreateMenuWin();
		// The level to load comes from the static ScInfoMgr.m_LevelToLoad set before this scene is
		// entered.
		LoadGameLevel(ScInfoMgr.m_LevelToLoad);
		m_HasPressedRestart = false;
	}

	/// <summary>
	/// Runs after ScAwake and again at the end of every StartNextLevel. It ends any previous win
	/// animation, throws if the level has no best solution, rebuilds history and buttons, and
	/// optionally starts solution playback.
	/// </summary>
	public override void ScStart()
	{
		base.ScStart();
		if (PrefMgr.m_Game == PrefMgr.Game.Dream)
		{
			m_MthDecorAvatar.Start();
		}
		if (m_ActionAnimWinSousLevel != null)
		{
			m_ActionAnimWinSousLevel.EndAction();
			m_ActionAnimWinSousLevel = null;
		}
		if (m_LvlInstance.m_Pto.m_BestSolution == null)
		{
			throw new Exception("Missing Best Solution");
		}
		m_ActionAnimWinSousLevel = new ActionAnimWinSousLevel3();
		InitHist();
		InitBT();

		m_LvlInstance.m_Reader.m_IsOnPause = false;
		m_Solutionfound = false;
		// Playback starts only when a solution was requested or tests are running; in any other
		// case m_Solutionfound stays false.
		if (m_IsShowingSolution || ScTest2.TestSolutions == true)
			m_Solutionfound = m_LvlInstance.m_Reader.InitFromLvlScPlayHelp();
		if (m_Solutionfound == false)
		{
			
			// 1001 is already over the tester's 1000 threshold, so in tester mode a level whose
			// solution could not be started is reported FALSE on the next update.
			m_PassCount = 1001;
		}

		// Drops the first queued solution popup, so the one that triggered this restart does not
		// survive into the replayed level.
		if (m_ActionMgr.m_LAction.Find(act => act is ActionPopupSolution) != null)
		{
			ActionBase action = m_ActionMgr.m_LAction.Find(act => act is ActionPopupSolution);
			m_ActionMgr.m_LAction.Remove(action);
		}

		m_RulesShooted = false;
	}

    /// <summary>
    /// Both buttons anchor at (1,0) and are shifted by pixel insets. With a width of 100, Replay is
    /// offset by -50 and Undo by -150, so Undo sits to its left.
    /// </summary>
    public void InitBT()
    {
        //ReplayLevel

        Vector2 position = new Vector2(1f,0);
        Vector2 size = new Vector2(m_WidthReplay, m_HeightReplay);
        m_BtReplayLevel = new Button("ReplayLevel", position, size, m_TexReplayButtonUp, null, m_TexReplayButtonDown);
        m_BtReplayLevel.m_BtPixelInset = new Vector2(-size.x / 2f , size.y / 2f);
        m_BtReplayLevel.InputUp += OnReplayButtonClicked;
        ButtonMgr.getSingleton().AddBouton(m_BtReplayLevel);
        
        //UndoMove
        position = new Vector2(1f, 0);
        size = new Vector2(m_WidthUndo, m_HeightUndo);
        m_BtUndoMove = new Button("UndoMove", position, size, m_TexUndoButtonUp, null, m_TexUndoButtonDown);
        m_BtUndoMove.m_BtPixelInset = new Vector2(-size.x * 1.5f, size.y / 2f);
        m_BtUndoMove.InputUp += OnUndoMoveClicked;
        // Undo also restores the rules that DisableRulesToShoot switched off at the win.
        m_BtUndoMove.InputUp += ResetRulesStatus;
        ButtonMgr.getSingleton().AddBouton(m_BtUndoMove);

        //ShowSolution
        if (IsFeaturedShowSolution())
        {
            // ScStart runs again on every restart, so the button is created only if ButtonMgr has
            // none of that name; the field keeps the earlier instance.
            if (ButtonMgr.getSingleton().GetBt("ShowSolution") == null)
            {
                m_BtShowSolution = new Button("ShowSolution", m_BtUndoMove.m_Position, new Vector2(m_ShowSoluceTxt.width, m_ShowSoluceTxt.height), m_ShowSoluceTxt, null, null);
                m_BtShowSolution.m_BtPixelInset = m_BtUndoMove.m_BtPixelInset;
                // Its y inset is a third of its own height, and x moves a further 1.5 of its
                // widths left of Undo's inset.
                m_BtShowSolution.m_BtPixelInset.y = m_BtShowSolution.m_Size.y / 3;
                m_BtShowSolution.m_BtPixelInset.x -= m_BtShowSolution.m_Size.x * 1.5f;
                m_BtShowSolution.InputUp += OpenSolutionPopUp;
                ButtonMgr.getSingleton().AddBouton(m_BtShowSolution);
            }
            if (m_BtShowSolution != null)
                m_BtShowSolution.m_Activated = !m_IsShowingSolution && m_HasPressedRestart;
        }

        // Leaving through Back stops any solution playback and restores rules switched off by a
        // win.
        ButtonMgr.getSingleton().GetBt("Back").InputUp += () =>
        {
            if (m_IsShowingSolution)
                m_LvlInstance.m_Reader.StopRead();
            ResetRulesStatus();
        };
    }

    private bool IsFeaturedShowSolution()
    {
        return true;
    }
	
	/// <summary>
	/// The restart passes through StartNextLevel into ScStart, which sees m_IsShowingSolution and
	/// starts the reader.
	/// </summary>
	public void PlaySolution()
	{
		GamingStatsMgr.GetInstance().NotifyLevelHelp();
		m_IsShowingSolution = true;
		ScRestartLevel();
	}
	
	/// <summary>
	/// The button stays disabled while the popup is open. The second callback removes the reader's
	/// play/pause and stop buttons and turns the button back on.
	/// </summary>
	public void OpenSolutionPopUp()
	{
		m_BtShowSolution.m_Activated = false;
		m_ActionMgr.Add(new ActionPopupSolution(TextMgr.Get("Solution.Show"), PlaySolution,
		                                        
		                                        () => { 
			ButtonMgr.getSingleton().RemoveBt(m_LvlInstance.m_Reader.m_BtPlayPause.m_BtName);
			ButtonMgr.getSingleton().RemoveBt(m_LvlInstance.m_Reader.m_BtStop.m_BtName);
			m_BtShowSolution.m_Activated = true;
		} ));
	}

	/// <summary>
	/// The state machine does not run while the tutorial blocks. The rest drives the solution
	/// tester.
	/// </summary>
	public override void ScUpdate()
	{
		base.ScUpdate();
		HandleGUIButtonClicks();
		if (LeavingScene())
		{
			ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;
			ButtonMgr.getSingleton().ClearAllBt();
		}
		if(m_TutoMgr.IsBlocking() == false)
			StateUpdate();
		//Solution Test
		if(MthLevelRecorder.InputInfoReader.m_SolutionTester)
		{
			// The demo finished over 1000 frames ago and the level never left Play, so the
			// solution is logged as failing and the tester moves on.
			if(m_State == State.Play && m_PassCount>1000)
			{
				// The chapter is shown 1-based and the level index as stored: chapter id 0 and
				// index 3 give "Chapter 1 - lvl 3 :FALSE".
				ScTest2.m_TestResult.m_ResultTestInfo.Add("Chapter "+ (MthChapterMgr.m_ChapterCurrentID+1) + " - lvl " +  m_CurrentLevelIntIdx + " :FALSE" );
				// On the last level of the book the tester goes to the victory scene instead of a
				// next level.
				if(m_CurrentLevelIntIdx+1>= m_LvlBk.NbLevels())
				{
					LoadLevel("ScVictory",true);
					m_PassCount = 0;
					m_LvlInstance.m_Reader.Stop();
					m_IsShowingSolution = false;
				}
				else
				{
					StartNextLevel(m_CurrentLevelIntIdx+1);
					m_IsShowingSolution = false;
					m_LvlInstance.m_ReadMode= false;
					m_LvlInstance.m_Reader.Stop();
					m_PassCount = 0;

				}
			}
			
			// Restarts with solution playback on each update in Play until the level instance
			// reports m_ReadMode.
			if(m_State == State.Play && MthLevelRecorder.InputInfoReader.m_SolutionTester && !MthLevelInst.m_Instance.m_ReadMode)
			{
				PlaySolution();
			}
			// Counts frames once the demo has ended; the FALSE check above compares this count to
			// 1000.
			if(m_LvlInstance.m_Reader.m_HasFinishDemo)
				m_PassCount ++;
			
		}

	}

	public override void ScFixedUpdate()
	{
		base.ScFixedUpdate();
		if (PrefMgr.m_Game == PrefMgr.Game.Dream)
		{
			m_MthDecorAvatar.FixedUpdate();
		}
	}

	/// <summary>
	/// Opens the score menu and saves progress. The dragon transform is requested when
	/// MthLevelBk.GetLevel differs for this level and the next: 2 and 3 gives true. On the last
	/// level both values are equal, so it is false.
	/// </summary>
	void StartMenuWin()
	{
		bool bDoDragonTransform = false;
		int level1 = MthLevelBk.GetLevel(m_CurrentLevelStringId);
		int level2 = level1;
		string nextLevelId = null;
		if (m_CurrentLevelIntIdx + 1 < m_LvlBk.NbLevels())
		{
			nextLevelId = m_LvlBk.FindLevelId(m_CurrentLevelIntIdx + 1);
			level2 = MthLevelBk.GetLevel(nextLevelId);
		}
		bDoDragonTransform = level1 != level2;

		OpenMenuWin(level2, bDoDragonTransform);

		if(m_ActionAnimWinSousLevel as ActionAnimWinSousLevel3 != null)
			(m_ActionAnimWinSousLevel as ActionAnimWinSousLevel3).m_DoDragonTransform = bDoDragonTransform && ScIntro.IsSideA();


		PlPlayerStatus.LevelStatus levelStatus = PlPlayerMgr.m_CurrentPlayer.GetOrCreateLevelStatus(MthChapterMgr.m_ChapterCurrentID, m_CurrentLevelStringId);
		// Stars only ever go up: a level won with 2 stars is updated by a 3-star win but kept by a
		// 1-star win.
		if (!levelStatus.IsWon() || levelStatus.GetNbStar() < m_LvlResult.m_NbStar)
		{
			levelStatus.SetWon(m_LvlResult.m_NbStar);
		}
		m_Logger.Info("Won {0} {1}", new object[] { m_CurrentLevelStringId, levelStatus });

		// Also unlocks the next level in the chapter, if there is one and it is locked.
		if (nextLevelId != null)
		{
			PlPlayerStatus.LevelStatus nextLevelStatus = PlPlayerMgr.m_CurrentPlayer.GetOrCreateLevelStatus(MthChapterMgr.m_ChapterCurrentID, nextLevelId);
			if (nextLevelStatus.IsLocked())
			{
				nextLevelStatus.Unlock();
				m_Logger.Info("Unlock {0} {1}", new object[] { nextLevelId, nextLevelStatus });
			}
		}
	}
	

	/// <summary>
	/// Draws the scene and performs the GUI-driven moves from WinDetected to AnimWin and from
	/// AnimWin to MenuScore; nothing is drawn once the scene is being left.
	/// </summary>
	public override void ScOnGUI()
	{
		if (!LeavingScene())
		{
			m_MthDecor.OnGUI();
			switch (m_State)
			{
				case State.Play:
					{
						m_LvlInstance.OnGUI();
						break;
					}
				case State.WinDetected:
					{
						m_LvlInstance.OnGUI();
						// The win is checked again each frame; if it no longer holds, the state
						// falls back to Play.
						if (MthLevelFunc.IsWon())
						{
                            MthCardLineHist.m_Activated = false;
							m_MyHistMgr.Kill();
                            if (IsFeaturedShowSolution())
                            {
                                ButtonMgr.getSingleton().RemoveBt(m_BtShowSolution);
                            }
                            m_ActionAnimX.SetCard(MthLevelFunc.FindX());
							// Seconds after m_TimeWon before the win proceeds without a click; the
							// radar effect adds one more.
							float WaitTime = 1f;
							if (m_LvlInstance.m_Pto.m_FxRadar)
							{
								WaitTime += 1f;
							}
							if (Input.GetButtonDown("Fire1") || Time.time > m_TimeWon + WaitTime)
							{
								Vector2 MousePosition = Input.mousePosition;
								MousePosition = GUIUtil.AdaptScreenToIpad(MousePosition);
								MthCardBase card = m_ActionAnimX.m_Card;
								float sqrEuclideanDistanceX = MousePosition.x - card.m_WL2.x;
								// The mouse y is flipped because Input.mousePosition counts from
								// the bottom while the card position counts from the top of the
								// adapted screen.
								float sqrEuclideanDistanceY = GUIUtil.IpadScreen.y - MousePosition.y - card.m_WL2.y;
								// Proceeds on a click within 100 pixels of the X card, squared
								// offset below 10000, or on timeout. Offsets of -10 and 8 give
								// 164, so a click there counts.
								if (sqrEuclideanDistanceX * sqrEuclideanDistanceX + sqrEuclideanDistanceY * sqrEuclideanDistanceY < 100 * 100 || Time.time > m_TimeWon + WaitTime)
								{
									if (m_LvlInstance.m_Pto.m_FxDrawXParticles)
									{
										m_LvlInstance.m_DrawX.XParticleShow(false);
									}
									m_ActionAnimX.EndAction();
									// Must run before StartMenuWin, which reads
									// m_LvlResult.m_NbStar to store the stars.
									m_LvlResult.ComputeResult();
									if (m_ActionAnimWinSousLevel != null)
									{
										m_ActionAnimWinSousLevel.SetCard(card);
										m_ActionAnimWinSousLevel.StartAction();
									}
									m_State = State.AnimWin;
									StartMenuWin();
								}

							}
						}
						else
						{
							m_State = State.Play;
						}
						break;
					}
				case State.AnimWin:
					{
						m_LvlInstance.OnGUI();
						if (m_ActionAnimWinSousLevel != null)
						{
							m_ActionAnimWinSousLevel.OnGUI();
						}

						// Flags on the win animation drive the menu: the halo, the menu itself,
						// which also enters MenuScore and saves the player, and the dragon.
						if (m_ActionAnimWinSousLevel as ActionAnimWinSousLevel3 != null)
						{
							ActionAnimWinSousLevel3 animWinSousLevel3 = (m_ActionAnimWinSousLevel as ActionAnimWinSousLevel3);
							if (animWinSousLevel3.m_CanDisplayOpenBoxHalo)
							{
								(m_MenuWin as MthMenuWin3).ActivateHaloOpen();
							}
							if (animWinSousLevel3.m_CanShowMenuWin)
							{
								(m_MenuWin as MthMenuWin3).ActivateMenuDisplay();
								m_State = State.MenuScore;
								m_GamingStatMrg.NotifyLevelEnd(m_LvlResult);
								// Lets the first tap on the score menu release textures and unused
								// assets.
								m_HasCleanedMemory = false;
								
								PlPlayerMgr.SaveCurrentPlayer();
							}
							if (animWinSousLevel3.m_CanShowDragon)
							{
								(m_MenuWin as MthMenuWin3).ActivateDragonDisplay();
							}
						}
						MenuWinOnGUI();
						break;
					}
				case State.MenuScore:
					{
						// The win animation keeps drawing underneath the score menu.
						m_ActionAnimWinSousLevel.OnGUI();
						m_MthDecor.m_DrawBottomDragon = false;
						MenuWinOnGUI();
						break;
					}
			}
			if(m_TutoMgr.IsBlocking() == false)
				m_ActionMgr.OnGUI();
			
			if(PrefMgr.GetSelectedLevelDesignLoaderKey() != "Practice")
				m_MthDecor.OnGUIFront();
			m_MthDecor.OnGUIShowLevel();

			// Button activation is recomputed every GUI frame from the current state.
			if (m_BtUndoMove != null)
			{
				m_BtUndoMove.m_Activated = ComputeShowUndo();
			}
			if(m_BtReplayLevel != null)
			{
				m_BtReplayLevel.m_Activated = !m_TutoMgr.IsBlocking() && !m_IsShowingSolution;
			}

			if (!m_TutoMgr.IsBlocking() && !m_IsShowingSolution)
				if (m_State == State.Play || m_State == State.WinDetected)
				{
					if (m_TutoMgr.HasHintTuto())
					{
						DrawHintButton();
					}
				}

            if (PrefMgr.m_Game == PrefMgr.Game.Dream)
            {
				//Avatar GUI
				m_MthDecorAvatar.OnGUI();
            }
			m_TutoMgr.OnGUI();
			m_MthDecor.DrawCine();
			ButtonMgr.getSingleton().BtMgrOnGUI();
		}
    }

    /// <summary>
    /// True only in Play or WinDetected with no blocking tutorial and no solution playing, and only
    /// if a line can be undone or the create-card tool is active, where undo cancels the creation.
    /// </summary>
    private bool ComputeShowUndo()
    {
        if (m_TutoMgr.IsBlocking() == false && m_IsShowingSolution == false)
        {
            if (m_State == State.Play || m_State == State.WinDetected)
            {
                if (m_LvlInstance.m_EqtLineList.CanUndo() || RlToolMgr.m_Inst.m_CurrentTool == RlToolMgr.m_Inst.GetTool("RlToolCreateCard"))
                {
                    return true;
                }
            }
        }

        return false;
    }

	/// <summary>
	/// Also serves restarts, where which equals the current index and m_HasPressedRestart is kept.
	/// It clears actions and buttons, starts the level and decor, picks the win animation type and
	/// ends in ScStart.
	/// </summary>
	void StartNextLevel(int which)
	{
		m_ActionMgr.m_LAction.Clear();
		ButtonMgr.getSingleton().ClearAllBt();
		ButtonMgr.getSingleton().ClearCache();
		m_PassCount = 0;
		if (PrefMgr.m_Game == PrefMgr.Game.Dream)
		{
			m_MthDecorAvatar.m_ShowAvatar = true;
		}
		DebugMgr.Clear();
		m_MyHistMgr.Kill();
		if (m_CurrentLevelIntIdx != which)
		{
			m_HasPressedRestart = false;
		}
		string labelLevel = m_LvlBk.FindLevelId(which);
		m_CurrentLevelIntIdx = which;
		m_CurrentLevelStringId = labelLevel;
		m_TutoMgr.EndTuto();
		m_LvlInstance.Start(m_CurrentLevelStringId);
		m_MthDecor.StartDecor(m_CurrentLevelIntIdx);
		m_GamingStatMrg.NotifyLevelStart(m_LvlInstance);
		m_State = State.Play;
		if (m_MenuWin != null)
		{
			m_MenuWin.Close();
		}
		if (m_LvlInstance.m_Pto.m_BestSolution == null)
		{
			// An existing win animation is reused only when its concrete type already matches;
			// otherwise a new one of the needed type is made.
			if (m_ActionAnimWinSousLevel == null || m_ActionAnimWinSousLevel.GetType() != typeof(ActionAnimWinSousLevel1))
			{
				m_ActionAnimWinSousLevel = new ActionAnimWinSousLevel1();
			}
		}
		else if (m_ActionAnimWinSousLevel == null || m_ActionAnimWinSousLevel.GetType() != typeof(ActionAnimWinSousLevel3))
		{
			m_ActionAnimWinSousLevel = new ActionAnimWinSousLevel3();
		}


        m_ActionAnimX.EndAction();
		InitHist();
		// Levels without guidance play as GameNoHelp, which changes how StateUpdate detects the
		// win.
		if (m_LvlInstance.m_Pto.m_Guidance == false)
		{
			ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.GameNoHelp;
            List<RlRuleMgr.RuleInfo>.Enumerator enumerator = m_LvlInstance.m_Pto.m_LRule.GetEnumerator();
            while (enumerator.MoveNext())
			{
				RlRuleMgr.RuleInfo ruleInfo = enumerator.Current;
				ruleInfo.m_Auto = false;
			}
		}
		else
		{
			ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;
		}
		// NextLineCorrection history overrides this back to Game, so the Game win branch applies.
		if (!m_LvlInstance.m_Pto.m_Guidance && m_LvlInstance.m_Pto.m_HistoryMode == MthLevelPto.HistoryMode.NextLineCorrection)
		{
			ScInfoMgr.m_LevelType = ScInfoMgr.LevelType.Game;
		}
		ScMenuLevel.IncrCurrentLevelFromCurrentLevelDesign();
		// Comes last because it reads the freshly started level's settings and rebuilds the
		// buttons cleared above.
		ScStart();
	}

	/// <summary>
	/// Copies the level's history mode into the static MthCardLineHist flags: on unless the mode is
	/// No, with line checking for the three NextLine modes. NoHelp instead enables a fixed set of
	/// normal-tool rules with history on and no line check.
	/// </summary>
	void InitHist()
	{
		MthCardLineHist.m_Activated = ((m_LvlInstance.m_Pto.m_HistoryMode == MthLevelPto.HistoryMode.No) ? false : true);
		MthCardLineHist.m_HistMode = m_LvlInstance.m_Pto.m_HistoryMode;
		MthCardLineHist.m_CheckLine = m_LvlInstance.m_Pto.m_HistoryMode == MthLevelPto.HistoryMode.NextLineAutomatic || m_LvlInstance.m_Pto.m_HistoryMode == MthLevelPto.HistoryMode.NextLineCorrection || m_LvlInstance.m_Pto.m_HistoryMode == MthLevelPto.HistoryMode.NextLineHighlighted;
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
	/// A null name is only logged. Only the part after the last '/' is used: "a/b/L05" gives "L05",
	/// and a name without '/' is kept whole because LastIndexOf returns -1. Empty names and names
	/// starting with '.' are skipped.
	/// </summary>
	private void LoadGameLevel(string _LevelName)
	{
		if (_LevelName == null)
		{
			m_Logger.Debug("LevelName = null", new object[0]);
			return;
		}
		m_Logger.Info("Loading Level {0}", new object[] { _LevelName });
		string levelName = _LevelName.Substring(_LevelName.LastIndexOf("/") + 1);
		if (levelName != "" && levelName[0] != '.')
		{
			m_LvlInstance.Start(levelName);
			MthCardBk.FlushAllTexture();
			m_GamingStatMrg.NotifyLevelStart(m_LvlInstance);
			m_State = State.Play;
			m_CurrentLevelIntIdx = m_LvlBk.FindLevelIdx(levelName);
			m_CurrentLevelStringId = levelName;
		}
	}

	public override void ScRestartLevel()
	{
		base.ScRestartLevel();
		StartNextLevel(m_CurrentLevelIntIdx);
	}

	protected override void OnReplayButtonClicked()
	{
		base.OnReplayButtonClicked();
		// Set before the restart so the InitBT inside ScStart enables ShowSolution.
		m_HasPressedRestart = true;
		ScRestartLevel();
	}

	/// <summary>
	/// While the create-card tool is active this only cancels the creation. Otherwise it undoes one
	/// line, replaces the X animation and undoes rules, steps the tutorial back or restarts it when
	/// nothing is left to undo, and unblocks card input.
	/// </summary>
	protected override void OnUndoMoveClicked()
	{
		base.OnUndoMoveClicked();
		if (RlToolMgr.m_Inst.m_CurrentTool == RlToolMgr.m_Inst.GetTool("RlToolCreateCard"))
		{
			RlRuleCreateCard.DoCancel();
		}
		else
		{
			m_GamingStatMrg.NotifyLevelUndo();
			m_LvlInstance.m_EqtLineList.UndoEqtLine();
			m_ActionAnimX.EndAction();
			m_ActionAnimX = new ActionAnimX(m_LvlInstance.m_Pto.m_FxRadar);
			RlRuleMgr.m_Inst.DoUndo();
			if (m_LvlInstance.m_EqtLineList.CanUndo())
			{
				m_TutoMgr.DoUndoTuto();
			}
			else
			{
				m_TutoMgr.RestartTuto();
			}
			// Puts the level back into ActionRunning so it settles again after the undone line.
			m_LvlInstance.m_State = MthLevelInst.State.ActionRunning;
			m_LvlInstance.m_DplMgrMoveDone = false;
			m_LvlInstance.GetEqtLine().BlockCardInput(false);
		}
	}

	/// <summary>
	/// A hint press counts only while the tutorial offers a hint.
	/// </summary>
	protected void HandleGUIButtonClicks()
	{
		if (m_TutoMgr.HasHintTuto() && MouseFinger.TestButtonUp(m_RButtonHint))
		{
			m_TutoMgr.DoHintTuto();
			ScBase.PlayClickButtonSound();
		}
	}

	/// <summary>
	/// Runs at most once per entry into MenuScore, because the move into MenuScore is where the
	/// flag is cleared.
	/// </summary>
	void ReleaseResourcesIfNecessary()
	{
		if (!m_HasCleanedMemory)
		{
			MthCardBk.FlushAllTexture();
			Resources.UnloadUnusedAssets();
			m_HasCleanedMemory = true;
		}
	}

	private void StateUpdate()
	{
		switch (m_State)
		{
			case State.Play:
				{
					m_LvlInstance.Update();
					if (!m_CheckZeroLock)
					{
						m_CheckZeroLock = true;
					}
					bool isWon = MthLevelFunc.IsWon();
					// During playback outside the tester a win is never detected, so a replayed
					// solution does not open the score menu.
					if (m_IsShowingSolution && MthLevelRecorder.InputInfoReader.m_SolutionTester == false)
					{
						isWon = false;
					}
					if (isWon == true && m_RulesShooted == false)
					{
						DisableRulesToShoot();
					}
					// In Game levels complex cards are exploded first and the level goes back to
					// ActionRunning; the win is declared only on a later frame with none left and
					// the line at rest.
					if (m_LvlInstance.m_State == MthLevelInst.State.Waiting && isWon == true && ScInfoMgr.m_LevelType == ScInfoMgr.LevelType.Game)
					{
						int nbCpx = 0;
						m_LvlInstance.GetEqtLine().CountCard(ref nbCpx, typeof(MthCardEltCpx));
						if (nbCpx > 0)
						{
							MthLevelFunc.ExploseAllCardCpx(m_LvlInstance.GetEqtLine());
							m_LvlInstance.ActivateDplMgr(false);
							m_LvlInstance.m_State = MthLevelInst.State.ActionRunning;
							m_LvlInstance.m_DplMgrMoveDone = false;
							m_LvlInstance.countPassActionRunning = 0;
						}
						else
						{
							if (!m_LvlInstance.GetEqtLine().IsMoving())
							{
								m_State = State.WinDetected;
								m_CheckZeroLock = false;
								m_TutoMgr.EndTuto();
								MthCardBase cardx = MthLevelFunc.FindX();
								if (cardx != null)
								{
									m_ActionAnimX.SetCard(cardx);
									m_ActionAnimX.StartAction();
									m_TimeWon = Time.time;
								}
							}
						}
					}
					// GameNoHelp levels also need the history manager to report the level ended
					// and its panel closed.
					if (m_LvlInstance.m_State == MthLevelInst.State.Waiting && isWon == true && ScInfoMgr.m_LevelType == ScInfoMgr.LevelType.GameNoHelp && m_MyHistMgr.m_LevelEnded && MthCardLineHist.m_HistState == MthCardLineHist.State.CLOSE)
					{
						m_State = State.WinDetected;
						m_TutoMgr.EndTuto();
						MthCardBase cardx = MthLevelFunc.FindX();
						if (cardx != null)
						{
							m_ActionAnimX.SetCard(cardx);
							m_ActionAnimX.StartAction();
							m_TimeWon = Time.time;
						}
					}
					break;
				}
			case State.WinDetected:
				{
					m_LvlInstance.Update();
					break;
				}
			case State.MenuScore:
				{
					if (MenuWinHasFinished())
					{
						// Any tap anywhere closes the menu; the next test checks whether that tap
						// was on the play-next button.
						bool bTouch = MouseFinger.TestButtonUp(new Rect(0, 0, Screen.width, Screen.height));

						if (bTouch || MthLevelRecorder.InputInfoReader.m_SolutionTester)
						{
							ReleaseResourcesIfNecessary();

							bool bTouchButtonPlayNext = m_MenuWin.IsButtonPlayerEnabled() && MouseFinger.TestButtonUp(m_MenuWin.m_RButtonPlayNext);

							m_MthDecor.DarkenBackground();

							if (bTouchButtonPlayNext || MthLevelRecorder.InputInfoReader.m_SolutionTester)
							{
								m_IsShowingSolution = false;
								m_LvlInstance.m_ReadMode = false;
								int nextLvl = m_CurrentLevelIntIdx + 1;
								if (MthLevelRecorder.InputInfoReader.m_SolutionTester)
								{
									ScTest2.m_TestResult.m_ResultTestInfo.Add("Chapter " + (MthChapterMgr.m_ChapterCurrentID + 1) + " - lvl " + m_CurrentLevelIntIdx + " :TRUE"); //print results
								}
								// Past the last level the victory scene loads instead.
								if (nextLvl >= m_LvlBk.NbLevels())
								{
									LoadLevel("ScVictory", true, true);
									m_PassCount = 0;
									m_LvlInstance.m_Reader.Stop();
									m_IsShowingSolution = false;
								}
								else
								{
									string nextLevelId = MthLevelBk.GetInstance().FindLevelId(nextLvl);
									PlPlayerStatus.LevelStatus nextLevelStatus = PlPlayerMgr.m_CurrentPlayer.GetOrCreateLevelStatus(MthChapterMgr.m_ChapterCurrentID, nextLevelId);
									MthLevelPto nextLevelPto = MthLevelBk.GetInstance().LoadLevelById(nextLevelId, true);
									// A locked next level sends the player back to the level menu.
									// Only one of the tests can call LoadLevel in a frame.
									if (nextLevelStatus.IsWon() == false && nextLevelPto.m_NbrStarsRequired > 0)
									{
										LoadLevel("ScMenuLevel");
									}
									else if (MthLevelBk.GetInstance().LoadLevelById(nextLevelId, true).m_NbrStarsRequired < MthLevelBk.GetNbrStarsWonInCurrentChapter())
									{
										// The comparison is strict: a level needing 10 stars opens
										// with 11 won in the chapter but sends the player to the
										// level menu with exactly 10.
										StartNextLevel(nextLvl);
									}
									else
									{
										LoadLevel("ScMenuLevel");
									}
								}
							}
						}
					}
					break;
				}
		}
	}

	/// <summary>
	/// Overrides the base with an empty body; references are released in Kill.
	/// </summary>
	public override void ScOnDestroy()
	{
	}

	/// <summary>
	/// Creates the global managers only when the intro scene has not already woken them.
	/// </summary>
	void AwakeOtherScenes()
	{
		if (!ScIntro.m_WasAwaken)
		{
			GOAllMgr.Create();
			ScIntro.AwakeAllMgr();
		}
	}

	/// <summary>
	/// Avatar changes apply only to the Dream game; Kill0 first places the avatar on the given
	/// card.
	/// </summary>
	public override void SetAvatarState(MthDecorAvatar.State _state, MthCardBase _Card = null)
	{
		if (PrefMgr.m_Game == PrefMgr.Game.Dream)
		{
			if (_state == MthDecorAvatar.State.Kill0)
			{
				m_MthDecorAvatar.SetPosOnCard(_Card);
			}
			m_MthDecorAvatar.GoToState(_state);
		}
	}

	protected override bool BackButtonReturnsWhereItBelongs()
	{
		return true;
	}

	/// <summary>
	/// Ends animations, kills the level, decor, tutorial and action managers and drops texture
	/// references, then unloads unused assets so the dropped textures can be freed.
	/// </summary>
	public override void Kill()
	{
		if(m_ActionAnimX != null)
			m_ActionAnimX.EndAction();
		m_ActionAnimX = null;
		
		m_ActionMgr.kill();
		m_ActionMgr = null;
		if (m_ActionAnimWinSousLevel != null)
		{
			m_ActionAnimWinSousLevel.EndAction();
			m_ActionAnimWinSousLevel = null;
		}
		m_BtBack = null;
		m_BtOptions = null;
		// Each shared text entry is killed and nulled before the list is emptied.
		for (int i = 0; i < MthLevelInst.m_LTxtToKill.Count; i++)
		{
			if (MthLevelInst.m_LTxtToKill[i] != null)
			{
				MthLevelInst.m_LTxtToKill[i].Kill();
				MthLevelInst.m_LTxtToKill[i] = null;
			}
		}
		MthLevelInst.m_LTxtToKill.Clear();
		m_LvlInstance.kill();
		m_LvlInstance = null;
		m_MthDecor.OnDestroy();
		m_MthDecor = null;
		m_TutoMgr.kill();
		m_TutoMgr = null;
		m_TexBackButtonUp = null;
		m_TexBackButtonDown = null;
		m_TexUndoButtonUp = null;
		m_TexUndoButtonDown = null;
		m_TexHintButton = null;
		m_TexReportBugButton = null;
		m_TexOptionButtonDown = null;
		m_TexOptionButtonUp = null;
		m_TexReplayButtonDown = null;
		m_TexReplayButtonUp = null;
		Resources.UnloadUnusedAssets();
	}
}
