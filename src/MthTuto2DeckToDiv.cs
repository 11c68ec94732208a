/*
 * Tutorial step that hints dragging a deck card onto the board, in two sequences chosen each frame
 * by ComputeSequenceState: DeckToGauffres while any gauffre is on the board, DeckToDiv otherwise.
 * In DeckToDiv the target is an X card inside a product group that has a matching string card in
 * the deck. A gauffre picture is shown next to that X until the product reaches three elements or
 * the card becomes a gauffre. Each hint runs point, drag and fade animations, then waits in game
 * mode before looking for a new pair. A change of sequence shortens that wait to 0.5 s.
 */
using UnityEngine;
using System.Collections.Generic;

// 6: Add cards from deck
public class MthTuto2DeckToDiv : MthTutoControl
{
  enum SeqState
  {
    DeckToDiv, DeckToGauffres,
  }
  /// <summary>
  /// Starts as DeckToDiv with an empty gauffre list; ComputeSequenceState at the end of DoAction
  /// refreshes both, so FindCardsDeckToGauffres uses the list from the latest frame.
  /// </summary>
  SeqState m_SeqState=SeqState.DeckToDiv;

  enum State
  {
    Intro,
    PointAndMove,
    DragAndMove,
    FadeOut,
    InGame,
  }
  State m_State = State.Intro;

  MthTuto2MoveHandAnim m_Tuto2MovePointingHand = null;
  MthTuto2MoveHandAnim m_Tuto2MoveDraggingHand = null;
  MthTuto2FadePointingAnim m_Tuto2FadeHand = null;

  MthCardBase m_BoardCardFound = null;
  MthCardBase m_DeckCardFound = null;

  Vector2 m_CardOffset;

  ActionShowTexture m_ShowTex = null;
  Texture2D m_TexGauffre;

  /// <summary>
  /// Product group of the accepted X card, checked by CheckMultDone; it keeps its last value when a
  /// later search fails.
  /// </summary>
  MthCardGroupMult m_XCardGpMult=null;

  //---------------------------------------------------------------------

  List<MthCardBase> m_LGauffres = new List<MthCardBase>();

  public MthTuto2DeckToDiv()
  {
    m_TexGauffre = Resources.Load("Images/Fx/gauffre") as Texture2D;
  }
  //---------------------------------------------------------------------
  bool ComputeSequenceState()
  {
    SeqState xOld=m_SeqState;

    m_LGauffres = MthLevelFunc.FindAllGauffres();
    if(m_LGauffres.Count!=0)
      m_SeqState=SeqState.DeckToGauffres;
    else
      m_SeqState=SeqState.DeckToDiv;

    // Returns true only on a change, which DoAction uses to shorten the next wait.
    if(xOld!=m_SeqState)
      return true;
    else
      return false;
  }

  //---------------------------------------------------------------------
  protected override Vector2 GetHandStartPos()
  {
    return GetCardPosStart();
  }

  //---------------------------------------------------------------------
  bool FindCardsDeckToDiv()
  {

    List<MthCardBase> xLX = new List<MthCardBase>();

    xLX = MthLevelFunc.FindAllX();

    // Declared outside the loop, so the value found in the accepted group is used for the deck
    // search; it is reset for each group.
    MthCardEltStr xValX = null;

    m_BoardCardFound = null;
    m_DeckCardFound = null;

    if (xLX.Count > 0)
    {
      // first: find a card in the Div
      foreach (MthCardBase xX in xLX)
      {
        if (xX.m_Parent is MthCardGroupMult)
        {
          // Any negative element disqualifies the whole group.
          bool b_Oups=false;
          xValX = null;
          MthCardGroupMult xXCardGpMult = xX.m_Parent as MthCardGroupMult;
          foreach (MthCardGroupBase.EqtGroupElt xGE in xXCardGpMult.m_LEqtGroupElt)
          {
            if(!xGE.m_Positiv)
              b_Oups = true;

            // Takes the first positive string element other than the X itself; this value is the
            // one the deck card must match.
            if (xValX == null && xGE.m_Positiv && xGE.m_Value != xX && xGE.m_Value is MthCardEltStr)
              xValX = xGE.m_Value as MthCardEltStr;
          }

          if (xValX != null && !b_Oups)
          {
            m_BoardCardFound = xX;
            m_XCardGpMult = xXCardGpMult;
            break;
          }
        }
      }
    }

    if(m_BoardCardFound==null)
      return false;

    // second: find a card in the deck
    List<MthCardBase> xLCard = MthLevelInst.m_Instance.m_CardGroupDeck.GetLCardDeck();

    foreach (MthCardBase xCard in xLCard)
    {
      MthCardEltStr xCardStr = xCard as MthCardEltStr;
      // xValX is not null here: the board card is set only together with a non-null value, and the
      // method has returned otherwise.
      if (xCardStr != null && xCardStr.m_StrValue == xValX.m_StrValue)
      {
        m_DeckCardFound = xCard;
        break;
      }
    }

    if (m_DeckCardFound != null && m_BoardCardFound != null)
    {
      // The picture is created once and then moved and ended by DoAction.
      if (m_ShowTex == null)
      {
        m_ShowTex=new ActionShowTexture(GetGauffrePos(), m_BoardCardFound.m_ZG2, m_TexGauffre, float.MaxValue);
      }
      
      return true;
    }

    return false;
  }

