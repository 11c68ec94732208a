/*
 * Shows a text and an arrow. On each DoAction it scans the left side's product terms and counts
 * factors with the same value as a card of value 1. As soon as one such factor appears, the
 * content is cleared and checking stops.
 */
using UnityEngine;

public class MthTutoTurnInMult : MthTutoTextArrow
{
	private MthCardEltNum m_CardOne;

	private bool m_ActionDone;

	public MthTutoTurnInMult()
	{
		m_CardOne = new MthCardEltNum(1f, MthCardPto.CardType.Pokemon);
	}

	public override void StartAction()
	{
		m_ActionDone = false;
		AddText("MthTutoTurnInMult", new Vector2(80f, 160f), -6f, FontMgr.Type.Tuto, 3);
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
		// Searches only direct product terms and their direct factors. Other terms are skipped.
		foreach (MthCardGroupAdd.EqtGroupElt termElt in leftSide.m_LEqtGroupElt)
		{
			if (!(termElt.m_Value is MthCardGroupMult))
			{
				continue;
			}
			MthCardGroupMult product = (MthCardGroupMult)termElt.m_Value;
			foreach (MthCardGroupMult.EqtGroupElt factorElt in product.m_LEqtGroupElt)
			{
				if (factorElt.m_Value.IsSameValue(m_CardOne))
				{
					nbOne++;
				}
			}
		}
		if (nbOne >= 1)
		{
			Clear();
			m_ActionDone = true;
		}
		return true;
	}
}
