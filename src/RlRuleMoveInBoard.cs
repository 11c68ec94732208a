/// <summary>
/// Moves a card freely within its own half of the board, or pulls it out of a bracket onto the
/// board.
/// </summary>
public class RlRuleMoveInBoard : RlRuleBase
{
  public MthCardBase m_CardStart;
  private bool m_IsOnLeftBoard;

	/// 
	///   C O N S T R U C T O R
	/// 
	public RlRuleMoveInBoard()
	{
	}

	/// 
	///   C A N   E X E C U T E
	/// 
	public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
	{

		if (_Card == null)
		{
			return false;
		}

		if (MthLevelFunc.CardIsOnLeftBoard(_Card))
		{
			m_IsOnLeftBoard = true;
			return true;
		}
		else
			if (MthLevelFunc.CardIsOnRightBoard(_Card))
			{
				m_IsOnLeftBoard = false;
				return true;
			}

		return false;
	}


	/// 
	///   E X E C U T E   D R A G   S T A R T
	/// 
	public override void ExecuteDragStart(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
    m_CardStart = _Card;
  }

	/// 
	///   E X E C U T E   D R A G   M O V E   F I R S T   P A S S
	/// 
	public override bool ExecuteDragMoveFirstPass(MouseUtil.Evt _Evt, ref RlRuleBase.TargetInfo _TargetInfo)
  {
		return (false);
  }

  /// 
	///   E X E C U T E   D R A G   E N D
	/// 
	public override bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
  {
    UnityEngine.Vector2 posMouse = _Evt.m_Pos;
    bool paramToRenameLater = false;

    m_CardStart.m_IsPhantom = false;

    if (m_IsOnLeftBoard)
    {
	    // A drop outside the board half the card started on is refused, so this rule never moves a
	    // card across the equals sign.
	    paramToRenameLater = MthLevelInst.m_Instance.m_Board.IsInBoardLeft(posMouse);
      if (paramToRenameLater == false)
      {
        return false;
      }
    }
		else
    {
      if (!MthLevelInst.m_Instance.m_Board.IsInBoardRight(posMouse))
      {
        return false;
      }
    }

    ActionSerie actionSerie = new ActionSerie();

    MthCardFunc_Bracket.Bracket bracket = MthLevelFunc.GetCardBubbleBracket(m_CardStart);
    if (bracket != null)
    {
      // A card inside a product within the bracket is lifted together with its product.
      if (m_CardStart.m_Parent != bracket.m_Mcga)
      {
        if (m_CardStart.m_Parent is MthCardGroupMult)
          m_CardStart = m_CardStart.m_Parent;
      }

      // Armored brackets, the bracket currently absorbing, cards nested in products, and brackets
      // with a single term keep their content.
      if (bracket.IsArmored() ||
        MthCardFunc_Bracket.GetInstance().GetAbsorbingBracket() == bracket ||
        MthLevelFunc.IsCardInsideMultGroupRecursive(m_CardStart) ||
        (bracket.m_Mcga.m_LEqtGroupElt.Count == 1))
      {
        return false;
      }

      MthLevelInst.AddAMove();

      bool isOnLeftBoard = MthLevelFunc.CardIsOnLeftBoard(m_CardStart);

      // The card leaves the bracket before being added to the board, centred on the mouse
      // position.
      bracket.m_Mcga.RemoveChild(m_CardStart);
      UnityEngine.Vector2 posCard = new UnityEngine.Vector2(posMouse.x - m_CardStart.m_WG2.width / 2f, posMouse.y - m_CardStart.m_WG2.height / 2f);
      ActionCardAddToBoard actionAba = new ActionCardAddToBoard(m_CardStart, posCard, isOnLeftBoard);
      actionSerie.AddAction(actionAba);
    }
    else
    {
      // Outside a bracket a factor of a product cannot be moved on its own.
      if (m_CardStart.m_Parent != null &&
        m_CardStart.m_Parent is MthCardGroupMult)
      {
        return false;
      }
        
      m_CardStart.MoveToCoordinates(posMouse);
    }

    DebugMgr.RecordLastMovedCardPosition(m_CardStart);

    // A short wait lets the board settle before it is refreshed.
    actionSerie.AddAction(new ActionWait(0.02f));	// Hou mon beau truc !!!
    actionSerie.AddAction(new ActionRefreshBoard());

    StartAction(actionSerie);

    ActionPlaySound actionSound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_M_MoveInBoard");
    StartAction(actionSound);

    return true;
  }

  /// 
  ///   A B O R T
  /// 
  public override void Abort()
  {
    base.Abort();
    // Restores the start card's visibility when the drag is cancelled.
    m_CardStart.m_IsPhantom = false;
  }
}