  bool IsBoardCardGauffre()
  {
    MthCardEltStr xX = m_BoardCardFound as MthCardEltStr;
    return xX!=null && xX.IsGauffre();
  }

  bool FindCardsDeckToGauffres()
  {
    m_BoardCardFound = null;
    m_DeckCardFound = null;

    // The target is the first gauffre found and the source is the first deck card, with no value
    // matching.
    if(m_LGauffres.Count>0)
      m_BoardCardFound=m_LGauffres[0];

    List<MthCardBase> xLCard = MthLevelInst.m_Instance.m_CardGroupDeck.GetLCardDeck();
    if(xLCard.Count>0)
      m_DeckCardFound=xLCard[0];

    return m_BoardCardFound!=null && m_DeckCardFound!=null;
  }

  //---------------------------------------------------------------------
  protected override bool FindCardsForAction()
  {
    switch (m_SeqState)
    {
      case SeqState.DeckToDiv:
        return FindCardsDeckToDiv();
      case SeqState.DeckToGauffres:
        return FindCardsDeckToGauffres();
      default:
        return false;
    }
  }

  //---------------------------------------------------------------------
  Vector2 GetCardPosStart()
  {
    Vector2 xCardSize = m_DeckCardFound.GetGlobalSize();
    m_CardOffset=new Vector2(0, xCardSize.y/2);

    return m_DeckCardFound.GetGlobalPos()-m_CardOffset;
  }

  //---------------------------------------------------------------------
  Vector2 GetCardPosEnd()
  {
    Vector2 xCardSize = m_BoardCardFound.GetGlobalSize();

    if (m_SeqState == SeqState.DeckToDiv)
      return m_BoardCardFound.GetGlobalPos() - new Vector2(xCardSize.x / 2, -xCardSize.y / 2);
    else
      return m_BoardCardFound.GetGlobalPos() - new Vector2(0, xCardSize.y / 2);
  }

  //---------------------------------------------------------------------
  Vector2 GetGauffrePos()
  {
    Vector2 xCardSize = m_BoardCardFound.GetGlobalSize();
    // The same 100 by 140 card puts the picture at its position plus (-60, 140).
    return m_BoardCardFound.GetGlobalPos() + new Vector2(-xCardSize.x * 0.6f, xCardSize.y);
  }

  //---------------------------------------------------------------------
  public override void StartAction()
  {
    base.StartAction();
    
    if(m_CanDoAction)
      m_State=State.Intro;
    else
      m_State=State.InGame;
  }

  //---------------------------------------------------------------------
  void StartPointAndMoveHand()
  {
    // Rechecked here since board and deck may have changed during the intro delay; on failure the
    // step goes to InGame without starting an animation.
    m_CanDoAction = ComputeCanDoAction();

    if(!m_CanDoAction)
    {
      m_State=State.InGame;
      return;
    }

    m_State = State.PointAndMove;
    m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();

    SetMoveToCardParams( ref m_Tuto2MovePointingHand,
      GetHandStartPos(),
      GetCardPosStart());

    m_Tuto2MovePointingHand.StartAction();
    m_Type=Type.InGameInfo;
  }

