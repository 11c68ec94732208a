using System.Collections.Generic;

/// <summary>
/// Multiplies two factors of a product when both sit on the same side of the fraction bar.
/// </summary>
public class RlRuleNMultN : RlRuleSnapTargetBase
{
	private bool	m_StartCardIsAbove = true;



	/// 
	///   C O N S T R U C T O R
	/// 
	public RlRuleNMultN() : base()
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
		
		MthCardEltNum		card_One = _Card as MthCardEltNum;
		// Multiplying by 1 is refused since it would change nothing.
		if (card_One.m_Value == 1)
		{
			return false;		// += 1 forbiden
		}
		
		if (MthLevelFunc.CardIsOnDeck(_Card)) 
		{
			return false;
		}
	
		MthCardBase	cardMult = _Card.m_Parent;
		if (cardMult == null || cardMult is MthCardGroupMult == false)
		{
			return false;
		}
	
		foreach (MthCardGroupBase.EqtGroupElt eqt in ((MthCardGroupMult)cardMult).m_LEqtGroupElt)
		{
			if (eqt.m_Value == _Card)
			{
				m_StartCardIsAbove = eqt.m_Positiv;
				break;
			}
		}
		
		MthCardGroupMult		gpMult = (MthCardGroupMult)cardMult;
		float					valueToFind = ((MthCardEltNum)_Card).m_Value;	// case where value == 1 is already forbidden
		bool					thereIsATarget = false;
	
		foreach (MthCardGroupBase.EqtGroupElt eqt in gpMult.m_LEqtGroupElt)
		{
			MthCardBase		cardOther = eqt.m_Value;
			// Only factors in the same row (numerator or denominator) as the dragged card qualify.
			if (cardOther != _Card && eqt.m_Positiv == m_StartCardIsAbove && cardOther is MthCardEltNum)
			{
				MthCardEltNum		cardEltOther = (MthCardEltNum)cardOther;
				// Products of 100 or more in absolute value are not offered, e.g. 12 times 9 is
				// refused.
				if (UnityEngine.Mathf.Abs(cardEltOther.m_Value * valueToFind) < 100.0f)
				{
					RlSnapTarget	rsd = new RlSnapTarget(RlRuleSnapTargetBase.On(cardOther), this, eqt.m_Value, RlSnapTarget.Orientation.Complete);
					RegisterSnapTarget(rsd);
					thereIsATarget = true;
				}
			}
		}
		
		return thereIsATarget;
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
		if (!MthLevelInst.m_Instance.m_Pto.m_CardHoleMode)
		{
			MthCardEltNum	cardEltNumDrag = (MthCardEltNum)m_CardStart;
			MthCardEltNum	cardEltNumFound = (MthCardEltNum)m_RSTFound.m_AssociatedCard;
			float	calcValue = cardEltNumDrag.m_Value * cardEltNumFound.m_Value;
			cardToPutAfterSimplification = new MthCardEltNum(calcValue, RlRuleMgr.GetPreferedCardType());
		}
		else
		{
			cardToPutAfterSimplification = new MthCardHole();	
		}

		ActionCardReplace	actionCR = new ActionCardReplace(m_RSTFound.m_AssociatedCard, cardToPutAfterSimplification);
		serie.AddAction(actionCR);

		serie.AddAction(new ActionRefreshBoard());
		
  	StartAction(serie);
		
		ActionPlaySound	actionSound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_NmultN");
		StartAction(actionSound);

    return true;
  }


	/// 
	///   T R Y   S I M P L I F Y
	/// 
	public override bool TrySimplify(ref MthCardLine _Eqt, List<MthCardBase> _LCard)
	{
		MthCardGroupAdd		leftSide = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd		rightSide = _Eqt.m_RightSide as MthCardGroupAdd;
		
		bool	prL = SimplifySide(ref leftSide);
		bool	prR = SimplifySide(ref rightSide);
		
		return (prL || prR);
	}
	
	/// 
	///   S I M P L I F Y   S I D E
	/// 
	private bool SimplifySide(ref MthCardGroupAdd _Side)
	{
		bool					ok = false;
		List<MthCardGroupMult>	lGpMult = new List<MthCardGroupMult>();
		_Side.GetLGpMultRecursiv(ref lGpMult);
		for (int iG=0 ; iG<lGpMult.Count ; iG++)
		{
			// Only products made entirely of numbers are folded into one number.
			if (lGpMult[iG].IsFullNum())
			{
				MthCardGroupMult		gpMult = lGpMult[iG];
				if (SimplifyMult(ref gpMult))
				{
					ok = true;
				}
			}
		}
	
		return ok;
	}
	
	/// 
	///   S I M P L I F Y   M U L T
	/// 
	private bool SimplifyMult(ref MthCardGroupMult _GpMult)
	{
		// A product with any denominator factor is left alone, since integer multiplication cannot
		// express division.
		int			comp = 1;
		foreach (MthCardGroupBase.EqtGroupElt eqt in _GpMult.m_LEqtGroupElt)
		{
			if (eqt.m_Positiv == false)
			{
				return false;
			}
			// Integer values are multiplied, e.g. 2*3*4 gives 24.
			comp *= ((MthCardEltNum)eqt.m_Value).m_ValueAsInt;
		}
	
		((MthCardGroupAdd)_GpMult.m_Parent).Add(new MthCardEltNum(comp, MthCardPto.CardType.Transparent));
		((MthCardGroupAdd)_GpMult.m_Parent).RemoveChild(_GpMult);
		
		return true;
	}
}
