/*
 * Manages the deck's card group: the constructor sets the static instance and builds a hidden
 * "next deck" button, and that button swaps the deck between numeric cards and letter plus complex
 * cards by queuing an ActionChangeDeck. ChangeDeck is the central rebuild. It clears the level's
 * deck group and its card-name string list, re-adds the given non-complex cards, appends every
 * card in RlRuleCreateCard.m_LCardCpx, then recomputes positions. In guided single-card mode,
 * ShowCard hides a used card and records it as the pending undo card. AddOneLine pushes that card
 * onto a stack, and DoUndo first reconciles complex cards with the equation line, then pops the
 * stack and re-shows the card. The static m_Inst and m_BtDeckNext are set only by the constructor,
 * so it must run before any static method that uses them.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * Class representing a group of card in the deck.
 * */
public class MthCardGroupDeck : MthCardGroupBase
{
    private const string CN_BaseFxVolet = "Images/Fx/btnVolet";
    /// <summary>
    /// Loaded once when the type is initialised; the constructor sizes and offsets the button from
    /// this texture's width and height.
    /// </summary>
    private static Texture2D m_TxtDeckNext = Resources.Load(CN_BaseFxVolet) as Texture2D;

    public static Button m_BtDeckNext;
    /// <summary>
    /// Set by the constructor, so the most recently constructed deck is the one RemoveCard and
    /// ShowCard act on.
    /// </summary>
    public static MthCardGroupDeck m_Inst = null;
    /// <summary>
    /// ComputeLocal gives every deck card this local zoom, so cards are drawn at half size.
    /// </summary>
    public static float m_DeckZoom = 0.5f;

    /* Undo card */
    private MthCardBase m_CurrentUndoCard;
    private List<MthCardBase> m_LUndoCard = new List<MthCardBase>();

    public MthCardGroupDeck(): base()
    {
        m_Inst = this;

        m_BtDeckNext = new Button("BtDeckNext", new Vector2(0.78f, 0.84f),
                                  new Vector2(m_TxtDeckNext.width, m_TxtDeckNext.height), m_TxtDeckNext, null, null);
        // Moves the button down by the texture height plus 10 pixels; a 64-pixel texture moves it
        // by 74.
        m_BtDeckNext.m_BtPixelInset.y = m_BtDeckNext.m_BtPixelInset.y + m_TxtDeckNext.height + 10;
        
        m_BtDeckNext.InputDown += () =>
        {
            // The first deck card selects the target set, so the deck must hold at least one card.
            // A string card that is not numeric means letters are showing, so the deck switches to
            // numbers; otherwise it switches to letters plus any complex cards.
            if (m_LEqtGroupElt[0].m_Value is MthCardEltStr && !(m_LEqtGroupElt[0].m_Value is MthCardEltNum))
            {
                ScPlayBase.m_CurrentScene.m_ActionMgr.Add(new ActionChangeDeck(MthCardBk.m_LCardNum));
            }
            else
            {
                List<MthCardBase> l_LCardL = new List<MthCardBase>();
                l_LCardL.AddRange(MthCardBk.m_LCardLetter);
                if (RlRuleCreateCard.m_LCardCpx != null)
                {
                    l_LCardL.AddRange(RlRuleCreateCard.m_LCardCpx);
                }
                
                // Change Deck
                ScPlayBase.m_CurrentScene.m_ActionMgr.Add(new ActionChangeDeck(l_LCardL));
            }
        };
        // The button cache is cleared before the new button is registered with the manager.
        ButtonMgr.getSingleton().ClearCache();
        ButtonMgr.getSingleton().AddBouton(m_BtDeckNext);
        // The button starts hidden and inactive, and setFullDeckValue(true) is what reveals it.
        m_BtDeckNext.m_Activated = false;
        m_BtDeckNext.m_Visible = false;
    }
    /// <summary>
    /// True shows the button and queues a switch to the letter deck; false only hides the button
    /// and leaves the deck's contents alone.
    /// </summary>
    public static void setFullDeckValue(bool _value)
    {
        if (_value == true)
        {
            m_BtDeckNext.m_Activated = true;
            m_BtDeckNext.m_Visible = true;
            List<MthCardBase> l_LCardH = new List<MthCardBase>();
            l_LCardH.AddRange(MthCardBk.m_LCardLetter);

            // Change Deck
            ScPlayBase.m_CurrentScene.m_ActionMgr.Add(new ActionChangeDeck(l_LCardH));
        }
        else if (_value == false)
        {
            m_BtDeckNext.m_Activated = false;
            m_BtDeckNext.m_Visible = false;
        }
       
    }

