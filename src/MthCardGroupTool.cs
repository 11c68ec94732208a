using UnityEngine ;

// ======== In this class there is every static function that is used to modify the structure of the eqt
//meaning , add a card in a plus etc .
// ====================================================================================================
public class MthCardGroupTool
{
	//Example 4 = x => None would be : 4 = None
	public static MthCardPto.CardType m_CheckNullGiveLetter = default(MthCardPto.CardType) ;
	// ____________________________________________________________________________
	#region MGB_OPERATOR
	// ________________ This is where we manipulate groups with , or =, or + , - . Simplified operators
	public static MthCardBase Add( MthCardBase mgb1 , MthCardBase mgb2 )
	{
		// Add and Sub go through AddOrSub, so both operands are cloned and the result is always a
		// new MthCardGroupAdd; the inputs are never changed.
		return AddOrSub( mgb1 , mgb2 , true ) ;
	}
	/// <summary>
	/// Subtraction keeps the second card as it is and stores it with m_Positiv false, so the sign
	/// lives on the group element, not on the card.
	/// </summary>
	public static MthCardBase Sub( MthCardBase mgb1 , MthCardBase mgb2 )
	{
		return AddOrSub( mgb1 , mgb2 , false ) ;
	}
	/// <summary>
	/// Mult and Div share MultOrDiv; division is a group element with m_Positiv false, which other
	/// code counts as a card under the bar.
	/// </summary>
	public static MthCardBase Mult( MthCardBase mgb1 , MthCardBase mgb2 )
	{
		return MultOrDiv( mgb1 , mgb2 , true ) ;
	}
	public static MthCardBase Div( MthCardBase mgb1 , MthCardBase mgb2 )
	{
		return MultOrDiv( mgb1 , mgb2 , false ) ;
	}
	// ____________________________________________________________________________
	#endregion
	// ____________________________________________________________________________
	#region MGB_ADVANCE_OPERATOR
	// ___ add a card to a groupAdd that containing elements with + or -
	protected static MthCardBase AddOrSub( MthCardBase mgb1 , MthCardBase mgb2 , bool m_IsPositive )
	{
		// Asks whether mgb1's runtime type is exactly MthCardGroupAdd. Subclasses and base types
		// do not match, so it is not the same test as "mgb1 is MthCardGroupAdd".
		bool m_IsGrpAdd = mgb1.GetType() == typeof( MthCardGroupAdd ) ;
		MthCardGroupAdd mgba ;
		if ( m_IsGrpAdd )
		{
			// The existing group is cloned and extended, so with mgb1 = (a + b) and mgb2 = c the
			// result is a flat (a + b + c) rather than ((a + b) + c).
			mgba = (MthCardGroupAdd)mgb1.Clone() ; 
		}
		else
		{
			// Any other first operand becomes the first positive element of a new sum, for example
			// 3 and x give (+3 +x).
			mgba = new MthCardGroupAdd() ;
			MthCardGroupAdd.EqtGroupElt egea1 = new MthCardGroupAdd.EqtGroupElt() ;
			egea1.m_Positiv = true ;
			egea1.m_Value = mgb1.Clone() ;
			mgba.m_LEqtGroupElt.Add( egea1 ) ;
		}
		MthCardGroupAdd.EqtGroupElt egea2 = new MthCardGroupAdd.EqtGroupElt() ;
		egea2.m_Positiv = m_IsPositive ;
		egea2.m_Value = mgb2.Clone() ;
		mgba.m_LEqtGroupElt.Add( egea2 ) ;
		return mgba ;
	}
	// ___ add a card to a groupMult that containing elements with * or /
	// we dont check if there are already x values because we do that in the initilisation of class
	public static MthCardBase MultOrDiv( MthCardBase mgb1 , MthCardBase mgb2 , bool m_IsPositive )
	{
		// Uses the same exact type test as AddOrSub, so a MthCardGroupMult first operand is
		// extended instead of nested.
		bool m_IsGrpMult = mgb1.GetType() == typeof( MthCardGroupMult ) ;
		MthCardGroupMult mgbm ;
		if ( m_IsGrpMult )
		{
			mgbm = (MthCardGroupMult)mgb1.Clone() ; 
		}
		else
		{
			mgbm = new MthCardGroupMult() ;
			MthCardGroupMult.EqtGroupElt egea1 = new MthCardGroupMult.EqtGroupElt() ;
			egea1.m_Positiv = true ;
			egea1.m_Value = mgb1.Clone() ;
			mgbm.m_LEqtGroupElt.Add( egea1 ) ;
		}
		MthCardGroupMult.EqtGroupElt egem2 = new MthCardGroupMult.EqtGroupElt() ;
		egem2.m_Positiv = m_IsPositive ;
		egem2.m_Value = mgb2.Clone() ;
		mgbm.m_LEqtGroupElt.Add( egem2 ) ;
		return mgbm ;
	}
	#endregion
	// ____________________________________________________________________________
	#region MGB_IMPL
	#region MGB_IMPL_SIMPLEXISM
	// ___ simplify the structure instances that only contain one card 
	// 		for example ( 2 ) or ( ) and change it to a single card
	// if a card group only contains one eqtgroup element, we remove the parenthesis
	//( 4x + 3 - 2x) we remove parenthesis from (2x)
	protected static MthCardBase SimplifyStructure_OneLevel( MthCardBase meb )
	{
		bool m_IsGrp = IsCardGroup( meb ) ;
		if ( m_IsGrp )
		{
			MthCardGroupBase mgb = (MthCardGroupBase)meb ;
			// A group with exactly one element collapses to that element, so (2) turns into 2.
			// Empty groups are left as they are, and CheckNull handles an empty sum.
			if ( mgb.m_LEqtGroupElt.Count == 1 )
			{
				if ( mgb.m_LEqtGroupElt[0].m_Positiv )
				{
					return mgb.m_LEqtGroupElt[0].m_Value ;
				}
				else
				{
					// format: (-2) if positiv is false, we turn the negativ number into a positiv one
					if ( meb is MthCardGroupAdd)
					{
						// Only a single negative number inside a sum is folded. The element's own
						// value is replaced by its negation before it is returned, so the group
						// object is changed as well. A negative single element in a product, or a
						// non-numeric one, keeps its group.
						if (mgb.m_LEqtGroupElt[0].m_Value is MthCardEltNum)
						{
							mgb.m_LEqtGroupElt[0].m_Value = mgb.m_LEqtGroupElt[0].m_Value.Negate();
							return mgb.m_LEqtGroupElt[0].m_Value;
						}
					}
				}
			}
		}
		return meb ;
	}
	// ___ CardGroupBase are SIMPLEX structure
	// we recursivlely check if the card is a SIMPLEX structure instance
	//then we check if its element are instance of SIMPLEX structure instance
	private static bool IsCardGroup( MthCardBase mcb ) 
	{
		return IsSubclassUtil.IsSubclassOf(mcb.GetType() , typeof(MthCardGroupBase) ) ;
	}
	// _________ Recursiv structure
	public static MthCardBase SimplifyStructure( MthCardBase meb )
	{
		bool m_IsGrp = IsCardGroup( meb ) ;
		if( m_IsGrp )
		{
			MthCardGroupBase mgb = (MthCardGroupBase)meb ;
			// Children are simplified before the parent, so a chain of nested one-element groups
			// collapses in one pass; ((2)) becomes 2.
			foreach( MthCardGroupBase.EqtGroupElt egb in mgb.m_LEqtGroupElt )
			{
				egb.m_Value = SimplifyStructure( egb.m_Value ) ;
			}
			return SimplifyStructure_OneLevel( meb ) ;
		}
		return meb ;
	}
	#endregion
	// ____________________________________________________________________________
	#region MGB_IMPL_CHECKNULL
	//just add 0 if a group is empty
	public static MthCardBase CheckNull( MthCardBase meeb )
	{
		bool m_IsGrp = meeb is MthCardGroupAdd ;
		if ( m_IsGrp )
		{
			MthCardGroupAdd mgta = (MthCardGroupAdd)meeb ;
			if ( mgta.m_LEqtGroupElt.Count == 0 )
			{
				// An empty sum becomes the number 0 with the card type set in
				// m_CheckNullGiveLetter, so a side like 4 = () reads 4 = 0.
				return new MthCardEltNum( 0 ,m_CheckNullGiveLetter ) ;
			}
		}
		return meeb ;
	}
	#endregion
	#endregion
}
// ____________________________________________________________________________

