using UnityEngine;
using System.Collections.Generic ;

// ================================ there are the multi EQT on the main screen
public class MthCardLineList {
	public static bool m_ShowEqual = true ;
	//we reduce the size of the equation to calculate them more easily
	public static float m_Zoom = 0.6f ;
	public static Vector2 m_DecalDrawEq = new Vector2( 0  , 0) ;
	public SpriteFont m_Font ;
	public Vector2 m_EqualPos ;
	public Color m_Color = Color.black ;
	public float m_Depth = 0.1f ;
	public bool m_CurrentHasChanged = false ;
	public bool m_UndoActive = false ;
	public bool m_IsInLine = true ;
	//MAIN Line the one touching and interacting with the player is the one at the LAST index of this list
	public List<MthCardLine> m_LEqtLine = new List<MthCardLine>() ;
	public float m_MoveLength = 1 ;
	public float m_MoveSpeed = 3 ;
	public List<Vector2> m_LPosCurrent = new List<Vector2>() ;
	public List<Vector2> m_LPosGoal = new List<Vector2>() ;
	/// <summary>
	/// The starting position is the board centre scaled by the zoom: (512*0.4, 450*0.4) = (204.8,
	/// 180).
	/// </summary>
	public Vector2 m_StartingPos =  new Vector2(512   * (1 - m_Zoom) , 450 * (1 - m_Zoom)) ;
	public List<int> m_LNbMove = new List<int>() ;// one move = one equal duplication
	//cstor
	public MthCardLineList ( Vector2 Pos)
	{
		m_Font = new SpriteFont() ;
		m_EqualPos = Pos ;
	}

	public void ComputeLGoal()
	{
		m_LPosGoal.Clear() ;
		for ( int i = 0 ; i < m_LEqtLine.Count ; i ++ )
		{	
			// The last line gets index -1, so its y is 450*(1-zoom) = 180. Each older line sits
			// 100 higher: the one before it at 80, then -20.
			int Index = (m_LEqtLine.Count - 2) - i; //we do that to have the orders right but centered
			m_LPosGoal.Add( new Vector2(512   * (1 - m_Zoom)  , -100 * (Index + 1) + 450 * (1 - m_Zoom) )  );
		}
	}
	public void Start ( MthCardLine mel  )
	{
		m_LEqtLine.Clear() ;
		m_LEqtLine.Add ( mel ) ; 
		// The list always starts with two lines. The first holds the last committed state, and the
		// working copy at the end is the one the player edits.
		m_LEqtLine.Add ( (MthCardLine)mel.Clone() ) ; 
		ComputeLGoal () ;
		m_LPosCurrent.Clear() ;
		m_LPosCurrent.Add ( m_StartingPos  ) ;
		m_LPosCurrent.Add ( m_StartingPos  ) ;
		m_LNbMove.Clear() ;
		m_LNbMove.Add ( 0  ) ;
		m_LNbMove.Add ( 0  ) ;
	}

