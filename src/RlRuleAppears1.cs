/*
 * Adds a new number card of value 1 beside a swiped card, as a factor of a product. CanExecute
 * accepts a card only when its parent is a product or a sum. It records which case applies, the
 * card and the parent in fields. ExecuteDragEnd and ExecuteClic read those fields, so CanExecute
 * must run first for the same card. ExecuteClic either inserts the 1 into the card's product or
 * wraps the card and the 1 in a new product that replaces the card in its sum. It then queues the
 * appear animation, an optional shift, a board refresh and a sound.
 */
using System;
using UnityEngine;

public class RlRuleAppears1 : RlRuleBase
{
    /// <summary>
    /// Sum holding the card when it is not inside a product; set by CanExecute and used by
    /// ExecuteClic to swap the card for the new product.
    /// </summary>
    public MthCardGroupAdd m_ParentMcga;
    public MthCardBase m_Card;
    /// <summary>
    /// Product that receives the new card: either the card's own parent product, or the product
    /// ExecuteClic builds around a card taken from a sum.
    /// </summary>
    public MthCardGroupMult m_mcgm;
    /// <summary>
    /// True when the last accepted card sits in a product; selects the insert branch rather than
    /// the wrap branch in ExecuteClic.
    /// </summary>
    public bool m_IsCardInMultGrp = true;
    /// <summary>
    /// Written only by ExecuteDragEnd; a direct ExecuteClic uses whatever value the last swipe
    /// left, which starts as left.
    /// </summary>
    public bool m_IsLeftDirSwipe = true;

    public RlRuleAppears1()
    {
    }

    /// <summary>
    /// Null, deck, empty-bubble and zero cards are refused before any field is written, so a
    /// refusal leaves the previous card's state in place.
    /// </summary>
    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (null == _Card)
        {
            return false;
        }

        if (MthLevelFunc.CardIsOnDeck(_Card))
        {
            return false; // Cannot sort cards on deck.
        }

        if (MthLevelFunc.IsCardEmptyBubble(_Card))
        {
            return false;
        }

        // Only MthCardEltNum cards get the zero test; other card kinds pass straight through to
        // the parent checks.
        MthCardEltNum cardNum = _Card as MthCardEltNum;
        if (cardNum != null && cardNum.Is0())
        {
            return false;
        }

        MthCardBase parent = _Card.m_Parent;

        // The product test comes before the sum test; a card with any other parent, or none, is
        // refused.
        if (parent != null && parent is MthCardGroupMult)
        {
            m_IsCardInMultGrp = true;
            m_mcgm = parent as MthCardGroupMult;

            m_Card = _Card;
            return true;
        }

        if (parent != null && parent is MthCardGroupAdd)
        {
            m_IsCardInMultGrp = false;

            m_ParentMcga = parent as MthCardGroupAdd;

            m_Card = _Card;
            return true;
        }

