/*
 * Holds one equation as a left and a right card group joined by an equal sign, and passes most
 * work (printing, counting, cloning, comparing, applying a multiplication or division, layout and
 * drawing) on to both sides. Many methods view each side as a MthCardGroupAdd through an `as`
 * cast, so a side of any other type gives null and the call throws. ComputeEqtPosZoom must run
 * before DrawLine, because it sets the card positions and the equal sign rect that DrawLine
 * paints. Several queries look only at the top-level elements of the left side, or only of the
 * right side.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// ===============
public class MthCardLine : MthCardBase
{
	//variable to separe left and right eqt
	public MthCardGroupBase m_LeftSide =		new MthCardGroupBase() ;
	public MthCardGroupBase m_RightSide =	new MthCardGroupBase() ;
	public string m_EqualSign = " = " ;
	/// <summary>
	/// DrawLine draws the signs and the equal texture only while this is true;
	/// MthCardLineList.DrawMainEqt copies the board's value here before each draw.
	/// </summary>
	public bool m_IsInLine = true ;
	/// <summary>
	/// Screen rect of the equal texture, set by ComputeEqtPosZoom; it stays empty until that runs.
	/// </summary>
	public Rect m_REqualSign = new Rect();

	/// <summary>
	/// Both sides start as plain MthCardGroupBase objects. Almost every method below casts them to
	/// MthCardGroupAdd or MthCardGroupBase, so real sides have to be assigned before those methods
	/// are used, or they throw or get a null.
	/// </summary>
	public MthCardLine () {
		m_LeftSide.m_Parent = this ;
		m_RightSide.m_Parent = this ;
	}

    // _______ return a string of the card
    public override string Print () 
	{
		// Each side's printed form loses its first and last character, so "(2x+3)" becomes "2x+3"
		// and the result reads "2x+3=5", with no spaces around the sign, unlike PrintAsJSON.
		string leftside = TrimFirstAndLastParentheses ( m_LeftSide.Print () ) ;
		string rightside = TrimFirstAndLastParentheses ( m_RightSide.Print () ) ;
		return leftside + "=" + rightside;
	}

	public override void BlockCardInput ( bool _value )
	{
		m_LeftSide.BlockCardInput( _value ) ;
		m_RightSide.BlockCardInput( _value ) ;
	}

	private string TrimFirstAndLastParentheses ( string Eq)
	{
		int length = Eq.Length ;
		// Drops one character at each end without checking that they are brackets; a string
		// shorter than two characters makes Substring throw ArgumentOutOfRangeException.
		Eq = Eq.Substring ( 1 , length-2 ) ;
		return Eq ;
	}
	public void CountCard( ref int _NbFound, Type _Type )
	{
		int NbFLeft = 0 ;
		int NbFRight = 0 ;
		( ( MthCardGroupBase) m_LeftSide).CountCard ( ref NbFLeft , _Type ) ;
		( ( MthCardGroupBase) m_RightSide).CountCard ( ref NbFRight , _Type ) ;
		// The incoming value of _NbFound is overwritten, not added to, so callers get only this
		// line's total.
		_NbFound = NbFLeft + NbFRight ;
	}

	public override bool IsMoving ()
	{
		return LeftSideGroupAdd().IsMoving () || RightSideGroupAdd().IsMoving () ;
	}

	public virtual void ApplyDiv ( MthCardBase _Card  )
	{

		// The same card is applied to both sides so that the two sides stay equal.
		LeftSideGroupAdd().ApplyDiv ( _Card ) ;
		RightSideGroupAdd().ApplyDiv ( _Card ) ;
	}

	MthCardGroupAdd LeftSideGroupAdd () { 
		return ( m_LeftSide as MthCardGroupAdd) ;
	}
	MthCardGroupAdd RightSideGroupAdd () { 
		return ( m_RightSide as MthCardGroupAdd) ;
	}

	public virtual void ApplyMult ( MthCardBase _Card )
	{
		LeftSideGroupAdd().ApplyMult ( _Card ) ;
		RightSideGroupAdd().ApplyMult ( _Card ) ;
	}
	public void DoAllSimplificationRecursiv () { MthCardFunc.DoAllSimplificationRecursiv ( this ) ; }

	public bool AllXAreDeno()
	{
		// && stops early, so the right side is not searched once the left side has an x outside a
		// denominator; a line with no x cards at all returns true.
		return AllXAreDeno ( LeftSideGroupAdd () ) &&
				AllXAreDeno ( RightSideGroupAdd () ) ;
	}
	
	private bool AllXAreDeno ( MthCardGroupAdd Side )
	{
		List<MthCardBase> LFoundCardX = new List<MthCardBase> () ;
		// Collects the matching cards into the list; each one must then report IsDeno for the side
		// to pass.
		Side.CountCard ( LFoundCardX , MthCardBk.m_CardKey ) ;
		for ( int indexX = 0 ; indexX < LFoundCardX.Count ; indexX ++ )
		{
			if ( LFoundCardX[indexX].IsDeno() == false )
			{
				return false ;
			}
		}
		return true ;
	}

	public override MthCardBase Clone ()
	{
		MthCardLine mel = new MthCardLine() ;
		// Each side is cloned and its m_Parent is pointed at the new line; m_IsInLine, m_EqualSign
		// and m_REqualSign are not copied and keep their defaults in the clone.
		mel.m_LeftSide = (MthCardGroupBase)this.m_LeftSide.Clone() ;
		mel.m_LeftSide.m_Parent = mel ;
		mel.m_RightSide = (MthCardGroupBase)this.m_RightSide.Clone() ;
		mel.m_RightSide.m_Parent = mel ;
		return mel ;
	}
	public override void ComputeParenthood ( MthCardBase _parent )
	{
		base.ComputeParenthood ( _parent ) ;
		// The base call sets this line's own parent first, then both sides are made children of
		// this line.
		m_LeftSide.ComputeParenthood ( this ) ;
		m_RightSide.ComputeParenthood ( this ) ;
	}
	public void DrawLine ()
	{
		MthCardGroupAdd LeftSide = LeftSideGroupAdd();
		MthCardGroupAdd RightSide = RightSideGroupAdd();

		DrawSide ( LeftSide ) ;
		DrawSide ( RightSide ) ;

		// The signs and the equal texture are drawn after the cards, so in Unity's immediate GUI
		// they appear on top of them.
		if( m_IsInLine)
		{
			LeftSide.DrawAllSign () ;
			RightSide.DrawAllSign () ;

			if( MthCardLineList.m_ShowEqual )
			{
				GUI.DrawTexture ( GUIUtil.AdaptToScreenR( m_REqualSign ),
			                 MthCardBk.m_TexButtonEqual); 
			}
		}
	}

	private void DrawSide( MthCardGroupAdd Side )
	{
		foreach (MthCardGroupBase.EqtGroupElt item in Side.m_LEqtGroupElt)
		{
			item.m_Value.DrawCard () ;
		}
	}
	public override void SetPhantom ( bool _b )
	{
		base.SetPhantom ( _b ) ;
		m_LeftSide.SetPhantom ( _b ) ;
		m_RightSide.SetPhantom ( _b ) ;
	}
	public override void CheckBrackets ()
	{
		//main line never print brackets
		if ( m_ShowBracket )
		{
			m_ShowBracket = false ;
		}
	}

	public override bool IsIdentic ( MthCardBase _src )
	{
		if ( !( _src is MthCardLine) )
		{
			return false ;
		}
		MthCardLine mel = (MthCardLine)_src ;
		// The right sides are compared first, and && skips the left sides as soon as the right
		// ones differ.
		return mel.m_RightSide.IsIdentic ( m_RightSide ) && mel.m_LeftSide.IsIdentic ( m_LeftSide );
	}

	public override bool IsIdentic_Undo ( MthCardBase _src )
	{
		if ( !( _src is MthCardLine) )
		{
			return false ;
		}
		MthCardLine mel = (MthCardLine)_src ;
		return mel.m_RightSide.IsIdentic_Undo ( m_RightSide ) && mel.m_LeftSide.IsIdentic_Undo ( m_LeftSide );
	}
	public bool HasGroupOnLeftSideOneUnder ()
	{
		// Counts the non-positive (divisor) elements of top-level mult groups on the left side;
		// for a left side of 3 + x/2 the group holds x and /2, so the count is 1 and this returns
		// true.
		return CountNbOverUnderInGroupOnLeftSide ( false ) > 0 ;
	}

	public int CountNbOverUnderInGroupOnLeftSide ( bool _Positiv )
	{
		MthCardGroupAdd LeftSide = LeftSideGroupAdd();
		int Nb = 0 ;
		foreach ( MthCardGroupAdd.EqtGroupElt egb in LeftSide.m_LEqtGroupElt )
		{
			if ( egb.m_Value is MthCardGroupMult)
			{
				MthCardGroupMult gpmult = (MthCardGroupMult)egb.m_Value ;
				foreach ( MthCardGroupAdd.EqtGroupElt egbm in gpmult.m_LEqtGroupElt )
				{
					if ( egbm.m_Positiv == _Positiv )
					{
						Nb++ ;
					}
				}
			}
		}
		return Nb ;
	}

	/// <summary>
	/// Returns the first top-level mult group on the left side, or null when there is none; nested
	/// groups are not searched.
	/// </summary>
	public MthCardGroupMult FindGroupMultOnLeftSide () 
	{
		MthCardGroupAdd LeftSide = LeftSideGroupAdd();
		foreach (MthCardGroupAdd.EqtGroupElt egb in LeftSide.m_LEqtGroupElt )
		{
			if ( egb.m_Value is MthCardGroupMult)
			{
				return (MthCardGroupMult)egb.m_Value ;
			}
		}
		return null ;
	}

	public List<MthCardEltNum> FindZeroesOnLeftSide () 
	{
		List<MthCardEltNum> LZeroFound = new List<MthCardEltNum>() ;

		MthCardGroupAdd LeftSide = LeftSideGroupAdd();
		foreach (MthCardGroupAdd.EqtGroupElt egb in LeftSide.m_LEqtGroupElt )
		{
			if ( egb.m_Value is MthCardEltNum)
			{
				MthCardEltNum nume = (MthCardEltNum)egb.m_Value ;
				// Only direct numeric elements of the left side are tested; the card instances
				// themselves are returned, so changing them changes the line.
				if ( nume.Is0() )
				{
					LZeroFound.Add( nume) ;
				}
			}
		}
		return LZeroFound ;
	}
	public int CountGroupMultOnRightSide ()
	{
		MthCardGroupAdd Side = RightSideGroupAdd();
		int Nb = 0 ;
		// Relies on the side's CountCard by type, while CountGroupMultWithGauffreOnRightSide below
		// checks only the right side's top-level elements.
		Side.CountCard ( ref Nb , typeof(MthCardGroupMult ) ) ;
		return Nb ;
	}
	public int CountGroupMultWithGauffreOnRightSide ()
	{
		MthCardGroupAdd Side = RightSideGroupAdd();
		int Nb = 0 ;
		foreach (MthCardGroupAdd.EqtGroupElt egb in Side.m_LEqtGroupElt )
		{
			if ( egb.m_Value is MthCardGroupMult)
			{
				MthCardGroupMult gpmult = (MthCardGroupMult)egb.m_Value ;
				if (gpmult.HasGauffre())
				{
					Nb ++;
				}
			}
		}
		return Nb ;
	}
	public List <MthCardBase> GetEqCard ()
	{
		List <MthCardBase> LCb = new List <MthCardBase>() ;
		LeftSideGroupAdd().GetAllChildRecus( ref LCb ) ;
		RightSideGroupAdd().GetAllChildRecus( ref LCb ) ;
		return LCb ;
	}

	public int IsQuadratic ( MthCardBase _card )
	{
		// The left side is checked first and the right side only when it gives 0, so the result is
		// the first non-zero power found, and 0 means none was found.
		int Rec = IsQuadratic ( LeftSideGroupAdd() , _card ) ;
		if ( Rec == 0 )
		{
			Rec = IsQuadratic ( RightSideGroupAdd() , _card ) ;
		}
		return Rec ;
	}
	private int IsQuadratic ( MthCardGroupAdd Side , MthCardBase _card )
	{
		List <MthCardGroupMult> LCgM = new List<MthCardGroupMult>() ;
		Side.GetLGpMultRecursiv( ref LCgM ) ;
		foreach ( MthCardGroupMult item in LCgM )
		{
			int PuissanceIfTrue = 0 ;
			// The value is assigned inside the test, and the first non-zero power ends the search.
			if ( ( PuissanceIfTrue = item.IsAnyXPuissanceN ( _card ) ) != 0 )
			{
				return PuissanceIfTrue ;
			}
		}
		return 0 ;
	}
	public override string ToString ()
	{

		return string.Format( "MthCardLine: Left: {0} Right {1}" , m_LeftSide , m_RightSide ) ;
	}

	public override Vector2 ComputeLocal ()
	{
		ComputeLocal ( LeftSideGroupAdd() ) ;
		ComputeLocal ( RightSideGroupAdd() ) ;
		// Only the top-level elements of each side compute their local layout; the returned
		// Vector2.one is a fixed value, not a measured size.
		return Vector2.one ;
	}
	private void ComputeLocal ( MthCardGroupAdd Side )
	{
		
		foreach ( MthCardGroupBase.EqtGroupElt item in Side.m_LEqtGroupElt )
		{
			MthCardBase mcb = item.m_Value ;
			mcb.ComputeLocal () ;
		}
	}

	public Rect GetVisibleSizePos()
	{
		Rect R = new Rect ( 0 , 0 , 0 , 0  ) ;

		// A zero vector marks a point as not set yet, so a rect that starts exactly at (0,0) is
		// treated as unset and the next rect resets the point.
		Vector2 LeftMostPoint = Vector2.zero ; 
		Vector2 RightMostPoint = Vector2.zero ; 
		Vector2 LeftMostPointHasHeight = Vector2.zero ; 
		Vector2 RightMostPointHasHeight = Vector2.zero ; 

		// Only the left side's rects set the left edge and only the right side's rects set the
		// right edge; both sides feed the top and the tallest height.
		List<Rect> LR2 = ( ( MthCardGroupBase)m_RightSide ).GetLRectVisible() ;
		List<Rect> LR = ( ( MthCardGroupBase)m_LeftSide ).GetLRectVisible() ;
		float MaxHeight = 0 ;
		foreach ( Rect item in LR )
		{
			//put as the most left point
			if ( LeftMostPoint.magnitude != 0 )
			{
				if ( item.x < LeftMostPoint.x )
				{
					LeftMostPoint = new Vector2(item.x , LeftMostPoint.y  ) ; 
				}
				if ( item.height > MaxHeight)
				{
					MaxHeight = item.height ;
				}
			}
			else
			{
				LeftMostPoint = new Vector2(item.x , item.y  ) ;
				MaxHeight = item.height ;
			}
			//put as the most high point
			if ( item.y < LeftMostPoint.y )
			{
				LeftMostPoint.y = item.y ;
			}
		}
		foreach ( Rect item in LR2 )
		{
			//put as the most right point
			if ( RightMostPoint.magnitude != 0 )
			{
				if ( item.x + item.width > RightMostPoint.x )
				{
					RightMostPoint = new Vector2(item.x + item.width, RightMostPoint.y  ) ; 
				}
				if ( item.height > MaxHeight )
				{
					MaxHeight = item.height ;
				}
			}
			else
			{
				RightMostPoint = new Vector2( item.x + item.width , item.y  ) ;
				if ( item.height > MaxHeight)
				{
					MaxHeight = item.height ;
				}
			}
			//put as the most high point
			if ( item.y < RightMostPoint.y )
			{
				RightMostPoint.y = item.y ;
			}
		}
		// we need to check just for the rect lines without heights , cos yeah .
		if ( RightMostPoint.y < LeftMostPoint.y )
		{
			LeftMostPoint.y = RightMostPoint.y ;
		}
		// Example: left rects (100,50,40,30) and (150,40,40,50) with right rect (300,45,60,30)
		// give left point (100,40), right edge 360 and MaxHeight 50, so the result is
		// Rect(100,40,260,50).
		float W = RightMostPoint.x - LeftMostPoint.x  ;
		LeftMostPointHasHeight = new Vector2 ( LeftMostPoint.x , LeftMostPoint.y + MaxHeight ) ;
		RightMostPointHasHeight = LeftMostPointHasHeight ;
		RightMostPointHasHeight.x += W ;
		// The height is MaxHeight alone, measured down from the highest top, not from the top down
		// to the lowest bottom edge.
		R = new Rect ( LeftMostPoint.x , LeftMostPoint.y , RightMostPoint.x - LeftMostPoint.x , LeftMostPointHasHeight.y - LeftMostPoint.y ) ;
		return R ;
	}
	public override void CountCard ( ref int _NbFound , MthCardEltStr mces , bool _LookInCardCpxValue = false )
	{
		MthCardGroupAdd LeftSide = LeftSideGroupAdd();
		MthCardGroupAdd RightSide = RightSideGroupAdd();
		int _LeftNbFound = 0 ;
		int _RightNbFound = 0 ;
		LeftSide.CountCard ( ref _LeftNbFound ,mces , _LookInCardCpxValue ) ;
		RightSide.CountCard ( ref _RightNbFound ,mces , _LookInCardCpxValue  ) ;
		// As in the other CountCard, the two side counts replace whatever _NbFound held before the
		// call.
		_NbFound = _LeftNbFound + _RightNbFound ;
	}

	public void ComputeEqtPosZoom ( Vector2 _Zoom , Vector2 _Pos )
	{
		ComputeLocal () ;
		MthCardGroupAdd LeftSide = LeftSideGroupAdd();
		MthCardGroupAdd RightSide = RightSideGroupAdd();
		for ( int i = 0 ; i < LeftSide.m_LEqtGroupElt.Count ; i ++ )
		{
			LeftSide.m_LEqtGroupElt[i].m_Value.ComputeGlobal ( _Zoom , _Pos ) ;
		}
		for ( int i = 0 ; i < RightSide.m_LEqtGroupElt.Count ; i ++ )
		{
			RightSide.m_LEqtGroupElt[i].m_Value.ComputeGlobal ( _Zoom , _Pos ) ;
		}

		m_ZG2 = _Zoom ;

		// The equal sign is placed last, from the same zoom and offset used for the cards.
		m_REqualSign = GetEqualRect( _Zoom , _Pos) ;
	}
	public Rect GetEqualRect ( Vector2 _Zoom , Vector2 _Pos )
	{
		Rect R = new Rect (0,0,0,0) ;
		R.x = MthBoard.m_Instance.m_EqualSignPos.x  * _Zoom.x + _Pos.x;
		R.y = MthBoard.m_Instance.m_EqualSignPos.y  * _Zoom.y + _Pos.y;
		
		// Centers the texture on the board's equal position. With position (500,300), zoom 0.6,
		// offset (0,0) and a 64x32 texture, the center is (300,180) and the rect is
		// (280.8,170.4,38.4,19.2).
		R.x -= MthCardBk.m_TexButtonEqual.width / 2f * _Zoom.x;
		R.y -= MthCardBk.m_TexButtonEqual.height / 2f * _Zoom.y ;
		
		R.width = MthCardBk.m_TexButtonEqual.width * _Zoom.x ;
		R.height = MthCardBk.m_TexButtonEqual.height * _Zoom.y ;
		return R ;
	}
	//find a string of the card in json
	public override string PrintAsJSON()
    {	
		// The bracket trimming done in Print is not applied here.
		string LeftSide = m_LeftSide.PrintAsJSON() ;
        string RightSide = m_RightSide.PrintAsJSON() ;
		return LeftSide + " = " + RightSide ;
	}

	public override void CountCard ( List<MthCardBase> _LMcb , MthCardEltStr mces , bool _LookInCardCpxValue = false )
	{
		List<MthCardBase> l = new List <MthCardBase> () ;
		List<MthCardBase> l2 = new List <MthCardBase> () ;
		( ( MthCardGroupBase)m_LeftSide).CountCard ( l, mces, _LookInCardCpxValue ) ;
		( ( MthCardGroupBase)m_RightSide).CountCard ( l2, mces, _LookInCardCpxValue ) ;
		// Left-side matches come before right-side matches in the caller's list.
		_LMcb.AddRange( l);
		_LMcb.AddRange( l2);
	}

	public bool ContainCardRecurs( MthCardBase _card )
	{
		bool ret = false ;
		// || stops early, so the right side is not searched when the card is found on the left.
		ret = ( (MthCardGroupBase)m_LeftSide).ContainCardRecurs( _card ) || ( (MthCardGroupBase)m_RightSide).ContainCardRecurs( _card ) ;
		return ret ;
	}
}
