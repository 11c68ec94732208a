using System;
using System.Collections.Generic;
using UnityEngine;

public class MthCardGroupAdd : MthCardGroupBase
{
	public static string m_AddSign = " + ";

	public static string m_SubSign = " - ";

	public MthCardFunc_Bracket.Bracket m_Bracket;

	public float m_ZoomChildren = 0.9f;

	public float m_Border = 40f;

	public bool m_FreezeBubbleAnim;

	public MthCardGroupAdd m_SrcMcga;

	public bool BubbleBracketHasArmorConfig()
	{
		// A bracket gets the armored look only when this sum has two or more terms and sits
		// directly inside a product.
		return m_Parent != null && m_Parent is MthCardGroupMult && m_LEqtGroupElt.Count > 1;
	}

	private void ComputeBubbleBracket()
	{
		// A sum that may be simplified shows no bracket at all.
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
		// A hidden card still updates its bracket, but fully transparent.
		Color color = m_Color;
		if (!m_ShowCard)
		{
			color.a = 0f;
		}
		m_Bracket.SetParams(m_WG2, color);
		instance.StartTextureFading(m_Bracket, isArmoredStyle, false);
		// Re-applied after the fade starts, so the style still matches the current parent if it
		// changed since the bracket was created.
		if (m_Bracket.IsArmored() != isArmoredStyle)
		{
			m_Bracket.SetArmoredStyle(isArmoredStyle);
		}
	}