        return false;
    }


    public override bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // A move without swipe timing, or whose swipe was not classed horizontal, ends here and
        // adds nothing.
        if (!MouseUtil.HasSwipeTiming(_Evt))
        {
            return false;
        }

        if (MouseUtil.m_SwipeType != MouseUtil.SwipeType.Horizontal)
        {
            return false;
        }


        {
            // Left only when horizontal travel dominates and x decreased. For example, start
            // (10,0) and end (4,2) give |−6| > |2| and sign −1, so left. Rightward or
            // vertical-dominant travel counts as right.
            bool IsSwipeHorizontal = Mathf.Abs(_Evt.m_Pos.x - _Evt.m_StartPos.x) > Mathf.Abs(_Evt.m_Pos.y - _Evt.m_StartPos.y);
            bool IsLeftDirection = Mathf.Sign(_Evt.m_Pos.x - _Evt.m_StartPos.x) < 0.0f;

            m_IsLeftDirSwipe = IsLeftDirection && IsSwipeHorizontal;
        }

        // Edge checks run only for a card inside a product; a card in a sum accepts either
        // horizontal direction.
        MthCardGroupMult parent = m_Card.m_Parent as MthCardGroupMult;
        if (null != parent)
        {
            bool isTheRightMostElt = parent.IsCardTheRightMostElt(m_Card);
            bool isTheLeftMostElt = parent.IsCardTheLeftMostElt(m_Card);

            // A factor in the middle of the product is refused, since the new 1 can only join an
            // end.
            if (!isTheRightMostElt && !isTheLeftMostElt)
            {
                return false;
            }

            // A lone factor is both leftmost and rightmost and accepts either direction. Otherwise
            // the swipe must point away from the group: right for the rightmost factor, left for
            // the leftmost.
            if (isTheRightMostElt != isTheLeftMostElt)
            {
                if (isTheRightMostElt && m_IsLeftDirSwipe)
                {
                    return false;
                    // We are on the rightmost element but they want to swipe the element to the left.
                }

                if (isTheLeftMostElt && !m_IsLeftDirSwipe)
                {
                    return false;
                    // We are on the leftmost element but they want to swipe the element to the right.
                }
            }
        }

        // Passes m_Card, the card stored by CanExecute, rather than the event's card.
        ExecuteClic(_Evt, m_Card);
        return true;
    }

    public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // The move is counted before the card tree changes.
        MthLevelInst.AddAMove();


        MthCardEltNum num = new MthCardEltNum(1.0f, RlRuleMgr.GetPreferedCardType());

        if (m_IsCardInMultGrp)
        {
            bool IsPositiv = true;
            // The new factor copies the sign of the swiped factor's entry. If no entry matches,
            // the sign stays positive; with several matches, the last one wins.
            for (int i = 0; i < m_mcgm.m_LEqtGroupElt.Count; i++)
            {
                if (m_mcgm.m_LEqtGroupElt[i].m_Value == m_Card)
                {
                    IsPositiv = m_mcgm.m_LEqtGroupElt[i].m_Positiv;
                }
            }
            if (m_IsLeftDirSwipe)
            {
                // Index 0 puts the 1 at the left end of the product.
                m_mcgm.m_LEqtGroupElt.Insert(0, new MthCardGroupBase.EqtGroupElt(IsPositiv, num));
                num.m_Parent = m_mcgm;
            }
            else
            {
                // A right swipe inserts at the index reported by the group's Count().
                int lastIndex = m_mcgm.Count();
                m_mcgm.m_LEqtGroupElt.Insert(lastIndex, new MthCardGroupBase.EqtGroupElt(IsPositiv, num));
                num.m_Parent = m_mcgm;
            }
        }
        else
        {
            // Card from a sum: a new product holding the card and the 1 replaces the card's entry
            // in the sum.
            MthCardGroupMult thecg = new MthCardGroupMult();

            m_mcgm = thecg;

            // The new number and the new product take their starting values from the swiped card.
            num.m_ZL2 = _Card.m_ZL2;
            num.m_ZG2 = _Card.m_ZG2;

            thecg.m_WG2 = _Card.m_WG2;
            thecg.m_WL2 = _Card.m_WG2;
            thecg.m_ZL2 = _Card.m_ZL2;

            if (m_IsLeftDirSwipe)
            {
                thecg.Add(num);
                thecg.Add(_Card);
            }
            else
            {
                thecg.Add(_Card);
                thecg.Add(num);
            }
            _Card.m_WL2.x = 0;
            _Card.m_WL2.y = 0;

            // The entry object stays and only its value changes, so the entry's sign in the sum is
            // kept.
            foreach (var elt in m_ParentMcga.m_LEqtGroupElt)
            {
                if (elt.m_Value == _Card)
                {
                    elt.m_Value = thecg;
                    thecg.m_Parent = m_ParentMcga;
                }
            }
        }

        ActionSerie ActionSerieToDo = new ActionSerie();

        ActionParallel Paral = new ActionParallel();

        ActionAnimAppears1.Direction dir;
        if (m_IsLeftDirSwipe)
        {
            dir = ActionAnimAppears1.Direction.Left;
        }
        else
        {
            dir = ActionAnimAppears1.Direction.Right;
        }

        // The new number appears from the side the swipe pointed to.
        ActionAnimAppears1 actionNumberAppears = new ActionAnimAppears1(num, dir, 0.1f, false, true);
        Paral.AddAction(actionNumberAppears);

        // The shift is considered only for a newly built product on a left swipe, where the 1
        // lands in front of the card.
        if (m_IsCardInMultGrp == false)
        {

            if (m_IsLeftDirSwipe)
            {
                // The product is moved only when positive entries outnumber negatives by more than
                // one, for example 3 positive against 1 negative.
                if (m_mcgm.CountPositiv() > m_mcgm.CountNegativ() + 1)
                {
                    num.ComputeLocal();
                    // The shift is one card size scaled by the product's m_ZG2.x. For example, a
                    // card size of 100 and m_ZG2.x of 0.5 place the product 50 units left of the
                    // card's m_WG2.x.
                    float ShiftValue = PrefMgr.m_CardSize * m_mcgm.m_ZG2.x;
                    if ((m_mcgm.CountNegativ() > 0) && (m_mcgm.CountPositiv() == (m_mcgm.CountNegativ() + 1)))
                    {
                        //if \cte{1} is added to an expression with an equal amount of positive and negative terms, then \cte{1} is already taking the room of a negative term
                        ShiftValue /= 2;
                    }
                    Vector2 WantToGo = new Vector2(_Card.m_WG2.x - ShiftValue, _Card.m_WG2.y);
                    // The move is queued only when the sum's CountLevel() is at most m_BoardLevel.
                    if (m_ParentMcga.CountLevel() <= MthCardBase.m_BoardLevel)
                    {
                        float FirstDelay = 0f;

                        ActionCardGoTo RefreshPos = new ActionCardGoTo(m_mcgm, WantToGo, FirstDelay);

                        Paral.AddAction(RefreshPos);
                    }
                }
            }
        }

        // The animations run together as one step, and the board refresh is added to the series
        // after that step.
        ActionSerieToDo.AddAction(Paral);

        ActionSerieToDo.AddAction(new ActionRefreshBoard());

        StartAction(ActionSerieToDo);

        // The sound is queued as a separate action, not inside the series.
        StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_Kill1"));
    }
}
