/*
 * Parses equation strings into trees of card objects. Decode strips whitespace, then either
 * resolves a plain card name through MthCardCardBank or, when a bracket block is found, dispatches
 * on the function name to DecodeAdd, DecodeMult or DecodeDiv. Each of these splits the arguments
 * and calls Decode again on every one, setting m_Parent on each child to the group that holds it.
 */
using System;
using System.Collections.Generic;
   

public class MthCardDecoder
{
	private static Logger m_Logger = LogManager.getLogger(typeof(MthCardDecoder), Level.Error);

	public static MthCardBase Decode(ref bool _isPositiv, string _str)
	{
		// The sign reported through _isPositiv comes only from a leading '-' on a function name; a
		// card's own minus goes to m_IsRecto instead.
		_isPositiv = true;
		string text = StringUtil.RemoveAllWhite(_str);
		if (text.Length == 0)
		{
			throw new Exception("Can't Decode: " + _str);
		}
		string funcName = string.Empty;
		string inside = string.Empty;
		string after = string.Empty;
		bool hasBracket = StringUtil.FindBracketBloc(ref funcName, ref inside, ref after, text);
		if (!hasBracket)
		{
			bool isNegative = false;
			if (text[0] == '-')
			{
				isNegative = true;
				text = text.Substring(1);
			}
			string name;
			if (MthCardCardBank.CardExist(out name, text))
			{
				if (isNegative)
				{
					name = "-" + name;
				}
				string valueName = name;
				MthCardPto.CardType card_type = MthCardPto.CardType.Pokemon;
				// The suffix decides the card type: N12L resolves to 12L, which gives a Letter
				// card with value text 12. L is stripped before T is checked.
				if (valueName[valueName.Length - 1] == 'L')
				{
					card_type = MthCardPto.CardType.Letter;
					valueName = valueName.Substring(0, valueName.Length - 1);
				}
				if (valueName[valueName.Length - 1] == 'T')
				{
					card_type = MthCardPto.CardType.Transparent;
					valueName = valueName.Substring(0, valueName.Length - 1);
				}
				MthCardEltStr mthCardEltStr;
				// These tests run on the raw text, number names first, and the match is
				// case-sensitive. For -N5 the name becomes -5, so the number is parsed as -5 and
				// the card is also marked not recto.
				if (text.Contains("N"))
				{
					mthCardEltStr = new MthCardEltNum(float.Parse(valueName), card_type);
				}
				else if (text.Contains("Bubble"))
				{
					mthCardEltStr = new MthCardEltBubble();
				}
				else if (text.Contains("Hole"))
				{
					mthCardEltStr = new MthCardHole();
				}
				else if (text.Contains("CreateCard"))
				{
					mthCardEltStr = new MthCardCreateCard();
				}
				else
				{
					mthCardEltStr = new MthCardEltStr(valueName, card_type);
				}
				mthCardEltStr.m_IsRecto = !isNegative;
				return mthCardEltStr;
			}
			MthCardDecoder.m_Logger.Debug("Card not found in : {0}", new object[]
			{
				text
			});
			MthCardCardBank.CardExist(out name, text);
		}
		else
		{
			if (funcName.Length > 0 && funcName[0] == '-')
			{
				_isPositiv = false;
				funcName = funcName.Substring(1);
			}
			if (funcName == "add" || funcName == "bra")
			{
				return MthCardDecoder.DecodeAdd(inside);
			}
			if (funcName == "mult")
			{
				return MthCardDecoder.DecodeMult(inside);
			}
			if (funcName == "div")
			{
				return MthCardDecoder.DecodeDiv(inside);
			}
		}
		// Unknown card names and unknown function names both end with an empty MthCardBase rather
		// than an error.
		return new MthCardBase();
	}

	public static MthCardGroupAdd DecodeAdd(string _inside)
	{
		MthCardGroupAdd mthCardGroupAdd = new MthCardGroupAdd();
		mthCardGroupAdd.m_CanSimplify = false;
		List<string> list = StringUtil.FindParam(_inside);
		foreach (string current in list)
		{
			MthCardGroupBase.EqtGroupElt eqtGroupElt = new MthCardGroupBase.EqtGroupElt();
			// Passing the element's own field by ref keeps each argument's sign in the add group.
			eqtGroupElt.m_Value = MthCardDecoder.Decode(ref eqtGroupElt.m_Positiv, current);
			eqtGroupElt.m_Value.m_Parent = mthCardGroupAdd;
			mthCardGroupAdd.m_LEqtGroupElt.Add(eqtGroupElt);
		}
		return mthCardGroupAdd;
	}

	public static MthCardGroupMult DecodeMult(string _inside)
	{
		MthCardGroupMult mthCardGroupMult = new MthCardGroupMult();
		List<string> list = StringUtil.FindParam(_inside);
		foreach (string current in list)
		{
			// In a multiplication the argument signs are read into a local and dropped.
			bool isPositiv = false;
			MthCardGroupBase.EqtGroupElt eqtGroupElt = new MthCardGroupBase.EqtGroupElt();
			eqtGroupElt.m_Value = MthCardDecoder.Decode(ref isPositiv, current);
			eqtGroupElt.m_Value.m_Parent = mthCardGroupMult;
			mthCardGroupMult.m_LEqtGroupElt.Add(eqtGroupElt);
		}
		return mthCardGroupMult;
	}

	public static MthCardGroupMult DecodeDiv(string _inside)
	{
		MthCardGroupMult mthCardGroupMult = new MthCardGroupMult();
		List<string> list = StringUtil.FindParam(_inside);
		// A wrong argument count is only logged: with fewer than two, list[1] throws, and any
		// extra arguments are ignored.
		if (list.Count != 2)
		{
			MthCardDecoder.m_Logger.Error("Div a {0} Params", new object[]
			{
				list.Count
			});
		}
		bool isPositiv = false;
		MthCardGroupBase.EqtGroupElt eqtGroupElt = new MthCardGroupBase.EqtGroupElt();
		eqtGroupElt.m_Value = MthCardDecoder.Decode(ref isPositiv, list[0]);
		eqtGroupElt.m_Value.m_Parent = mthCardGroupMult;
		mthCardGroupMult.m_LEqtGroupElt.Add(eqtGroupElt);
		eqtGroupElt = new MthCardGroupBase.EqtGroupElt();
		eqtGroupElt.m_Value = MthCardDecoder.Decode(ref isPositiv, list[1]);
		// The second argument is the one stored with m_Positiv false.
		eqtGroupElt.m_Positiv = false;
		eqtGroupElt.m_Value.m_Parent = mthCardGroupMult;
		mthCardGroupMult.m_LEqtGroupElt.Add(eqtGroupElt);
		mthCardGroupMult.MultRemoveChildMult();
		return mthCardGroupMult;
	}
}
