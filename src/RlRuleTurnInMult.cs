/*
 * Handles a click on a factor inside a product. The clicked card is turned together with one other
 * factor of the same product, or, when no suitable factor exists, a -1 card is inserted at the
 * front of the product. CanExecute stores the product in m_mcgm, which FindTargetToNegate and
 * ExecuteClic then read, so CanExecute must run on the same card before either of them. When a
 * turned element is a bracket bubble, TurnGroupAdd and TurnGroupMult walk its contents and collect
 * one turn animation per leaf card into a parallel action.
 */
using UnityEngine;

public class RlRuleTurnInMult : RlRuleBase 
{
    /// <summary>
    /// Holds the product of the last card accepted by CanExecute. It is only written on success, so
    /// a refused call leaves the previous product in place.
    /// </summary>
    private MthCardGroupMult m_mcgm;
    
    //---------------------------------------------------------------
    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card==null)
        {
            return false;
        }
        // Empty bubbles and bracket bubbles are refused as the clicked card.
        if (MthLevelFunc.IsCardEmptyBubble(_Card) || MthLevelFunc.IsCardBubbleBracket(_Card))
        {
            return false;
        }
        MthCardBase newCard = _Card.m_Parent;
        if (newCard==null)
        {
            return false;
        }
        if (newCard is MthCardGroupMult)
        {
            m_mcgm = (MthCardGroupMult)newCard;
            return true;
        }
        return false;
    }
    
    //---------------------------------------------------------------
    public MthCardGroupBase.EqtGroupElt FindTargetToNegate(MthCardBase _Card)
    {
        MthCardGroupBase.EqtGroupElt mcb = null;
        //  cas spe du stupid (il faut soit un 1 ou un -1)
        if (_Card is MthCardEltNum && Mathf.Abs(((MthCardEltNum)_Card).m_Value)==1f)
        {
            // For a card of value 1 or -1, the search first looks for another text card whose
            // m_IsRecto is false, then for another text card with a true sign flag. Number cards
            // are never chosen here, and null is returned if neither search finds a card.
            for (int i=0; i<m_mcgm.m_LEqtGroupElt.Count; ++i)
            {
                if (m_mcgm.m_LEqtGroupElt[i].m_Value!=_Card)
                {
                    if ((m_mcgm.m_LEqtGroupElt[i].m_Value is MthCardEltStr) && m_mcgm.m_LEqtGroupElt[i].m_Value.m_IsRecto==false)
                    {
                        return m_mcgm.m_LEqtGroupElt[i];
                    }
                }
            }
            for (int i=0; i<m_mcgm.m_LEqtGroupElt.Count; ++i)
            {
                if (m_mcgm.m_LEqtGroupElt[i].m_Value!=_Card)
                {
                    if ((m_mcgm.m_LEqtGroupElt[i].m_Value is MthCardEltStr) && m_mcgm.m_LEqtGroupElt[i].m_Positiv==true)
                    {
                        return m_mcgm.m_LEqtGroupElt[i];
                    }
                }
            }
            return null;
        }  
        
        // For any other card, the first other element whose m_IsRecto is false is taken: in [x,
        // 5], clicking 5 picks x only if x's m_IsRecto is false.
        foreach (MthCardGroupBase.EqtGroupElt ege in m_mcgm.m_LEqtGroupElt)
        {
            if (ege.m_Value!=_Card)
            {
                if (ege.m_Value.m_IsRecto==false)
                {
                    mcb = ege;
                    break;
                }
            }
        }
        
        if (mcb==null)
        {
            if (_Card is MthCardEltNum)
            {
                if (((MthCardEltNum)_Card).m_Value==1f || ((MthCardEltNum)_Card).m_Value==-1f)
                {
                    foreach (MthCardGroupBase.EqtGroupElt ege in m_mcgm.m_LEqtGroupElt)
                    {
                        if (ege.m_Value!=_Card)
                        {
                            mcb = ege;
                            break;
                        }
                    }
                }
            }
        }  
        // As a last resort, the first element holding a number card of value 1 is taken. The
        // clicked card is not 1 or -1 at this point, so this element is always another card.
        if (mcb==null)
        {
            foreach (MthCardGroupBase.EqtGroupElt ege in m_mcgm.m_LEqtGroupElt)
            {
                if (ege.m_Value is MthCardEltNum && ((MthCardEltNum)ege.m_Value).m_Value==1f)
                {
                    mcb = ege;
                    break;
                }
            }
        }
        return mcb;
    }       
    
    //---------------------------------------------------------------
    private void TurnGroupAdd(MthCardGroupAdd mcga, ref ActionParallel ap)    
    {
        // Descends through nested sums and products. Each leaf card gets a 0.5 s turn added to the
        // shared parallel action, so all the leaves turn at once.
        foreach (MthCardGroupBase.EqtGroupElt ege in mcga.m_LEqtGroupElt)
        {
            MthCardGroupMult mcgm = ege.m_Value as MthCardGroupMult;
            if (mcgm!=null)
            {
                TurnGroupMult(mcgm, ref ap);
            }
            else
            {
                MthCardGroupAdd mcga1 = ege.m_Value as MthCardGroupAdd;
                if (mcga1!=null)
                {
                    TurnGroupAdd(mcga1, ref ap);
                }
                else
                {
                    //  carte standard
                    ActionCardTurn act = new ActionCardTurn(ege.m_Value, 0.5f);
                    ap.AddAction(act);
                }
            }
        }
    }
    
    //---------------------------------------------------------------
    private void TurnGroupMult(MthCardGroupMult mcgm, ref ActionParallel ap)
    {
        foreach (MthCardGroupBase.EqtGroupElt ege in mcgm.m_LEqtGroupElt)
        {
            MthCardGroupAdd mcga = ege.m_Value as MthCardGroupAdd;
            if (mcga!=null)
            {
                TurnGroupAdd(mcga, ref ap);
            }
            else
            {
                MthCardGroupMult mcgm1 = ege.m_Value as MthCardGroupMult;
                if (mcgm1!=null)
                {
                    TurnGroupMult(mcgm1, ref ap);
                }
                else
                {
                    //  carte standard
                    ActionCardTurn act = new ActionCardTurn(ege.m_Value, 0.5f);
                    ap.AddAction(act);
                }
            }
            // The loop stops after the first element, so for a product only its first factor, or
            // the contents of its first group, is turned.
            break;
        }
    }
    
    //---------------------------------------------------------------
    public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // The move is counted and the sound started before the tree is touched.
        MthLevelInst.AddAMove();

        StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_T_TurnInMult"));

        MthCardGroupBase.EqtGroupElt egeTarget = FindTargetToNegate(_Card);
        if (egeTarget!=null)
        {
            // For a bracket target, its contents are turned card by card rather than the bracket
            // itself.
            if(MthLevelFunc.IsCardBubbleBracket(egeTarget.m_Value))
            {
                MthCardGroupAdd mcgm = egeTarget.m_Value as MthCardGroupAdd;
                ActionParallel ap = new ActionParallel();
                TurnGroupAdd(mcgm, ref ap);
                StartAction(ap);
            }
            else
            {
                ActionCardTurn act = new ActionCardTurn(egeTarget.m_Value, 0.5f);
                StartAction(act);
            }    
        }
        else
        {
            //  insertion d'une carte "-1"
            MthCardEltNum mcn = new MthCardEltNum(-1, RlRuleMgr.GetPreferedCardType());
            // With no partner, a -1 card is inserted at index 0 with a true sign flag. Its parent
            // is set by hand because the list is edited directly.
            m_mcgm.m_LEqtGroupElt.Insert(0, new MthCardGroupBase.EqtGroupElt(true, mcn));
            mcn.m_Parent = m_mcgm;
            
            // The product's local x moves left by one card width scaled by its global zoom, so the
            // added card widens it to the left: a card size of 64 and a zoom of 0.5 shift it by
            // 32.
            m_mcgm.m_WL2.x -= PrefMgr.m_CardSize * m_mcgm.m_ZG2.x;
            
        }

        ActionSerie actSer = new ActionSerie();
        // The target's turn was started on its own, so it runs alongside the clicked card's turn
        // in this series.
        if (MthLevelFunc.IsCardBubbleBracket(_Card))
        {
            MthCardGroupAdd mcgm = _Card as MthCardGroupAdd;
            ActionParallel ap = new ActionParallel();
            TurnGroupAdd(mcgm, ref ap);
            actSer.AddAction(ap);
        }
        else
        {
            //  carte a droite retournee        
            ActionCardTurn act = new ActionCardTurn(_Card, 0.5f);
            actSer.AddAction(act);
        }
        
        
        ActionBlockInput actBI = new ActionBlockInput(m_Name);
        actSer.AddAction(actBI);
        
        actSer.AddAction(new ActionRefreshBoard());
        StartAction(actSer);
    }
    
    //---------------------------------------------------------------
}
