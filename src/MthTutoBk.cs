/*
 * Builds the tutorial step object that matches a name string. GetTuto compares the name against
 * the short type name of each known tutorial class and returns a fresh instance on the first
 * match. Several names resolve to a class other than the one whose name is tested; for example,
 * the MthTutoCleanBothSides name yields an MthTuto2CleanBothSides. Names with no match produce a
 * log line and a null result, so callers must handle null.
 */
using UnityEngine;

public class MthTutoBk
{
	/// <summary>
	/// Tests run from top to bottom and the first equal name returns, so the order of the tests
	/// decides the result if a name is tested twice. A null or empty _Name matches no test and
	/// falls through to the null return.
	/// </summary>
	public MthTutoBase GetTuto(string _Name)
	{
		// typeof(...).Name is the bare class name without namespace, so _Name must be exactly that
		// text with the same case, e.g. "MthTutoCleanBothSides".
		if (_Name == typeof(MthTutoCleanBothSides).Name)
		{
			// The returned object is not the type whose name was tested; callers get the MthTuto2
			// class for this name.
			return new MthTuto2CleanBothSides();
		}
		if (_Name == typeof(MthTutoKill0s).Name)
		{
			return new MthTuto2Kill0s();
		}
		if (_Name == typeof(MthTutoGoal2).Name)
		{
			return new MthTutoGoal2();
		}
		if (_Name == typeof(MthTutoTurn).Name)
		{
			return new MthTuto2Turn();
		}
		if (_Name == typeof(MthTutoTurnInMult).Name)
		{
			return new MthTuto2TurnInMult();
		}
		if (_Name == typeof(MthTutoXmXTo0).Name)
		{
			return new MthTuto2XmX();
		}
		if (_Name == typeof(MthTutoXTransformation).Name)
		{
			return new MthTutoXTransformation();
		}
		if (_Name == typeof(MthTuto2SeeBothSide).Name)
		{
			return new MthTuto2SeeBothSide();
		}
		if (_Name == typeof(MthTutoXdivXTo1).Name)
		{
			return new MthTutoXdivXTo1();
		}
		if (_Name == typeof(MthTutoKill1).Name)
		{
			return new MthTuto2Kill1();
		}
		if (_Name == typeof(MthTutoAppears1).Name)
		{
			return new MthTutoAppears1();
		}
		if (_Name == typeof(MthTutoNMultN).Name)
		{
			return new MthTutoNMultN();
		}
		if (_Name == typeof(MthTutoADivA).Name)
		{
			return new MthTutoADivA();
		}
		if (_Name == typeof(MthTutoNAAddNA).Name)
		{
			return new MthTutoNAAddNA();
		}
		if (_Name == typeof(MthTutoNAddN).Name)
		{
			return new MthTutoNAddN();
		}
		if (_Name == typeof(MthTutoDeckToAdd).Name)
		{
			return new MthTuto2DeckToAdd();
		}
		if (_Name == typeof(MthTutoDeckToMult).Name)
		{
			return new MthTuto2DeckToMult();
		}
		if (_Name == typeof(MthTutoDeckToDiv).Name)
		{
			return new MthTuto2DeckToDiv();
		}
		if (_Name == typeof(MthTutoOnlyBox).Name)
		{
			return new MthTutoOnlyBox();
		}
		if (_Name == typeof(MthTutoTooManyBoxes).Name)
		{
			return new MthTutoTooManyBoxes();
		}
		if (_Name == typeof(MthTutoTurnInMult).Name)
		{
			return new MthTutoTurnInMult();
		}
		if (_Name == typeof(MthTutoTurnOnlyCard).Name)
		{
			return new MthTutoTurnOnlyCard();
		}
		if (_Name == typeof(MthTutoNaddNToN).Name)
		{
			return new MthTutoNaddNToN();
		}
		if (_Name == typeof(MthTutoNAaddNAToNA).Name)
		{
			return new MthTutoNAaddNAToNA();
		}
		if (_Name == typeof(MthTutoAddOnWrongSide).Name)
		{
			return new MthTutoAddOnWrongSide();
		}
		if (_Name == typeof(MthTutoNinja2Sides).Name)
		{
			return new MthTutoNinja2Sides();
		}
		if (_Name == typeof(MthTutoDistribute).Name)
		{
			return new MthTutoDistribute();
		}
		if (_Name == typeof(MthTutoDistribute2).Name)
		{
			return new MthTutoDistribute2();
		}
		if (_Name == typeof(MthTutoFactorize).Name)
		{
			return new MthTutoFactorize();
		}
		if (_Name == typeof(MthTutoFactorizeDiv).Name)
		{
			return new MthTutoFactorizeDiv();
		}
		if (_Name == typeof(MthTutoCreateCard).Name)
		{
			return new MthTutoCreateCard();
		}
		if (_Name == typeof(MthTutoCreateCard2).Name)
		{
			return new MthTutoCreateCard2();
		}
		if (_Name == typeof(MthTutoAntiCreateCard).Name)
		{
			return new MthTutoAntiCreateCard();
		}
		if (_Name == typeof(MthTutoChangeSide).Name)
		{
			return new MthTutoChangeSide();
		}
		if (_Name == typeof(MthTutoSplitN).Name)
		{
			return new MthTutoSplitN();
		}
		if (_Name == typeof(MthTutoKillBubble).Name)
		{
			return new MthTutoKillBubble();
		}
		if (_Name == typeof(MthTutoDeckToBubble).Name)
		{
			return new MthTutoDeckToBubble();
		}
		if (_Name == typeof(MthTutoMoveToBubble).Name)
		{
			return new MthTutoMoveToBubble();
		}
		if (_Name == typeof(MthTutoCreateAOnA).Name)
		{
			return new MthTutoCreateAOnA();
		}
		// Only a log message marks an unknown name; no exception is raised.
		Debug.Log("Tuto (" + _Name + ") not found");
		return null;
	}
}
