using UnityEngine;
using System.Collections.Generic;

// represents a place where a card can snap.
public class RlSnapTarget
{
    public enum Orientation
    {
        Complete,
        Left,
        Right,
        Under,
    };
    
    /// <summary>
    /// Placeholder card drawn at the snap zone.
    /// </summary>
    public MthCardEltStr	m_SnapToSee;		//  carte en gauffre
    
    public Rect	m_FinalTarget;					// the exact final target zone rect
    public bool	m_IsGauffre = false;
    
    public readonly RlRuleBase		m_Rule;		// ref rule for callbacks
    public MthCardBase		        m_AssociatedCard;	// associated card (ex: card to the left of the card to drop)
    public readonly Orientation     m_Orientation = Orientation.Complete;		    // orientation for groups placement at the snap-place
    public Vector2                  m_AssociatedCardPos = Vector2.zero;           // position of associated card
    
    public bool m_IsActive = true;
    
    //---------------------------------------------------------------
    public RlSnapTarget(Rect _Where, RlRuleBase _Rule , MthCardBase _Card, Orientation _Orientation = Orientation.Complete)
    {
        m_Orientation = _Orientation;

        // The zone card is given unit zoom and matching local and global rects, so it draws
        // exactly at _Where with no parent transform.
        m_SnapToSee = new MthCardEltStr("Gauffre", MthCardPto.CardType.Pokemon);
        m_SnapToSee.m_WL2.x = _Where.x;
        m_SnapToSee.m_WL2.y = _Where.y;
        m_SnapToSee.m_WL2.width = _Where.width;
        m_SnapToSee.m_WL2.height = _Where.height;
        m_SnapToSee.m_ZL2 = Vector2.one;
        m_SnapToSee.m_WG2 = m_SnapToSee.m_WL2;
        m_SnapToSee.m_ZG2 = m_SnapToSee.m_ZL2;      
        m_SnapToSee.m_DecalCardX = m_SnapToSee.m_DecalCardY = 0;
        
        m_FinalTarget = _Where;
        m_SnapToSee.m_ShowShadow = false;
        m_Rule = _Rule;
        m_AssociatedCard = _Card;
    }
    
    //---------------------------------------------------------------
    //  construction par copie
    private RlSnapTarget(RlSnapTarget _src)
    {
        m_SnapToSee = _src.m_SnapToSee;
        m_Rule = _src.m_Rule;
        m_AssociatedCard = _src.m_AssociatedCard;
        m_Orientation = _src.m_Orientation;
        
        m_IsActive = _src.m_IsActive;
        m_IsGauffre = _src.m_IsGauffre;
        m_FinalTarget = _src.m_FinalTarget;
        m_AssociatedCardPos = _src.m_AssociatedCardPos;
    }
    
    //---------------------------------------------------------------
    public void SetFinalTarget(Rect _FinalTarget)
    {
        m_FinalTarget = _FinalTarget;
    }
    
    //---------------------------------------------------------------
    //  copie, pour recuperation de la liste en van eqt (snap de reutilisation par exemple)
    public static void CopyList(ref List< RlSnapTarget > _Ldst, List< RlSnapTarget > _Lsrc)
    {
        _Ldst.Clear();
        foreach (RlSnapTarget rst in _Lsrc)
        {
            RlSnapTarget rstClone = new RlSnapTarget(rst);
            _Ldst.Add(rstClone);
        }
        
    }
    //---------------------------------------------------------------
    public override string ToString()
    {
        return string.Format("SnapTarget: Card: {0} m_SnapToSee {1} Rule: {2} Orientation {3}",
                             m_AssociatedCard,
                             m_SnapToSee,
                             m_Rule,
                             m_Orientation);
    }
}
