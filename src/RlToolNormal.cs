/*
 * Default tool, at index 0 of RlToolMgr's list. It builds the full set of card and deck rules and
 * registers them by gesture, shows the deck when started and answers the turn-in-deck query. It
 * refreshes three deck rules while waiting, and each frame it turns card dragging off and back on
 * around the factorize rule's slot display.
 */
using UnityEngine;

public class RlToolNormal : RlToolBase
{

    public RlRuleDeckToAdd m_RuleDeckToAdd;
    public RlRuleKill0 m_RuleKill0;
    public RlRuleKill1 m_RuleKill1;
    public RlRuleDeckToHole m_RuleDeckToHole;
    public RlRuleDeckToDiv m_RuleDeckToDiv;

    public RlRuleDeckToMult m_RuleDeckToMult;

    public RlRuleDeckToBubble m_RuleDeckToBubble;
    public RlRuleTurnInDeck m_RuleTurnInDeck;
    public RlRuleCardDestruction m_RuleCardDestruction;

    public RlRuleCreateAOnA m_RuleCreateAOnA;

    public RlRuleSplitN m_RuleSplitN;
    public RlRuleDenoToCardHole m_RuleDenoToHole;
    public RlRuleChangeSide m_RuleChangeSide;
    public RlRuleNAddN m_RuleNAddN;
    public RlRuleNXAddNX m_RuleNXAddNX;
    public RlRuleFactorize3 m_RuleFacto;
    public RlRuleAppears1 m_RuleAppears1;

    public RlRuleMoveInMult m_RuleMoveInMult;
    public RlRuleMoveInAdd m_RuleMoveInAdd;

    /// <summary>
    /// True while card dragging is turned off for the factorize slot display; it makes Update act
    /// only when that state changes.
    /// </summary>
    public bool m_UpDrag = false;

    public RlToolNormal()
    {
        m_TexOn = (Texture2D)Resources.Load("Images/Fx/Tools/ToolNormalOn");
        m_TexOff = (Texture2D)Resources.Load("Images/Fx/Tools/ToolNormalOff");

        m_RuleKill0 = new RlRuleKill0();

        m_RuleKill1 = new RlRuleKill1();
        m_RuleKill1.m_AcceptSwipe = true;

        m_RuleDeckToHole = new RlRuleDeckToHole();
        m_RuleDeckToAdd = new RlRuleDeckToAdd();
        m_RuleDeckToDiv = new RlRuleDeckToDiv();
        m_RuleDeckToMult = new RlRuleDeckToMult();
        m_RuleDeckToBubble = new RlRuleDeckToBubble();
        m_RuleTurnInDeck = new RlRuleTurnInDeck();
        m_RuleCardDestruction = new RlRuleCardDestruction();
        m_RuleChangeSide = new RlRuleChangeSide();
        m_RuleCreateAOnA = new RlRuleCreateAOnA();
        m_RuleSplitN = new RlRuleSplitN();
        m_RuleDenoToHole = new RlRuleDenoToCardHole();
        m_RuleNXAddNX = new RlRuleNXAddNX();
        m_RuleFacto = new RlRuleFactorize3();
        m_RuleNAddN = new RlRuleNAddN();
        m_RuleAppears1 = new RlRuleAppears1();
        m_RuleMoveInMult = new RlRuleMoveInMult();
        m_RuleMoveInAdd = new RlRuleMoveInAdd();

        // Several rule instances are registered under more than one gesture, for example
        // m_RuleKill0 under double click, click and drag, so they share one active flag; rules
        // created inline here can be reached only through these lists.
        m_LRuleDoubleClic.Add(new RlRuleKillBubble());
        m_LRuleDoubleClic.Add(m_RuleKill0);
        m_LRuleDoubleClic.Add(new RlRuleAntiCreateCard());
        m_LRuleDoubleClic.Add(m_RuleSplitN);
        m_LRuleDoubleClic.Add(new RlRuleTurnInMult());
        m_LRuleDoubleClic.Add(new RlRuleTurnOnlyCard());
        m_LRuleDoubleClic.Add(m_RuleTurnInDeck);

        m_LRuleClic.Add(m_RuleKill0);
        m_LRuleClic.Add(m_RuleKill1);
        m_LRuleClic.Add(m_RuleCardDestruction);
        m_LRuleClic.Add(m_RuleCreateAOnA);
        m_LRuleClic.Add(m_RuleTurnInDeck);

        m_LRuleDrag.Add(m_RuleKill0);
        m_LRuleDrag.Add(m_RuleTurnInDeck);
        m_LRuleDrag.Add(m_RuleDeckToAdd);
        m_LRuleDrag.Add(m_RuleKill1);
        m_LRuleDrag.Add(m_RuleDeckToDiv);
        m_LRuleDrag.Add(m_RuleDeckToMult);
        m_LRuleDrag.Add(m_RuleDeckToBubble);
        m_LRuleDrag.Add(m_RuleAppears1);
        m_LRuleDrag.Add(m_RuleChangeSide);
        m_LRuleDrag.Add(new RlRuleXMinusX());
        m_LRuleDrag.Add(new RlRuleXDivX());
        m_LRuleDrag.Add(new RlRuleNMultN());
        m_LRuleDrag.Add(m_RuleNAddN);
        m_LRuleDrag.Add(m_RuleNXAddNX);
        m_LRuleDrag.Add(m_RuleCreateAOnA);
        m_LRuleDrag.Add(m_RuleMoveInMult);
        m_LRuleDrag.Add(m_RuleMoveInAdd);
        m_LRuleDrag.Add(m_RuleFacto);
        m_LRuleDrag.Add(new RlRuleDistribute3());
        m_LRuleDrag.Add(new RlRuleMoveToBubble());
        m_LRuleDrag.Add(new RlRuleMoveInBoard());
    }

    /// <summary>
    /// Does not call the base Start, which would hide the deck.
    /// </summary>
    public override void Start()
    {
        MthLevelInst.m_Instance.m_DeckIsVisible = true;
    }

    /// <summary>
    /// RlToolMgr.IsTurnInDeckActive forwards here while this is the current tool; the base version
    /// returns false.
    /// </summary>
    public override bool IsTurnInDeckActive()
    {
        return m_RuleTurnInDeck.IsActive();
    }

    public override void UpdateWaiting()
    {
        // Only these three deck rules get this refresh.
        m_RuleDeckToAdd.UpdateDeckCardWantsToGo();
        m_RuleDeckToDiv.UpdateDeckCardWantsToGo();
        m_RuleDeckToMult.UpdateDeckCardWantsToGo();
    }

    /// <summary>
    /// Acts only on changes: when the factorize rule starts showing a slot, the drag handler is
    /// cleared once with SetUpCardDrag(null). When the slot is gone, RlRuleMgr's UpdateDragCard is
    /// put back once, and m_UpDrag records which of the two was done last.
    /// </summary>
    public override void Update()
    {
        if (m_RuleFacto.m_ActionShowSlot!=null)
        {
            if(!m_UpDrag)
            {
                m_UpDrag = true;
                RlRuleMgr.SetUpCardDrag(null);
            }
        }
        else if (m_UpDrag)
        {
            m_UpDrag = false;
            RlRuleMgr.SetUpCardDrag(RlRuleMgr.m_Inst.UpdateDragCard);

        }
    }
}
