/*
 * Splits a positive whole-number card on the board into two factors when it is clicked. The first
 * factor is the smallest of 2, 3, 5, 7 or 11 that divides the number, and the second is the
 * quotient. CanExecute filters the card, and ExecuteClic calls it again before editing the tree,
 * so both depend on FindFirstFactor giving the same answer. The two new cards go into the
 * surrounding product, or into a new product put in the card's place. The second factor is then
 * animated in before the board is refreshed.
 */
using UnityEngine;



public class RlRuleSplitN : RlRuleBase 
{
    /// <summary>
    /// Only these primes are tried, in increasing order, so a number whose prime factors are all
    /// above 11 cannot be split: 169 gives no factor.
    /// </summary>
    private int[] m_APrimaryNumber = {2, 3, 5, 7, 11};

    public int FindFirstFactor(int N)
    {
        if (N==0)
        {
            return -1;
        }
        for (int i=0;i<m_APrimaryNumber.Length; i++)
        {
            // A number equal to one of the listed primes returns -1 rather than itself. For 3, the
            // first pass fails (3%2 is 1) and the second returns -1.
            if (N==m_APrimaryNumber[i])
            {
                return -1;
            }
            if ((N%m_APrimaryNumber[i])==0)
            {
                return m_APrimaryNumber[i];
            }
        }
        return -1;
    }
    
    //---------------------------------------------------------------
    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card==null)
        {
            return false;
        }
        if (MthLevelFunc.CardIsOnDeck(_Card))
        {
            return false;
        }
        if ((_Card is MthCardEltNum)==false)
        {
            return false;
        }
        MthCardEltNum mcn = (MthCardEltNum)_Card;
        
        // Only a whole number is split: a card like 6.4 is refused.
        if (mcn.m_Value<=0 || mcn.m_Value!=Mathf.RoundToInt(mcn.m_Value))
        {
            return false;
        }
        // For 12 this finds 2. For 1 or 13 it returns -1, and the click is refused.
        if (FindFirstFactor(Mathf.RoundToInt(mcn.m_Value))==-1)
        {
            return false;
        }
        return true;
    }
    //---------------------------------------------------------------
    public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (CanExecute(_Evt, _Card)==false)
        {
            return;
        }
        MthCardEltNum mcn = (MthCardEltNum)_Card;
        
        int numberToSplit = Mathf.RoundToInt(mcn.m_Value);
        int factor1 = FindFirstFactor(numberToSplit);
        // The division is exact because factor1 divides the number: 12 gives 2 and 6, and 15 gives
        // 3 and 5.
        int factor2 = numberToSplit/factor1;

        MthLevelInst.AddAMove();
        
        MthCardEltNum mcnFact1 = new MthCardEltNum(factor1, RlRuleMgr.GetPreferedCardType());
        MthCardEltNum mcnFact2 = new MthCardEltNum(factor2, RlRuleMgr.GetPreferedCardType());
        
        if (_Card.m_Parent is MthCardGroupMult)
        {
            
            MthCardGroupMult mcgm = (MthCardGroupMult)_Card.m_Parent;
            int pos = mcgm.FindPositionOfCardInGroup(_Card);
            bool posi = mcgm.m_LEqtGroupElt[pos].m_Positiv;
            
            mcgm.ReplaceChild(_Card, mcnFact2);
            
            // Inserting at the old index puts factor1 just before factor2, so [a, 12] becomes [a,
            // 2, 6]. factor1 takes the sign flag of the replaced element, and its parent is set by
            // hand because the list is changed directly.
            mcgm.m_LEqtGroupElt.Insert(pos, new MthCardGroupBase.EqtGroupElt(posi, mcnFact1));
            mcnFact1.m_Parent = mcgm;
        }
        else
        {
            // Outside a product, the new product takes the card's local rect and zoom so that it
            // appears where the card was.
            MthCardGroupMult mcgm = new MthCardGroupMult();
            mcgm.m_WL2 = _Card.m_WL2;
            mcgm.m_ZL2 = _Card.m_ZL2;
            
            mcgm.Add(mcnFact1);
            mcgm.Add(mcnFact2);
            
            _Card.m_Parent.ReplaceChild(_Card, mcgm);
        }

        
        ActionSerie actSer = new ActionSerie();
        
        //  simple arrivee de mcnFact2
        ActionAnimAppears1.Direction dir = ActionAnimAppears1.Direction.Right;
        ActionAnimAppears1 actAnimAppear = new ActionAnimAppears1(mcnFact2, dir, 0.25f, false, true);
        actSer.AddAction(actAnimAppear);
        
        actSer.AddAction(new ActionBlockInput(m_Name));
        actSer.AddAction(new ActionRefreshBoard());
        StartAction(actSer);
        StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_Kill1"));
    }
    //---------------------------------------------------------------
}
