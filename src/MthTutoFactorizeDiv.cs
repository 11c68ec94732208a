/*
 * Teaches factoring a 3 out of a sum of two products. It finds a bracketed sum on either side of
 * the equation, then animates a hand that points at a 3, drags the 3's image onto the sum and
 * fades out. DoAction runs a state machine from Intro through PointAndMove, DragAndMove and
 * FadeOut to InGame, where it waits m_DelayBeforeNextAction and then replays the hint.
 * GetCardPosStart sets m_CurrentFactorCard and m_CardOffset, so it must run before GetCardPosEnd
 * or the drag setup reads them. Once RlRuleFactorize3 counts two collected factors, the search and
 * DoAction both return false.
 */
using System.Collections.Generic;
using UnityEngine;

public class MthTutoFactorizeDiv : MthTutoControl
{
    State m_State;

    MthTuto2MoveHandAnim m_Tuto2MovePointingHand;
    MthTuto2MoveHandAnim m_Tuto2MoveDraggingHand;
    MthTuto2FadePointingAnim m_Tuto2FadeHand;

    /// <summary>
    /// These hold the 3 found in the sum's first and second products. After FindCardsForAction
    /// returns true, m_FactorCard2Found is never null: it falls back to the first product's 3 when
    /// the second product has none.
    /// </summary>
    MthCardBase m_FactorCard1Found;
    MthCardBase m_FactorCard2Found;
    MthCardBase m_CurrentFactorCard;
    MthCardBase m_AddGroupFound;

    MthCardEltBubble m_CardBubble;
    MthCardGroupAdd m_BracketGroup;
    MthCardGroupMult m_FirstGrpMult;
    MthCardGroupMult m_SecondGrpMult;

    Vector2 m_CardOffset;

    /// <summary>
    /// True when only one of the two products still holds a 3, so the replay skips pointing and
    /// goes straight to the drag.
    /// </summary>
    bool m_PlayerHasDoneFirstFactor;

    /// <summary>
    /// Resets static flags and the collected-factor count kept on the rule classes, so each new
    /// instance counts factors from zero.
    /// </summary>
    public MthTutoFactorizeDiv()
    {
        RlRuleDeckToBubble.m_IsFirstBubbleCreatedTuto = false;
        RlRuleMoveToBubble.m_FirstMoveToBubbleDoneTuto = false;
        RlRuleFactorize3.m_NbFactorsCollected = 0;
    }

