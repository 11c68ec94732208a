/*
 * Runs a scripted tutorial step. It first builds a complex card from the first two elements on the
 * left side of the equation, then shows a hand moving to that card, tapping it and fading out.
 * DoAction is ticked every frame and drives the state machine Intro → MoveToPos → TapAtPos →
 * FadeHand → InGame. Each hand animation is created on entry to its state, ticked until its
 * DoAction returns false, then ended and nulled. OnGUI draws the animation that matches m_State,
 * so the state and its animation field must change together. Input stays blocked for the first
 * m_BlockInputDuration seconds after StartAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MthTutoAntiCreateCard : MthTutoControl
{
    private enum State
    {
        Intro,
        MoveToPos,
        TapAtPos,
        FadeHand,
        InGame
    }

    private enum SequenceState
    {
        CreateCardCpx,
        AntiCreateCard,
    }

    private State m_State;
    /// <summary>
    /// Starts as CreateCardCpx and becomes AntiCreateCard in ComputeSequenceState. The Intro branch
    /// of DoAction only builds the card while this is CreateCardCpx and the card is not yet built.
    /// </summary>
    private SequenceState m_SeqState;
    private MthTuto2MoveHandAnim m_Tuto2MovePointingHand;
    private MthTuto2ClickHandAnim m_Tuto2TapHand;
    private MthTuto2FadePointingAnim m_Tuto2FadeHand;
    /// <summary>
    /// Set only by FindCardsForAction to the first complex card on the board. Every hand position
    /// comes from this card, so it must be non-null before StartMoveToPos, StartTappingAtPos or
    /// StartFade run.
    /// </summary>
    private MthCardEltCpx m_CardCpx;
    /// <summary>
    /// Built by CreateCardCpxManually; each queued creation action copies its background texture
    /// id.
    /// </summary>
    MthCardEltCpx m_RefCardCpx;
    private bool m_IsCreateCardDone;
    /// <summary>
    /// Together with the two fields below, this times the opening input block. If StartAction runs
    /// at t=5 with the 2 second duration, input is released on the first DoAction after t=7, and
    /// the flag keeps that release from happening more than once.
    /// </summary>
    bool m_IntroBlockInputDone;
    float m_StartBlockInputTime;
    float m_BlockInputDuration = 2.0f;

    /// <summary>
    /// Starts with a 1 second intro delay, an empty deck group list and interruption disabled.
    /// SetRules(false) switches off every rule that SetRules lists before the scripted card is
    /// built.
    /// </summary>
    public MthTutoAntiCreateCard()
    {
        m_DelayIntro = 1.0f;
        m_SeqState = SequenceState.CreateCardCpx;
        MthCardGroupDeck.m_Inst.m_LEqtGroupElt.Clear();
        m_CanBeInterrupted = false;
        SetRules(false);
    }
    protected override void SetRules(bool _enabled)
    {
        RlRuleMgr.m_Inst.SetRuleAttribute("Appears1", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("MoveInBoard", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("TurnOnlyCard", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("CreateCard", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("AntiCreateCard", _enabled);
        RlRuleMgr.m_Inst.SetRuleAttribute("KillBubble", _enabled);
    }
    /// <summary>
    /// Resets m_StartTime on every call, even when the card is already built, so the Intro wait
    /// restarts from this moment. The work itself runs once per StartAction because of
    /// m_IsCreateCardDone. Interruption becomes allowed only once the card exists.
    /// </summary>
    void CreateCardCpxManually()
    {
        m_StartTime = Time.time;
        if (m_IsCreateCardDone)
            return;
        m_IsCreateCardDone = true;
        m_CanBeInterrupted = true;
        // The left side is expected to be a MthCardGroupAdd with at least two elements; their
        // values are the two cards combined.
        MthCardGroupAdd cga = (MthCardGroupAdd)MthLevelFunc.GetEqtLine().m_LeftSide;
        List<MthCardBase> mcs = new List<MthCardBase>();
        mcs.Add(cga.m_LEqtGroupElt[0].m_Value);
        mcs.Add(cga.m_LEqtGroupElt[1].m_Value);
        m_RefCardCpx = RlRuleCreateCard.CreateCardCpx(mcs, false, false);
        RlRuleCreateCard.AddCardCpxInDeck(m_RefCardCpx);
        // Collects every list of board cards that forms the new complex card. The equation rect is
        // then recomputed before the creation actions are queued.
        List<List<MthCardBase>> lLMcb = FindAllCardCpx(m_RefCardCpx);
        DplMgr.ComputeEqtRect(MthLevelInst.m_Instance.GetEqtLine());
        for (int i = 0; i < lLMcb.Count; ++i)
        {
            // Staggers the creation actions by 0.5 seconds: the first starts after 0.1 seconds,
            // the second after 0.6 and the third after 1.1.
            var ac = new ActionCreateCardCpx(lLMcb[i], false, 0.1f + i * 0.50f);
            ac.m_TexBgId = m_RefCardCpx.m_TexBgId;
            MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Add(ac);
        }
        // Empties the deck group list again after the card was added to it above, then recomputes
        // the x particles for the new layout.
        MthCardGroupDeck.m_Inst.m_LEqtGroupElt.Clear();
        MthLevelInst.m_Instance.m_DrawX.XParticleCompute(MthLevelFunc.FindAllX());
        m_CanDoAction = true;
    }
    /// <summary>
    /// Scans the left side and then the right side, so left-side matches come first in the result.
    /// The bool list is scratch state shared by both recursive calls and is discarded afterwards.
    /// </summary>
    List<List<MthCardBase>> FindAllCardCpx(MthCardEltCpx _CardCpx)
    {
        List<List<MthCardBase>> m_lLMcb = new List<List<MthCardBase>>();
        List<bool> m_bCpxCreate = new List<bool>();
        MthCardFunc_Cpx.FindCpxCard_recursiv(ref m_lLMcb, ref m_bCpxCreate, MthLevelInst.m_Instance.GetEqtLine().m_LeftSide as MthCardGroupBase, _CardCpx);
        MthCardFunc_Cpx.FindCpxCard_recursiv(ref m_lLMcb, ref m_bCpxCreate, MthLevelInst.m_Instance.GetEqtLine().m_RightSide as MthCardGroupBase, _CardCpx);
        return m_lLMcb;
    }
    /// <summary>
    /// Looks only at the direct elements of each side, left before right, and keeps those whose
    /// value is a MthCardEltCpx. Both sides are expected to be MthCardGroupAdd.
    /// </summary>
    List<MthCardEltCpx> FindAllCardCpxOnBoard()
    {
        var list = new List<MthCardEltCpx>();
        MthCardGroupAdd cg = MthLevelInst.m_Instance.GetEqtLine().m_LeftSide as MthCardGroupAdd;
        foreach (var elt in cg.m_LEqtGroupElt)
        {
            var cpx = elt.m_Value as MthCardEltCpx;
            if (cpx != null)
                list.Add(cpx);
        }
        cg = MthLevelInst.m_Instance.GetEqtLine().m_RightSide as MthCardGroupAdd;
        foreach (var elt in cg.m_LEqtGroupElt)
        {
            var cpx = elt.m_Value as MthCardEltCpx;
            if (cpx != null)
                list.Add(cpx);
        }
        return list;
    }
    /// <summary>
    /// Picks the first complex card, so a left-side card wins over a right-side one. When none is
    /// found it returns false and leaves m_CardCpx unchanged.
    /// </summary>
    protected override bool FindCardsForAction()
    {
        var cpxList = FindAllCardCpxOnBoard();
        if (cpxList.Count > 0)
        {
            m_CardCpx = cpxList[0];
            return true;
        }
        return false;
    }
    /// <summary>
    /// Restarts the whole sequence: the card is built again, the cinema screen is shown and input
    /// is force-blocked until DoAction releases it.
    /// </summary>
    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
        m_SeqState = SequenceState.CreateCardCpx;
        m_IsCreateCardDone = false;
        m_IntroBlockInputDone = false;
        m_StartBlockInputTime = Time.time;
        ScPlayBase.m_CurrentScene.m_MthDecor.m_CineState = MthDecor.CinemaScreenState.Visible;
        ActionBlockInput.ForceBlockInput();
    }
    /// <summary>
    /// Offsets the card's global position by half its height on y. For example, position (300, 400)
    /// and size (80, 120) give (300, 340).
    /// </summary>
    Vector2 GetTapHandPos()
    {
        Vector2 size = m_CardCpx.GetGlobalSize();
        Vector2 pos = m_CardCpx.GetGlobalPos() - new Vector2(0.0f, size.y / 2.0f);
        return pos;
    }
    /// <summary>
    /// Switches to the AntiCreateCard sequence and raises the intro delay to 2 seconds once the
    /// card is built and a complex card has been found. It runs at the end of every DoAction.
    /// </summary>
    void ComputeSequenceState()
    {
        if (m_IsCreateCardDone && m_CardCpx != null)
        {
            m_DelayIntro = 2.0f;
            m_SeqState = SequenceState.AntiCreateCard;
        }
    }
    /// <summary>
    /// Start and end are the same point, so the hand appears at the card rather than travelling to
    /// it.
    /// </summary>
    void StartMoveToPos()
    {
        m_State = State.MoveToPos;
        m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
        SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetTapHandPos(), GetTapHandPos());
        m_Tuto2MovePointingHand.StartAction();
        m_Type = MthTutoBase.Type.InGameInfo;
        // In InGame, this sets the hint to repeat every 2 seconds while m_CanDoAction holds.
        m_DelayBeforeNextAction = 2.0f;
    }
    void StartTappingAtPos()
    {
        m_State = State.TapAtPos;
        m_Tuto2TapHand = new MthTuto2ClickHandAnim();
        SetDoubleTapParams(ref m_Tuto2TapHand, GetTapHandPos());
        m_Tuto2TapHand.StartAction();
    }
    void StartFade()
    {
        m_State = State.FadeHand;
        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_Tuto2FadeHand.m_StartPos = GetTapHandPos();
        m_Tuto2FadeHand.StartAction();
    }
    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        m_State = State.InGame;
    }
    /// <summary>
    /// Aborting is ignored during Intro, so the scripted card creation cannot be cut short. Any
    /// animation still alive is ended. Normal transitions null each finished animation, so only the
    /// live one remains.
    /// </summary>
    protected override void AbortAll()
    {
        if (m_State == State.Intro)
            return;
        base.AbortAll();
        if (m_Tuto2FadeHand != null)
            m_Tuto2FadeHand.EndAction();
        if (m_Tuto2MovePointingHand != null)
            m_Tuto2MovePointingHand.EndAction();
        if (m_Tuto2TapHand != null)
            m_Tuto2TapHand.EndAction();
        m_State = State.InGame;
    }
    public override bool DoAction()
    {
        if (!base.DoAction())
            return false;
        // Intro skips this recompute because CreateCardCpxManually sets m_CanDoAction itself.
        if (m_State != State.Intro)
            m_CanDoAction = ComputeCanDoAction();
        // The input release depends only on time and runs whatever the current state is.
        if (!m_IntroBlockInputDone && Time.time > m_StartBlockInputTime + m_BlockInputDuration)
        {
            m_IntroBlockInputDone = true;
            ScPlayBase.m_CurrentScene.m_MthDecor.m_CineState = MthDecor.CinemaScreenState.Invisible;
            ActionBlockInput.ForceUnblockInput();
        }
        switch (m_State)
        {
            case State.Intro:
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    if (m_SeqState == SequenceState.CreateCardCpx && !m_IsCreateCardDone)
                    {
                        CreateCardCpxManually();
                    }
                    else
                    {
                        FindCardsForAction();
                        if (m_CardCpx != null)
                        {
                            // The AntiCreateCard rule is switched on only right before the first
                            // hint, so it cannot be used during the scripted creation.
                            RlRuleMgr.m_Inst.SetRuleAttribute("AntiCreateCard", true);
                            StartMoveToPos();
                        }
                    }
                }
                break;
            case State.MoveToPos:
                if (!m_Tuto2MovePointingHand.DoAction())
                {
                    m_Tuto2MovePointingHand.EndAction();
                    m_Tuto2MovePointingHand = null;
                    StartTappingAtPos();
                }
                break;
            case State.TapAtPos:
                if (!m_Tuto2TapHand.DoAction())
                {
                    m_Tuto2TapHand.EndAction();
                    m_Tuto2TapHand = null;
                    StartFade();
                }
                break;
            case State.FadeHand:
                if (!m_Tuto2FadeHand.DoAction())
                {
                    m_Tuto2FadeHand.EndAction();
                    m_Tuto2FadeHand = null;
                    SetInGameMode();
                }
                break;
            case State.InGame:
                // m_StartTime is reset at each interval even when no hint starts, so the check
                // repeats every m_DelayBeforeNextAction seconds.
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    if (m_CanDoAction)
                    {
                        StartMoveToPos();
                    }
                }
                break;
        }
        ComputeSequenceState();
        return true;
    }
    /// <summary>
    /// Intro and InGame draw no hand.
    /// </summary>
    public override bool OnGUI()
    {
        base.OnGUI();
        switch (m_State)
        {
            case State.MoveToPos:
                m_Tuto2MovePointingHand.OnGUI();
                break;
            case State.TapAtPos:
                m_Tuto2TapHand.OnGUI();
                break;
            case State.FadeHand:
                m_Tuto2FadeHand.OnGUI();
                break;
        }
        return true;
    }
}