// ______________ this class will simulate the hole of a card on the eqt in the main list 
//when we drag and drop card 
public class MthCardHole : MthCardEltStr
{
	public MthCardBase m_CardSimplified ;
	/// <summary>
	/// The hole is a transparent string card with no offset and no shadow, so it takes up a slot in
	/// the line without showing a card of its own.
	/// </summary>
	public MthCardHole () : base("Hole" , MthCardPto.CardType.Transparent) {
		m_Pto.m_DecalCardX = m_DecalCardX = 0 ;
		m_Pto.m_DecalCardY = m_DecalCardY = 0 ;
		m_ShowShadow = false ;
	}
	public override MthCardBase Clone ()
	{
		// Only graphic info is copied; m_CardSimplified is not carried into the clone.
		MthCardHole mch = new MthCardHole () ;
		mch.CopyGraphicInfo ( this ) ;
		return mch ;
	}
	public void SetCard( MthCardBase _card)
	{
		m_CardSimplified = _card ;
		// Queues a 2-second turn-around action from the simplified card onto this hole.
		ScPlayBase.m_CurrentScene.m_ActionMgr.Add( new ActionCardTurnAround( m_CardSimplified , this ,2f  ) ) ;
	}
	public override void DrawCard ()
	{
		if( m_CardSimplified != null)
		{
			// The simplified card is drawn first and the hole's own card is drawn over it.
			m_CardSimplified.DrawCard () ;
		}
		base.DrawCard () ;
	}
}
