/*
 * Runs a tutorial hint that shows the player dragging a card from the deck onto the board. It
 * picks between two sequences every frame: onto a multiplier group that holds a negative string
 * card, or onto the first gauffre card while any exist. DoAction drives a state machine (Intro,
 * point, drag, fade, then an in-game wait) that builds one hand animation per phase, ends it when
 * its DoAction returns false and starts the next. OnGUI draws the animation that matches m_State.
 * A separate ActionShowTexture marks the multiplier target and is ended once that group holds
 * three elements.
 */
using System.Collections.Generic;
using UnityEngine;


public class MthTuto2DeckToMult : MthTutoControl
{
    //---------------------------------------------------------------
    //==============================  Enum  =========================
    //---------------------------------------------------------------

    private enum SeqState
    {
        /// <summary>
        /// Which drag the hint shows; ComputeSequenceState recomputes it at the end of every
        /// DoAction.
        /// </summary>
        DeckToMult,
        DeckToGauffres,
    };

    private enum State
    {
        /// <summary>
        /// Phases in the order DoAction walks them; InGame waits m_DelayBeforeNextAction and then
        /// loops back to PointAndMove if an action is possible.
        /// </summary>
        Intro,
        PointAndMove,
        DragAndMove,
        FadeOut,
        InGame,
    }

    //---------------------------------------------------------------
    //=========================  Member Data  =======================
    //---------------------------------------------------------------
    private State           m_State;        
    private SeqState        m_SeqState;     

    private MthTuto2MoveHandAnim    m_Tuto2MovePointingHand;
    private MthTuto2MoveHandAnim    m_Tuto2MoveDraggingHand;
    private MthTuto2FadePointingAnim    m_Tuto2FadeHand;

    private MthCardBase             m_BoardCardFound;   // Multiplier's top card
    private MthCardBase             m_DeckCardFound;    // X Card in Deck
    /// <summary>
    /// Set as a side effect of GetCardPosStart and reused by StartDraggingHand, so it always
    /// matches the last computed start position.
    /// </summary>
    private Vector2                 m_CardOffset;

    /// <summary>
    /// Marker drawn beside the multiplier target. FindCardsDeckToMult creates it lazily, DoAction
    /// moves it every frame, and it is ended when CheckMultDone holds or in EndAction.
    /// </summary>
    private ActionShowTexture       m_ShowTex;
    private Texture2D               m_TexGauffre;

    private MthCardGroupMult        m_XCardGpMult;

    /// <summary>
    /// Gauffre cards from the last ComputeSequenceState call; FindCardsDeckToGauffres uses only its
    /// first entry.
    /// </summary>
    private List<MthCardBase>       m_LGauffres = new List<MthCardBase>();

    private float                   m_defaultDelayValue;

    //---------------------------------------------------------------
    //================================  MTHOD  ======================
    //---------------------------------------------------------------
    public MthTuto2DeckToMult()
    {
        m_TexGauffre = Resources.Load("Images/Fx/gauffre") as Texture2D;
        // Captured after base construction so DoAction can restore the normal wait after a
        // sequence switch has shortened it to 0.5 s.
        m_defaultDelayValue = m_DelayBeforeNextAction;
    }
    //---------------------------------------------------------------
    protected override void SetRules(bool _enabled)
    {
        // Only the DeckToDiv rule attribute is changed, using the flag passed in.
        RlRuleMgr.m_Inst.SetRuleAttribute("DeckToDiv", _enabled, false);
    }
    
