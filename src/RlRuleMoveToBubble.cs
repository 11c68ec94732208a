/// <summary>
/// Moves a card into a sibling bracket of the same sum that is not armored.
/// </summary>
public class RlRuleMoveToBubble : RlRuleSnapTargetBase
{  
  public static bool m_FirstMoveToBubbleDoneTuto = false;

	private MthCardGroupAdd m_Mcga;
	
	/// 
	///   C O N S T R U C T O R
	/// 
	public RlRuleMoveToBubble()
	{
	}


  /// 
  ///   S T O R E   C A R D
  /// 
  private void StoreCard(MthCardBase _Card)
  {
    m_CardStart = _Card;
    m_Mcga = null;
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
		if (_Card is MthCardEltBubble)
		{
			return false;
		}
		if (MthLevelFunc.CardIsOnDeck(_Card)) 
		{
			return false;
		}
		
		// Nothing is offered while the card being dragged on the board belongs to a product.
		if (RlRuleMgr.m_Inst.m_BoardCardDrag != null
			&& RlRuleMgr.m_Inst.m_BoardCardDrag.m_Parent is MthCardGroupMult)
		{
			return false;
		}

		if (_Card.m_Parent != null && _Card.m_Parent != _Card.GetBoardParent()
			&& _Card.m_Parent is MthCardGroupMult)
		{
			return false;
		}
	
		MthCardBase		mga = _Card;


		// If the card is not in a group we cancel
		mga = _Card.GetParent(typeof(MthCardGroupAdd));
		if (mga == null)
		{
			return false;
		}

		MthCardGroupAdd	mcga = (MthCardGroupAdd)mga;
		bool		thereIsSnapTarget = false;
	
		int		lvlCardStart = mga.CountLevel();
		int		lvlCardDrag = _Card.CountLevel();
		// Depth of the dragged card below the sum, less one, picks the ancestor that is a direct
		// term of that sum, so that term is not offered as its own target.
		int		indexCardDragInSnapable = lvlCardDrag - lvlCardStart - 1;
		
		MthCardBase		cardBoard = _Card.GetParent(indexCardDragInSnapable);
		MthCardBase		cardAdd = new MthCardGroupBase();
		
		foreach (MthCardGroupBase.EqtGroupElt eqt in mcga.m_LEqtGroupElt)
		{
			if (eqt.m_Value != cardBoard)
			{
				cardAdd = eqt.m_Value;
				if (cardAdd is MthCardGroupAdd && ((MthCardGroupAdd)cardAdd).m_Bracket != null
          && !((MthCardGroupAdd)cardAdd).m_Bracket.IsArmored())
				{
					UnityEngine.Rect		rect = cardAdd.m_WG2;
					// Targets are the bracket rectangles grown by a quarter card, making them
					// easier to hit.
					rect = GeometryUtil.ExpandRect(rect, PrefMgr.m_CardSize/4f);
					RlSnapTarget	rsd = new RlSnapTarget(rect, this, eqt.m_Value, RlSnapTarget.Orientation.Complete);
					m_LSnapTarget.Add(rsd);
					RlSnapMgr.AddSnapTarget(rsd);
					thereIsSnapTarget = true;
				}
			}
		}

		// Stored even when there is no target; m_Mcga is cleared so a stale bracket from an
		// earlier drag is not reused.
		StoreCard(_Card);
		return (thereIsSnapTarget);
	}


	/// 
	///   E X E C U T E   S N A P P I N G   D R A G   E N D
	/// 
	public override bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
  {		
		if (m_RSTFound.m_AssociatedCard is MthCardGroupAdd)
		{
			m_Mcga = (MthCardGroupAdd)m_RSTFound.m_AssociatedCard;
		}
		
		m_CardStart.m_IsPhantom = false;
	
    CreateFinalAction(_Evt, _Card);	
		MthLevelInst.AddAMove();	
	
    return true;
  }

  void CreateFinalAction(MouseUtil.Evt _Evt, MthCardBase _Card)
  {
    bool isItDeckInserting = false;


    // A dragged card that is itself a bracketed group loses its bracket before the move; this path
    // adds a second move on top of the one in ExecuteSnappingDragEnd.
    if(MthLevelFunc.IsCardBubbleBracket(m_CardStart))
    {
      MthLevelInst.AddAMove();
      MthCardGroupAdd gpAdd = m_CardStart as MthCardGroupAdd;
      gpAdd.m_CanSimplify = true;
      MthCardFunc_Bracket.GetInstance().RemoveBracket(gpAdd.m_Bracket);
    }

  	ActionSerie	serie = new ActionSerie();
		serie.AddAction(new ActionCardMoveToBubble(m_CardStart, m_Mcga, _Evt.m_Pos, isItDeckInserting));
  	serie.AddAction(new ActionRefreshBoard());
  	StartAction(serie);

  	m_FirstMoveToBubbleDoneTuto = true;
  }
}
