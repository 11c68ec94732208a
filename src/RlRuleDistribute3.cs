using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Distributes a product's factor over a chosen sum by drag and drop, including sums in numerator
/// and divisor. CanExecute builds a CardSlot and a snap target for each eligible sum. Drag moves
/// lazily show the slot textures, and a snapped drop picks the nearest slot and runs DoDistribute.
/// DoDistribute inserts a transparent phantom card into every term of the sum, flies a copy of the
/// factor and fades the phantoms in. An ActionDelegate then calls DivideFactor, which sends one
/// factor clone to each phantom and replaces it, and finally OnEndRule clears the phantom flags,
/// the division-bar hiding and the static animation flag. m_LOnes and m_LFactors are paired by
/// index across these steps.
/// </summary>
public class RlRuleDistribute3 : RlRuleSnapTargetBase
{
    public enum State
    {
        Waiting,
        AddToSlot,
    }

    /// <summary>
    /// Only GetLEventRect reads it; ExecuteDragEnd resets it to Waiting.
    /// </summary>
    State m_State;

    /// <summary>
    /// Flying copy of the factor drawn during the first animation phase. DivideFactor ends it when
    /// the clones take over.
    /// </summary>
    ActionDrawCard m_ApDrawFactor;

    List<CardSlot> m_LCardSlot = new List<CardSlot>();
    /// <summary>
    /// A non-empty list means the slot textures are showing. HideSlot empties it so the next drag
    /// recreates them.
    /// </summary>
    List<ActionShowTexture> m_LActionShowSlot = new List<ActionShowTexture>();
    /// <summary>
    /// Product enclosing a divisor card. Its division bar is hidden during the animation and shown
    /// again in OnEndRule.
    /// </summary>
    MthCardGroupMult m_ParentMult;

    /// <summary>
    /// Texture chosen in CanExecute and drawn by CreateSlotAppearsAnim.
    /// </summary>
    private Texture2D m_TexSlot;
    private Texture2D m_TexSlotMult;
    private Texture2D m_TexSlotDiv;
    private CardSlot m_CurrentCardSlot;
    private float m_FactorAnimDuration = 0.75f;
    /// <summary>
    /// Where every factor clone starts moving from in DivideFactor.
    /// </summary>
    private Vector2 m_FactorStartPos;
    private MthCardBase m_FactorCard;
    private ActionAnimKill1.Direction m_DisappearMoveDir;
    /// <summary>
    /// Whether the dragged factor sits on the positive side of its product.
    /// </summary>
    private bool m_IsAbove = true;
    /// <summary>
    /// Factor clones created in DivideFactor, index-matched with m_LOnes.
    /// </summary>
    private List<MthCardBase> m_LFactors = new List<MthCardBase>();
    // cards to replace in target group add
    private List<MthCardBase> m_LOnes = new List<MthCardBase>();
    /// <summary>
    /// May be switched to Right inside DoDistribute's term loop, and the switch then holds for
    /// every later term of that call.
    /// </summary>
    private ActionAnimAppears1.Direction m_AppearMoveDir = ActionAnimAppears1.Direction.Down;

    public RlRuleDistribute3()
    {
        m_TexSlotMult = Resources.Load( "Anims/brackets/FactorizeAreaMult" ) as Texture2D;
        m_TexSlotDiv = Resources.Load( "Anims/brackets/FactorizeAreaDiv" ) as Texture2D;
    }

    private MthCardGroupAdd FindParentAdd( MthCardBase _Card )
    {
        MthCardGroupAdd mcga = null;

        if( _Card.m_Parent == null )
        {
            return null;
        }

        MthCardBase mcbParent = _Card.m_Parent;

        if( mcbParent is MthCardGroupAdd )
        {
            mcga = (MthCardGroupAdd)mcbParent;
        }
        else if( mcbParent is MthCardGroupMult &&
                 mcbParent.m_Parent != null &&
                 mcbParent.m_Parent is MthCardGroupAdd )
        {
            mcga = (MthCardGroupAdd)mcbParent.m_Parent;
        }

        return mcga;
    }

    private bool CardIsAbove( MthCardBase _Card )
    {
        MthCardGroupBase mcgb = (MthCardGroupBase)_Card.m_Parent;

        if( mcgb is MthCardGroupMult )
        {
            return mcgb.CardIsPositiv( _Card );
        }

        return true;
    }

