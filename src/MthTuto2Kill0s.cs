/*
 * Guides the player to a zero card on the left side of the equation line by cycling a hand hint.
 * After a 6 s intro, the hand fades in at the zero card, plays a short move, clicks (single or
 * double per the preference), fades out, then waits in InGame before repeating. DoAction advances
 * one phase per finished animation, and OnGUI draws the one that matches m_State. Holding any key
 * or mouse button, or calling SetEnabled, aborts the hint to InGame. An optional new-power message
 * runs alongside it when m_ShowNewPowerMsg is set before StartAction.
 */
using System.Collections.Generic;
using UnityEngine;


public class MthTuto2Kill0s : MthTutoBase
{
    private enum State
    {
        Intro,
        FadeIn,
        PointAndMove,
        Click,
        FadeOut,
        InGame
    }
    private State               m_State;

    private MthTuto2MoveHandAnim            m_Tuto2MoveHand;
    private MthTuto2ClickHandAnim           m_Tuto2ClickHand;
    private MthTuto2FadePointingAnim        m_Tuto2FadeHand;
    private MthTuto2CardArrivedOnBoard      m_Tuto2CardOnBoard;
    /// <summary>
    /// Reference card with value 0, used only as the match key for CountCard.
    /// </summary>
    private MthCardEltNum                   m_CardZero;

    private Vector2             m_CardZeroPos;
    /// <summary>
    /// Starts at 0, so the first return to InGame restarts the hint on the next frame; after that
    /// the wait is 1 s.
    /// </summary>
    private float               m_RemindTimer;
    private float               m_DelayIntro = 6f;

    public  bool                m_ShowNewPowerMsg;
    public  ActionNewPower      m_ActionNewPower;
    //---------------------------------------------------------------
    public MthTuto2Kill0s()
    {
        m_CardZero = new MthCardEltNum(0, MthCardPto.CardType.Pokemon);
    }
    //---------------------------------------------------------------
    private Vector2 GetCardZeroPos()
    {
        List<MthCardBase> lCards = new List<MthCardBase>();

        // search all zero cards on the left side
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide).CountCard(lCards, m_CardZero, false);
        // With no zero card left, the position falls back to Vector2.zero and the hint plays at
        // that point.
        if (lCards.Count == 0)
            return Vector2.zero;

        MthCardBase card0 = lCards[0];

