/*
 * Runs the same point, drag and fade hint as the a·(b+c) tutorial, but for a product written the
 * other way round. Here a positive addition group with several terms is multiplied by a negated
 * string card. FindCardsForAction stores the group and the card. The position helpers turn them
 * into the hand's pick-up point and a drop point centred over the group. DoAction advances the
 * phases once per update, and each phase's hand animation lives only while its phase runs. OnGUI
 * draws whichever animation belongs to the current phase, and after the fade the hint repeats on a
 * timer while the action stays possible.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------------------------------------------------------------------
/// <summary>
/// Distributivité
/// -> pointe le facteur
/// </summary>
public class MthTutoDistribute2 : MthTutoControl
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
    /// Unlike the field order, FindCardsForAction takes the factor from the product's second
    /// element and the group from its first.
    /// </summary>
    MthCardBase m_FactorCardFound;
    MthCardBase m_AddGroupFound;
    /// <summary>
    /// Half the factor card's height, written as a side effect of GetCardPosStart.
    /// </summary>
    Vector2 m_CardOffset;
    //-------------------------------------------------------------------------------------------------
    protected override void SetRules(bool _enabled)
    {
        // The ChangeSide rule attribute is the only one switched by _enabled.
        RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled);
    }
    //-------------------------------------------------------------------------------------------------
    protected override bool FindCardsForAction()
    {
        // One list collects the products of the left side, then the right, so a left-side match
        // wins. Each side must be an addition group for the casts to hold.
        List<MthCardGroupMult> l_GrpsMult = new List<MthCardGroupMult>();
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide).GetLGpMult(ref l_GrpsMult);
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide).GetLGpMult(ref l_GrpsMult);
        foreach (MthCardGroupMult l_GrpMult in l_GrpsMult)
        {
            // Matches (b+c)·(−a): exactly two elements, the first a positive addition group and
            // the second a negated string card. A positive second factor, or swapped element
            // types, does not match.
            if (l_GrpMult.m_LEqtGroupElt.Count == 2
                && l_GrpMult.m_LEqtGroupElt[0].m_Positiv
                && !l_GrpMult.m_LEqtGroupElt[1].m_Positiv
                && l_GrpMult.m_LEqtGroupElt[0].m_Value  is MthCardGroupAdd 
                && l_GrpMult.m_LEqtGroupElt[1].m_Value is MthCardEltStr)
            {
                MthCardGroupAdd l_Group = l_GrpMult.m_LEqtGroupElt[0].m_Value as MthCardGroupAdd;
                // A group with a single term is passed over and the search goes on with the next
                // product. For example, (b)·(−a) is skipped, while (b+c)·(−a) is taken.
                if (l_Group.m_LEqtGroupElt.Count > 1)
                {
                    m_AddGroupFound = l_GrpMult.m_LEqtGroupElt[0].m_Value;
                    m_FactorCardFound = l_GrpMult.m_LEqtGroupElt[1].m_Value;
                    return true;
                }
            }
        }
        // When nothing matches, the earlier card fields are left untouched.
        return false;
    }
    //-------------------------------------------------------------------------------------------------
    protected override Vector2 GetHandStartPos()
    {
        // The pointing hand is given the card's point both as start and as target.
        return GetCardPosStart();
    }
    //-------------------------------------------------------------------------------------------------
    Vector2 GetCardPosStart()
    {
        // For a card 30 high, m_CardOffset becomes (0, 15), and the returned point is the card
        // position minus (0, 15).
        Vector2 l_CardSize = m_FactorCardFound.GetGlobalSize();
        m_CardOffset = new Vector2(0, l_CardSize.y / 2);
        Vector2 l_CardPos = m_FactorCardFound.GetGlobalPos() - m_CardOffset;
        return l_CardPos;
    }

    //-------------------------------------------------------------------------------------------------
    Vector2 GetCardPosEnd()
    {
        Vector2 l_AddGroupSize = m_AddGroupFound.GetGlobalSize();
        Vector2 l_CardSize = m_FactorCardFound.GetGlobalSize();
        // The drop point is centred in x over the group and lowered by half the group's height. A
        // group 200×80 with a card 50 wide gives an offset of (75, 40) from the group's position.
        return m_AddGroupFound.GetGlobalPos() + new Vector2(l_AddGroupSize.x / 2 - l_CardSize.x / 2, l_AddGroupSize.y / 2);
    }
    //-------------------------------------------------------------------------------------------------
    public override void StartAction()
    {
        base.StartAction();
        // Without a possible action the hint goes straight to InGame and waits for the replay
        // timer.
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
        // Each new cycle sets the tutorial type to in-game info.
        m_Type = Type.InGameInfo;
    }
    //-------------------------------------------------------------------------------------------------
    void StartDraggingHand()
    {
        m_State = State.DragAndMove;
        m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
        // GetCardPosStart runs before m_CardOffset is read as a later argument, so the offset
        // matches this card's current size.
        SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd(), m_FactorCardFound.m_Tex, m_CardOffset);
        m_Tuto2MoveDraggingHand.StartAction();
    }
    //-------------------------------------------------------------------------------------------------
    void StartFade()
    {
        m_State = State.FadeOut;
        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        // Before fading, the hand rests at the drop point for 0.5.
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
        // An abort during the intro is ignored; the intro still runs to its delay.
        if (m_State == State.Intro)
            return;
        base.AbortAll();
        HideSlot();
        // Every animation field that is not null is ended, then the phase is forced to InGame.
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
        // A false result from the base stops this update before any state is touched.
        if (!base.DoAction())
            return false;
        // The flag is recomputed each update outside Intro. The Intro branch ignores it and starts
        // pointing once the delay is over.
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
                        // Unlike the other two tutorials here, this one passes false when making
                        // the group's slot appear.
                        CreateSlotAppearsAnim(m_AddGroupFound as MthCardGroupAdd, false);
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
                        // SetInGameMode also moves the state to InGame, which starts the replay
                        // wait.
                        SetInGameMode();
                    }
                    break;
                }
            case State.InGame:
                {
                    // The timer restarts on every delay tick, whether or not a replay starts. A
                    // hint is replayed only while m_CanDoAction is true.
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
        base.OnGUI();
        // Phases without an animation (Intro, InGame) draw nothing extra.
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
