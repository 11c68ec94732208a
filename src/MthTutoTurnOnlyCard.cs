/*
 * Shows a text and an arrow, and clears them once CountCard finds at least one card of value 1 on
 * the left side. After that, DoAction just returns true.
 */
using UnityEngine;

public class MthTutoTurnOnlyCard : MthTutoTextArrow
{
	private MthCardEltNum m_CardOne;

	private bool m_ActionDone;

	public MthTutoTurnOnlyCard()
	{
		m_CardOne = new MthCardEltNum(1f, MthCardPto.CardType.Pokemon);
	}

	public override void StartAction()
	{
		m_ActionDone = false;
		AddText("MthTutoTurnOnlyCard", new Vector2(80f, 160f), -6f, FontMgr.Type.Tuto, 3);
		AddArrow(new Vector2(180f, 300f), "Images/Fx/Arrows/fl04");
		base.StartAction();
	}

	public override bool DoAction()
	{
		if (m_ActionDone)
		{
			return true;
		}
		MthCardGroupAdd leftSide = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
		int nbOne = 0;
		leftSide.CountCard(ref nbOne, m_CardOne);
		if (nbOne >= 1)
		{
			Clear();
			m_ActionDone = true;
		}
		return true;
	}
}
