/*
 * Implements the rule that removes a factor equal to 1 from a product, either by clicking it or by
 * swiping it off, and also strips such factors during automatic simplification of an equation.
 * CanExecute checks the card and stores it in m_Card, along with which sign and position it holds
 * in its product. ExecuteDragEnd reads those values and the swipe direction to decide whether to
 * kill, then calls ExecuteClic. ExecuteClic builds the kill animation, the card destruction and a
 * board refresh. TrySimplify runs SimplifySide again and again on each side of the equation until
 * no removable 1 is left. CanExecute must run first, since the mouse handlers act on the m_Card it
 * stores.
 */
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------------------------

public class RlRuleKill1 : RlRuleBase
{
    /// <summary>
    /// Set by CanExecute once the card has passed the value and deck checks, even when the later
    /// parent check then returns false; ExecuteDragEnd and ExecuteClic act on it.
    /// </summary>
    public MthCardBase m_Card;
    /// <summary>
    /// Cleared by every CanExecute and set only by ExecuteDragEnd just before it calls ExecuteClic,
    /// so ExecuteClic can tell a swipe from a plain click when picking the animation direction.
    /// </summary>
    public bool m_KillByDrag;
    /// <summary>
    /// True when the card is a numerator factor of its product, as reported by CardIsPositiv;
    /// recomputed by each CanExecute that reaches a product parent.
    /// </summary>
    public bool m_IsOnUpperSide = true;
    /// <summary>
    /// False when the card is the first element of its own sign in the product: no earlier
    /// numerator before a numerator card, or no earlier divisor before a divisor card. ExecuteClic
    /// then slides the product while the card goes.
    /// </summary>
    public bool m_IsOnRightSide = true;


    //-------------------------------------------------------------------------

    public RlRuleKill1()
    {
    } // RlRuleKill1

    //-------------------------------------------------------------------------

    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // Cleared on every check so that an earlier swipe never carries over into a later click.
        m_KillByDrag = false;

        if (_Card == null)
        {
            return false;
        }
        if((_Card is MthCardEltNum) == false)
        {
            return false;
        }

        MthCardEltNum mcen = (MthCardEltNum)_Card;

        // Only the value 1 can be killed, and cards still on the deck are excluded below.
        if(mcen.m_Value != 1)
        {
            return false;
        }

        if (MthLevelFunc.CardIsOnDeck(_Card))
        {
            return false;
        }

        m_Card = _Card;

