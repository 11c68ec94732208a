/*
 * Tutorial step that shows the player how to drag a card from the deck onto each side of the
 * equation line. While the deck has cards and the second side is not yet done, a hand moves to the
 * first deck card and drags its texture to a drop point. The hand then fades, and the step waits
 * in game mode before repeating the hint every 2 seconds. Each frame CheckCards inspects both
 * sides to learn which side received the first card, then watches only the opposite side for the
 * second. The side flags steer SequenceState and GetCardPosEnd, so the repeated hint points at the
 * side still missing a card.
 */
using UnityEngine;
using System.Collections.Generic;

// 3: Add cards from deck
public class MthTuto2DeckToAdd : MthTutoControl
{
  private MthCardEltNum m_CardZero;

  private bool m_FirstCardLeftOK=false;
  private bool m_FirstCardRightOK=false;
  private bool m_SecondCardOK=false;

  /// <summary>
  /// Right-side element count taken at StartAction; a right side grown by exactly one counts as
  /// having received a card.
  /// </summary>
  private int m_NbCardsRight=0;

  private State m_State=State.Intro;
  private SequenceState m_SeqState = SequenceState.FirstSide;

  private Vector2 m_DragPos_1 = new Vector2(340, 320);  // GlobalSpace
  private Vector2 m_DragPos_2 = new Vector2(720, 380);   // GlobalSpace

  private MthTuto2FadePointingAnim m_Tuto2FadeHand = null;

  private MthTuto2MoveHandAnim m_Tuto2MoveHand = null;

  private MthCardBase m_DraggedCard=null;
  Vector2 m_CardOffset;


  //---------------------------------------------------------------------

  enum SequenceState
  {
    FirstSide, SecondSide,
  }

  enum State
  {
    Intro,
    FadeIn,
    PointAndMove,
    DragAndMove,
    FadeOut,
    InGame,
  }

  //---------------------------------------------------------------------
  public MthTuto2DeckToAdd()
  {
    m_CardZero = new MthCardEltNum(0, MthCardPto.CardType.Pokemon);   // Generic card 0
  }

  //---------------------------------------------------------------------
  protected override Vector2 GetHandStartPos()
  {
    return GetDeckCardPos();
  }

  //---------------------------------------------------------------------
  protected override bool FindCardsForAction()
  {
    List<MthCardBase> xLCard = MthLevelInst.m_Instance.m_CardGroupDeck.GetLCardDeck();
    // No hint when the deck is empty or when both sides already have their card.
    if(xLCard.Count==0)
      return false;
      
    if(m_SecondCardOK)
      return false;

    return true;
  }

  //---------------------------------------------------------------------
  Vector2 GetCardPosEnd()
  {
    // The drop point is m_DragPos_1 until the left side has its card, and also while still on the
    // first side. If the first card went to the right, the second hint still targets m_DragPos_1;
    // only a left-first order ends at m_DragPos_2.
    if( !m_FirstCardLeftOK || m_SeqState== SequenceState.FirstSide)
    {
      return m_DragPos_1;
    }
    else
    {
      return m_DragPos_2;
    }
  }

  //---------------------------------------------------------------------
  Vector2 GetDeckCardPos()
  {
    Vector2 xCardSize = m_DraggedCard.GetGlobalSize();
    // Side effect: m_CardOffset becomes half the card height and is later passed to
    // SetDragAndDropParams. For a card 140 high this gives an offset of (0, 70) and a hand point
    // 70 less in y than the card position.
    m_CardOffset=new Vector2(0, xCardSize.y/2);

    return m_DraggedCard.GetGlobalPos()-m_CardOffset;
  }

