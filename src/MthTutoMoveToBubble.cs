/*
 * Hints that an x card can be dragged into a bubble bracket. When the first bubble holds at most
 * one term and two x cards sit on the same side, a hand points at an x outside the bubble, drags
 * its image into the bubble and fades. DoAction steps from Intro through PointAndMove, DragAndMove
 * and FadeOut to InGame, replaying after m_DelayBeforeNextAction. The first frame a bubble exists,
 * that delay drops to 0.5 seconds once. The default cached in the constructor returns when the
 * next InGame wait ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class MthTutoMoveToBubble : MthTutoControl
{
    State m_State;

    MthTuto2MoveHandAnim m_Tuto2MovePointingHand;
    MthTuto2MoveHandAnim m_Tuto2MoveDraggingHand;
    MthTuto2FadePointingAnim m_Tuto2FadeHand;

    MthCardBase m_StartCardFound;
    MthCardBase m_DestCardFound;

    Vector2 m_CardOffset;
    Texture2D m_CardTex;

    /// <summary>
    /// The delay at construction, restored after the single shortened wait.
    /// </summary>
    float m_defaultDelayValue;

    /// <summary>
    /// Set once the first bubble is seen, so the short delay is applied a single time.
    /// </summary>
    bool m_FirstTimeSecondPartDone = false;

    List<MthCardBase> m_LBubbles = new List<MthCardBase>();

    public MthTutoMoveToBubble()
    {
        m_defaultDelayValue = m_DelayBeforeNextAction;
    }

    /// <summary>
    /// Toggles the side-change rule and the three deck-to-group rules together, following _enabled.
    /// </summary>
    protected override void SetRules(bool _enabled)
    {
        RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled, false);
        RlRuleMgr.m_Inst.SetRuleAttribute("DeckToAdd", _enabled, false);
        RlRuleMgr.m_Inst.SetRuleAttribute("DeckToMult", _enabled, false);
        RlRuleMgr.m_Inst.SetRuleAttribute("DeckToDiv", _enabled, false);
    }

    protected override bool FindCardsForAction()
    {
        m_LBubbles = MthLevelFunc.FindAllBubbleBrackets();

        if (m_LBubbles.Count == 0)
            return false;

        // The hint fits only while the first bubble holds at most one term.
        if ((m_LBubbles[0] as MthCardGroupAdd).m_LEqtGroupElt.Count > 1)
            return false;

        List<MthCardBase> lX = MthLevelFunc.FindAllX();
        // Needs at least two x cards, and the first two in the list must be on the same side.
        if (lX.Count < 2)
            return false;

        if (!MthLevelFunc.CardsAreOnSameSide(lX[0], lX[1]))
            return false;

        // The last x card outside any bubble wins: its parent is what gets dragged, and its own
        // texture is what gets drawn.
        foreach (MthCardBase c in lX)
        {
            if (MthLevelFunc.IsCardInBubble(c))
                continue;
            else
            {
                m_StartCardFound = c.m_Parent;
                m_CardTex          = c.m_Tex;
            }
        }

        m_DestCardFound = m_LBubbles[0];

        return m_DestCardFound != null && m_StartCardFound != null;
    }

    /// <summary>
    /// The offset is zeroed, so the drag starts exactly at the parent's global position.
    /// </summary>
    Vector2 GetCardPosStart()
    {
        m_CardOffset = Vector2.zero;
        return m_StartCardFound.GetGlobalPos() - m_CardOffset;
    }

    /// <summary>
    /// Aims a quarter of the bubble's size in from its global position. Example: a bubble 80 wide
    /// and 100 high gives the offset (20, 25).
    /// </summary>
    Vector2 GetCardPosEnd()
    {
        Vector2 scale = m_DestCardFound.GetGlobalSize();
        return m_DestCardFound.GetGlobalPos() + new Vector2(scale.x * 0.25f, scale.y * 0.25f);
    }

    /// <summary>
    /// The pointing move therefore starts and ends at the x card's parent.
    /// </summary>
    protected override Vector2 GetHandStartPos()
    {
        return GetCardPosStart();
    }

    public override void StartAction()
    {
        base.StartAction();

        if (m_CanDoAction)
            m_State = State.Intro;
        else
            m_State = State.InGame;
    }

    /// <summary>
    /// Rechecks the board because Intro calls this without a check. When nothing fits, it goes to
    /// the in-game wait without creating a hand.
    /// </summary>
    void StartPointAndMoveHand()
    {
        m_CanDoAction = ComputeCanDoAction();
        if (!m_CanDoAction)
        {
            m_State = State.InGame;            
            return;
        }

        m_State = State.PointAndMove;
        m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
        SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), GetCardPosStart());
        m_Tuto2MovePointingHand.StartAction();

        m_Type = Type.InGameInfo;
    }

    void StartDraggingHand()
    {
        m_State = State.DragAndMove;
        m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
        SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd(), m_CardTex, m_CardOffset);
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

        if(m_State != State.Intro)
            m_CanDoAction = ComputeCanDoAction();

        switch (m_State)
        {
            case State.Intro:
                {
                    if (Time.time > (m_StartTime + m_DelayIntro))
                        StartPointAndMoveHand();
                }
                break;

            case State.PointAndMove:
                {
                    if (!m_Tuto2MovePointingHand.DoAction())
                    {
                        m_Tuto2MovePointingHand.EndAction();
                        m_Tuto2MovePointingHand = null;
                        StartDraggingHand();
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

                        if (m_CanDoAction)
                            StartPointAndMoveHand();

                        // The default delay is restored after each elapsed wait, so the 0.5-second
                        // value lasts for a single wait.
                        m_DelayBeforeNextAction = m_defaultDelayValue;
                    }
                }
                break;
        }

        // Checked after the switch on every frame; the flag limits the shortened delay to the
        // first frame a bubble exists.
        if(MthLevelFunc.FindAllBubbleBrackets().Count > 0  && !m_FirstTimeSecondPartDone)
        {
            m_FirstTimeSecondPartDone = true;
            m_DelayBeforeNextAction = 0.5f;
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
