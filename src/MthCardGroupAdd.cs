/*
 * A sum card whose terms are kept in m_LEqtGroupElt, each with a sign flag m_Positiv. DrawCard
 * builds a bubble bracket, draws the children and puts a plus or minus texture in each gap between
 * neighbouring terms, and ComputeLocal lays the terms out left to right. CompareAbsoluteValue
 * tests whether the sum equals, or is the negation of, an element or another sum. Other methods
 * rewrite the sum in place: folding numbers, cancelling pairs, dropping zeros and spreading
 * multiplication or division over its terms. The clone variants copy the term tree and point each
 * cloned value's m_Parent at the new sum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MthCardGroupAdd : MthCardGroupBase
{
	public static string m_AddSign = " + ";

	public static string m_SubSign = " - ";

	public MthCardFunc_Bracket.Bracket m_Bracket;

	/// <summary>
	/// m_ZoomChildren scales both the children and the border padding in ComputeLocal, and m_Border
	/// is the unscaled gap.
	/// </summary>
	public float m_ZoomChildren = 0.9f;

	public float m_Border = 40f;

	public bool m_FreezeBubbleAnim;

	/// <summary>
	/// m_SrcMcga holds the sum a drag copy was made from; CloneFromCardDrag clears it.
	/// </summary>
	public MthCardGroupAdd m_SrcMcga;

	/// <summary>
	/// The armored style applies only when the sum sits directly in a product and has at least two
	/// terms, as in a*(b+c).
	/// </summary>
	public bool BubbleBracketHasArmorConfig()
	{
		return m_Parent != null && m_Parent is MthCardGroupMult && m_LEqtGroupElt.Count > 1;
	}

	/// <summary>
	/// Simplifiable sums never get a bracket. The bracket is created once and reused, and its
	/// freeze flag, bounds and color are applied again on every draw.
	/// </summary>
	private void ComputeBubbleBracket()
	{
		if (m_CanSimplify)
		{
			return;
		}
		bool isArmoredStyle = BubbleBracketHasArmorConfig();
		if (m_Bracket == null && !m_CanSimplify)
		{
			m_Bracket = new MthCardFunc_Bracket.Bracket(this);
			m_Bracket.SetArmoredStyle(isArmoredStyle);
		}
		m_Bracket.m_FreezeBubbleAnim = m_FreezeBubbleAnim;
		m_Bracket.m_DoUpdateDisplay = true;
		MthCardFunc_Bracket instance = MthCardFunc_Bracket.GetInstance();
		instance.CheckAddBracket(m_Bracket);
		Color color = m_Color;
		if (!m_ShowCard)
		{
			color.a = 0f;
		}
		m_Bracket.SetParams(m_WG2, color);
		instance.StartTextureFading(m_Bracket, isArmoredStyle, false);
		// After fading starts, the style is set again if the bracket's armored state differs from
		// the computed one.
		if (m_Bracket.IsArmored() != isArmoredStyle)
		{
			m_Bracket.SetArmoredStyle(isArmoredStyle);
		}
	}

	/// <summary>
	/// Each element is cloned and its value reparented to the new sum; m_Bracket is not assigned
	/// here.
	/// </summary>
	public override MthCardBase Clone()
	{
		MthCardGroupAdd mthCardGroupAdd = new MthCardGroupAdd();
		mthCardGroupAdd.CopyGraphicInfo(this);
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			MthCardGroupBase.EqtGroupElt cloneElt = elt.Clone();
			cloneElt.m_Value.m_Parent = mthCardGroupAdd;
			mthCardGroupAdd.m_LEqtGroupElt.Add(cloneElt);
		}
		return mthCardGroupAdd;
	}

	protected override void FreezeBubbleAnimRecursive(bool _DoFreeze)
	{
		m_FreezeBubbleAnim = _DoFreeze;
		base.FreezeBubbleAnimRecursive(_DoFreeze);
	}

	/// <summary>
	/// The drag copy gets a fresh bracket that is forced armored if the source bracket was armored
	/// or forced, so the dragged card keeps the source's look. Bubble animation is frozen through
	/// the whole copied tree.
	/// </summary>
	public override MthCardBase CloneToCardDrag()
	{
		MthCardGroupAdd mthCardGroupAdd = (MthCardGroupAdd)Clone();
		if (m_Bracket != null)
		{
			mthCardGroupAdd.m_Bracket = new MthCardFunc_Bracket.Bracket(mthCardGroupAdd);
			mthCardGroupAdd.m_Bracket.m_ForceArmoredStyle = m_Bracket.m_ForceArmoredStyle || m_Bracket.IsArmored();
		}
		mthCardGroupAdd.m_SrcMcga = this;
		mthCardGroupAdd.FreezeBubbleAnimRecursive(true);
		return mthCardGroupAdd;
	}

	/// <summary>
	/// This reverses CloneToCardDrag: forced style off, source link cleared and animation unfrozen.
	/// </summary>
	public override MthCardBase CloneFromCardDrag()
	{
		MthCardGroupAdd mthCardGroupAdd = (MthCardGroupAdd)Clone();
		if (m_Bracket != null)
		{
			mthCardGroupAdd.m_Bracket = new MthCardFunc_Bracket.Bracket(mthCardGroupAdd);
			mthCardGroupAdd.m_Bracket.m_ForceArmoredStyle = false;
		}
		mthCardGroupAdd.m_SrcMcga = null;
		mthCardGroupAdd.FreezeBubbleAnimRecursive(false);
		return mthCardGroupAdd;
	}

	public override void Turn()
	{
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			elt.m_Value.Turn();
		}
	}

	public bool HasBracket()
	{
		return m_Bracket != null;
	}

	public override void DrawCardOnly()
	{
		DrawCard();
	}

	/// <summary>
	/// Order matters: the bracket is computed before the children draw, the bracket is drawn after
	/// them, and the signs are drawn last so they sit on top in immediate-mode GUI.
	/// </summary>
	public override void DrawCard()
	{
		if (!m_ShowCard)
		{
			return;
		}
		ComputeBubbleBracket();
		base.DrawCard();
		if (m_Bracket != null && m_Bracket.m_DoUpdateDisplay)
		{
			MthCardFunc_Bracket instance = MthCardFunc_Bracket.GetInstance();
			instance.DrawBracket(m_Bracket);
		}
		DrawAllSign();
	}

	/// <summary>
	/// The sign sits between term i and term i+1 and comes from the right term's flag, scaled by
	/// the right term's zoom. It is centred in the gap horizontally and on the right term
	/// vertically. Example: a left term at x=100 with width 50 and a right term at x=170 put the
	/// centre at 160.
	/// </summary>
	private void DrawOneSign(int i)
	{
		Rect rect = default(Rect);
		MthCardBase leftValue = m_LEqtGroupElt[i].m_Value;
		MthCardBase rightValue = m_LEqtGroupElt[i + 1].m_Value;
		Texture2D signTexture = MthCardBk.m_TexButtonPlus;
		if (!m_LEqtGroupElt[i + 1].m_Positiv)
		{
			signTexture = MthCardBk.m_TexButtonMinus;
		}
		Vector2 signZoom = rightValue.m_ZG2 * m_ZoomSignFactor;
		rect.width = signTexture.width * signZoom.x;
		rect.height = signTexture.height * signZoom.y;
		rect.x = (rightValue.m_WG2.x + (leftValue.m_WG2.x + leftValue.m_WG2.width)) / 2f - rect.width / 2f;
		rect.y = rightValue.m_WG2.y + rightValue.m_WG2.height / 2f - rect.height / 2f;
		GUI.DrawTexture(GUIUtil.AdaptToScreenR(rect), signTexture);
	}

	/// <summary>
	/// Only the gaps between terms get a sign, so the first term's flag is not drawn here. Black
	/// means no color override, and GUI.color is restored afterwards.
	/// </summary>
	public void DrawAllSign()
	{
		Color previousColor = GUI.color;
		if (m_SignColor != Color.black)
		{
			GUI.color = m_SignColor;
		}
		for (int i = 0; i < m_LEqtGroupElt.Count - 1; i++)
		{
			DrawOneSign(i);
		}
		if (m_SignColor != Color.black)
		{
			GUI.color = previousColor;
		}
	}

	public override bool IsSameValue(MthCardBase _src)
	{
		return CompareAbsoluteValue(_src) == MthCardBase.ComparedAbsoluteValue.SameSign;
	}

	public override bool IsOppositeValue(MthCardBase _src)
	{
		return CompareAbsoluteValue(_src) == MthCardBase.ComparedAbsoluteValue.OppositeSign;
	}

	/// <summary>
	/// Compares a sum to a single element. Zero terms are ignored; more than one nonzero term means
	/// different. The count flipCount gathers one flip for an opposite-valued match and one for a
	/// negative term, so an even count gives same sign. Example: the sum "0 - x" against x gives
	/// flipCount = 1, so opposite.
	/// </summary>
	public MthCardBase.ComparedAbsoluteValue CompareAbsoluteValue_LL(MthCardEltStr _src)
	{
		int flipCount = 0;
		bool foundNonZero = false;
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			bool isZero = false;
			MthCardBase term;
			if ((term = elt.m_Value) is MthCardEltNum)
			{
				MthCardEltNum mthCardEltNum = (MthCardEltNum)term;
				if (mthCardEltNum.Is0())
				{
					isZero = true;
				}
			}
			if (isZero)
			{
				continue;
			}
			if (foundNonZero)
			{
				return MthCardBase.ComparedAbsoluteValue.DifferentValue;
			}
			foundNonZero = true;
			MthCardBase.ComparedAbsoluteValue comparedAbsoluteValue = elt.m_Value.CompareAbsoluteValue(_src);
			if (comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.DifferentValue)
			{
				return MthCardBase.ComparedAbsoluteValue.DifferentValue;
			}
			if (comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.OppositeSign)
			{
				flipCount++;
			}
			if (!elt.m_Positiv)
			{
				flipCount++;
			}
		}
		if (!foundNonZero)
		{
			// When every term is zero, the sum matches src only if src is the number zero.
			return (_src is MthCardEltNum && ((MthCardEltNum)_src).Is0()) ? MthCardBase.ComparedAbsoluteValue.SameSign : MthCardBase.ComparedAbsoluteValue.DifferentValue;
		}
		if (flipCount % 2 == 0)
		{
			return MthCardBase.ComparedAbsoluteValue.SameSign;
		}
		return MthCardBase.ComparedAbsoluteValue.OppositeSign;
	}

	/// <summary>
	/// Every nonzero term of _src must pair with a distinct unused term of this one. For SameSign a
	/// pair either compares same with equal flags or compares opposite with differing flags; for
	/// OppositeSign the rule is reversed. Leftover terms in this sum are allowed, which is why the
	/// caller checks both directions. Example: "a - b" against "b - a" in OppositeSign mode pairs
	/// +b with -b and -a with +a. On success it returns the mode that was asked for.
	/// </summary>
	public MthCardBase.ComparedAbsoluteValue CompareAbsoluteValue_LL(MthCardGroupAdd _src, MthCardBase.ComparedAbsoluteValue _SearchSameSign)
	{
		List<bool> used = new List<bool>();
		for (int i = 0; i < m_LEqtGroupElt.Count; i++)
		{
			used.Add(false);
		}
		bool found = false;
		foreach (MthCardGroupBase.EqtGroupElt elt in _src.m_LEqtGroupElt)
		{
			if (elt.m_Value is MthCardEltNum && ((MthCardEltNum)elt.m_Value).Is0())
			{
				continue;
			}
			found = false;
			for (int j = 0; j < m_LEqtGroupElt.Count; j++)
			{
				if (used[j])
				{
					continue;
				}
				MthCardGroupBase.EqtGroupElt eqtGroupElt = m_LEqtGroupElt[j];
				MthCardBase.ComparedAbsoluteValue comparedAbsoluteValue = elt.m_Value.CompareAbsoluteValue(eqtGroupElt.m_Value);
				if ((_SearchSameSign != MthCardBase.ComparedAbsoluteValue.SameSign) ? ((comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.OppositeSign && elt.m_Positiv == eqtGroupElt.m_Positiv) || (comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.SameSign && elt.m_Positiv != eqtGroupElt.m_Positiv)) : ((comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.OppositeSign && elt.m_Positiv != eqtGroupElt.m_Positiv) || (comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.SameSign && elt.m_Positiv == eqtGroupElt.m_Positiv)))
				{
					found = true;
					used[j] = true;
					break;
				}
			}
			if (!found)
			{
				return MthCardBase.ComparedAbsoluteValue.DifferentValue;
			}
		}
		return _SearchSameSign;
	}

	/// <summary>
	/// Single elements go to the one-term comparison, and compounds are unwrapped to their value.
	/// Two sums count as equal only when each contains the other under the same relation, so "a +
	/// b" against "b + a" gives SameSign. Any other card kind is DifferentValue.
	/// </summary>
	public override MthCardBase.ComparedAbsoluteValue CompareAbsoluteValue(MthCardBase _src)
	{
		if (_src is MthCardEltStr || _src is MthCardEltNum)
		{
			return CompareAbsoluteValue_LL((MthCardEltStr)_src);
		}
		if (_src is MthCardEltCpx)
		{
			return CompareAbsoluteValue(((MthCardEltCpx)_src).m_CardValue);
		}
		MthCardGroupAdd mthCardGroupAdd;
		if ((mthCardGroupAdd = _src as MthCardGroupAdd) == null)
		{
			return MthCardBase.ComparedAbsoluteValue.DifferentValue;
		}
		MthCardBase.ComparedAbsoluteValue srcInThis = CompareAbsoluteValue_LL(mthCardGroupAdd, MthCardBase.ComparedAbsoluteValue.SameSign);
		MthCardBase.ComparedAbsoluteValue thisInSrc = mthCardGroupAdd.CompareAbsoluteValue_LL(this, MthCardBase.ComparedAbsoluteValue.SameSign);
		if (srcInThis == MthCardBase.ComparedAbsoluteValue.SameSign && thisInSrc == MthCardBase.ComparedAbsoluteValue.SameSign)
		{
			return MthCardBase.ComparedAbsoluteValue.SameSign;
		}
		srcInThis = CompareAbsoluteValue_LL(mthCardGroupAdd, MthCardBase.ComparedAbsoluteValue.OppositeSign);
		thisInSrc = mthCardGroupAdd.CompareAbsoluteValue_LL(this, MthCardBase.ComparedAbsoluteValue.OppositeSign);
		if (srcInThis == MthCardBase.ComparedAbsoluteValue.OppositeSign && thisInSrc == MthCardBase.ComparedAbsoluteValue.OppositeSign)
		{
			return MthCardBase.ComparedAbsoluteValue.OppositeSign;
		}
		return MthCardBase.ComparedAbsoluteValue.DifferentValue;
	}

	/// <summary>
	/// Children fold their numbers first, so nested sums are simplified before this one.
	/// </summary>
	public override void ComputeNumbers()
	{
		int count = m_LEqtGroupElt.Count;
		for (int i = 0; i < count; i++)
		{
			m_LEqtGroupElt[i].m_Value.ComputeNumbers();
		}
		ComputeNumbers_NoRecursion();
	}

	/// <summary>
	/// All numeric terms are removed and replaced by one appended term holding |total| with total's
	/// sign, typed from the last number seen. Example: "3 + x - 5" becomes "x - 2", with the number
	/// moved to the end. A zero total drops the numbers entirely.
	/// </summary>
	public void ComputeNumbers_NoRecursion()
	{
		List<int> numIndexes = new List<int>();
		float total = 0f;
		MthCardPto.CardType cardType = MthCardPto.CardType.Pokemon;
		int count = m_LEqtGroupElt.Count;
		for (int i = 0; i < count; i++)
		{
			MthCardGroupBase.EqtGroupElt eqtGroupElt = m_LEqtGroupElt[i];
			if (eqtGroupElt.m_Value is MthCardEltNum)
			{
				cardType = ((MthCardEltNum)eqtGroupElt.m_Value).m_CardType;
				numIndexes.Add(i);
				float termValue = ((MthCardEltNum)eqtGroupElt.m_Value).m_Value;
				if (!eqtGroupElt.m_Positiv)
				{
					termValue = 0f - termValue;
				}
				total += termValue;
			}
		}
		// Removing from the highest index down keeps the earlier stored indexes valid.
		for (int i = numIndexes.Count - 1; i >= 0; i--)
		{
			m_LEqtGroupElt.RemoveAt(numIndexes[i]);
		}
		if (total != 0f)
		{
			MthCardGroupBase.EqtGroupElt totalElt = new MthCardGroupBase.EqtGroupElt();
			totalElt.m_Value = new MthCardEltNum(Math.Abs(total), cardType);
			totalElt.m_Positiv = total > 0f;
			m_LEqtGroupElt.Add(totalElt);
		}
	}

	/// <summary>
	/// Each term's value is negated in place while its sign flag is kept, and the same instance is
	/// returned, not a copy.
	/// </summary>
	public override MthCardBase Negate()
	{
		int count = m_LEqtGroupElt.Count;
		for (int i = 0; i < count; i++)
		{
			MthCardGroupBase.EqtGroupElt eqtGroupElt = m_LEqtGroupElt[i];
			eqtGroupElt.m_Value = eqtGroupElt.m_Value.Negate();
		}
		return this;
	}

	/// <summary>
	/// The method finds the first numeric pair that sums to zero: equal values with opposite flags,
	/// or opposite values with equal flags, such as "+4" and "-4". It removes the second term, sets
	/// the first to 0 and returns after one pair, so a caller repeats it until it returns false.
	/// </summary>
	public override bool SimplifyOneIdenticNumberInAdd()
	{
		int count = m_LEqtGroupElt.Count;
		for (int i = 0; i < count; i++)
		{
			MthCardGroupBase.EqtGroupElt firstElt = m_LEqtGroupElt[i];
			for (int j = i + 1; j < count; j++)
			{
				MthCardGroupBase.EqtGroupElt secondElt = m_LEqtGroupElt[j];
				if (firstElt.m_Value is MthCardEltNum && secondElt.m_Value is MthCardEltNum)
				{
					float firstValue = ((MthCardEltNum)firstElt.m_Value).m_Value;
					float secondValue = ((MthCardEltNum)secondElt.m_Value).m_Value;
					if ((firstValue == secondValue && firstElt.m_Positiv != secondElt.m_Positiv) || (firstValue == 0f - secondValue && firstElt.m_Positiv == secondElt.m_Positiv))
					{
						m_LEqtGroupElt.Remove(secondElt);
						((MthCardEltNum)firstElt.m_Value).m_Value = 0f;
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// This runs only for simplifiable sums: base handling first, then numeric zeros are removed
	/// from the highest index down.
	/// </summary>
	public override void AddRemoveZero()
	{
		if (!m_CanSimplify)
		{
			return;
		}
		base.AddRemoveZero();
		List<int> zeroIndexes = new List<int>();
		int count = m_LEqtGroupElt.Count;
		for (int i = 0; i < count; i++)
		{
			MthCardGroupBase.EqtGroupElt eqtGroupElt = m_LEqtGroupElt[i];
			if (eqtGroupElt.m_Value is MthCardEltNum && ((MthCardEltNum)eqtGroupElt.m_Value).m_Value == 0f)
			{
				zeroIndexes.Add(i);
			}
		}
		for (int i = zeroIndexes.Count - 1; i >= 0; i--)
		{
			m_LEqtGroupElt.RemoveAt(zeroIndexes[i]);
		}
	}

	/// <summary>
	/// A product term gets a bracket when it has several factors, or a single factor whose flag is
	/// false.
	/// </summary>
	public override void CheckBrackets()
	{
		base.CheckBrackets();
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			if (!(elt.m_Value is MthCardGroupMult))
			{
				continue;
			}
			MthCardGroupMult mthCardGroupMult = (MthCardGroupMult)elt.m_Value;
			if (mthCardGroupMult.m_LEqtGroupElt.Count > 1)
			{
				elt.m_Value.m_ShowBracket = true;
			}
			else if (mthCardGroupMult.m_LEqtGroupElt.Count == 1 && !mthCardGroupMult.m_LEqtGroupElt[0].m_Positiv)
			{
				elt.m_Value.m_ShowBracket = true;
			}
		}
	}

	/// <summary>
	/// Each term is replaced by a product holding the term (flag true) and its own clone of _Card
	/// (flag false). The terms are copied out first because RemoveChild and Add change the list
	/// during the loop.
	/// </summary>
	public override void ApplyDiv(MthCardBase _Card)
	{
		List<MthCardBase> terms = new List<MthCardBase>();
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			terms.Add(elt.m_Value);
		}
		foreach (MthCardBase item in terms)
		{
			MthCardBase card = _Card.Clone();
			RemoveChild(item);
			MthCardGroupMult mthCardGroupMult = new MthCardGroupMult();
			mthCardGroupMult.Add(item, true, false);
			mthCardGroupMult.Add(card, false, false);
			item.m_Parent = mthCardGroupMult;
			card.m_Parent = mthCardGroupMult;
			Add(mthCardGroupMult);
		}
	}

	/// <summary>
	/// Nested groups take the multiplication recursively in place. Plain terms are gathered first
	/// and then each is wrapped in a product with a clone of _Card, both flags true.
	/// </summary>
	public override void ApplyMult(MthCardBase _Card)
	{
		List<MthCardBase> plainTerms = new List<MthCardBase>();
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			MthCardBase term = elt.m_Value;
			if (term.IsAGroup())
			{
				((MthCardGroupBase)term).ApplyMult(_Card);
			}
			else
			{
				plainTerms.Add(term);
			}
		}
		foreach (MthCardBase item in plainTerms)
		{
			MthCardBase card = _Card.Clone();
			RemoveChild(item);
			MthCardGroupMult mthCardGroupMult = new MthCardGroupMult();
			mthCardGroupMult.Add(item, true, false);
			mthCardGroupMult.Add(card, true, false);
			Add(mthCardGroupMult);
		}
	}

	/// <summary>
	/// The cursor starts at the scaled border, and each term advances it by (width + border) *
	/// zoom. Example: with border 40, zoom 0.9 and two terms of width 100, the terms sit at x=36
	/// and x=162, and the width ends at 288. A second pass centres the terms vertically on the
	/// tallest one. An empty sum still gets two borders of width.
	/// </summary>
	public override Vector2 ComputeLocal()
	{
		Vector2 cursor = new Vector2(m_Border * m_ZoomChildren, m_Border * m_ZoomChildren);
		float maxHeight = 0f;
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			MthCardBase term = elt.m_Value;
			term.ComputeLocal();
			term.m_WL2.x = cursor.x;
			term.m_ZL2.x = m_ZoomChildren;
			term.m_ZL2.y = m_ZoomChildren;
			cursor.x += (term.m_OrigineSize.x + m_Border) * m_ZoomChildren;
			if (term.m_OrigineSize.y > maxHeight)
			{
				maxHeight = term.m_OrigineSize.y;
			}
		}
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			MthCardBase term = elt.m_Value;
			term.m_WL2.y = (maxHeight + m_Border * 2f - term.m_WL2.height) * m_ZoomChildren / 2f;
		}
		if (m_LEqtGroupElt.Count == 0)
		{
			cursor.x += m_Border * m_ZoomChildren;
		}
		m_OrigineSize.x = cursor.x;
		m_OrigineSize.y = (maxHeight + m_Border * 2f) * m_ZoomChildren;
		m_WL2.width = m_OrigineSize.x;
		m_WL2.height = m_OrigineSize.y;
		return m_OrigineSize;
	}

	/// <summary>
	/// The output looks like "add(t1;t2)", and term signs are not written.
	/// </summary>
	public override string PrintAsJSON()
	{
		string text = string.Empty;
		text += "add(";
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			text += elt.m_Value.PrintAsJSON();
			text += ";";
		}
		text = text.TrimEnd(';');
		return text + ")";
	}

	public override string Print()
	{
		string text = string.Empty;
		text += "(";
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			text += elt.m_Value.Print();
			text += "+";
		}
		text = text.TrimEnd('+');
		return text + ")";
	}

	/// <summary>
	/// Only nested groups can report a denominator; plain terms never do.
	/// </summary>
	public override bool ContainDeno()
	{
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			if (elt.m_Value.IsAGroup() && ((MthCardGroupBase)elt.m_Value).ContainDeno())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each term must be negative once its flag is applied: a positive flag with a negative value,
	/// or a negative flag with a value that is not completely negative. Example: "-a - b" gives
	/// true, and an empty sum also gives true.
	/// </summary>
	public override bool IsCompletelyNegativ()
	{
		bool result = true;
		int i = 0;
		int count = m_LEqtGroupElt.Count;
		while (i < count)
		{
			bool positiv = m_LEqtGroupElt[i].m_Positiv;
			bool valueNegativ = m_LEqtGroupElt[i].m_Value.IsCompletelyNegativ();
			if ((positiv && !valueNegativ) || (!positiv && valueNegativ))
			{
				result = false;
				break;
			}
			i++;
		}
		return result;
	}
}
