/*
 * Hints that a bubble bracket is handled with a double tap: a hand appears on the last bubble
 * bracket found, double-taps it, then fades. DoAction steps from Intro through PointAndMove,
 * TapCard and FadeOut to InGame, where it replays the hint every m_DelayBeforeNextAction while a
 * bubble remains. FindCardsForAction refreshes m_LBubbleCard, which every position lookup reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class MthTutoKillBubble : MthTutoControl
{
    State m_State;

    MthTuto2MoveHandAnim m_Tuto2MoveHand;
    MthTuto2ClickHandAnim m_Tuto2ClickHand;
    MthTuto2FadePointingAnim m_Tuto2FadeHand;

    List<MthCardBase> m_LBubbleCard = new List<MthCardBase>();

    public MthTutoKillBubble()
    {
    }

    /// <summary>
    /// Toggles only the ChangeSide rule, following _enabled.
    /// </summary>
    protected override void SetRules(bool _enabled)
    {
        RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled, false);
    }

    /// <summary>
    /// The hand starts where it will click, so both points of the move are the same position.
    /// </summary>
    protected override Vector2 GetHandStartPos()
    {
        return GetBubbleCardClickPos();
    }

    protected override bool FindCardsForAction()
    {
        m_LBubbleCard = MthLevelFunc.FindAllBubbleBrackets();
        return m_LBubbleCard.Count != 0;
    }

    public override void StartAction()
    {
        base.StartAction();

        if (m_CanDoAction)
            m_State = State.Intro;
        else
            m_State = State.InGame;
    }

    void StartMoveHand()
    {
        m_State = State.PointAndMove;
        m_Tuto2MoveHand = new MthTuto2MoveHandAnim();
        SetMoveToCardParams(ref m_Tuto2MoveHand, GetHandStartPos(), GetBubbleCardClickPos());
        m_Tuto2MoveHand.StartAction();

        m_Type = Type.InGameInfo;
    }

    void StartClickHand()
    {
        m_State = State.TapCard;
        m_Tuto2ClickHand = new MthTuto2ClickHandAnim();
        SetDoubleTapParams(ref m_Tuto2ClickHand, GetBubbleCardClickPos());
        m_Tuto2ClickHand.StartAction();
    }

    void StartFade()
    {
        m_State = State.FadeOut;
        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_Tuto2FadeHand.m_StartPos = GetBubbleCardClickPos();
        m_Tuto2FadeHand.StartAction();
    }

    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        m_State = State.InGame;
    }

    /// <summary>
    /// Targets the last bubble bracket in the list, a quarter of its width right of its global
    /// position. Example: a bracket 120 wide gives an x offset of 30. The list must be non-empty,
    /// so this relies on FindCardsForAction having returned true.
    /// </summary>
    Vector2 GetBubbleCardClickPos()
    {
        MthCardBase card = m_LBubbleCard[m_LBubbleCard.Count - 1];
        Vector2 scale = card.GetGlobalSize();

        return card.GetGlobalPos() + new Vector2(scale.x * 0.25f, 0.0f); 
    }   
    protected override void AbortAll()
    {
        // Nothing is torn down while still in Intro.
        if(m_State == State.Intro)
            return;

        base.AbortAll();

        if (m_Tuto2FadeHand != null)
            m_Tuto2FadeHand.EndAction();

        if (m_Tuto2MoveHand != null)
            m_Tuto2MoveHand.EndAction();

        if (m_Tuto2ClickHand != null)
            m_Tuto2ClickHand.EndAction();

        m_State = State.InGame;
    }

    public override bool DoAction()
    {
        if (!base.DoAction())
            return false;

        // Outside Intro the board is checked every frame, so the InGame wait replays the hint only
        // while a bubble exists.
        if(m_State != State.Intro)
            m_CanDoAction = ComputeCanDoAction();

        switch (m_State)
        {
            case State.Intro:
                {
                    // Intro starts the hint after its delay without checking the board again.
                    if (Time.time > m_StartTime + m_DelayIntro)
                        StartMoveHand();
                }
                break;

            case State.PointAndMove:
                {
                    if (!m_Tuto2MoveHand.DoAction())
                    {
                        m_Tuto2MoveHand.EndAction();
                        m_Tuto2MoveHand = null;
                        StartClickHand();
                    }
                }
                break;

            case State.TapCard:
                {
                    if (!m_Tuto2ClickHand.DoAction())
                    {
                        m_Tuto2ClickHand.EndAction();
                        m_Tuto2ClickHand = null;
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
                        // The timer restarts whether or not a hint plays, so the board is retried
                        // after another full delay.
                        m_StartTime = Time.time;

                        if(m_CanDoAction)
                            StartMoveHand();
                    }
                }
                break;
        }
        return true;
    }

    public override bool OnGUI()
    {
        base.OnGUI();

        // Only the animation of the current state is drawn.
        switch (m_State)
        {
            case State.PointAndMove: m_Tuto2MoveHand.OnGUI(); break;
            case State.TapCard: m_Tuto2ClickHand.OnGUI(); break;
            case State.FadeOut: m_Tuto2FadeHand.OnGUI(); break;
        }

        return true;
    }

    enum State
    {
        Intro,
        PointAndMove,
        TapCard,
        FadeOut,
        InGame
    };
}
