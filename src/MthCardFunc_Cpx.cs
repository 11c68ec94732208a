using System.Collections.Generic;

public class MthCardFunc_Cpx
{
	public MthCardFunc_Cpx()
	{
	}

	/// <summary>
	/// Tries to match every term of _src against a distinct, not yet used term of _grp with a
	/// compatible sign. LFound is shared across calls, so a term of _grp claimed by one match is
	/// never reused. A term claimed before a later term fails stays marked true even though this
	/// call returns false and adds nothing.
	/// </summary>
	public static bool FindInGroup_LL(ref List<List<MthCardBase>> LLCard, ref List<bool> LInvertMult, ref List<bool> LFound, MthCardGroupBase _grp, MthCardGroupBase _src, bool _SameSign)
	{
		List<MthCardBase> list = new List<MthCardBase>();
		foreach (MthCardGroupBase.EqtGroupElt elt in _src.m_LEqtGroupElt)
		{
			MthCardBase m_Value = elt.m_Value;
			// With _SameSign true a source term must match a group term of equal sign; with false
			// every sign is flipped, and the match is recorded with LInvertMult set.
			bool flag = elt.m_Positiv == _SameSign;
			bool flag2 = false;
			for (int i = 0; i < _grp.m_LEqtGroupElt.Count; i++)
			{
				if (!LFound[i])
				{
					MthCardGroupBase.EqtGroupElt eqtGroupElt = _grp.m_LEqtGroupElt[i];
					bool m_Positiv = eqtGroupElt.m_Positiv;
					MthCardBase m_Value2 = eqtGroupElt.m_Value;
					bool flag3 = m_Positiv == flag;
					if (m_Value.IsIdentic(m_Value2) && flag3)
					{
						LFound[i] = true;
						list.Add(m_Value2);
						flag2 = true;
						break;
					}
				}
			}
			if (!flag2)
			{
				return false;
			}
		}
		// An empty _src matches trivially, so this adds an empty list and returns true.
		LLCard.Add(list);
		LInvertMult.Add(!_SameSign);
		return true;
	}

	/// <summary>
	/// Counts how many disjoint copies of _src occur in _grp. For a product the flipped-sign match
	/// is also tried on each pass, and the loop goes on while either search succeeds.
	/// </summary>
	public static int FindInGroup(ref List<List<MthCardBase>> LLCard, ref List<bool> LInvertMult, MthCardGroupBase _grp, MthCardGroupBase _src)
	{
		List<bool> list = new List<bool>();
		for (int i = 0; i < _grp.m_LEqtGroupElt.Count; i++)
		{
			list.Add(false);
		}
		bool flag = true;
		int num = 0;
		// If _src has no terms, each pass succeeds without marking anything, so this never stops.
		while (flag)
		{
			flag = MthCardFunc_Cpx.FindInGroup_LL(ref LLCard, ref LInvertMult, ref list, _grp, _src, true);
			if (flag)
			{
				num++;
			}
			if (_grp is MthCardGroupMult)
			{
				bool flag2 = MthCardFunc_Cpx.FindInGroup_LL(ref LLCard, ref LInvertMult, ref list, _grp, _src, false);
				if (flag2)
				{
					num++;
				}
				flag = flag || flag2;
			}
		}
		return num;
	}

	/// <summary>
	/// Only searches a group of the same kind as the complex card's value, a sum inside a sum or a
	/// product inside a product. Any other pairing adds nothing.
	/// </summary>
	private static void FindCpxCard_L0(ref List<List<MthCardBase>> LLCard, ref List<bool> LInvertMult, MthCardGroupBase _mcgb, MthCardEltCpx _src)
	{
		MthCardBase m_CardValue = _src.m_CardValue;
		MthCardGroupBase mthCardGroupBase;
		if ((mthCardGroupBase = m_CardValue as MthCardGroupBase) == null)
		{
			return;
		}
		if (mthCardGroupBase is MthCardGroupAdd)
		{
			MthCardGroupAdd mthCardGroupAdd;
			if ((mthCardGroupAdd = _mcgb as MthCardGroupAdd) == null)
			{
				return;
			}
			MthCardFunc_Cpx.FindInGroup(ref LLCard, ref LInvertMult, mthCardGroupAdd, mthCardGroupBase);
		}
		if (mthCardGroupBase is MthCardGroupMult)
		{
			MthCardGroupMult mthCardGroupMult;
			if ((mthCardGroupMult = _mcgb as MthCardGroupMult) == null)
			{
				return;
			}
			MthCardFunc_Cpx.FindInGroup(ref LLCard, ref LInvertMult, mthCardGroupMult, mthCardGroupBase);
		}
	}

	/// <summary>
	/// Walks the whole subtree of _mcgb depth-first, collecting matches at every nested group level
	/// into the same output lists.
	/// </summary>
	public static void FindCpxCard_recursiv(ref List<List<MthCardBase>> LLCard, ref List<bool> LInvertMult, MthCardGroupBase _mcgb, MthCardEltCpx _src)
	{
		MthCardFunc_Cpx.FindCpxCard_L0(ref LLCard, ref LInvertMult, _mcgb, _src);
		int i = 0;
		int count = _mcgb.m_LEqtGroupElt.Count;
		while (i < count)
		{
			MthCardGroupBase.EqtGroupElt eqtGroupElt = _mcgb.m_LEqtGroupElt[i];
			MthCardGroupBase mthCardGroupBase;
			if ((mthCardGroupBase = eqtGroupElt.m_Value as MthCardGroupBase) != null)
			{
				MthCardFunc_Cpx.FindCpxCard_recursiv(ref LLCard, ref LInvertMult, mthCardGroupBase, _src);
			}
			i++;
		}
	}
}
