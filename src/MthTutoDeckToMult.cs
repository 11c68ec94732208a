/*
 * Guides a multiply-from-deck step using the same two-check flow as the divide tutorial. The left
 * check passes when the left group's over/under count reaches exactly two, and then shows a second
 * hint unless the right check has already passed. The right check needs exactly two multiplication
 * groups with no gauffre. Both checks run every frame until each sets its flag.
 */
using System;
using UnityEngine;

public class MthTutoDeckToMult : MthTutoTextArrow
{
	public override void StartAction()
	{
		this.m_FirstCardOK = false;
		this.m_ThirdCardOK = false;
		this.DisplayMessageOnLeftSide();
	}

	private void DisplayMessageOnLeftSide()
	{
		this.Clear();
		base.AddText("MthTutoDeckToMult", new Vector2(430f, 270f), -6f, FontMgr.Type.Tuto, 3, 0f, false);
		base.AddArrow(new Vector2(254f, 246f), "Images/Fx/Arrows/dktodiv1", 0f);
		base.StartAction();
	}

	private void DetectFirstCard()
	{
		// The count must equal 2 exactly; a count of 3 would not pass, and the check would keep
		// running on later frames.
		int nbOverUnder = MthLevelInst.m_Instance.GetEqtLine().CountNbOverUnderInGroupOnLeftSide(true);
		if (nbOverUnder == 2)
		{
			this.Clear();
			// The second hint and its two arrows only appear while the right-side check is still
			// pending.
			if (!this.m_ThirdCardOK)
			{
				base.AddText("MthTutoDeckToMult2", new Vector2(80f, 460f), -6f, FontMgr.Type.Tuto, 3, 0f, false);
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

	/// <summary>
	/// This check is the same as the one in the divide tutorial, on the right side of the equation
	/// line.
	/// </summary>
	private void DetectThirdCard()
	{
		int nbGroupMult = this.CountGroupMultOnRightSide();
		int nbGroupMultWithGauffre = this.CountGroupMultWithGauffreOnRightSide();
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
		if (!this.m_ThirdCardOK)
		{
			this.DetectThirdCard();
		}
		return true;
	}

	private bool m_FirstCardOK;

	private bool m_ThirdCardOK;
}