    /*
     * Remove card from group.
     * */
    public static void RemoveCard(MthCardBase _card)
    {
        List<MthCardBase> l_LCard = new List<MthCardBase>();
        // Works on a copy of the group's cards and removes only the first card whose absolute
        // value matches, then rebuilds the deck from the copy; if nothing matches, the deck is
        // untouched.
        m_Inst.GetLCardInGroup(ref l_LCard);
        for (int i = 0; i < l_LCard.Count; ++i)
        {
            if (l_LCard[i].CompareAbsoluteValue(_card) != MthCardBase.ComparedAbsoluteValue.DifferentValue)
            {
                l_LCard.Remove(l_LCard[i]);
                ChangeDeck(l_LCard);
                break;
            }
        }
    }
   
    public override void DrawCard()
    {
        if (m_ShowCard == false) return;       
        base.DrawCard();
    }

    /// <summary>
    /// Returns clones, so callers can edit or remove entries without touching the cards in the
    /// group.
    /// </summary>
    public List<MthCardBase> GetLCardDeck()
    {
        List<MthCardBase> l_Result = new List<MthCardBase>();
        foreach(MthCardGroupBase.EqtGroupElt l_CardGroup in m_LEqtGroupElt)
        {
            l_Result.Add(l_CardGroup.m_Value.Clone()); // clone because deck card must have their own value                                                           
        }
        return l_Result;
    }

    public override Vector2 ComputeLocal()
    {
        // Each card computes its own local transform first, and its zoom is then overwritten with
        // m_DeckZoom; the Vector2.one return does not depend on the cards.
        for (int i = 0; i < m_LEqtGroupElt.Count; i++)
        {
            MthCardBase l_Card = m_LEqtGroupElt[i].m_Value;
            l_Card.ComputeLocal(); 
            l_Card.m_WL2.x = l_Card.m_WL2.x;
            l_Card.m_WL2.y = l_Card.m_WL2.y;
            l_Card.m_ZL2 = Vector2.one * m_DeckZoom;
        }
        return Vector2.one;
    }
    public void ComputeEqtPosZoom(Vector2 _zoom, Vector2 _pos)
    {
        // ComputeLocal runs first so each card's deck zoom is in place before ComputeGlobal
        // combines it with the given zoom and position.
        ComputeLocal();
        for (int i = 0; i < m_LEqtGroupElt.Count; i++)
        {
            m_LEqtGroupElt[i].m_Value.ComputeGlobal(_zoom, _pos);
        }
    }

    /*
     * Change deck with _LCard.
     * */
    public static void ChangeDeck(List<MthCardBase> _LCard)
    {
        // Remove all deck card
        ScPlayBase.m_CurrentScene.m_LvlInstance.m_CardGroupDeck.m_LEqtGroupElt.Clear();
        // After clearing, the group gets a fresh list, so anyone still holding the old list keeps
        // an empty one.
        ScPlayBase.m_CurrentScene.m_LvlInstance.m_CardGroupDeck.m_LEqtGroupElt = new List<MthCardGroupBase.EqtGroupElt>();

        // m_LDeckCardStr gets one entry per non-complex card, in deck order: its name for recto
        // cards and "-" plus its name otherwise, so card "A" gives "A" or "-A". The cast means
        // each such card must be an MthCardEltStr.
        ScPlayBase.m_CurrentScene.m_LvlInstance.m_Pto.m_LDeckCardStr.Clear();
        
        // Add _LCard Card
        for (int i = 0; i < _LCard.Count; i++)
        {
            // Complex cards in _LCard are skipped because every complex card is re-added from
            // m_LCardCpx afterwards, which puts them once each at the end of the deck.
            if (!(_LCard[i] is MthCardEltCpx))
            {
                if (_LCard[i] is MthCardEltBubble)
                {
                    // A bubble card is replaced in the caller's list by a new instance, so none of
                    // its state carries over.
                    _LCard[i] = new MthCardEltBubble();
                }
                
                ScPlayBase.m_CurrentScene.m_LvlInstance.m_CardGroupDeck.Add(_LCard[i]);// don't need the clone because a clone was done before the call of the function
                if (_LCard[i].m_IsRecto == true)
                {
                    ScPlayBase.m_CurrentScene.m_LvlInstance.m_Pto.m_LDeckCardStr.Add(((MthCardEltStr)_LCard[i]).m_Pto.m_CardName);
                }
                else
                {
                    ScPlayBase.m_CurrentScene.m_LvlInstance.m_Pto.m_LDeckCardStr.Add("-" + ((MthCardEltStr)_LCard[i]).m_Pto.m_CardName);
                }
            }
        }
        
        // Add cardCpx
        for (int i2 = 0; i2 < RlRuleCreateCard.m_LCardCpx.Count; ++i2)
        {
            ScPlayBase.m_CurrentScene.m_LvlInstance.m_CardGroupDeck.Add(RlRuleCreateCard.m_LCardCpx[i2]);
        }

        // Recompute position
        ScPlayBase.m_CurrentScene.m_LvlInstance.CreateDeckPosition();
    }

