/*
 * Turns a card that sits on the deck when it is clicked: a half-second turn animation plays while
 * input is blocked, the board is then refreshed, and a sound starts alongside.
 */
using UnityEngine;

public class RlRuleTurnInDeck : RlRuleBase 
{
    //---------------------------------------------------------------
    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card==null)
        {
            return false;
        }
        //  pas de tourne de bulle pour les ops
        if ((_Card is MthCardCapsule))
        {
            return false;
        }

        // Only deck cards qualify, and bubble cards among them are refused.
        if (MthLevelFunc.CardIsOnDeck(_Card)==false)
        {
            return false;
        }
        if ((_Card is MthCardEltBubble))
        {
            return false;
        }
        return true;
    }

    //---------------------------------------------------------------
    public override bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // Returning false means a drag ending on a card is never handled by this rule; it acts on
        // clicks only.
        return false;
    }

    //---------------------------------------------------------------
    public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // CanExecute is not called here, so the caller must already have checked it. No move is
        // counted for a deck turn.
        TurnCard(_Card);
    }
    
    //---------------------------------------------------------------
    private void TurnCard(MthCardBase _Card)
    {
        ActionSerie actSer = new ActionSerie();
    
        ActionCardTurn act = new ActionCardTurn(_Card, 0.5f);
        actSer.AddAction(act);
        
        ActionBlockInput actBI = new ActionBlockInput(m_Name);
        actSer.AddAction(actBI);
        
        actSer.AddAction(new ActionRefreshBoard());
        StartAction(actSer);
        StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_T_TurnInDeck"));
    }

    //---------------------------------------------------------------
}
