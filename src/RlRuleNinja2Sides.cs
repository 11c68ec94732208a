/*
 * Removes a pair of cards that cancel across the equation: a card and its opposite on the same
 * side, or two equal cards on opposite sides. CanExecute accepts a first card only when such a
 * partner exists. While waiting, it accepts a second card that is opposite-signed on the same side
 * or same-signed on the other side. ExecuteClic either sends both cards to DestroyOrRespawn or,
 * with no partner chosen yet, sets the static flag and hands the rule to RlRuleMgr as its
 * non-automatic rule. A card inside a product stands for that whole product throughout.
 */
using UnityEngine;

/// <summary>
/// Rule Ninja 2 sides.
/// </summary>
public class RlRuleNinja2Sides : RlRuleNinja
{
    public RlRuleNinja2Sides()
    {
        // Starts non-automatic, so the player chooses the second card; in automatic mode the
        // partner found for the first card is taken directly.
        m_IsAutomatic = false;
    }
    /// <summary>
    /// Shared by every instance: set while the first card waits for its partner, cleared when the
    /// pair is removed.
    /// </summary>
    public static bool m_IsFirstCardSwiped = false;
    MthCardBase m_OtherCard = null;
    bool m_FirstCardIsLeftSide = false;

    //Find opposite
    MthCardBase FindOppositeCardInSameSide(bool _IsLeftSide, MthCardBase _Card)
    {
        // Only string cards get an opposite. Inside a product, a clone of that product is
        // inverted; otherwise GetOpposite of the card is used. The opposite is then searched for
        // among the terms of the same side.
        MthCardBase mcOpposite = null;
        if (_Card is MthCardEltStr)
        {
            if (_Card.m_Parent is MthCardGroupMult)
            {
                MthCardGroupMult mcgm = (MthCardGroupMult)_Card.m_Parent;
                MthCardGroupMult mcgmClone = (MthCardGroupMult)mcgm.Clone();
                mcOpposite = mcgmClone.Invert();
            }
            else
            {
                mcOpposite = ((MthCardEltStr)_Card).GetOpposite();
            }
        }

        if (mcOpposite != null)
        {
            return FindIdenticCardInEqtSide( _IsLeftSide,mcOpposite);
        }

        return null;
    }

    /// <summary>
    /// Returns Identic card on Eqt
    /// </summary>
    MthCardBase FindIdenticCardInOtherSide(bool _IsLeftSide, MthCardBase _Card)
    {
        // A card inside a product is looked up as that product.
        if (_Card.m_Parent is MthCardGroupMult)
        {
            return FindIdenticCardInEqtSide(!_IsLeftSide, _Card.m_Parent);
        }

        return FindIdenticCardInEqtSide(!_IsLeftSide, _Card);
    }

    MthCardBase FindIdenticCardInEqtSide(bool _IsLeftSide, MthCardBase _Card)
    {
        // Only a side that is a sum is searched; the card itself is skipped by reference, and the
        // first term comparing as SameSign is returned.
        MthCardLine mcLine = MthLevelInst.m_Instance.GetEqtLine();
        MthCardGroupAdd mcgaLine = (_IsLeftSide ? mcLine.m_LeftSide : mcLine.m_RightSide) as MthCardGroupAdd;

        if (mcgaLine == null)
        {
            return null;
        }

        foreach (MthCardGroupMult.EqtGroupElt wMcElt in mcgaLine.m_LEqtGroupElt)
        {
            if (wMcElt.m_Value == _Card)
            {
                continue;
            }

            if (wMcElt.m_Value.CompareAbsoluteValue(_Card) == MthCardBase.ComparedAbsoluteValue.SameSign)

                return wMcElt.m_Value;
        }
        return null;
    }

    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // Cards on neither board are refused.
        bool IsLeft = MthLevelFunc.CardIsOnLeftBoard(_Card);
        bool IsRight = MthLevelFunc.CardIsOnRightBoard(_Card);

