/*
 * Guides the player through adding a card from the deck to both sides of an add equation, then
 * watches for a follow-up error. DoAction acts as a state machine driven by four flags. First it
 * waits for a card on either side. Then it waits for the matching card on the other side. After
 * that it watches the right side for the error pattern, and once the error message is shown it
 * waits for an undo. Each stage reads the live equation line every frame and swaps the displayed
 * text and arrows.
 */
using System;
using UnityEngine;

public class MthTutoDeckToAdd : MthTutoTextArrow
{
	public MthTutoDeckToAdd()
	{
		this.m_CardZero = new MthCardEltNum(0f, MthCardPto.CardType.Pokemon);
	}

	public override void StartAction()
	{
		base.Clear();
		base.AddText("MthTutoDeckToAdd", new Vector2(500f, 300f), -6f, FontMgr.Type.Tuto, 3, 0f, false);
		base.AddArrow(new Vector2(393f, 402f), "Images/Fx/Arrows/dktoad1", 0f);
		base.AddArrow(new Vector2(532f, 442f), "Images/Fx/Arrows/dktoad2", 0f);
		base.StartAction();
		this.m_FirstCardLeftOK = false;
		this.m_FirstCardRightOK = false;
		this.m_SecondCardOK = false;
		this.m_HasDoneTheClassicError = false;
		this.m_ClassicErrorStartTime = -1f;
		// Baseline count of right-side elements; a later count of this plus one means one card was
		// added there.
		this.m_NbCardsRight = ((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide).m_LEqtGroupElt.Count;
	}

	public void DetectFirstCard()
	{
		MthCardGroupAdd mthCardGroupAdd = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
		int nbZero = 0;
		mthCardGroupAdd.CountCard(ref nbZero, this.m_CardZero, false);
		// The left side counts as done when it holds one zero card or exactly three elements, so
		// the left side is assumed to start with two.
		if (nbZero == 1 || mthCardGroupAdd.m_LEqtGroupElt.Count == 3)
		{
			this.Clear();
			this.m_FirstCardLeftOK = true;
			if (!this.m_SecondCardOK)
			{
				base.AddText("MthTutoDeckToAdd2", new Vector2(550f, 210f), -6f, FontMgr.Type.Tuto, 3, 0f, false);
				base.AddArrow(new Vector2(532f, 442f), "Images/Fx/Arrows/dktoad2", 0f);
				base.StartAction();
			}
		}
		// Both sides are tested in the same call; if both match at once, the right-side branch
		// runs last and its hint replaces the left one.
		mthCardGroupAdd = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		nbZero = 0;
		mthCardGroupAdd.CountCard(ref nbZero, this.m_CardZero, false);
		if (nbZero == 1 || mthCardGroupAdd.m_LEqtGroupElt.Count == this.m_NbCardsRight + 1)
		{
			this.Clear();
			this.m_FirstCardRightOK = true;
			if (!this.m_SecondCardOK)
			{
				base.AddText("MthTutoDeckToAdd2", new Vector2(150f, 160f), -6f, FontMgr.Type.Tuto, 3, 0f, false);
				base.AddArrow(new Vector2(393f, 402f), "Images/Fx/Arrows/dktoad1", 0f);
				base.StartAction();
			}
		}
	}

	public void DetectSecondCardRight()
	{
		MthCardGroupAdd mthCardGroupAdd = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		int nbZero = 0;
		mthCardGroupAdd.CountCard(ref nbZero, this.m_CardZero, false);
		// Same test as the right side of DetectFirstCard, used once the left side is already done.
		if (nbZero == 1 || mthCardGroupAdd.m_LEqtGroupElt.Count == this.m_NbCardsRight + 1)
		{
			this.Clear();
			this.m_SecondCardOK = true;
		}
	}

	public void DetectSecondCardLeft()
	{
		MthCardGroupAdd mthCardGroupAdd = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
		int nbZero = 0;
		mthCardGroupAdd.CountCard(ref nbZero, this.m_CardZero, false);
		if (nbZero == 1 || mthCardGroupAdd.m_LEqtGroupElt.Count == 3)
		{
			this.Clear();
			this.m_SecondCardOK = true;
		}
	}

	public void DetectHasUndo()
	{
		MthCardGroupAdd mthCardGroupAdd = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		// Dropping below three right-side elements is taken as the error being undone, which
		// re-arms error detection.
		if (mthCardGroupAdd.m_LEqtGroupElt.Count < 3)
		{
			this.Clear();
			this.m_HasDoneTheClassicError = false;
		}
	}

	public void DetectClassicError()
	{
		MthCardGroupAdd mthCardGroupAdd = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		// The error pattern is at least three elements on the right while no non-automatic rule is
		// pending.
		if (mthCardGroupAdd.m_LEqtGroupElt.Count >= 3 && RlRuleMgr.m_Inst.m_NonAutoRule == null)
		{
			// The message needs the pattern to have lasted over one second; if it was first seen
			// at time 10.0, it shows from the first frame after 11.0.
			if (this.m_ClassicErrorStartTime >= 0f && Time.time > this.m_ClassicErrorStartTime + 1f)
			{
				base.AddText("MthTutoDeckToAdd.Error", new Vector2(400f, 70f), -6f, FontMgr.Type.Tuto, 3, 0f, false);
				base.AddArrow(new Vector2(724f, 70f), "Images/Fx/Arrows/fl01NE", 0f);
				base.StartAction();
				this.m_HasDoneTheClassicError = true;
			}
			else if (this.m_ClassicErrorStartTime < 0f)
			{
				// The first frame with the pattern only starts the timer; the timer is not reset
				// when the pattern goes away.
				this.m_ClassicErrorStartTime = Time.time;
			}
		}
	}

	public override void DoUndo()
	{
		// An explicit undo clears the error message and returns to watching for the error.
		this.Clear();
		this.m_HasDoneTheClassicError = false;
	}

	public override bool DoAction()
	{
		// Only one stage runs per frame, chosen by the flags in the order first card, second card,
		// error shown, then error watch.
		if (!this.m_FirstCardLeftOK && !this.m_FirstCardRightOK)
		{
			this.DetectFirstCard();
		}
		else if (!this.m_SecondCardOK)
		{
			if (this.m_FirstCardLeftOK)
			{
				this.DetectSecondCardRight();
			}
			else
			{
				this.DetectSecondCardLeft();
			}
		}
		else if (this.m_HasDoneTheClassicError)
		{
			this.DetectHasUndo();
		}
		else
		{
			this.DetectClassicError();
		}
		return true;
	}

	private MthCardEltNum m_CardZero;

	private bool m_FirstCardLeftOK;

	private bool m_FirstCardRightOK;

	private bool m_SecondCardOK;

	private bool m_HasDoneTheClassicError;

	private int m_NbCardsRight;

	private float m_ClassicErrorStartTime = -1f;
}