	public override MthCardBase Clone()
	{
		MthCardGroupAdd mthCardGroupAdd = new MthCardGroupAdd();
		mthCardGroupAdd.CopyGraphicInfo(this);
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			MthCardGroupBase.EqtGroupElt eqtGroupElt = elt.Clone();
			// Each cloned term must point at the new sum, not the original, or later tree edits
			// would reach the source.
			eqtGroupElt.m_Value.m_Parent = mthCardGroupAdd;
			mthCardGroupAdd.m_LEqtGroupElt.Add(eqtGroupElt);
		}
		return mthCardGroupAdd;
	}

	protected override void FreezeBubbleAnimRecursive(bool _DoFreeze)
	{
		m_FreezeBubbleAnim = _DoFreeze;
		base.FreezeBubbleAnimRecursive(_DoFreeze);
	}

	public override MthCardBase CloneToCardDrag()
	{
		MthCardGroupAdd mthCardGroupAdd = (MthCardGroupAdd)Clone();
		if (m_Bracket != null)
		{
			mthCardGroupAdd.m_Bracket = new MthCardFunc_Bracket.Bracket(mthCardGroupAdd);
			// The dragged copy keeps the armored look it had on the board, even when its new
			// parent would not call for it.
			mthCardGroupAdd.m_Bracket.m_ForceArmoredStyle = m_Bracket.m_ForceArmoredStyle || m_Bracket.IsArmored();
		}
		// Keeps a link back to the card being dragged; dropping clears it.
		mthCardGroupAdd.m_SrcMcga = this;
		mthCardGroupAdd.FreezeBubbleAnimRecursive(true);
		return mthCardGroupAdd;
	}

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
			MthCardBase m_Value = elt.m_Value;
			m_Value.Turn();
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

	private void DrawOneSign(int i)
	{
		Rect rect = default(Rect);
		MthCardBase m_Value = m_LEqtGroupElt[i].m_Value;
		MthCardBase m_Value2 = m_LEqtGroupElt[i + 1].m_Value;
		Texture2D texture2D = MthCardBk.m_TexButtonPlus;
		// The sign shown belongs to the right-hand term; the first term's sign is never drawn.
		if (!m_LEqtGroupElt[i + 1].m_Positiv)
		{
			texture2D = MthCardBk.m_TexButtonMinus;
		}
		Vector2 vector = m_Value2.m_ZG2 * m_ZoomSignFactor;
		rect.width = (float)texture2D.width * vector.x;
		rect.height = (float)texture2D.height * vector.y;
		// The sign is centered in the gap between the right edge of term i and the left edge of
		// term i+1, and vertically on term i+1.
		rect.x = (m_Value2.m_WG2.x + (m_Value.m_WG2.x + m_Value.m_WG2.width)) / 2f - rect.width / 2f;
		rect.y = m_Value2.m_WG2.y + m_Value2.m_WG2.height / 2f - rect.height / 2f;
		GUI.DrawTexture(GUIUtil.AdaptToScreenR(rect), texture2D);
	}

	public void DrawAllSign()
	{
		Color color = GUI.color;
		// Black means no tint; the previous GUI color is put back afterwards so other drawing is
		// unaffected.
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
			GUI.color = color;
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
	/// different. The count i gathers one flip for an opposite-valued match and one for a negative
	/// term, so an even count gives same sign. Example: the sum "0 - x" against x gives i = 1, so
	/// opposite.
	/// </summary>
	public MthCardBase.ComparedAbsoluteValue CompareAbsoluteValue_LL(MthCardEltStr _src)
	{
		int i = 0;
		bool flag = false;
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			bool flag2 = false;
			MthCardBase m_Value;
			if ((m_Value = elt.m_Value) is MthCardEltNum)
			{
				MthCardEltNum mthCardEltNum = (MthCardEltNum)m_Value;
				if (mthCardEltNum.Is0())
				{
					flag2 = true;
				}
			}
			if (flag2)
			{
				continue;
			}
			if (flag)
			{
				return MthCardBase.ComparedAbsoluteValue.DifferentValue;
			}
			flag = true;
			MthCardBase.ComparedAbsoluteValue comparedAbsoluteValue = elt.m_Value.CompareAbsoluteValue(_src);
			if (comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.DifferentValue)
			{
				return MthCardBase.ComparedAbsoluteValue.DifferentValue;
			}
			if (comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.OppositeSign)
			{
				i++;
			}
			if (!elt.m_Positiv)
			{
				i++;
			}
		}
		if (!flag)
		{
			return (_src is MthCardEltNum && ((MthCardEltNum)_src).Is0()) ? MthCardBase.ComparedAbsoluteValue.SameSign : MthCardBase.ComparedAbsoluteValue.DifferentValue;
		}
		if (i % 2 == 0)
		{
			return MthCardBase.ComparedAbsoluteValue.SameSign;
		}
		return MthCardBase.ComparedAbsoluteValue.OppositeSign;
	}

	/// <summary>
	/// Checks that every nonzero term of _src finds a distinct unused term here whose overall sign
	/// fits _SearchSameSign, counting both the value comparison and the term's own sign. This is
	/// only one direction, and unmatched terms here are not checked.
	/// </summary>
	public MthCardBase.ComparedAbsoluteValue CompareAbsoluteValue_LL(MthCardGroupAdd _src, MthCardBase.ComparedAbsoluteValue _SearchSameSign)
	{
		List<bool> list = new List<bool>();
		for (int i = 0; i < m_LEqtGroupElt.Count; i++)
		{
			list.Add(false);
		}
		bool flag = false;
		foreach (MthCardGroupBase.EqtGroupElt elt in _src.m_LEqtGroupElt)
		{
			if (elt.m_Value is MthCardEltNum && ((MthCardEltNum)elt.m_Value).Is0())
			{
				continue;
			}
			flag = false;
			for (int j = 0; j < m_LEqtGroupElt.Count; j++)
			{
				if (list[j])
				{
					continue;
				}
				MthCardGroupBase.EqtGroupElt eqtGroupElt = m_LEqtGroupElt[j];
				MthCardBase.ComparedAbsoluteValue comparedAbsoluteValue = elt.m_Value.CompareAbsoluteValue(eqtGroupElt.m_Value);
				if ((_SearchSameSign != MthCardBase.ComparedAbsoluteValue.SameSign) ? ((comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.OppositeSign && elt.m_Positiv == eqtGroupElt.m_Positiv) || (comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.SameSign && elt.m_Positiv != eqtGroupElt.m_Positiv)) : ((comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.OppositeSign && elt.m_Positiv != eqtGroupElt.m_Positiv) || (comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.SameSign && elt.m_Positiv == eqtGroupElt.m_Positiv)))
				{
					flag = true;
					list[j] = true;
					break;
				}
			}
			if (!flag)
			{
				return MthCardBase.ComparedAbsoluteValue.DifferentValue;
			}
		}
		return _SearchSameSign;
	}

	public override MthCardBase.ComparedAbsoluteValue CompareAbsoluteValue(MthCardBase _src)
	{
		if (_src is MthCardEltStr || _src is MthCardEltNum)
		{
			// A number card is cast as MthCardEltStr here, so MthCardEltNum is expected to derive
			// from it.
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
		// Matching is done both ways so that extra terms on either side make the sums differ;
		// zeros on either side are still ignored.
		MthCardBase.ComparedAbsoluteValue comparedAbsoluteValue = CompareAbsoluteValue_LL(mthCardGroupAdd, MthCardBase.ComparedAbsoluteValue.SameSign);
		MthCardBase.ComparedAbsoluteValue comparedAbsoluteValue2 = mthCardGroupAdd.CompareAbsoluteValue_LL(this, MthCardBase.ComparedAbsoluteValue.SameSign);
		if (comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.SameSign && comparedAbsoluteValue2 == MthCardBase.ComparedAbsoluteValue.SameSign)
		{
			return MthCardBase.ComparedAbsoluteValue.SameSign;
		}
		comparedAbsoluteValue = CompareAbsoluteValue_LL(mthCardGroupAdd, MthCardBase.ComparedAbsoluteValue.OppositeSign);
		comparedAbsoluteValue2 = mthCardGroupAdd.CompareAbsoluteValue_LL(this, MthCardBase.ComparedAbsoluteValue.OppositeSign);
		if (comparedAbsoluteValue == MthCardBase.ComparedAbsoluteValue.OppositeSign && comparedAbsoluteValue2 == MthCardBase.ComparedAbsoluteValue.OppositeSign)
		{
			return MthCardBase.ComparedAbsoluteValue.OppositeSign;
		}
		return MthCardBase.ComparedAbsoluteValue.DifferentValue;
	}

	public override void ComputeNumbers()
	{
		int count = m_LEqtGroupElt.Count;
		for (int i = 0; i < count; i++)
		{
			MthCardGroupBase.EqtGroupElt eqtGroupElt = m_LEqtGroupElt[i];
			eqtGroupElt.m_Value.ComputeNumbers();
		}
		ComputeNumbers_NoRecursion();
	}

	/// <summary>
	/// Folds all number terms into one signed total appended at the end. Example: 3 - 5 + x gives x
	/// - 2. A zero total leaves no number term. The card type comes from the last number seen.
	/// </summary>
	public void ComputeNumbers_NoRecursion()
	{
		List<int> list = new List<int>();
		float num = 0f;
		MthCardPto.CardType cardType = MthCardPto.CardType.Pokemon;
		int count = m_LEqtGroupElt.Count;
		for (int i = 0; i < count; i++)
		{
			MthCardGroupBase.EqtGroupElt eqtGroupElt = m_LEqtGroupElt[i];
			if (eqtGroupElt.m_Value is MthCardEltNum)
			{
				cardType = ((MthCardEltNum)eqtGroupElt.m_Value).m_CardType;
				list.Add(i);
				float num2 = ((MthCardEltNum)eqtGroupElt.m_Value).m_Value;
				if (!eqtGroupElt.m_Positiv)
				{
					num2 = 0f - num2;
				}
				num += num2;
			}
		}
		// Removal runs backwards so the saved indexes stay valid.
		for (int num3 = list.Count - 1; num3 >= 0; num3--)
		{
			m_LEqtGroupElt.RemoveAt(list[num3]);
		}
		if (num != 0f)
		{
			MthCardGroupBase.EqtGroupElt eqtGroupElt2 = new MthCardGroupBase.EqtGroupElt();
			eqtGroupElt2.m_Value = new MthCardEltNum(Math.Abs(num), cardType);
			eqtGroupElt2.m_Positiv = num > 0f;
			m_LEqtGroupElt.Add(eqtGroupElt2);
		}
	}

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
	/// Finds the first pair of numbers that cancel, such as +4 and -4. It removes the second, sets
	/// the first to 0 and returns after one change, so callers repeat it. The zero is left for
	/// AddRemoveZero.
	/// </summary>
	public override bool SimplifyOneIdenticNumberInAdd()
	{
		int count = m_LEqtGroupElt.Count;
		for (int i = 0; i < count; i++)
		{
			MthCardGroupBase.EqtGroupElt eqtGroupElt = m_LEqtGroupElt[i];
			for (int j = i + 1; j < count; j++)
			{
				MthCardGroupBase.EqtGroupElt eqtGroupElt2 = m_LEqtGroupElt[j];
				bool flag = eqtGroupElt.m_Value is MthCardEltNum;
				bool flag2 = eqtGroupElt2.m_Value is MthCardEltNum;
				if (flag && flag2)
				{
					float m_Value = ((MthCardEltNum)eqtGroupElt.m_Value).m_Value;
					float m_Value2 = ((MthCardEltNum)eqtGroupElt2.m_Value).m_Value;
					if ((m_Value == m_Value2 && eqtGroupElt.m_Positiv != eqtGroupElt2.m_Positiv) || (m_Value == 0f - m_Value2 && eqtGroupElt.m_Positiv == eqtGroupElt2.m_Positiv))
					{
						m_LEqtGroupElt.Remove(eqtGroupElt2);
						((MthCardEltNum)eqtGroupElt.m_Value).m_Value = 0f;
						return true;
					}
				}
			}
		}
		return false;
	}

	public override void AddRemoveZero()
	{
		// Zeros are kept in sums that may not be simplified.
		if (!m_CanSimplify)
		{
			return;
		}
		base.AddRemoveZero();
		List<int> list = new List<int>();
		int count = m_LEqtGroupElt.Count;
		for (int i = 0; i < count; i++)
		{
			MthCardGroupBase.EqtGroupElt eqtGroupElt = m_LEqtGroupElt[i];
			if (eqtGroupElt.m_Value is MthCardEltNum && ((MthCardEltNum)eqtGroupElt.m_Value).m_Value == 0f)
			{
				list.Add(i);
			}
		}
		for (int num = list.Count - 1; num >= 0; num--)
		{
			m_LEqtGroupElt.RemoveAt(list[num]);
		}
	}

	public override void CheckBrackets()
	{
		base.CheckBrackets();
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			// A product inside a sum is bracketed when it has several factors or a single negative
			// one.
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

	public override void ApplyDiv(MthCardBase _Card)
	{
		// Terms are copied out first because the loop below changes the list. Each term t becomes
		// the product t over a clone of _Card. Example: (a + b) / c gives a/c + b/c, with the new
		// products appended at the end.
		List<MthCardBase> list = new List<MthCardBase>();
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			MthCardBase m_Value = elt.m_Value;
			list.Add(m_Value);
		}
		foreach (MthCardBase item in list)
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

	public override void ApplyMult(MthCardBase _Card)
	{
		// Nested groups spread the factor themselves; only plain terms are wrapped here, each into
		// term times a clone of _Card.
		List<MthCardBase> list = new List<MthCardBase>();
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			MthCardBase m_Value = elt.m_Value;
			if (m_Value.IsAGroup())
			{
				((MthCardGroupBase)m_Value).ApplyMult(_Card);
			}
			else
			{
				list.Add(m_Value);
			}
		}
		foreach (MthCardBase item in list)
		{
			MthCardBase card = _Card.Clone();
			RemoveChild(item);
			MthCardGroupMult mthCardGroupMult = new MthCardGroupMult();
			mthCardGroupMult.Add(item, true, false);
			mthCardGroupMult.Add(card, true, false);
			Add(mthCardGroupMult);
		}
	}

	public override Vector2 ComputeLocal()
	{
		// Terms are laid left to right, each scaled by m_ZoomChildren with a border between them.
		// The height is the tallest term plus two borders, and each term is centered vertically.
		Vector2 vector = new Vector2(m_Border * m_ZoomChildren, m_Border * m_ZoomChildren);
		float num = 0f;
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			MthCardBase m_Value = elt.m_Value;
			m_Value.ComputeLocal();
			m_Value.m_WL2.x = vector.x;
			m_Value.m_ZL2.x = m_ZoomChildren;
			m_Value.m_ZL2.y = m_ZoomChildren;
			vector.x += (m_Value.m_OrigineSize.x + m_Border) * m_ZoomChildren;
			if (m_Value.m_OrigineSize.y > num)
			{
				num = m_Value.m_OrigineSize.y;
			}
		}
		foreach (MthCardGroupBase.EqtGroupElt elt2 in m_LEqtGroupElt)
		{
			MthCardBase m_Value2 = elt2.m_Value;
			m_Value2.m_WL2.y = (num + m_Border * 2f - m_Value2.m_WL2.height) * m_ZoomChildren / 2f;
		}
		// An empty sum still gets a minimal width of two borders.
		if (m_LEqtGroupElt.Count == 0)
		{
			vector.x += m_Border * m_ZoomChildren;
		}
		m_OrigineSize.x = vector.x;
		m_OrigineSize.y = (num + m_Border * 2f) * m_ZoomChildren;
		m_WL2.width = m_OrigineSize.x;
		m_WL2.height = m_OrigineSize.y;
		return m_OrigineSize;
	}

	public override string PrintAsJSON()
	{
		string text = string.Empty;
		text += "add(";
		foreach (MthCardGroupBase.EqtGroupElt elt in m_LEqtGroupElt)
		{
			MthCardBase m_Value = elt.m_Value;
			text += m_Value.PrintAsJSON();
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
			MthCardBase m_Value = elt.m_Value;
			text += m_Value.Print();
			text += "+";
		}
		text = text.TrimEnd('+');
		return text + ")";
	}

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
	/// True when every term, after its own sign is applied, is negative; an empty sum counts as
	/// negative.
	/// </summary>
	public override bool IsCompletelyNegativ()
	{
		bool result = true;
		int i = 0;
		int count = m_LEqtGroupElt.Count;
		while (i < count)
		{
			bool m_Positiv = m_LEqtGroupElt[i].m_Positiv;
			bool flag = m_LEqtGroupElt[i].m_Value.IsCompletelyNegativ();
			if ((m_Positiv && !flag) || (!m_Positiv && flag))
			{
				result = false;
				break;
			}
			i++;
		}
		return result;
	}
}