    /*
     * Update the list of cards string.
     * */
    public static void UpdateDeckListCardStr(MthCardGroupDeck _mcgd)
    {
        // Passes the group's own card objects, not clones, so the rebuild refreshes the name list
        // and complex cards while keeping the same instances.
        List<MthCardBase> l_Card = new List<MthCardBase>();
        foreach(MthCardGroupBase.EqtGroupElt l_EqtGroup in _mcgd.m_LEqtGroupElt)
        {
            l_Card.Add(l_EqtGroup.m_Value);
        }
        ChangeDeck(l_Card);
    }

    /* Show _Mcb in deck */
    public static void ShowCard(MthCardBase _Mcb, bool _b)
    {
        MthLevelPto l_LvlPto = ScPlayBase.m_CurrentScene.m_LvlInstance.m_Pto;
        MthCardGroupDeck l_CardGroupDeck = ScPlayBase.m_CurrentScene.m_LvlInstance.m_CardGroupDeck;

        // Acts only with guidance on, Selected deck mode, one card in deck, and a non-null card.
        // Every identical deck card is shown or hidden, and its input is blocked while hidden.
        // When hiding, the last matching card becomes the pending undo card.
        if (l_LvlPto.m_Guidance == true
            && l_LvlPto.m_DeckMode == MthLevelPto.DeckMode.Selected
            && l_LvlPto.m_OneCardInDeck == true && _Mcb != null)
        {
            for (int i = 0; i < l_CardGroupDeck.m_LEqtGroupElt.Count; i++)
            {
                if (l_CardGroupDeck.m_LEqtGroupElt[i].m_Value.IsIdentic(_Mcb))
                {
                    l_CardGroupDeck.m_LEqtGroupElt[i].m_Value.m_ShowCard = _b;
                    l_CardGroupDeck.m_LEqtGroupElt[i].m_Value.m_InputCardBlocked = !_b;
                    if (_b == false)
                    {
                        m_Inst.m_CurrentUndoCard = l_CardGroupDeck.m_LEqtGroupElt[i].m_Value;
                    }
                }
            }
        }
    }

    /* Undo card methods */
    public void AddOneLine()
    {
        // Pushes the pending card even when it is null, so each line adds one undo entry; DoUndo
        // pops such an entry and restores nothing.
        m_LUndoCard.Add(m_CurrentUndoCard);
        m_CurrentUndoCard = null;
    }

    public void DoUndo()
    {
        // Complex cards are reconciled even when there is nothing to undo.
        CheckIfCpxNeeded();
        if (m_LUndoCard.Count == 0)
        {
            return;
        }
        MthCardBase l_Card = m_LUndoCard[m_LUndoCard.Count - 1];
        m_LUndoCard.RemoveAt(m_LUndoCard.Count - 1);
        if (l_Card != null)
        {
            l_Card.m_InputCardBlocked = false;
            l_Card.m_ShowCard = true;
        }
    }

