/*
 * Hints that a 1 inside a multiplier group can be tapped. It looks for the first 1 card, searching
 * the left side of the equation line and then the right, whose parent is a multiplier group with
 * another element. After the intro, it plays a hand that moves to that card, taps it, fades out,
 * and waits in InGame. Timing uses the inherited m_StartTime, m_DelayIntro and
 * m_DelayBeforeNextAction, and m_CanDoAction decides whether a hint starts. DoAction advances one
 * phase per finished animation, and OnGUI draws the current one.
 */
using System.Collections.Generic;
using UnityEngine;


public class MthTuto2Kill1 : MthTutoControl
{
    //---------------------------------------------------------------
    //==============================  Enum  =========================
    //---------------------------------------------------------------
    private enum State
    {
        Intro,
        PointAndMove,
        TapHand,
        FadeOut,
        InGame,
    }

    //---------------------------------------------------------------
    //=========================  Member Data  =======================
    //---------------------------------------------------------------
    private State           m_State;

    private MthTuto2MoveHandAnim    m_Tuto2MovePointingHand;
    private MthTuto2ClickHandAnim   m_Tuto2ClickHand;
    private MthTuto2FadePointingAnim    m_Tuto2FadeHand;

    private MthCardBase             m_CardOneFound;
    private MthCardBase             m_OtherCardFound;

    /// <summary>
    /// Reference card with value 1, used only as the match key for CountCard.
    /// </summary>
    private MthCardEltNum           m_CardRef;
    
    //---------------------------------------------------------------
    //================================  MTHOD  ======================
    //---------------------------------------------------------------
    public MthTuto2Kill1()
    {
        m_CardRef = new MthCardEltNum(1, MthCardPto.CardType.Pokemon); 
    }
    //---------------------------------------------------------------
    protected override bool FindCardsForAction()
    {
        List<MthCardBase> lCards = new List<MthCardBase>();

        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide).CountCard(lCards, m_CardRef, false);
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide).CountCard(lCards, m_CardRef, false);
        // Left-side matches come before right-side ones, since both CountCard calls append to the
        // same list.
        foreach (MthCardBase card in lCards)
        {
            //----------------------------------
            if (card.m_Parent is MthCardGroupMult)
            {
                m_CardOneFound = card;
                List<MthCardGroupBase.EqtGroupElt> lEqtElt =  (card.m_Parent as MthCardGroupMult).m_LEqtGroupElt;
                // The other card is the group's first element that is not the 1 card itself. A
                // group holding only the 1 card yields nothing, and the search moves on.
                foreach (MthCardGroupBase.EqtGroupElt eqgElt in lEqtElt)
                {
                    if (eqgElt.m_Value != m_CardOneFound)
                    {
                        m_OtherCardFound = eqgElt.m_Value;
                        return true;
                    }
                }
            }
        }

        return false;
    }
    //---------------------------------------------------------------
    protected override Vector2 GetHandStartPos()
    {
        return GetCardOnePos();
    }
    //---------------------------------------------------------------
    private Vector2 GetCardOnePos()
    {
        // Calc start drag pos
        Vector2 size1 = m_CardOneFound.GetGlobalSize();
        // Shifts by half the card height: a card at (300, 250) sized (80, 120) gives (300, 190).
        return m_CardOneFound.GetGlobalPos() - new Vector2(0, size1.y / 2);
    }
    //---------------------------------------------------------------
    private Vector2 GetOtherCardPos()
    {
        Vector2 size2 = m_OtherCardFound.GetGlobalSize();
        return m_OtherCardFound.GetGlobalPos() - new Vector2(0, size2.y / 2);
    }
    //---------------------------------------------------------------
    public override void StartAction()
    {
        base.StartAction();

        // base.StartAction runs first, so the flag it left decides between waiting out the intro
        // and idling in InGame.
        if (m_CanDoAction)
        {
            m_State = State.Intro;
        }
        else
        {
            m_State = State.InGame;
        }
    }
    //---------------------------------------------------------------
    private void StartPointAndMoveHand()
    {
        m_State = State.PointAndMove;

        m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
        // GetHandStartPos also returns GetCardOnePos, so the hand moves from and to the 1 card's
        // point.
        SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), GetCardOnePos());
        m_Tuto2MovePointingHand.StartAction();

        m_Type = Type.InGameInfo;
    }
    //---------------------------------------------------------------
    private void StartDraggingHand()
    {
        // Moves to TapHand and plays one tap at the 1 card, using the base's simple tap
        // parameters.
        m_State = State.TapHand;

        m_Tuto2ClickHand = new MthTuto2ClickHandAnim();
        SetSimpleTapParams(ref m_Tuto2ClickHand, GetCardOnePos());
        m_Tuto2ClickHand.StartAction();
    }
    //---------------------------------------------------------------
    private void StartFade()
    {
        m_State = State.FadeOut;

        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        // The hand rests 0.5 s at the card before fading.
        m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_Tuto2FadeHand.m_StartPos = GetCardOnePos();
        m_Tuto2FadeHand.StartAction();
    }
    //---------------------------------------------------------------
    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        m_State = State.InGame;

    }
    //---------------------------------------------------------------
    protected override void AbortAll()
    {
        // An abort during Intro leaves the intro running.
        if (m_State == State.Intro)
        {
            return;
        }
        base.AbortAll();

        // References are kept; since the state becomes InGame, OnGUI stops drawing them.
        if (m_Tuto2FadeHand != null)
            m_Tuto2FadeHand.EndAction();

        if (m_Tuto2MovePointingHand != null)
            m_Tuto2MovePointingHand.EndAction();


        if (m_Tuto2ClickHand != null)
            m_Tuto2ClickHand.EndAction();
            

        m_State = State.InGame;
    }
    //---------------------------------------------------------------
    public override bool DoAction()
    {
        // When base.DoAction returns false, the whole state machine is skipped for this frame.
        if (!base.DoAction())
        {
            return false;
        }

        switch (m_State)
        {
            case State.Intro:
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    StartPointAndMoveHand();
                }
                break;
            case State.PointAndMove:
                if (!m_Tuto2MovePointingHand.DoAction())
                {
                    m_Tuto2MovePointingHand.EndAction();
                    m_Tuto2MovePointingHand = null;
                    StartDraggingHand();
                }
                break;

            case State.TapHand:
                if (!m_Tuto2ClickHand.DoAction())
                {
                    m_Tuto2ClickHand.EndAction();
                    m_Tuto2ClickHand = null;
                    StartFade();
                }
                break;
            case State.FadeOut:
                if (!m_Tuto2FadeHand.DoAction())
                {
                    m_Tuto2FadeHand.EndAction();
                    m_Tuto2FadeHand = null;
                    SetInGameMode();
                }
                break;
            case State.InGame:
                // Availability is rechecked only when the wait ends, so the hint replays only if a
                // 1 in a multiplier group is still found.
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartPointAndMoveHand();
                }
                break;

        }

        return true;
    }
    //---------------------------------------------------------------
    public override bool OnGUI()
    {
        base.OnGUI();

        // Intro and InGame draw nothing beyond the base.
        switch (m_State)
        {
            case State.PointAndMove:
                m_Tuto2MovePointingHand.OnGUI();
                break;
            case State.TapHand:
                m_Tuto2ClickHand.OnGUI();
                break;
            case State.FadeOut:
                m_Tuto2FadeHand.OnGUI();
                break;
        }

        return true;
    }
}
