/*
 * Offers a drag-to-factor move inside a sum. When a card is picked up, every other card of equal
 * value in the same sum becomes a snap target: either a plain term, or a factor of another product
 * term on the same side of the fraction. Dropping onto one removes both terms and appends a
 * product of the dragged card and a new sum of what each term left behind. CanExecute stores
 * m_ParentAdd and m_IsAbove, and ExecuteSnappingDragEnd later reads them.
 */
using UnityEngine;
using System.Collections.Generic;


public class RlRuleFactorize : RlRuleSnapTargetBase
{
    public MthCardGroupAdd m_ParentAdd;
    /// <summary>
    /// True when the picked card is a plain term or a numerator factor; ParentAddContainsSameCard
    /// sets it.
    /// </summary>
    bool m_IsAbove = true;

    public RlRuleFactorize()
    {
    }

    //Find ParentAdd : _Card or _Card.Parent
    MthCardGroupAdd FindParentAdd( MthCardBase _Card )
    {
        MthCardGroupAdd mcgaadd = null;
        if (_Card.m_Parent == null)
            return null;

        MthCardBase mcbParent = _Card.m_Parent;
        if (mcbParent is MthCardGroupAdd)
        {
            mcgaadd = (MthCardGroupAdd)mcbParent;
        }
        else if (mcbParent is MthCardGroupMult && mcbParent.m_Parent != null && mcbParent.m_Parent is MthCardGroupAdd)
        {
            // The card is a factor of a product that is itself a term, as with a in a*b + c, so
            // the sum is the grandparent.
            mcgaadd = (MthCardGroupAdd)mcbParent.m_Parent;
        }
        return mcgaadd;
    }


    /// <summary>
    /// A card outside any product counts as above; inside a product, the product's CardIsPositiv
    /// decides its side.
    /// </summary>
    bool CardIsAbove(MthCardBase _Card)
    {
        MthCardGroupBase parentOfCard = (MthCardGroupBase)_Card.m_Parent;

        if (parentOfCard is MthCardGroupMult)
        {
            return parentOfCard.CardIsPositiv(_Card);
        }
        return true;
    }

    /// <summary>
    /// Besides returning the matches, this stores m_ParentAdd and m_IsAbove for the later drop. It
    /// returns an empty list when no enclosing sum exists.
    /// </summary>
    List<MthCardBase> ParentAddContainsSameCard(MthCardBase _Card)
    {
        List<MthCardBase> ret = new List<MthCardBase>();

        m_ParentAdd = FindParentAdd(_Card);

        if (m_ParentAdd == null)
        {
            return ret;
        }
        m_IsAbove = CardIsAbove(_Card);

        foreach (MthCardGroupBase.EqtGroupElt ege in m_ParentAdd.m_LEqtGroupElt)
        {
            MthCardBase _CardInNode = ege.m_Value;
            if (_Card == _CardInNode)
            {
                continue;
            }

			// A plain term can only match while the picked card is on top, since a plain term has
			// no denominator.
			if (m_IsAbove && _Card.IsSameValue(_CardInNode))
			{
				ret.Add(_CardInNode);
			}

            // The card's own product is skipped, so a factor never pairs with a neighbour in its
            // own product. Matches in other products must lie on the same side.
            if (_CardInNode is MthCardGroupMult && _Card.m_Parent != _CardInNode)
            {
                MthCardGroupMult mcgm = (MthCardGroupMult)_CardInNode;
                foreach (MthCardGroupBase.EqtGroupElt ege2 in mcgm.m_LEqtGroupElt)
                {
                    MthCardBase _CardInNode2 = ege2.m_Value;
                    if (_Card != _CardInNode2 && _Card.IsSameValue(_CardInNode2) && m_IsAbove == CardIsAbove(_CardInNode2) )
                    {
                        ret.Add(_CardInNode2);
                    }
                }
            }
        }
        return ret;
    }

    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        m_CardStart = null;

        StartSnapTarget(); //call in any case
        if (_Card == null)
            return false;

        List<MthCardBase> li = ParentAddContainsSameCard(_Card);
        if (li.Count > 0)
        {
            foreach (MthCardBase mcb in li)
            {
                // One snap target is registered on each matching card.
                RegisterSnapTarget(new RlSnapTarget(On(mcb), this, mcb, RlSnapTarget.Orientation.Complete));
            }
        }
        return li.Count > 0;
    }

    public void SetCardPosToNull( MthCardBase _mcb )
    {
        _mcb.m_WL2.x = 0;
        _mcb.m_WL2.y = 0;
    }

    public void SetChildPosToNull(MthCardGroupBase _mcgb)
    {
        foreach (MthCardGroupBase.EqtGroupElt ege2 in _mcgb.m_LEqtGroupElt)
        {
            SetCardPosToNull( ege2.m_Value );
        }
    }


    /// <summary>
    /// Example: dragging a from a*b onto a in a*c removes both products, strips a from each and
    /// appends a*(b+c). A plain term leaves a 1 behind, so x + x*y becomes x*(1+y).
    /// </summary>
    public override bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        m_CardStart.m_IsPhantom = false;
        MthCardGroupMult newMult = new MthCardGroupMult();
        SetCardPosToNull(m_CardStart);
        MthCardGroupAdd newAdd_ = new MthCardGroupAdd();

        if (m_CardStart.m_Parent is MthCardGroupMult)
        {
            MthCardGroupMult me = (MthCardGroupMult)m_CardStart.m_Parent;
            m_ParentAdd.RemoveChild(me);
            me.RemoveChild(m_CardStart);

            SetChildPosToNull(me);

            SetCardPosToNull(me);
			newAdd_.Add(me);
        }
		else
		{
			m_ParentAdd.RemoveChild(m_CardStart);
			newAdd_.Add(new MthCardEltNum(1, MthCardPto.CardType.Pokemon));
		}

        if( m_RSTFound.m_AssociatedCard.m_Parent is MthCardGroupMult)
        {
            MthCardGroupMult me = (MthCardGroupMult)m_RSTFound.m_AssociatedCard.m_Parent;
            m_ParentAdd.RemoveChild(me);
            me.RemoveChild(m_RSTFound.m_AssociatedCard);

            // The new product takes the target's position (the position of its product, or of the
            // card itself), while every moved piece is reset to zero.
            newMult.m_WL2.x = me.m_WL2.x;
            newMult.m_WL2.y = me.m_WL2.y;

            SetChildPosToNull(me);

            SetCardPosToNull(me);
            newAdd_.Add(me);
        }
        else
        {
            newMult.m_WL2.x = m_RSTFound.m_AssociatedCard.m_WL2.x;
            newMult.m_WL2.y = m_RSTFound.m_AssociatedCard.m_WL2.y;

            m_ParentAdd.RemoveChild(m_RSTFound.m_AssociatedCard);
            newAdd_.Add(new MthCardEltNum(1, RlRuleMgr.GetPreferedCardType() ));
        }
        // The dragged card becomes the common factor, placed on the side recorded in m_IsAbove.
        newMult.Add(m_CardStart, m_IsAbove);
        newMult.Add(newAdd_);
        m_ParentAdd.Add(newMult);

        StartAction(new ActionWait(0.02f));

        return true;
    }
}
