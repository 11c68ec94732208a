/*
 * Teaches moving a card across the equation. It searches the left side for the first x card, to be
 * dragged right; failing that, it looks on the right side for the first string card other than x,
 * to be dragged left. A hand moves to the card, drags a copy of its texture to a fixed point on
 * the other half of the screen, then fades. Unlike the other tutorial steps here, m_CanDoAction is
 * recomputed only in InGame, when each repeat interval expires.
 */
using System;
using UnityEngine;

public class MthTutoChangeSide : MthTutoControl
{
    private enum State
    {
        Intro,
        PointAndMove,
        DragAndMove,
        FadeOut,
        InGame
    }

    private State m_State;
    private MthTuto2MoveHandAnim m_Tuto2MovePointingHand;
    private MthTuto2MoveHandAnim m_Tuto2MoveDraggingHand;
    private MthTuto2FadePointingAnim m_Tuto2FadeHand;
    private MthCardBase m_CardFound;
    /// <summary>
    /// Half the card height, written by GetCardPosStart; the drag animation uses it as the texture
    /// offset.
    /// </summary>
    private Vector2 m_CardOffset;
    /// <summary>
    /// Set together with m_CardFound in FindCardsForAction, and chooses the drag target in
    /// GetCardPosEnd.
    /// </summary>
    private bool m_DragToRight;

    public MthTutoChangeSide()
    {
    }
    /// <summary>
    /// The left side is checked first, so a left-side x card always wins over any right-side card.
    /// </summary>
    protected override bool FindCardsForAction()
    {
        var cgL = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
        foreach (var elt in cgL.m_LEqtGroupElt)
        {
            MthCardBase card = elt.m_Value;
            if (MthLevelFunc.IsCardX(card))
            {
                m_DragToRight = true;
                m_CardFound = card;
                return true;
            }
        }
        var cgR = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
        foreach (var elt in cgR.m_LEqtGroupElt)
        {
            MthCardBase card = elt.m_Value;
            // Only string cards count on the right side, and x cards there are skipped.
            if (!(card is MthCardEltStr))
                continue;
            if (MthLevelFunc.IsCardX(card))
                continue;
            var cardNum = card as MthCardEltNum;
            if (cardNum != null)
            {
                // A card that is also a MthCardEltNum is skipped when its value is zero.
                if (cardNum.Is0())
                    continue;
            }
            m_DragToRight = false;
            m_CardFound = card;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the card position, so the pointing hand's move starts and ends at the card.
    /// </summary>
    protected override Vector2 GetHandStartPos()
    {
        return GetCardPosStart();
    }
    /// <summary>
    /// Also refreshes m_CardOffset as a side effect. Any caller that needs the offset must call
    /// this first.
    /// </summary>
    Vector2 GetCardPosStart()
    {
        Vector2 size = m_CardFound.GetGlobalSize();
        m_CardOffset = new Vector2(0.0f, size.y / 2.0f);
        Vector2 pos = m_CardFound.GetGlobalPos() - m_CardOffset;
        return pos;
    }
    Vector2 GetCardPosEnd()
    {
        Vector2 posStart = GetCardPosStart();
        Vector2 posEnd;
        // The x target is three quarters of the iPad screen width when dragging right and one
        // quarter when dragging left, and y is kept. With a width of 1024 these are 768 and 256.
        if (m_DragToRight)
            posEnd = new Vector2(GUIUtil.IpadScreen.x * 0.75f, posStart.y);
        else
            posEnd = new Vector2(GUIUtil.IpadScreen.x / 4.0f, posStart.y);
        return posEnd;
    }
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
        SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), GetCardPosStart());
        m_Tuto2MovePointingHand.StartAction();
        m_Type = MthTutoBase.Type.InGameInfo;
    }
    void StartDraggingHand()
    {
        m_State = State.DragAndMove;
        m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
        // C# evaluates arguments left to right, so GetCardPosStart updates m_CardOffset before it
        // is passed in.
        SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd(), m_CardFound.m_Tex, m_CardOffset);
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
    protected override void AbortAll()
    {
        if (m_State == State.Intro)
            return;
        base.AbortAll();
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
        switch (m_State)
        {
            case State.Intro:
                if (Time.time > m_StartTime + m_DelayIntro)
                    StartPointAndMoveHand();
                break;
            case State.PointAndMove:
                if (!m_Tuto2MovePointingHand.DoAction())
                {
                    m_Tuto2MovePointingHand.EndAction();
                    m_Tuto2MovePointingHand = null;
                    StartDraggingHand();
                }
                break;
            case State.DragAndMove:
                if (!m_Tuto2MoveDraggingHand.DoAction())
                {
                    m_Tuto2MoveDraggingHand.EndAction();
                    m_Tuto2MoveDraggingHand = null;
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
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    // The check for a possible action happens only here. A board change during the
                    // hand animations takes effect at the next interval.
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                    {
                        StartPointAndMoveHand();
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
