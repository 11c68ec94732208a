/*
 * Guides a divide-from-deck step with two independent checks run every frame. One waits for a
 * group under the left side, the other for two multiplication groups on the right with none
 * holding a gauffre. Each check clears the hint when it succeeds. The second hint is only shown if
 * the right-side check has not already passed.
 */
using System;
using UnityEngine;

public class MthTutoDeckToDiv : MthTutoTextArrow
{
	public override void StartAction()
	{
		this.m_FirstCardOK = false;
		this.m_ThirdCardOK = false;
		// No direct base.StartAction call is needed here, since DisplayMessageOnLeftSide makes it
		// after adding its text.
		this.DisplayMessageOnLeftSide();
	}

	private void DisplayMessageOnLeftSide()
	{
		this.Clear();
		base.AddText("MthTutoDeckToDiv", new Vector2(80f, 560f), -6f, FontMgr.Type.Tuto, 3, 0f, false);
		base.AddArrow(new Vector2(254f, 246f), "Images/Fx/Arrows/dktodiv1", 0f);
		base.StartAction();
	}

	private void DetectFirstCard()
	{
		if (MthLevelInst.m_Instance.GetEqtLine().HasGroupOnLeftSideOneUnder())
		{
			this.Clear();
			// If the right side was finished first, no second hint appears; only the flag is set.
			if (!this.m_ThirdCardOK)
			{
				base.AddText("MthTutoDeckToDiv2", new Vector2(80f, 360f), -6f, FontMgr.Type.Tuto, 3, 0f, false);
				base.AddArrow(new Vector2(512f, 247f), "Images/Fx/Arrows/dktodiv2", 0f);
				base.AddArrow(new Vector2(512f, 442f), "Images/Fx/Arrows/dktodiv3", 0f);
				base.StartAction();
			}
			this.m_FirstCardOK = true;
		}
	}

	private int CountGroupMultOnRightSide()
	{
		return MthLevelInst.m_Instance.GetEqtLine().CountGroupMultOnRightSide();
	}

	private int CountGroupMultWithGauffreOnRightSide()
	{
		return MthLevelInst.m_Instance.GetEqtLine().CountGroupMultWithGauffreOnRightSide();
	}

	private void DetectThirdCard()
	{
		int nbGroupMult = this.CountGroupMultOnRightSide();
		int nbGroupMultWithGauffre = this.CountGroupMultWithGauffreOnRightSide();
		// Exactly two multiplication groups are needed, and none of them may have a gauffre; three
		// groups, or two with one gauffre, do not pass.
		if (nbGroupMult == 2 && nbGroupMultWithGauffre == 0)
		{
			this.Clear();
			this.m_ThirdCardOK = true;
		}
	}

	public override bool DoAction()
	{
		if (!this.m_FirstCardOK)
		{
			this.DetectFirstCard();
		}
		// Both checks may run in the same frame, so the right side can pass before the left.
		if (!this.m_ThirdCardOK)
		{
			this.DetectThirdCard();
		}
		return true;
	}

	private bool m_FirstCardOK;

	private bool m_ThirdCardOK;
}
