/*
 * Distributes a factor of a product over a sibling sum when the factor is dropped beside one of
 * that sum's terms. CanExecute gathers the drop points through FindSnapTargetForDistribution. Once
 * a drop is resolved into m_RSTFound, ExecuteSnappingDragEnd rewrites each term of the sum as term
 * times factor, removes the factor from its product and simplifies both groups. For example,
 * dragging a in a·(b+c) produces b·a + c·a.
 */
using UnityEngine;

public class RlRuleDistribute : RlRuleSnapTargetBase
{
    public MthCardGroupAdd m_ParentAdd;

    public RlRuleDistribute()
    {
    }

    /// <summary>
    /// Registers one target to the right of every term of every sum that shares the card's product.
    /// Cards not inside a product, and cards that are themselves groups, get no targets. In
    /// 2·(x+y)·z, dragging 2 yields two targets, one beside x and one beside y.
    /// </summary>
    public void FindSnapTargetForDistribution(MthCardBase mcb)
    {

        // first search the parent group
        if( mcb.m_Parent == null )
        {
            return;
        }

        if( !(mcb.m_Parent is MthCardGroupMult) )
        {
            return;
        }

        if( mcb.IsAGroup() )
        {
            return;
        }

        // second search all the sibling groups
        MthCardGroupMult mcgm = (MthCardGroupMult)mcb.m_Parent;

        for( int i = 0; i < mcgm.Count(); i++ )
        {
            MthCardBase mcb2 = mcgm.Get( i );

            if( mcb2 == mcb )
            {
                continue;
            }

            if( !(mcb2 is MthCardGroupAdd) )
            {
                continue;
            }

            // third search all sibling cards of the group
            MthCardGroupAdd mcga = (MthCardGroupAdd)mcb2;

            for( int j = 0; j < mcga.Count(); j++ )
            {
                MthCardBase mcb3 = mcga.Get( j );
                RegisterSnapTarget( new RlSnapTarget( RightOf( mcb3, 1 ), this, mcb3, RlSnapTarget.Orientation.Right ) );
            }
        }
    }

    public override bool CanExecute( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        m_CardStart = null;
        StartSnapTarget();

        if( _Card == null )
        {
            return false;
        }

        FindSnapTargetForDistribution( _Card );

        // True only when at least one sibling sum supplied a target.
        return m_LSnapTarget.Count > 0;
    }

    /// <summary>
    /// Zeroes the card's local offset m_WL2.
    /// </summary>
    public void SetCardPosToNull( MthCardBase _mcb )
    {
        _mcb.m_WL2.x = 0;
        _mcb.m_WL2.y = 0;
    }

    public void SetChildPosToNull( MthCardGroupBase _mcgb )
    {
        foreach( MthCardGroupBase.EqtGroupElt elt in _mcgb.m_LEqtGroupElt )
        {
            SetCardPosToNull( elt.m_Value );
        }
    }

    public override bool ExecuteSnappingDragEnd( MouseUtil.Evt _Evt, MthCardBase _Card )
    {
        m_CardStart.m_IsPhantom = false;

        MthCardGroupBase mcgbStart = (MthCardGroupBase)m_CardStart.m_Parent;
        // The target sum is the parent of the term that the drop snapped beside.
        MthCardGroupAdd mcgaTarget = (MthCardGroupAdd)m_RSTFound.m_AssociatedCard.m_Parent;

        // set group position
        mcgaTarget.m_WL2.x = mcgbStart.m_WL2.x;
        // The sum takes over the start group's local position, so the result is laid out where the
        // product stood.
        mcgaTarget.m_WL2.y = mcgbStart.m_WL2.y;
        
        // The sign must be read before RemoveChild takes the card out of the group. Each clone
        // then reuses it, so a divisor stays a divisor in every term.
        bool positiv = mcgbStart.CardIsPositiv( m_CardStart );

        mcgbStart.RemoveChild( m_CardStart );

        foreach( MthCardGroupBase.EqtGroupElt elt in mcgaTarget.m_LEqtGroupElt )
        {
            MthCardGroupMult mcgm = new MthCardGroupMult();

            mcgm.Add( elt.m_Value.Clone() );
            mcgm.Add( m_CardStart.Clone(), positiv, false );

            elt.m_Value = mcgm;
        }

        // Product-only simplification runs first on the reduced start group, then full
        // simplification runs on it and on the rewritten sum.
        MthCardFunc.SimplifyOnlyMult( mcgbStart );
        MthCardFunc.DoAllSimplification( mcgbStart );
        MthCardFunc.DoAllSimplification( mcgaTarget );

        StartAction( new ActionWait( 0.02f ) );

        return true;
    }
}