    //---------------------------------------------------------------
    public override void EndAction()
    {
        base.EndAction();
        // The marker is not one of the hand animations, so it is ended here as well as in
        // DoAction. Nulling it lets a later FindCardsDeckToMult create a fresh one.
        if (m_ShowTex != null)
        {
            m_ShowTex.EndAction();
            m_ShowTex = null;
        }
    }
    //---------------------------------------------------------------
    private bool ComputeSequenceState()
    {
        SeqState oldSeqState = m_SeqState;
        // Refreshes the gauffre list every frame; any gauffre on the board takes priority over the
        // multiplier sequence.
        m_LGauffres = MthLevelFunc.FindAllGauffres();
        
        if (m_LGauffres.Count != 0)
            m_SeqState = SeqState.DeckToGauffres;
        else 
            m_SeqState = SeqState.DeckToMult;

        // Returns true only on a change, such as the first frame a gauffre appears. DoAction uses
        // this to shorten the next wait.
        if (oldSeqState != m_SeqState)
            return true;

        return false;
    }
    //---------------------------------------------------------------
    private bool FindCardsDeckToMult()
    {
        List<MthCardBase> lCards = new List<MthCardBase>();

        // Collects every X card; the first one sitting in a multiplier group that qualifies below
        // becomes the board target.
        lCards = MthLevelFunc.FindAllX();

        MthCardEltStr foundCardStr = null;
        
        // Init cards
        m_BoardCardFound = null;
        m_DeckCardFound = null;
        // Search card with opposite X in the game
        if (lCards.Count > 0)
        {
            foreach (MthCardBase XCard in lCards)
            {
                //----------------------------------
                // Multiplicateur
                if (XCard.m_Parent is MthCardGroupMult)
                {
                    MthCardGroupMult XCardGpMult = XCard.m_Parent as MthCardGroupMult;
 
                    // Scans the group's elements in order. The first positive element other than
                    // this X card stops the scan, and a negative string card met before that
                    // becomes the card to match in the deck.
                    foreach (MthCardGroupBase.EqtGroupElt gptEq1 in XCardGpMult.m_LEqtGroupElt)
                    {
                        if (gptEq1.m_Positiv == true && gptEq1.m_Value != XCard)
                            break;
                        else if (gptEq1.m_Positiv == false && gptEq1.m_Value is MthCardEltStr)
                        {
                            foundCardStr = gptEq1.m_Value as MthCardEltStr; 
                            break;
                        }

                    }

                    // Ajout X multiplicateur
                    if (foundCardStr != null)
                    {
                        m_BoardCardFound = XCard;
                        m_XCardGpMult = XCardGpMult;
                        break;
                    }
                }
            }
        }

        // Without a qualifying multiplier there is nothing to point at, so the deck is not
        // searched.
        if (m_BoardCardFound == null)
            return false;

        // Search X card in Deck
        lCards = MthLevelInst.m_Instance.m_CardGroupDeck.GetLCardDeck();
        foreach (MthCardBase deckXCard in lCards)
        {
            MthCardEltStr deckStrXCard = deckXCard as MthCardEltStr;

            // Matches by string value, so any deck card carrying the same text as the negative
            // card qualifies; the first one in deck order is taken.
            if (deckStrXCard != null && deckStrXCard.m_StrValue == foundCardStr.m_StrValue)
            {
                m_DeckCardFound = deckXCard;
                break;
            }
        }

        if (m_DeckCardFound != null)
        {
            // Created only once; later successful searches keep the existing marker, which
            // DoAction repositions each frame.
            if (m_ShowTex == null)
                m_ShowTex = new ActionShowTexture(GetGauffrePos(), m_BoardCardFound.m_ZG2, m_TexGauffre, float.MaxValue);

            return true;
        }
       
        return false;
    }
    //---------------------------------------------------------------
    bool FindCardsDeckToGauffres()
    {
        // Init cards
        m_BoardCardFound = null;
        m_DeckCardFound = null;
        
        // Always targets the first gauffre and the first deck card, whatever they are; both must
        // exist for the hint to run.
        if (m_LGauffres.Count > 0)
            m_BoardCardFound = m_LGauffres[0];

        List<MthCardBase> lDeckCards = MthLevelInst.m_Instance.m_CardGroupDeck.GetLCardDeck();
        if (lDeckCards.Count > 0)
            m_DeckCardFound = lDeckCards[0];

        if (m_BoardCardFound != null && m_DeckCardFound != null)
            return true;

        return false;
    }
    //---------------------------------------------------------------
    protected override bool FindCardsForAction()
    {
        // Dispatches on the sequence chosen by the last ComputeSequenceState call.
        switch (m_SeqState)
        {
            case SeqState.DeckToMult:
                return FindCardsDeckToMult();
            case SeqState.DeckToGauffres:
                return FindCardsDeckToGauffres();
        }

        return false;
    }
    //---------------------------------------------------------------
    private bool CheckMultDone()
    {
        // Multiplicateur
        if (m_XCardGpMult != null && m_XCardGpMult.m_LEqtGroupElt.Count == 3)
            return true;

        return false;
    }