        MthCardBase mcb1 = _Card.m_Parent;
        bool PositivFound = false;
        bool NegativFound = false;
        // Only a 1 sitting directly in a product qualifies; a 1 in a sum or at the top level gives
        // false.
        if (mcb1 != null) if (mcb1 is MthCardGroupMult)
        {
            MthCardGroupMult mcgm = (MthCardGroupMult)mcb1;
            if (mcgm.CardIsPositiv(_Card))
            {
                m_IsOnUpperSide = true;
            }
            else
            {
                m_IsOnUpperSide = false;
            }

            // UpRight arrow is forbidden when target is on right side
            // DownRight arrow is forbidden when target is on right side
            // The the clic anim is different according to whether the target is on the right or on the left

            m_IsOnRightSide = true;
            // Scans in order up to the card, noting whether an earlier numerator or divisor was
            // seen. Example: for elements [2, 1, divisor 3] with the card being the 1, the 2 sets
            // PositivFound, so m_IsOnRightSide stays true; for [1, 2] the 1 is first of its sign
            // and the flag becomes false.
            for (int c = 0; c < mcgm.Count(); c++)
            {
                // Identity comparison, so an equal-valued card elsewhere in the product is not
                // mistaken for this one.
                if (System.Object.ReferenceEquals(mcgm.m_LEqtGroupElt[c].m_Value, _Card))
                {
                    if (mcgm.m_LEqtGroupElt[c].m_Positiv)
                    {
                        if (!PositivFound)
                        {
                            m_IsOnRightSide = false;
                        }
                    }
                    if (!mcgm.m_LEqtGroupElt[c].m_Positiv)
                    {
                        if (!NegativFound)
                        {
                            m_IsOnRightSide = false;
                        }
                    }
                    break;
                }
                else
                {
                    if (mcgm.m_LEqtGroupElt[c].m_Positiv)
                    {
                        PositivFound = true;
                    }
                    else
                    {
                        NegativFound = true;
                    }
                }
            }
            return true; // Allowed for all
        }
        return false;
    } // CanExecute

    //-------------------------------------------------------------------------

    public override bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (m_Card == null)
        {
            return false;
        }

        // Only a quick flick counts here; a slow drag that ends on the card is rejected.
        if (!MouseUtil.HasSwipeTiming(_Evt))
        {
            return false;
        }

        MthCardGroupMult mcgm =
            m_Card.m_Parent as MthCardGroupMult;

        if (mcgm != null)
        {
            // These two flags decide which swipe directions are refused at each end of the
            // product.
            bool iArrivedRight = mcgm.IsCardTheRightMostElt(m_Card);
            bool iArrivedLeft = mcgm.IsCardTheLeftMostElt(m_Card);

            // Downward swipes are taken without a kill; when CreateAOnA is active they are left
            // to that rule.
            if (MouseUtil.m_SwipeDirection == MouseUtil.SwipeDirection.Down)
            {
                if (RlRuleMgr.m_Inst.IsRulesActivated("CreateAOnA"))
                {
                    return false;
                }
                return true;
            }
            if (MouseUtil.m_SwipeDirection == MouseUtil.SwipeDirection.DownRight && iArrivedRight)
            {
                if (RlRuleMgr.m_Inst.IsRulesActivated("CreateAOnA"))
                {
                    return false;
                }
                return true;
            }
            if (MouseUtil.m_SwipeDirection == MouseUtil.SwipeDirection.DownLeft && iArrivedLeft)
            {
                if (RlRuleMgr.m_Inst.IsRulesActivated("CreateAOnA"))
                {
                    return false;
                }
                return true;
            }
            // At the product's own edge, swiping up-outward or straight outward is refused; every
            // other direction falls through to the kill. Example: the right-most 1 swiped Right
            // returns false, while the same card swiped Left is killed.
            if (MouseUtil.m_SwipeDirection == MouseUtil.SwipeDirection.UpRight && iArrivedRight)
            {
                return false;
            }
            if (MouseUtil.m_SwipeDirection == MouseUtil.SwipeDirection.UpLeft && iArrivedLeft)
            {
                return false;
            }
            if (iArrivedLeft && MouseUtil.m_SwipeDirection == MouseUtil.SwipeDirection.Left)
            {
                return false;
            }
            if (iArrivedRight && MouseUtil.m_SwipeDirection == MouseUtil.SwipeDirection.Right)
            {
                return false;
            }
        }

        // Marks the kill as a swipe, so that ExecuteClic takes the animation direction from the
        // swipe.
        m_KillByDrag = true;

        ExecuteClic(_Evt, m_Card);

        return true;
    } // ExecuteDragEnd

    //-------------------------------------------------------------------------

    public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // The move is counted before the forbidden check, so a refused kill still counts as a
        // move.
        MthLevelInst.AddAMove();

        MthCardGroupMult mcgm = m_Card.m_Parent as MthCardGroupMult;

        // Set from IsCardTheLeftMostElt, so it is true when m_Card is the left-most element of its
        // product; below, true selects the Right direction.
        bool IsTheRightMostElt = mcgm.IsCardTheLeftMostElt(m_Card);

        MthCardGroupBase mcb1 = (MthCardGroupBase)_Card.m_Parent;

        if (mcb1 != null) if (mcb1 is MthCardGroupMult)
        {
            MthCardGroupMult mcgm1 = (MthCardGroupMult)mcb1;
            // A 1 that is the product's only numerator is refused. The forbidden animation and the
            // wrong-answer sound play, and the method returns before anything changes.
            if (mcgm1.CardIsPositiv(_Card) && mcgm1.CountPositiv() == 1)
            {
                StartAction(new ActionAnimKill1Forbidden(_Card));
                StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_WrongSolution_tuer1"));
                return;
            }
        }
        ActionSerie m_ActionSerieTotal = new ActionSerie();

        // Left is the default. It stays for a Down swipe, and for a click on any card not at index
        // 0.
        ActionAnimKill1.Direction iDirection = ActionAnimKill1.Direction.Left;
        // Kill1 on X spot is drag & drop action
        if (m_KillByDrag)
        {
            switch (MouseUtil.m_SwipeDirection)
            {
                case MouseUtil.SwipeDirection.Left:
                case MouseUtil.SwipeDirection.UpLeft:
                case MouseUtil.SwipeDirection.DownLeft:
                    iDirection = ActionAnimKill1.Direction.Left;
                    break;
                case MouseUtil.SwipeDirection.Right:
                case MouseUtil.SwipeDirection.UpRight:
                case MouseUtil.SwipeDirection.DownRight:
                    iDirection = ActionAnimKill1.Direction.Right;
                    break;
                case MouseUtil.SwipeDirection.Up:
                    // A straight-up swipe has no side of its own, so the card's position in the
                    // product decides.
                    if(!IsTheRightMostElt)  
                    { 
                     iDirection = ActionAnimKill1.Direction.Left;
                    }
                    else
                    {
                        iDirection = ActionAnimKill1.Direction.Right;
                    }
                    break;
            }
        }
        else
        { // Kill1 on Target number is a simple click
            // A click gives Right only for the first child when IsTheRightMostElt is true; every
            // other click keeps Left.
            if (_Card.GetIndexInParent() == 0)
            {
                if (!IsTheRightMostElt)
                {
                    iDirection = ActionAnimKill1.Direction.Left;
                }
                else
                {
                    iDirection = ActionAnimKill1.Direction.Right;
                }
            }
        }

        // The kill animation runs in parallel with an optional slide of the whole product.
        ActionParallel m_ActionAnimKill1Together = new ActionParallel();
        ActionAnimKill1 m_ActionAnimKill1 = new ActionAnimKill1(_Card, iDirection, 0.1f);
        m_ActionAnimKill1.m_BlockMovement = false;
        m_ActionAnimKill1Together.AddAction(m_ActionAnimKill1);
        // When the card leads its sign and numerators outnumber divisors, the product is slid
        // right. The slide is the card's width, halved when there is at least one divisor and
        // exactly one more numerator than divisors. Example: a card width of 80 with 3 numerators
        // and 2 divisors gives 40; with 3 numerators and no divisor it gives 80.
        if (m_IsOnRightSide == false && mcb1.CountPositiv() > mcb1.CountNegativ())
        {
            float m_FloatHowFar = _Card.m_WG2.width;
            if (mcb1.CountNegativ() > 0 && mcb1.CountPositiv() == mcb1.CountNegativ() + 1)
            { m_FloatHowFar = m_FloatHowFar / 2; }
            Vector2 m_Vect2Where = new Vector2(mcb1.m_WG2.x + m_FloatHowFar, mcb1.m_WG2.y);
        
            // The slide is added only for cards at most two levels below the board level. It takes
            // the kill animation's duration, so both end together.
            if (m_Card.CountLevel() <= MthCardBase.m_BoardLevel + 2)
            {
                float m_FloatHowLong = m_ActionAnimKill1.m_HowLong;
                
                    ActionCardZoom m_ActionCardZoom = new ActionCardZoom(mcb1, m_Vect2Where, mcb1.m_ZG2, m_FloatHowLong);
                    m_ActionAnimKill1Together.AddAction(m_ActionCardZoom);
                
            }
            
        }

        // Order of the series: the parallel animation, then destruction of the card, then a board
        // refresh.
        m_ActionSerieTotal.AddAction(m_ActionAnimKill1Together); // Parallele

        ActionCardDestroy m_ActionCardDestroy = new ActionCardDestroy(_Card);
        m_ActionSerieTotal.AddAction(m_ActionCardDestroy); // The disappear action is in series

        m_ActionSerieTotal.AddAction(new ActionRefreshBoard());
        // Create the final Action Serie

        StartAction(m_ActionSerieTotal);

        // The sound is started as a separate action, so it plays alongside the series and not
        // after it.
        StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_Kill1"));
    } // ExecuteClic
    //-------------------------------------------------------------------------
    // 1 * a + ... => a + ...
    public override bool TrySimplify(ref MthCardLine _Eqt, List<MthCardBase> _LCard)
    {
        // The left side is simplified until SimplifySide finds nothing more, then the right side.
        // Each SimplifySide call removes at most one factor, hence the loops. Returns true if
        // either side changed.
        bool m_BoolHasChanged = false;
        MthCardGroupAdd m_groupLeftSide = _Eqt.m_LeftSide as MthCardGroupAdd;
        MthCardGroupAdd m_groupRightSide = _Eqt.m_RightSide as MthCardGroupAdd;
        bool m_SimplificationFoundLeft = false;
        bool m_SimplificationFoundRight = false;
        do
        {
            m_SimplificationFoundLeft = SimplifySide(ref m_groupLeftSide);
            if (m_SimplificationFoundLeft)
            { m_BoolHasChanged = true; }
        }
        while (m_SimplificationFoundLeft);
        do
        {
            m_SimplificationFoundRight = SimplifySide(ref m_groupRightSide);
            if (m_SimplificationFoundRight) 
            { m_BoolHasChanged = true; }
        }
        while (m_SimplificationFoundRight);
        return m_BoolHasChanged;
    } // TrySimplify


    //-----------------------------------------------------------------------------
    private bool SimplifySide(ref MthCardGroupAdd _Gp)
    {
        // Gathers every product nested anywhere in the sum, then acts on the first one that holds
        // a removable 1.
        List<MthCardGroupMult> lgpMult = new List<MthCardGroupMult>();
        _Gp.GetLGpMultRecursiv(ref lgpMult);
        foreach (MthCardGroupMult mcgm in lgpMult)
        {
            bool m_BoolHasChanged = false;
            bool m_NegativeFound = false;
            int CountPositive = 0;

            int CountNegative = 0;
            MthCardGroupBase.EqtGroupElt m_NumOne1 = null;
            // Counts numerators and divisors, and keeps the last element whose text is "1".
            for (int c = 0; c < mcgm.m_LEqtGroupElt.Count; c++)
            {
                if (!mcgm.m_LEqtGroupElt[c].m_Positiv)
                { CountNegative++; }
                else
                { CountPositive++; }
                if (mcgm.m_LEqtGroupElt[c].m_Value is MthCardEltNum)
                {
                    if (((MthCardEltNum)mcgm.m_LEqtGroupElt[c].m_Value).m_StrValue == "1")
                    {
                        m_NumOne1 = mcgm.m_LEqtGroupElt[c];
                    }
                }
            }
            m_NegativeFound = CountNegative > 0;
            // The one case kept is a 1 that is the only numerator of a product with divisors, as
            // in 1/a. Example: [1, a] loses its 1, [1, divisor a] is left as it is, and [1, a,
            // divisor b] becomes [a, divisor b].
            m_BoolHasChanged = m_NegativeFound && CountPositive == 1 && m_NumOne1 != null && m_NumOne1.m_Positiv;
            if (m_BoolHasChanged == false && m_NumOne1 != null)
            {
                mcgm.m_LEqtGroupElt.Remove(m_NumOne1);
                // A product left with a single numerator factor is replaced by a copy of that
                // factor in the sum; a single divisor stays in its product.
                if (mcgm.m_LEqtGroupElt.Count == 1 && mcgm.m_LEqtGroupElt[0].m_Positiv)
                {
                    MthCardBase mcb = mcgm.m_LEqtGroupElt[0].m_Value.Clone();
                    _Gp.RemoveChild(mcgm);
                    _Gp.Add(mcb);
                }
                // Returns right after one change, and the caller calls again to find any further
                // 1s.
                return true;
            }
        }
        return false;
    } // SimplifySide
    //-----------------------------------------------------------------------------
}
