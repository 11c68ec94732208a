/*
 * Detects three kinds of single-term mistakes a player can make when rewriting an equation: a term
 * with the wrong sign, an extra term and a missing term. Each CheckError stores both equations,
 * asks VfVerifMg.CompareSides which side differs, and pairs the additive terms of that side by
 * absolute value. It returns true only when exactly one offending card is found. GetErrorResult
 * then turns the stored cards into screen rectangles, so CheckError must run first because the
 * card lists start empty. The wrong-sign check reuses the missing-term pairing to confirm that a
 * term really left one side before blaming its sign on the other.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports a mistake when exactly one player term differs from its source counterpart only by sign,
/// either on the same side or after crossing the equals sign.
/// </summary>
public class VfErrorWrongSign : VfCommonErrorBase
{
    public MthCardLine m_EquationSource;
    public MthCardLine m_PlayerEquation;
    public MthCardBase m_WrongSide;                          // in the excercice equation is the one to modify   
    public MthCardBase m_RightSide;                          // in the excercice equation is the reference one

    /// <summary>
    /// Holds the player cards found by the last CheckError; GetErrorResult highlights them in the
    /// first rectangle list.
    /// </summary>
    public List<MthCardBase> m_LCardWrongSign;

    public VfErrorWrongSign()
    {
        m_LCardWrongSign = new List<MthCardBase>();
    }

    public override void GetErrorResult(ref List<Rect> _LRect, ref List<Rect> _LRectHist)
    {
        foreach (MthCardBase card in m_LCardWrongSign)
        {
            _LRect.Add(card.GetVisibleCardRect());
        }
    }

    /// <summary>
    /// Returns false when no side differs, or when the comparison yields zero or more than one
    /// wrong-sign card. The left and right branches cast with a direct cast, so a side that is not
    /// an MthCardGroupAdd throws InvalidCastException.
    /// </summary>
    public override bool CheckError(MthCardLine _eqt, MthCardLine _PlayerEqt)
    {
        m_EquationSource = _eqt;
        m_PlayerEquation = _PlayerEqt;
        VfVerifMg.SideResult compareSidesResult = VfVerifMg.CompareSides(_eqt, _PlayerEqt);

        if (compareSidesResult == VfVerifMg.SideResult.LeftIsWrong)
        {

            // A same-side sign slip keeps the number of terms, so a different count means some
            // other kind of error and this check declines.
            if (((MthCardGroupAdd)m_EquationSource.m_LeftSide).m_LEqtGroupElt.Count != ((MthCardGroupAdd)m_PlayerEquation.m_LeftSide).m_LEqtGroupElt.Count)
                return false;

            m_LCardWrongSign = CompareSign(m_EquationSource.m_LeftSide as MthCardGroupAdd, m_PlayerEquation.m_LeftSide as MthCardGroupAdd, true);

            if (m_LCardWrongSign.Count > 1)
            {
                return false;
            }
        }
        else if (compareSidesResult == VfVerifMg.SideResult.RightIsWrong)
        {

            // Same term-count guard as the left branch, applied to the right sides.
            if (((MthCardGroupAdd)m_EquationSource.m_RightSide).m_LEqtGroupElt.Count != ((MthCardGroupAdd)m_PlayerEquation.m_RightSide).m_LEqtGroupElt.Count)
                return false;

            m_LCardWrongSign = CompareSign(m_EquationSource.m_RightSide as MthCardGroupAdd, m_PlayerEquation.m_RightSide as MthCardGroupAdd, true);
        }
        else if (compareSidesResult == VfVerifMg.SideResult.BothWrong)
        {
            // With both sides changed, the error can only come from a term moved across the equals
            // sign, which the cross-side overload examines.
            m_LCardWrongSign = CompareSign(_eqt, _PlayerEqt);
        }

        // The error is reported only for a single culprit; both zero and several candidates return
        // false.
        if (m_LCardWrongSign.Count == 0)
            return false;

        if (m_LCardWrongSign.Count > 1)
        {
            return false;
        }

        if(VfVerifMg.m_ShowDebugInfo)
        Debug.Log("CardWrongSign");

        return true;
    }

    /// <summary>
    /// Pairs terms greedily: each player term claims the first unclaimed source term with the same
    /// absolute value. When _SameSide is true it returns the player cards that matched with the
    /// opposite sign. Example: source {x, 3}, player {x, -3}: x pairs with x as SameSign, -3 pairs
    /// with 3 as OppositeSign and is returned. When _SameSide is false, the roles swap, because a
    /// term moved to the other side should flip its sign.
    /// </summary>
    public List<MthCardBase> CompareSign(MthCardGroupAdd _SideSource, MthCardGroupAdd _SidetoCompare, bool _SameSide)
    {
        // Marks source terms already claimed so that two player terms cannot pair with the same
        // source term.
        bool[] aIsFound = new bool[_SideSource.m_LEqtGroupElt.Count];
        bool[] bIsFound = new bool[_SidetoCompare.m_LEqtGroupElt.Count];

        List<MthCardBase> ListCardWrongSign = new List<MthCardBase>();

        for (int b = 0; b < _SidetoCompare.m_LEqtGroupElt.Count; b++)
        {
            for (int a = 0; a < _SideSource.m_LEqtGroupElt.Count; a++)
            {
                if (aIsFound[a] == false)
                {
                    // A result other than SameSign or OppositeSign leaves the source term
                    // unclaimed and moves on to the next one.
                    if (_SidetoCompare.m_LEqtGroupElt[b].m_Value.CompareAbsoluteValue(_SideSource.m_LEqtGroupElt[a].m_Value) == MthCardBase.ComparedAbsoluteValue.SameSign)
                    {
                        if (_SameSide)
                        {
                            aIsFound[a] = true;
                            bIsFound[b] = true;
                            break;
                        }
                        else
                        {
                            // A same-sign match across sides does not claim the term or break the
                            // loop. The scan therefore goes on, and one player card can be added
                            // once for each unclaimed same-sign source term.
                            ListCardWrongSign.Add(_SidetoCompare.m_LEqtGroupElt[b].m_Value);
                        }
                    }
                    else if (_SidetoCompare.m_LEqtGroupElt[b].m_Value.CompareAbsoluteValue(_SideSource.m_LEqtGroupElt[a].m_Value) == MthCardBase.ComparedAbsoluteValue.OppositeSign)
                    {
                        // On the same side a term that only differs by sign is reported and
                        // claimed, so the same player card is added only once.
                        if (_SameSide)
                        {
                            ListCardWrongSign.Add(_SidetoCompare.m_LEqtGroupElt[b].m_Value);
                            aIsFound[a] = true;
                            bIsFound[b] = true;
                            break;
                        }
                        else
                        {
                            aIsFound[a] = true;
                            bIsFound[b] = true;
                            break;
                        }
                    }
                }
            }
        }

        return ListCardWrongSign;
    }

    // for the not same side, x + 3 = 4 - 3
    public List<MthCardBase> CompareSign(MthCardLine _EqtSource, MthCardLine _EqtPlayer)
    {
        // Finds wrong-sign moves between the source sides a, b and the player sides c, d. First it
        // looks at source-left terms that appear with an unchanged sign on the player's right.
        // Then it looks at source-right terms that appear with an unchanged sign on the player's
        // left.
        List<MthCardBase> ListCardWrongSign = new List<MthCardBase>();
        List<MthCardBase> ListCardLeftCrossRight = new List<MthCardBase>();

        //A+B=C+D
        MthCardGroupAdd a = _EqtSource.m_LeftSide as MthCardGroupAdd;
        MthCardGroupAdd b = _EqtSource.m_RightSide as MthCardGroupAdd;
        MthCardGroupAdd c = _EqtPlayer.m_LeftSide as MthCardGroupAdd;
        MthCardGroupAdd d = _EqtPlayer.m_RightSide as MthCardGroupAdd;

        // X+3 = 4-3
        // X - 4 = 3-3
        ListCardWrongSign.AddRange(CompareSign(a, d, false));

        // Collects candidates to drop: a same-sign card on the player's right is blamed only if
        // the same term is also missing from the player's left, that is, it really was moved.
        var tmpCardList = new List<MthCardBase>();
        foreach (MthCardBase card in ListCardWrongSign)
        {
            bool ElementIsHere = false;
            List<MthCardBase> MissingElement = new List<MthCardBase>();
            VfErrorMissedEl ErrorMissingElement = new VfErrorMissedEl();
            // GetMissingCards(a, c) returns the source-left terms that have no absolute-value
            // match on the player's left.
            MissingElement = ErrorMissingElement.GetMissingCards(a, c);
            foreach (MthCardBase missingcard in MissingElement)
            {
                if (card.CompareAbsoluteValue(missingcard) == MthCardBase.ComparedAbsoluteValue.SameSign)
                {
                    ElementIsHere = true;
                }
            }

            if (!ElementIsHere)
            {
                tmpCardList.Add(card);
            }
        }

        // Removal runs after the loop because a list cannot be modified while it is being
        // enumerated.
        foreach (MthCardBase card in tmpCardList)
            ListCardWrongSign.Remove(card);

        // cehcking if there is a sign error x+y=1 against -x+y=1
        // the side left hand side has the same member. The sing is correct.
        tmpCardList.Clear();
        // Second pass in the other direction, reusing the emptied temporary list: source-right
        // terms that show up with their original sign on the player's left.
        ListCardLeftCrossRight.AddRange(CompareSign(b, c, false));

        foreach (MthCardBase card in ListCardLeftCrossRight)
        {
            bool ElementIsHere = false;
            List<MthCardBase> MissingElement = new List<MthCardBase>();
            VfErrorMissedEl ErrorMissingElement = new VfErrorMissedEl();
            // A candidate is confirmed when the same term is missing from the player's right, the
            // mirror of the first pass.
            MissingElement = ErrorMissingElement.GetMissingCards(b, d);
            foreach (MthCardBase missingcard in MissingElement)
            {
                if (card.CompareAbsoluteValue(missingcard) == MthCardBase.ComparedAbsoluteValue.SameSign)
                {
                    ElementIsHere = true;
                }
            }
            // Unconfirmed candidates are queued for removal. Any confirmed one clears every
            // first-pass result, so the final list then holds only right-to-left moves.
            if (!ElementIsHere)
            {
                tmpCardList.Add(card);
            }
            else
            {
                // no sign  mistakes
                ListCardWrongSign.Clear();
            }
        }

        foreach (MthCardBase card in tmpCardList)
            ListCardLeftCrossRight.Remove(card);

        // Example: source x + 3 = 4, player x = 4 + 3. The first pass matches player 3 to source 3
        // as SameSign and finds 3 missing from the player's left, so 3 is kept. The second pass
        // finds nothing, and 3 is returned as the single wrong-sign card.
        ListCardWrongSign.AddRange(ListCardLeftCrossRight);

        return ListCardWrongSign;
    }

}

/// <summary>
/// Reports a mistake when the changed side of the player equation holds exactly one term that has
/// no absolute-value counterpart in the source side.
/// </summary>
public class VfErrorElAdd : VfCommonErrorBase
{
    public MthCardLine m_EquationSource;
    public MthCardLine m_PlayerEquation;
    public MthCardBase m_WrongSide;                          // in the excercice equation is the one to modify   
    public MthCardBase m_RightSide;                          // in the excercice equation is the reference one
    public List<MthCardBase> m_LCardEnTrop;

    public VfErrorElAdd()
    {
        m_LCardEnTrop = new List<MthCardBase>();
    }

    /// <summary>
    /// Extra cards belong to the player equation, so their rectangles go to the first list.
    /// </summary>
    public override void GetErrorResult(ref List<Rect> _LRect, ref List<Rect> _LRectHist)
    {
        foreach (MthCardBase card in m_LCardEnTrop)
        {
            _LRect.Add(card.GetVisibleCardRect());
        }
    }

    /// <summary>
    /// Only a single changed side is considered; BothWrong and any other result return false.
    /// </summary>
    public override bool CheckError(MthCardLine _eqt, MthCardLine _PlayerEqt)
    {
        m_EquationSource = _eqt;
        m_PlayerEquation = _PlayerEqt;
        VfVerifMg.SideResult compareSidesResult = VfVerifMg.CompareSides(_eqt, _PlayerEqt);

        if (compareSidesResult == VfVerifMg.SideResult.LeftIsWrong ||
           compareSidesResult == VfVerifMg.SideResult.RightIsWrong)
        {

            if (compareSidesResult == VfVerifMg.SideResult.LeftIsWrong)
            {
                m_LCardEnTrop = GetCardEntrop(m_EquationSource.m_LeftSide as MthCardGroupAdd, m_PlayerEquation.m_LeftSide as MthCardGroupAdd);
            }
            else if (compareSidesResult == VfVerifMg.SideResult.RightIsWrong)
            {
                m_LCardEnTrop = GetCardEntrop(m_EquationSource.m_RightSide as MthCardGroupAdd, m_PlayerEquation.m_RightSide as MthCardGroupAdd);
            }

            if (m_LCardEnTrop.Count == 0)
                return false;

            if (m_LCardEnTrop.Count > 1)
            {
                return false;
            }
            // An extra zero term does not change the value, so it is not reported. IsSubclassOf is
            // false for the exact type MthCardEltStr, so only derived card types get this test.
            if (m_LCardEnTrop[0].GetType().IsSubclassOf(typeof(MthCardEltStr)))
            {
                if (((MthCardEltStr)m_LCardEnTrop[0]).m_StrValue == "0")
                    return false;
            }

            if(VfVerifMg.m_ShowDebugInfo)
            Debug.Log("Element en trop : -> " + m_LCardEnTrop[0].Print());

            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same greedy pairing as CompareSign but accepts either sign, then returns the player
    /// terms left unpaired. Example: source {x, 3}, player {x, -3, 5}: x pairs with x, -3 pairs
    /// with 3, and 5 is returned.
    /// </summary>
    public List<MthCardBase> GetCardEntrop(MthCardGroupAdd _SideSource, MthCardGroupAdd _SidetoCompare)
    {
        bool[] aIsFound = new bool[_SideSource.m_LEqtGroupElt.Count];
        bool[] bIsFound = new bool[_SidetoCompare.m_LEqtGroupElt.Count];

        for (int b = 0; b < _SidetoCompare.m_LEqtGroupElt.Count; b++)
        {
            for (int a = 0; a < _SideSource.m_LEqtGroupElt.Count; a++)
            {
                if (aIsFound[a] == false)
                {
                    if (_SidetoCompare.m_LEqtGroupElt[b].m_Value.CompareAbsoluteValue(_SideSource.m_LEqtGroupElt[a].m_Value) == MthCardBase.ComparedAbsoluteValue.SameSign ||
                        _SidetoCompare.m_LEqtGroupElt[b].m_Value.CompareAbsoluteValue(_SideSource.m_LEqtGroupElt[a].m_Value) == MthCardBase.ComparedAbsoluteValue.OppositeSign)
                    {
                        aIsFound[a] = true;
                        bIsFound[b] = true;
                        break;
                    }
                }
            }
        }

        // Only bIsFound is read here; unpaired player terms are the extra ones.
        List<MthCardBase> m_LCardEnTrop = new List<MthCardBase>();

        for (int b = 0; b < _SidetoCompare.m_LEqtGroupElt.Count; b++)
        {
            if (!bIsFound[b])
            {
                m_LCardEnTrop.Add(_SidetoCompare.m_LEqtGroupElt[b].m_Value);
            }
        }

        return m_LCardEnTrop;
    }
}

/// <summary>
/// Reports a mistake when exactly one term of the source side has no absolute-value counterpart on
/// the changed side of the player equation. VfErrorWrongSign also uses its GetMissingCards
/// directly.
/// </summary>
public class VfErrorMissedEl : VfCommonErrorBase
{
    public MthCardLine m_EquationSource;
    public MthCardLine m_PlayerEquation;
    public MthCardBase m_WrongSide;                          // in the excercice equation is the one to modify   
    public MthCardBase m_RightSide;                          // in the excercice equation is the reference one
    public List<MthCardBase> m_LMissingCard;

    public VfErrorMissedEl()
    {
        m_LMissingCard = new List<MthCardBase>();
    }

    /// <summary>
    /// Missing cards come from the source equation, not the player's, so their rectangles go to the
    /// second list.
    /// </summary>
    public override void GetErrorResult(ref List<Rect> _LRect, ref List<Rect> _LRectHist)
    {
        foreach (MthCardBase card in m_LMissingCard)
        {
            _LRectHist.Add(card.GetVisibleCardRect());
        }
    }

    public override bool CheckError(MthCardLine _eqt, MthCardLine _PlayerEqt)
    {
        m_EquationSource = _eqt;
        m_PlayerEquation = _PlayerEqt;
        VfVerifMg.SideResult compareSidesResult = VfVerifMg.CompareSides(_eqt, _PlayerEqt);

        if (compareSidesResult == VfVerifMg.SideResult.LeftIsWrong ||
           compareSidesResult == VfVerifMg.SideResult.RightIsWrong)
        {

            if (compareSidesResult == VfVerifMg.SideResult.LeftIsWrong)
            {
                m_LMissingCard = GetMissingCards(m_EquationSource.m_LeftSide as MthCardGroupAdd, m_PlayerEquation.m_LeftSide as MthCardGroupAdd);
            }
            else if (compareSidesResult == VfVerifMg.SideResult.RightIsWrong)
            {
                m_LMissingCard = GetMissingCards(m_EquationSource.m_RightSide as MthCardGroupAdd, m_PlayerEquation.m_RightSide as MthCardGroupAdd);
            }

            if (m_LMissingCard.Count == 0)
                return false;

            if (m_LMissingCard.Count > 1)
            {
                return false;
            }

            // A dropped zero term leaves the value unchanged, so it is not counted as missing.
            if (m_LMissingCard[0].GetType().IsSubclassOf(typeof(MthCardEltStr)))
            {
                if (((MthCardEltStr)m_LMissingCard[0]).m_StrValue == "0")
                    return false;
            }

            if(VfVerifMg.m_ShowDebugInfo)
            Debug.Log("Il manque un element: -> " + m_LMissingCard[0].Print());

            return true;
        }
        return false;
    }

    /// <summary>
    /// Same pairing as GetCardEntrop, but it returns the source terms that no player term claimed.
    /// Example: source {x, 3, 2}, player {x, -3}: x and 3 are claimed and 2 is returned. Because
    /// sign is ignored, a term whose sign flipped is never reported as missing.
    /// </summary>
    public List<MthCardBase> GetMissingCards(MthCardGroupAdd _SideSource, MthCardGroupAdd _SidetoCompare)
    {
        bool[] aIsFound = new bool[_SideSource.m_LEqtGroupElt.Count];
        bool[] bIsFound = new bool[_SidetoCompare.m_LEqtGroupElt.Count];

        for (int b = 0; b < _SidetoCompare.m_LEqtGroupElt.Count; b++)
        {
            for (int a = 0; a < _SideSource.m_LEqtGroupElt.Count; a++)
            {
                if (aIsFound[a] == false)
                {
                    if (_SidetoCompare.m_LEqtGroupElt[b].m_Value.CompareAbsoluteValue(_SideSource.m_LEqtGroupElt[a].m_Value) == MthCardBase.ComparedAbsoluteValue.SameSign ||
                        _SidetoCompare.m_LEqtGroupElt[b].m_Value.CompareAbsoluteValue(_SideSource.m_LEqtGroupElt[a].m_Value) == MthCardBase.ComparedAbsoluteValue.OppositeSign)
                    {
                        aIsFound[a] = true;
                        bIsFound[b] = true;
                        break;
                    }
                }
            }
        }

        // The loop runs over the source side, so the returned cards are the source's own card
        // objects.
        List<MthCardBase> m_LMissingCard = new List<MthCardBase>();

        for (int a = 0; a < _SideSource.m_LEqtGroupElt.Count; a++)
        {
            if (!aIsFound[a])
            {
                m_LMissingCard.Add(_SideSource.m_LEqtGroupElt[a].m_Value);
            }
        }

        return m_LMissingCard;
    }
}
