/*
 * Checks a player's equation against a reference equation. Each is cloned and reduced by
 * EquationSolver, through repeated rewrite passes, to the side with fewer X cards, and the two
 * results are compared by absolute value. When they do not match with the same sign, the error
 * detectors run in order on fresh clones, and the first one that recognises the mistake fills the
 * rectangle lists drawn by OnGUI and OnGUIInHist. ApplyLEqtFunc runs a rewrite list to a fixed
 * point and is used between every solving step.
 */
using System.Collections.Generic;
using UnityEngine;

public class VfVerifMg
{
  #region member declarations  
	public float m_Timer;
	public bool m_Processing;

	public int m_NbrEqtTested;
	public static bool m_ShowDebugInfo = false;
	private static int m_SecurityLoopCounter = 0;

	public VfNode[] m_ANode;
	public int m_NbNode;

	public int m_NbrCouche = 3;

	public List<VfCommonErrorBase> m_LCErrors;

	public List<RlRuleBase> m_LRules;
	public List<string> m_LTest;

	public static int m_NbrEquation = 0;

	public List<Rect> m_LErrorRect;
	public List<Rect> m_LErrorRectInHist;
	public int m_ActualIndex = 0;

	#endregion

	public VfVerifMg()
	{
		m_ANode = new VfNode[20000];
		m_NbNode = 0;

		m_LCErrors = new List<VfCommonErrorBase>();

		m_LRules = new List<RlRuleBase>();
		m_LRules.Add(new RlRuleKill0());
		m_LRules.Add(new RlRuleXMinusX());
		m_LRules.Add(new RlRuleDeckToAdd());

		// Order matters, because ProcessVerif stops at the first detector whose CheckError returns
		// true.
		m_LCErrors.Add(new VfErrorElAdd());
		m_LCErrors.Add(new VfErrorMissedEl());
		m_LCErrors.Add(new VfErrorWrongSign());

		m_LErrorRect = new List<Rect>();
		m_LErrorRectInHist = new List<Rect>();
	}

	#region member functions 
	
	//A precondition EquationSolver remove X in denominators
	public MthCardBase.ComparedAbsoluteValue ProcessVerif(MthCardLine _equation, MthCardLine _PlayerEquation)
	{
		// Old markers are cleared first, so a matching answer leaves nothing drawn. Clones are
		// needed because EquationSolver rewrites its argument in place through ref.
		m_LErrorRect.Clear();
		m_LErrorRectInHist.Clear();
		
		MthCardLine toCompare1 = _equation.Clone() as MthCardLine;
		MthCardLine toCompare2 = _PlayerEquation.Clone() as MthCardLine;

		// When VfFunc.IsAnyHoleCArd returns true for the player's copy, the result is
		// DifferentValue without any solving.
		if (VfFunc.IsAnyHoleCArd(toCompare2) || VfFunc.IsAnyHoleCArd(toCompare2))
		{
			return MthCardBase.ComparedAbsoluteValue.DifferentValue;
		}
		
		MthCardGroupAdd solvedEquation1;
		MthCardGroupAdd solvedEquation2;
		// The player's solved side is the receiver of the comparison below.
		solvedEquation1 = VfVerifMg.EquationSolver(ref toCompare2);
		solvedEquation2 = VfVerifMg.EquationSolver(ref toCompare1);

		MthCardBase.ComparedAbsoluteValue ret = solvedEquation1.CompareAbsoluteValue(solvedEquation2);

		if (ret != MthCardBase.ComparedAbsoluteValue.SameSign)
		{
			// The earlier clones were rewritten by solving, so the detectors get fresh copies of
			// the inputs.
			toCompare1 = _equation.Clone() as MthCardLine;
			toCompare2 = _PlayerEquation.Clone() as MthCardLine;
			foreach (VfCommonErrorBase ce in m_LCErrors)
			{
				if (ce.CheckError(toCompare1, toCompare2))
				{
					ce.GetErrorResult(ref m_LErrorRect, ref m_LErrorRectInHist);
					break;
				}
			}
		}
		return ret;
	}

	public static SideResult CompareSides(MthCardLine _EqtSource, MthCardLine _EqtToCompare)
	{
		// Left is compared with left and right with right. The branches cover all four
		// combinations; for example, a matching left side and a mismatching right side gives
		// RightIsWrong.
		MthCardBase.ComparedAbsoluteValue CAV_LeftSide =
			_EqtSource.m_LeftSide.CompareAbsoluteValue(_EqtToCompare.m_LeftSide);
		MthCardBase.ComparedAbsoluteValue CAV_RightSide =
			_EqtSource.m_RightSide.CompareAbsoluteValue(_EqtToCompare.m_RightSide);
		SideResult sr = SideResult.BothEqual;
		if (CAV_LeftSide == MthCardBase.ComparedAbsoluteValue.SameSign
			&& CAV_RightSide == MthCardBase.ComparedAbsoluteValue.SameSign)
		{
			sr = SideResult.BothEqual;
		}
		else if (CAV_LeftSide != MthCardBase.ComparedAbsoluteValue.SameSign
				 && CAV_RightSide != MthCardBase.ComparedAbsoluteValue.SameSign)
		{
			sr = SideResult.BothWrong;
		}
		else if (CAV_LeftSide == MthCardBase.ComparedAbsoluteValue.SameSign
				 && CAV_RightSide != MthCardBase.ComparedAbsoluteValue.SameSign)
		{
			sr = SideResult.RightIsWrong;
		}
		else if (CAV_LeftSide != MthCardBase.ComparedAbsoluteValue.SameSign
				 && CAV_RightSide == MthCardBase.ComparedAbsoluteValue.SameSign)
		{
			sr = SideResult.LeftIsWrong;
		}
		return sr;
	}