	public bool PutEqtLineInMemory ()
	{
		if( MthCardLineHist.m_ActuEqList)
		{
			List<MthCardLine> LEqtLinesToRemove = new List<MthCardLine>() ;
			//we calculate how many line we need to remove : we remove by counting the number of
			//NbTileEmpty spaces and the current eqt
			float IndexOfLastNecessaryEqTile = EqtTile.m_EqtIndex - ( MthCardLineHist.m_NbrEqtTileVide + 1 ) ;
			//we count from the top and stop at the right index
			for ( int IndexEqtLine = m_LEqtLine.Count - 1 ; IndexEqtLine > IndexOfLastNecessaryEqTile ; IndexEqtLine -- )
			{
				LEqtLinesToRemove.Add ( m_LEqtLine [ IndexEqtLine ] ) ;
				m_LPosCurrent.RemoveAt ( IndexEqtLine ) ;
				m_LNbMove.RemoveAt ( IndexEqtLine ) ;
			}
			for ( int IndexEqtLine = 0 ; IndexEqtLine < LEqtLinesToRemove.Count ; IndexEqtLine ++ )
			{
				m_LEqtLine.Remove( LEqtLinesToRemove [ IndexEqtLine] ) ;
			}
			LEqtLinesToRemove.Clear() ;
			MthCardLineHist.m_ActuEqList = false ;
			m_CurrentHasChanged = false ;
			// After trimming, a clone of the new last line is put before it, so the committed and
			// working pair is restored.
			MthCardLine mel = (MthCardLine)GetEqtLine().Clone() ;
			m_LEqtLine.Insert( m_LEqtLine.Count - 1 , mel ) ;
			m_LPosCurrent.Add ( m_StartingPos ) ;
			m_LNbMove.Add( m_LNbMove[m_LNbMove.Count -1]) ;
			ComputeLGoal() ;
		}
		else
		{
			// Nothing is committed when the working line matches the committed one by the undo
			// comparison, so a no-op move does not add history.
			if( m_LEqtLine.Count >= 2 && m_LEqtLine [ m_LEqtLine.Count - 1 ].IsIdentic_Undo ( m_LEqtLine [ m_LEqtLine.Count - 2 ] ) )
			{
				return false ;
			}
			AddNewLine () ;
		}
		return true ;
	}

	public void AddNewLine ()
	{
		//if the eqt history is running, we store the eqtline into the histmgr before adding the new line
		if( MthCardLineHist.m_Activated && MthCardLineHist.m_HistMode == MthLevelPto.HistoryMode.NextLineAutomatic && !m_UndoActive  )
		{
			ScPlayBase.m_CurrentScene.m_ActionMgr.Add( new ActionAddEqtToHist ( ScPlayBase.m_CurrentScene.m_MyHistMgr  ) ) ;
		}
		m_UndoActive = false ;
		MthCardLine mel = (MthCardLine)GetEqtLine().Clone() ;
		mel.m_LeftSide.ShowCard( true ) ;
		mel.m_RightSide.ShowCard( true ) ;

		// The new committed copy is inserted before the working line, which stays last.
		m_LEqtLine.Insert( m_LEqtLine.Count - 1 , mel ) ;
		ComputeLGoal() ;

		m_LPosCurrent.Add ( m_StartingPos ) ;

		m_CurrentHasChanged = false ;
		// The new line starts with the current move count. m_LPosGoal is rebuilt here, while
		// m_LPosCurrent gets one new entry.
		m_LNbMove.Add( m_LNbMove[m_LNbMove.Count -1]) ;
	}
	
	public void CurrentHasChanged ()
	{
		m_CurrentHasChanged = true ;
	}

	public MthCardLine GetEqtLine ()
	{
		if ( m_LEqtLine.Count == 0 )
		{
			return null ;
		}
		return m_LEqtLine [ m_LEqtLine.Count-1 ] ;
	}

	/// <summary>
	/// The two starting lines cannot be undone unless the working line has been changed.
	/// </summary>
	public bool CanUndo ()
	{
		//we will undo yeah indeed but the undo of a distribution will leave the last eqt line identical
		return m_LEqtLine.Count > 2 || m_CurrentHasChanged ;
	}

