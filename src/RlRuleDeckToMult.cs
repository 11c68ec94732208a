/*
 * Configures the shared multiply-or-divide rule for multiplication: it works on the left gap side
 * (m_KSide 0) and inserts the card with a positive sign. When the snapped card is shallow enough,
 * it also draws a multiply button between that card and the final target rect.
 */
using UnityEngine;


public class RlRuleDeckToMult : RlRuleDeckToMultOrDiv
{
    public RlRuleDeckToMult()
    {
        m_Name = "DeckToMult";

        m_KSide = 0;          // 0 Left    1: Right
        m_IsPositiv = true;
    }
    
    
    public override void GUIDrawSnap()
    {
        base.GUIDrawSnap();

        // The button is skipped for targets nested more than 3 levels deep or that are already a
        // mult group.
        if (!IsSnapOnAloneCardOnDeck()) return;
        
        // Draw symbol "x" between 
        if (m_MultDivResources.CanDrawMultiplyBouton())
        {
            Rect rectLeft;
            Rect rectRight;
            bool isGauffreFromLeft = true;
            // The x positions decide which rect is drawn on the left. If the target card lies left
            // of its snap card, the card goes on its right, so isGauffreFromLeft is false.
            if (m_RSTFound.m_AssociatedCard.GetVisibleCardRect().x < m_RSTFound.m_SnapToSee.GetVisibleCardRect().x)
            {
                rectLeft = m_RSTFound.m_AssociatedCard.GetVisibleCardRect();
                rectRight = m_RSTFound.m_FinalTarget;
                isGauffreFromLeft = false;
            }
            else
            {
                rectLeft = m_RSTFound.m_FinalTarget;
                rectRight = m_RSTFound.m_AssociatedCard.GetVisibleCardRect();
                isGauffreFromLeft = true;
            }
                
            Rect rectBouton = m_MultDivResources.DrawMultiplyBoutonBetween(rectLeft, rectRight, m_RSTFound.m_AssociatedCard.m_ZG2, isGauffreFromLeft);

            m_Logger.Debug("DrawMultiplyBouton {0} == {1} == {2} == {3}", m_RSTFound, rectLeft, rectRight, rectBouton);
        }
        
    }
}
