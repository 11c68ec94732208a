/*
 * Lets the player drag a term of an addition group to another slot in the same group. CanExecute
 * checks that the card sits in an addition group with at least two terms, records its rank and
 * sign, and registers one snap target per gap it could move into. ExecuteSnappingDragEnd inserts a
 * clone at the chosen slot, removes the original, and queues animations from snapshots of the old
 * layout. CanExecute must run first, since it sets the rank and sign that the drop reads.
 */
using System.Collections.Generic;

public class RlRuleMoveInAdd : RlRuleSnapTargetBase
{
	/// <summary>
	/// Index of the dragged card in its group, set by CanExecute and reused at drop time.
	/// </summary>
	private int		m_Rank;
	/// <summary>
	/// Sign of the dragged term, carried over when the clone is reinserted.
	/// </summary>
	private bool	m_StartCardIsAbove = true;

	/// 
	///   C O N S T R U C T O R
	/// 
	public RlRuleMoveInAdd()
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
		if (MthLevelFunc.CardIsOnTopOfBoard(_Card) &&
			MthLevelInst.m_Instance.m_Pto.m_FormatInLine == false)
		{
			return false;
		}
	
		MthCardBase	mcardAdd = _Card.m_Parent;
		if (mcardAdd == null || mcardAdd is MthCardGroupAdd == false)
		{
			return false;
		}

		MthCardGroupAdd	mga = (MthCardGroupAdd)mcardAdd;
		if (mga.m_LEqtGroupElt.Count <= 1)
		{
			return false;
		}

		m_Rank = mga.FindPositionOfCardInGroup(_Card);
		if (m_Rank == -1)
		{
			return false;
		}
		m_StartCardIsAbove = mga.m_LEqtGroupElt[m_Rank].m_Positiv;

		// Targets are squares 10 units wide times the larger group scale, centred by offsetting 5
		// units times the same scale.
		float				sizeScale = UnityEngine.Mathf.Max(mga.m_ZL2.x, mga.m_ZL2.y);
		UnityEngine.Rect 	rect1 = new UnityEngine.Rect();
		UnityEngine.Rect 	rect2 = new UnityEngine.Rect();
		UnityEngine.Rect	rectT = new UnityEngine.Rect();
		rectT.width = 10.0f * sizeScale;
		rectT.height = 10.0f * sizeScale;
	
		// The slot before the first term is offered only when the card is not already first.
		if (m_Rank != 0)
		{
			rect2 = mga.m_LEqtGroupElt[0].m_Value.m_WG2;
			rectT.x = rect2.x - 5.0f * sizeScale;
			rectT.y = rect2.y + rect2.height/2.0f - 5.0f * sizeScale;
			RegisterSnapTarget(new RlSnapTarget(rectT, this, mga.m_LEqtGroupElt[0].m_Value, RlSnapTarget.Orientation.Left));
		}
		for (int i=0 ; i<mga.m_LEqtGroupElt.Count-1 ; i++)
		{
			// The gaps on either side of the card are skipped, since dropping there would leave
			// the order unchanged.
			if (i != m_Rank && i+1 != m_Rank)
			{
				rect1 = mga.m_LEqtGroupElt[i].m_Value.m_WG2;
				rect2 = mga.m_LEqtGroupElt[i+1].m_Value.m_WG2;
				rectT.y = rect2.y + rect2.height/2.0f - 5.0f * sizeScale;
				rectT.x = (rect1.x + rect1.width + rect2.x)/2.0f - 5.0f * sizeScale;
				RegisterSnapTarget(new RlSnapTarget(rectT, this, mga.m_LEqtGroupElt[i].m_Value, RlSnapTarget.Orientation.Right));
			}
		}
		if (m_Rank != mga.m_LEqtGroupElt.Count-1)
		{
			int i = mga.m_LEqtGroupElt.Count-1;
			rect1 = mga.m_LEqtGroupElt[i].m_Value.m_WG2;
			rectT.x = rect1.x + rect1.width + 5.0f * sizeScale;
			rectT.y = rect1.y + rect1.height/2.0f - 5.0f * sizeScale;
			RegisterSnapTarget(new RlSnapTarget(rectT, this, mga.m_LEqtGroupElt[i].m_Value, RlSnapTarget.Orientation.Right));
		}

		// Of the n+1 gaps, the two beside the card are skipped, leaving n-1 targets; for example,
		// 4 terms give 3.
		if (m_LSnapTarget.Count != mga.m_LEqtGroupElt.Count-1)
		{
			UnityEngine.Debug.Log("Error in RlRuleMoveInAdd Target determination");
		}

		return (m_LSnapTarget.Count > 0);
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

		MthCardBase					cardGrabbed = m_CardStart.Clone();
		MthCardGroupBase.EqtGroupElt eqtCardDragged = new MthCardGroupBase.EqtGroupElt(m_StartCardIsAbove, cardGrabbed);
		MthCardGroupAdd				mga = (MthCardGroupAdd)m_RSTFound.m_AssociatedCard.m_Parent;
		
		// A Left target inserts before its card and a Right target inserts after it.
		int		positionToSet = mga.FindPositionOfCardInGroup(m_RSTFound.m_AssociatedCard);
		if (m_RSTFound.m_Orientation == RlSnapTarget.Orientation.Right)
		{
			++positionToSet;
		}
		
		List<MthCardBase>	cardList = new List<MthCardBase>();
		List<int>			rankList = new List<int>();
		
		// Clones are taken before the group changes. The dragged slot uses the drag card, so its
		// animation starts where it was dropped.
		for (int i=0 ; i<mga.m_LEqtGroupElt.Count ; i++)
		{
			if (i != m_Rank)
			{
				cardList.Add(mga.m_LEqtGroupElt[i].m_Value.Clone());
			}
			else
			{
				cardList.Add(RlRuleMgr.m_Inst.m_CardDrag.Clone());
			}
			rankList.Add(i);
		}
		
		mga.m_LEqtGroupElt.Insert(positionToSet, eqtCardDragged);
		mga.RemoveChild(m_CardStart);
		
		// rankList maps each new index to its old index. With 4 terms, rank 0 and position 3,
		// [0,1,2,3] becomes [0,1,2,0,3] and then [1,2,0,3].
		rankList.Insert(positionToSet, m_Rank);
		if (m_Rank >= positionToSet)
		{
			rankList.RemoveAt(m_Rank+1);
		}
		else
		{
			rankList.RemoveAt(m_Rank);
		}
		
		// Each term is animated from its snapshot to its new place.
		for (int i=0 ; i<mga.m_LEqtGroupElt.Count ; i++)
		{
			int				cardSourceRank = rankList[i];
			MthCardBase		cardSource = cardList[cardSourceRank];
			MthCardBase		card = mga.m_LEqtGroupElt[i].m_Value;
			ActionCardIndeGoToCard action = new ActionCardIndeGoToCard(cardSource, card, 200.0f);
			ScPlayBase.m_CurrentScene.m_ActionMgr.Add(action);
		}
		
		ActionPlaySound actionSound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_D_DeckToAdd");
		StartAction(actionSound);
		
		return true;
	}
}
