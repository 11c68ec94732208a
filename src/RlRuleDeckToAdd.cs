/*
 * Drags a card from the deck onto the equation board and adds it to one side. The card can be
 * dropped freely, into the group of an absorbing bracket, or snapped onto a card of the same type.
 * A snapped opposite card turns to zero, and a snapped number can be summed. After the first add,
 * with guidance on, the same card is due on the other side. Automatic mode plays that move through
 * ShowSolution. Otherwise the rule enters non-auto mode, shows a target rectangle on the other
 * board and waits. During that wait CanExecute accepts only the card held by m_DeckCardWantsToGo,
 * until EndOfRule or ShowSolution sets m_IsNonAutoFinished. ApplyRule builds successor equations
 * for a verifier, apart from the drag flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RlRuleDeckToAdd : RlRuleBase {

  /// <summary>
  /// Receives the graphic info of each card that CanExecute examines while no non-auto step is
  /// pending.
  /// </summary>
  public MthCardBase    m_NonAutoCardStart = new MthCardBase();
  /// <summary>
  /// Deck card being dragged; it is a phantom until a drag end clears the flag, and EndOfRule or
  /// the automatic path hides it in the deck.
  /// </summary>
  public MthCardBase    m_CardStart;
  /// <summary>
  /// Card currently highlighted as snap target; its m_IsSnapSelected flag is cleared when the
  /// pointer leaves it or the snap ends.
  /// </summary>
  public MthCardBase    m_CardSnapped;

  /// <summary>
  /// Non-auto state, written at the first drop: the drop position, a clone of the dragged card, and
  /// the side where the mirrored card must go, which is the side opposite the first drop.
  /// </summary>
  Vector2               m_NonAutoEvtPos;
  MthCardBase           m_NonAutoCard = null;
  bool                  m_NonAutoTargetIsOnLeftSide;

  /// <summary>
  /// Serves both as the search radius for the nearest card and as the distance threshold; with a
  /// card size of 100 it is 50.
  /// </summary>
  float                 m_SnappingRadius = PrefMgr.m_CardSize / 2;
  Texture2D             m_TexGauffre;
  /// <summary>
  /// Set by ComputeRectGauffre; GUIDrawGauffre uses the time elapsed since then to animate the
  /// zoom.
  /// </summary>
  public float          m_TimeStartDrawingTarget;
  public float          m_TimeStartLastDrawTarget;
  public Rect           m_RectGauffre;
  /// <summary>
  /// m_ShowGauffre makes the target rectangle drawn and hit-testable; m_SnapGauffre records that
  /// the current drag snapped to it rather than to a card.
  /// </summary>
  public bool           m_ShowGauffre;
  public bool           m_SnapGauffre;
  /// <summary>
  /// Started on the candidate card in CanExecute and advanced by UpdateDeckCardWantsToGo while a
  /// non-auto step is pending.
  /// </summary>
  public ActionCardWantsToGo m_DeckCardWantsToGo;
  /// <summary>
  /// Group of the absorbing bracket, recomputed on every first pass; when the drop side matches,
  /// the card goes into this group instead of onto the board.
  /// </summary>
  MthCardGroupAdd            m_BubbleMcga;


  public RlRuleDeckToAdd () {
  }

  public override bool CanExecute( MouseUtil.Evt _Evt, MthCardBase _Card ) {

    if( _Card == null ) {
      return false;
    }

    if( (_Card is MthCardCapsule) || (_Card is MthCardEltBubble) || !_Card.m_ShowCard ) {
      return false;
    }

    // While a non-auto step is pending, no new action starts; only the card already wanting to go
    // is accepted.
    if( !m_IsNonAutoFinished ) {
      return (_Card == m_DeckCardWantsToGo.m_Card);
    } else {
      m_NonAutoCardStart.CopyGraphicInfo( _Card );

      // The wants-to-go action starts before the deck check, so it also runs for a card that is
      // then refused.
      m_DeckCardWantsToGo = new ActionCardWantsToGo( _Card , OverWantsToGo( _Card ) );
      m_DeckCardWantsToGo.StartAction();
      // Accepting a deck card enables snapping on both boards.
      if( MthLevelFunc.CardIsOnDeck( _Card ) ) {
        MthBoard.m_SnapPossibleLeft  = true;
        MthBoard.m_SnapPossibleRight = true;
        return true;
      }
      return false;
    }
  }

  public override void ExecuteDragStart( MouseUtil.Evt _Evt, MthCardBase _Card ) {
    m_CardStart = _Card;
    // The dragged card is a phantom for the length of the drag; every drag end resets the flag.
    m_CardStart.m_IsPhantom = true;
    m_CardSnapped = null;
  }


  public override bool ExecuteDragMoveFirstPass( MouseUtil.Evt _Evt, ref TargetInfo _TargetInfo ) {

    Vector2 EvtPos  = _Evt.m_Pos;
    bool    IsSnap  = false;

    m_SnapGauffre = false;
    MthCardBase CardNear = MthLevelInst.m_Instance.FindNearestCardAtPos( EvtPos, m_SnappingRadius );
    // A card is a target when it is on top of the board, has the same runtime type as the dragged
    // card, and either has the opposite value or, with the NaddN tool active, is a number.
    if( (CardNear != null)
      && MthLevelFunc.CardIsOnTopOfBoard( CardNear )
      && TypeEqualsUtil.Equals(CardNear.GetType(), RlRuleMgr.m_Inst.m_CardDrag.GetType())
      && (CardNear.IsOppositeValue( RlRuleMgr.m_Inst.m_CardDrag )
        || (CardNear is MthCardEltNum && IsRuleNaddNActive())) ) {
        bool CardNearIsOnLeftSide = MthLevelFunc.CardIsOnLeftBoard( CardNear );
        // In non-auto state, only cards on the side where the mirrored card is due are allowed.
        if( !RlRuleMgr.m_Inst.IsInsideNonAutoState()
            || CardNearIsOnLeftSide == m_NonAutoTargetIsOnLeftSide ) {
        float d2 = GeometryUtil.DistToRect( CardNear.m_WG2 , EvtPos );
        // The card must beat the DistMin left by other rules and lie within the radius. With
        // radius 50, a pointer 30 from the rect snaps and one 60 away does not.
        if( (d2 < _TargetInfo.DistMin) && (d2 < m_SnappingRadius) ) {
          _TargetInfo.m_IsGauffre = false;
          _TargetInfo.m_Card      = CardNear;
          _TargetInfo.DistMin     = d2;
          IsSnap = true;
          _TargetInfo.Priority    = 10;
        }
      }
    }

    // A hit on the target rectangle, with a radius margin, overrides any card target from this
    // rule: DistMin becomes 0 and the target is flagged as gauffre.
    if( m_ShowGauffre ) {
      if( GeometryUtil.RectContainsPnt( m_RectGauffre, EvtPos, m_SnappingRadius ) ) {
        _TargetInfo.m_IsGauffre = true;
        _TargetInfo.DistMin     = 0;
        IsSnap = true;
        _TargetInfo.Priority    = 10;
      }
    }


    m_BubbleMcga = null;
    MthCardFunc_Bracket.Bracket absorbingBracket = MthCardFunc_Bracket.GetInstance().GetAbsorbingBracket();
    if( absorbingBracket != null ) {
      // A usable absorbing bracket cancels the snap, so the drop goes through a plain drag end,
      // which can add the card into m_BubbleMcga.
      if( !MthLevelFunc.IsCardInsideArmoredBubbleRecursive( absorbingBracket.m_Mcga ) ) {
        m_BubbleMcga = absorbingBracket.m_Mcga;
        IsSnap = false;
      }
    }

    return IsSnap;
  }


  public override void ExecuteDragMoveSecondPass( MouseUtil.Evt _Evt, TargetInfo _TargetInfo ) {
    // Records either the highlighted card or a snap on the target rectangle, never both.
    if( !_TargetInfo.m_IsGauffre ) {
      if( _TargetInfo.m_Card != null ) {
        m_CardSnapped = _TargetInfo.m_Card;
        m_CardSnapped.m_IsSnapSelected = true;
      }
    } else {
      m_SnapGauffre = true;
      m_CardSnapped = null;
    }
  }

  public override void ExecuteSnappingDragMove( MouseUtil.Evt _Evt ) {

    Vector2 EvtPos  = _Evt.m_Pos;

    // The snap holds while the pointer stays in the rectangle or the nearest card is still the
    // snapped one; otherwise the highlight is removed and the manager drops this rule as the
    // snapped rule.
    if( m_SnapGauffre ) {
      if( GeometryUtil.RectContainsPnt( m_RectGauffre, EvtPos, m_SnappingRadius ) ) {
        /* nothing */
        return;
      }
    } else {
      MthCardBase CardNear = MthLevelInst.m_Instance.FindNearestCardAtPos( EvtPos, m_SnappingRadius );
      if( CardNear == m_CardSnapped ) {
        return;
      }
    }

    if( m_CardSnapped != null ) {
      m_CardSnapped.m_IsSnapSelected = false;
    }

    RlRuleMgr.m_Inst.SnappedRule = null;
  }



  /// <summary>
  /// Shared placement used by every drop path: it hides the target and crack effect, then places a
  /// clone of the dragged card. It returns false with an abort sound when the drop is off the board
  /// and not on the target rectangle.
  /// </summary>
  bool ExecuteDragEnd_LL( MouseUtil.Evt _Evt, MthCardBase _Card ) {
    m_ShowGauffre = false;
    StopCrack();

    m_CardStart.m_IsPhantom = false;

    if( !m_SnapGauffre && !MthLevelInst.m_Instance.m_Board.IsInBoard( _Evt.m_Pos ) ) {
      AudioClip ACAbort = (AudioClip)Resources.Load( "Sons/SndEff_Abort" );
      GOMusicMgr.PlayClip2D( ACAbort , 1.0f );
      return false;
    }

    Vector2   TargetPos = _Evt.m_Pos;
    MthCardBase NewCard = RlRuleMgr.m_Inst.m_CardDrag.Clone();

    // Centres the card on the pointer, corrected by half the decal: with width 100 and decal 10, x
    // moves left by 50 - 5 = 45.
    TargetPos.x -= NewCard.m_WG2.width  / 2 - NewCard.m_DecalCardX / 2;
    TargetPos.y -= NewCard.m_WG2.height / 2 - NewCard.m_DecalCardY / 2;

    ActionSerie ASAdd = new ActionSerie();

    ActionPlaySound     APS = ActionPlaySound.CreatePlaySoundDefault( "Sons/SndEff_D_DeckToAdd" );

    //! m_SnapGauffre = true when snap has failed (position was not strictly at the input card) but it's still a successful snap
    bool TargetIsOnLeftSide;
    // A drop on the target rectangle uses the stored target side, because the rectangle sits on
    // that side; any other drop uses the pointer's side.
    if( m_SnapGauffre ) {
      TargetIsOnLeftSide = m_NonAutoTargetIsOnLeftSide;
    } else {
      TargetIsOnLeftSide = MthBoard.m_Instance.IsInBoardLeft( _Evt.m_Pos );
    }

    // The add sound is queued only when m_IsNonAutoFinished is set.
    if( m_IsNonAutoFinished ) {
      ASAdd.AddAction( APS );
    }

    // The card enters the bracket's group only if that group is on the same side as the target;
    // otherwise it is added to the board.
    if( m_BubbleMcga != null
      && ( (  TargetIsOnLeftSide &&  MthLevelFunc.CardIsOnLeftBoard( m_BubbleMcga ))
      ||   ( !TargetIsOnLeftSide && !MthLevelFunc.CardIsOnLeftBoard( m_BubbleMcga )) ) ) {
      ActionCardAddToBubble ACATB = new ActionCardAddToBubble( NewCard , TargetPos , m_BubbleMcga );
      ASAdd.AddAction( ACATB );
    } else {
      ActionCardAddToBoard ACATBoard = new ActionCardAddToBoard( NewCard , TargetPos , TargetIsOnLeftSide );
      ASAdd.AddAction( ACATBoard );
    }

    ASAdd.AddAction( new ActionRefreshBoard() );

    StartAction( ASAdd );
    ScPlayBase.m_CurrentScene.SetAvatarState( MthDecorAvatar.State.DeckToAdd );
    return true;
  }


  /// <summary>
  /// First drop of a free drag. After placing the card it stores the non-auto state, so the
  /// mirrored card is due on the other side. Automatic mode then plays the solution, and manual
  /// mode waits for a second drop.
  /// </summary>
  public override bool ExecuteDragEnd( MouseUtil.Evt _Evt, MthCardBase _Card ) {

    if( !ExecuteDragEnd_LL( _Evt, _Card ) ) {
      return false;
    }

    // Without guidance, or while a level is being edited, nothing is asked on the other side.
    if( !MthLevelInst.m_Instance.m_Pto.m_Guidance
      || (ScPlayBase.m_CurrentScene is ScPlayEditor2
        && ScPlayEditor2.m_EditorMode == ScPlayEditor2.EditorMode.Edition) ) {
      /* still execute ActionDragEnd_LL above, but no solution needed */
      /* or in edited mode, no solution */
      return true;
    }
    // The side must be stored before ComputeRectGauffre runs, because it picks the board on which
    // the rectangle is placed.
    MthCardBase CC = RlRuleMgr.m_Inst.m_CardDrag;
    bool TargetBrdSide = MthBoard.m_Instance.IsInBoardLeft( _Evt.m_Pos );
    m_NonAutoEvtPos = _Evt.m_Pos;
    m_NonAutoCard = CC.Clone();
    m_NonAutoTargetIsOnLeftSide = !TargetBrdSide;
    if( m_IsAutomatic ) {
      ShowSolution();
      if( m_CardStart != null ) {
        MthCardGroupDeck.ShowCard ( m_CardStart , false );
      }
    } else {
      RlRuleMgr.m_Inst.SetNonAutoMode( this );
      ComputeRectGauffre();
      StartCrack();
    }
    return true;
  }


  /// <summary>
  /// Second drop in manual mode. A drop on the target rectangle or anywhere on the required side
  /// completes the rule and counts a move. A drop off the board or on the wrong side returns false
  /// and leaves the step pending.
  /// </summary>
  public override bool ExecuteNonAutoDragEnd ( MouseUtil.Evt _Evt, MthCardBase _Card ) {
    m_CardStart.m_IsPhantom = false;

    if( m_SnapGauffre ) {
      ExecuteDragEnd_LL( _Evt, null );
      EndOfRule();
      MthLevelInst.AddAMove();
      return true;
    } else if( !MthLevelInst.m_Instance.m_Board.IsInBoard( _Evt.m_Pos ) ){
      return false;
    } else {
      bool TargetBrdSide = MthBoard.m_Instance.IsInBoardLeft( _Evt.m_Pos );
      if( TargetBrdSide == m_NonAutoTargetIsOnLeftSide ) {
        ExecuteDragEnd_LL( _Evt, _Card );
        EndOfRule();
        MthLevelInst.AddAMove();
        return true;
      }
    }
    return false;
  }


  /// <summary>
  /// Replaces the target number by the sum: dragging 3 onto 4 yields a new number card of value 7.
  /// A card inside a bubble is replaced in place, and a card on the board is replaced on the board.
  /// </summary>
  private void CreateFinaleActionNaddN( MthCardBase _Card ) {
    MthCardEltNum  CESelected   = (MthCardEltNum)_Card;
    MthCardEltNum  CEDrag       = (MthCardEltNum)RlRuleMgr.m_Inst.m_CardDrag;
    float NewValue      = CESelected.m_Value + CEDrag.m_Value;
    MthCardBase NewCard       = new MthCardEltNum( NewValue ,
                                            RlRuleMgr.GetPreferedCardType() );
    ActionSerie ASRplc    = new ActionSerie();
    if( MthLevelFunc.IsCardInBubble( _Card ) ) {
      ActionCardReplace ACR = new ActionCardReplace( _Card , NewCard );
      ASRplc.AddAction( ACR );
    } else {
      ActionCardReplaceOnBoard ACR = new ActionCardReplaceOnBoard( NewCard , _Card );
      ASRplc.AddAction( ACR );
    }
    ASRplc.AddAction( new ActionRefreshBoard() );
    StartAction( ASRplc );

    StartAction( ActionPlaySound.CreatePlaySoundDefault( "Sons/SndEff_A_NaddN" ) );
  }


  /// <summary>
  /// Replaces the target by zero and plays a burst effect where it stood. The global position is
  /// read before the replacement is queued.
  /// </summary>
  private void CreateFinalActionNMinN( MthCardBase _Card ) {
    ActionSerie ASRplc = new ActionSerie();

    Vector2 Glbl = _Card.GetGlobalPos();

    MthCardEltNum Zero = new MthCardEltNum( 0 , RlRuleMgr.GetPreferedCardType() );
    if( MthLevelFunc.IsCardInBubble( _Card ) ) {
      ActionCardReplace ACR = new ActionCardReplace( _Card , Zero );
      ASRplc.AddAction( ACR );
    } else {
      ActionCardReplaceOnBoard ACR = new ActionCardReplaceOnBoard( Zero , _Card );
      ASRplc.AddAction( ACR );
    }

    ASRplc.AddAction( new ActionAnimPouf( Glbl, _Card.m_ZG2, 0.5f ) );
    ASRplc.AddAction( new ActionRefreshBoard() );
    StartAction( ActionPlaySound.CreatePlaySoundDefault( "Sons/SndEff_A_XmXTo0" ) );
    StartAction( ASRplc );
  }




  private bool IsRuleNaddNActive() {
    return RlToolMgr.m_Inst.m_ToolNormal.m_RuleNAddN.IsActive();
  }

  /// <summary>
  /// First drop while snapped. It handles three cases: a snap on the target rectangle, an opposite
  /// card that turns to zero, and a number card that is summed. With guidance on, it then sets up
  /// the mirrored step like ExecuteDragEnd. Any other target returns false.
  /// </summary>
  public override bool ExecuteSnappingDragEnd( MouseUtil.Evt _Evt,  MthCardBase _Card ) {
    if( m_CardSnapped != null ) {
      m_CardSnapped.m_IsSnapSelected = false;
    }

    RlRuleMgr.m_Inst.SnappedRule = null;


    m_ShowGauffre = false;
    StopCrack();

    m_CardStart.m_IsPhantom = false;


    bool IsOpposite = (_Card != null) && _Card.IsOppositeValue( RlRuleMgr.m_Inst.m_CardDrag );
    bool IsSum      = (_Card != null) && (_Card is MthCardEltNum) && (RlRuleMgr.m_Inst.m_CardDrag is MthCardEltNum);
    if( m_SnapGauffre
        || IsOpposite
        || IsSum ) {
      m_NonAutoEvtPos = _Evt.m_Pos;
      m_NonAutoCard = RlRuleMgr.m_Inst.m_CardDrag.Clone();

      if( m_SnapGauffre ) {
        m_NonAutoTargetIsOnLeftSide = !MthBoard.m_Instance.IsInBoardLeft( _Evt.m_Pos );
        ExecuteDragEnd_LL( _Evt, null );
      } else if( IsOpposite || IsSum ) {

        MthLevelInst.AddAMove();

        // The mirrored step is due on the side opposite the snapped card.
        m_NonAutoTargetIsOnLeftSide = !MthLevelFunc.CardIsOnLeftBoard( _Card );

        if( IsOpposite ) {
          CreateFinalActionNMinN( _Card );
        } else {
          CreateFinaleActionNaddN( _Card );
        }
      }

      if( !MthLevelInst.m_Instance.m_Pto.m_Guidance ) {
        return true;
      }

      // In automatic mode the played solution counts as a further move.
      if( m_IsAutomatic ) {
        ShowSolution();

        MthLevelInst.AddAMove();
      } else {
        RlRuleMgr.m_Inst.SetNonAutoMode( this );
        ComputeRectGauffre();
        StartCrack();
      }
      ScPlayBase.m_CurrentScene.SetAvatarState( MthDecorAvatar.State.DeckToAdd );

      return true;
    }
    return false;
  }

  /// <summary>
  /// Snapped second drop in manual mode. A null card falls back to the plain non-auto drop. The
  /// rectangle, an opposite card or a number each complete the rule and count a move.
  /// </summary>
  public override bool ExecuteNonAutoSnappingDragEnd( MouseUtil.Evt _Evt, MthCardBase _Card ) {

    if( _Card == null ) {
      return this.ExecuteNonAutoDragEnd( _Evt, _Card );
    }

    m_CardStart.m_IsPhantom = false;

    if( m_SnapGauffre ) {
      ExecuteDragEnd_LL( _Evt, null );
      EndOfRule();
      MthLevelInst.AddAMove();
      return true;
    }

    bool IsOpposite = (_Card != null) && _Card.IsOppositeValue( RlRuleMgr.m_Inst.m_CardDrag );
    bool IsSum      = (_Card != null) && (_Card is MthCardEltNum) && (RlRuleMgr.m_Inst.m_CardDrag is MthCardEltNum);

    if( IsOpposite || IsSum ) {
      if( IsOpposite ) {
        CreateFinalActionNMinN( _Card );
      } else {
        CreateFinaleActionNaddN( _Card );
      }
      MthLevelInst.AddAMove();
      EndOfRule();
      return true;
    }

    return false;
  }



  /// <summary>
  /// Plays the mirrored move as an animation. A clone appears at the deck card's position on the
  /// target side, with a hand shown over it. Card and hand then travel together to the mirror of
  /// the first drop. At the end the hand counter is switched off and input is blocked under this
  /// rule's name.
  /// </summary>
  public override void ShowSolution() {
    m_IsNonAutoFinished = true;

    if( m_CardStart != null ) {
      m_CardStart.m_IsPhantom = false;
    }

    ActionSerie ASMoveCard = new ActionSerie();

    MthBoard Board = MthLevelInst.m_Instance.m_Board;
    // The end point is centred the same way as in ExecuteDragEnd_LL.
    Vector2 NonAutoEnd = Board.GetMirrorPos( m_NonAutoEvtPos );
    NonAutoEnd.x -= m_NonAutoCard.m_WG2.width / 2 - m_NonAutoCard.m_DecalCardX / 2;
    NonAutoEnd.y -= m_NonAutoCard.m_WG2.height / 2 - m_NonAutoCard.m_DecalCardY / 2;

    Vector2 AutoStartPos;
    AutoStartPos.x = m_CardStart.m_WG2.x;
    AutoStartPos.y = m_CardStart.m_WG2.y;

    ActionCardAddToBoard ACATBAuto = new ActionCardAddToBoard( m_NonAutoCard , AutoStartPos , m_NonAutoTargetIsOnLeftSide );

    ActionShowTexture AST1 = new ActionShowTexture( AutoStartPos + new Vector2( PrefMgr.m_CardSize / 2 , PrefMgr.m_CardSize / 2 ) , PrefMgr.GetCardZoomVector() , RlRuleMgr.m_Inst.m_NonAutoHand , 0.1f );
    AST1.SetStartingPos( RlRuleMgr.m_Inst.m_PosHandWaiting );

    ActionParallel APMove   = new ActionParallel();

    ActionCardGoTo ACGTCardMove = new ActionCardGoTo( m_NonAutoCard , NonAutoEnd , 1000 );
    APMove.AddAction( ACGTCardMove );

    // The hand's duration matches the card's travel time: for a distance of 500 at speed 1000 it
    // is 0.5, so both arrive together.
    float HandDuration = Vector2.Distance( NonAutoEnd , AutoStartPos ) / ACGTCardMove.m_Speed;
    ActionShowTexture AST2  = new ActionShowTexture( NonAutoEnd + new Vector2( PrefMgr.m_CardSize / 2 , PrefMgr.m_CardSize / 2 ) , PrefMgr.GetCardZoomVector() , RlRuleMgr.m_Inst.m_NonAutoHand , HandDuration );
    AST2.SetStartingPos( AutoStartPos + new Vector2( PrefMgr.m_CardSize / 2 , PrefMgr.m_CardSize / 2 ) );
    APMove.AddAction( AST2 );

    ActionShowTexture AST3 = new ActionShowTexture( NonAutoEnd + new Vector2( PrefMgr.m_CardSize / 2 , PrefMgr.m_CardSize / 2 ) , PrefMgr.GetCardZoomVector() , RlRuleMgr.m_Inst.m_NonAutoHand , 0.1f );

    ActionCounter ACActiveHandCounter   = new ActionCounter( true ,  RlRuleMgr.m_Inst.m_ShowHandCounter );
    ActionCounter ACDesactHandCounter   = new ActionCounter( false , RlRuleMgr.m_Inst.m_ShowHandCounter );

    ASMoveCard.AddAction( ACActiveHandCounter );
    ASMoveCard.AddAction( ACATBAuto );
    ASMoveCard.AddAction( AST1 );
    ASMoveCard.AddAction( APMove );
    ASMoveCard.AddAction( AST3 );
    ASMoveCard.AddAction( ACDesactHandCounter );
    ASMoveCard.AddAction( new ActionBlockInput( m_Name ) );

    StartAction( ASMoveCard );
  }



  public void StartCrack() {
    Rect RectCrackVisible = MthBoard.m_Instance.m_RectPokemonTwoBoards;

    if( MthDecor.m_FxCrack != null ) {
      MthDecor.m_FxCrack.StartCrack( m_RectGauffre.center , RectCrackVisible, 1.5f );
    }
  }

  public void StopCrack() {
    if( MthDecor.m_FxCrack != null ) {
      MthDecor.m_FxCrack.StopCrack();
    }
  }

  /// <summary>
  /// Loads the texture once and sizes the rectangle to it times the zoom factor. It places the
  /// rectangle on the target side's board at the position FindFurtherPosition returns, given the
  /// visible rects of that side's cards. m_NonAutoTargetIsOnLeftSide must already be set.
  /// </summary>
  public void ComputeRectGauffre() {
    if( m_TexGauffre == null ) {
      m_TexGauffre = (Texture2D)Resources.Load( "Images/Fx/gauffre" );
    }

    m_ShowGauffre = true;
    m_TimeStartDrawingTarget = Time.time;

    m_RectGauffre.width  = m_TexGauffre.width  * PrefMgr.m_CardZoomFactor;
    m_RectGauffre.height = m_TexGauffre.height * PrefMgr.m_CardZoomFactor;


    Vector2 PosBest;
    List<Rect> LRectToAvoid  = new List<Rect>();
    if( m_NonAutoTargetIsOnLeftSide ) {
      MthCardGroupBase LeftSide = (MthCardGroupBase)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
      LRectToAvoid  = LeftSide.GetLRectVisible();
      PosBest       = DplMgr.FindFurtherPosition( MthBoard.m_Instance.m_RectBoard1 , LRectToAvoid );
    } else {
      MthCardGroupBase RightSide = (MthCardGroupBase)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
      LRectToAvoid  = RightSide.GetLRectVisible();
      PosBest       = DplMgr.FindFurtherPosition( MthBoard.m_Instance.m_RectBoard2 , LRectToAvoid );
    }

    m_RectGauffre.y = PosBest.y;
    m_RectGauffre.x = PosBest.x;
  }


  public override void GUIDrawGauffre() {
    if( !m_ShowGauffre ) {
      return;
    }

    Rect RectToDraw = m_RectGauffre;
    // The drawn texture is shifted up and left by 9 zoom units from the hit rectangle.
    RectToDraw.x   -= 9 * PrefMgr.m_CardZoomFactor;
    RectToDraw.y   -= 9 * PrefMgr.m_CardZoomFactor;

    RectToDraw = RlRuleSnapTargetBase.DoZoomTarget( RectToDraw, Time.time - m_TimeStartDrawingTarget );
    RectToDraw = GUIUtil.AdaptToScreenR( RectToDraw );
    GUI.DrawTexture( RectToDraw , m_TexGauffre );
  }


  /// <summary>
  /// Advances the wants-to-go action once per call while a non-auto step is pending.
  /// </summary>
  public void UpdateDeckCardWantsToGo() {
    if( (!m_IsNonAutoFinished) && (m_DeckCardWantsToGo != null) ) {
      m_DeckCardWantsToGo.DoAction();
    }
  }

  /// <summary>
  /// Ends a pending wants-to-go action and hides the target before the base abort.
  /// </summary>
  public override void Abort() {
    if( (!m_IsNonAutoFinished) && (m_DeckCardWantsToGo != null) ) {
      m_DeckCardWantsToGo.EndAction();
    }
    m_ShowGauffre = false;
    StopCrack();
    base.Abort();
  }



  //! @override
  public override void ApplyRule( ref VfVerifMg.VfNode _CurrentNode
                                , ref VfVerifMg.VfNode[] _ANode
                                , ref int _NbNode
                                , MthCardLine _eqt
                                , List <MthCardBase> _LCard
                                , bool _ForcedAction = false   //!< UNUSED
                                )
  {
    // Appends three families of successor nodes per card: a on both sides, a and -a on the left,
    // and a and -a on the right. Each node gets the current node as parent and the next layer.
    // _ANode needs room for three extra nodes per card, so 2 cards add 6.
    foreach (MthCardBase card in _LCard) {
      // a + a
      {
        MthCardLine eqt2 = _eqt.Clone() as MthCardLine;

        MthCardBase left = card.Clone();
        eqt2.m_RightSide.Add(left);

        MthCardBase right = card.Clone();
        eqt2.m_LeftSide.Add(right);

        _ANode[_NbNode] = new VfVerifMg.VfNode(eqt2, _NbNode, _CurrentNode.m_MyID, _CurrentNode.m_MyCouche + 1);
        _NbNode++;
      }
    }

    // + -a + a
    {
      for(int i = 0; i < _LCard.Count; ++i)  {
        var c = _LCard[i];

        MthCardLine eqt2 = _eqt.Clone() as MthCardLine;

        MthCardBase left = c.Clone();
        eqt2.m_LeftSide.Add(left);

        // A string card (a number too) is turned over; any other card, a group, is negated.
        MthCardBase right = (c is MthCardEltStr) ? (c as MthCardEltStr).GetOpposite() : c.Clone().Negate();
        eqt2.m_LeftSide.Add(right);

        _ANode[_NbNode] = new VfVerifMg.VfNode(eqt2, _NbNode, _CurrentNode.m_MyID, _CurrentNode.m_MyCouche + 1);
        _NbNode++;
      }
    }

    // a + -a
    {
      for(int i = 0; i < _LCard.Count; ++i)  {
        var c = _LCard[i];

        MthCardLine eqt2 = _eqt.Clone() as MthCardLine;

        MthCardBase left = c.Clone();
        eqt2.m_RightSide.Add(left);

        MthCardBase right = (c is MthCardEltStr) ? (c as MthCardEltStr).GetOpposite() : c.Clone().Negate();
        eqt2.m_RightSide.Add(right);

        _ANode[_NbNode] = new VfVerifMg.VfNode(eqt2, _NbNode, _CurrentNode.m_MyID, _CurrentNode.m_MyCouche + 1);
        _NbNode++;
      }
    }
  }

  /// <summary>
  /// Closes the non-auto step: it hides the target, ends the wants-to-go action, marks the step
  /// finished and hides the deck card.
  /// </summary>
  public void EndOfRule() {

    m_ShowGauffre = false;
    StopCrack();

    if( m_DeckCardWantsToGo != null ) {
      m_DeckCardWantsToGo.EndAction();
    }

    m_IsNonAutoFinished = true;

    if( m_CardStart != null ) {
      MthCardGroupDeck.ShowCard( m_CardStart , false );
    }
  }

}
