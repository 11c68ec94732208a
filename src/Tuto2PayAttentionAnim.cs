/*
 * Defines tutorial behaviours for an equation card game. Two small classes prepare hand-texture
 * animations, and MthTuto2SeeBothSide runs a cinematic series that fades a grey background out.
 * Four MthTutoControl subclasses each run a state machine: when the board allows a given move, a
 * hand points at a card, taps or drags it, then fades out. Each machine goes Intro → animation
 * phases → FadeOut → InGame, and from InGame restarts the hand after m_DelayBeforeNextAction if
 * ComputeCanDoAction still allows the move. Repeated DoAction calls advance the state, OnGUI draws
 * the animation the current state owns, and AbortAll ends any live animations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region Pay Attention Anim
/// <summary>
/// Prepares one hand texture that slides from m_StartPos - m_MoveOffsetPos to m_StartPos over
/// m_MovementDuration. With the default offset (20,0) and a start of (100,50), the hand moves from
/// (80,50) to (100,50) in 0.5.
/// </summary>
[Serializable]
public class MthTuto2PayAttentionAnim : MthTutoTextArrow
{
    public Vector2  m_StartPos = Vector2.zero;
    public Vector2  m_MoveOffsetPos = new Vector2(20, 0);
    public float    m_MovementDuration = 0.5f;
    public float    m_ActionDuration = 5f;

    public override void PrepareAction()
    {
        Texture2D handTex = (Texture2D)Resources.Load("Images/Tutorial/HandPayAttention");
        // The texture is added before base.PrepareAction runs, so it is already registered when
        // the base preparation happens; unlike MthTuto2TextureAnim, earlier textures are not
        // cleared first.
        AddTexture(m_StartPos - m_MoveOffsetPos, m_StartPos, m_MovementDuration, handTex, 0f, true);
        base.PrepareAction();
    }
}
#endregion
#region TutoSeeOtherSide
/// <summary>
/// Cinematic step that tints the scene object named FondFade grey at full alpha, then plays an
/// ActionSerie: cine appear, a delegate that fades FondFade's alpha to zero, a wait, an avatar
/// speech and a cine disappear. The constructor needs FondFade in the scene, because
/// GameObject.Find returns null otherwise and the guiTexture accesses that follow would throw.
/// </summary>
public class MthTuto2SeeBothSide : MthTutoBase
{
    public bool m_DoAction = false;

    ActionWait m_ActWait = null;
    ActionCineStartAppear m_ActStartCine = null;
    ActionCineStartDisappear m_ActCineDisap = null;
    ActionAvatarSpeak m_ActSpeak = null;
    ActionSerie m_ActSerie = null;
    ActionDelegate m_ActDeleg = null;

    GameObject m_TheFondFade;
    /// <summary>
    /// Loaded by a field initializer, so it is loaded on each construction; the "as" cast leaves it
    /// null if the resource is missing or is not a Texture2D.
    /// </summary>
    Texture2D m_TexFade = Resources.Load("Images/fond/Fond6a") as Texture2D;
    
    public MthTuto2SeeBothSide():base()
    {
        m_Type = MthTutoBase.Type.InGameInfo;

        m_ActSerie = new ActionSerie();
        m_ActDeleg = new ActionDelegate();
        // Hooks this class's StartCustomAction and CustomDoAcion into the delegate step, so the
        // fade runs as the second step of the series.
        m_ActDeleg.StartActionEvent += StartCustomAction;
        m_ActDeleg.DoActionEvent += CustomDoAcion;

        m_ActWait = new ActionWait(1);
        m_ActStartCine = new ActionCineStartAppear(true);
        m_ActCineDisap = new ActionCineStartDisappear(false);
        m_ActSpeak = new ActionAvatarSpeak("Tuto2.SeeOtherSide",6,0, Screen.height-180,4,false,5,false);

        // The order of these AddAction calls is the order in which the series holds its steps; the
        // fade delegate sits between the cine appear and the wait.
        m_ActSerie.AddAction(m_ActStartCine);
        m_ActSerie.AddAction(m_ActDeleg);
        m_ActSerie.AddAction(m_ActWait);
        m_ActSerie.AddAction(m_ActSpeak);
        m_ActSerie.AddAction(m_ActCineDisap);

        m_TheFondFade = GameObject.Find("FondFade");
        m_TheFondFade.guiTexture.enabled = true;
        m_TheFondFade.guiTexture.texture = m_TexFade;
        m_TheFondFade.guiTexture.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1.0f);

    }

    /// <summary>
    /// Sets m_DoAction before starting the series, so that DoAction ticks the series instead of
    /// ending at once.
    /// </summary>
    public override void StartAction()
    {
        m_DoAction = true;
        m_ActSerie.StartAction();
    }

    public void StartCustomAction()
    {
    }

    /// <summary>
    /// Lowers FondFade's alpha by Time.deltaTime / 3 per call, so a full fade from alpha 1 takes
    /// about 3 seconds whatever the frame rate; at 60 fps each call removes about 0.0056, about 180
    /// calls. Returns true while the fade goes on and false once alpha reaches zero or below.
    /// </summary>
    public bool CustomDoAcion()
    {
        Color color = m_TheFondFade.guiTexture.color;
        color.a -= Time.deltaTime / 3;

        m_TheFondFade.guiTexture.color = color;
        if(color.a <= 0.0f)
        {
            color.a = 0;
            return false;
        }
        return true;
    }

    /// <summary>
    /// When the series reports it is done, m_DoAction is cleared but true is still returned; only
    /// the next call runs EndAction and returns false, so ending takes one extra call.
    /// </summary>
    public override bool DoAction()
    {
        if (!m_DoAction)
        {
            EndAction();
            return false;
        }

        if (!m_ActSerie.DoAction())
        {
            m_DoAction = false;
        }
        return true;
    }

    /// <summary>
    /// Resets FondFade to transparent grey and hides it, whatever point the fade had reached.
    /// </summary>
    public override void EndAction()
    {
        m_TheFondFade.guiTexture.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 0f);
        m_TheFondFade.guiTexture.enabled = false;
    }

}
#endregion
#region Texture Anim
/// <summary>
/// Clears the textures it already holds, then adds a single pointing hand that moves from
/// m_StartPos to m_EndPos over m_MvtDuration (6 by default). Because of the Clear, repeated
/// PrepareAction calls do not pile up hands.
/// </summary>
[Serializable]
public class MthTuto2TextureAnim : MthTutoTextArrow
{
    public Texture2D m_TexCard = null;

    public Vector2 m_StartPos = Vector2.zero;
    public Vector2 m_EndPos = Vector2.zero;

    public float m_MvtDuration = 6f;

    public override void PrepareAction()
    {
        Texture2D handTex = (Texture2D)Resources.Load("Images/Tutorial/HandPoint");
        Clear();
        AddTexture(m_StartPos, m_EndPos, m_MvtDuration, handTex, 0f, false);

        base.PrepareAction();
    }
}
#endregion
#region TutoTurn
/// <summary>
/// Shows the player how to tap the first card of the deck group when that card accepts input and is
/// recto. States run Intro → PointAndMove → TapCard → FadeOut → InGame; while it runs, the
/// "DeckToAdd" rule attribute follows the card's recto flag.
/// </summary>
[Serializable]
public class MthTuto2Turn : MthTutoControl
{
    enum State
    {
        Intro,
        PointAndMove,
        TapCard,
        FadeOut,
        InGame
    }

    /// <summary>
    /// Set by StartAction and advanced by DoAction. OnGUI calls the animation that matches this
    /// state, so each animation field must be non-null while its state is current.
    /// </summary>
    State m_State;

    MthTuto2MoveHandAnim m_Tuto2MoveHand = null;
    MthTuto2ClickHandAnim m_Tuto2ClickHand = null;
    MthTuto2FadePointingAnim m_Tuto2FadeHand = null;


    #region Methods
    /// <summary>
    /// Both checks read card 0 of m_CardGroupDeck: the card must not be input-blocked and must have
    /// m_IsRecto set.
    /// </summary>
    protected override bool FindCardsForAction()
    {
        return IsCardOnDeckActive() && IsCardOnDeckRecto();
    }

    public override void StartAction()
    {
        base.StartAction();

        // If the base found the move possible, the intro delay runs first; otherwise the tutorial
        // waits in InGame and checks again after m_DelayBeforeNextAction.
        if (m_CanDoAction)
            m_State = State.Intro;
        else
            m_State = State.InGame;

    }

    #region Work With Hand Animation
    /// <summary>
    /// The start position is the click position itself, so the PointAndMove animation begins and
    /// ends on the same point.
    /// </summary>
    protected override Vector2 GetHandStartPos()
    {
        return GetDeckCardClickPos();
    }

    void StartMoveHand()
    {
        m_State = State.PointAndMove;
        m_Tuto2MoveHand = new MthTuto2MoveHandAnim();

        SetMoveToCardParams(ref m_Tuto2MoveHand, GetHandStartPos(), GetDeckCardClickPos());
        m_Tuto2MoveHand.StartAction();

        // Reset to InGameInfo each time the hand sequence starts, including restarts from InGame.
        m_Type = Type.InGameInfo;
    }

    void StartClickHand()
    {
        m_State = State.TapCard;

        m_Tuto2ClickHand = new MthTuto2ClickHandAnim();

        SetSimpleTapParams(ref m_Tuto2ClickHand, GetDeckCardClickPos());
        m_Tuto2ClickHand.StartAction();
    }

    void StartFade()
    {
        m_State = State.FadeOut;

        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        // The hand stays on the card for 0.5 before it fades.
        m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_Tuto2FadeHand.m_StartPos = GetDeckCardClickPos();
        m_Tuto2FadeHand.StartAction();
    }
    #endregion

    protected override void SetInGameMode()
    {
        base.SetInGameMode();

        m_State = State.InGame;
    }
    #endregion

    #region Helpers
    /// <summary>
    /// the position is the center of the left card of the deck.
    /// </summary>
    Vector2 GetDeckCardClickPos()
    {
        // Example: a card at global position (300,400) with size (80,120) gives (300,400) - (0,60)
        // = (300,340), half a card height off along y.
        MthCardBase cb = MthLevelInst.m_Instance.m_CardGroupDeck.Get(0);
        Vector2 size = cb.GetGlobalSize();

        return cb.GetGlobalPos() - new Vector2(0, size.y / 2);
    }

    bool IsCardOnDeckActive()
    {
        return !MthLevelInst.m_Instance.m_CardGroupDeck.Get(0).m_InputCardBlocked;
    }

    bool IsCardOnDeckRecto()
    {
        return MthLevelInst.m_Instance.m_CardGroupDeck.Get(0).m_IsRecto;
    }
    #endregion

    #region Life Cycle
    /// <summary>
    /// An abort during Intro is ignored, so the intro timer keeps running and the hand still
    /// appears after m_DelayIntro. In any other state, every animation still held is ended and the
    /// state drops to InGame.
    /// </summary>
    protected override void AbortAll()
    {
        if (m_State == State.Intro)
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

        // Runs on every call and before base.DoAction, so "DeckToAdd" follows the deck card's
        // recto flag even when the base stops this tutorial: true when not recto, false when
        // recto.
        if (!IsCardOnDeckRecto())
        {
            RlRuleMgr.m_Inst.SetRuleAttribute("DeckToAdd", true);
        }
        else
        {
            RlRuleMgr.m_Inst.SetRuleAttribute("DeckToAdd", false);
        }

        // When the base returns false, the state machine does not advance this call.
        if (!base.DoAction())
            return false;

        switch (m_State)
        {
            case State.Intro:
                // Waits m_DelayIntro seconds after m_StartTime before the first hand appears.
                if ((Time.time > m_StartTime + m_DelayIntro))
                    StartMoveHand();
                break;
            case State.PointAndMove:
                // Each phase works the same way: when its animation's DoAction returns false, it
                // is ended, its reference is dropped and the next phase starts, so only one hand
                // animation is live at a time.
                if (!m_Tuto2MoveHand.DoAction())
                {
                    m_Tuto2MoveHand.EndAction();
                    m_Tuto2MoveHand = null;
                    StartClickHand();
                }
                break;
            case State.TapCard:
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
                // Checks again once per m_DelayBeforeNextAction. m_StartTime is reset before the
                // check, so a failed check waits a full delay again; with a delay of 10 and a
                // start time of 5, checks happen just after 15, 25 and so on.
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartMoveHand();
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// The base draws first; Intro and InGame draw no hand of their own.
    /// </summary>
    public override bool OnGUI()
    {
        base.OnGUI();

        switch (m_State)
        {
            case State.PointAndMove:
                m_Tuto2MoveHand.OnGUI();
                break;
            case State.TapCard:
                m_Tuto2ClickHand.OnGUI();
                break;
            case State.FadeOut:
                m_Tuto2FadeHand.OnGUI();
                break;
        }
        return true;
    }
    #endregion
}

#endregion
#region TurnInMult
/// <summary>
/// Shows the player a double tap on a card of a qualifying multiplication group; double-tapping is
/// the move tied to the "ChangeSide" rule attribute this class toggles. States run Intro →
/// PointAndMove → DbleTap → FadeOut → InGame; while the hand points or taps, the move is checked on
/// every call and the hand is aborted as soon as it is no longer possible.
/// </summary>
[Serializable]
public class MthTuto2TurnInMult : MthTutoControl
{
    #region State
    enum State
    {
        Intro,
        PointAndMove,
        DbleTap,
        FadeOut,
        InGame
    }

    State m_State;
    #endregion

    #region Attributes
    MthTuto2MoveHandAnim m_TutoMoveHand = null;
    MthTuto2ClickHandAnim m_TutoTapHand = null;
    MthTuto2FadePointingAnim m_TutoFadeHand = null;

    MthCardBase m_CardFound = null;
    #endregion

    #region Methods
    /// <summary>
    /// Only the "ChangeSide" rule attribute is set, to _enabled.
    /// </summary>
    protected override void SetRules(bool _enabled)
    {
        RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled);
    }

    /// <summary>
    /// Looks for a multiplication group, from either side of the equation, with no divided element,
    /// whose numbers are all -1 and which holds a symbol; m_CardFound becomes the first -1 card
    /// of that group.
    /// </summary>
    protected override bool FindCardsForAction()
    {
        // The left side's groups are collected before the right side's, so left groups are tried
        // first. Both sides are cast to MthCardGroupAdd, which throws InvalidCastException if a
        // side is another type.
        List<MthCardGroupMult> LGp_Mult = new List<MthCardGroupMult>();
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide).GetLGpMult(ref LGp_Mult);
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide).GetLGpMult(ref LGp_Mult);

        m_CardFound = null;

        //Est-ce qu'on a deja trouver un  symbole ?
        bool SymboleFind = false;
        //Est-ce que le groupe est bon ?
        bool G = false;
        //Recherche un symbole
        foreach (MthCardGroupMult Gp in LGp_Mult)
        { //Pour chaque groupe de multiplication
            // SymboleFind and m_CardFound are reset for each group, so only the current group
            // decides whether it passes and which card is shown.
            G = true;
            SymboleFind = false;
            m_CardFound = null;
            foreach (MthCardGroupBase.EqtGroupElt Elt in Gp.m_LEqtGroupElt)
            { //Je parcours les cartes du groupe multiplicatif
                // An element with m_Positiv false rejects the whole group at once.
                if (!Elt.m_Positiv)
                {
                    G = false;
                    break;
                }
                MthCardBase Card = Elt.m_Value;
                if ((Card is MthCardEltNum))
                {
                    if ((Card as MthCardEltNum).m_Value != -1.0f)
                    {
                        G = false;
                        break;
                    }
                    else if (m_CardFound == null)
                    {
                        // m_CardFound is cleared at the start of each group, so it only points to
                        // a -1 card of the current group.
                        m_CardFound = Card;
                    }
                }
                else if (Card is MthCardEltStr)
                {
                    // A second symbol card rejects the group, so a passing group has exactly one.
                    // Example: [-1, x] passes, [-1, x, y] fails at y, and [2, x] fails at 2.
                    if (!SymboleFind)
                    {
                        SymboleFind = true;
                    }
                    else
                    {
                        G = false;
                        break;
                    }
                }
            }
            // The first group that passes ends the search, and later groups are not looked at; a
            // group with no symbol card fails even if every number in it is -1.
            if (G && SymboleFind)
            {
                return true;
            }
        }

        return false;
    }

    #region Work With Hand Animation
    protected override Vector2 GetHandStartPos()
    {
        return GetCardPos();
    }

    /// <summary>
    /// Same offset rule as the deck click position: m_CardFound's global position minus half its
    /// height along y. m_CardFound must be set.
    /// </summary>
    Vector2 GetCardPos()
    {
        Vector2 size = m_CardFound.GetGlobalSize();

        return m_CardFound.GetGlobalPos() - new Vector2(0,size.y / 2);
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
        m_TutoMoveHand = new MthTuto2MoveHandAnim();

        SetMoveToCardParams(ref m_TutoMoveHand, GetHandStartPos(), GetCardPos());
        m_TutoMoveHand.StartAction();

        m_Type = Type.InGameInfo;
    }

    void StartDbleTapHand()
    {
        m_State = State.DbleTap;

        m_TutoTapHand = new MthTuto2ClickHandAnim();

        // Uses double-tap parameters where MthTuto2Turn uses a simple tap.
        SetDoubleTapParams(ref m_TutoTapHand, GetCardPos());
        m_TutoTapHand.StartAction();
    }

    void StartFade()
    {
        m_State = State.FadeOut;

        m_TutoFadeHand = new MthTuto2FadePointingAnim();
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetCardPos();
        m_TutoFadeHand.StartAction();
    }

    #endregion

    protected override void SetInGameMode()
    {
        base.SetInGameMode();

        m_State = State.InGame;
    }
    #endregion

    #region Life Cycle
    protected override void AbortAll()
    {
        // Depends on enum order: Intro is the only value below PointAndMove, so only an abort
        // during Intro is ignored. Reordering State would change this.
        if (m_State < State.PointAndMove)
            return;

        base.AbortAll();

        if (m_TutoFadeHand != null)
            m_TutoFadeHand.EndAction();

        if (m_TutoMoveHand != null)
            m_TutoMoveHand.EndAction();
        if (m_TutoTapHand != null)
            m_TutoTapHand.EndAction();

        m_State = State.InGame;
    }


    /// <summary>
    /// Unlike the other controls, this one checks the move on every call once past Intro, not only
    /// on the InGame timer.
    /// </summary>
    public override bool DoAction()
    {
        if (!base.DoAction())
            return false;

        //we just use this function if we are not in the intro.
        if (m_State > State.Intro)
            m_CanDoAction = ComputeCanDoAction();

        // If the move stops being possible while the hand points or taps, AbortAll sets InGame, so
        // the switch below runs the InGame branch in the same call. A FadeOut already under way is
        // left to finish.
        if (!m_CanDoAction && (m_State == State.PointAndMove || m_State == State.DbleTap))
            AbortAll();

        switch (m_State)
        {
            case State.Intro:
                if ((Time.time > m_StartTime + m_DelayIntro))
                    StartPointAndMoveHand();
                break;
            case State.PointAndMove:
                if (!m_TutoMoveHand.DoAction())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    StartDbleTapHand();
                }
                break;
            case State.DbleTap:
                if (!m_TutoTapHand.DoAction())
                {
                    m_TutoTapHand.EndAction();
                    m_TutoTapHand = null;
                    StartFade();
                }
                break;
            case State.FadeOut:
                if (!m_TutoFadeHand.DoAction())
                {
                    m_TutoFadeHand.EndAction();
                    m_TutoFadeHand = null;
                    SetInGameMode();
                }
                break;
            case State.InGame:
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    // Uses the m_CardFound and m_CanDoAction computed earlier in this call, not a
                    // new check.
                    if (m_CanDoAction)
                        StartPointAndMoveHand();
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
                m_TutoMoveHand.OnGUI();
                break;
            case State.DbleTap:
                m_TutoTapHand.OnGUI();
                break;
            case State.FadeOut:
                m_TutoFadeHand.OnGUI();
                break;
        }
        return true;
    }


    #endregion
}
#endregion
#region TutoXmX
/// <summary>
/// On the side that holds the card found by MthLevelFunc.FindX, finds a symbol card and a later
/// card with the opposite value. The hand points at the first card, drags a copy of its texture
/// onto the opposite card, then fades out. StartFadeIn is a public entry that shows the hand fading
/// in at the first card's position.
/// </summary>
[Serializable]
public class MthTuto2XmX : MthTutoControl
{
    #region State
    enum State
    {
        Intro,
        PointAndMove,      
        FadeIn,
        DragAndMove,
        FadeOut,
        InGame,
        PayAttention
    }
    #endregion

    #region Attributes
    State m_State;

    MthTuto2MoveHandAnim m_Tuto2MovePointingHand = null;
    MthTuto2MoveHandAnim m_Tuto2MoveDraggingHand = null;
    MthTuto2FadePointingAnim m_Tuto2FadeHand = null;

    /// <summary>
    /// Written by FindPair only when a pair is found; after a failed search they keep their earlier
    /// values.
    /// </summary>
    MthCardEltStr m_CardPair = null;
    MthCardEltStr m_AntiCardPair = null;
    /// <summary>
    /// Half the height of m_CardPair, set by GetHandStartPos. The drag and fade positions reuse it,
    /// including for m_AntiCardPair, so GetHandStartPos must have run first, which StartMoveHand
    /// makes sure of.
    /// </summary>
    Vector2 m_CardOffset;
    #endregion

    #region Methods
    protected override bool FindCardsForAction()
    {
        return FindPair(ref m_CardPair, ref m_AntiCardPair);
    }

    public override void StartAction()
    {
        // Set before base.StartAction here, while the other controls set m_Type only when the hand
        // sequence starts.
        m_Type = Type.InGameInfo;
        base.StartAction();

        if (m_CanDoAction)
            m_State = State.Intro;
        else
            m_State = State.InGame;
    }

    //m_CardPair must be set before.
    protected override Vector2 GetHandStartPos()
    {
        // Example: a card of size (80,120) at (200,300) gives an offset of (0,60) and a start of
        // (200,240).
        m_CardOffset = new Vector2(0, m_CardPair.GetGlobalSize().y/2);
        return m_CardPair.GetGlobalPos() - m_CardOffset;
    }

    #region Life Cycle
    public void StartFadeIn()
    {
        // Restarts the timing from now and switches to FadeIn; the fade hand goes from alpha 0 to
        // 1 at the first card's position.
        m_StartTime = Time.time;
        m_State = State.FadeIn;

        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        m_Tuto2FadeHand.m_StartPos = GetHandStartPos();
        m_Tuto2FadeHand.m_StartAlpha = 0.0f;
        m_Tuto2FadeHand.m_EndAlpha = 1.0f;

        m_Tuto2FadeHand.StartAction();
    }
    #endregion

    #region Work With Hand Animation
    /// <summary>
    /// Accepts only symbol cards whose m_StrValue differs from that of MthCardBk.m_CardKey and of
    /// MthCardBk.m_CardZero.
    /// </summary>
    bool IsAGoodCard(MthCardBase mcb)
    {
        MthCardEltStr mce = mcb as MthCardEltStr;
        if (mce == null)
            return false;
        if (mce.m_StrValue == MthCardBk.m_CardKey.m_StrValue)
            return false;
        if (mce.m_StrValue == MthCardBk.m_CardZero.m_StrValue)
            return false;
        return true;
    }

    bool FindPair(ref MthCardEltStr _First, ref MthCardEltStr _Second)
    {
        MthCardBase X = MthLevelFunc.FindX();
        MthCardGroupAdd Group;

        // Only the side holding the found card is searched; when CardIsOnLeftBoard is false, the
        // right side is used.
        if (MthLevelFunc.CardIsOnLeftBoard(X))
        {
            Group = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
        }
        else
        {
            Group = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
        }

        int indexFirst = -1;
        int indexSecond = -1;

        //Je cherche un symbole (non zero ou X).
        for (int i = 0; i < Group.m_LEqtGroupElt.Count; i++)
        {
            MthCardEltStr ced = Group.m_LEqtGroupElt[i].m_Value as MthCardEltStr;
            if (ced != null && IsAGoodCard(ced))
            {
                indexFirst = i;
                break;
            }
        }

        if (indexFirst == -1)
        {
            return false;
        }

        //Je choisis un opposé
        for (int i = indexFirst + 1; i < Group.m_LEqtGroupElt.Count; i++)
        {
            MthCardEltStr ced = Group.m_LEqtGroupElt[i].m_Value as MthCardEltStr;
            if (ced != null && ced.IsOppositeValue(Group.m_LEqtGroupElt[indexFirst].m_Value))
            {
                indexSecond = i;
                break;
            }
        } 
        
        if (indexSecond == -1)
        {
            return false;
        }

        // The ref outputs are written only here, after both indexes are found.
        _First = Group.m_LEqtGroupElt[indexFirst].m_Value as MthCardEltStr;
        _Second = Group.m_LEqtGroupElt[indexSecond].m_Value as MthCardEltStr;

        return true;
    }


    void StartMoveHand()
    {
        m_State = State.PointAndMove;
        m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();

        // The start and end are the same point, so the hand only points at the card here.
        SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), m_CardPair.GetGlobalPos() - m_CardOffset);
        m_Tuto2MovePointingHand.StartAction();

        m_Type = Type.InGameInfo;
    }

    void StartDraggingHand()
    {
        m_State = State.DragAndMove;

        m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();

        // The dragged texture is the card's own, so the hand appears to carry the card.
        Texture2D tex = m_CardPair.m_Tex;

        // The drag runs from m_CardPair to m_AntiCardPair, both shifted by the offset taken from
        // m_CardPair's height.
        SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, m_CardPair.GetGlobalPos() - m_CardOffset, m_AntiCardPair.GetGlobalPos() - m_CardOffset, tex, m_CardOffset);
        m_Tuto2MoveDraggingHand.StartAction();
    }

    void StartFade()
    {
        m_State = State.FadeOut;

        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_Tuto2FadeHand.m_StartPos = m_AntiCardPair.GetGlobalPos() - m_CardOffset;
        m_Tuto2FadeHand.StartAction();
    }
    #endregion

    protected override void SetInGameMode()
    {
        base.SetInGameMode();

        m_State = State.InGame;
    }
    #endregion

    #region Life cycle
    /// <summary>
    /// Ignored during Intro; otherwise every held animation, including the dragging hand, is ended
    /// and the state drops to InGame.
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
                if ((Time.time > m_StartTime + m_DelayIntro))
                    StartMoveHand();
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
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartMoveHand();
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Before any pair is known, AbortAll is called and nothing is drawn. During Intro, AbortAll
    /// returns at once, so the state stays Intro.
    /// </summary>
    public override bool OnGUI()
    {
        if (m_CardPair == null)
        {
            AbortAll();
            return false;
        }
        base.OnGUI();

        switch (m_State)
        {
            case State.PointAndMove:
                m_Tuto2MovePointingHand.OnGUI();
                break;
            case State.DragAndMove:
                m_Tuto2MoveDraggingHand.OnGUI();
                break;
            case State.FadeIn:
            case State.FadeOut:
                m_Tuto2FadeHand.OnGUI();
                break;
            default:
                break;
        }

        return true;
    }
    #endregion
}
#endregion
#region TutoADivA
/// <summary>
/// Finds, inside one multiplication group, a divided symbol card (m_Positiv false) and a multiplied
/// symbol card with the same m_StrValue, then shows the hand dragging the divided card onto the
/// other. Example: in a × b / a, m_CardFound is the divided a and m_OtherCardFound the multiplied
/// a. States run Intro → PointAndMove → DragAndMove → FadeOut → InGame.
/// </summary>
[Serializable]
public class MthTutoADivA : MthTutoControl
{
    #region State
    enum State
    {
        Intro,
        PointAndMove,
        DragAndMove,
        FadeOut,
        InGame
    }
    #endregion

    #region Attributes
    State m_State;

    MthTuto2MoveHandAnim m_Tuto2MovePointingHand = null;
    MthTuto2MoveHandAnim m_Tuto2MoveDraggingHand = null;
    MthTuto2FadePointingAnim m_Tuto2FadeHand = null;

    //this is the pair of this Division we want to simplify.
    MthCardBase m_CardFound = null;

    /// <summary>
    /// The multiplied card with the same m_StrValue as m_CardFound; it is the drag target.
    /// </summary>
    MthCardBase m_OtherCardFound = null;

    Vector2 m_CardOffset;
    #endregion

    #region Methods
    protected override bool FindCardsForAction()
    {
        List<MthCardGroupMult> LGp_Mult = new List<MthCardGroupMult>();
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide).GetLGpMult(ref LGp_Mult);
        ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide).GetLGpMult(ref LGp_Mult);

        //On pourrait faire de maniere plus intelligente en stockant le nombre d'occurence dans un dictionnaire a la premiere lecture. Mais il faut refaire le calcul a chaque fois.
        string  sValue_;

        foreach (MthCardGroupMult Gp in LGp_Mult)
        { //Pour chaque groupe de multiplication
            //On prend les cartes negatives
            foreach (MthCardGroupBase.EqtGroupElt Elt in Gp.m_LEqtGroupElt)
            { //Je parcours les cartes du groupe multiplicatif
                // The first match wins, with left-side groups tried first. m_CardFound is assigned
                // before its partner is searched for, so after a false result it may still hold
                // the last divided symbol tried.
                if (!Elt.m_Positiv && Elt.m_Value is MthCardEltStr)
                {
                    //On a trouvé un  symbole
                    m_CardFound = Elt.m_Value;
                    sValue_ = (m_CardFound as MthCardEltStr).m_StrValue;
                    //On cherche l'autre occurence.

                    foreach (MthCardGroupBase.EqtGroupElt El2 in Gp.m_LEqtGroupElt)
                        if (El2.m_Positiv && El2.m_Value is MthCardEltStr && sValue_ == (El2.m_Value as MthCardEltStr).m_StrValue)
                        { //on a trouvé l'autre occurence.
                            m_OtherCardFound = El2.m_Value;
                            return true;
                        }
                }               
            }
        }

        return false;
    }

    #region Work With Hand Animation
    //m_CardFound must be set before.
    protected override Vector2 GetHandStartPos()
    {
        return GetCardPosStart();
    }

    Vector2 GetCardPosStart()
    {
        Vector2 size = m_CardFound.GetGlobalSize();

        // Sets m_CardOffset as a side effect. StartDraggingHand calls this method in its argument
        // list before m_CardOffset is read, and C# evaluates arguments left to right, so the
        // offset is current.
        m_CardOffset = new Vector2(0, size.y / 2);

        return m_CardFound.GetGlobalPos() - m_CardOffset;
    }

    Vector2 GetCardPosEnd()
    {
        Vector2 size = m_OtherCardFound.GetGlobalSize();

        // Offset by this card's own half-height, where MthTuto2XmX reuses the first card's offset
        // for the target.
        return m_OtherCardFound.GetGlobalPos() - new Vector2(0, size.y / 2);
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

        m_Type = Type.InGameInfo;
    }

    void StartDraggingHand()
    {
        m_State = State.DragAndMove;

        m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();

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

    #endregion

    protected override void SetInGameMode()
    {
        base.SetInGameMode();

        m_State = State.InGame;
    }
    #endregion

    #region Life cycle
    /// <summary>
    /// Ignored during Intro; otherwise every held animation is ended and the state drops to InGame.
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

        if (m_Tuto2MoveDraggingHand != null)
            m_Tuto2MoveDraggingHand.EndAction();

        m_State = State.InGame;
    }

    /// <summary>
    /// The move is checked again only from InGame, after each m_DelayBeforeNextAction; a hand
    /// already moving or dragging runs to its end even if the cards change.
    /// </summary>
    public override bool DoAction()
    {
        if (!base.DoAction())
            return false;

        switch (m_State)
        {
            case State.Intro:
                if ((Time.time > m_StartTime + m_DelayIntro))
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
                    m_CanDoAction = ComputeCanDoAction();
                    if (m_CanDoAction)
                        StartPointAndMoveHand();
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// The base draws first; Intro and InGame draw no hand, and the default branch covers them.
    /// </summary>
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
            default:
                break;
        }

        return true;
    }
    #endregion
}
#endregion