	public void UndoEqtLine ( )
	{
		/*new idea
			the eqt line is var with the 0 index value the same get change when make a move 
			so that when we restore the previous version we just need to replicate ths line 
			at the end lma

			New situation
				we have an instance of eql lines well a list a two elt since beginning
				when we are calculating the eqt LIST [ ....[n]] [n-1]  ]  
			after every calculation we add a new eqline and make sure the eqt has save the last eqline
				in first position LIST [ [ n(part[n-1]) , n(part[n]) , ...[n] , [n-1]ici  ]  


			there are two part every time, when we make a new change in the second part we have a new version of the equation
			first part often equal to the last move , but we need it 

		*/
		if ( m_CurrentHasChanged )
		{//we are here if the last action was a groupAdd/mult etc .
			// Changes since the last commit are thrown away by copying the committed line back,
			// and the move count is restored to match.
			m_LEqtLine [ m_LEqtLine.Count - 1  ] = (MthCardLine)m_LEqtLine[ m_LEqtLine.Count - 2].Clone();
			m_LNbMove [ m_LNbMove.Count - 1 ] = m_LNbMove[ m_LNbMove.Count - 2 ] ;

		}
		else if ( m_LEqtLine.Count > 2 )
		{
			//we are here if the last action was a distribution
			//we remove the last line and so the line befor because they are the same
			m_LEqtLine.RemoveAt( m_LEqtLine.Count - 1 ) ;
			// Removes the working line and the committed copy of the same state.
			// PutEqtLineInMemory then duplicates the new last line so a pair is there again.
			m_LEqtLine.RemoveAt( m_LEqtLine.Count - 1 ) ;
			m_LPosCurrent.RemoveAt( m_LPosCurrent.Count - 1 ) ;
			m_LPosCurrent.RemoveAt( m_LPosCurrent.Count - 1 ) ;
			m_LPosGoal.RemoveAt ( m_LPosGoal.Count - 1 ) ;
			m_LPosGoal.RemoveAt ( m_LPosGoal.Count - 1 ) ;
			m_LNbMove.RemoveAt ( m_LNbMove.Count - 1 ) ;
			m_LNbMove.RemoveAt ( m_LNbMove.Count - 1 ) ;
			// m_UndoActive stops AddNewLine from queueing a history entry for the line that the
			// undo brings back.
			m_UndoActive = true ;
			PutEqtLineInMemory () ;

			//wehn the line changes we need to remove the last tile in the history mgr
			if( MthCardLineHist.m_Activated && MthCardLineHist.m_HistMode == MthLevelPto.HistoryMode.NextLineAutomatic  )
			{
				ScPlayBase.m_CurrentScene.m_MyHistMgr.RemoveTile() ;
			}
		}
		m_CurrentHasChanged = false ;
	}
	public void RedoEqtLine ( )
	{
	}

	public void CopyLastModificationsToDoubledLine()
	{
	}
	public void FixedUpdate ()
	{
		//yeah moves the board

		for ( int i = 0 ; i < m_LPosGoal.Count ; i ++ )
		{
			Vector2 PosDiff = m_LPosGoal [ i ] - m_LPosCurrent [ i ]  ;
			// Inside one step of the goal the position snaps onto it; otherwise it moves
			// m_MoveSpeed units straight toward it. For example, a gap of 10 at speed 3 moves 3
			// units.
			if ( PosDiff.magnitude < m_MoveSpeed )
			{
				m_LPosCurrent [ i ] = m_LPosGoal [ i ]  ;//we reutrn exactlt ont to the goal pos to avoid
									 // losing pixels and so never arive
			}
			else
			{
				Vector2 MovCom ;
				MovCom.x = m_LPosCurrent [ i ].x + ( m_LPosGoal [ i ].x - m_LPosCurrent [ i ].x ) * ( m_MoveSpeed / PosDiff.magnitude );
				MovCom.y = m_LPosCurrent [ i ].y + ( m_LPosGoal [ i ].y - m_LPosCurrent [ i ].y ) * ( m_MoveSpeed / PosDiff.magnitude );
				m_LPosCurrent[i] = MovCom ;
			}
		}
	}


	public void DrawMainEqt( MthBoard _Board )
	{
		MthCardLine mel = GetEqtLine() ;
		// GetEqtLine returns null on an empty list, so this needs Start to have been called.
		mel.m_IsInLine = _Board.m_IsInLine ;
		mel.DrawLine() ;
	}

	public int GetNbMove()
	{
		if ( m_LNbMove.Count < 1 )
		{
			return 0 ;
		}
		return m_LNbMove [ m_LNbMove.Count - 1 ] ;
	}

	public void AddOneMove()
	{
		if ( m_LNbMove.Count < 1 )
		{
			return  ;
		}
		m_LNbMove [ m_LNbMove.Count - 1 ] = m_LNbMove [ m_LNbMove.Count - 1 ] + 1  ;
	}
}
