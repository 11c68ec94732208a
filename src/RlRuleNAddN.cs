using System.Collections.Generic;

/// <summary>
/// Adds two numbers of the same sum by dropping one on the other, and folds numbers together when
/// an equation is simplified.
/// </summary>
public class RlRuleNAddN : RlRuleSnapTargetBase
{
	/// 
	///   C O N S T R U C T O R
	/// 
	public RlRuleNAddN() : base()
	{
	}


	/// 
	///   C A N   E X E C U T E
	/// 
	public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		m_CardStart = null;
		StartSnapTarget();
	
		if (_Card == null)
		{
			return false;
		}
		if (_Card is MthCardEltNum == false)
		{
			return false;
		}
		if (MthLevelFunc.CardIsOnDeck(_Card)) 
		{
			return false;
		}
	
		MthCardBase	mcardAdd = _Card.m_Parent;
		if (mcardAdd == null || mcardAdd is MthCardGroupAdd == false)
		{
			return false;
		}
	
		MthCardEltNum		cardNum = (MthCardEltNum)_Card;
		MthCardGroupAdd		gpAdd = (MthCardGroupAdd)mcardAdd;
	
		bool		thereIsSnapTarget = false;
		foreach (MthCardGroupBase.EqtGroupElt eqt in gpAdd.m_LEqtGroupElt)
		{
			MthCardBase		cardOther = eqt.m_Value;
			if (cardOther != _Card && cardOther is MthCardEltNum)
			{
				MthCardEltNum		cardEltOther = (MthCardEltNum)cardOther;
				// Only pairs whose sum stays below 100 in absolute value are offered, e.g. 60 and
				// 50 are refused.
				if (UnityEngine.Mathf.Abs(cardEltOther.m_Value + cardNum.m_Value) < 100.0f)
				{
					RegisterSnapTarget(new RlSnapTarget(RlRuleSnapTargetBase.On(cardOther), this, eqt.m_Value, RlSnapTarget.Orientation.Complete));
					thereIsSnapTarget = true;
				}
			}
		}
		
		return (thereIsSnapTarget);
	}


	/// 
	///   T R Y   S I M P L I F Y
	/// 
	public override bool TrySimplify(ref MthCardLine _Eqt, List<MthCardBase> _LCard)
	{
		MthCardGroupAdd		leftSide = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd		rightSide = _Eqt.m_RightSide as MthCardGroupAdd;
		
		bool	pr1 = SimplifySide(ref leftSide);
		bool	pr2 = SimplifySide(ref rightSide);
		
		int		countNum = 0;
		// The count is only computed; its result is not used.
		leftSide.CountCard(ref countNum, MthCardBk.m_CardKey, false);
		// Test uniquement pour le compte
		
		return (pr1 || pr2);
	}
	
	/// 
	///   S I M P L I F Y   E Q T
	/// 
	private bool SimplifyEqt(MthCardGroupAdd _XSide, MthCardGroupAdd _SideNoX)
	{
		List<MthCardBase>		lPossibleCardEltNumSimple = new List<MthCardBase>();
		_XSide.GetLNumCard(ref lPossibleCardEltNumSimple);
    int value = 0;

		if (lPossibleCardEltNumSimple.Count > 0)
		{
			foreach (MthCardEltNum cardEltNum in lPossibleCardEltNumSimple)
			{
				value += cardEltNum.m_ValueAsInt;
        ActionCardDestroy action = new ActionCardDestroy(cardEltNum);
				StartAction(action);
        action.DoAction();
			}
			// The sign flip is what moving terms across the equals sign requires.
			MthCardEltNum		cardEltNum0 = new MthCardEltNum(value * -1, MthCardPto.CardType.Transparent);
			_SideNoX.Add(cardEltNum0);
			return (SimplifySide(ref _SideNoX));
		}
		return (false);
	}
	
	/// 
	///   S I M P L I F Y   S I D E
	/// 
	private bool SimplifySide(ref MthCardGroupAdd _GpAdd)
	{
		bool	ok = false;
		List<MthCardBase>		lPossibleCardEltNumSimple = new List<MthCardBase>();
		_GpAdd.GetLNumCard(ref lPossibleCardEltNumSimple);
    int value = 0;

    // Folding needs at least two numbers; with one or none the side is left as is.
    if (lPossibleCardEltNumSimple.Count > 1)
    { 
      ok = true;
      foreach (MthCardEltNum cardEltNum in lPossibleCardEltNumSimple)
      {
        value += cardEltNum.m_ValueAsInt;
        ActionCardDestroy action = new ActionCardDestroy(cardEltNum);
        StartAction(action);
        // Destroyed at once, not only queued, so the new sum card is added to a group already free
        // of the old numbers.
        action.DoAction();
      }
      MthCardEltNum cardEltNum0 = new MthCardEltNum(value, MthCardPto.CardType.Transparent);
      _GpAdd.Add(cardEltNum0);
    }

		return (ok);
	}



  /// 
	///   E X E C U T E   S N A P P I N G   D R A G   E N D
	/// 
	public override bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		MthLevelInst.AddAMove();
		// we remove the Drag Card
		m_CardStart.SetPhantom(false);
		ActionSerie			serie = new ActionSerie();
		ActionCardDestroy	actionDestroy = new ActionCardDestroy(m_CardStart);
		serie.AddAction(actionDestroy);

		StartAction(serie);

    serie = new ActionSerie();

		// Let's build the card add
		MthCardBase	cardToPutAfterSimplification;
		
		// In hole mode the result is left blank for the player to fill in.
		if (!MthLevelInst.m_Instance.m_Pto.m_CardHoleMode)
		{
			MthCardEltNum	cardEltNumDrag = (MthCardEltNum)m_CardStart;
			MthCardEltNum	cardEltNumFound = (MthCardEltNum)m_RSTFound.m_AssociatedCard;
			float	calcValue = cardEltNumDrag.m_Value + cardEltNumFound.m_Value;
			cardToPutAfterSimplification = new MthCardEltNum(calcValue, RlRuleMgr.GetPreferedCardType());
		}
		else
		{
			cardToPutAfterSimplification = new MthCardHole();
		}
		// Position is set before and after the replace so the new card appears exactly where the
		// target card was.
		cardToPutAfterSimplification.m_WG2 = m_RSTFound.m_SnapToSee.m_WG2;
		cardToPutAfterSimplification.m_WL2 = m_RSTFound.m_SnapToSee.m_WL2;
		m_RSTFound.m_AssociatedCard.m_Parent.ReplaceChild(m_RSTFound.m_AssociatedCard, cardToPutAfterSimplification);
		cardToPutAfterSimplification.m_WG2 = m_RSTFound.m_SnapToSee.m_WG2;
		cardToPutAfterSimplification.m_WL2 = m_RSTFound.m_SnapToSee.m_WL2;
		
		serie.AddAction(new ActionRefreshBoard());
		
  	StartAction(serie);
	
		ActionPlaySound	actionSound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_NaddN");
		StartAction(actionSound);

    return true;
  }
}
