/*
 * Shows a tutorial text and hides it for good once no card equal to zero remains on the right side
 * of the equation line.
 */
using System;
using UnityEngine;

public class MthTutoCleanBothSides : MthTutoTextArrow
{
	public MthTutoCleanBothSides()
	{
		// Template card with value 0 that CountCard compares the right side's cards against.
		this.m_CardZero = new MthCardEltNum(0f, MthCardPto.CardType.Pokemon);
	}

	public override void StartAction()
	{
		base.Clear();
		base.AddText("MthTutoCleanBothSides", new Vector2(550f, 90f), -6f, FontMgr.Type.Tuto, 3, 0f, false);
		base.StartAction();
		// Reset on each start so a replayed step shows its text again.
		this.m_ZeroKilled = false;
	}

	public override bool DoAction()
	{
		if (this.m_ZeroKilled)
		{
			return true;
		}
		// The cast assumes the right side is an add group; any other group type throws here.
		MthCardGroupAdd mthCardGroupAdd = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		int _NbOver = 0;
		mthCardGroupAdd.CountCard(ref _NbOver, this.m_CardZero, false);
		// With no zero left the text is cleared once, and the flag stops later frames from
		// counting again.
		if (_NbOver == 0)
		{
			this.Clear();
			this.m_ZeroKilled = true;
		}
		return true;
	}

	private MthCardEltNum m_CardZero;

	private bool m_ZeroKilled;
}
