/*
 * Shows a text with two arrows and clears them once CountCard finds a card of value 0 on the right
 * side of the equation. After that, DoAction returns true without checking.
 */
using UnityEngine;

public class MthTutoXmXTo0 : MthTutoTextArrow
{
	private MthCardEltNum m_CardZero;

	private bool m_ZeroFound;

	public MthTutoXmXTo0()
	{
		m_CardZero = new MthCardEltNum(0f, MthCardPto.CardType.Pokemon);
	}

	public override void StartAction()
	{
		m_ZeroFound = false;
		AddText("MthTutoXmXTo0", new Vector2(550f, 150f), -6f, FontMgr.Type.Tuto, 3);
		AddArrow(new Vector2(800f, 390f), "Images/Fx/Arrows/fl02");
		AddArrow(new Vector2(695f, 490f), "Images/Fx/Arrows/fl02");
		base.StartAction();
	}

	public override bool DoAction()
	{
		if (m_ZeroFound)
		{
			return true;
		}
		MthCardGroupAdd rightSide = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		int nbZero = 0;
		rightSide.CountCard(ref nbZero, m_CardZero);
		if (nbZero >= 1)
		{
			Clear();
			m_ZeroFound = true;
		}
		return true;
	}
}
