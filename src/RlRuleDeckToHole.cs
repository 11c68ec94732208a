/*
 * A rule for dragging a deck card onto a hole card on the board. CanExecute accepts only deck
 * cards that are not capsules or bubbles; it starts the "wants to go" action on the card and turns
 * on left and right snapping. While the card is dragged, the first pass looks for the nearest hole
 * within the snapping radius and claims it as the target, and the second pass stores that card in
 * m_CardSnapped and highlights it. On a snapping drop, the hole is replaced in its parent by a
 * clone of m_CardStart. A plain drop only ends the action.
 */
using UnityEngine;


public class RlRuleDeckToHole : RlRuleBase
{
    public bool m_SnapHole;
    public MthCardBase m_CardStart;
    public MthCardBase m_CardSnapped;

    /// <summary>
    /// The snapping radius is half a card size. The nearest-card search and the distance test both
    /// use it, so a hole must lie within half a card of the cursor.
    /// </summary>
    private float m_SnappingRadius = PrefMgr.m_CardSize/2;
    private ActionCardWantsToGo m_DeckCardWantsToGo;
    
    // -------------------------------------------------------------[ Methods ]----------------------------

    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card == null) { return false; }
        if (_Card is MthCardCapsule || _Card is MthCardEltBubble) { return false; }
        
        // Can we execute?
        if (MthLevelFunc.CardIsOnDeck(_Card))
        {
            // Start action
            m_DeckCardWantsToGo = new ActionCardWantsToGo(_Card, OverWantsToGo(_Card));
            // This action is ended in ExecuteDragEnd, so every accepted CanExecute relies on that
            // method running later.
            m_DeckCardWantsToGo.StartAction();
            
            // Prepare stuff
            MthBoard.m_SnapPossibleLeft = true;
            MthBoard.m_SnapPossibleRight = true;
            
            return true;
        }

        return false;
    }


    public override void ExecuteDragStart(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        m_SnapHole = false;
        m_CardStart = _Card;
        m_CardSnapped = null;
    }


    
    public override bool ExecuteDragMoveFirstPass(MouseUtil.Evt _Evt, ref TargetInfo _TargetInfo)
    {
        Vector2  PosGlobalLayout = _Evt.m_Pos;
        
        // Check if we're close to a complete hole
        MthCardBase card = MthLevelInst.m_Instance.FindNearestCardAtPos(PosGlobalLayout, m_SnappingRadius);
        if (card != null)
        {
            // We only want to snap on a hole
            if (!MthLevelFunc.CardIsOnDeck(card) && card is MthCardHole)
            {
                // The distance is measured to the hole's global rect. It must be smaller than
                // DistMin, which other rules may already have lowered in this pass, and smaller
                // than the radius.
                var dist = GeometryUtil.DistToRect(card.m_WG2, PosGlobalLayout);
                if (dist < _TargetInfo.DistMin && dist < m_SnappingRadius)
                {
                    _TargetInfo.m_IsGauffre = false;
                    _TargetInfo.m_Card = card;
                    _TargetInfo.DistMin = dist;
                    // Priority 10 is above the limit of 5 checked by
                    // RlRuleDeckToMultOrDiv.ExecuteDragMoveFirstPass, so once a hole is claimed
                    // here the multiply and divide rules skip the pass.
                    _TargetInfo.Priority = 10;

                    return true;
                }
            }
        }

        return false;
    }


    
    public override void ExecuteSnappingDragMove(MouseUtil.Evt _Evt)
    {
        Vector2  PosGlobalLayout = _Evt.m_Pos;
        
        // Check if we snap on an another hole
        MthCardBase card = MthLevelInst.m_Instance.FindNearestCardAtPos(PosGlobalLayout, m_SnappingRadius);
        // The cursor is still over the same card, so the current highlight is kept.
        if (card == m_CardSnapped) { return; }
        
        // Unsnap old one
        if (m_CardSnapped != null) m_CardSnapped.m_IsSnapSelected = false;

        // Reset static as well
        RlRuleMgr.m_Inst.SnappedRule = null;
    }

 
    public override bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // Build the operation
        MthCardBase parent = m_CardSnapped.m_Parent;
        // The hole receives a clone, so m_CardStart itself stays in the deck. This needs
        // m_CardSnapped to have been set by the second pass.
        parent.ReplaceChild(m_CardSnapped, m_CardStart.Clone());

        return true;
    }


    public override bool ExecuteNonAutoDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        return false;
    }
    
    
    public override bool ExecuteNonAutoSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        return false;
    }
    

    public override void ExecuteDragMoveSecondPass(MouseUtil.Evt _Evt, TargetInfo _TargetInfo)
    {
        // A non-gauffre target with a card becomes the snapped card. A gauffre target only raises
        // m_SnapHole and clears the snapped card.
        if (_TargetInfo.m_IsGauffre == false)
        {
            if (_TargetInfo.m_Card != null)
            {
                m_CardSnapped = _TargetInfo.m_Card;
                m_CardSnapped.m_IsSnapSelected = true;
            }
        }
        else
        {
            m_SnapHole = true;
            m_CardSnapped = null;
        }
    }


    public override bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // Deck card doesn't want to go anymore!
        m_DeckCardWantsToGo.EndAction();
        
        // Return false in all cases to prevent the standard snap
        return false;
    }


}
