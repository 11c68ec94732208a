/*
 * Turns a lone board card that is not inside a product. The card is wrapped in a new product with
 * a -1 card placed before it, then its turn is animated with input blocked, and the board is
 * refreshed.
 */
using UnityEngine;

public class RlRuleTurnOnlyCard : RlRuleBase 
{
    private MthCardGroupAdd m_Board;
    
    //---------------------------------------------------------------
    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card==null)
        {
            return false;
        }
        if(_Card.IsAGroup())
        {
            return false;
        }
        if (_Card is MthCardEltNum && ((MthCardEltNum)_Card).Is0())
        {
            return false; 
        }
        
        if (MthLevelFunc.CardIsOnDeck(_Card))
        {
            return false;
        }
        // Cards already inside a product are refused.
        if (_Card.m_Parent is MthCardGroupMult)
        {
            return false;
        }
        if (_Card is MthCardEltBubble) 
        {
            return false;
        }

        return true;
    }
    
    //---------------------------------------------------------------
    public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        MthLevelInst.AddAMove();

        // The parent is cast to a group without a check, so the card must sit in a group;
        // CanExecute does not test this.
        MthCardGroupBase mcg = (MthCardGroupBase)_Card.m_Parent;
        MthCardGroupMult mcgm = new MthCardGroupMult();
        MthCardEltNum mcn = new MthCardEltNum(-1, RlRuleMgr.GetPreferedCardType());
        mcn.m_ZL2 = _Card.m_ZL2;
        mcn.m_ZG2 = _Card.m_ZG2;
        mcgm.Add(mcn);
        mcgm.Add(_Card);
        mcgm.m_WL2 = _Card.m_WL2;
        // The product takes the card's place and extends one card width, scaled by its global
        // zoom, to the left to make room for the -1 card.
        mcgm.m_WL2.x -= PrefMgr.m_CardSize * mcgm.m_ZG2.x;
        // The card's local position is now relative to the new product, so it is reset to the
        // origin.
        _Card.m_WL2.x = 0;
        _Card.m_WL2.y = 0;
        mcg.ReplaceChild(_Card, mcgm);
        
        ActionSerie actSer = new ActionSerie();
        
        ActionCardTurn act = new ActionCardTurn(_Card, 0.5f);
        actSer.AddAction(act);

        actSer.AddAction(new ActionBlockInput(m_Name));
        actSer.AddAction(new ActionRefreshBoard());
        StartAction(actSer);

        StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_T_TurnInMult"));

    }
    
    //---------------------------------------------------------------
}