  //---------------------------------------------------------------------
  void StartDraggingHand()
  {
    m_State= State.DragAndMove;
    m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
    SetDragAndDropParams( ref m_Tuto2MoveDraggingHand,
      GetCardPosStart(),
      GetCardPosEnd(),
      m_DeckCardFound.m_Tex,
      m_CardOffset);
      
    m_Tuto2MoveDraggingHand.StartAction();
  }

  //---------------------------------------------------------------------
  void StartFade()
  {
    m_State= State.FadeOut;
    m_Tuto2FadeHand= new MthTuto2FadePointingAnim();
    
    m_Tuto2FadeHand.m_WaitBeforeFadeDuration=0.5f;
    m_Tuto2FadeHand.m_StartPos = GetCardPosEnd();
    
    m_Tuto2FadeHand.StartAction();
  }

  //---------------------------------------------------------------------
  protected override void SetInGameMode()
  {
    base.SetInGameMode();
    m_State = State.InGame;
  }

  protected override void AbortAll()
  {
    // Before the intro ends no animation exists, so there is nothing to stop.
    if(m_State==State.Intro)
      return;

    base.AbortAll();
    if(m_Tuto2FadeHand!=null)
      m_Tuto2FadeHand.EndAction();

    if(m_Tuto2MovePointingHand!=null)
      m_Tuto2MovePointingHand.EndAction();

    if(m_Tuto2MoveDraggingHand!=null)
      m_Tuto2MoveDraggingHand.EndAction();

    m_State = State.InGame;
  }

  bool CheckMultDone()
  {
    return m_XCardGpMult!=null && m_XCardGpMult.m_LEqtGroupElt.Count==3 ;
  }

  //---------------------------------------------------------------------
  public override bool DoAction()
  {
    if (!base.DoAction())
      return false;

    if(m_ShowTex!=null)
    {
      // The picture goes away when the board card is gone, the product has three elements, or the
      // card has become a gauffre. Otherwise it follows the card each frame.
      if (m_BoardCardFound == null || CheckMultDone() || IsBoardCardGauffre())
      {
        m_ShowTex.EndAction();
        m_ShowTex = null;
      }
      else
      {
        // Replaces the first position target with the current gauffre position, so the picture
        // tracks card moves.
        m_ShowTex.m_LPosTarget[0] = new PosTarget(GetGauffrePos(), 0, 1);
        m_ShowTex.DoAction();
      }

    }

    switch (m_State)
    {
      case State.Intro:
        if(Time.time>m_StartTime+m_DelayIntro)
        {
          StartPointAndMoveHand();
        }

        break;
      case State.PointAndMove:
        if(!m_Tuto2MovePointingHand.DoAction())
        {
          m_Tuto2MovePointingHand.EndAction();
          m_Tuto2MovePointingHand=null;
          StartDraggingHand();
        }
        break;
        case State.DragAndMove:
          if( !m_Tuto2MoveDraggingHand.DoAction() )
          {
            m_Tuto2MoveDraggingHand.EndAction();
            m_Tuto2MoveDraggingHand=null;
            StartFade();
          }
          break;
        case State.FadeOut:
          if( !m_Tuto2FadeHand.DoAction() )
          {

            m_Tuto2FadeHand.EndAction();
            m_Tuto2FadeHand=null;

            SetInGameMode();
          }
          break;

      case State.InGame:
        // This step does not set m_DelayBeforeNextAction itself; its only change here is the 0.5 s
        // set when the sequence switches.
        if(Time.time>m_StartTime+m_DelayBeforeNextAction)
        {
          m_StartTime = Time.time;
          m_CanDoAction = ComputeCanDoAction();
          if(m_CanDoAction)
            StartPointAndMoveHand();
        }
        break;
    }

    // Runs after the state switch each frame, so a new sequence takes effect for the next search.
    if(ComputeSequenceState())
      m_DelayBeforeNextAction=0.5f;
    
    return true;
  }

  //---------------------------------------------------------------------
  public override bool OnGUI()
  {
    base.OnGUI();

    // The gauffre picture is drawn before the hand, so the hand appears over it.
    if(m_ShowTex!=null)
      m_ShowTex.OnGUI();

    switch( m_State )
    {
    case State.PointAndMove:
      m_Tuto2MovePointingHand.OnGUI();
      break;
    case State.DragAndMove:
      m_Tuto2MoveDraggingHand.OnGUI();
      break;

    case State.FadeOut:
      m_Tuto2FadeHand.OnGUI();

      break;
    }

    return true;
  }
//****************************************************************************
}
