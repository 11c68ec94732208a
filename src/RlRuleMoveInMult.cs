using System.Collections.Generic;

/// <summary>
/// Reorders a factor within a product, keeping it on the same side of the fraction bar it started
/// on.
/// </summary>
public class RlRuleMoveInMult : RlRuleSnapTargetBase
{
	private int		m_Rank;
	private bool	m_StartCardIsAbove = true;
	private int		m_LastPosition = -1;

	/// 
	///   C O N S T R U C T O R
	/// 
	public RlRuleMoveInMult() : base()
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
		if (MthLevelFunc.CardIsOnDeck(_Card)) 
		{
			return false;
		}
	
		MthCardBase	mcardMult = _Card.m_Parent;
		if (mcardMult == null || mcardMult is MthCardGroupMult == false)
		{
			return false;
		}
	
		int	inter = 0;
		MthCardGroupMult	mcgMult = (MthCardGroupMult)mcardMult;
		int rank = 0;
		int countUp = 0;
		foreach (MthCardGroupBase.EqtGroupElt eqt in mcgMult.m_LEqtGroupElt)
		{
			if (eqt.m_Value == _Card)
			{
				m_StartCardIsAbove = eqt.m_Positiv;
				// inter selects the numerator (0) or denominator (1) gap list.
				inter = (m_StartCardIsAbove) ? 0 : 1;
				break;
			}
			rank++;
			if (eqt.m_Positiv)
			{
				countUp++;
			}
		}
		m_Rank = rank;
		
		if (m_StartCardIsAbove)
		{
			// countUp counts numerator cards before the dragged one; for a numerator card it must
			// be zero so rank maps straight into the numerator gaps.
			countUp = 0;
		}

		mcgMult.ComputeLRectInter();
		for (int i=0 ; i<mcgMult.m_LRInter[inter].Count ; i++)
		{
			// rank-countUp is the card's index within its own row; the gaps just before and after
			// it would leave the order unchanged.
			if (i != rank-countUp && i != rank-countUp + 1)
			{
				UnityEngine.Rect	rectLRI = mcgMult.m_LRInter[inter][i];
				// Each gap becomes a 2x2 square at its centre, so only a drop near the exact gap
				// snaps.
				rectLRI.x = rectLRI.center.x - 1;
				rectLRI.y = rectLRI.center.y - 1;
				rectLRI.width = rectLRI.height = 2.0f;
				RlSnapTarget rst = new RlSnapTarget(rectLRI, this, mcgMult, RlSnapTarget.Orientation.Complete);
				RegisterSnapTarget(rst);

			}
		}
		
		return (m_LSnapTarget.Count > 0);
	}
	

	/// 
	///   E X E C U T E   S N A P P I N G   D R A G   M O V E
	/// 
	public override void ExecuteSnappingDragMove(MouseUtil.Evt _Evt)
	{
		base.ExecuteSnappingDragMove(_Evt);
		
		// A target that is no longer highlighted is dropped so a release there does nothing.
		if (m_RSTFound.m_SnapToSee.m_IsSnapSelected == false)
		{
			m_RSTFound = null;
			return;
		}
		
		UnityEngine.Vector2 posMouse = _Evt.m_Pos;
		m_RSTFound = FindSnapTargetAtPos(posMouse, m_RSTFound);

		m_LastPosition = -1;
		int gpArray = (m_StartCardIsAbove) ? 0 : 1;
		if (m_RSTFound != null && m_RSTFound.m_AssociatedCard is MthCardGroupMult)
		{
			MthCardGroupMult mcg = (MthCardGroupMult)m_RSTFound.m_AssociatedCard;
			// The insert index is taken from the gap under the snap point and is -1 when none
			// applies.
			m_LastPosition = mcg.FindRectInter(gpArray, m_RSTFound.m_SnapToSee.m_WL2.center);
		}
	}

	/// 
	///   C L O N E   W I T H   R E S E T   L O C A L   P O S
	/// 
	private static MthCardBase CloneWithResetLocalPos(MthCardBase _Card)
	{
		MthCardBase		cardClone = _Card.Clone();
		cardClone.m_WL2.x = 0;
		cardClone.m_WL2.y = 0f;

		return cardClone;
	}
	

  /// 
	///   E X E C U T E   S N A P P I N G   D R A G   E N D
	/// 
	public override bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		if (m_RSTFound == null)
		{
			return false;
		}
		
		// if the movement is strange we abord before modifying the card group		
		MthCardBase						cardGrabbed = CloneWithResetLocalPos(m_CardStart);
		MthCardGroupBase.EqtGroupElt	eqtCardDragged = new MthCardGroupBase.EqtGroupElt(m_StartCardIsAbove, cardGrabbed);
		MthCardGroupMult				gpMult = (MthCardGroupMult)m_RSTFound.m_AssociatedCard;
		// Validated before touching the group, so a bad index leaves it untouched; Count itself is
		// allowed and means append.
		if (m_LastPosition < 0 || m_LastPosition > gpMult.m_LEqtGroupElt.Count) 
		{
			return false;
		}
		
		List<MthCardBase>	cardList = new List<MthCardBase>();
		List<int>			rankList = new List<int>();
		
		for (int i=0 ; i<gpMult.m_LEqtGroupElt.Count ; i++)
		{
			if (i != m_Rank)
			{
				cardList.Add(gpMult.m_LEqtGroupElt[i].m_Value.Clone());
			}
			else
			{
				cardList.Add(RlRuleMgr.m_Inst.m_CardDrag.Clone());
			}
			rankList.Add(i);
		}
		
		// Same reordering as in RlRuleMoveInAdd: insert, then remove the original, then map new
		// positions back to old ones for the animation.
		gpMult.m_LEqtGroupElt.Insert(m_LastPosition, eqtCardDragged);
		gpMult.RemoveChild(m_CardStart);
		
		rankList.Insert(m_LastPosition, m_Rank);
		if (m_Rank >= m_LastPosition)
		{
			rankList.RemoveAt(m_Rank+1);
		}
		else
		{
			rankList.RemoveAt(m_Rank);
		}
		
		for (int i=0 ; i<gpMult.m_LEqtGroupElt.Count ; i++)
		{
			int				cardSourceRank = rankList[i];
			MthCardBase		cardSource = cardList[cardSourceRank];
			MthCardBase		card = gpMult.m_LEqtGroupElt[i].m_Value;
			ActionCardIndeGoToCard action = new ActionCardIndeGoToCard(cardSource, card, 200.0f);
			ScPlayBase.m_CurrentScene.m_ActionMgr.Add(action);
		}
		
		StartAction(new ActionRefreshBoard());
		ActionPlaySound	actionSound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_M_MoveInBoard");
		StartAction(actionSound);
		
		return true;
	}
}