        Vector2 size = card0.GetGlobalSize();
        Vector2 pos = card0.GetGlobalPos();
        // Shifts by half the card height: a card at (120, 400) sized (60, 90) gives (120, 355).
        return pos - new Vector2(0, size.y / 2);
    }
    //---------------------------------------------------------------
    public override void StartAction()
    {
        m_Type = Type.InGameInfo;

        // m_ShowNewPowerMsg must be set before this call; the message is then updated and drawn
        // every frame alongside the hint.
        if (m_ShowNewPowerMsg)
        {
            m_ActionNewPower = new ActionNewPower();
            m_ActionNewPower.StartAction();
        }
        m_State = State.Intro;
        m_StartTime = Time.time;
    }
    //---------------------------------------------------------------
    private Vector2 GetHandStartPos()
    {
        return GetCardZeroPos();
    }
    //---------------------------------------------------------------
    private void StartFadeIn()
    {
        m_State = State.FadeIn;

        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        m_Tuto2FadeHand.m_StartPos = GetHandStartPos();
        // Reuses the fade animation in reverse, from 0 to 1, so the hand appears at the card.
        m_Tuto2FadeHand.m_StartAlpha = 0;
        m_Tuto2FadeHand.m_EndAlpha = 1;
        m_Tuto2FadeHand.StartAction();
    }
    //---------------------------------------------------------------
    private void StartMoveHand()
    {
        // Cached so the move, click and fade-out all use the point found here.
        m_CardZeroPos = GetCardZeroPos();

        m_State = State.PointAndMove;

        m_Tuto2MoveHand = new MthTuto2MoveHandAnim();
        m_Tuto2MoveHand.m_IsPointingHand = true;
        
        // Start and end both resolve to the zero card's position, so the hand stays there through
        // the three phase durations.
        m_Tuto2MoveHand.m_StartPos = GetHandStartPos();
        m_Tuto2MoveHand.m_EndPos = m_CardZeroPos;

        m_Tuto2MoveHand.m_IdlePhase1Duration = 0.333f;
        m_Tuto2MoveHand.m_MvtPhase2Duration = 0.666f;
        m_Tuto2MoveHand.m_IdlePhase3Duration = 0.5f;
        m_Tuto2MoveHand.StartAction();
    }
    //---------------------------------------------------------------
    private void StartClickHand()
    {
        m_State = State.Click;

        m_Tuto2ClickHand = new MthTuto2ClickHandAnim();
        // Whether it shows a single or double click follows the player's control preference.
        m_Tuto2ClickHand.m_OptionDoubleClick = PrefMgr.m_UseDoubleClickControl;
        m_Tuto2ClickHand.m_ClickPos = m_CardZeroPos;
        m_Tuto2ClickHand.StartAction();
    }
    //---------------------------------------------------------------
    private void StartFadeOut()
    {
        m_State = State.FadeOut;

        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        m_Tuto2FadeHand.m_StartPos = m_CardZeroPos;
        m_Tuto2FadeHand.StartAction();
    }
    //---------------------------------------------------------------
    private void SetInGameMode()
    {
        m_State = State.InGame;
        m_Type = Type.InGameInfo;
        m_StartTime = Time.time;
    }
    //---------------------------------------------------------------
    protected void AbortAll()
    {
        // Resetting m_StartTime restarts the InGame reminder wait from now.
        m_StartTime = Time.time;

        if (m_Tuto2FadeHand != null)
            m_Tuto2FadeHand.EndAction();

        if (m_Tuto2MoveHand != null)
            m_Tuto2MoveHand.EndAction();

        if (m_Tuto2ClickHand != null)
            m_Tuto2ClickHand.EndAction();

        m_State = State.InGame;
    }

    //---------------------------------------------------------------
    public override void SetEnabled(bool _Enabled)
    {
        base.SetEnabled(_Enabled);
        // Any enable change, on or off, aborts the current hint.
        AbortAll();
    }
    //---------------------------------------------------------------
    public override bool DoAction()
    {
        if (!m_IsEnabled)
        {
            return false;
        }

        // Updated before the key check so the message keeps running while a key is held.
        if (m_ActionNewPower != null)
        {
            m_ActionNewPower.DoAction();
        }
        // Input.anyKey is true while any key or mouse button is held, so the hint is aborted on
        // every such frame and DoAction reports false.
        if (Input.anyKey)
        {
            AbortAll();
            return false;
        }

        switch (m_State)
        {
            case State.Intro:
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    StartFadeIn();
                }
                break;
            case State.FadeIn:
                if (!m_Tuto2FadeHand.DoAction())
                {
                    m_Tuto2FadeHand.EndAction();
                    m_Tuto2FadeHand = null;
                    StartMoveHand();
                }
                break;
            case State.PointAndMove:
                if (!m_Tuto2MoveHand.DoAction())
                {
                    m_Tuto2MoveHand.EndAction();
                    m_Tuto2MoveHand = null;
                    StartClickHand();
                }
                break;
            case State.Click:
                if (!m_Tuto2ClickHand.DoAction())
                {
                    m_Tuto2ClickHand.EndAction();
                    m_Tuto2ClickHand = null;
                    StartFadeOut();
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
                // Each finished cycle or abort waits m_RemindTimer seconds from m_StartTime before
                // fading the hand in again.
                if (Time.time > m_StartTime + m_RemindTimer)
                {
                    m_RemindTimer = 1.0f;
                    StartFadeIn();
                }
                break;
        }

        return true;
    }
    //---------------------------------------------------------------
    public override bool OnGUI()
    {
        if (!m_IsEnabled)
        {
            return false;
        }

        if (m_ActionNewPower != null)
        {
            m_ActionNewPower.OnGUI();
        }
        switch (m_State)
        {
            case State.PointAndMove:
                m_Tuto2MoveHand.OnGUI();
                break;
            case State.Click:
                m_Tuto2ClickHand.OnGUI();
                break;
            // Both fade phases share m_Tuto2FadeHand; Intro and InGame draw only the message.
            case State.FadeIn:
            case State.FadeOut:
                m_Tuto2FadeHand.OnGUI();
                break;
        }

        return true;
    }


}
