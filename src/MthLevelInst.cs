/*
 * Runs one level of an equation card game inside a play scene: it loads the level data, lays out
 * and animates the deck, and then drives input, rules and drawing each frame. The constructor
 * registers the object as the static m_Instance, and the static helpers and animation callbacks
 * reach the level through it. Start must run before Update, FixedUpdate or OnGUI, because those
 * use m_Pto, m_DrawX, m_Reader and m_Recoder, which Start creates. Each frame, Update sends mouse
 * events (live or replayed) to the rule manager, switches between Waiting and ActionRunning, and
 * queues a board clean-up when nothing else is pending; kill drops the references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class MthLevelInst
{
  public ScPlayBase m_ScRoot;
  public Vector2 m_ScrollPosition = new Vector2(0, 800);
  public Vector2 m_ScrollMax = Vector2.zero;
  /// <summary>
  /// Last known number of lines in m_EqtLineList. Update resets the scroll to 40 when the count
  /// changes.
  /// </summary>
  public int m_CountEqLine = 2;
  public MthLevelPto m_Pto;
  public MthBoard m_Board = new MthBoard();
  public MthDrawX m_DrawX;
  public float m_TimeStart;
  public MthTimer m_Timer = new MthTimer();
  public MthCardLineList m_EqtLineList = new MthCardLineList(new Vector2());
  public bool m_DeckIsVisible = true;
  public MthCardGroupDeck m_CardGroupDeck = new MthCardGroupDeck();
  /// <summary>
  /// Cards drawn on their own in OnGUI, outside the board and deck. Start clears the list, and null
  /// entries are skipped when drawing.
  /// </summary>
  public List<MthCardBase> m_LCardInde = new List<MthCardBase>();
  public MouseUtil m_MouseUtil;
  public RlRuleMgr m_RuleMgr;
  public DplMgr m_EqtDplMgr;
  public State m_State;
  /// <summary>
  /// Set by each constructor and cleared by kill. GetNbMove, AddAMove and the deck animation
  /// callbacks read the level through it, so they need a live instance.
  /// </summary>
  public static MthLevelInst m_Instance = null;
  public static List<MthCardBase> m_LTxtToKill = new List<MthCardBase>();
  public Texture2D m_TexNbHitOverLimit;
  public Texture2D m_TexNbHitLimitOk;
  public MthLevelRecorder.InputInfoReader m_Reader;

  List<MthCardBase> m_LCardX = new List<MthCardBase>();
  /// <summary>
  /// Number of Update passes. OnGUI copies it into m_CountPassGUI, so the first layout in Update
  /// waits until both Update and OnGUI have run at least once.
  /// </summary>
  int m_CountPass;
  int m_CountPassGUI;
  bool m_FirstMoveDone = false;
  /// <summary>
  /// Makes the display manager run once per action. It is cleared when an input starts an action
  /// and set when ActionRunning ends.
  /// </summary>
  public bool m_DplMgrMoveDone;
  public bool m_ReadMode = false;
  /// <summary>
  /// Update passes counted since the current action started. The state only returns to Waiting
  /// after more than 2 passes.
  /// </summary>
  public int countPassActionRunning;
  /// <summary>
  /// When true, UpdateWaiting_LL ignores all input, including the no-event notification.
  /// </summary>
  public bool m_BlockInput = false;
  public MthLevelRecorder m_Recoder;

  public MthLevelInst()
  {
    // The newest instance replaces any earlier one in the static field.
    m_Instance = this;
    m_ScRoot = ScPlayBase.m_CurrentScene;
    m_MouseUtil = m_ScRoot.m_MouseUtil;
    // Whatever the branch does, m_RuleMgr ends up holding RlRuleMgr.m_Inst as it stands after
    // construction.
    if (RlRuleMgr.m_Inst == null)
    {
      m_RuleMgr = new RlRuleMgr();
    }
    m_RuleMgr = RlRuleMgr.m_Inst;
  }

  public MthLevelInst(ScPlayBase _ScRoot)
  {
    m_Instance = this;
    m_ScRoot = _ScRoot;
    m_MouseUtil = m_ScRoot.m_MouseUtil;
    if (RlRuleMgr.m_Inst == null)
    {
      m_RuleMgr = new RlRuleMgr();
    }
    m_RuleMgr = RlRuleMgr.m_Inst;
  }

  public void Start(string _LevelName)
  {
    // Created first, because ActivateDplMgr needs it once the first Update runs.
    m_EqtDplMgr = new DplMgr(this);

    // The level editor plays the level it edits; the older editor (ScPlayEditor) loads its level by name.
    if ((ScInfoMgr.LevelType)ScInfoMgr.m_LevelType == ScInfoMgr.LevelType.Editor && m_ScRoot is ScPlayEditor2)
    {
      m_Pto = ScPlayEditor2.m_LvlPtoEdition;
    }
    else
    {
      m_Pto = MthLevelBk.GetInstance().LoadLevelById(_LevelName);
    }

    m_DrawX = new MthDrawX(this);
    // Clears effects left by a previous level before new ones are computed further down.
    if (m_Pto.m_FxDrawXParticles)
    {
      m_DrawX.XParticleKill();
    }
    if (m_Pto.m_FxDrawBox)
    {
      m_DrawX.FxBoxKill();
    }


    // Without guidance, every rule in the level is switched to non-automatic.
    if (!m_Pto.m_Guidance)
    {
      foreach (RlRuleMgr.RuleInfo ru in m_Pto.m_LRule)
      {
        ru.m_Auto = false;
      }
    }

    m_Board.m_DisplayLeftSideOnly = m_Pto.m_DisplayLeftSideOnly;
    m_Board.m_DisplayHorizontaly = m_Pto.m_DisplayHorizontaly;
    // The display flags have to be set before Start so that the board lays itself out with them.
    m_Board.Start(m_Pto.m_FormatInLine);

    // The cloned line, not m_Pto.m_EqtLine, is what m_EqtLineList starts with and what gets the
    // board rects below.
    MthCardLine eqt = (MthCardLine)m_Pto.m_EqtLine.Clone();
    m_EqtLineList.Start(eqt);
    m_LCardInde.Clear();

    m_State = State.Waiting;

    // Set after m_Board.Start so that each side and the deck take the rects as they stand once the
    // board has started.
    eqt.m_LeftSide.m_WG2 = eqt.m_LeftSide.m_WL2 = m_Board.m_RectBoard1;
    eqt.m_RightSide.m_WG2 = eqt.m_RightSide.m_WL2 = m_Board.m_RectBoard2;
    m_CardGroupDeck.m_WG2 = m_CardGroupDeck.m_WL2 = m_Board.m_RectDeck;

    // Rules are prepared before the tool and drag state are reset and before the deck is filled.
    PrepareRules();

    m_DeckIsVisible = true;
    m_RuleMgr.m_ToolMgr.SetTool("RlToolNormal");
    m_CardGroupDeck.Clear();
    RlRuleCreateCard.ClearList();
    RlSnapMgr.StopSnap();
    RlSnapMgr.m_SnapFx.ShowFx(false);
    RlRuleMgr.m_Inst.CleanStateDrag();
    RlRuleMgr.m_Inst.SetNonAutoMode(null);
    RlRuleMgr.m_Inst.CleanCardDrag();

    MthCardGroupDeck.setFullDeckValue(false);
    if ((MthLevelPto.DeckMode)m_Pto.m_DeckMode == MthLevelPto.DeckMode.All)
    {
      MthCardGroupDeck.setFullDeckValue(true);
    }
    else if (m_Pto.m_DeckMode == MthLevelPto.DeckMode.Selected)
    {
      for (int i = 0; i < m_Pto.m_LDeckCardStr.Count; i++)
      {
        bool _B = true;
        // The list entry itself is rewritten, so a "-Bubble" entry stays "Bubble" in m_Pto for
        // later use.
        if (m_Pto.m_LDeckCardStr[i] == "-Bubble")
        {
          m_Pto.m_LDeckCardStr[i] = "Bubble";
        }
        MthCardBase c = MthCardDecoder.Decode(ref _B, m_Pto.m_LDeckCardStr[i]);
        m_CardGroupDeck.Add(c);
      }
    }
    else if (m_Pto.m_DeckMode == MthLevelPto.DeckMode.Board)
    {
      // In Board mode the deck is not filled here; a queued action computes it later.
      ScPlayBase.m_CurrentScene.m_ActionMgr.Add(new ActionComputeDeckFromEq(ScPlayBase.m_CurrentScene));
    }

    // The returned positions are discarded; this call only places the cards and sets m_DeckZoom.
    CreateDeckPosition();

    if ((MthLevelPto.DeckMode)m_Pto.m_DeckMode == MthLevelPto.DeckMode.All)
    {
      MthCardGroupDeck.m_BtDeckNext.SimulClicked();
    }
    int count = 0;
    m_CardGroupDeck.CountCard(ref count, typeof(MthCardEltBubble));
    // If the deck has no bubble card and the first used rule whose text contains "DeckToBubble" is
    // found, the bubble card is appended and the deck is replaced; the loop stops at that first
    // match.
    if ((MthLevelPto.DeckMode)m_Pto.m_DeckMode != MthLevelPto.DeckMode.All
        && count == 0
       )
    {
      for (int i = 0; i < m_Pto.m_LRule.Count; i++)
      {
        if (m_Pto.m_LRule[i].m_Txt.Contains("DeckToBubble") && m_Pto.m_LRule[i].m_Used)
        {
          List<MthCardBase> l = new List<MthCardBase>();
          l = m_CardGroupDeck.GetLCardDeck();
          l.Add(MthCardBk.m_CardBubble);
          MthCardGroupDeck.ChangeDeck(l);
          break;
        }
      }
    }
    // Read after SetTool("RlToolNormal"), so it reflects the normal tool's turn-in-deck rule.
    bool turnCardsInDeck = m_RuleMgr.m_ToolMgr.m_ToolNormal.m_RuleTurnInDeck.IsActive();
    ActionDelegate ad = new ActionDelegate();
    // The tutorial starts disabled. The delegate `ad` turns it on again and is handed to the deck
    // animation as its final action. The conditions include those of the animation below, so the
    // animation always exists whenever the tutorial starts.
    if (!ScTest2.TestSolutions
        && ScPlayBase.m_CurrentScene.GetType() != typeof(ScPlayEditor2)
        && m_Pto.m_IntroTuto != null
        && (PrefMgr.GetShowTuto() == true)
        && !ScPlayHelp.m_IsShowingSolution
       )
    {
      m_ScRoot.m_TutoMgr.StartTuto(m_Pto.m_IntroTuto);
      m_ScRoot.m_TutoMgr.m_CurrentTuto.SetEnabled(false);
      ad.StartActionEvent += () => {
        if (m_ScRoot.m_TutoMgr.m_CurrentTuto != null)
        {
          m_ScRoot.m_TutoMgr.m_CurrentTuto.SetEnabled(true);
        }
      };
    }



    if (!ScTest2.TestSolutions
        && !ScPlayHelp.m_IsShowingSolution
        && !(ScPlayBase.m_CurrentScene is ScPlayEditor2)
       )
    {
      // CreateDeckPosition runs again here so that each card's final position is known before the
      // animation moves it away and back.
      CreateDeckPositionAnim(turnCardsInDeck, CreateDeckPosition(), ad);
    }


    MthMultDivResources.ChooseMultAndDivTexture(m_Pto.GetPreferedCardType());


    MthCardLineList.m_ShowEqual = true;
    StartTimer();

    // Resetting these counters starts the first-layout wait in Update over for this level.
    m_CountPass = 0;
    m_CountPassGUI = 0;
    m_FirstMoveDone = false;

    // The X cards are collected before the particle and box effects are set up from them.
    m_LCardX = MthLevelFunc.FindAllX();

    if (m_Pto.m_FxDrawXParticles)
    {
      m_DrawX.XParticleCompute(m_LCardX);
    }

    if (m_Pto.m_FxDrawBox)
    {
      m_DrawX.FxBoxInit(m_LCardX);
    }

    MthCardFunc_Bracket.GetInstance().Start();


    if (PrefMgr.m_Game == PrefMgr.Game.DB)
    {
      MthLevelCaisseEyes.StartEyes();
    }

    if (PrefMgr.m_EditorMode == PrefMgr.EditorMode.Debug)
    {
      m_MouseUtil.m_TouchPosTex = Resources.Load("Images/Fx/DebugRect") as Texture2D;
    }

    m_TexNbHitOverLimit = Resources.Load("Images/HUD/CoupRouge") as Texture2D;
    m_TexNbHitLimitOk = Resources.Load("Images/HUD/CoupVert") as Texture2D;

    m_Reader = new MthLevelRecorder.InputInfoReader(this);

    m_Recoder = new MthLevelRecorder(m_MouseUtil);
// Because && binds tighter than ||, this holds either in a help scene not showing the solution, or
// in editor play-test mode. Both sides of the equation are then hidden until Update queues
// ActionAnimEqtStart under a similar condition.
if(m_ScRoot is ScPlayHelp && !ScPlayHelp.m_IsShowingSolution || m_ScRoot is ScPlayEditor2 && ScPlayEditor2.m_EditorMode == ScPlayEditor2.EditorMode.PlayTest)    {
      GetEqtLine().m_LeftSide.ShowCard(false);
      GetEqtLine().m_RightSide.ShowCard(false);
    }
  }
  /// <summary>
  /// Disables every rule, applies the level's rule list, and recomputes which rules are available.
  /// It then aborts any pending non-auto rule and clears it, so no rule from the previous level
  /// stays waiting.
  /// </summary>
  private void PrepareRules()
  {
    m_RuleMgr.DisableAll();
    m_RuleMgr.ApplyLRuleInfo(m_Pto.m_LRule);
    m_RuleMgr.ComputeAvailability();
    RlRuleMgr.PreferedCardType = m_Pto.GetPreferedCardType();

    if (m_RuleMgr.m_NonAutoRule != null)
      m_RuleMgr.m_NonAutoRule.Abort();
    m_RuleMgr.m_NonAutoRule = null;


  }

  /// <summary>
  /// Restarts the timer. m_TimeMax is taken from the level only when its gauge is displayed;
  /// otherwise it keeps its previous value.
  /// </summary>
  private void StartTimer()
  {
    m_Timer.StartTimer();
    if (m_Pto.IsGaugeDisplayed())
    {
      m_Timer.m_TimeMax = m_Pto.m_Timer.m_TimeMax;

    }
    else
    {
    }
  }

  /// <summary>
  /// Places every deck card and returns their positions in deck order, the bubble card included.
  /// Non-bubble cards are centred in a first row of up to 10, and the rest go one card spacing
  /// higher. Example: with 13 cards, offsetx = 10/2 - 0.5 = 4.5, so slots 0 to 9 run from -4.5 to
  /// 4.5 spacings; offsetx2 = 3/2 - 0.5 = 1, so slots 10 to 12 sit at -1, 0 and 1.
  /// </summary>
  public List<Vector2> CreateDeckPosition()
  {
    // At most one bubble card is subtracted, because the loop stops at the first one.
    int nbElt = m_CardGroupDeck.m_LEqtGroupElt.Count;
    for (int i = 0; i < nbElt; i++)
    {
      MthCardBase c = m_CardGroupDeck.m_LEqtGroupElt[i].m_Value;
      if (c is MthCardEltBubble)
      {
        nbElt--;
        break;
      }
    }

    float offsetx = (nbElt >= 10 ? 10 : nbElt) / 2.0f - 0.5f;
    float offsetx2 = 0.0f;
    if (nbElt > 10)
    {
      offsetx2 = (nbElt - 10) / 2.0f - 0.5f;
    }
    float wtot = (PrefMgr.m_CardSize + 20) * nbElt;

    float w = 0;
    if ((ScPlayBase.m_CurrentScene is ScPlayEditor2) && ((ScPlayEditor2.EditorMode)ScPlayEditor2.m_EditorMode == ScPlayEditor2.EditorMode.Edition))
      m_Board.m_RectDeck.width = (GUIUtil.IpadScreen.x * 35) / 100f;
    else
      m_Board.m_RectDeck.width = (GUIUtil.IpadScreen.x * 65) / 100f;
    w = m_Board.m_RectDeck.width;
    // The zoom shrinks the row to fit the deck width. For example, card size 100 gives a total
    // width of 120 per card; 13 cards need 1560, so a width of 1000 gives a zoom of about 0.64.
    // The total counts every non-bubble card, including those in the second row.
    if (wtot > w)
    {
      MthCardGroupDeck.m_DeckZoom = w / (float)wtot;
    }
    else
    {
      MthCardGroupDeck.m_DeckZoom = 1.0f;
    }

    m_Board.m_RectDeck.x = GUIUtil.IpadScreen.x / 2 - w / 2 + (PrefMgr.m_CardSize / 2 * MthCardGroupDeck.m_DeckZoom);

    float x0 = m_Board.m_RectDeck.x - PrefMgr.m_CardSize * MthCardGroupDeck.m_DeckZoom;
    float espace = ((int)PrefMgr.m_CardSize + 20) * MthCardGroupDeck.m_DeckZoom;

    int ind = 0;
    List<Vector2> l = new List<Vector2>();
    for (int i = 0; i < m_CardGroupDeck.m_LEqtGroupElt.Count; i++)
    {
      MthCardBase c2 = m_CardGroupDeck.m_LEqtGroupElt[i].m_Value;
      Vector2 pos = new Vector2(0, 0);
      if (c2 is MthCardEltBubble)
      {
        // The bubble card is not placed in the row; it sits 10 units right of the tool bar, a
        // third of its own height below the bar's top.
        Rect r = RlToolMgr.m_Inst.m_RToolBar;
        float x = r.x + r.width + 10;
        c2.m_WL2.x = x;
        pos.x = x;
        float y = r.y + c2.m_WG2.height / 3;
        c2.m_WL2.y = y;
        pos.y = y;
      }
      else
      {
        float x = x0 + (w / 2) + ((ind < 10 ? ind - offsetx : ind - 10 - offsetx2) * espace);
        c2.m_WL2.x = x;
        pos.x = x;
        // The first term raises the row by the height lost to zoom, so shrunk cards stay aligned;
        // the second-row cards are then lifted by one spacing.
        float y = m_Board.m_RectDeck.y + 5 + (PrefMgr.m_CardSize - PrefMgr.m_CardSize * MthCardGroupDeck.m_DeckZoom) - (ind >= 10 ? espace : 0);
        c2.m_WL2.y = y;
        pos.y = y;
        ind++;
      }

      l.Add(pos);
    }

    return l;
  }
  /// <summary>
  /// Builds one series of actions. First come a counter, then a 0.1 s wait and a move for each
  /// non-bubble card from the left edge at mid-height to _lpos at the same index. If
  /// turnCardsInDeck is set, two parallel groups follow, each turning every card. Last come a
  /// second counter, input unblocking, and a waiting step that appends _endAction.
  /// </summary>
  void CreateDeckPositionAnim(bool turnCardsInDeck, List<Vector2> _lpos, ActionBase _endAction = null)
  {
    ActionCounter ac = new ActionCounter(true, RlRuleMgr.m_Inst.m_ShowHandCounter);
    ActionCounter ac2 = new ActionCounter(0, RlRuleMgr.m_Inst.m_ShowHandCounter);
    ActionSerie aSerie = new ActionSerie();
    ActionParallel aParallele = new ActionParallel();
    ActionParallel aParallele2 = new ActionParallel();

    aSerie.AddAction(ac);

    for (int i = 0; i < m_CardGroupDeck.Count(); i++)
    {
      MthCardBase c = m_CardGroupDeck.Get(i);
      // Every deck card, the bubble card included, ignores input until the delegate near the end
      // of the series clears the flag.
      c.m_InputCardBlocked = true;
      if (!(c is MthCardEltBubble))
      {
        float x = _lpos[i].x;
        float y = _lpos[i].y;
        c.m_WL2.x = 0;
        c.m_WL2.y = GUIUtil.IpadScreen.y / 2;

        ActionWait aWait = new ActionWait(0.1f);
        aSerie.AddAction(aWait);

        ActionCardGoTo aGoTo = new ActionCardGoTo(c, new Vector2(x, y), 2500);
        aSerie.AddAction(aGoTo);

        if (turnCardsInDeck)
        {
          ActionBase aTurn = new ActionCardTurn(c, 0.5f);
          ActionBase aTurn2 = new ActionCardTurn(c, 0.5f);
          aParallele.AddAction(aTurn);
          aParallele2.AddAction(aTurn2);
        }
      }
    }

    aSerie.AddAction(aParallele);
    aSerie.AddAction(aParallele2);

    aSerie.AddAction(ac2);

    ActionDelegate ad = new ActionDelegate();
    ad.StartActionEvent += () => {
      for (int i = 0; i < m_Instance.m_CardGroupDeck.m_LEqtGroupElt.Count; i++)
        m_Instance.m_CardGroupDeck.m_LEqtGroupElt[i].m_Value.m_InputCardBlocked = false;
    };

    aSerie.AddAction(ad);

    //Attention le rostre doit apparaître apres la fin du deck
    ActionDelegate ad2 = new ActionDelegate();
    // While an ActionAnimEqtStart is in the action manager it returns true. Once none is found, it
    // appends _endAction (if any) to this same series and returns false, so _endAction runs after
    // both the deck and the equation intro.
    ad2.DoActionEvent += () => {
      //recherche d'action qui cache le rostre 
      if (m_Instance.m_ScRoot.m_ActionMgr.m_LAction.Find((ActionBase o) => { return o is ActionAnimEqtStart; }) == null)
      {
        if (_endAction != null)
          aSerie.AddAction(_endAction);
        return false; //le reste n'existe pas encore - c'est donc le dernier
      }
      return true;
    };

    aSerie.AddAction(ad2);

    m_ScRoot.m_ActionMgr.Add(aSerie);
  }

  public enum State { Waiting, ActionRunning }

  /// <summary>
  /// Advances the level timer, then steps the DB-mode eyes and the bracket helper.
  /// </summary>
  public void FixedUpdate()
  {
    m_Timer.UpdateTime();

    if (this.m_ScRoot == null)
    {
      m_EqtLineList.FixedUpdate();
    }
    if (PrefMgr.m_Game == PrefMgr.Game.DB)
    {
      MthLevelCaisseEyes.FixedUpdate();
    }
    MthCardFunc_Bracket.GetInstance().FixedUpdate();
  }
  /// <summary>
  /// Parenthood is recomputed first. Simplifications run only while no action blocks input, so
  /// cards are not merged while an animation is still moving them: left side, then right, then both
  /// local offsets are reset.
  /// </summary>
  public void FixedUpdateEnd()
  {
    MthLevelFunc.ComputeParentHood();
    MthCardLine eqt = m_EqtLineList.GetEqtLine();
    if (eqt != null)
    {
      if (ActionBlockInput.IsUnblockedInput())
      {
        MthCardFunc.SimplifyAddAdd(eqt.m_LeftSide);
        MthCardFunc.DoAllSimplificationRecursiv(eqt.m_LeftSide);
        MthCardFunc.SimplifyAddAdd(eqt.m_RightSide);
        MthCardFunc.DoAllSimplificationRecursiv(eqt.m_RightSide);
        MthCardFunc.SetLocalTo0(eqt.m_LeftSide);
        MthCardFunc.SetLocalTo0(eqt.m_RightSide);
      }
    }
  }
  /// <summary>
  /// DistMin is passed by ref through every search, so each later call only returns a card nearer
  /// than the best found so far. The last non-null hit is therefore the nearest card on either side
  /// or, if visible, in the deck. It returns null when nothing lies within the starting distance.
  /// </summary>
  public MthCardBase FindNearestCardAtPos(Vector2 P, float DistMin)
  {
    MthCardBase c = null;
    MthCardBase c2 = null;
    MthCardLine eqt = GetEqtLine();

    MthCardGroupBase G = eqt.m_LeftSide;
    foreach (MthCardGroupBase.EqtGroupElt eqtElt in G.m_LEqtGroupElt)
    {
      c2 = eqtElt.m_Value.FindNearestCardAtPos(ref DistMin, P);
      if (c2 != null)
      {
        c = c2;
      }
    }

    G = eqt.m_RightSide;
    foreach (MthCardGroupBase.EqtGroupElt eqtElt in G.m_LEqtGroupElt)
    {
      c2 = eqtElt.m_Value.FindNearestCardAtPos(ref DistMin, P);
      if (c2 != null)
      {
        c = c2;
      }
    }

    if (m_DeckIsVisible)
    {
      G = m_CardGroupDeck;
      foreach (MthCardGroupBase.EqtGroupElt eqtElt in G.m_LEqtGroupElt)
      {
        c2 = eqtElt.m_Value.FindNearestCardAtPos(ref DistMin, P);
        if (c2 != null)
        {
          c = c2;
        }
      }
    }
    return c;
  }
  /// <summary>
  /// Returns the enclosing MthCardGroupAdd only when it cannot simplify, has a bracket,
  /// _IgnoreArmored is true and the bracket is not armored. In every other case it returns null.
  /// </summary>
  public MthCardGroupAdd FindNearestCardWithBracketAtPos(Vector2 P, float DistMin, bool _IgnoreArmored = false)
  {
    MthCardBase c = FindNearestCardAtPos(P, DistMin);
    if (c != null)
    {
      MthCardGroupAdd ga = c.GetParent(typeof(MthCardGroupAdd)) as MthCardGroupAdd;
      if (ga != null
         && ga.m_CanSimplify == false
         && ga.m_Bracket != null
         && _IgnoreArmored == true
         && ga.m_Bracket.IsArmored() == false
        )
      {
        return ga;
      }
    }
    return null;
  }

  /// <summary>
  /// Live play reads the current mouse event; in read mode the recorder's reader replays stored
  /// input instead.
  /// </summary>
  public void UpdateWaiting()
  {
    if (!m_ReadMode)
    {
      UpdateWaiting_LL(m_MouseUtil.m_CurrentEvt, m_MouseUtil.m_DoEmit);
    }
    else
    {
      m_Reader.Read();
    }
  }

  /// <summary>
  /// Inline levels lay out the current equation line, with _Immediat passed through; other levels
  /// reprocess the whole board.
  /// </summary>
  public void ActivateDplMgr(bool _Immediat = false)
  {
    if (m_Pto.m_FormatInLine)
    {
      m_EqtDplMgr.InlineProcess(m_Instance.GetEqtLine(), _Immediat);
    }
    else
    {
      m_EqtDplMgr.FullBoardProcess();
    }
  }

  public void Update()
  {
    // A history offset above 150 pushes the equation and the deck down by the excess. For example,
    // an offset of 200 shifts them by 50.
    if (EqtTile.m_HistDecalage.y > 150)
    {
      GetEqtLine().ComputeEqtPosZoom(Vector2.one, new Vector2(0, EqtTile.m_HistDecalage.y - 150));
      m_CardGroupDeck.ComputeEqtPosZoom(Vector2.one, new Vector2(0, EqtTile.m_HistDecalage.y - 150));
    }
    else
    {
      GetEqtLine().ComputeEqtPosZoom(Vector2.one, Vector2.zero);
      m_CardGroupDeck.ComputeEqtPosZoom(Vector2.one, Vector2.zero);
    }

    m_CountPass++;

    // On wheel input, the scroll is clamped to 0 and then set to m_ScrollMax.y before the wheel is
    // applied. A wheel value of 0.1 then moves it up by 10 from the maximum.
    if (Input.GetAxis("Mouse ScrollWheel") != 0)
    {
      if (m_ScrollPosition.y < 0)
      {
        m_ScrollPosition.y = 0;
      }
      if (m_ScrollPosition.y != m_ScrollMax.y)
      {
        m_ScrollPosition.y = m_ScrollMax.y;
      }
      m_ScrollPosition.y -= Input.GetAxis("Mouse ScrollWheel") * 100;
    }

    if (m_CountEqLine != m_EqtLineList.m_LEqtLine.Count)
    {
      m_CountEqLine = m_EqtLineList.m_LEqtLine.Count;
      m_ScrollPosition.y = 40;
    }

    RlSnapMgr.Update();


    // Runs once per level, on the first Update after OnGUI has also run, so the layout sees
    // computed card positions.
    if (!m_FirstMoveDone && m_CountPass >= 1 && m_CountPassGUI >= 1)
    {
      m_FirstMoveDone = true;
      ActivateDplMgr();

      if (!ScTest2.TestSolutions && this.m_ScRoot is ScPlayHelp && !ScPlayHelp.m_IsShowingSolution || this.m_ScRoot is ScPlayEditor2 && ScPlayEditor2.m_EditorMode == ScPlayEditor2.EditorMode.PlayTest)
      {
        m_ScRoot.m_ActionMgr.Add(new ActionAnimEqtStart(m_Pto.m_DelayBeforeCardApparition, TextMgr.Get(m_Pto.m_NewPowerKey)));
      }
    }

    m_Recoder.Update();

    m_RuleMgr.m_ToolMgr.Update();

    switch (m_State)
    {
      case State.Waiting:
        // Input is only handled 0.5 s after the timer starts.
        if (m_Timer.GetCurrentTimeSinceStart() > 0.5f)//wait a few frames
        {
          UpdateWaiting();
        }
        if (m_Pto.m_FxDrawXParticles)
        {
          m_DrawX.XParticleMove(m_LCardX);
        }

        m_DrawX.UpdateRadar(GetNbMove(), m_Pto.m_BestCountPossible, m_LCardX);
        break;

      case State.ActionRunning:
        countPassActionRunning++;

        // Leaves ActionRunning only after input is unblocked and at least 3 passes have been
        // counted. The display manager then runs once, and with guidance the new line is stored; a
        // hint line is added only when no non-auto rule is pending.
        if (ActionBlockInput.IsUnblockedInput() && countPassActionRunning > 2)
        {
          m_State = State.Waiting;
          if (!m_DplMgrMoveDone)
          {
            m_DplMgrMoveDone = true;
            ActivateDplMgr();
          }

          if (m_Pto.m_Guidance)
          {
            if (RlRuleMgr.m_Inst.m_NonAutoRule == null)//pas de conseil si on est en mode non auto
            {
              if (m_EqtLineList.PutEqtLineInMemory())
              {
                RlRuleMgr.m_Inst.AddOneLine();
              }
            }
            else
            {
              m_EqtLineList.CurrentHasChanged();
            }
          }
          if (m_Pto.m_FxDrawXParticles)
          {
            m_DrawX.XParticleCompute(m_LCardX);
          }
        }
        break;
    }

    // Collected again every pass, because actions may have created or removed X cards.
    m_LCardX = MthLevelFunc.FindAllX();
    if (m_Pto.m_FxDrawBox)
    {
      m_DrawX.FxBoxUpdate(m_LCardX);
    }

    MthCardFunc_Bracket.GetInstance().Update();

    if (!m_ReadMode)
    {
      CleanBoard();
    }

    // Cleared after CleanBoard has read it, so an emitted event is handled in a single pass.
    m_MouseUtil.m_DoEmit = false;
  }

  /// <summary>
  /// Queues a board clean-up only when the action list is empty, no tutorial is running, and no
  /// input is pending. The queued action keeps the list non-empty, so it is not queued again while
  /// it runs.
  /// </summary>
  void CleanBoard()
  {
    if (m_ScRoot.m_ActionMgr.m_LAction.Count == 0)
    { //Il n'y a pas d'action de fin de représentation et pas d'animation
      if (m_ScRoot.m_TutoMgr.m_CurrentTuto == null || m_ScRoot.m_TutoMgr.m_CurrentTuto.IsFinished())
      {
        if (!m_MouseUtil.m_DoEmit)
        { //il n'y a pas d'input du joueur en cours
          m_ScRoot.m_ActionMgr.Add(new ActionCleanBoard());
        }
      }
    }
  }

  #region QAI
  /// <summary>
  /// Takes the event as parameters so that the replay reader can feed recorded input through the
  /// same path. If the cinema screen is invisible, any input block is forced off first.
  /// </summary>
  public void UpdateWaiting_LL(MouseUtil.Evt _evt, bool _doEmit)
  {
    m_RuleMgr.m_ToolMgr.UpdateWaiting();

    if (ScPlayBase.m_CurrentScene.m_MthDecor.m_CineState == MthDecor.CinemaScreenState.Invisible)
      ActionBlockInput.ForceUnblockInput();


    if (!m_BlockInput)
    {
      if (_doEmit)
      {
        Vector2 Pos = new Vector2();
        // Clicks, holds and drag starts use where the gesture began; drag moves and drag ends use
        // the current position.
        switch (_evt.m_Type)
        {
          case MouseUtil.Type.Clic:
          case MouseUtil.Type.DoubleClic:
          case MouseUtil.Type.LongHold:
          case MouseUtil.Type.DragStart:
            Pos = _evt.m_StartPos;
            break;
          case MouseUtil.Type.DragMove:
          case MouseUtil.Type.DragEnd:
            Pos = _evt.m_Pos;
            break;
        }

        // The search radius is half a card.
        float dist = PrefMgr.m_CardSize / 2;
        MthCardBase c = FindNearestCardAtPos(Pos, dist);

        switch (_evt.m_Type)
        {
          case MouseUtil.Type.Clic:
            {
              m_RuleMgr.ReceiveClic(_evt, c);
              // A click only enters ActionRunning if the rule it triggered blocked input. Double
              // clicks, drag ends and long holds always do.
              if (ActionBlockInput.IsBlockedInput())
              {
                m_State = State.ActionRunning;
                countPassActionRunning = 0;
                m_DplMgrMoveDone = false;
              }
            }
            break;
          case MouseUtil.Type.DoubleClic:
            {
              m_RuleMgr.ReceiveDoubleClic(_evt, c);
              m_State = State.ActionRunning;
              countPassActionRunning = 0;
              m_DplMgrMoveDone = false;
            }
            break;
          case MouseUtil.Type.DragStart:
            {
              Vector2 P3 = _evt.m_StartPos;
              c = FindNearestCardAtPos(P3, dist);
              // A drag that starts on a tool carries no card.
              if (RlRuleMgr.m_Inst.m_ToolMgr.ClicIsInsideATool(_evt))
              {
                c = null;
              }
              m_RuleMgr.ReceiveDragStart(_evt, c);
            }
            break;

          case MouseUtil.Type.DragMove:
            {
              m_RuleMgr.ReceiveDragMove(_evt);
            }
            break;

          case MouseUtil.Type.DragEnd:
            {
              m_RuleMgr.ReceiveDragEnd(_evt, c);
              m_State = State.ActionRunning;
              countPassActionRunning = 0;
              m_DplMgrMoveDone = false;
            }
            break;
          case MouseUtil.Type.LongHold:
            {
              m_RuleMgr.ReceiveLongClic(_evt, c);
              m_State = State.ActionRunning;
              countPassActionRunning = 0;
              m_DplMgrMoveDone = false;
            }
            break;
        }
      }
      else
      {
        m_RuleMgr.ReceiveNoEvent();
      }
    }
  }

  public void ReadLvl(List<MthLevelRecorder.InputInfo> _LInIf)
  {
    m_Reader.Start(_LInIf);
  }

  #endregion QAI

  /// <summary>
  /// Recomputes the equation's positions with the same history offset as Update before drawing. It
  /// draws the board, radar, equation, optional chains, the deck if visible, and the independent
  /// cards. The move counter is shown only in help scenes, followed by the rule GUI.
  /// </summary>
  public void OnGUI()
  {
    if (GetEqtLine() != null)
    {
      if (EqtTile.m_HistDecalage.y > 150)
      {
        GetEqtLine().ComputeEqtPosZoom(Vector2.one, new Vector2(0, EqtTile.m_HistDecalage.y - 150));
      }
      else
      {
        GetEqtLine().ComputeEqtPosZoom(Vector2.one, Vector2.zero);
      }
    }
    m_Board.OnGUI();
    m_DrawX.DrawRadar();
    m_EqtLineList.DrawMainEqt(m_Board);
    if (m_Pto.m_FxShowChains)
    {
      m_DrawX.OnGUIDrawBoxChain(m_LCardX);
    }
    if (m_DeckIsVisible)
    {
      m_CardGroupDeck.DrawCard();
    }
    foreach (MthCardBase c in m_LCardInde)
    {
      if (c != null)
      {
        c.ComputeLocal();
        c.ComputeGlobal(Vector2.one, Vector2.zero);
        c.DrawCard();
      }
    }
    if (this.m_ScRoot is ScPlayHelp)
    {
      OnGUINbMove(GetNbMove(), m_Pto.m_BestCountPossible);
    }
    m_RuleMgr.GUIShow();
    // This marks that OnGUI has run, which the first layout in Update waits for.
    m_CountPassGUI = m_CountPass;
    MthCardFunc_Bracket.GetInstance().OnGUI();
    RlSnapMgr.DrawGUI();
    m_MouseUtil.OnGui();
  }

  /// <summary>
  /// Draws the green badge while the move count is at most the best count, and the red one once
  /// over. For example, 7 moves against a best of 5 shows the red badge labelled "7/5". The label
  /// sits 15% of the badge height lower.
  /// </summary>
  void OnGUINbMove(int _NbMove, int _NbBest)
  {
    if (!m_Pto.m_ShowStarNbCoup)
    {
      return;
    }
    Texture2D t = m_TexNbHitLimitOk;
    if (GetNbMove() > m_Pto.m_BestCountPossible)
    {
      t = m_TexNbHitOverLimit;
    }
    Rect r = GUIUtil.AdaptToScreenR(new Rect(GUIUtil.IpadScreen.x / 2 - t.width / 2, 0, t.width, t.height));
    GUI.DrawTexture(r, t);

    r.y += r.height * 0.15f;
    FontMgr.GUILabelCenteredInRect(r, GetNbMove().ToString() + "/" + m_Pto.m_BestCountPossible, FontMgr.Type.Tuto, 3, false);
  }

  public MthCardLine GetEqtLine()
  {
    return m_EqtLineList.GetEqtLine();
  }
  /// <summary>
  /// Uses the static instance, so calling it after kill throws a NullReferenceException.
  /// </summary>
  public static int GetNbMove()
  {
    return m_Instance.m_EqtLineList.GetNbMove();
  }
  public static void AddAMove()
  {
    m_Instance.m_EqtLineList.AddOneMove();
  }
  /// <summary>
  /// Drops references, including the static m_Instance, so the static helpers can no longer reach
  /// this level.
  /// </summary>
  public void kill()
  {
    m_Board = null;
    m_CardGroupDeck = null;
    m_DrawX = null;
    m_Instance = null;
    m_Pto = null;
    m_Reader = null;
    m_Recoder = null;
    m_ScRoot = null;
    m_TexNbHitLimitOk = null;
    m_TexNbHitOverLimit = null;
  }
}
