/*
 * Runs a click-then-drag distribution through a two-state machine. In Waiting, CanExecuteWaiting
 * accepts a card whose product holds a sum and stores it in m_CardStart and m_ParentAdd. A click
 * then switches the rule manager to non-auto mode for this rule, shows an animated area over that
 * sum and registers the area as the drop target. In AddToRound, only a drag starting from the same
 * card is accepted. Dropping it calls DoDistribute, which wraps every term of the sum in a product
 * with a copy of the factor, animates the change and returns to Waiting. Abort also resets the
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

public class RlRuleDistribute2 : RlRuleSnapTargetBase
{
    public enum State
    {
        Waiting,
        AddToRound,
    }

    /// <summary>
    /// Selects which CanExecute and Execute branch runs. It starts at Waiting and only
    /// ExecuteClicWaiting moves it to AddToRound.
    /// </summary>
    State m_State;
    
    /// <summary>
    /// Sum that receives the factor. Set by CanExecuteWaiting or ParentAddContainsSameCard and read
    /// by DoDistribute.
    /// </summary>
    public MthCardGroupAdd m_ParentAdd;
    
    private Texture2D m_TexRound;
    /// <summary>
    /// Drop area computed in CreateRoundAppearsAnim. It is used both as the snap target and as the
    /// event rect while in AddToRound.
    /// </summary>
    private Rect m_RectRound;
    /// <summary>
    /// Side of the product the card sits on, as last computed by ParentAddContainsSameCard.
    /// </summary>
    private bool m_IsAbove = true;

    private ActionShowTexture m_ActionShowRound;
    private Vector2 m_PosRound = new Vector2();

    public RlRuleDistribute2()
    {
        m_TexRound = Resources.Load( "Anims/brackets/FactorizeArea" ) as Texture2D;
    }

    /// <summary>
    /// Returns the sum that holds the card directly, or through one intermediate product, and
    /// otherwise null. In x + 2·y, card 2 yields the whole sum.
    /// </summary>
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

    /// <summary>
    /// A card counts as above unless its parent is a product in which it has a negative (divisor)
    /// position.
    /// </summary>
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
    /// Returns one matching card per term only when every term is a product containing a card of
    /// the same value on the same side as _Card. Otherwise it returns null, including when any term
    /// is not a product or when the sum is on the left or right board. For 2·a + 2·b with card 2 it
    /// returns both 2s; for 2·a + b it returns null. Sets m_ParentAdd and m_IsAbove as side
    /// effects.
    /// </summary>
    private List<MthCardBase> ParentAddContainsSameCard( MthCardBase _Card )
    {
        List<MthCardBase> lmcb = new List<MthCardBase>();

        m_ParentAdd = FindParentAdd( _Card );

        if( m_ParentAdd == null )
        {
            return null;
        }

        if( MthLevelFunc.CardIsLeftOrRightBoard( m_ParentAdd ) )
        {
            return null;
        }

        m_IsAbove = CardIsAbove( _Card );

        foreach( MthCardGroupBase.EqtGroupElt elt in m_ParentAdd.m_LEqtGroupElt )
        {
            MthCardBase mcb = elt.m_Value;
            bool ok = false;

            if( mcb is MthCardGroupMult )
            {
                MthCardGroupMult mcgm = (MthCardGroupMult)mcb;

                foreach( MthCardGroupBase.EqtGroupElt elt2 in mcgm.m_LEqtGroupElt )
                {
                    MthCardBase mcb2 = elt2.m_Value;

                    if( _Card.IsSameValue( mcb2 ) && m_IsAbove == elt2.m_Positiv )
                    {
                        lmcb.Add( mcb2 );
                        ok = true;
                        break;
                    }
                }
            }

            if( !ok )
            {
                return null;
            }
        }

        return lmcb;
    }

    public override bool CanExecute( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        switch( m_State )
        {
            case State.Waiting: return CanExecuteWaiting( _Evt, _Card );
            case State.AddToRound: return CanExecuteAddToRound( _Evt, _Card );
        }
        return false;
    }

    /// <summary>
    /// Depth-first search of the product, skipping the card itself, that returns the first sum
    /// found. Nested products are searched in order, and null is returned if there is none. In
    /// 3·(x·(a+b)), starting from 3 it returns a+b.
    /// </summary>
    private MthCardGroupAdd FindTargetGroupAdd( MthCardGroupMult _mcgm, MthCardBase _Card )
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
                MthCardGroupAdd mcga = FindTargetGroupAdd( mcb as MthCardGroupMult, _Card );

                if( mcga != null )
                {
                    return mcga;
                }
            }
        }

        return null;
    }

    public bool CanExecuteWaiting( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        // Clearing the finished flag and recording the card happen before the null check, so a
        // null card still resets them.
        m_IsNonAutoFinished = false;
        m_CardStart = _Card;

        if( _Card == null )
        {
            return false;
        }

        // Cas du diviseur : et rencontre d'une motresse add (1/2, 3)
        if( _Card.m_Parent is MthCardGroupMult )
        {
            m_ParentAdd = FindTargetGroupAdd( _Card.m_Parent as MthCardGroupMult, _Card );

            if( m_ParentAdd == null )
            {
                return false;
            }

            return true;
        }

        return false;
    }

    public bool CanExecuteAddToRound( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        // The drag must start on the card that was clicked in Waiting. Any other card, or any
        // non-drag-start event, is refused.
        if( _Evt.m_Type == MouseUtil.Type.DragStart && m_CardStart == _Card )
        {
            if( m_ParentAdd != null )
            {
                return true;
            }
        }

        return false;
    }

    private void CreateRoundAppearsAnim()
    {
        // The area is centred on the midpoint of the sum's top edge, in global coordinates.
        m_PosRound.x = m_ParentAdd.m_WG2.x + m_ParentAdd.m_WG2.width / 2;
        m_PosRound.y = m_ParentAdd.m_WG2.y;

        ActionParallel ap = new ActionParallel();

        ap.AddAction( new ActionPlaySound( "Sons/SndEff_ParticleWizz", 1f, 0 ) );

        m_ActionShowRound = new ActionShowTexture( m_PosRound, Vector2.zero, m_TexRound, 1000 );

        List<PosTarget> lpt = new List<PosTarget>();

        // The drop rect has the texture's full size and is centred on m_PosRound.
        m_RectRound = new Rect( m_PosRound.x - m_TexRound.width / 2f, m_PosRound.y - m_TexRound.height / 2f, m_TexRound.width, m_TexRound.height );

        // The texture is animated from the centre point with a zero vector to the rect's top-left
        // with (1,1), and the second target is timed at 0.5.
        PosTarget pt = new PosTarget( m_PosRound, Vector2.zero, 0.0f, 1, 0 );

        lpt.Add( pt );

        pt = new PosTarget( new Vector2( m_RectRound.x, m_RectRound.y ), new Vector2( 1, 1 ), 0.5f, 1, 0 );

        lpt.Add( pt );

        m_ActionShowRound.m_LPosTarget = lpt;

        ap.AddAction( m_ActionShowRound );

        StartAction( ap );
    }

    public override void ExecuteClic( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        switch( m_State )
        {
            case State.Waiting: ExecuteClicWaiting( _Evt, _Card ); break;
        }
    }

    private void ExecuteClicWaiting( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        // Order matters: the animation must run before RegisterSnapTarget because it is what
        // computes m_RectRound.
        RlRuleMgr.m_Inst.SetNonAutoMode( this );
        m_State = State.AddToRound;

        CreateRoundAppearsAnim();

        RegisterSnapTarget( new RlSnapTarget( m_RectRound, this, _Card, RlSnapTarget.Orientation.Complete ) );
    }

    public override void ExecuteDragStart( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        switch( m_State )
        {
            case State.AddToRound:
                break;
        }
    }

    public override bool ExecuteNonAutoSnappingDragEnd( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        switch( m_State )
        {
            case State.AddToRound: return ExecuteNonAutoSnappingDragEnd_AddToRound( _Evt, _Card );
        }

        return false;
    }

    /// <summary>
    /// Distributes first, then returns to Waiting and flags the non-auto step as finished. The area
    /// texture is ended and removed so it no longer draws.
    /// </summary>
    public bool ExecuteNonAutoSnappingDragEnd_AddToRound( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        DoDistribute();

        m_State = State.Waiting;
        m_IsNonAutoFinished = true;

        if( m_ActionShowRound != null )
        {
            m_ActionShowRound.EndAction();
            RemoveAction( m_ActionShowRound );
            m_ActionShowRound = null;
        }

        return true;
    }

    /// <summary>
    /// Rewrites each term t of m_ParentAdd as factor·t, with the factor clone first and carrying
    /// the factor's original sign. For example, 3·(a+b) dragging 3 gives 3·a + 3·b. Unlike a direct
    /// removal, the original card is animated off to the right and destroyed only after the appear
    /// and kill animations run in parallel.
    /// </summary>
    public void DoDistribute()
    {
        MthCardGroupBase mcgbStart = (MthCardGroupBase)m_CardStart.m_Parent;

        // set group position
        m_ParentAdd.m_WL2.x = mcgbStart.m_WL2.x;
        m_ParentAdd.m_WL2.y = mcgbStart.m_WL2.y;

        bool positiv = mcgbStart.CardIsPositiv( m_CardStart );

        ActionSerie as1 = new ActionSerie();
        ActionParallel ap1 = new ActionParallel();

        foreach( MthCardGroupBase.EqtGroupElt elt in m_ParentAdd.m_LEqtGroupElt )
        {
            MthCardGroupMult mcgm = new MthCardGroupMult();
            MthCardBase mcb = m_CardStart.Clone();

            mcgm.Add( mcb, positiv, false );
            mcgm.Add( elt.m_Value.Clone() );

            elt.m_Value = mcgm;
            // The clone starts fully offset horizontally and slides in from the left over 0.25 s.
            mcb.m_PercentMvtBehindX = 1.0f;

            ActionAnimAppears1 ap = new ActionAnimAppears1( mcb, ActionAnimAppears1.Direction.Left, 0.25f, false, true );
            ap1.AddAction( ap );
        }

        ActionAnimKill1 aaTrash = new ActionAnimKill1( m_CardStart, ActionAnimKill1.Direction.Right, 0.25f );
        ap1.AddAction( aaTrash );

        as1.AddAction( ap1 );

        // Destruction de la carte
        ActionCardDestroy acd = new ActionCardDestroy( m_CardStart );
        as1.AddAction( acd );

        StartAction( as1 );

        // Simplifications are started right after the animations are queued: product-only on the
        // start group, then full simplification on both groups.
        MthCardFunc.SimplifyOnlyMult( mcgbStart );
        MthCardFunc.DoAllSimplification( mcgbStart );
        MthCardFunc.DoAllSimplification( m_ParentAdd );

        StartAction( new ActionWait( 0.02f ) );
    }

    public override void GetLEventRect( ref List<Rect> _LR )
    {
        // The drop area only takes events while a drop is pending.
        if( m_State == State.AddToRound )
        {
            _LR.Add( m_RectRound );
        }
    }

    public override void Abort()
    {
        base.Abort();
        m_State = State.Waiting;
    }
}
