using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level result.
/// </summary>
public class MthLevelResult {
	public static MthLevelResult m_Inst=null;
	public MthLevelResult(MthLevelInst _LevelInst)
	{
		m_LevelInst= _LevelInst;
		// The last result built replaces any earlier one as the static instance.
		m_Inst = this;
	}
	/// <summary>
	/// Get the percentage of simplification.
	/// </summary>
	/// <returns>The percent simplification.</returns>
	public float GetPercentSimplification()
	{
		// No analysed terms counts as fully simplified, 100 percent.
		if (m_LIsGood == null || m_LIsGood.Length==0)
			return 1;
		float count=0;
		foreach (bool _bool in m_LIsGood)
			if (_bool)count++;
		return count / m_LIsGood.Length;
	}
	/// <summary>
	/// Tell if the level was fully simplified.
	/// </summary>
	/// <returns><c>true</c> if was fully simplified; otherwise, <c>false</c>.</returns>
	public bool WasFullySimplified()
	{
		// Exact comparison is enough, because a full count divided by the length gives exactly 1.
		return GetPercentSimplification()==1;
	}
	/// <summary>
	/// Tell if the player had no useless moves.
	/// </summary>
	/// <returns><c>true</c> if had no useless moves; otherwise, <c>false</c>.</returns>
	public bool HadNoUselessMoves()
	{
		// Matching the best count passes here; BetterThanBestSolution requires strictly fewer
		// moves.
		return MthLevelInst.GetNbMove() <= m_LevelInst.m_Pto.m_BestCountPossible;
	}
	/// <summary>
	/// the soluce the user typed is better than the best soluce bc his conter is smaller
	/// </summary>
	/// <returns></returns>
	public bool BetterThanBestSolution() {
		return MthLevelInst.GetNbMove() < m_LevelInst.m_Pto.m_BestCountPossible;
	}


	public MthLevelInst m_LevelInst;			//the levelInst
	public int m_NbMove;						//the number of Move
	public float m_Time;						//the time spent
	public float m_PercentSimplification;		//the simplification percent

	public int m_NbPntMove;			//the negative pnt because of the number of move
	public int m_NbPntTimer;		//the negative pnt because of the time
	public int m_NbPntSimplification;//the negative pnt because of the number of simplification
	public int m_NbPntTot;			//Total nb Pnt left

	public int m_NbStar;		//the final score in star
	public int m_MaxPntPerLine=33000;	//max pnt per LEVEL is 100 000
	public int m_MaxPntPerLevel=100000;



	/// <summary>
	/// List of element in the user group on the card the fuller
	/// </summary>
	public MthCardGroupAdd m_PlayerSolution;
	/// <summary>
	/// equitelmidle is empty list
	/// </summary>
	public MthCardGroupAdd m_EmptySide;
	/// <summary>
	/// List of the order of of element in the user group on the card the fuller
	/// </summary>
	public MthCardGroupAdd m_BestSolution;
	/// <summary>
	/// if i found in soluce3 something equivalent (or just good side) to the 3rd element of user list
	/// ORDER List in soluce 3 -> element for the list of the user
	/// ex: m_LFound[i]=m_PlayerSolution[0]; //found the first elt of soluce3list in userlist
	/// </summary>
	public MthCardBase[] m_LFound;
	/// <summary>
	/// Says if the element is a part of the good soluce.
	/// ELEMENT USERLIST -> EEMENT ORDERLIST 
	/// tabl for evry element of the list the user has played :
	/// --if the true elt == false elt
	/// ex: m_LIsGood[i]=true; //the nb i of the user list has found the solution
	/// </summary>
	public bool[] m_LIsGood;

	//--------------------------------------------------------------
	/// <summary>
	/// Says if the x card is on the left side
	/// </summary>
	public bool m_CaisseIsOnLeftSide;

