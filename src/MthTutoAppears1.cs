/*
 * Teaches a rightward swipe on an "x" card on the right side of the equation. It finds such a card
 * on top of the right board, moves a pointing hand to it, then shows a swipe one card width to the
 * right. While the swipe plays, it applies the Appears1 rule to that card through a built drag
 * event. When the hand has faded or the tutorial is aborted, RemoveAppearsOne puts the card back
 * where the rule's new parent group was. m_CardFound and m_TutoAppearsOneDone link these steps,
 * and the hint repeats in InGame while an action is possible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MthTutoAppears1 : MthTutoControl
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
    /// True between a completed DoAppearsOne and its undo. It guards RemoveAppearsOne, which both
    /// SetInGameMode and AbortAll call, so the card is restored at most once per demonstration.
    /// </summary>
    bool m_TutoAppearsOneDone;

    public MthTutoAppears1()
    {
    }
    protected override void SetRules(bool _enabled)
    {
        RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("DeckToAdd", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("DeckToMult", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("DeckToDiv", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("DeckToBubble", _enabled);
    }
    /// <summary>
    /// Collects the number and string cards on the right side and keeps the first string card whose
    /// value is "x" and that sits on top of the right board.
    /// </summary>
    protected override bool FindCardsForAction()
    {
        List<MthCardBase> rightCards = new List<MthCardBase>();
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide).GetLNumOrStrCard(ref rightCards);
        foreach (var card in rightCards)
        {
            var elt = card as MthCardEltStr;
            if (elt != null)
                if (elt.m_StrValue == "x")
                    if (MthLevelFunc.CardIsOnTopOfRightBoard(elt))
                    {
                        m_CardFound = elt;
                        return true;
                    }
        }
        return false;
    }
    Vector2 GetCardPosStart()
    {
        Vector2 size = m_CardFound.GetGlobalSize();
        Vector2 pos = m_CardFound.GetGlobalPos() - new Vector2(0.0f, size.y / 2.0f);
        return pos;
    }
    /// <summary>
    /// Shifts the start point right by the card width. For example, start (300, 340) with width 80
    /// gives the end point (380, 340).
    /// </summary>
    Vector2 GetCardPosEnd()
    {
        Vector2 posStart = GetCardPosStart();
        Vector2 size = m_CardFound.GetGlobalSize();
        Vector2 posEnd = posStart + new Vector2(size.x, 0.0f);
        return posEnd;
    }
    /// <summary>
    /// If no action is possible at start, the intro is skipped and the step waits in InGame.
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
        m_Type = MthTutoBase.Type.InGameInfo;
    }
    void StartDraggingHand()
    {
        m_State = State.DragAndMove;
        m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
        SetSwipeParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd());
        m_Tuto2MoveDraggingHand.StartAction();
        m_Type = MthTutoBase.Type.InGameInfo;
        // The rule is applied as the swipe animation starts, so the board changes under the moving
        // hand.
        DoAppearsOne();
    }
    /// <summary>
    /// Fills in the Appears1 rule's fields by hand and then runs its click handler. If the card's
    /// parent is not a MthCardGroupAdd, it returns before acting and leaves the done flag false, so
    /// RemoveAppearsOne has nothing to undo.
    /// </summary>
    void DoAppearsOne()
    {
        var appearsOne = MthLevelInst.m_Instance.m_RuleMgr.m_ToolMgr.m_ToolNormal.m_RuleAppears1;
        appearsOne.m_Card = m_CardFound;
        appearsOne.m_IsCardInMultGrp = false;
        appearsOne.m_ParentMcga = appearsOne.m_Card.m_Parent as MthCardGroupAdd;
        if (appearsOne.m_ParentMcga == null)
            return;
        var evt = new MouseUtil.Evt();
        // The drag runs from the left edge of the card's m_WG2 rect to its right edge at the
        // rect's y. Both points are also converted with AdaptScreenToIpad into the Pos fields.
        evt.m_MousePos = new Vector2(m_CardFound.m_WG2.x + m_CardFound.m_WG2.width, m_CardFound.m_WG2.y);
        evt.m_MouseStartPos = new Vector2(m_CardFound.m_WG2.x, m_CardFound.m_WG2.y);
        evt.m_Pos = GUIUtil.AdaptScreenToIpad(evt.m_MousePos);
        evt.m_RecordTime = Time.time;
        evt.m_Time = Time.time;
        evt.m_StartPos = GUIUtil.AdaptScreenToIpad(evt.m_MouseStartPos);
        evt.m_State = MouseUtil.State.Draging;
        evt.m_Type = MouseUtil.Type.DragEnd;
        // A rightward swipe, matching the hand animation that runs from GetCardPosStart to
        // GetCardPosEnd.
        appearsOne.m_IsLeftDirSwipe = false;
        appearsOne.ExecuteClic(evt, m_CardFound);
        // Takes one off the last entry of m_LNbMove, offsetting the scripted swipe in the move
        // count.
        MthLevelInst.m_Instance.m_EqtLineList.m_LNbMove[MthLevelInst.m_Instance.m_EqtLineList.m_LNbMove.Count - 1] -= 1;
        m_TutoAppearsOneDone = true;
    }
    /// <summary>
    /// After the rule runs, the card sits inside a new parent group. This puts the card back in
    /// that group's place in the grandparent and moves the card to the group's former x and y.
    /// </summary>
    void RemoveAppearsOne()
    {
        if (m_TutoAppearsOneDone)
        {
            Vector2 pos = new Vector2(m_CardFound.m_Parent.m_WG2.x, m_CardFound.m_Parent.m_WG2.y);
            m_CardFound.m_Parent.m_Parent.ReplaceChild(m_CardFound.m_Parent, m_CardFound);
            // Rect is a struct, so a ref local is needed for these writes to reach the card's
            // m_WG2 field rather than a copy.
            ref Rect localRect = ref m_CardFound.m_WG2;
            localRect.x = m_CardFound.m_WL2.x = pos.x;
            localRect.y = m_CardFound.m_WL2.y = pos.y;
            m_TutoAppearsOneDone = false;
        }
    }
    void StartFade()
    {
        m_State = State.FadeOut;
        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
        // The fade starts where the swipe ended.
        m_Tuto2FadeHand.m_StartPos = GetCardPosEnd();
        m_Tuto2FadeHand.StartAction();
    }
    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        m_State = State.InGame;
        RemoveAppearsOne();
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
        // Restores the card even when aborted mid-swipe, since DoAppearsOne has already changed
        // the board by then.
        RemoveAppearsOne();
    }
    public override bool DoAction()
    {
        if (!base.DoAction())
            return false;
        if (m_State != State.Intro)
            m_CanDoAction = ComputeCanDoAction();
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
                // Each repeat replays the full sequence, including DoAppearsOne and its undo in
                // SetInGameMode.
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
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