	public void OnGUI()
	{
		foreach (Rect rect in m_LErrorRect)
		{
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(rect), Resources.Load("Images/Fx/NoHelpBt") as Texture2D);
		}
	}

	public void OnGUIInHist()
	{
		foreach (Rect rect in m_LErrorRectInHist)
		{
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(rect), Resources.Load("Images/Fx/NoHelpBt") as Texture2D);
		}
	}

	public class VfNode
	{
		public MthCardLine m_Eqt;
		public int m_ParentID;
		public int m_MyID;
		public int m_MyCouche;

		public VfNode(MthCardLine _Eqt, int _MyID, int _ParentID, int _MyCouche)
		{
			m_Eqt = _Eqt;
			m_ParentID = _ParentID;
			m_MyID = _MyID;
			m_MyCouche = _MyCouche;
		}
	}

	public enum SideResult
	{
		RightIsWrong,
		LeftIsWrong,
		BothWrong,
		BothEqual
	}

	//the function return solved equation in cardgroupadd with 2 side: left and right.
	//The goal of this function  is find the side with the fewest X to verif it. precondition left + right == 0
	public static MthCardGroupAdd EquationSolver(ref MthCardLine _EqtToSolve)
	{
		// Rewrites the equation in place, in up to 100 passes. Each pass divides or multiplies by
		// X when IsQuadratic returns 1 or -1, multiplies through by X denominators, isolates and
		// frees X, and then tries brackets, regrouping and factorising, running the rewrite list
		// and the simplifier between steps. Any later step that changes the equation requests
		// another pass. On success it returns the side with fewer X cards, the left side on a tie;
		// for example, 2 on the left and 0 on the right returns the right side. TrySimplifyKill0
		// is added last, so it runs at the end of each sweep.
		List<EqtFunction> LEqtFunction = new List<EqtFunction>();
		LEqtFunction.Add(VfFunc.TrySimplifyKill1);
		LEqtFunction.Add(VfFunc.TrySimplifyXDivX);
		LEqtFunction.Add(VfFunc.TrySimplifyNXAddNX);
		LEqtFunction.Add(VfFunc.TrySimplifyNmultN);
		LEqtFunction.Add(VfFunc.TrySimplifyXminX);
		LEqtFunction.Add(VfFunc.TrySimplifyNAddN);
		

		LEqtFunction.Add(VfFunc.TrySimplifyKill0);
		bool bRestart = false;
		int ErrorCounter = 0;
		do
		{
			bRestart = false;

			//re arange equation ax^2 + bx + c = 0 ||  ax + b  = 0
			int intState = 0;
			intState = _EqtToSolve.IsQuadratic(MthCardBk.m_CardKey);
			if (intState == 1)
			{
				_EqtToSolve.ApplyDiv(VfFunc.X_CARD);
			}
			else if (intState == -1)
			{
				_EqtToSolve.ApplyMult(VfFunc.X_CARD);
			}


			MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
			ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);


			
			MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
			// When every X is in a denominator, the regrouping, factorising and bracket steps
			// below are skipped.
			if (!_EqtToSolve.AllXAreDeno())
			{
				VfFunc.PutAllXOnSameSide(ref _EqtToSolve);

				ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);

				bool bKeyboardAddExpansion = true;
				while (bKeyboardAddExpansion)
				{
					// Factorising repeats, with the rules rerun each time, until TryFactorise
					// reports no change.
					bKeyboardAddExpansion = VfFunc.TryFactorise(ref _EqtToSolve);
					ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);
				}

				MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);

				ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);
				MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
				//re arange equation ax^2 + bx + c = 0 ||  ax + b  = 0
				intState = _EqtToSolve.IsQuadratic(MthCardBk.m_CardKey);
				if (intState == 1)
				{
					_EqtToSolve.ApplyDiv(VfFunc.X_CARD);
				}
				else if (intState == -1)
				{
					_EqtToSolve.ApplyMult(VfFunc.X_CARD);
				}

				MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
				ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);

				MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
				if (VfFunc.FreeXWithDev(_EqtToSolve))
				{
					bool bIternalLoop = true;
					while (bIternalLoop)
					{
						bIternalLoop = VfFunc.TrySimplifyBracket(ref _EqtToSolve);
					}

					MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
					VfFunc.TryDevelop(ref _EqtToSolve);

					MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
					bIternalLoop = true;
					while (bIternalLoop)
					{
						bIternalLoop = VfFunc.TrySimplifyBracket(ref _EqtToSolve);
					}
				}
			}

			ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);
			List<MthCardBase> LDenoCard = VfFunc.GetAllXDen(_EqtToSolve);

			for (int i = 0; i < LDenoCard.Count; i++)
			{
				// A denominator is multiplied through only if it is still present, since an
				// earlier multiplication and simplification may already have removed it.
				if (LDenoCard[i].IsDeno() && _EqtToSolve.ContainCardRecurs(LDenoCard[i]))
				{
					_EqtToSolve.ApplyMult(LDenoCard[i]);

					MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
					ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);

					MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
				}
			}

			MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
			ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);

			MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
			VfFunc.IsolateX(ref _EqtToSolve);

			MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
			ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);

			MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);

			bool bFreeXFail = false;

			ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);
			// A failing FreeX forces another pass and is retried up to 30 times. Once all 30
			// retries are used, ErrorCounter becomes 101 and the solve ends as unsolved.
			bFreeXFail = VfFunc.FreeX(ref _EqtToSolve);
			if (bFreeXFail)
			{
				bRestart = true;
			}

			int cpt = 0;
			while (bFreeXFail && cpt < 30)
			{
				MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);

				
				ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);
				bFreeXFail = VfFunc.FreeX(ref _EqtToSolve);
				cpt++;
			}

			if (cpt >= 30)
			{
				ErrorCounter = 101;
				break;
			}


			VfFunc.ExploseAllCreateCard(ref _EqtToSolve);

			ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction);
			MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);

			VfFunc.UpdateBracket(ref _EqtToSolve);
			bool bBraketIter = true;
			while (bBraketIter)
			{
				bBraketIter = VfFunc.TrySimplifyBracket(ref _EqtToSolve);
				if (bBraketIter)
				{
					bRestart = true;
				}
			}

			MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
			if (VfFunc.PutAllXOnSameSide(ref _EqtToSolve))
			{
				bRestart = true;
			}

			if (ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction))
			{
				bRestart = true;
			}

			if (VfFunc.TryFactorise(ref _EqtToSolve))
			{
				bRestart = true;
			}

			// Expansion and the second regrouping run only when nothing else changed in this pass.
			if (!bRestart)
			{
				bRestart = VfFunc.TryDevelop(ref _EqtToSolve);
			}

			if (!bRestart)
			{
				if (VfFunc.PutAllXOnSameSide(ref _EqtToSolve))
				{
					bRestart = true;
				}
			}

			if (!bRestart)
			{
				List<MthCardBase> _Ex = new List<MthCardBase>();
				_EqtToSolve.CountCard(_Ex, MthCardBk.m_CardKey, false);
				// A single X card that is not recto makes both sides be multiplied by -1; this
				// alone does not request another pass.
				if (_Ex.Count == 1)
				{
					if (_Ex[0].m_IsRecto == false)
					{
						_EqtToSolve.m_LeftSide.ApplyMult(
							new MthCardEltNum(-1, RlRuleMgr.PreferedCardType));
						_EqtToSolve.m_RightSide.ApplyMult(
							new MthCardEltNum(-1, RlRuleMgr.PreferedCardType));
					}
				}
			}

			MthCardFunc.DoAllSimplificationRecursiv(_EqtToSolve);
			if (ApplyLEqtFunc(ref _EqtToSolve, LEqtFunction))
			{
				bRestart = true;
			}

			ErrorCounter++;
		} while (bRestart && ErrorCounter < 100);

		// The counter reaches 100 after 100 passes even if the last pass changed nothing, and 101
		// after the FreeX bail-out. Both cases log and return an empty group.
		if (ErrorCounter >= 100)
		{
			Debug.Log("Error can not slove -> " + _EqtToSolve.Print());
		}
		else
		{
			int first = 0;
			_EqtToSolve.m_LeftSide.CountCard(ref first, MthCardBk.m_CardKey, false);
			int second = 0;
			_EqtToSolve.m_RightSide.CountCard(ref second, MthCardBk.m_CardKey, false);

			MthCardBase result = (first > second ? _EqtToSolve.m_RightSide : _EqtToSolve.m_LeftSide);
			return result as MthCardGroupAdd;
		}

		return new MthCardGroupAdd();
	}

	/// <summary>
	/// ApplyLEqtFunc treats a true return as a change made to the equation through ref.
	/// </summary>
	public delegate bool EqtFunction(ref MthCardLine _mcl);

	public static bool ApplyLEqtFunc(ref MthCardLine _Eqt, List<EqtFunction> _LEqtFunction)
	{
		// Sweeps all functions in list order and repeats while any sweep reports a change, up to
		// 50 sweeps. Returns true if any function changed the equation. The sweep counter is a
		// static field reset on every call.
		bool bRestart = false;
		bool bModified = false;
		m_SecurityLoopCounter = 0;
		do
		{
			bRestart = false;
			foreach (EqtFunction ef in _LEqtFunction)
			{
				if (ef(ref _Eqt))
				{
					bRestart = true;
					bModified = true;
				}
			}

			m_SecurityLoopCounter++;
		} while (bRestart && m_SecurityLoopCounter < 50);

		return bModified;
	}

	#endregion
}