    /// <summary>
    /// Collects the distinct complex values on the equation line and drops deck complex cards that
    /// are no longer on it, removing them from m_LCardCpx as well. It adds clones of line values
    /// missing from the deck, then rebuilds. Afterwards it restores each card's show and blocked
    /// flags, and re-points undo entries at the rebuilt deck's card objects.
    /// </summary>
    private void CheckIfCpxNeeded()
    {
        List<MthCardBase> l_LCardStr = MthLevelInst.m_Instance.GetEqtLine().GetEqCard();
        List<MthCardBase> l_LUniqueCardStr = new List<MthCardBase>();
        List<MthCardBase> l_LCardDeck = new List<MthCardBase>();

        for (int i1 = 0; i1 < l_LCardStr.Count; ++i1)
        {
            if (l_LCardStr[i1] is MthCardEltCpx)
            {
                bool l_Founded = false;
                for (int i2 = 0; i2 < l_LUniqueCardStr.Count; i2++)
                {
                    if (l_LUniqueCardStr[i2].CompareAbsoluteValue(l_LCardStr[i1]) != MthCardBase.ComparedAbsoluteValue.DifferentValue)
                    {
                        l_Founded = true;
                    }
                }
                if (l_Founded == false)
                {
                    l_LUniqueCardStr.Add(l_LCardStr[i1]);
                }
            }
        }

        l_LCardDeck = GetLCardDeck();
        for (int i3 = 0; i3 < l_LCardDeck.Count; ++i3)
        {
            if (l_LCardDeck[i3] is MthCardEltCpx)
            {
                // In this loop the flag means the deck card was not found on the line, so it
                // starts true and is cleared on any match.
                bool l_Founded = true;
                for (int i4 = 0; i4 < l_LUniqueCardStr.Count; i4++)
                {
                    if (l_LUniqueCardStr[i4].CompareAbsoluteValue(l_LCardDeck[i3]) != MthCardBase.ComparedAbsoluteValue.DifferentValue)
                    {
                        l_Founded = false;
                    }
                }
                if (l_Founded == true)
                {
                    // we delete the Cpx Deck from the cartCpx if needed
                    for (int i5 = 0; i5 < RlRuleCreateCard.m_LCardCpx.Count; ++i5)
                    {
                        if (RlRuleCreateCard.m_LCardCpx[i5].CompareAbsoluteValue(l_LCardDeck[i3]) != MthCardBase.ComparedAbsoluteValue.DifferentValue)
                        {
                            RlRuleCreateCard.m_LCardCpx.Remove(RlRuleCreateCard.m_LCardCpx[i5]);
                            // The index steps back after each removal so the element that shifted
                            // into this slot is still checked.
                            i5--;
                        }
                    }
                    l_LCardDeck.Remove(l_LCardDeck[i3]);
                    // Same step-back for the deck copy after removing a complex card that is no
                    // longer on the line.
                    i3--;
                }
                
            }
        }

        for (int i = 0; i < l_LUniqueCardStr.Count; i++)
        {
            // Runs against the group before ChangeDeck, so only line values not already present as
            // complex deck cards are added to m_LCardCpx.
            if (ContainCpxValue((MthCardEltCpx)l_LUniqueCardStr[i]) == false)
            {
                RlRuleCreateCard.m_LCardCpx.Add(l_LUniqueCardStr[i].Clone());
            }
        }
        ChangeDeck(l_LCardDeck);
        MthLevelInst.m_Instance.CreateDeckPosition();

        for (int i = 0; i < m_LEqtGroupElt.Count; i++)
        {
            for (int i2 = 0; i2 < l_LCardDeck.Count; i2++)
            {
                // Matches by value and side, copying the show and blocked flags held in
                // l_LCardDeck onto the matching card in the rebuilt group.
                if (m_LEqtGroupElt[i].m_Value.IsSameValue(l_LCardDeck[i2]) && m_LEqtGroupElt[i].m_Value.m_IsRecto == l_LCardDeck[i2].m_IsRecto)
                {
                    m_LEqtGroupElt[i].m_Value.m_ShowCard = l_LCardDeck[i2].m_ShowCard;
                    m_LEqtGroupElt[i].m_Value.m_InputCardBlocked = l_LCardDeck[i2].m_InputCardBlocked;
                }
            }
        }
        for (int i = 0; i < m_LEqtGroupElt.Count; i++)
        {
            for (int i2 = 0; i2 < m_LUndoCard.Count; i2++)
            {
                if (m_LEqtGroupElt[i].m_Value.IsSameValue(m_LUndoCard[i2]) && m_LEqtGroupElt[i].m_Value.m_IsRecto == m_LUndoCard[i2].m_IsRecto)
                {
                    // Undo entries referred to cards from before the rebuild; pointing them at the
                    // current group's cards lets DoUndo re-show cards that are actually drawn.
                    m_LUndoCard[i2] = m_LEqtGroupElt[i].m_Value;
                }
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any complex card in the group has a matching absolute value, and
    /// false for an empty group.
    /// </summary>
    bool ContainCpxValue(MthCardEltCpx _cardCpx)
    {
        for (int i = 0; i < m_LEqtGroupElt.Count; i++)
        {
            if (m_LEqtGroupElt[i].m_Value is MthCardEltCpx && m_LEqtGroupElt[i].m_Value.CompareAbsoluteValue(_cardCpx) != MthCardBase.ComparedAbsoluteValue.DifferentValue)
            {
                return true;
            }
        }
        return false;
    }
}
