/*
 * Rewrites an equation held as a tree of cards, one simplification or solving step at a time,
 * mutating it in place. The equation line has a left and a right side; each side is a group whose
 * elements are numbers, string cards such as the unknown MthCardBk.m_CardKey, and nested addition
 * or multiplication groups. In a group, each element's m_Positiv flag marks a multiplier or a
 * divisor. Each public Try*, Isolate or Free method applies one kind of rewrite to both sides and
 * returns whether anything changed, so a caller can repeat them until none applies. The steps
 * share the parent links (m_Parent) and the element lists (m_LEqtGroupElt), which they read and
 * edit. When m_ShowSolverDebugInfo is on, most successful steps print the equation and append a
 * clone of it to m_LEqt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VfFunc
{
	/// <summary>
	/// Set to true here, so every successful step logs and records a snapshot unless other code
	/// changes it.
	/// </summary>
	private static bool m_ShowSolverDebugInfo = true;
	/// <summary>
	/// Holds the snapshot history: each clone is appended after a step that changed the equation
	/// while debug info is on. It is static and shared by all equations, and nothing here clears
	/// it.
	/// </summary>
	public static List<MthCardLine> m_LEqt = new List<MthCardLine>();

	public static MthCardEltStr X_CARD = new MthCardEltStr("x", MthCardPto.CardType.Transparent);

	/// <summary>
	/// Returns true when some key card has an addition group between it and its board-level parent,
	/// meaning the unknown sits in a nested sum. The board parent is cast to MthCardGroupAdd. With
	/// no key cards the result is false.
	/// </summary>
	public static bool FreeXWithDev(MthCardLine _eqt)
	{
		List<MthCardBase> L = new List<MthCardBase>();
		_eqt.CountCard(L, MthCardBk.m_CardKey);
		bool r = false;
		for (int i = 0; i < L.Count; i++)
		{
			MthCardGroupAdd gp = (MthCardGroupAdd)L[i].GetBoardParent();
			MthCardBase stap = L[i];
			// Climbs until the board parent is reached. The inner break ends only this card's
			// climb: the remaining cards are still walked, but the result stays true.
			while (stap != gp)
			{
				stap = stap.m_Parent;
				if (stap is MthCardGroupAdd && stap != gp)
				{
					r = true;
					break;
				}
			}
		}
		return r;
	}

	/// <summary>
	/// Collects every key card, then replaces each entry with its highest ancestor in the unbroken
	/// chain of denominators above it. A key card that is not itself a denominator stays in the
	/// list as is. The list has one entry per key card, so two keys under the same denominator
	/// yield the same ancestor twice.
	/// </summary>
	public static List<MthCardBase> GetAllXDen(MthCardLine _Eqt)
	{
		List<MthCardBase> l = new List<MthCardBase>();
		_Eqt.CountCard(l, MthCardBk.m_CardKey);
		for (int i = 0; i < l.Count; i++)
		{
			// The climb stops at the first parent that is not a denominator, so the entry is the
			// outermost divisor that still contains the key.
			while(l[i].IsDeno())
			{
				if (l[i].m_Parent.IsDeno()) l[i] = l[i].m_Parent;
				else break;
			}
		}
		return l;
	}

	/// <summary>
	/// Calls Explose on each MthCardEltCpx among the equation's cards and returns true if it met
	/// any. The card list is taken before exploding, so cards produced by Explose are not exploded
	/// in the same call.
	/// </summary>
	public static bool ExploseAllCreateCard(ref MthCardLine _Eqt)
	{
		List<MthCardBase> l = new List<MthCardBase>();
		bool add = false;
		l = _Eqt.GetEqCard();
		foreach (MthCardBase element in l)
		{
			if (element is MthCardEltCpx)
			{
				((MthCardEltCpx)element).Explose();
				add = true;
			}
		}
		if (add && m_ShowSolverDebugInfo)
		{
			Debug.Log("Explose CardCpx process :");
			Debug.Log(_Eqt.Print());
			m_LEqt.Add(_Eqt.Clone() as MthCardLine);
		}
		return add;
	}

	/// <summary>
	/// Walks the whole subtree and sets each element's m_Parent to the group whose list holds it,
	/// so parent links agree with list membership again.
	/// </summary>
	public static void ReConnectRoot(ref MthCardGroupBase _gp)
	{
		for (int i = 0; i < _gp.m_LEqtGroupElt.Count; i++)
		{
			_gp.m_LEqtGroupElt[i].m_Value.m_Parent = _gp;
			if (_gp.m_LEqtGroupElt[i].m_Value.IsAGroup())
			{
				MthCardGroupBase gp1 = ((MthCardGroupBase)_gp.m_LEqtGroupElt[i].m_Value);
				ReConnectRoot(ref gp1);
			}
		}
	}

	/// <summary>
	/// Counts MthCardHole cards on both sides and reports whether there is at least one. Both sides
	/// are read as addition groups.
	/// </summary>
	public static bool IsAnyHoleCArd(MthCardLine _Eqt)
	{
		int before = 0;
		int after = 0;
		MthCardGroupAdd Lhs = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd Rhs = _Eqt.m_RightSide as MthCardGroupAdd;
		Lhs.CountCard(ref before, typeof(MthCardHole));
		Rhs.CountCard(ref after, typeof(MthCardHole));
		return (before + after > 0);
	}

	/// <summary>
	/// Collects the addition groups nested in each side. Any group that has an armored bracket and
	/// whose parent is an addition group loses its armored style. SimplifyBracket only flattens
	/// brackets that are not armored, so this makes those sums eligible for flattening.
	/// </summary>
	public static void UpdateBracket(ref MthCardLine _Eqt)
	{
		MthCardGroupAdd Gp1 = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd Gp2 = _Eqt.m_RightSide as MthCardGroupAdd;
		List<MthCardGroupAdd> L = new List<MthCardGroupAdd>();
		Gp1.GetLGpAddRecursiv(ref L);
		for (int i = 0; i < L.Count; i++)
		{
			if (L[i].m_Bracket != null && L[i].m_Bracket.IsArmored() && L[i].m_Parent is MthCardGroupAdd)
				L[i].m_Bracket.SetArmoredStyle(false);
		}
		// The list is cleared so the right side's pass does not revisit the left side's groups.
		L.Clear();
		Gp2.GetLGpAddRecursiv(ref L);
		for (int i = 0; i < L.Count; i++)
		{
			if (L[i].m_Bracket != null && L[i].m_Bracket.IsArmored() && L[i].m_Parent is MthCardGroupAdd)
				L[i].m_Bracket.SetArmoredStyle(false);
		}
	}

	/// <summary>
	/// Moves every term that shares the side with the unknown over to the other side, negated.
	/// Example: 3 + x = 7 becomes x = 7 + 3·-1. It needs exactly one key card in the equation, with
	/// that card directly on a side. No multiplication group on its ancestor chain may hold a
	/// matching element as a divisor. The side must also contain more than that single card.
	/// </summary>
	public static bool IsolateX(ref MthCardLine _Eqt)
	{
		MthCardGroupAdd Gp1 = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd Gp2 = _Eqt.m_RightSide as MthCardGroupAdd;
		int countGp1 = 0;
		Gp1.CountCard(ref countGp1, MthCardBk.m_CardKey);
		int countGp2 = 0;
		Gp2.CountCard(ref countGp2, MthCardBk.m_CardKey);
		if (countGp1 + countGp2 != 1)
			return false;

		List<MthCardBase> lCardX = new List<MthCardBase>();
		// With exactly one key card in total, the side with the larger count is the one holding
		// it.
		bool XonGp1 = countGp1 > countGp2;
		MthCardGroupAdd Gp = XonGp1 ? Gp1 : Gp2;
		Gp.CountCard(lCardX, MthCardBk.m_CardKey);
		bool bPositif = true;
		MthCardBase parent = lCardX[0].m_Parent;

		// The unknown must be a direct element of a side; anything nested is left to FreeX and the
		// other steps.
		if (parent != Gp1 && parent != Gp2)
			return false;
		// Walks from the parent up to the root. In each multiplication group it meets, it looks
		// only at the first element matching the key by absolute value, and marks the equation as
		// not positive if that element is a divisor.
		for (; parent != null; parent = parent.m_Parent)
		{
			if ((parent is MthCardGroupMult))
			{
				foreach (MthCardGroupBase.EqtGroupElt tmp in ((MthCardGroupMult)parent).m_LEqtGroupElt)
				{
					if (tmp.m_Value.CompareAbsoluteValue(MthCardBk.m_CardKey) != MthCardBase.ComparedAbsoluteValue.DifferentValue)
					{
						if (!tmp.m_Positiv)
							bPositif = false;
						break;
					}
				}

			}
		}
		if (!bPositif)
			return false;

		List<MthCardBase> L = new List<MthCardBase>();
		Gp.GetAllChildRecus(ref L);
		// If the unknown is the only card on its side, there is nothing to move.
		if (L.Count == 1)
			return false;

		MthCardGroupBase GpWithoutX = XonGp1 ? Gp2 : Gp1;
		MthCardGroupBase parentX = lCardX[0].m_Parent as MthCardGroupBase;
		MthCardGroupBase stapX = XonGp1 ? Gp1 : Gp2;
		MthCardBase subX = lCardX[0];
		// Climbs until parentX is the side holding the unknown, leaving subX as that side's direct
		// child containing it.
		while (parentX != stapX)
		{
			subX = parentX;
			parentX = parentX.m_Parent as MthCardGroupBase;
		}
		bool again = true;
		// Each pass moves the first element that is not subX into a new product with -1, appends
		// that product to the other side, and restarts. RemoveAt shifts the indices of the
		// remaining elements, so the scan must begin again. It stops once the unknown's branch is
		// the only element left.
		while (again)
		{
			again = false;
			for (int i = 0; i < parentX.m_LEqtGroupElt.Count; i++)
			{
				MthCardGroupBase.EqtGroupElt eqteltTemp = parentX.m_LEqtGroupElt[i];
				if (eqteltTemp.m_Value != subX)
				{
					MthCardGroupMult mult = new MthCardGroupMult();
					mult.Add(eqteltTemp.m_Value);
					mult.Add(new MthCardEltNum(-1, RlRuleMgr.PreferedCardType));
					parentX.m_LEqtGroupElt.RemoveAt(i);
					GpWithoutX.Add(mult);
					again = true;
					break;
				}
			}
		}
		if (m_ShowSolverDebugInfo)
		{
			Debug.Log("IsolateX process : ");
			Debug.Log(_Eqt.Print());
			m_LEqt.Add(_Eqt.Clone() as MthCardLine);
		}
		return true;
	}

	/// <summary>
	/// Undoes what multiplies or divides the single key card by applying the inverse operation to
	/// both sides. Example: 3·x = 6 has the multiplier 3, so both sides get ApplyDiv(3). If the
	/// unknown is a divisor, both sides are multiplied by it instead. It needs exactly one key
	/// card, whose parent is either a sum handled by FreeXFromBracket or exactly a
	/// MthCardGroupMult.
	/// </summary>
	public static bool FreeX(ref MthCardLine _Eqt)
	{
		MthCardGroupAdd Gp1 = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd Gp2 = _Eqt.m_RightSide as MthCardGroupAdd;
		int countInGp1 = 0;
		int countInGp2 = 0;
		Gp1.CountCard(ref countInGp1, MthCardBk.m_CardKey);
		Gp2.CountCard(ref countInGp2, MthCardBk.m_CardKey);
		if (countInGp1 + countInGp2 != 1)
			return false;

		MthCardGroupBase GpWithX = (countInGp1 > countInGp2) ? Gp1 : Gp2;
		MthCardGroupBase GpWithoutX = (countInGp1 > countInGp2) ? Gp2 : Gp1;
		List<MthCardBase> l = new List<MthCardBase>();
		GpWithX.CountCard(l, MthCardBk.m_CardKey);
		if (l.Count != 1)
			return false;

		// A sum parent is tried first. If FreeXFromBracket refuses, control falls to the next
		// test, which also fails for a sum, so the method returns false.
		if ((l[0].m_Parent is MthCardGroupAdd) && FreeXFromBracket(l[0].m_Parent as MthCardGroupAdd, GpWithoutX))
		{
			return true;
		}
		else if (l[0].m_Parent.GetType() != typeof(MthCardGroupMult))             //Case where X is multiplied directly by something
			return false;

		MthCardBase xCard = l[0];
		MthCardGroupMult parent = xCard.m_Parent as MthCardGroupMult;
		bool bDen = xCard.IsDeno();
		if (!bDen)
		{
			List<MthCardBase> lOtherDiv = new List<MthCardBase>();
			List<MthCardBase> lOtherMult = new List<MthCardBase>();
			foreach (MthCardGroupBase.EqtGroupElt tmp in parent.m_LEqtGroupElt)
			{
				// The unknown itself, and anything equal to it in absolute value, is skipped;
				// every other factor is sorted by its multiply or divide flag.
				if (tmp.m_Value.CompareAbsoluteValue(xCard) == MthCardBase.ComparedAbsoluteValue.DifferentValue)
				{
					if (tmp.m_Positiv)
						lOtherMult.Add(tmp.m_Value);
					else
						lOtherDiv.Add(tmp.m_Value);
				}
			}
			// If the unknown is alone in its product, there is nothing to free.
			if (lOtherDiv.Count == 0 && lOtherMult.Count == 0)
				return false;
			foreach (MthCardBase tmp in lOtherMult)
			{
				// Group factors, other than complex cards, are not applied in this call.
				// CreateCard wraps each of them in place as a complex card, and the method still
				// reports a change.
				if (tmp.IsAGroup() && tmp.GetType() != typeof(MthCardEltCpx))
				{
					CreateCard(tmp);
				}
				else
				{
					GpWithX.ApplyDiv(tmp);
					GpWithoutX.ApplyDiv(tmp);
				}
			}
			foreach (MthCardBase tmp in lOtherDiv)
			{
				if (tmp.IsAGroup() && tmp.GetType() != typeof(MthCardEltCpx))
				{
					CreateCard(tmp);
				}
				else
				{
					GpWithX.ApplyMult(tmp.Clone());
					GpWithoutX.ApplyMult(tmp.Clone());
				}
			}
		}
		else
		{
			// The unknown is a divisor here, so both sides are multiplied by the key card itself.
			GpWithX.ApplyMult(xCard);
			GpWithoutX.ApplyMult(xCard);
		}

		if (m_ShowSolverDebugInfo)
		{
			Debug.Log("Freex process :");
			Debug.Log(_Eqt.Print());
			m_LEqt.Add(_Eqt.Clone() as MthCardLine);
		}
		return true;
	}

	/// <summary>
	/// Reports whether XParent holds, as a divisor, an element equal to XCard with the same sign.
	/// </summary>
	private static bool IsCardDenominator(MthCardBase XCard, MthCardGroupMult XParent)
	{
		bool isDeno = false;
		foreach (MthCardGroupBase.EqtGroupElt tmp in XParent.m_LEqtGroupElt)
		{
			if (tmp.m_Value.CompareAbsoluteValue(XCard) == MthCardBase.ComparedAbsoluteValue.SameSign)
				if (!tmp.m_Positiv)
				{
					isDeno = true;
					break;
				}
		}
		return isDeno;
	}

	/// <summary>
	/// Handles an unknown inside a sum _Gp that is a factor of a product Mgp. Each other multiplier
	/// of Mgp is added back into Mgp as a divisor, and the other side is divided by it. Each
	/// divisor is added back as a multiplier, and the other side is multiplied by it. Example:
	/// (x+1)·2 = 8 becomes (x+1)·2/2 = 8/2, and the XDivX step can then cancel the 2/2. Group
	/// factors are wrapped with CreateCard instead.
	/// </summary>
	private static bool FreeXFromBracket(MthCardGroupAdd _Gp, MthCardGroupBase _GpWithoutX)
	{
		// IsAssignableFrom makes this true when the parent's runtime type is MthCardGroupMult or
		// one of its base types.
		if (_Gp.m_Parent.GetType().IsAssignableFrom(typeof(MthCardGroupMult)))
		{
			MthCardGroupMult Mgp = _Gp.m_Parent as MthCardGroupMult;
			List<MthCardBase> OtherDiv = new List<MthCardBase>();
			List<MthCardBase> OtherMul = new List<MthCardBase>();
			for (int i = 0; i < Mgp.m_LEqtGroupElt.Count; i++)
			{
				if (Mgp.m_LEqtGroupElt[i].m_Value != _Gp)
				{
					if (Mgp.m_LEqtGroupElt[i].m_Positiv)
						OtherMul.Add(Mgp.m_LEqtGroupElt[i].m_Value);
					else
						OtherDiv.Add(Mgp.m_LEqtGroupElt[i].m_Value);
				}
			}
			// If the sum is the product's only element, there is nothing to move and false is
			// returned.
			if (OtherMul.Count == 0 && OtherDiv.Count == 0)
				return false;
			foreach (MthCardBase tmp in OtherMul)
			{
				if (tmp.IsAGroup() && tmp.GetType() != typeof(MthCardEltCpx))
				{
					CreateCard(tmp);
				}
				else
				{
					// The third argument is false in every call here; the second chooses
					// multiplier (true) or divisor (false), as CreateCard's use of the element's
					// m_Positiv shows.
					Mgp.Add(tmp.Clone(), false, false);
					_GpWithoutX.ApplyDiv(tmp.Clone());
				}
			}
			foreach (MthCardBase tmp in OtherDiv)
			{
				if (tmp.IsAGroup() && tmp.GetType() != typeof(MthCardEltCpx))
				{
					CreateCard(tmp);
				}
				else
				{
					Mgp.Add(tmp.Clone(), true, false);
					_GpWithoutX.ApplyMult(tmp.Clone());
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Queues an action on the current level's root action manager.
	/// </summary>
	static void StartAction(ActionBase _Action)
	{
		MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Add(_Action);
	}

	/// <summary>
	/// Returns false for a null card or equation, and for cards whose CountLevel is 2 or less.
	/// Otherwise it compares the ancestor returned by GetParent(level - 2) with the left side.
	/// </summary>
	static bool CardIsOnLeftBoard(MthCardBase _Card, MthCardLine _Eqt)
	{
		MthCardLine Line = _Eqt;
		if(Line == null || _Card == null)
		{
			return false;
		}
		int levelCard = _Card.CountLevel();
		if(levelCard <= 2)
		{
		    return false;
		}
		MthCardBase parentTmp = _Card.GetParent(levelCard - 2);
		return (parentTmp == Line.m_LeftSide);
	}

    /// <summary>
    /// Mirror of CardIsOnLeftBoard, testing against the right side.
    /// </summary>
    public static bool CardIsOnRightBoard(MthCardBase _Card, MthCardLine _Eqt)
    {
        MthCardLine Line = _Eqt;
        if (Line == null || _Card == null)
        {
            return false;
        }
        int levelCard = _Card.CountLevel();
        if (levelCard <= 2)
        {
            return false;
        }
        MthCardBase parentTmp = _Card.GetParent(levelCard - 2);
        return parentTmp == Line.m_RightSide;
    }

	/// <summary>
	/// True when the card lies on a side that has exactly one element. Removing a lone zero there
	/// would leave the side empty, so TrySimplifyKill0 keeps it.
	/// </summary>
	static bool ShouldRespawnZero(MthCardBase _Card, MthCardLine _Eqt)
	{
		MthCardLine Line = _Eqt;
		if(CardIsOnLeftBoard(_Card, _Eqt) && ((MthCardGroupBase)Line.m_LeftSide).m_LEqtGroupElt.Count == 1)
		{
			return true;
		}
		if(CardIsOnRightBoard(_Card, _Eqt) && ((MthCardGroupBase)Line.m_RightSide).m_LEqtGroupElt.Count == 1)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Repeats SimplifyDevelop on the left side until it reports no change, then does the same on
	/// the right. Each SimplifyDevelop call performs at most one development, and the next call
	/// gathers the products again from the changed tree.
	/// </summary>
	public static bool TryDevelop(ref MthCardLine _Eqt)
	{
		MthCardGroupBase Gp1 = _Eqt.m_LeftSide as MthCardGroupBase;
		MthCardGroupBase Gp2 = _Eqt.m_RightSide as MthCardGroupBase;
		bool bOnGp1 = false;
		bool bOnGp2 = false;
		bool both = false;
		do
		{
			bOnGp1 = SimplifyDevelop(ref Gp1);
			if (bOnGp1)
				both = true;
		} while (bOnGp1);
		do
		{
			bOnGp2 = SimplifyDevelop(ref Gp2);
			if (bOnGp2)
				both = true;
		} while (bOnGp2);

		if(m_ShowSolverDebugInfo && both)
		{
			Debug.Log("Develop process : ");
			Debug.Log(_Eqt.Print());
			m_LEqt.Add(_Eqt.Clone() as MthCardLine);
		}
		return both;
	}

	/// <summary>
	/// Gathers every "0" string card on both sides before editing anything. A zero inside a product
	/// removes the whole product from its parent and adds the shared zero card in its place, so 3 +
	/// 2·0 becomes 3 + 0. A zero directly in a sum is removed unless it is the only element of its
	/// side. That remaining 0 is removed by a later call.
	/// </summary>
	public static bool TrySimplifyKill0(ref MthCardLine _Eqt)
	{
		bool b = false;
		List<MthCardBase> L = new List<MthCardBase>();
		LookFor0(_Eqt.m_LeftSide as MthCardGroupBase, ref L);
		LookFor0(_Eqt.m_RightSide as MthCardGroupBase, ref L);
		foreach (MthCardBase tmp in L)
		{
			if(tmp.m_Parent is MthCardGroupMult)
			{
				tmp.m_Parent.m_Parent.RemoveChild(tmp.m_Parent);
				(tmp.m_Parent.m_Parent as MthCardGroupBase).Add(MthCardBk.m_CardZero);
				b = true;
			}
			else
			{
				if(!ShouldRespawnZero(tmp, _Eqt))
				{
					tmp.m_Parent.RemoveChild(tmp);
					b = true;
				}
			}
		}
		if (b && m_ShowSolverDebugInfo)
		{
			Debug.Log("Kill0 process :");
			Debug.Log(_Eqt.Print());
			m_LEqt.Add(_Eqt.Clone() as MthCardLine);
		}
		return b;
	}

	/// <summary>
	/// One SimplifySideNAddN call per side is enough here, because that method already recurses
	/// into nested groups itself.
	/// </summary>
	public static bool TrySimplifyNAddN(ref MthCardLine _Eqt)
	{
		MthCardGroupBase l = _Eqt.m_LeftSide as MthCardGroupBase;
		MthCardGroupBase r = _Eqt.m_RightSide as MthCardGroupBase;
		bool bLeftSide = false;
		bool bRightSide = false;

		if (SimplifySideNAddN(ref l))
			bLeftSide = true;
		if (SimplifySideNAddN(ref r))
			bRightSide = true;

		if(m_ShowSolverDebugInfo)
		{
			if (bLeftSide || bRightSide)
			{
				Debug.Log("NAddN process : ");
				Debug.Log(_Eqt.Print());
				m_LEqt.Add(_Eqt.Clone() as MthCardLine);
			}
		}

		return bLeftSide || bRightSide;
	}

	/// <summary>
	/// Runs the x-minus-x pass on the left side until it finds nothing, then on the right. Each
	/// pass makes at most one change.
	/// </summary>
	public static bool TrySimplifyXminX(ref MthCardLine _Eqt)
	{
		bool b = false;
		bool none = false;
		do
		{
			none = ApplyOnGroup(_Eqt, true);
			if (none)
				b = true;
		} while (none);
		do
		{
			none = ApplyOnGroup(_Eqt, false);
			if (none)
				b = true;
		} while (none);

		if(b && m_ShowSolverDebugInfo)
		{
			Debug.Log("XminX process : ");
			Debug.Log(_Eqt.Print());
			m_LEqt.Add(_Eqt.Clone() as MthCardLine);
		}
		return b;
	}

	/// <summary>
	/// A single pass per side is made. SimplifySideNMultN already visits every all-number product
	/// found on that side.
	/// </summary>
	public static bool TrySimplifyNmultN(ref MthCardLine _Eqt)
	{
		MthCardGroupAdd l = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd r = _Eqt.m_RightSide as MthCardGroupAdd;
		bool lefSide = SimplifySideNMultN(ref l);
		bool rigSide = SimplifySideNMultN(ref r);

		if(m_ShowSolverDebugInfo)
		{
			if (lefSide || rigSide)
			{
				Debug.Log("NMultN process : ");
				Debug.Log(_Eqt.Print());
				m_LEqt.Add(_Eqt.Clone() as MthCardLine);
			}
		}

		return lefSide || rigSide;
	}

	/// <summary>
	/// Each SimplifySideNXAddNX call merges at most one pair of like terms, so each side is looped
	/// until no pair remains.
	/// </summary>
	public static bool TrySimplifyNXAddNX(ref MthCardLine _Eqt)
	{
		bool b = false;
		MthCardGroupAdd l = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd r = _Eqt.m_RightSide as MthCardGroupAdd;
		bool none = false;
		bool none2 = false;
		do
		{
			none = SimplifySideNXAddNX(ref l);
			if (none)
				b = true;
		} while (none);
		do
		{
			none2 = SimplifySideNXAddNX(ref r);
			if (none2)
				b = true;
		} while (none2);

		if(m_ShowSolverDebugInfo && b)
		{
			Debug.Log("NXAddNX process :");
			Debug.Log(_Eqt.Print());
			m_LEqt.Add(_Eqt.Clone() as MthCardLine);
		}
		return b;
	}

	/// <summary>
	/// Each SimplifySideXDivX call cancels one divisor against one multiplier, so each side is
	/// looped until none cancel.
	/// </summary>
	public static bool TrySimplifyXDivX(ref MthCardLine _Eqt)
	{
		bool b = false;
		MthCardGroupAdd l = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd r = _Eqt.m_RightSide as MthCardGroupAdd;
		bool none = false;
		bool none2 = false;
		do
		{
			none = SimplifySideXDivX(ref l);
			if (none)
				b = true;
		} while (none);
		do
		{
			none2 = SimplifySideXDivX(ref r);
			if (none2)
				b = true;
		} while (none2);

		if(m_ShowSolverDebugInfo && b)
		{
			Debug.Log("XDivX process : ");
			Debug.Log(_Eqt.Print());
			m_LEqt.Add(_Eqt.Clone() as MthCardLine);
		}
		return b;
	}

	/// <summary>
	/// Each SimplifySideKill1 call drops one factor of 1 or -1, so each side is looped until none
	/// is left.
	/// </summary>
	public static bool TrySimplifyKill1(ref MthCardLine _Eqt)
	{
		bool b = false;
		MthCardGroupBase l = _Eqt.m_LeftSide as MthCardGroupBase;
		MthCardGroupBase r = _Eqt.m_RightSide as MthCardGroupBase;
		bool none = false;
		bool none2 = false;

		do
		{
			none = SimplifySideKill1(ref l);
			if (none)
				b = true;
		} while (none);
		do
		{
			none2 = SimplifySideKill1(ref r);
			if (none2)
				b = true;
		} while (none2);

		if(m_ShowSolverDebugInfo && b)
		{
			Debug.Log("Kill1 process : ");
			Debug.Log(_Eqt.Print());
			m_LEqt.Add(_Eqt.Clone() as MthCardLine);
		}
		return b;
	}

	/// <summary>
	/// Replaces the card in its parent group with a new complex card built from it, keeping the
	/// card's multiply or divide flag. If the card appears more than once in the parent, the flag
	/// of the last occurrence is used. The card must have a group as its parent.
	/// </summary>
	public static void CreateCard(MthCardBase _Card)
	{
		MthCardBase card = _Card;
		MthCardGroupBase parent = card.m_Parent as MthCardGroupBase;
		MthCardEltCpx newCpx = new MthCardEltCpx(card, card.m_CardType, true);
		bool bMult = true;
		for (int i = 0; i < parent.m_LEqtGroupElt.Count; i++)
		{
			if (parent.m_LEqtGroupElt[i].m_Value == card)
				bMult = parent.m_LEqtGroupElt[i].m_Positiv;
		}
		parent.RemoveChild(card);
		parent.Add(newCpx, bMult, false);
	}

	/// <summary>
	/// At most one bracket is flattened per side per call, because SimplifyBracket returns after
	/// its first change.
	/// </summary>
	public static bool TrySimplifyBracket(ref MthCardLine _Eqt)
	{
		MthCardGroupAdd l = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd r = _Eqt.m_RightSide as MthCardGroupAdd;
		bool none = false;
		bool none2 = false;

		none = SimplifyBracket(l);
		none2 = SimplifyBracket(r);

		if(m_ShowSolverDebugInfo)
		{
			if (none || none2)
			{
				Debug.Log("Bracket process");
				Debug.Log(_Eqt.Print());
				m_LEqt.Add(_Eqt.Clone() as MthCardLine);
			}
		}
		return none || none2;
	}

	/// <summary>
	/// Moves a direct child of a side to the other side, negated. A sum or a plain card is wrapped
	/// in a new product with -1; a product gets a -1 factor added. Example: moving 5 from 2x + 5 =
	/// 9 gives 2x = 9 + 5·-1. The wrapper is first put back into the original side, so the move
	/// below can remove it from there.
	/// </summary>
	static private void ChangeSide(MthCardBase _card, ref MthCardLine _Eqt)
	{
		MthCardGroupAdd Gp1 = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd Gp2 = _Eqt.m_RightSide as MthCardGroupAdd;
		MthCardGroupAdd CardParent = (MthCardGroupAdd)_card.GetBoardParent();
		if (_card.IsAGroup()) //inverting a Group
		{
			if (_card is MthCardGroupAdd)
			{
				CardParent.RemoveChild(_card as MthCardBase);
				MthCardGroupMult GpM = new MthCardGroupMult();
				GpM.Add(_card);
				GpM.Add(new MthCardEltNum(-1, RlRuleMgr.PreferedCardType), true, false);
				_card = GpM;
				CardParent.Add(_card);
			}
			else if (_card is MthCardGroupMult)
				((MthCardGroupMult)_card).Add(new MthCardEltNum(-1, RlRuleMgr.PreferedCardType), true, false);
		}
		else //inverting a Number or X
		{
			CardParent.RemoveChild(_card);
			MthCardGroupMult GpM = new MthCardGroupMult();
			GpM.Add(_card);
			GpM.Add(new MthCardEltNum(-1, RlRuleMgr.PreferedCardType), true, false);
			_card = GpM;
			CardParent.Add(_card);
		}
		if (CardParent == Gp1)
		{
			Gp1.RemoveChild(_card);
			Gp2.Add(_card);
		}
		else
		{
			Gp2.RemoveChild(_card);
			Gp1.Add(_card);
		}
	}

	/// <summary>
	/// Worked example: 3 + x = 2x + 5. On the right, 2x contains the key and is moved left as
	/// 2·x·-1, while 5 stays. On the left, 3 has no key and is moved right as 3·-1. The result is x
	/// + 2·x·-1 = 5 + 3·-1.
	/// </summary>
	public static bool PutAllXOnSameSide(ref MthCardLine _Eqt)
	{
		//For subway level
		//We need a X on left side.
		//so this methode group all card with X on left side
		//No need to group all card with 0X, because TrySimpleNAddN do it.

		bool bApplied = false;
		MthCardGroupAdd left = _Eqt.m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd right = _Eqt.m_RightSide as MthCardGroupAdd;
		List<MthCardBase> WithXOnRight = new List<MthCardBase>();
		List<MthCardBase> WithoutXOnRight = new List<MthCardBase>();

		//find Card to put on other side
		for (int i = 0; i < right.m_LEqtGroupElt.Count; i++)
		{
			// Right-side groups are tested by counting key cards inside them. Bare cards count as
			// holding the unknown only if they are non-number string cards matching the key by
			// absolute value. Despite its name, WithoutXOnRight collects the terms from either
			// side that lack the unknown.
			if (right.m_LEqtGroupElt[i].m_Value is MthCardGroupBase)
			{
				int l = 0;
				((MthCardGroupBase)right.m_LEqtGroupElt[i].m_Value).CountCard(ref l, MthCardBk.m_CardKey);
				if (l != 0)
					WithXOnRight.Add(right.m_LEqtGroupElt[i].m_Value);
			}
			else if (right.m_LEqtGroupElt[i].m_Value is MthCardEltStr && !(right.m_LEqtGroupElt[i].m_Value is MthCardEltNum) && right.m_LEqtGroupElt[i].m_Value.CompareAbsoluteValue(MthCardBk.m_CardKey) != MthCardBase.ComparedAbsoluteValue.DifferentValue)
			{
				WithXOnRight.Add(right.m_LEqtGroupElt[i].m_Value);
			}
			else
			{
				WithoutXOnRight.Add(right.m_LEqtGroupElt[i].m_Value);
			}
		}
		for (int i = 0; i < left.m_LEqtGroupElt.Count; i++)
		{
			if (left.m_LEqtGroupElt[i].m_Value is MthCardGroupBase)
			{
				int l = 0;
				((MthCardGroupBase)left.m_LEqtGroupElt[i].m_Value).CountCard(ref l, MthCardBk.m_CardKey);
				if (l == 0)
					WithoutXOnRight.Add(left.m_LEqtGroupElt[i].m_Value);
			}
			else if (left.m_LEqtGroupElt[i].m_Value is MthCardBase)
			{
				if (left.m_LEqtGroupElt[i].m_Value.CompareAbsoluteValue(MthCardBk.m_CardKey) == MthCardBase.ComparedAbsoluteValue.DifferentValue)
					WithoutXOnRight.Add(left.m_LEqtGroupElt[i].m_Value);
			}
		}

		//apply change
		for (int i = 0; i < WithXOnRight.Count; i++)
		{
			// A term is moved only when it is not already on its target side; the left holds the
			// unknown and the right holds the rest.
			if (WithXOnRight[i].GetBoardParent() != left)
			{
				ChangeSide(WithXOnRight[i], ref _Eqt);
				bApplied = true;
			}
		}
		for (int i = 0; i < WithoutXOnRight.Count; i++)
		{
			if (WithoutXOnRight[i].GetBoardParent() != right)
			{
				ChangeSide(WithoutXOnRight[i], ref _Eqt);
				bApplied = true;
			}
		}

		//last steep : want a side not empty
		List<MthCardBase> l1 = new List<MthCardBase>();
		// A side left without any card gets a 0 number card, so neither side of the equation is
		// empty.
		left.GetAllChildRecus(ref l1);
		if (l1.Count == 0)
		{
			left.Add(new MthCardEltNum(0, RlRuleMgr.PreferedCardType));
		}
		l1.Clear();
		right.GetAllChildRecus(ref l1);
		if (l1.Count == 0)
		{
			right.Add(new MthCardEltNum(0, RlRuleMgr.PreferedCardType));
		}

		if(bApplied && m_ShowSolverDebugInfo)
		{
			Debug.Log("AllXOnSameSide process : ");
			Debug.Log(_Eqt.Print());
			m_LEqt.Add(_Eqt.Clone() as MthCardLine);
		}
		return bApplied;
	}

	/// <summary>
	/// Finds at least two direct terms of the sum that contain the unknown, either as products
	/// holding the key or as bare x cards. It pulls them out and adds back x times the sum of their
	/// coefficients. Example: 2x + 3x + 1 becomes 1 + x·(2·1 + 3·1). In each product, ReplaceXbyOne
	/// turns the key into 1 or -1.
	/// </summary>
	static private bool IsFactorisable(MthCardGroupAdd _GpAdd)
	{
		List<MthCardBase> L = new List<MthCardBase>();
		for (int i = 0; i < _GpAdd.m_LEqtGroupElt.Count; i++)
		{
			if (_GpAdd.m_LEqtGroupElt[i].m_Value is MthCardGroupMult && IsXN(_GpAdd.m_LEqtGroupElt[i].m_Value as MthCardGroupMult))
				L.Add(_GpAdd.m_LEqtGroupElt[i].m_Value);
			if (_GpAdd.m_LEqtGroupElt[i].m_Value is MthCardEltStr && MthLevelFunc.IsCardX(_GpAdd.m_LEqtGroupElt[i].m_Value))
				L.Add(_GpAdd.m_LEqtGroupElt[i].m_Value);
		}
		if (L.Count < 2)
			return false;
		for (int i = 0; i < L.Count; i++)
		{
			_GpAdd.RemoveChild(L[i]);
			if (L[i].IsAGroup())
				ReplaceXbyOne(L[i] as MthCardGroupBase);
		}
		MthCardGroupAdd gpE = new MthCardGroupAdd();
		MthCardGroupMult gpMult = new MthCardGroupMult();
		for (int i = 0; i < L.Count; i++)
		{
			if (L[i].IsAGroup())
				gpE.Add(L[i]);
			else
			{
				// A bare x card becomes coefficient 1 when recto and -1 otherwise.
				if (L[i].m_IsRecto)
					gpE.Add(new MthCardEltNum(1, RlRuleMgr.PreferedCardType), true, false);
				else
					gpE.Add(new MthCardEltNum(-1, RlRuleMgr.PreferedCardType), true, false);
			}
		}
		gpMult.Add(new MthCardEltStr("x", RlRuleMgr.PreferedCardType));
		gpMult.Add(gpE);

		// Below board level a sum with no terms left is replaced by the product; otherwise the
		// product is added into the sum.
		if (_GpAdd.CountLevel() > MthCardBase.m_BoardLevel && _GpAdd.m_LEqtGroupElt.Count == 0)
		{
			MthCardGroupBase tmp = _GpAdd.m_Parent as MthCardGroupBase;
			tmp.ReplaceChild(_GpAdd, gpMult);
		}
		else
		{
			_GpAdd.Add(gpMult);
		}
		return true;
	}
			
	/// <summary>
	/// Only the left side is searched. Its nested sums are checked first and the side itself last,
	/// and only the first sum that qualifies is factorised. This step logs but does not append a
	/// snapshot to m_LEqt.
	/// </summary>
	static public bool TryFactorise(ref MthCardLine _Eqt)
	{
		MthCardGroupAdd Gp1 = _Eqt.m_LeftSide as MthCardGroupAdd;
		List<MthCardGroupAdd> liste = new List<MthCardGroupAdd>();
		Gp1.GetLGpAddRecursiv(ref liste);
		liste.Add(Gp1);
		for (int i = 0; i < liste.Count; i++)
		{
			if (IsFactorisable(liste[i]))
			{
				if(m_ShowSolverDebugInfo)
				{
					Debug.Log("Factorise Process : ");
					Debug.Log(_Eqt.Print());
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Replaces only the first element matching the key by absolute value: same sign gives 1,
	/// opposite sign gives -1. The loop breaks right after editing the list, so the removal does
	/// not disturb the iteration.
	/// </summary>
	static private void ReplaceXbyOne(MthCardGroupBase _Gp)
	{
		for (int i = 0; i < _Gp.m_LEqtGroupElt.Count; i++)
		{
			MthCardBase.ComparedAbsoluteValue b = _Gp.m_LEqtGroupElt[i].m_Value.CompareAbsoluteValue(MthCardBk.m_CardKey);
			if (b != MthCardBase.ComparedAbsoluteValue.DifferentValue)
			{
				_Gp.RemoveChild(_Gp.m_LEqtGroupElt[i].m_Value);
				if (b == MthCardBase.ComparedAbsoluteValue.SameSign)
					_Gp.Add(new MthCardEltNum(1, RlRuleMgr.PreferedCardType), true, false);
				if (b == MthCardBase.ComparedAbsoluteValue.OppositeSign)
					_Gp.Add(new MthCardEltNum(-1, RlRuleMgr.PreferedCardType), true, false);
				break;
			}
		}
	}

	/// <summary>
	/// True for a product that is not all numbers and has at least one element matching the key by
	/// absolute value.
	/// </summary>
	static private bool IsXN(MthCardGroupMult _gp)
	{
		if (_gp.IsFullNum())
			return false;
		bool bHaveKey = false;
		foreach (MthCardGroupBase.EqtGroupElt tmp in _gp.m_LEqtGroupElt)
		{
			if (tmp.m_Value.CompareAbsoluteValue(MthCardBk.m_CardKey) != MthCardBase.ComparedAbsoluteValue.DifferentValue)
			{
				if (!bHaveKey)
					bHaveKey = true;
			}
		}
		return bHaveKey;
	}

	//Return true if He found a Develop to do on the _Gp
	static private bool SimplifyDevelop(ref MthCardGroupBase _Gp)
	{
		// Gathers every product in the side's tree and stops at the first one CanDevelop changes,
		// because the tree has changed and the gathered list is then out of date.
		List<MthCardGroupMult> l = new List<MthCardGroupMult>();
		_Gp.GetLGpMultRecursiv(ref l);
		for (int i = 0; i < l.Count; i++)
		{
			MthCardGroupMult mutTmp = l[i];
			if (CanDevelop(ref mutTmp))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Develops a product that has a sum among its multipliers; if there are several, the last one
	/// is used. If the product also has divisors, each is applied to the sum with ApplyDiv and
	/// removed from the product, and the call ends there. Otherwise every other multiplier is
	/// applied to the sum with ApplyMult. For example, 2·(x+1) ends with only the sum left in the
	/// product. The sum's bracket is unarmored once something is multiplied into it.
	/// </summary>
	static private bool CanDevelop(ref MthCardGroupMult _GpMult)
	{
		MthCardGroupAdd MyGpAdd = null;
		List<MthCardBase> OtherDiv = new List<MthCardBase>();
		for (int i = 0; i < _GpMult.m_LEqtGroupElt.Count; i++)
		{
			if (_GpMult.m_LEqtGroupElt[i].m_Positiv && _GpMult.m_LEqtGroupElt[i].m_Value is MthCardGroupAdd)
				MyGpAdd = _GpMult.m_LEqtGroupElt[i].m_Value as MthCardGroupAdd;
			if (!_GpMult.m_LEqtGroupElt[i].m_Positiv)
				OtherDiv.Add(_GpMult.m_LEqtGroupElt[i].m_Value as MthCardBase);
		}
		if (OtherDiv.Count > 0 && MyGpAdd != null)
		{
			foreach (MthCardBase tmp in OtherDiv)
			{
				MyGpAdd.ApplyDiv(tmp);
				_GpMult.RemoveChild(tmp);
			}
			return true;
		}
		if (MyGpAdd == null)
			return false;
		// A sum standing alone in its product has nothing to develop.
		if (_GpMult.m_LEqtGroupElt.Count < 2)
			return false;

		List<MthCardBase> tmp2 = new List<MthCardBase>();
		bool done = false;
		for (int i = 0; i < _GpMult.m_LEqtGroupElt.Count; i++)
		{
			if (_GpMult.m_LEqtGroupElt[i].m_Value != MyGpAdd && _GpMult.m_LEqtGroupElt[i].m_Positiv)
			{
				MyGpAdd.ApplyMult(_GpMult.m_LEqtGroupElt[i].m_Value);
				if (MyGpAdd.m_Bracket != null)
					MyGpAdd.m_Bracket.SetArmoredStyle(false);
				tmp2.Add(_GpMult.m_LEqtGroupElt[i].m_Value);
				done = true;
			}
		}
		// Multipliers are removed only after the scan, so removing them does not shift the indices
		// the loop above is still using.
		for (int i = 0; i < tmp2.Count; i++)
			_GpMult.RemoveChild(tmp2[i]);
		return done;
	}

	/// <summary>
	/// Depth-first search that flattens the first eligible sum and returns, for example 1 + (x + 2)
	/// into 1 + x + 2. A sum is eligible when it lies below board level, its parent does not pass
	/// the MthCardGroupMult assignability test, and its bracket is either missing or not armored.
	/// Its elements are appended to the parent sum, with their parent links reset.
	/// </summary>
	static private bool SimplifyBracket(MthCardGroupBase _Card)
	{
		for (int i = 0; i < _Card.m_LEqtGroupElt.Count; i++)
		{
			if (_Card.m_LEqtGroupElt[i].m_Value.IsAGroup())
			{
				if (SimplifyBracket(_Card.m_LEqtGroupElt[i].m_Value as MthCardGroupBase))
					return true;
			}
		}

		if (_Card is MthCardGroupAdd)
		{
			MthCardGroupAdd card = _Card as MthCardGroupAdd;
			if (card.m_Bracket != null && !card.m_Bracket.IsArmored() && card.CountLevel() > MthCardBase.m_BoardLevel && !card.m_Parent.GetType().IsAssignableFrom(typeof(MthCardGroupMult)))
			{
				MthCardGroupAdd parent = card.m_Parent as MthCardGroupAdd;
				if (parent == null)
					Debug.Log("Merde");
				parent.RemoveChild(card);
				//ear to ear connection

				for (int i = 0; i < card.m_LEqtGroupElt.Count; i++)
				{
					parent.Add(card.m_LEqtGroupElt[i].m_Value);
					card.m_LEqtGroupElt[i].m_Value.m_Parent = parent;
				}

				return true;
			}



			// Same move as above, for a sum that has no bracket object at all.
			if (card.m_Bracket == null && card.CountLevel() > MthCardBase.m_BoardLevel && !card.m_Parent.GetType().IsAssignableFrom(typeof(MthCardGroupMult)))
			{
				//must kill this bracket

				MthCardGroupAdd parent = card.m_Parent as MthCardGroupAdd;
				if (parent == null)
					Debug.Log("Merde");
				//ear to ear connection
				parent.RemoveChild(card);

				for (int i = 0; i < card.m_LEqtGroupElt.Count; i++)
				{
					parent.Add(card.m_LEqtGroupElt[i].m_Value);
					card.m_LEqtGroupElt[i].m_Value.m_Parent = parent;
				}

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Looks only at the side's direct products. GetRoot splits each product into a scalar and a
	/// root of its other factors. For the first pair whose roots match, both products are replaced
	/// with (scalar sum)·root in the first one's parent. Example: 2·x + 3·x becomes 5·x.
	/// </summary>
	static private bool SimplifySideNXAddNX(ref MthCardGroupAdd _Gp)
	{
		List<MthCardGroupMult> l = new List<MthCardGroupMult>();
		_Gp.GetLGpMult(ref l);
		for (int i = 0; i < l.Count; i++)
		{
			RlRuleNXAddNX.RootScalar i_root = GetRoot(l[i]);
			for (int j = i + 1; j < l.Count; j++)
			{
				RlRuleNXAddNX.RootScalar j_root = GetRoot(l[j]);
				if (RootAreEquivalent(i_root.m_mcgm, j_root.m_mcgm) == true)
				{
					MthCardBase operation;
					float scalar1 = i_root.m_Scalar;
					float scalar2 = j_root.m_Scalar;
					float newScalar = scalar1 + scalar2;
					operation = new MthCardEltNum(newScalar, RlRuleMgr.GetPreferedCardType()); //preferedcardtype
					MthCardGroupMult replace = new MthCardGroupMult();
					replace.Add(operation);
					replace.Add(i_root.m_mcgm);
					MthCardGroupBase iGroupParent = l[i].m_Parent as MthCardGroupBase;
					MthCardGroupBase jGroupParent = l[j].m_Parent as MthCardGroupBase;
					iGroupParent.RemoveChild(l[i]);
					jGroupParent.RemoveChild(l[j]);
					// A clone is added, so the new product does not share cards with the root
					// built by GetRoot.
					iGroupParent.Add(replace.Clone());
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Removes the first factor of 1 or -1 found in any product of the side's tree, then returns.
	/// If the removed card was not recto, the first remaining multiplier or divisor is turned to
	/// carry the sign. A product reduced to one multiplier and no divisors is replaced by that card
	/// in its parent, so 3·1 becomes 3. A lone multiplier of 1 or -1 with no divisors is left as it
	/// is.
	/// </summary>
	public static bool SimplifySideKill1(ref MthCardGroupBase _Gp)
	{
		List<MthCardGroupMult> l = new List<MthCardGroupMult>();
		_Gp.GetLGpMultRecursiv(ref l);
		foreach (MthCardGroupMult gpMult in l)
		{
			List<MthCardBase> ListOfMultBaseCard = new List<MthCardBase>();
			List<MthCardBase> ListOfDivBaseCard = new List<MthCardBase>();
			for (int i = 0; i < gpMult.m_LEqtGroupElt.Count; i++)
			{
				if (gpMult.m_LEqtGroupElt[i].m_Positiv)
					ListOfMultBaseCard.Add(gpMult.m_LEqtGroupElt[i].m_Value);
				else
					ListOfDivBaseCard.Add(gpMult.m_LEqtGroupElt[i].m_Value);
			}
			// Only two outcomes apply to a multiplier of 1 or -1: with exactly two multipliers the
			// product may also collapse, and with more than two the factor is simply dropped.
			for (int i = 0; i < ListOfMultBaseCard.Count; i++)
			{
				if (ListOfMultBaseCard[i] is MthCardEltNum)
				{
					if (((MthCardEltNum)ListOfMultBaseCard[i]).m_Value == 1 || ((MthCardEltNum)ListOfMultBaseCard[i]).m_Value == -1)
					{
						bool recto = ListOfMultBaseCard[i].m_IsRecto;
						//if there is multiple element, remove it
						int bcount = ListOfMultBaseCard.Count;
						if (bcount == 2)
						{
							gpMult.RemoveChild(ListOfMultBaseCard[i]);
							ListOfMultBaseCard.RemoveAt(i);
							if (!recto)
								ListOfMultBaseCard[0].Turn();
							if (ListOfDivBaseCard.Count == 0)
							{
								MthCardGroupBase grandParent = (MthCardGroupBase)gpMult.m_Parent;
								grandParent.RemoveChild(gpMult);
								grandParent.Add(ListOfMultBaseCard[0]);
							}
							return true;
						}
						else if (bcount > 2)
						{
							gpMult.RemoveChild(ListOfMultBaseCard[i]);
							ListOfMultBaseCard.RemoveAt(i);
							if (!recto)
								ListOfMultBaseCard[0].Turn();
							return true;
						}
					}
				}
			}
			for (int i = 0; i < ListOfDivBaseCard.Count; i++)
			{
				if (ListOfDivBaseCard[i] is MthCardEltNum)
				{
					if (((MthCardEltNum)ListOfDivBaseCard[i]).m_Value == 1 || ((MthCardEltNum)ListOfDivBaseCard[i]).m_Value == -1)
					{
						//we gonna invert the sign here, so the op change.
						//If I reverse the *+1 in *-1 So We need to reverse recto prop for all others elements.
						bool recto = ListOfDivBaseCard[i].m_IsRecto;
						int divcount = ListOfDivBaseCard.Count;
						if (divcount >= 2)
						{
							gpMult.RemoveChild(ListOfDivBaseCard[i]);
							ListOfDivBaseCard.RemoveAt(i);
							if (!recto)
								ListOfDivBaseCard[0].Turn();
							return true;
						}
						else if (divcount == 1)
						{
							// With a single divisor of 1 or -1, the sign goes to the first
							// multiplier, and the product collapses if exactly one multiplier
							// remains.
							gpMult.RemoveChild(ListOfDivBaseCard[i]);
							if (!recto)
								ListOfMultBaseCard[0].Turn();
							if (ListOfMultBaseCard.Count == 1)
							{
								MthCardGroupBase _gpParent = (MthCardGroupBase)gpMult.m_Parent;
								_gpParent.RemoveChild(gpMult);
								_gpParent.Add(ListOfMultBaseCard[0]);
							}
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Recurses into every child group first, then merges this group's number cards, summed through
	/// m_ValueAsInt, into one new card. Example: 3 + x + 4 becomes x + 7. The result is true if any
	/// nested group or this group changed; a single number card is left alone.
	/// </summary>
	private static bool SimplifySideNAddN(ref MthCardGroupBase _Gp)
	{
		bool b = false;
		List<MthCardBase> l = new List<MthCardBase>();
		for (int i = 0; i < _Gp.m_LEqtGroupElt.Count; i++)
		{
			if (_Gp.m_LEqtGroupElt[i].m_Value.IsAGroup())
			{
				MthCardGroupBase gpB = _Gp.m_LEqtGroupElt[i].m_Value as MthCardGroupBase;
				if (SimplifySideNAddN(ref gpB))
					b = true;
			}
		}
		_Gp.GetLNumCard(ref l);

		int iSum = 0;

		if (l.Count > 1)
		{
			b = true;
			foreach (MthCardEltNum tmp in l)
			{
				iSum += tmp.m_ValueAsInt;
				tmp.m_Parent.RemoveChild(tmp);
			}

			MthCardEltNum Sum = new MthCardEltNum(iSum, RlRuleMgr.PreferedCardType);
			_Gp.Add(Sum);
		}

		return b;
	}

	/// <summary>
	/// Recurses into child sums first and returns on the first change. For a string card whose
	/// parent is a sum, it looks for another card equal in absolute value. Opposite signs remove
	/// both cards, as 3 + -3 does. Same signs replace both with a product of a fresh copy of the
	/// value and 2, so x + x becomes x·2. The bApply flags keep a card already handled from being
	/// paired again.
	/// </summary>
	static private bool SimplifySideXminX(MthCardGroupAdd _Gp)
	{
		List<MthCardBase> l = new List<MthCardBase>();

		_Gp.GetLCardInGroup(ref l);
		for (int i = 0; i < l.Count; i++)
		{
			if (l[i] is MthCardGroupAdd && SimplifySideXminX(l[i] as MthCardGroupAdd))
				return true;
		}

		bool[] bApply = new bool[l.Count];

		for (int i = 0; i < l.Count; i++)
		{
			if (!bApply[i] && (l[i].m_Parent is MthCardGroupAdd))
			{
				for (int j = 0; j < l.Count; j++)
				{
					if (i != j && !bApply[i] && !bApply[j] && l[i] is MthCardEltStr)
					{
						if (l[i].CompareAbsoluteValue(l[j]) == MthCardBase.ComparedAbsoluteValue.OppositeSign)
						{
							bApply[i] = true;
							bApply[j] = true;
							_Gp.RemoveChild(l[i]);
							_Gp.RemoveChild(l[j]);
							return true;
						}
						else if (l[i].CompareAbsoluteValue(l[j]) == MthCardBase.ComparedAbsoluteValue.SameSign)
						{
							bApply[i] = true;
							bApply[j] = true;
							MthCardGroupMult newGp = new MthCardGroupMult();
							if (!(l[i] is MthCardEltNum))
								newGp.Add(new MthCardEltStr(((MthCardEltStr)l[i]).m_StrValue, RlRuleMgr.PreferedCardType));
							else
								newGp.Add(new MthCardEltNum(((MthCardEltNum)l[i]).m_Value, RlRuleMgr.PreferedCardType));
							newGp.Add(new MthCardEltNum(2, RlRuleMgr.PreferedCardType));
							_Gp.Add(newGp);
							_Gp.RemoveChild(l[i]);
							_Gp.RemoveChild(l[j]);
							return true;
						}
					}
				}
			}
			bApply[i] = true;
		}
		return false;
	}

	/// <summary>
	/// Every all-number product in the side's tree is gathered up front and each is reduced by
	/// SimplifyMultNMultN. Unlike the other passes, it does not stop at the first change.
	/// </summary>
	static private bool SimplifySideNMultN(ref MthCardGroupAdd _Gp)
	{
		bool bChanged = false;
		List<MthCardGroupMult> ListGpM = new List<MthCardGroupMult>();
		_Gp.GetLGpMultRecursiv(ref ListGpM);
		for (int i = 0; i < ListGpM.Count; i++)
		{
			if (ListGpM[i].IsFullNum())
			{
				MthCardGroupMult tmp = ListGpM[i];
				if (SimplifyMultNMultN(ref tmp))
					bChanged = true;
			}
		}
		return bChanged;
	}

	/// <summary>
	/// In the first product of the side's tree where a divisor matches a multiplier by absolute
	/// value, both are removed and replaced by 1 (same sign) or -1 (opposite sign). Example: 2·x/x
	/// becomes 2·1. If only that new number is left, as with x/x, the product is replaced in its
	/// parent by a fresh card of the same value.
	/// </summary>
	static private bool SimplifySideXDivX(ref MthCardGroupAdd _Gp)
	{
		List<MthCardGroupMult> l = new List<MthCardGroupMult>();
		_Gp.GetLGpMultRecursiv(ref l);
		foreach (MthCardGroupMult gpMult in l)
		{
			List<MthCardBase> ListOfMultBaseCard = new List<MthCardBase>();
			List<MthCardBase> ListOfDivBaseCard = new List<MthCardBase>();
			for (int i = 0; i < gpMult.m_LEqtGroupElt.Count; i++)
			{
				if (gpMult.m_LEqtGroupElt[i].m_Positiv)
					ListOfMultBaseCard.Add(gpMult.m_LEqtGroupElt[i].m_Value);
				else
					ListOfDivBaseCard.Add(gpMult.m_LEqtGroupElt[i].m_Value);
			}
			for (int i = 0; i < ListOfDivBaseCard.Count; i++)
			{
				for (int j = 0; j < ListOfMultBaseCard.Count; j++)
				{
					MthCardBase.ComparedAbsoluteValue b = ListOfDivBaseCard[i].CompareAbsoluteValue(ListOfMultBaseCard[j]);
					if (b != MthCardBase.ComparedAbsoluteValue.DifferentValue)
					{
						gpMult.RemoveChild(ListOfDivBaseCard[i]);
						gpMult.RemoveChild(ListOfMultBaseCard[j]);
						float newEltVal = (b == MthCardBase.ComparedAbsoluteValue.SameSign) ? 1 : -1;
						gpMult.Add(new MthCardEltNum(newEltVal, RlRuleMgr.PreferedCardType));
						if (gpMult.m_LEqtGroupElt.Count == 1)
						{
							MthCardGroupBase grandParent = (MthCardGroupBase)gpMult.m_Parent;
							grandParent.RemoveChild(gpMult);
							grandParent.Add(new MthCardEltNum(newEltVal, RlRuleMgr.PreferedCardType));
						}
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Depth-first collection of string cards, including subclasses, whose text is "0".
	/// </summary>
	private static void LookFor0(MthCardGroupBase _gp, ref List<MthCardBase> _List)
	{
		foreach (MthCardGroupBase.EqtGroupElt tmp in _gp.m_LEqtGroupElt)
		{
			if (tmp.m_Value.IsAGroup())
				LookFor0(tmp.m_Value as MthCardGroupBase, ref _List);
			else if (tmp.m_Value is MthCardEltStr || tmp.m_Value.GetType().IsSubclassOf(typeof(MthCardEltStr)))
			{
				if ((tmp.m_Value as MthCardEltStr).m_StrValue == "0")
					_List.Add(tmp.m_Value);
			}
		}

	}

	/// <summary>
	/// Runs one x-minus-x pass on the chosen side.
	/// </summary>
	private static bool ApplyOnGroup(MthCardLine _Eqt, bool _OnLeft)
	{
		bool b = false;
		if (_OnLeft)
			b = SimplifySideXminX(_Eqt.m_LeftSide as MthCardGroupAdd);
		else
			b = SimplifySideXminX(_Eqt.m_RightSide as MthCardGroupAdd);
		return b;
	}

	/// <summary>
	/// Multiplies the integer values of the number multipliers together, and separately those of
	/// the number divisors, noting any string card on either side. It gives up if string cards
	/// appear both as multipliers and as divisors, or if neither kind has two numbers to merge.
	/// Example: 2·3·x becomes x·6. With no number divisors, sumDiv stays 1, so a divisor card of 1
	/// is appended, which the Kill1 step can remove.
	/// </summary>
	private static bool SimplifyMultNMultN(ref MthCardGroupMult _GpMult)
	{
		int sumMult = 1;
		int sumDiv = 1;
		bool MutWithX = false;
		bool DivWithX = false;
		List<MthCardBase> ListToKillMult = new List<MthCardBase>();
		List<MthCardBase> ListToKillDiv = new List<MthCardBase>();

		foreach (MthCardGroupBase.EqtGroupElt tmp in _GpMult.m_LEqtGroupElt)
		{
			if (tmp.m_Value is MthCardEltNum)
			{
				if (!tmp.m_Positiv)
				{
					sumDiv *= ((MthCardEltNum)tmp.m_Value).m_ValueAsInt;
					ListToKillDiv.Add(tmp.m_Value);
				}

				if (tmp.m_Positiv)
				{
					sumMult *= ((MthCardEltNum)tmp.m_Value).m_ValueAsInt;
					ListToKillMult.Add(tmp.m_Value);
				}

			}
			else if (tmp.m_Value is MthCardEltStr)
			{
				if (!tmp.m_Positiv)
					DivWithX = true;
				if (tmp.m_Positiv)
					MutWithX = true;
			}
		}
		if (MutWithX && DivWithX)
			return false;

		if (ListToKillMult.Count < 2 && ListToKillDiv.Count < 2)
			return false;

		if (!MutWithX)
		{
			// If the product holds more than the number multipliers, those numbers are replaced by
			// one element built by hand, with m_Positiv and m_Parent set directly rather than
			// through Add. If the product holds only those numbers, it is replaced in its parent
			// sum by their product.
			if (_GpMult.m_LEqtGroupElt.Count > ListToKillMult.Count)
			{
				foreach (MthCardBase tmp in ListToKillMult)
					_GpMult.RemoveChild(tmp);
				MthCardGroupBase.EqtGroupElt e = new MthCardGroupBase.EqtGroupElt();
				e.m_Positiv = true;
				e.m_Value = new MthCardEltNum(sumMult, RlRuleMgr.PreferedCardType);
				e.m_Value.m_Parent = _GpMult;
				_GpMult.m_LEqtGroupElt.Add(e);
			}
			else
			{
				((MthCardGroupAdd)_GpMult.m_Parent).Add(new MthCardEltNum(sumMult, RlRuleMgr.PreferedCardType));
				((MthCardGroupAdd)_GpMult.m_Parent).RemoveChild(_GpMult);
			}
		}
		if (!DivWithX)
		{
			foreach (MthCardBase tmp in ListToKillDiv)
				_GpMult.RemoveChild(tmp);
			MthCardGroupBase.EqtGroupElt e = new MthCardGroupBase.EqtGroupElt();
			e.m_Positiv = false;
			e.m_Value = new MthCardEltNum(sumDiv, RlRuleMgr.PreferedCardType);
			e.m_Value.m_Parent = _GpMult;
			_GpMult.m_LEqtGroupElt.Add(e);
		}
		return true;
	}

	/// <summary>
	/// Computes each product's signed integer coefficient: the product of its number values,
	/// negated once for each number or string card that is not recto. For example, 2·x and 3·x give
	/// 5. If the first product has non-number string cards, both products are replaced by clones of
	/// those cards times the total. Otherwise both are replaced by a new sum holding only the
	/// total. It returns true even when neither parent is a sum and nothing is changed.
	/// </summary>
	public static bool NXAddNX(MthCardGroupMult _Gp1, MthCardGroupMult _Gp2)
	{
		int sumGp1 = 1;
		foreach (MthCardGroupBase.EqtGroupElt tmp in _Gp1.m_LEqtGroupElt)
		{
			if (tmp.m_Value is MthCardEltNum)
			{
				sumGp1 *= ((MthCardEltNum)tmp.m_Value).m_ValueAsInt;
				if (!tmp.m_Value.m_IsRecto)
					sumGp1 *= -1;
			}
			if (tmp.m_Value is MthCardEltStr && !tmp.m_Value.m_IsRecto)
			{
				sumGp1 *= -1;
			}
		}
		
		int sumGp2 = 1;
		foreach (MthCardGroupBase.EqtGroupElt tmp in _Gp2.m_LEqtGroupElt)
		{
			if (tmp.m_Value is MthCardEltNum)
			{
				sumGp2 *= ((MthCardEltNum)tmp.m_Value).m_ValueAsInt;
				if (!tmp.m_Value.m_IsRecto)
					sumGp2 *= -1;
			}
			if (tmp.m_Value is MthCardEltStr && !tmp.m_Value.m_IsRecto)
			{
				sumGp2 *= -1;
			}
		}

		int totalSum = sumGp1 + sumGp2;

		MthCardGroupAdd Gp = null;
		if (_Gp1.m_Parent is MthCardGroupAdd)
		{
			Gp = _Gp1.m_Parent as MthCardGroupAdd;
		}
		else if (_Gp2.m_Parent is MthCardGroupAdd)
		{
			Gp = _Gp2.m_Parent as MthCardGroupAdd;
		}

		if (Gp != null)
		{
			MthCardGroupMult newEltMult = new MthCardGroupMult();
			bool b = true;
			for (int i = 0; i < _Gp1.m_LEqtGroupElt.Count; i++)
			{
				if (_Gp1.m_LEqtGroupElt[i].m_Value is MthCardEltStr && !(_Gp1.m_LEqtGroupElt[i].m_Value is MthCardEltNum))
				{
					newEltMult.Add(_Gp1.m_LEqtGroupElt[i].m_Value.Clone(), _Gp1.m_LEqtGroupElt[i].m_Positiv, false);
					b = false;
				}
			}
			if (!b)
			{
				newEltMult.Add(new MthCardEltNum(totalSum, RlRuleMgr.PreferedCardType));
				Gp.RemoveChild(_Gp1 as MthCardBase);
				Gp.RemoveChild(_Gp2 as MthCardBase);
				Gp.Add(newEltMult);
			}
			else
			{
				Gp.RemoveChild(_Gp1 as MthCardBase);
				Gp.RemoveChild(_Gp2 as MthCardBase);
				MthCardGroupAdd gp0 = new MthCardGroupAdd();
				gp0.Add(new MthCardEltNum(totalSum, RlRuleMgr.PreferedCardType));
				Gp.Add(gp0);
			}

		}
		return true;
	}
	/// <summary>
	/// For products with more than two elements, merges all number multipliers into one card;
	/// divisors are not touched. Example: 2·x·3 becomes x·6, while 1·x·1 becomes x because a total
	/// of 1 is not added back.
	/// </summary>
	static void SimplifyMultNXAddNX(MthCardGroupMult _GpMult)
	{
		if (_GpMult.m_LEqtGroupElt.Count > 2)
		{
			int totalSum = 1;
			List<MthCardBase> ListToKillMult = new List<MthCardBase>();
	
			foreach (MthCardGroupBase.EqtGroupElt tmp in _GpMult.m_LEqtGroupElt)
			{
				if (tmp.m_Value is MthCardEltNum && tmp.m_Positiv)
				{
					totalSum *= ((MthCardEltNum)tmp.m_Value).m_ValueAsInt;
					ListToKillMult.Add(tmp.m_Value);
				}
			}
			foreach (MthCardBase tmp in ListToKillMult)
			{
				_GpMult.RemoveChild(tmp);
			}
			if(totalSum != 1)
				_GpMult.Add(new MthCardEltNum(totalSum, RlRuleMgr.PreferedCardType));
		}
	}

	/// <summary>
	/// Splits a product into a scalar and a root. Divisors and non-number cards are cloned into the
	/// root with their flags; any that are not recto are turned and the scalar is negated. Number
	/// multipliers multiply the scalar by their value. Example: 3 times a turned x multiplies the
	/// scalar by 3 and by -1, with root x. A source that is not a product comes back with only
	/// m_mcb set.
	/// </summary>
	private static RlRuleNXAddNX.RootScalar GetRoot(MthCardBase _src)
	{
		RlRuleNXAddNX.RootScalar ret = new RlRuleNXAddNX.RootScalar();
		ret.m_mcb = _src;
		if (_src is MthCardGroupMult)
		{
			MthCardGroupMult srcGp = (MthCardGroupMult)_src;
			for (int i = 0; i < srcGp.m_LEqtGroupElt.Count; ++i)
			{
				if (false == srcGp.m_LEqtGroupElt[i].m_Positiv || false == srcGp.m_LEqtGroupElt[i].m_Value is MthCardEltNum)
				{
					MthCardBase newSrcMthCardBase = srcGp.m_LEqtGroupElt[i].m_Value.Clone();
					ret.m_mcgm.Add(newSrcMthCardBase, srcGp.m_LEqtGroupElt[i].m_Positiv, false);
					if (!srcGp.m_LEqtGroupElt[i].m_Value.m_IsRecto)
					{
						newSrcMthCardBase.Turn();
						ret.m_Scalar *= -1;
					}
				}
				else
				{
					ret.m_Scalar *= ((MthCardEltNum)srcGp.m_LEqtGroupElt[i].m_Value).m_Value;
				}
			}
			return ret;
		}
		return ret;
	}

	/// <summary>
	/// Matches the two roots as multisets. They must have the same non-zero element count, and each
	/// element of the first must pair with a distinct, still unused element of the second. So x·y
	/// matches y·x, but an empty root never matches.
	/// </summary>
	private static bool RootAreEquivalent(MthCardGroupMult _mcgm1, MthCardGroupMult _mcgm2)
	{
		if (_mcgm1.m_LEqtGroupElt.Count != _mcgm2.m_LEqtGroupElt.Count || _mcgm1.m_LEqtGroupElt.Count == 0)
		{
			return false;
		}
		bool[] eqtGpElt = new bool[_mcgm1.m_LEqtGroupElt.Count];
		for (int k = 0; k < eqtGpElt.Length; ++k)
		{
			eqtGpElt[k] = false;
		}
		for (int i = 0; i < _mcgm1.m_LEqtGroupElt.Count; ++i)
		{
			bool b = false;
			int j;
			for (j = 0; j < _mcgm2.m_LEqtGroupElt.Count; ++j)
			{
				if (false == eqtGpElt[j] && MemberAreEquivalent(_mcgm1.m_LEqtGroupElt[i], _mcgm2.m_LEqtGroupElt[j]))
				{
					b = true;
					eqtGpElt[j] = true;
					break;
				}
			}
			if (false == b)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Two elements match when they have the same multiply or divide flag and IsSameValue holds for
	/// their values.
	/// </summary>
	private static bool MemberAreEquivalent(MthCardGroupBase.EqtGroupElt ege1, MthCardGroupBase.EqtGroupElt ege2)
	{
		if (ege1.m_Positiv != ege2.m_Positiv)
		{
			return false;
		}

		if (ege1.m_Value.IsSameValue(ege2.m_Value))
		{
			return true;
		}

		return false;
}
}