    /// <summary>
    /// The card, its product and the candidate sums are checked before any slot is built.
    /// StartSnapTarget is only called once at least one candidate exists. A sum below the line is
    /// skipped when the factor is above, so a numerator factor never targets a divisor sum, while a
    /// divisor factor may target sums on either side.
    /// </summary>
    public override bool CanExecute( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        m_IsNonAutoFinished = false;
        m_CardStart         = _Card;
        m_FactorCard        = _Card;

        if( _Card == null )
        {
            return false;
        }

        if( !( _Card.m_Parent is MthCardGroupMult ) )
        {
            return false;
        }

        List<MthCardGroupAdd> lmcga = FindTargetGroupAdd( _Card.m_Parent as MthCardGroupMult, _Card );

        if( lmcga.Count == 0 )
        {
            return false;
        }

        StartSnapTarget();

        m_IsAbove = CardIsAbove( m_CardStart );

        m_LOnes.Clear();
        m_LFactors.Clear();
        m_LCardSlot.Clear();

        foreach( MthCardGroupAdd mcga in lmcga )
        {
            // For a sum, this reports whether it sits on the positive side of its own parent
            // product.
            bool slotIsAbove = CardIsAbove( mcga );

            bool isSameSection = m_IsAbove == slotIsAbove;
            
            if( m_IsAbove == true && slotIsAbove == false )
            {
                continue;
            }

            Vector2 pos = new Vector2( mcga.m_WG2.x + mcga.m_WG2.width / 2, mcga.m_WG2.y );

            // Determine slot type : (+, ×) or (+, ÷)
            m_TexSlot = m_TexSlotMult;

            // A slot on the other side is moved to the sum's bottom edge and uses the divide
            // texture; a slot on the same side keeps the multiply texture.
            if( isSameSection == false ) 
            {
                // A numerator sum targeted by a divisor factor places its slot at the sum's bottom
                // edge and uses the division texture. For example, in (a+b)/c dragging c gives a
                // divide slot under a+b.
                pos.y += mcga.m_WG2.height;

                m_TexSlot = m_TexSlotDiv;
            }

            // The slot is half the texture size scaled by the sum's zoom. A 128×64 texture at zoom
            // 1 gives a 64×32 rect centred on pos.
            float width  = m_TexSlot.width  * mcga.m_ZG2.x * 0.5f;
            float height = m_TexSlot.height * mcga.m_ZG2.y * 0.5f;

            Rect r = new Rect( pos.x - width / 2, pos.y - height / 2, width, height );

            // The third argument is isSameSection, so CardSlot.m_SlotIsAbove records whether the
            // factor and the sum are on the same side, not the sum's own side.
            m_LCardSlot.Add( new CardSlot( r, mcga, isSameSection ) );

            // The snap target uses the rect passed through GeometryUtil.ZoomRect with 2. CardSlot
            // keeps the unzoomed rect, which is used for drawing and for the nearest-slot test.
            r = GeometryUtil.ZoomRect( r, 2 );
            RlSnapTarget rst = new RlSnapTarget( r, this, _Card, RlSnapTarget.Orientation.Complete );
            RegisterSnapTarget( rst );
        }

        return m_LSnapTarget.Count > 0;
    }

