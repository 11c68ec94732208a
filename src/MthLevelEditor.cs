/*
 * Builds the default MthLevelPto for the editor. Its equation uses transparent cards: the left
 * side is an add group holding a product whose factors are a group containing x and the
 * MthCardBk.m_CardKey card, and the right side is 8 plus b. The prototype also gets a deck card
 * list and a rule list from the helpers below.
 */
using System.Collections.Generic;
using UnityEngine;

public class MthLevelEditor
{
    public static MthLevelPto CreateEditorProto()
    {
        var newProto = new MthLevelPto
        {
            m_FullName = "Editor",
            m_BackgroundImage = "FondMaths",
            m_FormatInLine = true
        };
        // Transparent preferred type, matching the cards created in CreateMthCardLine.
        newProto.SetPreferedCardType(MthCardPto.CardType.Transparent);
        newProto.m_EqtLine = CreateMthCardLine();
        newProto.m_LDeckCardStr = CreateLDeckCard();
        newProto.m_LRule = CreateLRule();

        return newProto;
    }

    static MthCardLine CreateMthCardLine()
    {
        var newCardLine = new MthCardLine();
        var addGroupLeft = new MthCardGroupAdd();
        var addElt1 = new MthCardGroupAdd();

        // x sits in its own add group, which becomes the first factor of the product.
        addElt1.Add(new MthCardEltStr("x", MthCardPto.CardType.Transparent));
        var multElt = new MthCardGroupMult();
        multElt.Add(addElt1, true, false);
        multElt.Add(MthCardBk.m_CardKey, false, false);
        addGroupLeft.Add(multElt);
        newCardLine.m_LeftSide = addGroupLeft;

        var addGroupRight = new MthCardGroupAdd();
        addGroupRight.Add(new MthCardEltNum(8f, MthCardPto.CardType.Transparent));
        addGroupRight.Add(new MthCardEltStr("b", MthCardPto.CardType.Transparent));
        newCardLine.m_LeftSide = addGroupLeft;
        newCardLine.m_RightSide = addGroupRight;

        return newCardLine;
    }

    static List<string> CreateLDeckCard()
    {
        // Deck entries are card names given as strings; the trailing numbers mark the list index
        // of the entry beside them.
        var lDeckCardsEdit = new List<string>(); //0
        lDeckCardsEdit.Add("Bubble");

        lDeckCardsEdit.Add("N2"); //1
        lDeckCardsEdit.Add("N2L");

        lDeckCardsEdit.Add("N1L"); //3
        lDeckCardsEdit.Add("N12");

        lDeckCardsEdit.Add("N12L"); //5
        lDeckCardsEdit.Add("N94T");

        lDeckCardsEdit.Add("KeyT"); //7
        return lDeckCardsEdit;
    }

    static List<RlRuleMgr.RuleInfo> CreateLRule()
    {
        // Each rule is named and given the same two flags, true then false; entries keep the order
        // listed here.
        var LRule = new List<RlRuleMgr.RuleInfo>();
        LRule.Add(new RlRuleMgr.RuleInfo("Kill0", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("Kill1", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("XMinusX", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("XDivX", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("DeckToAdd", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("DeckToHole", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("DeckToMult", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("DeckToDiv", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("DeckToBubble", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("MoveInBoard", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("TurnInDeck", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("TurnInMult", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("TurnOnlyCard", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("NAddN", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("NMultN", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("Appears1", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("MoveToBubble", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("KillBubble", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("MoveInBoard", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("NXAddNX", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("Factorize3", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("Distribute3", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("CardDestruction", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("CreateCard", true, false));
        LRule.Add(new RlRuleMgr.RuleInfo("AntiCreateCard", true, false));
        return LRule;
    }
}
