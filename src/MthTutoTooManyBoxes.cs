/*
 * Shows one tutorial text and watches the left side of the equation. Once FindXOneSide finds
 * nothing there, the text is cleared and no more checks are made. DoAction always returns true.
 */
using UnityEngine;

public class MthTutoTooManyBoxes : MthTutoTextArrow
{
	private bool m_ActionDone;

	public override void StartAction()
	{
		m_ActionDone = false;
		AddText("MthTutoTooManyBoxes", new Vector2(400f, 250f), -6f, FontMgr.Type.Tuto, 3);
		base.StartAction();
	}

	private bool IsBoxOnLeftSide()
	{
		MthCardLine eqtLine = MthLevelInst.m_Instance.GetEqtLine();
		return MthLevelFunc.FindXOneSide((MthCardGroupAdd)eqtLine.m_LeftSide) != null;
	}

	public override bool DoAction()
	{
		if (m_ActionDone)
		{
			return true;
		}
		if (!IsBoxOnLeftSide())
		{
			Clear();
			m_ActionDone = true;
		}
		return true;
	}
}
