using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Rule for clicking a divisor card: every hole on both sides is filled with a clone of it.
/// </summary>
public class RlRuleDenoToCardHole : RlRuleBase
{
    public RlRuleDenoToCardHole()
    {
    }
    
    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card == null) { return false; }
        if (_Card is MthCardCapsule || _Card is MthCardEltBubble) { return false; }
        
        // Deck is not for this rule
        if (MthLevelFunc.CardIsOnDeck(_Card))
        {
            return false;
        }

        if (_Card.m_Parent is MthCardGroupMult)
        {
            // We find the entry corresponding to _Card
            for (int _IdCard = 0; _IdCard < ((MthCardGroupBase) _Card.m_Parent).m_LEqtGroupElt.Count; _IdCard++)
            {
                // DenoToHole works only on negative value!
                if (((MthCardGroupBase) _Card.m_Parent).m_LEqtGroupElt[_IdCard].m_Value == _Card)
                {
                    // Only a negative entry of a mult group, i.e. a divisor, triggers this rule.
                    return ((MthCardGroupBase) _Card.m_Parent).m_LEqtGroupElt[_IdCard].m_Positiv == false;
                }
            }
        }
        
        return false;
    }
    
    public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // We add an hole to the gap!
        List<MthCardBase> lholeSnap = new List<MthCardBase>();                        // To cast only one time, not one time by round
        // Collects holes from both sides first, then replaces them, so the tree is not changed
        // while being searched.
        MthLevelInst.m_Instance.GetEqtLine().m_LeftSide.CountCard(lholeSnap, (MthCardEltStr)MthCardBk.m_CardHole, false);
        MthLevelInst.m_Instance.GetEqtLine().m_RightSide.CountCard(lholeSnap, (MthCardEltStr)MthCardBk.m_CardHole, false);

        for( int _IdResult = 0; _IdResult < lholeSnap.Count; _IdResult++ )
        {
            lholeSnap[_IdResult].m_Parent.ReplaceChild(lholeSnap[_IdResult], _Card.Clone());
        }
        
        // Show modified
        StartAction(new ActionRefreshBoard());
    }
}
