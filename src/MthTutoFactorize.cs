/*
 * Runs a factorising hint in which a common x is dragged out of a bracket that holds two products.
 * For each product, the hand points at the product's x card, drags it above the bracket and fades.
 * FindCardsForActionFactorize finds the bracket and up to two x cards and records whether only one
 * product still shows an x. The position helpers choose which card to show and share it through
 * m_CurrentFactorCard and m_CardOffset, so the start point must be computed before the end point.
 * The same timed state machine as the other hints runs from DoAction, but it stops for good once
 * RlRuleFactorize3 reports two collected factors.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------------------------------------------------------------
/// <summary>
/// Factorisation
/// -> pointe le facteur
/// </summary>
public class MthTutoFactorize : MthTutoControl
{
	//-------------------------------------------------------------------------------------------------
	enum State
	{
		Intro,
		PointAndMove,
		DragAndMove,
		FadeOut,
		InGame
	}
    //-------------------------------------------------------------------------------------------------
    State m_State;
    MthTuto2MoveHandAnim m_Tuto2MovePointingHand;
    MthTuto2MoveHandAnim m_Tuto2MoveDraggingHand;
    MthTuto2FadePointingAnim m_Tuto2FadeHand;
    /// <summary>
    /// The x cards found in the first and second product. The second falls back to the first when
    /// its product has no x, so it is null only when no bracket was matched.
    /// </summary>
    MthCardBase m_FactorCard1Found;
    MthCardBase m_FactorCard2Found;
    /// <summary>
    /// The card the hand actually shows, chosen by GetCardPosStartFactorize: the first factor when
    /// there is one, else the second.
    /// </summary>
    MthCardBase m_CurrentFactorCard;
    /// <summary>
    /// The addition group (bracket) the x card is dropped above.
    /// </summary>
    MthCardBase m_AddGroupFound;
    MthCardEltBubble m_CardBubble;
    MthCardGroupAdd m_BracketGroup;
    MthCardGroupMult m_FirstGrpMult;
    MthCardGroupMult m_SecondGrpMult;
    Vector2 m_CardOffset;
    /// <summary>
    /// True when only one of the two products still held an x card. A replay then skips pointing
    /// and goes straight to the drag.
    /// </summary>
    bool m_PlayerHasDoneFirstFactor;
    //-------------------------------------------------------------------------------------------------
    public MthTutoFactorize()
    {
        // Resets static progress counters kept by the rule classes, so each new factorising
        // tutorial starts from zero collected factors.
        RlRuleDeckToBubble.m_IsFirstBubbleCreatedTuto = false;
        RlRuleMoveToBubble.m_FirstMoveToBubbleDoneTuto = false;
        RlRuleFactorize3.m_NbFactorsCollected = 0;
    }
    //-------------------------------------------------------------------------------------------------
    protected override void SetRules(bool _enabled)
    {
        // Four rule attributes follow _enabled here: ChangeSide, DeckToAdd, DeckToMult and
        // DeckToDiv.
        RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled); 
        RlRuleMgr.m_Inst.SetRuleAttribute("DeckToAdd", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("DeckToMult", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("DeckToDiv", _enabled);
    }
    //-------------------------------------------------------------------------------------------------
    bool FindCardsForActionFactorize()
    {
        // Once two factors are collected, no hint is searched for.
        if (RlRuleFactorize3.m_NbFactorsCollected >= 2)
            return false;
        // Brackets from the left side are listed before those from the right, and only the first
        // bracket made of two positive products is examined.
        List<MthCardGroupAdd> l_GrpsAdd = new List<MthCardGroupAdd>();
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide).GetLGpBracket(ref l_GrpsAdd);
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide).GetLGpBracket(ref l_GrpsAdd);
        // Both factors are cleared first so a card found in an earlier search cannot remain.
        m_FactorCard1Found = null;
        m_FactorCard2Found = null;
        foreach (MthCardGroupAdd l_GrpAdd in l_GrpsAdd)
        {
            if (l_GrpAdd.m_LEqtGroupElt.Count == 2
                && l_GrpAdd.m_LEqtGroupElt[0].m_Positiv
                && l_GrpAdd.m_LEqtGroupElt[1].m_Positiv
                && l_GrpAdd.m_LEqtGroupElt[0].m_Value is MthCardGroupMult
                && l_GrpAdd.m_LEqtGroupElt[1].m_Value is MthCardGroupMult)
            {
                MthCardGroupMult l_GrpMult1 = l_GrpAdd.m_LEqtGroupElt[0].m_Value as MthCardGroupMult;
                MthCardGroupMult l_GrpMult2 = l_GrpAdd.m_LEqtGroupElt[1].m_Value as MthCardGroupMult;
                // Each product is read at indices 0 and 1 only, so each must have at least two
                // elements, and an x in any later position is not seen. In 2·x the x comes from
                // index 1; in x·3 it comes from index 0.
                if (MthLevelFunc.IsCardX(l_GrpMult1.m_LEqtGroupElt[0].m_Value))
                    m_FactorCard1Found = l_GrpMult1.m_LEqtGroupElt[0].m_Value;
                else if (MthLevelFunc.IsCardX(l_GrpMult1.m_LEqtGroupElt[1].m_Value))
                    m_FactorCard1Found = l_GrpMult1.m_LEqtGroupElt[1].m_Value;
                if (MthLevelFunc.IsCardX(l_GrpMult2.m_LEqtGroupElt[0].m_Value))
                    m_FactorCard2Found = l_GrpMult2.m_LEqtGroupElt[0].m_Value;
                else if (MthLevelFunc.IsCardX(l_GrpMult2.m_LEqtGroupElt[1].m_Value))
                    m_FactorCard2Found = l_GrpMult2.m_LEqtGroupElt[1].m_Value;
                // If neither product has an x, the search ends here as a failure and does not move
                // on to later brackets.
                if (m_FactorCard1Found == null && m_FactorCard2Found == null)
                    return false;
                m_AddGroupFound = l_GrpAdd;
                // For example, with (2·x + x·3) both x cards are found and the flag is false. With
                // (2 + x·3) the first product is no longer a product, so it would not match at
                // all. With (2·y + x·3) only the second card is found, and the flag is true.
                m_PlayerHasDoneFirstFactor = m_FactorCard1Found == null || m_FactorCard2Found == null;
                // If the second product has no x, the second slot repeats the first card, so later
                // code always has a card to use.
                m_FactorCard2Found = m_FactorCard2Found != null ? m_FactorCard2Found : m_FactorCard1Found;
                return true;
            }
        }
        return false;
    }
    //-------------------------------------------------------------------------------------------------
    protected override bool FindCardsForAction()
    {
        return FindCardsForActionFactorize();
    }
    //-------------------------------------------------------------------------------------------------
    Vector2 GetCardPosStartFactorize()
    {
        // Prefers the first product's x, so the hand shows the first factor until that card is
        // gone. The choice is stored for GetCardPosEndFactorize and the drag texture. For a card
        // 40 high, m_CardOffset is (0, 20).
        m_CurrentFactorCard = m_FactorCard1Found != null ? m_FactorCard1Found : m_FactorCard2Found;
        Vector2 l_CardSize = m_CurrentFactorCard.GetGlobalSize();
        m_CardOffset = new Vector2(0, l_CardSize.y / 2);
        Vector2 l_CardPos = m_CurrentFactorCard.GetGlobalPos() - m_CardOffset;
        return l_CardPos;
    }
    //-------------------------------------------------------------------------------------------------
    Vector2 GetCardPosEndFactorize()
    {
        Vector2 l_AddGroupSize = m_AddGroupFound.GetGlobalSize();
        // Centres the card in x over the bracket and lifts it by two thirds of the bracket's
        // height. A 300×90 bracket with a 60-wide card gives an offset of (120, −59.94). This
        // needs m_CurrentFactorCard, which is set by the start helper.
        return m_AddGroupFound.GetGlobalPos() + new Vector2(l_AddGroupSize.x / 2 - m_CurrentFactorCard.GetGlobalSize().x / 2, -l_AddGroupSize.y * 0.666f);
    }
    //-------------------------------------------------------------------------------------------------
    Vector2 GetCardPosStart()
    {
        return GetCardPosStartFactorize();
    }
    //-------------------------------------------------------------------------------------------------
    Vector2 GetCardPosEnd()
    {
        return GetCardPosEndFactorize();
    }
    //-------------------------------------------------------------------------------------------------
    public override void StartAction()
    {
        base.StartAction();
        // If no hint is possible, the intro is skipped and the replay timer runs from InGame.
        if (m_CanDoAction)
        {
            m_State = State.Intro;
        }
        else
        {
            m_State = State.InGame;
        }
    }
    //-------------------------------------------------------------------------------------------------
    void StartPointAndMoveHand()
    {
        m_State = State.PointAndMove;
        m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
        // The start point is passed as both start and target, so the pointing animation stays on
        // the chosen x card.
        SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetCardPosStart(), GetCardPosStart());
        m_Tuto2MovePointingHand.StartAction();
        // Marks the tutorial as in-game info whenever a full cycle begins with pointing.
        m_Type = Type.InGameInfo;
    }
    //-------------------------------------------------------------------------------------------------
    void StartDraggingHand()
    {
        m_State = State.DragAndMove;
        m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
        // Arguments are evaluated left to right, so GetCardPosStart sets m_CurrentFactorCard and
        // m_CardOffset before the end point and the texture are read.
        SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd(), m_CurrentFactorCard.m_Tex, m_CardOffset);
        m_Tuto2MoveDraggingHand.StartAction();
    }
    //-------------------------------------------------------------------------------------------------
    void StartFade()
    {
        m_State = State.FadeOut;
        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
        // GetCardPosEnd reuses the card chosen when the drag started, and the hand waits 0.5 there
        // before fading.
        m_Tuto2FadeHand.m_StartPos = GetCardPosEnd();
        m_Tuto2FadeHand.StartAction();
    }
    //-------------------------------------------------------------------------------------------------
    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        m_State = State.InGame;
    }
    //-------------------------------------------------------------------------------------------------
    protected override void AbortAll()
    {
        // An abort during Intro leaves the intro running until its delay ends.
        if (m_State == State.Intro)
            return;
        base.AbortAll();
        HideSlot();
        // Ends each hand animation still held, then forces the InGame state.
        if (m_Tuto2FadeHand != null)
            m_Tuto2FadeHand.EndAction();
        if (m_Tuto2MovePointingHand != null)
            m_Tuto2MovePointingHand.EndAction();
        if (m_Tuto2MoveDraggingHand != null)
            m_Tuto2MoveDraggingHand.EndAction();
        m_State = State.InGame;

    }
    //-------------------------------------------------------------------------------------------------
    public override bool DoAction()
    {
        // The base may refuse the update, which stops the whole step.
        if (!base.DoAction())
            return false;
        // After two collected factors the method returns false every update, so the hint freezes
        // in its current phase.
        if (RlRuleFactorize3.m_NbFactorsCollected >= 2)
            return false;
        if (m_State != State.Intro)
            m_CanDoAction = ComputeCanDoAction();
        switch (m_State)
        {
            case State.Intro:
                // Unlike the other phases, Intro checks the flag only once its delay is over. If
                // no action is possible then, the timer restarts and the hint falls back to InGame
                // instead of pointing.
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartPointAndMoveHand();
                    else
                    {
                        m_StartTime = Time.time;
                        m_State = State.InGame;                 
                    }
                }
                break;
            case State.PointAndMove:
                {
                    // When pointing ends, the drag starts and the bracket's slot animation is
                    // created.
                    if (!m_Tuto2MovePointingHand.DoAction())
                    {
                        m_Tuto2MovePointingHand.EndAction();
                        m_Tuto2MovePointingHand = null;
                        StartDraggingHand();
                        CreateSlotAppearsAnim(m_AddGroupFound as MthCardGroupAdd, true);
                    }
                    break;
                }
            case State.DragAndMove:
                {
                    if (!m_Tuto2MoveDraggingHand.DoAction())
                    {
                        m_Tuto2MoveDraggingHand.EndAction();
                        m_Tuto2MoveDraggingHand = null;
                        // The fade follows the drag at the same drop point.
                        StartFade();
                    }
                    break;
                }
            case State.FadeOut:
                {
                    if (!m_Tuto2FadeHand.DoAction())
                    {
                        m_Tuto2FadeHand.EndAction();
                        m_Tuto2FadeHand = null;
                        // Ending the fade returns the hint to InGame through the overridden
                        // SetInGameMode.
                        SetInGameMode();
                    }
                    break;
                }
            case State.InGame:
                {
                    // Each delay tick restarts the timer. If an action is possible, the hint goes
                    // straight to the drag when only one product still shows an x, and otherwise
                    // starts again from pointing.
                    if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                    {
                        m_StartTime = Time.time;
                        if (m_CanDoAction)
                        {
                            if (m_PlayerHasDoneFirstFactor)
                                StartDraggingHand();
                            else
                                StartPointAndMoveHand();
                        }
                    }
                    break;
                }
        }
        return true;
    }
    //-------------------------------------------------------------------------------------------------
    public override bool OnGUI()
    {
        base.OnGUI();
        // Only the three animated phases draw their hand; Intro and InGame rely on the base
        // drawing alone.
        switch (m_State)
        {
            case State.PointAndMove:
                m_Tuto2MovePointingHand.OnGUI();
                break;
            case State.DragAndMove:
                m_Tuto2MoveDraggingHand.OnGUI();
                break;
            case State.FadeOut:
                m_Tuto2FadeHand.OnGUI();
                break;
        }
        return true;
    }
}