	/// <summary>
	/// analyse the soluce, fill m_CaisseIsOnLeftSide,m_PlayerSolution,m_EmptySide,m_BestSolution
	/// </summary>
	private void AnalyseSolution()
	{
		// Without a best solution, the fields are left as they were and the percentage keeps its
		// previous value.
		if (m_LevelInst.m_Pto.m_BestSolution == null) {
			return;
		}

		MthCardBase x = MthLevelFunc.FindX();
		// The player's answer is the side opposite the x card; the x side is the one expected to
		// be left.
		m_CaisseIsOnLeftSide = MthLevelFunc.CardIsOnLeftBoard(x);
		
		if (m_CaisseIsOnLeftSide) {
			m_PlayerSolution = (MthCardGroupAdd) MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
			m_EmptySide = (MthCardGroupAdd) MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
		} else {
			m_PlayerSolution = (MthCardGroupAdd) MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
			m_EmptySide = (MthCardGroupAdd) MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		}

		//develop "good" multiplication inside the sum

		#region developpMult
		MthCardGroupAdd _NewPlayerSoluce = new MthCardGroupAdd();
		List<int> _LEquivIndex = new List<int>();
		// _LEquivIndex maps each term of the developed sum back to the index of the player's term
		// it came from.
		for (int i = 0; i < m_PlayerSolution.m_LEqtGroupElt.Count; i++) {
			bool _IsGroupMult = false;
			MthCardBase _cardBase =m_PlayerSolution.m_LEqtGroupElt[i].m_Value;
			if (_cardBase is MthCardGroupMult) {
				MthCardGroupBase _tmpdevlop = MthCardFunc.Developp((MthCardGroupBase) _cardBase);
				// A product that does not develop into a sum is kept whole, as a single term.
				if (_tmpdevlop is MthCardGroupAdd) {
					for (int j = 0; j < _tmpdevlop.m_LEqtGroupElt.Count; j++) {
						_NewPlayerSoluce.Add(_tmpdevlop.m_LEqtGroupElt[j].m_Value, _tmpdevlop.m_LEqtGroupElt[j].m_Positiv, false);
						_LEquivIndex.Add(i);
						_IsGroupMult = true;
					}
				}
			}
			if (!_IsGroupMult) {
				_NewPlayerSoluce.Add(_cardBase, m_PlayerSolution.m_LEqtGroupElt[i].m_Positiv, false);
				_LEquivIndex.Add(i);
			}
		}
		#endregion

		m_BestSolution = (MthCardGroupAdd) MthCardFunc.Developp(MthLevelInst.m_Instance.m_Pto.m_BestSolution);
		m_LFound = new MthCardBase[m_BestSolution.m_LEqtGroupElt.Count];
		bool[] LAlreadyUsed =new bool[_NewPlayerSoluce.m_LEqtGroupElt.Count] ;
		for (int i = 0; i < m_BestSolution.m_LEqtGroupElt.Count; i++) {
			MthCardGroupBase.EqtGroupElt _eltSoluce = m_BestSolution.m_LEqtGroupElt[i];
			for (int j = 0; j < _NewPlayerSoluce.m_LEqtGroupElt.Count; j++) {
				MthCardGroupBase.EqtGroupElt _elt = _NewPlayerSoluce.m_LEqtGroupElt[j];
				// Matching is greedy: each player term can match at most one best-solution term,
				// and the first free match wins.
				if (!LAlreadyUsed[j]) {
					// Sign and absolute value must both agree for a match.
					if (_elt.m_Positiv == _eltSoluce.m_Positiv) {
						if (_elt.m_Value.CompareAbsoluteValue(_eltSoluce.m_Value) == 0) {
							//security "(a-x)²" become a-2X2²+x²" and is counted as this way when it's the solution
							if (_elt.m_Value is MthCardGroupMult) {
								if (!((MthCardGroupMult) _elt.m_Value).VerifyGoodSolution(_eltSoluce.m_Value)) {
									continue;
								}
							}
							LAlreadyUsed[j] = true;
							m_LFound[i] = _elt.m_Value;
							break;
						}
					}
				}
			}
		}

		m_LIsGood = new bool[m_PlayerSolution.m_LEqtGroupElt.Count];
		// A player term is good only if every piece it developed into was matched.
		for (int i = 0; i < m_LIsGood.Length; i++) {
			m_LIsGood[i] = true;
			for (int j = 0; j < _LEquivIndex.Count; j++) {
				if (_LEquivIndex[j] == i && !LAlreadyUsed[j]) {
					m_LIsGood[i] = false;
				}
			}
		}
	}



	#region Attribution des points


	private int PercentOfMaxPntPerLine(float _Percent) {
		return Mathf.RoundToInt(m_MaxPntPerLine * MathUtil.AsPercent(_Percent));
	}

	private int ComputeNbStars(float _Percent) {
		return Mathf.Min(3, Mathf.FloorToInt(4 * _Percent));// hack max 3 star if none of them are shown in demo
	}

	public void ComputeResult() {
		int _BestCountPossible = m_LevelInst.m_Pto.m_BestCountPossible;
		// A best count of zero is read as one so the move ratio never divides by zero.
		if (_BestCountPossible == 0) { _BestCountPossible = 1; }

		m_NbMove = MthLevelInst.GetNbMove();
		m_NbPntMove = PercentOfMaxPntPerLine((float)(m_NbMove - _BestCountPossible) / _BestCountPossible);
		m_Time = m_LevelInst.m_Timer.GetLastUpdatedTimeSinceStart();
		// The reference time is half the timer maximum; finishing at exactly that time gives a
		// ratio of 0.
		float _TimeBest = m_LevelInst.m_Timer.m_TimeMax / 2;
		m_NbPntTimer = PercentOfMaxPntPerLine((m_Time - _TimeBest) / _TimeBest);
		AnalyseSolution();
		m_PercentSimplification = GetPercentSimplification();
		m_NbPntSimplification = PercentOfMaxPntPerLine((1 - m_PercentSimplification));
		// Starts from 100000 and subtracts the move, time and simplification penalties, each
		// scaled on 33000.
		m_NbPntTot = m_MaxPntPerLevel - m_NbPntMove - m_NbPntTimer - m_NbPntSimplification;

		//Compute And Assign Star on the Result
		bool _HasNumberOfMoveStarBonus = m_LevelInst.m_Pto.m_ShowStarNbCoup;
		bool _HasYumStarBonus = m_LevelInst.m_Pto.m_ShowStarYum;
		// At most three stars: one always, one for full simplification, and one for full
		// simplification with no extra moves, each only when the level shows that star.
		m_NbStar = 1 /* that one was already won : that way */
			  + ((_HasYumStarBonus && WasFullySimplified())? 1:0)
			  + ((_HasNumberOfMoveStarBonus && WasFullySimplified() && HadNoUselessMoves())? 1:0);

	}

	#endregion

}
