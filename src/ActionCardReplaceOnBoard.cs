/*
 * Swaps one card on a board for another in a single step. The constructor records which side the
 * replaced card is on. DoAction then puts the new card into the replaced card's parent, with the
 * same rect and zoom. If that parent is left with one child, it is collapsed into that child.
 */
using UnityEngine;

public class ActionCardReplaceOnBoard : ActionCardBase
{
	public bool m_IsLeftBoard = true;
	
	MthCardBase m_ReplacedCard;
	
	
	
	public ActionCardReplaceOnBoard(MthCardBase _NewCard, MthCardBase _ReplacedCard )
	{
		SetCard(_NewCard );
		m_IsLeftBoard = MthLevelFunc.CardIsOnLeftBoard(_ReplacedCard);
		m_ReplacedCard = _ReplacedCard;
	}
	
	void AddToSide(MthCardBase _Side)
	{
		// Only a sum side is handled. The side is used just for this type test; the swap itself
		// goes through the replaced card's own parent.
		if (_Side is MthCardGroupAdd)
		{
			MthCardGroupBase t_CardParent = m_ReplacedCard.m_Parent as MthCardGroupBase;
			t_CardParent.ReplaceChild(m_ReplacedCard, m_Card);
			// On le met a la place de l autre 
			m_Card.m_WL2 = m_ReplacedCard.m_WL2;
			m_Card.m_ZL2 = m_ReplacedCard.m_ZL2;

			// Si le cGa n'a plus qu'une carte, on le degage et on garde celle qui reste
			int t_Level = t_CardParent.CountLevel();

			if (t_Level > 2)
			{
				 if (t_CardParent.Count() == 1)
				 {
					MthCardGroupBase t_NewCardParent = t_CardParent.m_Parent as MthCardGroupBase;
					MthCardBase t_OtherCard = t_CardParent.Get(0);
					
					t_OtherCard.m_WL2.x = t_CardParent.m_WL2.x;
					t_OtherCard.m_WL2.y = t_CardParent.m_WL2.y;
					
					t_NewCardParent.ReplaceChild(t_CardParent, t_OtherCard);
				 }
			}
		}
	
	}
	
	public override bool DoAction()
	{
		MthCardLine t_CardLine = MthLevelInst.m_Instance.GetEqtLine();
		
		if (m_IsLeftBoard)
		{
			AddToSide(t_CardLine.m_LeftSide);
		}
		else
		{
			AddToSide(t_CardLine.m_RightSide);
		}
		
		return false;
	}


}