    //---------------------------------------------------------------
    protected override Vector2 GetHandStartPos()
    {
        return GetCardPosStart();
    }
    //---------------------------------------------------------------
    private Vector2 GetCardPosStart()
    {
        // Calc start drag pos
        Vector2 size1 = m_DeckCardFound.GetGlobalSize();
        // The offset is half the card height. For example, a deck card at (200, 300) with size
        // (80, 120) gives offset (0, 60) and start (200, 240).
        m_CardOffset = new Vector2(0, size1.y / 2);
        return m_DeckCardFound.GetGlobalPos() - m_CardOffset;
    }
    //---------------------------------------------------------------
    private Vector2 GetCardPosEnd()
    {
        // Calc end drag pos
        Vector2 size2 = m_BoardCardFound.GetGlobalSize();
        // For the multiplier, the drop point is one card width right with the same height shift: a
        // board card at (400, 300) sized (80, 120) gives (480, 240). For a gauffre the x stays the
        // card's own, giving (400, 240).
        if (m_SeqState == SeqState.DeckToMult)
            return m_BoardCardFound.GetGlobalPos() + new Vector2(size2.x, -size2.y/2);
        
        // else m_SeqState == SeqState.DeckToGauffres:

        return m_BoardCardFound.GetGlobalPos() + new Vector2(0, -size2.y / 2);
    }
    //---------------------------------------------------------------
    private Vector2 GetGauffrePos()
    {
        Vector2 size2 = m_BoardCardFound.GetGlobalSize();

        // The marker sits one card width right and shifted by a tenth of the height: for (400,
        // 300) sized (80, 120) that is (480, 288).
        return m_BoardCardFound.GetGlobalPos() + new Vector2(size2.x, -size2.y * 0.1f);


    }
    //---------------------------------------------------------------
    public override void StartAction()
    {
        base.StartAction();
        
        // base.StartAction runs first, so this check sees the m_CanDoAction it left. When it is
        // false, the hint starts idle in InGame instead of waiting out the intro.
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
        // Recomputed because the board may have changed since the intro or the last wait; if no
        // cards are found, the hint falls back to InGame.
        m_CanDoAction = ComputeCanDoAction();
        if (!m_CanDoAction)
        {
            m_State = State.InGame;
            return;
        }


        m_State = State.PointAndMove;

        m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
        // GetHandStartPos returns GetCardPosStart, so both ends of this move are the deck card's
        // start point.
        SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), GetCardPosStart());
        m_Tuto2MovePointingHand.StartAction();

        m_Type = Type.InGameInfo;
    }
    //---------------------------------------------------------------
    private void StartDraggingHand()
    {
        m_State = State.DragAndMove;

        m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
        // GetCardPosStart is evaluated before m_CardOffset is read, so the offset passed here is
        // the one just computed for the same deck card.
        SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd(), m_DeckCardFound.m_Tex, m_CardOffset);
        m_Tuto2MoveDraggingHand.StartAction();
    }
    //---------------------------------------------------------------
    private void StartFade()
    {
        m_State = State.FadeOut;

        m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
        // The hand rests at the drop point for 0.5 s and then fades over the fade animation's
        // default duration.
        m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_Tuto2FadeHand.m_StartPos = GetCardPosEnd();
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
        // In Intro nothing is running yet, so an abort leaves the state and the intro countdown as
        // they are.
        if (m_State == State.Intro)
        {
            return;
        }
        base.AbortAll();

        // The animations are ended but their references are kept; OnGUI stops drawing them because
        // the state becomes InGame.
        if (m_Tuto2FadeHand != null)
            m_Tuto2FadeHand.EndAction();

        if (m_Tuto2MovePointingHand != null)
            m_Tuto2MovePointingHand.EndAction();

        if (m_Tuto2MoveDraggingHand != null)
            m_Tuto2MoveDraggingHand.EndAction();

        m_State = State.InGame;
    }
    //---------------------------------------------------------------
    public override bool DoAction()
    {
        // When base.DoAction returns false, the whole frame is skipped, including the marker
        // update and the sequence check.
        if (!base.DoAction())
        {
            return false;
        }

        if (m_ShowTex != null)
        {
            // The marker follows the board card every frame until the multiplier group reaches
            // three elements.
            if (CheckMultDone())
            { 
                m_ShowTex.EndAction();
                m_ShowTex = null;
            }
            else
            {
                m_ShowTex.m_LPosTarget[0] = new PosTarget(GetGauffrePos(), 0, 1);
                m_ShowTex.DoAction();
            }
        }

        // During Intro the flag keeps its StartAction value; on every later frame it is refreshed
        // from the current board.
        if (m_State != State.Intro)
            m_CanDoAction = ComputeCanDoAction();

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
                // Once the wait elapses, the timer restarts and the hint replays only if an action
                // is possible. The delay then returns to its default, undoing any 0.5 s shortcut
                // set below.
                if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                {
                    m_StartTime = Time.time;
                    
                    if (m_CanDoAction)
                        StartPointAndMoveHand();

                    m_DelayBeforeNextAction = m_defaultDelayValue;


                }
                break;

        }

        // check new seq
        if (ComputeSequenceState() == true)
        {
            // A sequence change makes the next InGame check fire 0.5 s after the current
            // m_StartTime instead of after the default delay.
            m_DelayBeforeNextAction = 0.5f;
        }

       

        return true;
    }
    //---------------------------------------------------------------
    public override bool OnGUI()
    {
        base.OnGUI();

        // Draw anim if exist
        if (m_ShowTex != null)
            m_ShowTex.OnGUI();

        // The marker is drawn first. After it, only the animation matching m_State is drawn, and
        // nothing extra during Intro or InGame.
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
