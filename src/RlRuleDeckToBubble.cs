/*
 * Drags the face-up bubble card from the deck onto a board term and wraps that term's top-level
 * parent in a new addition group that cannot be simplified. A drop counts a move and creates the
 * group only when it lands on a string card or a multiplication group. A free drop on the board
 * gets only the sound and a refresh. While a non-auto step is pending, CanExecute accepts only the
 * same card, and ExecuteNonAutoDragEnd accepts drops only on the right board.
 */
using System.Collections.Generic;
using UnityEngine;

public class RlRuleDeckToBubble : RlRuleBase {

  public MthCardBase    m_CardStart;
  public MthCardBase    m_CardSnapped;

  private ActionCardWantsToGo  m_DeckCardWantsToGo;

  /// <summary>
  /// Half a card size, used as both the search radius and the snap threshold.
  /// </summary>
  float     m_SnappingRadius = PrefMgr.m_CardSize / 2;

  public RlRuleDeckToBubble () {
  }


  public override bool CanExecute( MouseUtil.Evt _Evt, MthCardBase _Card ) {
    if( _Card == null ) {
      return false;
    }

    MthCardEltBubble CEBBL = _Card as MthCardEltBubble;
    if( CEBBL == null ) {
      return false;
    }

    // Only a bubble card showing its recto can be dragged.
    if( !CEBBL.m_IsRecto ) {
      return false;
    }

    if( !m_IsNonAutoFinished ) {
      return (_Card == m_DeckCardWantsToGo.m_Card);
    } else {
      m_DeckCardWantsToGo = new ActionCardWantsToGo( _Card , OverWantsToGo( _Card ) );
      m_DeckCardWantsToGo.StartAction();
      if( MthLevelFunc.CardIsOnDeck( _Card ) ) {
        MthBoard.m_SnapPossibleLeft  = true;
        MthBoard.m_SnapPossibleRight = true;
        return true;
      }
      return false;
    }
  }

  public override void ExecuteDragStart ( MouseUtil.Evt _Evt, MthCardBase _Card ) {
    m_CardStart = _Card;
    m_CardStart.m_IsPhantom = true;
    m_CardSnapped = null;
  }



  public override bool ExecuteDragMoveFirstPass( MouseUtil.Evt _Evt , ref TargetInfo _TargetInfo ) {
    Vector2 EvtPos  = _Evt.m_Pos;
    bool    IsSnap  = false;

    MthCardBase CardNear = MthLevelInst.m_Instance.FindNearestCardAtPos( EvtPos, m_SnappingRadius );
    // Targets are string cards or multiplication groups that are not bubbles, not on the deck and
    // on top of the board, within the radius and nearer than DistMin.
    if( CardNear != null
      && !(CardNear is MthCardEltBubble)
      && !MthLevelFunc.CardIsOnDeck( CardNear )
      && ( (CardNear is MthCardEltStr) || (CardNear is MthCardGroupMult) ) ) {
      if( MthLevelFunc.CardIsOnTopOfBoard( CardNear ) ) {
        float d2 = GeometryUtil.DistToRect( CardNear.m_WG2 , EvtPos );
        if( (d2 < _TargetInfo.DistMin) && (d2 < m_SnappingRadius) ) {
          _TargetInfo.m_IsGauffre = false;
          _TargetInfo.m_Card      = CardNear;
          _TargetInfo.DistMin     = d2;
          IsSnap = true;
          _TargetInfo.Priority    = 10;
        }
      }
    }
    return IsSnap;
  }

  public override void ExecuteDragMoveSecondPass ( MouseUtil.Evt _Evt , TargetInfo _TargetInfo ) {
    m_CardSnapped = _TargetInfo.m_Card;
    m_CardSnapped.m_IsSnapSelected = true;
  }

  /// <summary>
  /// Keeps the snap while the nearest card is still the snapped one; otherwise it unhighlights the
  /// card and the manager drops this rule as the snapped rule.
  /// </summary>
  public override void ExecuteSnappingDragMove( MouseUtil.Evt _Evt ) {

    Vector2 EvtPos  = _Evt.m_Pos;

    MthCardBase CardNear = MthLevelInst.m_Instance.FindNearestCardAtPos( EvtPos, m_SnappingRadius );
    if( CardNear == m_CardSnapped ) {
      return;
    }

    if( m_CardSnapped != null ) {
      m_CardSnapped.m_IsSnapSelected = false;
    }

    RlRuleMgr.m_Inst.SnappedRule = null;
  }

  /// <summary>
  /// Set to true whenever a bubble group replaces a term.
  /// </summary>
  public static bool m_IsFirstBubbleCreatedTuto = false;

  /// <summary>
  /// An off-board drop plays the abort sound and returns false; otherwise a move is counted before
  /// the final action.
  /// </summary>
  bool ExecuteDragEnd_LL( MouseUtil.Evt _Evt, MthCardBase _Card ) {

    m_CardStart.m_IsPhantom = false;

    if( !MthLevelInst.m_Instance.m_Board.IsInBoard( _Evt.m_Pos ) ) {
      AudioClip ACAbort = (AudioClip)Resources.Load( "Sons/SndEff_Abort" );
      GOMusicMgr.PlayClip2D( ACAbort , 1.0f );
      return false;
    }

    MthLevelInst.AddAMove();

    CreateFinalAction( _Evt , _Card );

    return true;
  }


