/*
 * Puts an arrow beside every product term on both sides of the equation, left side first. One text
 * is placed near the first arrow. Both are cleared once the left side holds at least two cards of
 * value 1.
 */
using UnityEngine;

public class MthTutoXdivXTo1 : MthTutoTextArrow
{
	private MthCardEltNum m_CardOne;

	private bool m_FirstArrow;

	private bool m_OneFound;

	public MthTutoXdivXTo1()
	{
		m_CardOne = new MthCardEltNum(1f, MthCardPto.CardType.Pokemon);
	}

	public void FindMultAndAddArrow(MthCardGroupBase _Group)
	{
		foreach (MthCardGroupBase.EqtGroupElt termElt in _Group.m_LEqtGroupElt)
		{
			if (termElt.m_Value is MthCardGroupMult)
			{
				// The arrow sits 40 left of and 10 above the product's local position. The text
				// sits a further 140 left and 120 above the arrow.
				Vector2 _Where = default(Vector2);
				_Where.x = termElt.m_Value.m_WL2.x - 40f;
				_Where.y = termElt.m_Value.m_WL2.y - 10f;
				AddArrow(_Where, "Images/Fx/Arrows/xDiv1");
				if (m_FirstArrow)
				{
					m_FirstArrow = false;
					AddText("MthTutoXdivXTo1", new Vector2(_Where.x - 140f, _Where.y - 120f), -6f, FontMgr.Type.Tuto, 3);
				}
			}
		}
	}

	public override void StartAction()
	{
		m_FirstArrow = true;
		m_OneFound = false;
		FindMultAndAddArrow((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide);
		FindMultAndAddArrow((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide);
		base.StartAction();
	}

	public override bool DoAction()
	{
		if (m_OneFound)
		{
			return true;
		}
		MthCardGroupAdd leftSide = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
		int nbOne = 0;
		leftSide.CountCard(ref nbOne, m_CardOne);
		if (nbOne >= 2)
		{
			Clear();
			m_OneFound = true;
		}
		return true;
	}
}