  //---------------------------------------------------------------------
  public override void StartAction()
  {
    base.StartAction();

    if( m_CanDoAction )
    {
      m_State = State.Intro;
    }
    else
    {
    m_State = State.InGame;
    }

    m_NbCardsRight = ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide).m_LEqtGroupElt.Count;
  }

  //---------------------------------------------------------------------
  void StartPointAndMoveHand()
  {
    m_State = State.PointAndMove;
    m_Tuto2MoveHand = new MthTuto2MoveHandAnim();

    List<MthCardBase> xLCard = MthLevelInst.m_Instance.m_CardGroupDeck.GetLCardDeck();
    // Must be set before GetHandStartPos and GetDeckCardPos, which read it; since both return the
    // same point, the pointing move starts and ends on this card.
    m_DraggedCard = xLCard[0];

    SetMoveToCardParams( ref m_Tuto2MoveHand,
      GetHandStartPos(),
      GetDeckCardPos());

    m_Tuto2MoveHand.StartAction();
    m_Type=Type.InGameInfo;
  }

  //---------------------------------------------------------------------
  void StartDraggingHand()
  {
    m_State= State.DragAndMove;
    m_Tuto2MoveHand = new MthTuto2MoveHandAnim();
    
    SetDragAndDropParams( ref m_Tuto2MoveHand,
      GetDeckCardPos(),
      GetCardPosEnd(),
      m_DraggedCard.m_Tex,
      m_CardOffset);
      
    m_Tuto2MoveHand.StartAction();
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

  public void DetectFirstCard()
  {
    MthCardGroupAdd xCardGpLeft = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;

    int i_Nb=0;
    xCardGpLeft.CountCard(ref i_Nb, m_CardZero, false);

    // The left side counts as done when it holds one zero card or has exactly 3 elements. The
    // right side uses its StartAction count plus one instead.
    if( i_Nb==1 || xCardGpLeft.m_LEqtGroupElt.Count==3)
    {
      m_FirstCardLeftOK = true;
    }

    MthCardGroupAdd xCardGpRight = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;

    i_Nb=0;
    xCardGpRight.CountCard(ref i_Nb, m_CardZero, false);

    if( i_Nb==1 || xCardGpRight.m_LEqtGroupElt.Count==m_NbCardsRight+1)
    {
      m_FirstCardRightOK = true;
    }
  }

  public void DetectSecondCardRight()
  {
    MthCardGroupAdd xCardGpRight = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;

    int i_Nb=0;
    xCardGpRight.CountCard(ref i_Nb, m_CardZero, false);

    if( i_Nb==1 || xCardGpRight.m_LEqtGroupElt.Count==m_NbCardsRight+1)
    {
      m_SecondCardOK = true;
    }
  }

  public void DetectSecondCardLeft()
  {
    MthCardGroupAdd xCardGpLeft = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;

    int i_Nb=0;
    xCardGpLeft.CountCard(ref i_Nb, m_CardZero, false);

    if( i_Nb==1 || xCardGpLeft.m_LEqtGroupElt.Count==3)
    {
      m_SecondCardOK = true;
    }
  }

  protected override void AbortAll()
  {
    // Nothing to stop before the first hint has started.
    if(m_State == State.Intro)
      return;

    base.AbortAll();

    if(m_Tuto2FadeHand!=null)
      m_Tuto2FadeHand.EndAction();

    if(m_Tuto2MoveHand!=null)
      m_Tuto2MoveHand.EndAction();

    m_State = State.InGame;
  }

  //---------------------------------------------------------------------
  public override bool DoAction()
  {
    if(!base.DoAction())
      return false;

    switch( m_State )
    {
      case State.Intro:
        if( Time.time>m_StartTime+m_DelayIntro )
        {
          StartPointAndMoveHand();
        }
        break;
      case State.PointAndMove:
        if( !m_Tuto2MoveHand.DoAction() )
        {
          m_Tuto2MoveHand.EndAction();
          m_Tuto2MoveHand=null;
          StartDraggingHand();
        }
        break;
      case State.DragAndMove:
        if( !m_Tuto2MoveHand.DoAction() )
        {
          m_Tuto2MoveHand.EndAction();
          m_Tuto2MoveHand=null;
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
        if(Time.time > m_StartTime + m_DelayBeforeNextAction)
        {
          m_StartTime = Time.time;
          m_CanDoAction = ComputeCanDoAction();
          // Later waits are 2 seconds; CheckCards may shorten the next one to 0.5 s, since it runs
          // after this switch.
          m_DelayBeforeNextAction = 2;

          // Once either side has its first card, the hint targets the second side.
          if(m_FirstCardLeftOK || m_FirstCardRightOK)
          {
            m_SeqState=SequenceState.SecondSide;
          }

          if(m_CanDoAction)
            StartPointAndMoveHand();
        }
        break;
    }

    CheckCards();

    return true;
  }

  //---------------------------------------------------------------------
  void CheckCards()
  {
    if(!m_FirstCardLeftOK && !m_FirstCardRightOK)
    {
      DetectFirstCard();

      // After a card lands on the left, the next in-game check comes 0.5 s after the last one
      // instead of the usual wait.
      if(m_FirstCardLeftOK)
        m_DelayBeforeNextAction=0.5f;
    }
    else
    {
        if(!m_SecondCardOK)
        {
          if(m_FirstCardLeftOK)
          {
            DetectSecondCardRight();
          }
          else
          {
            DetectSecondCardLeft();
          }
      }
    }
  }

    //---------------------------------------------------------------------
    public override bool OnGUI()
    {
      base.OnGUI();

      switch( m_State )
      {
        // Only the animation of the current state is drawn; Intro and InGame draw just the base
        // content.
        case State.PointAndMove:
          m_Tuto2MoveHand.OnGUI();
          break;
        case State.DragAndMove:
          m_Tuto2MoveHand.OnGUI();
          break;

        case State.FadeOut:
          m_Tuto2FadeHand.OnGUI();

          break;
      }


      return true;
    }

}
