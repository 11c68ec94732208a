/*
 * Finds disjoint occurrences of a compound card's terms inside an expression tree.
 * FindCpxCard_recursiv visits a group and then every nested subgroup. At each level FindCpxCard_L0
 * requires the group kind to match: a sum is searched only in sums and a product only in products.
 * FindInGroup then calls FindInGroup_LL pass after pass, and the passes share one LFound list so a
 * grp element is claimed at most once. Each successful pass appends the matched cards to LLCard
 * and a flag to LInvertMult.
 */
using System.Collections.Generic;

public class MthCardFunc_Cpx
{
	public MthCardFunc_Cpx()
	{
	}

	/// <summary>
	/// Each src element must pair with an unclaimed grp element that is identic and whose sign
	/// equals wantedPositiv. When _SameSign is true that sign is the src element's own sign;
	/// otherwise it is flipped, so "+a" seeks "-a". The method returns false on the first src
	/// element with no partner, and LFound entries set earlier in that pass stay true.
	/// </summary>
	public static bool FindInGroup_LL(ref List<List<MthCardBase>> LLCard, ref List<bool> LInvertMult, ref List<bool> LFound, MthCardGroupBase _grp, MthCardGroupBase _src, bool _SameSign)
	{
		List<MthCardBase> matchedCards = new List<MthCardBase>();
		foreach (MthCardGroupBase.EqtGroupElt elt in _src.m_LEqtGroupElt)
		{
			MthCardBase srcValue = elt.m_Value;
			bool wantedPositiv = elt.m_Positiv == _SameSign;
			bool found = false;
			for (int i = 0; i < _grp.m_LEqtGroupElt.Count; i++)
			{
				// Because LFound is shared across calls, a grp element matched by one copy is
				// skipped by every later pass.
				if (!LFound[i])
				{
					MthCardGroupBase.EqtGroupElt eqtGroupElt = _grp.m_LEqtGroupElt[i];
					MthCardBase grpValue = eqtGroupElt.m_Value;
					if (srcValue.IsIdentic(grpValue) && eqtGroupElt.m_Positiv == wantedPositiv)
					{
						LFound[i] = true;
						matchedCards.Add(grpValue);
						found = true;
						break;
					}
				}
			}
			if (!found)
			{
				return false;
			}
		}
		// The lists are appended together and only on a full match, so LLCard[k] pairs with
		// LInvertMult[k], and the flag is true for a flipped-sign match.
		LLCard.Add(matchedCards);
		LInvertMult.Add(!_SameSign);
		return true;
	}

	/// <summary>
	/// Counts how many disjoint copies of _src occur in _grp. For a product the flipped-sign match
	/// is also tried on each pass, and the loop goes on while either search succeeds.
	/// </summary>
	public static int FindInGroup(ref List<List<MthCardBase>> LLCard, ref List<bool> LInvertMult, MthCardGroupBase _grp, MthCardGroupBase _src)
	{
		// There is one flag per grp element, and all start unclaimed.
		List<bool> LFound = new List<bool>();
		for (int i = 0; i < _grp.m_LEqtGroupElt.Count; i++)
		{
			LFound.Add(false);
		}
		bool found = true;
		int foundCount = 0;
		// Example: in the sum "a + b + a + b" with src "a + b", two passes succeed and the third
		// fails, so the method returns 2.
		while (found)
		{
			found = MthCardFunc_Cpx.FindInGroup_LL(ref LLCard, ref LInvertMult, ref LFound, _grp, _src, true);
			if (found)
			{
				foundCount++;
			}
			// For a product both sign variants are tried in each pass, each success is counted,
			// and the loop goes on if either succeeded.
			if (_grp is MthCardGroupMult)
			{
				bool foundInverted = MthCardFunc_Cpx.FindInGroup_LL(ref LLCard, ref LInvertMult, ref LFound, _grp, _src, false);
				if (foundInverted)
				{
					foundCount++;
				}
				found = found || foundInverted;
			}
		}
		return foundCount;
	}

	/// <summary>
	/// Nothing is recorded when the compound's value is not a group or the group kinds differ.
	/// FindInGroup's count is discarded here, so results come back only through the two lists.
	/// </summary>
	private static void FindCpxCard_L0(ref List<List<MthCardBase>> LLCard, ref List<bool> LInvertMult, MthCardGroupBase _mcgb, MthCardEltCpx _src)
	{
		MthCardGroupBase cpxGroup;
		if ((cpxGroup = _src.m_CardValue as MthCardGroupBase) == null)
		{
			return;
		}
		if (cpxGroup is MthCardGroupAdd)
		{
			MthCardGroupAdd mthCardGroupAdd;
			if ((mthCardGroupAdd = _mcgb as MthCardGroupAdd) == null)
			{
				return;
			}
			MthCardFunc_Cpx.FindInGroup(ref LLCard, ref LInvertMult, mthCardGroupAdd, cpxGroup);
		}
		if (cpxGroup is MthCardGroupMult)
		{
			MthCardGroupMult mthCardGroupMult;
			if ((mthCardGroupMult = _mcgb as MthCardGroupMult) == null)
			{
				return;
			}
			MthCardFunc_Cpx.FindInGroup(ref LLCard, ref LInvertMult, mthCardGroupMult, cpxGroup);
		}
	}

	/// <summary>
	/// The current level is searched before its direct child groups, depth-first. The count is read
	/// once before the loop.
	/// </summary>
	public static void FindCpxCard_recursiv(ref List<List<MthCardBase>> LLCard, ref List<bool> LInvertMult, MthCardGroupBase _mcgb, MthCardEltCpx _src)
	{
		MthCardFunc_Cpx.FindCpxCard_L0(ref LLCard, ref LInvertMult, _mcgb, _src);
		int i = 0;
		int count = _mcgb.m_LEqtGroupElt.Count;
		while (i < count)
		{
			MthCardGroupBase subGroup;
			if ((subGroup = _mcgb.m_LEqtGroupElt[i].m_Value as MthCardGroupBase) != null)
			{
				MthCardFunc_Cpx.FindCpxCard_recursiv(ref LLCard, ref LInvertMult, subGroup, _src);
			}
			i++;
		}
	}
}
