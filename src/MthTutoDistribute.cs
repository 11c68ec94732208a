/*
 * Shows a looping hint for distributing a factor: it looks for a product of a positive string card
 * and a positive addition group, then animates a hand that points at the card, drags it onto the
 * group and fades out. FindCardsForAction stores the two cards that every position helper reads.
 * DoAction, called once per update, walks an Intro, PointAndMove, DragAndMove, FadeOut, InGame
 * state machine. It creates each hand animation when its phase starts and drops it once that
 * animation's DoAction returns false. OnGUI draws only the current phase's animation, and InGame
 * restarts the cycle after a delay.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------------------------------------------------------------
/// <summary>
/// Distributivité
/// -> pointe le facteur
/// </summary>
public class MthTutoDistribute : MthTutoControl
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
    /// Both cards are filled by FindCardsForAction: the string card to drag and, below, the
    /// addition group it is dropped onto.
    /// </summary>
    MthCardBase m_FactorCardFound;
    MthCardBase m_AddGroupFound;
    /// <summary>
    /// Half of the factor card's height on y. It is rewritten by every GetCardPosStart call and
    /// handed to the drag animation.
    /// </summary>
    Vector2 m_CardOffset;
    //-------------------------------------------------------------------------------------------------
    protected override void SetRules(bool _enabled)
    {
        // Only the ChangeSide rule attribute follows _enabled in this tutorial.
        RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled);
    }
    //-------------------------------------------------------------------------------------------------
    protected override bool FindCardsForAction()
    {
        // Products from both sides of the equation go into one list, left side first, so a match
        // on the left is found before one on the right. Both sides are cast to addition groups.
        List<MthCardGroupMult> l_GrpsMult = new List<MthCardGroupMult>();
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide).GetLGpMult(ref l_GrpsMult);
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide).GetLGpMult(ref l_GrpsMult);
        foreach (MthCardGroupMult l_GrpMult in l_GrpsMult)
        {
            // A match needs exactly two elements, both positive, with the string card first and
            // the addition group second, as in a·(b+c). The reversed order (b+c)·a does not match.
            // The first match returns at once.
            if (l_GrpMult.m_LEqtGroupElt.Count == 2 
                && l_GrpMult.m_LEqtGroupElt[0].m_Positiv 
                && l_GrpMult.m_LEqtGroupElt[1].m_Positiv
                && l_GrpMult.m_LEqtGroupElt[0].m_Value is MthCardEltStr
                && l_GrpMult.m_LEqtGroupElt[1].m_Value is MthCardGroupAdd)
            {
                m_FactorCardFound = l_GrpMult.m_LEqtGroupElt[0].m_Value;
                m_AddGroupFound = l_GrpMult.m_LEqtGroupElt[1].m_Value;
                return true;
            }
        }
        // With no match, the card fields keep whatever they held before.
        return false;
    }
    //-------------------------------------------------------------------------------------------------
    protected override Vector2 GetHandStartPos()
    {
        // The hand starts on the same point it is sent to, so the pointing animation's start and
        // target are both the factor card.
        return GetCardPosStart();
    }
    //-------------------------------------------------------------------------------------------------
    Vector2 GetCardPosStart()
    {
        // The factor card's position is shifted by half its height on y. For a card 40 high,
        // m_CardOffset becomes (0, 20) and the result is pos − (0, 20).
        Vector2 l_CardSize = m_FactorCardFound.GetGlobalSize();
        m_CardOffset  = new Vector2(0, l_CardSize.y / 2);
        Vector2 l_CardPos = m_FactorCardFound.GetGlobalPos() - m_CardOffset;
        return l_CardPos;
    }
    //-------------------------------------------------------------------------------------------------
    Vector2 GetCardPosEnd()
    {
        Vector2 l_AddGroupSize = m_AddGroupFound.GetGlobalSize();
        Vector2 l_CardSize = m_FactorCardFound.GetGlobalSize();
        // The drop point is the group's position plus 0.8 of the card width in x and −0.4 of the
        // group height in y. A card 50 wide and a group 100 high give an offset of (40, −40).
        return m_AddGroupFound.GetGlobalPos() + new Vector2(l_CardSize.x * 0.8f, -l_AddGroupSize.y * 0.4f);
    }
    //-------------------------------------------------------------------------------------------------
    public override void StartAction()
    {
        base.StartAction();
        // When no action is possible, the intro is skipped and the hint waits in InGame.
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
        SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), GetCardPosStart());
        m_Tuto2MovePointingHand.StartAction();
        // The tutorial is marked as in-game info each time a hint cycle begins.
        m_Type = Type.InGameInfo;
    }
    //-------------------------------------------------------------------------------------------------
    void StartDraggingHand()
    {
        m_State = State.DragAndMove;
        m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
        // C# evaluates arguments left to right, so GetCardPosStart refreshes m_CardOffset before
        // that field is passed. The hand drags the factor card's own texture.
        SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd(), m_FactorCardFound.m_Tex, m_CardOffset);
        m_Tuto2MoveDraggingHand.StartAction();       
    }
    //-------------------------------------------------------------------------------------------------
    void StartFade()
    {
        m_State = State.FadeOut;
        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        // The fade starts at the drop point after a wait of 0.5.
        m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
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
        // In Intro no animation exists yet, so an abort does nothing and the intro timer keeps
        // running.
        if (m_State == State.Intro)
            return;
        base.AbortAll();
        HideSlot();
        // Ends each hand animation still referenced; phases that finished normally have already
        // nulled their field.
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
        // If the base refuses the update, the state machine does not advance this frame.
        if (!base.DoAction())
            return false;
        // Outside Intro the action flag is recomputed every update, so InGame's replay check sees
        // a current value.
        if (m_State != State.Intro)
            m_CanDoAction = ComputeCanDoAction();
        switch (m_State)
        {
            case State.Intro:
                if (Time.time > m_StartTime + m_DelayIntro)
                    StartPointAndMoveHand();
                break;
            case State.PointAndMove:
            {
                if (!m_Tuto2MovePointingHand.DoAction())
                {
                    m_Tuto2MovePointingHand.EndAction();
                    m_Tuto2MovePointingHand = null;
                    StartDraggingHand();
                    // The slot animation on the target group starts together with the drag.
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
                    SetInGameMode();
                }
                break;
            }
            case State.InGame:
            {
                // Each time m_DelayBeforeNextAction has passed, the timer restarts. The hint
                // replays from the pointing phase only if the flag is set; otherwise it checks
                // again after the next delay.
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    if (m_CanDoAction)
                        StartPointAndMoveHand();
                }
                break;
            }
        }
        return true;
    }
    //-------------------------------------------------------------------------------------------------
    public override bool OnGUI()
    {
        // Intro and InGame draw nothing beyond what the base draws.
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
