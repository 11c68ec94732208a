/*
 * Lets a product card whose sign flag is false be dragged onto a card of the same value with a
 * true flag in the same product. CanExecute finds the matching cards and registers a snap target
 * rect over each one. When the drag ends on one of them, ExecuteSnappingDragEnd removes the
 * dragged board card and runs an animation that uses the snapped target's associated card.
 * TrySimplify applies the same cancellation directly to the equation tree: it pairs a number or
 * text card having a false flag with a card of equal magnitude having a true flag, and replaces
 * the pair by 1 or -1.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlRuleXDivX : RlRuleSnapTargetBase
{
    /// <summary>
    /// Holds the start card's sign flag. It keeps its previous value if the card is not found in
    /// its parent's list.
    /// </summary>
    private bool m_StartCardIsAbove = true;     //  vient du dessus du diviseur ?
    //---------------------------------------------------------------
    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // m_CardStart is cleared and StartSnapTarget is called before any early return, so each
        // call begins afresh even when it refuses.
        m_CardStart = null;
        StartSnapTarget();
        if (_Card==null)
        {
            return false;
        }
        if (MthLevelFunc.CardIsOnDeck(_Card))
        {
            return false;
        }
        //  la carte de depart doit etre dans un groupe mult
        MthCardBase mcbNew = (MthCardBase) _Card.m_Parent;
        if (mcbNew==null || (mcbNew is MthCardGroupMult)==false)
        {
            return false;
        }
        MthCardGroupMult mcgm = (MthCardGroupMult) mcbNew;
        foreach (MthCardGroupBase.EqtGroupElt ege in mcgm.m_LEqtGroupElt)
        {
            if (ege.m_Value==_Card)
            {
                m_StartCardIsAbove = ege.m_Positiv;
                break;
            }
        }
        // Only a start card whose sign flag is false may be dragged.
        if (m_StartCardIsAbove==true)
        {
            return false;
        }
        //  on test si on figure une autre carte de cette valeur, en haut de la fraction
        bool bRes = false;
        foreach (MthCardGroupBase.EqtGroupElt ege in mcgm.m_LEqtGroupElt)
        {
            MthCardBase mcb = ege.m_Value;
            // Candidates are the other elements of the same product that have the opposite sign
            // flag, are not bracket bubbles and have the same value.
            if (mcb!=_Card && (ege.m_Positiv!=m_StartCardIsAbove) && (MthLevelFunc.IsCardBubbleBracket(mcb)==false) && mcb.IsSameValue(_Card))
            {
                Rect r = On(mcb);
                float	tileSize = MthBoard.GetBoardCardSize(r.center);
                // The target area is the card's rect grown by a quarter of the board tile size and
                // shifted by a quarter tile in y. With a 64 tile, both amounts are 16.
                r = GeometryUtil.ExpandRect(r, tileSize/4);
                r.y -= tileSize/4;
                RegisterSnapTarget(new RlSnapTarget(r, this, mcb, RlSnapTarget.Orientation.Complete));
                bRes = true;
            }
        }
        
        // True only if at least one target was registered.
        return bRes;
    }
    //---------------------------------------------------------------
    static bool IsSameOrOppositeValue(MthCardBase egeValue, MthCardBase _Card)
    {
        return egeValue.IsSameValue(_Card) || egeValue.IsOppositeValue(_Card);
    }
    
    //---------------------------------------------------------------
    public override bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        MthLevelInst.AddAMove();
        
        // The dragged card's board copy is removed and the layout recomputed before the animation
        // is built, so the remaining cards are placed without it.
        RlRuleMgr.m_Inst.m_BoardCardDrag.m_Parent.RemoveChild(RlRuleMgr.m_Inst.m_BoardCardDrag);
        DplMgr.ComputeEqtRect(MthLevelInst.m_Instance.GetEqtLine());
        
        // A clone of the dragged card is passed to the animation, together with the board copy and
        // the snapped target's associated card.
        MthCardBase mcbNew = RlRuleMgr.m_Inst.m_CardDrag.Clone();
        ActionSerie actSer = new ActionSerie();
        ActionAnimAdivA act = new ActionAnimAdivA(RlRuleMgr.m_Inst.m_BoardCardDrag, m_RSTFound.m_AssociatedCard, mcbNew);

        actSer.AddAction(act);
        actSer.AddAction(new ActionRefreshBoard());
        StartAction(actSer);
        
        ActionSerie actSer2 = new ActionSerie();
        // A second series runs alongside the animation and plays the sound after 272 ms.
        actSer2.AddAction(new ActionWait(272/1000.0f));
        actSer2.AddAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_Rule_a_by_a"));
        StartAction(actSer2);
        return true;
    }
    //---------------------------------------------------------------
    public override bool TrySimplify(ref MthCardLine _Eqt, List<MthCardBase> _LCard)
    {
        // Each side is simplified until a pass changes nothing, and the result is true if either
        // side changed. Both sides must be add groups: the as casts give null otherwise, and
        // SimplifySide would then fail.
        bool bRet = false;
        MthCardGroupAdd gpP = _Eqt.m_LeftSide as MthCardGroupAdd;
        MthCardGroupAdd gpQ = _Eqt.m_RightSide as MthCardGroupAdd;
        
        bool bPSimpl = false;
        bool bQSimpl = false;
        
        do
        {
            bPSimpl = SimplifySide(ref gpP);
            if (bPSimpl)
            {
                bRet = true;
            }
        } while (bPSimpl);
        
        do
        {
            bQSimpl = SimplifySide(ref gpQ);
            if (bQSimpl)
            {
                bRet = true;
            }
        } while (bQSimpl);
        
        return bRet;
    }
    
    //---------------------------------------------------------------
    private bool SimplifySide(ref MthCardGroupAdd _Gp)
    {
        List<MthCardGroupMult> lGpMult = new List<MthCardGroupMult>();
        _Gp.GetLGpMultRecursiv(ref lGpMult);
        
        // Every product found anywhere in the side is scanned. For each element i with a false
        // sign flag, every other element j with a true flag is compared by absolute value.
        foreach (MthCardGroupMult gpMult in lGpMult)
        {
            for (int i=0; i<gpMult.m_LEqtGroupElt.Count; ++i)
            {
                if (gpMult.m_LEqtGroupElt[i].m_Value is MthCardEltStr || gpMult.m_LEqtGroupElt[i].m_Value is MthCardEltNum)
                {
                    MthCardBase mcElt = gpMult.m_LEqtGroupElt[i].m_Value;
                    if (gpMult.m_LEqtGroupElt[i].m_Positiv==false)
                    {
                        for (int j=0; j<gpMult.m_LEqtGroupElt.Count; ++j)
                        {
                            if (i!=j)
                            {
                                if (gpMult.m_LEqtGroupElt[j].m_Positiv==true)
                                {
                                    if (gpMult.m_LEqtGroupElt[j].m_Value is MthCardEltStr || gpMult.m_LEqtGroupElt[j].m_Value is MthCardEltNum)
                                    {
                                        MthCardBase mcEltInf = gpMult.m_LEqtGroupElt[j].m_Value;
                                        MthCardBase.ComparedAbsoluteValue ca = mcElt.CompareAbsoluteValue(mcEltInf);
                                        if (ca!=MthCardBase.ComparedAbsoluteValue.DifferentValue)
                                        {
                                            gpMult.RemoveChild(mcEltInf);
                                            gpMult.RemoveChild(mcElt);
                                            // Equal cards give 1 and opposite ones give -1. In [3,
                                            // 3 with a false flag] both cards go and 1 remains,
                                            // while [-x, x with a false flag] leaves -1.
                                            int ex = ca==MthCardBase.ComparedAbsoluteValue.SameSign ? 1 : -1;
                                            MthCardGroupAdd gpParent = gpMult.m_Parent as MthCardGroupAdd;
                                            // An emptied product is removed from its sum, and the
                                            // number card is added to the sum instead. Otherwise
                                            // the number is appended to the product.
                                            if (gpMult.m_LEqtGroupElt.Count==0 && gpParent!=null)
                                            {
                                                gpParent.RemoveChild(gpMult);
                                                gpParent.Add(new MthCardEltNum(ex, MthCardPto.CardType.Transparent));
                                            }
                                            else
                                            {
                                                gpMult.Add(new MthCardEltNum(ex, MthCardPto.CardType.Transparent));
                                            }
                                            // Returns at once because the product lists were just
                                            // changed; TrySimplify calls again to handle the next
                                            // pair.
                                            return true;
                                        }
                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
}