    /// <summary>
    /// Only the first sum with exactly two positive product terms is examined; if neither product
    /// has a 3, the search returns false without trying later sums. Example: 3a + 3b finds both 3s
    /// and leaves m_PlayerHasDoneFirstFactor false. For 3a + 2b only the first 3 is found; it is
    /// copied into m_FactorCard2Found and m_PlayerHasDoneFirstFactor becomes true.
    /// </summary>
    protected override bool FindCardsForAction()
    {
        if (RlRuleFactorize3.m_NbFactorsCollected >= 2)
            return false;

        // Each side's root is cast to an addition group and its bracketed sums are gathered into
        // one list.
        List<MthCardGroupAdd> lgpbracket = new List<MthCardGroupAdd>();
        (MthLevelInst.m_Instance.GetEqtLine().m_LeftSide as MthCardGroupAdd).GetLGpBracket(ref lgpbracket);
        (MthLevelInst.m_Instance.GetEqtLine().m_RightSide as MthCardGroupAdd).GetLGpBracket(ref lgpbracket);

        m_FactorCard1Found = null;
        m_FactorCard2Found = null;
        foreach (MthCardGroupAdd group in lgpbracket)
        {
            if (group.m_LEqtGroupElt.Count == 2)
            {
                if (group.m_LEqtGroupElt[0].m_Positiv && group.m_LEqtGroupElt[1].m_Positiv
                    && (group.m_LEqtGroupElt[0].m_Value is MthCardGroupMult) && (group.m_LEqtGroupElt[1].m_Value is MthCardGroupMult))
                {
                    MthCardGroupMult grp1 = group.m_LEqtGroupElt[0].m_Value as MthCardGroupMult;
                    MthCardGroupMult grp2 = group.m_LEqtGroupElt[1].m_Value as MthCardGroupMult;

                    // Only the first two elements of each product are checked for the value 3;
                    // elements that are not numbers come out null and are skipped.
                    MthCardEltNum figure1 = grp1.m_LEqtGroupElt[0].m_Value as MthCardEltNum;
                    MthCardEltNum figure2 = grp1.m_LEqtGroupElt[1].m_Value as MthCardEltNum;
                    MthCardEltNum figure3 = grp2.m_LEqtGroupElt[0].m_Value as MthCardEltNum;
                    MthCardEltNum figure4 = grp2.m_LEqtGroupElt[1].m_Value as MthCardEltNum;

                    if (figure1 != null && figure1.m_Value == 3.0f)
                        m_FactorCard1Found = figure1;
                    else if (figure2 != null && figure2.m_Value == 3.0f)
                        m_FactorCard1Found = figure2;

                    if (figure3 != null && figure3.m_Value == 3.0f)
                        m_FactorCard2Found = figure3;
                    else if (figure4 != null && figure4.m_Value == 3.0f)
                        m_FactorCard2Found = figure4;

                    if (m_FactorCard1Found == null && m_FactorCard2Found == null)
                        return false;

                    m_AddGroupFound = group;
                    m_PlayerHasDoneFirstFactor = m_FactorCard1Found == null || m_FactorCard2Found == null;
                    m_FactorCard2Found = m_FactorCard2Found != null ? m_FactorCard2Found : m_FactorCard1Found;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Picks the first product's 3 when it is present, otherwise the second. It stores a
    /// half-height offset that the drag reuses. Example: a card 60 high gives m_CardOffset (0, 30),
    /// so the start point is 30 less in y than the card's global position.
    /// </summary>
    Vector2 GetCardPosStart()
    {
        m_CurrentFactorCard = m_FactorCard1Found != null ? m_FactorCard1Found : m_FactorCard2Found;
        Vector2 scale = m_CurrentFactorCard.GetGlobalSize();
        m_CardOffset = new Vector2(0.0f, scale.y * 0.5f);
        return m_CurrentFactorCard.GetGlobalPos() - m_CardOffset;
    }

    /// <summary>
    /// Centers the card horizontally on the sum and places it at about two thirds of the sum's
    /// height. Example: a sum 200 wide and 90 high with a card 40 wide gives the offset (100 - 20,
    /// 59.94) = (80, 59.94).
    /// </summary>
    Vector2 GetCardPosEnd()
    {
        Vector2 scale = m_AddGroupFound.GetGlobalSize();
        return m_AddGroupFound.GetGlobalPos() + new Vector2(scale.x * 0.5f - m_CurrentFactorCard.GetGlobalSize().x * 0.5f, scale.y * 0.666f);
    }

    /// <summary>
    /// Begins with the intro wait when m_CanDoAction is set after base.StartAction; otherwise it
    /// goes straight to the in-game wait.
    /// </summary>
    public override void StartAction()
    {
        base.StartAction();

        if (m_CanDoAction)
            m_State = State.Intro;
        else
            m_State = State.InGame;
    }

    void StartPointAndMoveHand()
    {
        m_State = State.PointAndMove;
        m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
        SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetCardPosStart(), GetCardPosStart());
        m_Tuto2MovePointingHand.StartAction();

        m_Type = Type.InGameInfo;
    }

    void StartDraggingHand()
    {
        m_State = State.DragAndMove;
        m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
        // Arguments evaluate left to right, so GetCardPosStart refreshes m_CurrentFactorCard and
        // m_CardOffset before GetCardPosEnd and the texture read use them.
        SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd(), m_CurrentFactorCard.m_Tex, m_CardOffset);
        m_Tuto2MoveDraggingHand.StartAction();
    }

    void StartFade()
    {
        m_State = State.FadeOut;
        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_Tuto2FadeHand.m_StartPos = GetCardPosEnd();
        m_Tuto2FadeHand.StartAction();
    }

    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        m_State = State.InGame;
    }

    /// <summary>
    /// Does nothing during Intro. Otherwise it ends every hand animation still held and returns to
    /// the in-game wait.
    /// </summary>
    protected override void AbortAll()
    {
        if (m_State == State.Intro)
            return;

        base.AbortAll();
        HideSlot();

        if (m_Tuto2FadeHand != null)
            m_Tuto2FadeHand.EndAction();

        if (m_Tuto2MovePointingHand != null)
            m_Tuto2MovePointingHand.EndAction();

        if (m_Tuto2MoveDraggingHand != null)
            m_Tuto2MoveDraggingHand.EndAction();

        m_State = State.InGame;
    }

    public override bool DoAction()
    {
        if (!base.DoAction())
            return false;

        // Stops driving the tutorial once two factors are collected, even in the middle of an
        // animation.
        if (RlRuleFactorize3.m_NbFactorsCollected >= 2)
            return false;

        switch (m_State)
        {
            case State.Intro:
                {
                    // After the intro delay the board is checked again; if nothing fits, the timer
                    // restarts and the in-game wait takes over.
                    if (Time.time > (m_StartTime + m_DelayIntro))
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
                }
                break;

            case State.PointAndMove:
                {
                    if (!m_Tuto2MovePointingHand.DoAction())
                    {
                        m_Tuto2MovePointingHand.EndAction();
                        m_Tuto2MovePointingHand = null;
                        StartDraggingHand();
                        CreateSlotAppearsAnim(m_AddGroupFound as MthCardGroupAdd, false);
                    }
                }
                break;

            case State.DragAndMove:
                {
                    if (!m_Tuto2MoveDraggingHand.DoAction())
                    {
                        m_Tuto2MoveDraggingHand.EndAction();
                        m_Tuto2MoveDraggingHand = null;
                        StartFade();
                    }
                }
                break;

            case State.FadeOut:
                {
                    if (!m_Tuto2FadeHand.DoAction())
                    {
                        m_Tuto2FadeHand.EndAction();
                        m_Tuto2FadeHand = null;
                        SetInGameMode();
                    }
                }
                break;

            case State.InGame:
                {
                    if (Time.time > (m_StartTime + m_DelayBeforeNextAction))
                    {
                        m_StartTime = Time.time;
                        m_CanDoAction = ComputeCanDoAction();

                        if (m_CanDoAction)
                        {
                            // If one 3 was already moved out, the replay drags the remaining one
                            // directly.
                            if (m_PlayerHasDoneFirstFactor)
                                StartDraggingHand();
                            else
                                StartPointAndMoveHand();
                        }
                    }
                }
                break;
        }
        return true;
    }

    public override bool OnGUI()
    {
        base.OnGUI();

        switch (m_State)
        {
            case State.PointAndMove: m_Tuto2MovePointingHand.OnGUI(); break;
            case State.DragAndMove: m_Tuto2MoveDraggingHand.OnGUI(); break;
            case State.FadeOut: m_Tuto2FadeHand.OnGUI(); break;
        }

        return true;
    }

    enum State
    {
        Intro,
        PointAndMove,
        DragAndMove,
        FadeOut,
        InGame
    };
}
