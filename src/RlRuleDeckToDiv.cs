/*
 * Division variant of the deck multiply-or-divide rule. It refuses dragging a zero number card.
 * When drawing the snap, it adds a division bar between the target and the divisor, unless the
 * nearest enclosing multiplication holds a negative.
 */
using UnityEngine;

public class RlRuleDeckToDiv : RlRuleDeckToMultOrDiv {

  public RlRuleDeckToDiv () {
    m_Name = "DeckToDiv";
    m_KSide = 1; // only on the left
    m_IsPositiv = false;
  }

  public override bool CanExecute( MouseUtil.Evt _Evt, MthCardBase _Card ) {

    MthCardEltNum CEN = (_Card as MthCardEltNum);
    if (CEN != null && CEN.m_Value == 0) {
      return false;
    }

    return base.CanExecute(_Evt, _Card);
  }


  /// <summary>
  /// Walks up from the associated card and returns the first multiplication group reached, or null
  /// if an addition group or the root comes first.
  /// </summary>
  private MthCardGroupMult FindParentMult() {
    MthCardBase parent = m_RSTFound.m_AssociatedCard;
    for (;parent != null; parent=parent.m_Parent) {
      if( parent is MthCardGroupAdd ){
        return null;
      }
      if ( parent is MthCardGroupMult ) {
        return (MthCardGroupMult)parent;
      }
    }
    return null;
  }

  public override void GUIDrawSnap() {
    base.GUIDrawSnap();

    MthCardGroupMult mult = FindParentMult();
    if ( mult != null && mult.CountNegativ () != 0 ) {
      return;
    }
    if( m_MultDivResources.CanDrawDivisionBar() ) {
      Rect MultRect        = m_RSTFound.m_AssociatedCard.GetVisibleCardRect();
      Rect DivisorRect     = m_RSTFound.m_SnapToSee     .GetVisibleCardRect();

      m_MultDivResources.DrawDivisionBarBetween( MultRect, DivisorRect , m_RSTFound.m_AssociatedCard.m_ZG2 ) ;
      m_Logger.Debug( "DrawDivisionBar {0} == {1} == {2}" , m_RSTFound , MultRect , DivisorRect ) ;
    }
  }
}