  public override bool ExecuteDragEnd ( MouseUtil.Evt _Evt, MthCardBase _Card ) {

    if( !ExecuteDragEnd_LL( _Evt , _Card ) ) {
      return false;
    }
    return true;
  }

  public override bool ExecuteNonAutoDragEnd ( MouseUtil.Evt _Evt, MthCardBase _Card ) {
    m_CardStart.m_IsPhantom = false;

    if( !MthLevelInst.m_Instance.m_Board.IsInBoard( _Evt.m_Pos ) ) {
      return false;
    }

    bool TargetBrdSide = MthBoard.m_Instance.IsInBoardLeft( _Evt.m_Pos );
    // In non-auto mode only a drop on the right board completes the step.
    if( !TargetBrdSide ) {
      ExecuteDragEnd_LL( _Evt , _Card );
      m_DeckCardWantsToGo.EndAction();
      m_IsNonAutoFinished = true;
      return true;
    }

    return false;
  }



  /// <summary>
  /// Returns true even when the target is of another type and no group is made.
  /// </summary>
  public override bool ExecuteSnappingDragEnd( MouseUtil.Evt _Evt,  MthCardBase _Card ) {
    if( m_CardSnapped != null ) {
      m_CardSnapped.m_IsSnapSelected = false;
    }
    RlRuleMgr.m_Inst.SnappedRule = null;

    m_CardStart.m_IsPhantom = false;

    if( _Card != null
      && ( (_Card is MthCardEltStr) || (_Card is MthCardGroupMult) ) ) {
      MthLevelInst.AddAMove();
      CreateFinalAction( _Evt , _Card );
    }
    return true;
  }


  /// <summary>
  /// Too large a parent, with 10 or more counted cards, returns before any sound or refresh.
  /// Otherwise the clone inherits the parent's local rects, so the new group takes the place of the
  /// term.
  /// </summary>
  private void CreateFinalAction( MouseUtil.Evt _Evt , MthCardBase _Card ) {

    MthCardGroupAdd  MCGAdd = new MthCardGroupAdd();
    MCGAdd.m_CardType = RlRuleMgr.GetPreferedCardType();
    MCGAdd.m_CanSimplify = false;

    MthCardBase CardParent = null;

    if( _Card != null ) {
      CardParent = MthLevelFunc.GetParentOnBoard( _Card );

      List<MthCardBase> LCardCount = new List<MthCardBase>();
      CardParent.CountCardWithBubbleBracket( LCardCount );

      if( LCardCount.Count >= 10 ) {
        // impossible to "mettre en baril" this (would create a bubble with 11 childs)
        return;
      }

      if( (CardParent != null) ) {
        MthCardBase CardParentOfParent = CardParent.GetParent(1);

        MCGAdd.Add( CardParent.Clone() );
        MCGAdd.ComputeLocal();
        MCGAdd.m_WL2.x = CardParent.m_WL2.x ;
        MCGAdd.m_WL2.y = CardParent.m_WL2.y ;
        MCGAdd.m_ZL2.x = CardParent.m_ZL2.x ;
        MCGAdd.m_ZL2.y = CardParent.m_ZL2.y ;

        CardParentOfParent.ReplaceChild( CardParent, MCGAdd );

        m_IsFirstBubbleCreatedTuto = true;
      }
    }

    ActionSerie ASRplc = new ActionSerie();

    ActionPlaySound     APS = ActionPlaySound.CreatePlaySoundDefault( "Sons/SndEff_Bubble_create" );
    ASRplc.AddAction( APS );


    if( MCGAdd != null ) {
      Vector2 TargetPos = _Evt.m_Pos;
      if( CardParent != null ) {
        Rect RectVisibleCardParent = CardParent.GetVisibleCardRect();
        TargetPos.x -= RectVisibleCardParent.width / 2;
        TargetPos.y -= RectVisibleCardParent.height / 2;
      }
    }

    ASRplc.AddAction( new ActionRefreshBoard() );
    StartAction( ASRplc );
  }



  /// <summary>
  /// A snapped drop in non-auto mode is never accepted.
  /// </summary>
  public override bool ExecuteNonAutoSnappingDragEnd ( MouseUtil.Evt _Evt, MthCardBase _Card ) {
    m_CardStart.m_IsPhantom = false;
    return false;
  }

  public void UpdateDeckCardWantsToGo() {
    if( (!m_IsNonAutoFinished) && (m_DeckCardWantsToGo != null) ) {
      m_DeckCardWantsToGo.DoAction();
    }
  }

  public override void Abort() {
    if( (!m_IsNonAutoFinished) && (m_DeckCardWantsToGo != null) ) {
      m_DeckCardWantsToGo.EndAction();
    }
    base.Abort();
  }
}
