/*
 * Answers questions about the single equation line held by MthLevelInst.m_Instance: whether it is
 * solved, where x cards, brackets, bubbles and gauffres sit, and which side of the equation a card
 * belongs to. Most methods fetch the line again through GetEqtLine, so each answer reflects the
 * card tree at call time. Side membership is found by walking parents: CountLevel gives a card's
 * depth, and the ancestor at board depth is compared with m_LeftSide or m_RightSide. Several
 * helpers cast a side straight to MthCardGroupAdd, so they expect each side to be an additive
 * group. ExploseAllCardCpx, and any delegate passed to ApplyFuncToAllEqtCard, may change the tree.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MthLevelFunc
{
	public MthLevelFunc()
	{
	}

	public static MthCardLine GetEqtLine()
	{
		return MthLevelInst.m_Instance.GetEqtLine();
	}

	/// <summary>
	/// Starts the parenthood pass at the line with a null parent, and does nothing when no equation
	/// line exists.
	/// </summary>
	public static void ComputeParentHood()
	{
		MthCardBase eqtLine = MthLevelFunc.GetEqtLine();
		if (eqtLine != null)
		{
			eqtLine.ComputeParenthood(null);
		}
	}

	/// <summary>
	/// True only when the side holds exactly one positive term and that term is a string element
	/// "x" or "xL". A side such as "-x" or "x + 1" returns false, and mcga must not be null.
	/// </summary>
	public static bool IsXAlone(MthCardGroupAdd mcga)
	{
		if (mcga.m_LEqtGroupElt.Count == 1 && mcga.m_LEqtGroupElt[0].m_Positiv)
		{
			MthCardBase card = mcga.Get(0);
			if (card is MthCardEltStr)
			{
				MthCardEltStr mthCardEltStr = (MthCardEltStr)card;
				if (mthCardEltStr.m_StrValue == "x" || mthCardEltStr.m_StrValue == "xL")
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Counts key cards over both sides, using the same key FindAllX uses, and requires exactly
	/// one. That card must also stand alone on its side. For "x = 3" the count is 1 and the left
	/// side is a lone x, so the level is won; if the count reaches 2, the result is false even when
	/// one side is a lone x.
	/// </summary>
	public static bool IsWon()
	{
		MthCardLine eqtLine = MthLevelFunc.GetEqtLine();
		int nbYes = 0;
		eqtLine.m_LeftSide.CountCard(ref nbYes, MthCardBk.m_CardKey, true);
		eqtLine.m_RightSide.CountCard(ref nbYes, MthCardBk.m_CardKey, true);
		return nbYes == 1 && (MthLevelFunc.IsXAlone((MthCardGroupAdd)eqtLine.m_LeftSide) || MthLevelFunc.IsXAlone((MthCardGroupAdd)eqtLine.m_RightSide));
	}

	/// <summary>
	/// Uses a substring test, so "xL" or any other value containing "x" matches; cards that are not
	/// string elements never match.
	/// </summary>
	public static bool IsCardX(MthCardBase _card)
	{
		MthCardEltStr mthCardEltStr = _card as MthCardEltStr;
		return mthCardEltStr != null && mthCardEltStr.m_StrValue.Contains("x");
	}

	/// <summary>
	/// Looks only at the side's direct terms, not inside nested groups, and returns the first match
	/// in term order.
	/// </summary>
	public static MthCardBase FindXOneSide(MthCardGroupAdd mcga)
	{
		foreach (MthCardGroupBase.EqtGroupElt eqtGroupElt in mcga.m_LEqtGroupElt)
		{
			MthCardBase value = eqtGroupElt.m_Value;
			if (MthLevelFunc.IsCardX(value))
			{
				return value;
			}
		}
		return null;
	}

	/// <summary>
	/// When both sides hold an x term, the left one is returned.
	/// </summary>
	public static MthCardBase FindX()
	{
		MthCardLine eqtLine = MthLevelFunc.GetEqtLine();
		MthCardBase leftX = MthLevelFunc.FindXOneSide((MthCardGroupAdd)eqtLine.m_LeftSide);
		if (leftX != null)
		{
			return leftX;
		}
		return MthLevelFunc.FindXOneSide((MthCardGroupAdd)eqtLine.m_RightSide);
	}

	/// <summary>
	/// Unlike FindX, CountCard is asked to collect every matching card under each side, and the
	/// left side's cards come first in the list.
	/// </summary>
	public static List<MthCardBase> FindAllX()
	{
		MthCardLine eqtLine = MthLevelFunc.GetEqtLine();
		List<MthCardBase> xCards = new List<MthCardBase>();
		eqtLine.m_LeftSide.CountCard(xCards, MthCardBk.m_CardKey, false);
		eqtLine.m_RightSide.CountCard(xCards, MthCardBk.m_CardKey, false);
		return xCards;
	}

	public static List<MthCardBase> FindAllGroupWithoutX(bool _LeftSide)
	{
		List<MthCardBase> groupsWithoutX = new List<MthCardBase>();
		MthCardLine eqtLine = MthLevelFunc.GetEqtLine();
		MthCardGroupAdd side = eqtLine.m_RightSide as MthCardGroupAdd;
		if (_LeftSide)
		{
			side = (eqtLine.m_LeftSide as MthCardGroupAdd);
		}
		foreach (MthCardGroupBase.EqtGroupElt eqtGroupElt in side.m_LEqtGroupElt)
		{
			// The counter is reset for each term, so each term is judged alone and is kept only if
			// no key card is found anywhere beneath it.
			int nbX = 0;
			eqtGroupElt.m_Value.CountCard(ref nbX, MthCardBk.m_CardKey, false);
			if (nbX == 0)
			{
				groupsWithoutX.Add(eqtGroupElt.m_Value);
			}
		}
		return groupsWithoutX;
	}

	public static List<MthCardBase> FindAllBrackets()
	{
		MthCardLine eqtLine = MthLevelFunc.GetEqtLine();
		List<MthCardBase> bracketCards = new List<MthCardBase>();
		eqtLine.m_LeftSide.CountCardWithBracket(bracketCards);
		eqtLine.m_RightSide.CountCardWithBracket(bracketCards);
		return bracketCards;
	}

	public static List<MthCardBase> FindAllBubbleBrackets()
	{
		MthCardLine eqtLine = MthLevelFunc.GetEqtLine();
		List<MthCardBase> bubbleCards = new List<MthCardBase>();
		eqtLine.m_LeftSide.CountCardWithBubbleBracket(bubbleCards);
		eqtLine.m_RightSide.CountCardWithBubbleBracket(bubbleCards);
		return bubbleCards;
	}

	/// <summary>
	/// The right side is collected first into its own list, but the result still lists left
	/// gauffres before right ones.
	/// </summary>
	public static List<MthCardBase> FindAllGauffres()
	{
		List<MthCardBase> leftGauffres = new List<MthCardBase>();
		List<MthCardBase> rightGauffres = new List<MthCardBase>();
		MthLevelInst.m_Instance.GetEqtLine().m_RightSide.CountCard(rightGauffres, MthCardBk.m_CardGauffre, false);
		MthLevelInst.m_Instance.GetEqtLine().m_LeftSide.CountCard(leftGauffres, MthCardBk.m_CardGauffre, false);
		List<MthCardBase> allGauffres = new List<MthCardBase>();
		foreach (MthCardBase leftGauffre in leftGauffres)
		{
			allGauffres.Add(leftGauffre);
		}
		foreach (MthCardBase rightGauffre in rightGauffres)
		{
			allGauffres.Add(rightGauffre);
		}
		return allGauffres;
	}

	/// <summary>
	/// Both cards must lie strictly below the same side group, so a side group itself or a null
	/// card gives false.
	/// </summary>
	public static bool CardsAreOnSameSide(MthCardBase _Card1, MthCardBase _Card2)
	{
		return (MthLevelFunc.CardIsOnLeftBoard(_Card1) && MthLevelFunc.CardIsOnLeftBoard(_Card2)) || (MthLevelFunc.CardIsOnRightBoard(_Card1) && MthLevelFunc.CardIsOnRightBoard(_Card2));
	}

	public static bool CardIsOnDeck(MthCardBase _Card)
	{
		return _Card.GetParent(-1) == MthLevelInst.m_Instance.m_CardGroupDeck;
	}

	/// <summary>
	/// Matches exactly board depth, which CardIsOnLeftBoard and CardIsOnRightBoard exclude.
	/// </summary>
	public static bool CardIsLeftOrRightBoard(MthCardBase _Card)
	{
		return _Card.CountLevel() == MthCardBase.m_BoardLevel;
	}

	public static bool CardIsOnLeftBoard(MthCardBase _Card)
	{
		MthCardLine eqtLine = MthLevelFunc.GetEqtLine();
		if (null == eqtLine || null == _Card)
		{
			return false;
		}
		int level = _Card.CountLevel();
		if (level <= MthCardBase.m_BoardLevel)
		{
			return false;
		}
		// Takes the ancestor level - m_BoardLevel levels up and compares it with the left side, so
		// only cards below the side group count. A side group itself has level 2 and returns false.
		return _Card.GetParent(level - MthCardBase.m_BoardLevel) == eqtLine.m_LeftSide;
	}

	public static bool CardIsOnRightBoard(MthCardBase _Card)
	{
		MthCardLine eqtLine = MthLevelFunc.GetEqtLine();
		if (null == eqtLine || null == _Card)
		{
			return false;
		}
		int level = _Card.CountLevel();
		if (level <= MthCardBase.m_BoardLevel)
		{
			return false;
		}
		return _Card.GetParent(level - MthCardBase.m_BoardLevel) == eqtLine.m_RightSide;
	}

	public static bool CardIsOnTopOfBoard(MthCardBase _Card)
	{
		// Depth 3 is one level under a side group, so only direct terms of a side pass and deeper
		// nested cards return false.
		return (MthLevelFunc.CardIsOnLeftBoard(_Card) || MthLevelFunc.CardIsOnRightBoard(_Card)) && _Card.CountLevel() == 3;
	}

	public static bool CardIsOnTopOfLeftBoard(MthCardBase _Card)
	{
		return MthLevelFunc.CardIsOnLeftBoard(_Card) && _Card.CountLevel() == 3;
	}

	public static bool CardIsOnTopOfRightBoard(MthCardBase _Card)
	{
		return MthLevelFunc.CardIsOnRightBoard(_Card) && _Card.CountLevel() == 3;
	}

	/// <summary>
	/// Climbs until the parent is a side group and returns that ancestor, which is the top-level
	/// term holding the card. For a number inside a product on the left, it returns the product. A
	/// side group itself, or a card whose climb ends at a null parent, returns null.
	/// </summary>
	public static MthCardBase GetParentOnBoard(MthCardBase _Card)
	{
		if (_Card == null || _Card.m_Parent == null)
		{
			return null;
		}
		if (_Card.m_Parent == MthLevelFunc.GetEqtLine().m_RightSide || _Card.m_Parent == MthLevelFunc.GetEqtLine().m_LeftSide)
		{
			return _Card;
		}
		return MthLevelFunc.GetParentOnBoard(_Card.m_Parent);
	}

	/// <summary>
	/// A bubble is an additive group that cannot be simplified, and any other card type is never
	/// one.
	/// </summary>
	public static bool IsCardBubbleBracket(MthCardBase _Card)
	{
		MthCardGroupAdd mthCardGroupAdd = _Card as MthCardGroupAdd;
		return mthCardGroupAdd != null && !mthCardGroupAdd.m_CanSimplify;
	}

	public static bool IsCardInBubble(MthCardBase _Card)
	{
		return !(MthLevelFunc.GetCardBubbleBracket(_Card) == null);
	}

	public static bool IsCardInArmoredBubble(MthCardBase _Card)
	{
		MthCardFunc_Bracket.Bracket cardBubbleBracket = MthLevelFunc.GetCardBubbleBracket(_Card);
		return cardBubbleBracket != null && cardBubbleBracket.IsArmored();
	}

	/// <summary>
	/// Only the nearest additive-group ancestor is tested, so a bubble further up behind an
	/// ordinary bracket is not found. A missing ancestor becomes null through the as-cast and
	/// yields null.
	/// </summary>
	public static MthCardFunc_Bracket.Bracket GetCardBubbleBracket(MthCardBase _Card)
	{
		MthCardGroupAdd mthCardGroupAdd = _Card.GetParent(typeof(MthCardGroupAdd)) as MthCardGroupAdd;
		if (MthLevelFunc.IsCardBubbleBracket(mthCardGroupAdd))
		{
			return mthCardGroupAdd.m_Bracket;
		}
		return null;
	}

	/// <summary>
	/// Checks only the product's direct factors and returns the first one that is a bubble.
	/// </summary>
	public static MthCardGroupAdd GetGrpAddIfMultGroupContainsBubble(MthCardBase _card)
	{
		MthCardGroupMult mthCardGroupMult = _card as MthCardGroupMult;
		if (mthCardGroupMult == null)
		{
			return null;
		}
		foreach (MthCardGroupBase.EqtGroupElt eqtGroupElt in mthCardGroupMult.m_LEqtGroupElt)
		{
			if (MthLevelFunc.IsCardBubbleBracket(eqtGroupElt.m_Value))
			{
				return eqtGroupElt.m_Value as MthCardGroupAdd;
			}
		}
		return null;
	}

	public static bool MultGroupContainsBubble(MthCardBase _card)
	{
		return !(MthLevelFunc.GetGrpAddIfMultGroupContainsBubble(_card) == null);
	}

	public static bool IsCardInMultGroupWithBubble(MthCardBase _Card)
	{
		MthCardGroupMult mthCardGroupMult = _Card.GetParent(1) as MthCardGroupMult;
		return mthCardGroupMult != null && MthLevelFunc.MultGroupContainsBubble(mthCardGroupMult);
	}

	public static bool IsCardInsideMultGroupRecursive(MthCardBase _Card)
	{
		// Climbs parents until one is a multiplicative group. The climb gives false at null or at
		// a direct term of a side, so side groups and the line are never reached.
		return !(_Card == null) && !MthLevelFunc.CardIsOnTopOfBoard(_Card) && ((_Card.m_Parent != null && _Card.m_Parent is MthCardGroupMult) || MthLevelFunc.IsCardInsideMultGroupRecursive(_Card.m_Parent));
	}

	public static bool IsCardInsideArmoredBubbleRecursive(MthCardBase _Card)
	{
		// Uses the same climb as IsCardInsideMultGroupRecursive, testing for an armored bubble at
		// each step instead.
		return !(_Card == null) && !MthLevelFunc.CardIsOnTopOfBoard(_Card) && (MthLevelFunc.IsCardInArmoredBubble(_Card) || MthLevelFunc.IsCardInsideArmoredBubbleRecursive(_Card.m_Parent));
	}

	public static bool IsCardEmptyBubble(MthCardBase _CardToCheck)
	{
		MthCardGroupAdd mthCardGroupAdd = _CardToCheck as MthCardGroupAdd;
		// A bubble counts as empty when it holds zero terms.
		return MthLevelFunc.IsCardBubbleBracket(mthCardGroupAdd) && mthCardGroupAdd.m_LEqtGroupElt.Count == 0;
	}

	public static void ApplyFuncToAllEqtCard(MthLevelFunc.EqtFunc _func)
	{
		// The card list is fetched once before the loop, and the delegate runs on each card in
		// list order.
		List<MthCardBase> eqCard = MthLevelInst.m_Instance.GetEqtLine().GetEqCard();
		for (int i = 0; i < eqCard.Count; i++)
		{
			_func(eqCard[i]);
		}
	}

	public static bool ShouldRespawnZero(MthCardBase _Card)
	{
		MthCardLine eqtLine = MthLevelInst.m_Instance.GetEqtLine();
		// True when the card's side holds a single term and the card is at most one level below
		// the side group, which means the card is that lone term.
		return (MthLevelFunc.CardIsOnLeftBoard(_Card) && eqtLine.m_LeftSide.m_LEqtGroupElt.Count == 1 && _Card.CountLevel() <= MthCardBase.m_BoardLevel + 1) || (MthLevelFunc.CardIsOnRightBoard(_Card) && eqtLine.m_RightSide.m_LEqtGroupElt.Count == 1 && _Card.CountLevel() <= MthCardBase.m_BoardLevel + 1);
	}

	public static void ExploseAllCardCpx(MthCardLine _eqt)
	{
		List<MthCardBase> eqCard = _eqt.GetEqCard();
		for (int i = 0; i < eqCard.Count; i++)
		{
			if (eqCard[i] is MthCardEltCpx)
			{
				((MthCardEltCpx)eqCard[i]).Explose();
				// Exploding reshapes the tree, so the card list is fetched again and the scan
				// starts over from the beginning.
				eqCard = _eqt.GetEqCard();
				i = 0;
			}
		}
	}

	/// <summary>
	/// True when _ParentCard is any ancestor, not only the direct parent, and a card is never its
	/// own ancestor. With a null _ParentCard every card matches, because the climb always ends at a
	/// null parent.
	/// </summary>
	public static bool HasParentHood(MthCardBase _ParentCard, MthCardBase _Card)
	{
		if (_Card.m_Parent == _ParentCard)
		{
			return true;
		}
		if (_Card.m_Parent != null)
		{
			return MthLevelFunc.HasParentHood(_ParentCard, _Card.m_Parent);
		}
		return false;
	}

	/// <summary>
	/// Callback type that ApplyFuncToAllEqtCard invokes once per equation card.
	/// </summary>
	public delegate void EqtFunc(MthCardBase _card);
}