        if (IsLeft || IsRight)
        {
            //First card
            if (m_Card == null)
            {
                //First card can be opposite
                //Card on the same side
                MthCardBase mcTempSideBoard = FindOppositeCardInSameSide(IsLeft, _Card);

                //Card on the other side
                if (mcTempSideBoard == null)
                {
                    mcTempSideBoard = FindIdenticCardInOtherSide(IsLeft, _Card);
                }

                if (mcTempSideBoard != null)
                {
                    // The first card is stored as its enclosing product when it has one;
                    // m_OtherCard is filled at once only in automatic mode, otherwise it waits for
                    // the second card.
                    m_FirstCardIsLeftSide = IsLeft;

                    //Mult Control Split.
                    m_Card = _Card.m_Parent is MthCardGroupMult ? _Card.m_Parent : _Card;
                    m_OtherCard = null;

                    if (m_IsAutomatic)
                    {
                        m_OtherCard = mcTempSideBoard.m_Parent is MthCardGroupMult ? mcTempSideBoard.m_Parent : mcTempSideBoard;
                    }
                    return true;
                }
            }
            else
            {
                //Not for the advanced lvls
                if (!m_IsAutomatic && _Card != m_Card)
                {
                    // A second card is taken only in non-automatic mode and only when it differs
                    // from the first. On the same board as the first it needs OppositeSign; on the
                    // other board it needs SameSign.
                    MthCardBase mCardTested = _Card;
                    //MULT CONTROL RULE
                    if (_Card.m_Parent is MthCardGroupMult)
                    {
                        mCardTested = _Card.m_Parent;
                    }

                    if ((m_FirstCardIsLeftSide && IsLeft)
                        || (!m_FirstCardIsLeftSide && !IsLeft))
                    {
                        bool isOpposite = false;
                        isOpposite = (m_Card.CompareAbsoluteValue(mCardTested) == MthCardBase.ComparedAbsoluteValue.OppositeSign);

                        if (isOpposite)
                        {
                            m_OtherCard = mCardTested;
                            return true;
                        }
                    }

                    else if ((m_FirstCardIsLeftSide && !IsLeft)
                        || (!m_FirstCardIsLeftSide && IsLeft))
                    {
                        bool sameValue = false;
                        sameValue = (m_Card.CompareAbsoluteValue(mCardTested) == MthCardBase.ComparedAbsoluteValue.SameSign);

                        if (sameValue)
                        {
                            m_OtherCard = mCardTested;
                            return true;
                        }
                    }
                }

                // Once a first card is held, a refused second card ends here with false.
                return false;
            }
        }

        return false;
    }

    public override void ExecuteClic(
        MouseUtil.Evt _Evt,
        MthCardBase _Card)
    {
        if (m_Card != null)
        {
            // With a partner known, the pair is removed at once; otherwise the rule enters
            // non-automatic mode and waits for the second card.
            if (m_IsAutomatic || m_OtherCard != null)
            {
                ExecuteRule();
            }
            else
            {
                m_IsFirstCardSwiped = true;
                RlRuleMgr.m_Inst.SetNonAutoMode(this);
            }
        }
    }

    public override void GUIDrawGauffre()
    {
        if (m_Card != null)
        {
            // Highlights the held card with its rect zoomed by 1.5.
            Rect r = GeometryUtil.ZoomRect(m_Card.m_WG2, 1.5f);
            GUI.DrawTexture(
                GUIUtil.AdaptToScreenR(r),
                MthCardEltStr.m_TexSnapSelected);
        }
    }

    public override bool ExecuteNonAutoDragEnd(
        MouseUtil.Evt _Evt,
        MthCardBase _Card)
    {
        // Marks the non-automatic step finished, then reuses the diagonal swipe check of
        // ExecuteDragEnd, which calls this class's ExecuteClic.
        m_IsNonAutoFinished = true;
        return ExecuteDragEnd(_Evt, _Card);
    }

    public override void Abort()
    {
        // Clearing both cards makes the next CanExecute start again from a first card.
        base.Abort();
        m_Card = null;
        m_OtherCard = null;
    }

    void ExecuteRule()
    {
        // The flag is cleared before the two cards are handed to DestroyOrRespawn.
        m_IsFirstCardSwiped = false;
        DestroyOrRespawn(m_Card);
        DestroyOrRespawn(m_OtherCard);
    }
}