    /// <summary>
    /// Depth-first search that returns only the first sum inside a nested product, skipping the
    /// dragged card.
    /// </summary>
    private MthCardGroupAdd FindTargetGroupAddRec( MthCardGroupMult _mcgm, MthCardBase _Card )
    {
        foreach( MthCardGroupBase.EqtGroupElt elt in _mcgm.m_LEqtGroupElt )
        {
            MthCardBase mcb = elt.m_Value;

            if( mcb == _Card )
            {
                continue;
            }

            if( mcb is MthCardGroupAdd )
            {
                return mcb as MthCardGroupAdd;
            }
            else if( mcb is MthCardGroupMult )
            {
                MthCardGroupAdd mcga = FindTargetGroupAddRec( mcb as MthCardGroupMult, _Card );

                if( mcga != null )
                {
                    return mcga;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Collects every sum that is a direct element of the product, plus at most one sum per nested
    /// product. In 2·(a+b)·(c+d), dragging 2 returns both sums; in 2·(x·(a+b)·(c+d)) it returns
    /// only a+b. The list is never null.
    /// </summary>
    private List<MthCardGroupAdd> FindTargetGroupAdd( MthCardGroupMult _mcgm, MthCardBase _Card )
    {
        List<MthCardGroupAdd> lmcga = new List<MthCardGroupAdd>();

        foreach( MthCardGroupBase.EqtGroupElt elt in _mcgm.m_LEqtGroupElt )
        {
            MthCardBase mcb = elt.m_Value;

            if( mcb == _Card )
            {
                continue;
            }

            if( mcb is MthCardGroupAdd )
            {
                lmcga.Add( mcb as MthCardGroupAdd );
            }
            else if( mcb is MthCardGroupMult )
            {
                MthCardGroupAdd mcga = FindTargetGroupAddRec( mcb as MthCardGroupMult, _Card );

                if( mcga != null )
                {
                    lmcga.Add( mcga );
                }
            }
        }

        return lmcga;
    }

    public override void ExecuteSnappingDragMove( MouseUtil.Evt _Evt )
    {
        base.ExecuteSnappingDragMove( _Evt );

        // The slot textures are created once, on the first snapped move of a drag.
        if( m_LActionShowSlot.Count == 0 )
        {
            CreateSlotAppearsAnim();
        }
    }

    public override bool ExecuteSnappingDragEnd( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        // Covers a drop that arrives without any earlier move event.
        if( m_LActionShowSlot.Count == 0 )
        {
            CreateSlotAppearsAnim();
        }

        SelectNearestSlot( _Evt.m_Pos );

        DoDistribute();

        HideSlot();

        return true;
    }

    /// <summary>
    /// Sets the static m_PatchAnimFactoDev, which stays set until OnEndRule clears it, and counts
    /// one move. The slot side picks the directions: same side kills to the right and appears from
    /// the left, the other side kills upward and appears from below.
    /// </summary>
    private void DoDistribute()
    {
        MthCardGroupMult.m_PatchAnimFactoDev = true;

        MthLevelInst.AddAMove();

        MthCardGroupBase mcgbStart = (MthCardGroupBase)m_CardStart.m_Parent;
        MthCardGroupAdd mcgaTarget = m_CurrentCardSlot.m_ParentAdd;

        // Set group position
        mcgaTarget.m_WL2.x = mcgbStart.m_WL2.x;
        mcgaTarget.m_WL2.y = mcgbStart.m_WL2.y;

        bool slotIsAbove = m_CurrentCardSlot.m_SlotIsAbove;

        // Determine disappear animation direction
        if( slotIsAbove )
        {
            m_DisappearMoveDir = ActionAnimKill1.Direction.Right;
            m_AppearMoveDir = ActionAnimAppears1.Direction.Left;
        }
        else
        {
            m_DisappearMoveDir = ActionAnimKill1.Direction.Up;
            m_AppearMoveDir = ActionAnimAppears1.Direction.Down;
        }

        if( m_IsAbove == false )
        {
            m_ParentMult = m_CardStart.GetParent( typeof( MthCardGroupMult ) ) as MthCardGroupMult;

            // When the product has a single negative element, its division bar is hidden for the
            // animation.
            if( m_ParentMult != null && m_ParentMult.CountNegativ() == 1 )
            {
                m_ParentMult.m_ShowDivisionBar = false;
            }
        }

        ActionSerie serie = new ActionSerie();
        ActionParallel all = new ActionParallel();

        Vector2 zoom = mcgaTarget.m_ZG2;

        // Determine factor start position
        m_FactorStartPos = new Vector2(
            m_CurrentCardSlot.m_SlotRect.center.x - PrefMgr.m_CardSize / 2 * zoom.x,
            m_CurrentCardSlot.m_SlotRect.center.y - PrefMgr.m_CardSize / 2 * zoom.y );

        if( m_CurrentCardSlot.m_SlotIsAbove == false )
        {
            // For a slot on the other side, the flying factor starts from the original card's
            // place rather than from the slot. Otherwise it starts at the top-left of a card
            // centred on the slot: centre (400,100) with card size 64 at zoom 1 gives (368,68).
            m_FactorStartPos = new Vector2( m_FactorCard.m_WG2.x, m_FactorCard.m_WG2.y );
        }

        // copy moving factor
        MthCardBase mcb = m_CardStart.Clone();

        // hide original factor
        m_FactorCard.ShowCard( false );

        // draw moving factor
        m_ApDrawFactor = new ActionDrawCard( mcb, m_FactorStartPos, zoom, 3000 ); // Above
        StartAction( m_ApDrawFactor );

        all.AddAction( new ActionPlaySound( "Sons/SndEff_Factorization_Anim_Distribution", 1.0f, 0 ) );
        
        // Each term gets a fresh phantom card, appended to m_LOnes in term order for DivideFactor.
        // A product term is split into positive and negative children. If any child is negative,
        // the term is rebuilt from those original children, with the negatives grouped in a
        // divisor product, instead of being cloned.
        foreach( MthCardGroupBase.EqtGroupElt elt in mcgaTarget.m_LEqtGroupElt )
        {
            ActionSerie aserie = new ActionSerie();

            bool negArea = false;
            MthCardGroupMult elt_Mult = null;
            List<MthCardBase> LChildrenPos = new List<MthCardBase>();
            List<MthCardBase> LChildrenNeg = new List<MthCardBase>();

            elt_Mult = elt.m_Value as MthCardGroupMult;

            if( elt_Mult != null )
            {
                for( int i = 0; i < elt_Mult.m_LEqtGroupElt.Count; i++ )
                {
                    if( elt_Mult.IsPositiv( i ) == false )
                    {
                        negArea = true;
                        m_AppearMoveDir = ActionAnimAppears1.Direction.Right;

                        LChildrenNeg.Add( elt_Mult.m_LEqtGroupElt[i].m_Value );
                    }
                    else
                    {
                        LChildrenPos.Add( elt_Mult.m_LEqtGroupElt[i].m_Value );
                    }
                }
            }

            MthCardGroupMult mcgm = new MthCardGroupMult();
            
            MthCardBase mcb_ = new MthCardEltStr( "Gauffre", MthCardPto.CardType.Pokemon );
            m_LOnes.Add( mcb_ );

            mcb_.m_IsPhantom = true;

            if( negArea )
            {
                // Create factor
                if( slotIsAbove )
                {
                    // Same side: the phantom joins the numerator, so a/b becomes phantom·a/(b).
                    mcgm.Add( mcb_, true, false );
                }
                
                foreach( MthCardBase mcb__ in LChildrenPos )
                {
                    mcgm.Add( mcb__, true, false );
                }

                MthCardGroupMult child = new MthCardGroupMult();

                foreach( MthCardBase child2 in LChildrenNeg )
                {
                    child.Add( child2, true, false );
                }

                if( slotIsAbove == false )
                {
                    // Other side: the phantom joins the divisor, so a/b becomes a/(b·phantom).
                    child.Add( mcb_, true, false );
                }

                mcgm.Add( child, false, false );
            }
            else
            {
                // A term with no divisor becomes phantom·term or, when the sides differ, term ÷
                // phantom, because the phantom's sign is the slot flag.
                mcgm.Add( mcb_, slotIsAbove, false );
                mcgm.Add( elt.m_Value.Clone() );
            }

            elt.m_Value = mcgm;

            if( slotIsAbove == true || negArea == true )
            {
                // The offset axis matches the appear direction: horizontal for numerator
                // placements, vertical for a phantom entering a plain term's divisor.
                mcb_.m_PercentMvtBehindX = 1.0f;
            }
            else
            {
                mcb_.m_PercentMvtBehindY = 1.0f;
            }

            // The phantom starts fully transparent and unshadowed. After 0.25 s it appears over
            // m_FactorAnimDuration, starting at the sum's zoom.
            mcb_.m_Color = new Color( 1, 1, 1, 0 );
            mcb_.SetAlpha( 0 );
            mcb_.m_ShowShadow = false;

            aserie.AddAction( new ActionWait( 0.25f ) );

            ActionAnimAppears1 aappears = new ActionAnimAppears1( mcb_, m_AppearMoveDir, m_FactorAnimDuration, false, true );

            aappears.m_ZoomStart = zoom;

            aserie.AddAction( aappears );
            all.AddAction( aserie );
        }

        // make original factor disappear
        ActionAnimKill1 aa1 = new ActionAnimKill1( m_FactorCard, m_DisappearMoveDir, m_FactorAnimDuration );
        aa1.m_BlockMovement = false;
        all.AddAction( aa1 );

        ActionSerie serie__ = new ActionSerie();
        // This bare wait keeps the parallel phase at least 0.25 s long.
        serie__.AddAction( new ActionWait( 0.25f ) );

        all.AddAction( serie__ );

        serie.AddAction( all );

        // Delegate fct : Create new factors from m_ApDrawFactor
        // Do not use ActionWait to pass the duration
        ActionDelegate ad = new ActionDelegate();

        ad.DoActionEvent += DivideFactor;
        serie.AddAction( ad );

        serie.AddAction( new ActionBlockInput( m_Name ) );
        StartAction( serie );

        // Simplifications are started right after the animation series.
        MthCardFunc.SimplifyOnlyMult( mcgbStart );
        MthCardFunc.DoAllSimplification( mcgbStart );
        MthCardFunc.DoAllSimplification( mcgaTarget );

        StartAction( new ActionWait( 0.02f ) );
    }

    /// <summary>
    /// Picks the slot whose centre is closest to the drop by squared distance. The strict
    /// comparison keeps the first slot on ties, and an empty list leaves m_CurrentCardSlot
    /// unchanged.
    /// </summary>
    private void SelectNearestSlot( Vector2 _Pos )
    {
        float minDist = float.PositiveInfinity;

        foreach( CardSlot slot in m_LCardSlot )
        {
            float dist = ( slot.m_SlotRect.center - _Pos ).sqrMagnitude;

            if( dist < minDist )
            {
                minDist = dist;
                m_CurrentCardSlot = slot;
            }
        }
    }

    private void CreateSlotAppearsAnim()
    {
        foreach( CardSlot slot in m_LCardSlot )
        {
            Rect r                  = slot.m_SlotRect;
            MthCardGroupAdd mcga    = slot.m_ParentAdd;

            Vector2 pos = new Vector2( r.center.x,r.center.y );
            
            ActionParallel ap = new ActionParallel();

            ap.AddAction( new ActionPlaySound( "Sons/SndEff_Factorization_door_open", 1.0f, 0 ) );

            // The texture has no finite duration, so it stays until HideSlot ends it.
            ActionShowTexture st = new ActionShowTexture( new Vector2( r.center.x,r.center.y ), Vector2.zero, m_TexSlot, float.PositiveInfinity );

            List<PosTarget> lpt = new List<PosTarget>();

            PosTarget pt = new PosTarget( pos, Vector2.zero, 0.0f, 1, 0 );
            lpt.Add( pt );

            // The texture is moved from the slot centre with zero size to an offset of the rect
            // corner at the sum's zoom, over 0.25.
            pt = new PosTarget( new Vector2( r.x - r.width / 2, r.y - r.height / 2 ), mcga.m_ZG2 , 0.25f, 1, 0 );
            lpt.Add( pt );

            st.m_LPosTarget = lpt;

            m_LActionShowSlot.Add( st );

            ap.AddAction( st );

            StartAction( ap );
        }
    }

    private void HideSlot( bool _PlaySound = false )
    {
        for( int i = 0; i < m_LActionShowSlot.Count; i++ )
        {
            ActionShowTexture st = m_LActionShowSlot[i];

            st.EndAction();
            RemoveAction( st );
            st = null;
        }

        m_LActionShowSlot.Clear();

        if( _PlaySound == true )
        {
            // Only an unsnapped drag end passes true and plays the closing sound.
            StartAction( new ActionPlaySound( "Sons/SndEff_Factorization_door_shut", 1.0f, 0 ) );
        }
    }

    public override bool ExecuteDragEnd( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        m_State = State.Waiting;

        HideSlot( true );

        return false;
    }

    public override bool ExecuteDragMoveFirstPass( MouseUtil.Evt _Evt, ref TargetInfo _TargetInfo )
    {
        if( m_LActionShowSlot.Count == 0 )
        {
            CreateSlotAppearsAnim();
        }

        // For a swipe-timed move of a numeric card whose value is 1, the base drag handling is
        // skipped and false is returned.
        if( MouseUtil.HasSwipeTiming( _Evt ) == true && ( m_CardStart is MthCardEltNum && ( m_CardStart as MthCardEltNum ).m_Value == 1f ) )
        {
            return false;
        }

        return base.ExecuteDragMoveFirstPass( _Evt, ref _TargetInfo );
    }

    public override void NonAutoAbortDrag()
    {
        base.NonAutoAbortDrag();

        HideSlot();
    }

    public override void Abort()
    {
        base.Abort();

        HideSlot();
    }

    /// <summary>
    /// Runs once the first phase ends. Each clone of the hidden original factor is made visible but
    /// kept phantom, and flies from m_FactorStartPos to its paired phantom over half the animation
    /// duration, 0.375 s at the default. Every phantom is then replaced by its clone in parallel,
    /// followed by OnEndRule, input blocking and a board refresh.
    /// </summary>
    public bool DivideFactor()
    {
        MthCardGroupAdd mcgaTarget = m_CurrentCardSlot.m_ParentAdd;
        Vector2 zoom = mcgaTarget.m_ZG2;

        m_ApDrawFactor.EndAction();

        ActionSerie serie = new ActionSerie();
        ActionParallel all = new ActionParallel();

        int idx = 0;

        // Scheduled card targets
        foreach( MthCardGroupBase.EqtGroupElt elt in mcgaTarget.m_LEqtGroupElt )
        {
            // Clone factor
            MthCardBase factor = m_FactorCard.Clone();

            factor.ShowCard( true );

            m_LFactors.Add( factor );
            factor.m_IsPhantom = true;

            Vector2 endPos = new Vector2(m_LOnes[idx].m_WG2.x, m_LOnes[idx].m_WG2.y);

            if( m_CurrentCardSlot.m_SlotIsAbove == false )
            {
                MthCardGroupMult mcgm = elt.m_Value as MthCardGroupMult;

                if( mcgm != null && mcgm.CountNegativ() > 0 )
                {
                    // A divisor-side slot on a term with a divisor aims the clone at the divisor's
                    // vertical position m_RDen.y.
                    endPos.y = mcgm.m_RDen.y;
                }
            }

            Vector2 startPos = m_FactorStartPos;

            // Move factor to its target
            ActionDrawCard adc = new ActionDrawCard( factor, startPos, endPos, zoom, m_FactorAnimDuration / 2 );
            all.AddAction( adc );

            idx++;
        }

        serie.AddAction( all );
        
        // Replace step
        ActionParallel apCardReplaces = new ActionParallel();

        idx = 0;

        // Survivor card
        foreach( MthCardBase mcb_ in m_LOnes )
        {
            // The index pairs each phantom with the clone that flew to it.
            ActionCardReplace acr = new ActionCardReplace( mcb_, m_LFactors[idx] );
            apCardReplaces.AddAction( acr );

            idx++;
        }

        serie.AddAction( apCardReplaces );

        ActionDelegate ad = new ActionDelegate();
        ad.DoActionEvent += OnEndRule;
        serie.AddAction( ad );

        serie.AddAction( new ActionBlockInput( m_Name ) );

        serie.AddAction( new ActionRefreshBoard() );

        StartAction( serie );

        return false;
    }

    public bool OnEndRule()
    {
        foreach( MthCardBase card in m_LFactors )
        {
            card.m_IsPhantom = false;
        }

        // The bar is shown whenever the factor was a divisor and an enclosing product was found.
        if( m_IsAbove == false && m_ParentMult != null )
        {
            m_ParentMult.m_ShowDivisionBar = true;
        }

        MthCardGroupMult.m_PatchAnimFactoDev = false;

        return false;
    }

    public override void GetLEventRect( ref List<Rect> _LR )
    {
        if( m_State == State.AddToSlot )
        {
            // While in AddToSlot, the event rect is the selected slot's unzoomed rect.
            _LR.Add( m_CurrentCardSlot.m_SlotRect );
        }
    }


    private class CardSlot
    {
        /// <summary>
        /// Unzoomed slot area, used for drawing and for the nearest-slot test.
        /// </summary>
        public Rect m_SlotRect;
        public MthCardGroupAdd m_ParentAdd;
        public bool m_SlotIsAbove = true;

        public CardSlot( Rect _rect, MthCardGroupAdd _mcga, bool _SlotIsAbove )
        {
            m_SlotRect = _rect;
            m_ParentAdd = _mcga;
            m_SlotIsAbove = _SlotIsAbove;
        }
    }
}
