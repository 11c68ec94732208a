/*
 * Walks the player through swiping down on a 1 beside an x card and then choosing a card, keeping
 * the step's game rules off while the hand can be shown. Two states drive it. m_State tracks the
 * hand animation through Intro, MoveToPos, SwipeDown or TapAtPos, FadeHand and InGame. m_SeqState
 * tracks which gesture is due, and ComputeSequenceState moves it from the create rule's state.
 * Each frame DoAction passes the base interrupt check, recomputes m_CanDoAction, syncs the rules
 * and advances the current animation, and at the end of the swipe animation it fires the rule with
 * a synthetic drag-end event and queues a group rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MthTutoCreateAOnA : MthTutoControl
{
	private enum State
	{
		Intro,
		MoveToPos,
		SwipeDown,
		TapAtPos,
		FadeHand,
		InGame
	}

	private enum SequenceState
	{
		SwipeDown,
		SelectCard
	}

	/// <summary>
	/// Starts at Intro, the first enum value.
	/// </summary>
	private MthTutoCreateAOnA.State m_State;

	private MthTutoCreateAOnA.SequenceState m_SeqState = MthTutoCreateAOnA.SequenceState.SwipeDown;

	private MthTuto2MoveHandAnim m_Tuto2MovePointingHand;

	private MthTuto2MoveHandAnim m_Tuto2MoveDraggingHand;

	private MthTuto2ClickHandAnim m_Tuto2TapHand;

	private MthTuto2FadePointingAnim m_Tuto2FadeHand;

	private MthCardBase m_CardXSelect;

	private MthCardBase m_CardXSwipe;

	private MthCardBase m_Card3Found;

	private MthCardBase m_CardOne;

	/// <summary>
	/// Mirrors the flag of the last SetRules call, so CheckRulesActivation switches the rules only
	/// on a change.
	/// </summary>
	private bool m_AreRulesActive;

	public bool m_OneIsOnRight = true;

	/// <summary>
	/// True from the end of the swipe animation until the queued delegate rebuilds the group.
	/// FindCardsForAction treats the step as runnable during that time.
	/// </summary>
	private bool m_IsInCreateAOnAAnim = false;

	protected override void SetRules(bool _enabled)
	{
		// Records the flag, then applies it to each named rule in turn.
		this.m_AreRulesActive = _enabled;
		RlRuleMgr.m_Inst.SetRuleAttribute("Appears1", _enabled, false);
		RlRuleMgr.m_Inst.SetRuleAttribute("Kill1", _enabled, false);
		RlRuleMgr.m_Inst.SetRuleAttribute("TurnInMult", _enabled, false);
		RlRuleMgr.m_Inst.SetRuleAttribute("MoveInMult", _enabled, false);
		RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled, false);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToAdd", _enabled, false);
		RlRuleMgr.m_Inst.SetRuleAttribute("MoveInBoard", _enabled, false);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToAdd", _enabled, false);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToMult", _enabled, false);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToDiv", _enabled, false);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToBubble", _enabled, false);
	}

	/// <summary>
	/// Needs exactly two x cards. Among them, the last one whose parent multiplication group holds
	/// any positive element becomes the swipe card. Every numeric element of that group must then
	/// equal 1, and the first such element becomes the card to swipe from.
	/// </summary>
	private bool FindCardForSwipeDown()
	{
		List<MthCardBase> lCardX = MthLevelFunc.FindAllX();
		if (lCardX.Count != 2)
		{
			return false;
		}
		MthCardBase cardXSwipe = null;
		foreach (MthCardBase cardX in lCardX)
		{
			bool positivFound = false;
			MthCardGroupMult mthCardGroupMult = cardX.m_Parent as MthCardGroupMult;
			if (mthCardGroupMult != null)
			{
				// This inner loop stops at the first positive element, but the outer loop still
				// checks the other x card, which can replace an earlier match.
				for (int i = 0; i < mthCardGroupMult.m_LEqtGroupElt.Count && !positivFound; i++)
				{
					if (mthCardGroupMult.m_LEqtGroupElt[i].m_Positiv)
					{
						cardXSwipe = cardX;
						positivFound = true;
					}
				}
			}
		}
		if (cardXSwipe != null)
		{
			this.m_CardXSwipe = cardXSwipe;
			MthCardGroupMult swipeGroupMult = this.m_CardXSwipe.m_Parent as MthCardGroupMult;
			if (swipeGroupMult != null)
			{
				int eltIndex = 0;
				bool oneFound = false;
				foreach (MthCardGroupBase.EqtGroupElt elt in swipeGroupMult.m_LEqtGroupElt)
				{
					MthCardEltNum mthCardEltNum = elt.m_Value as MthCardEltNum;
					if (mthCardEltNum != null)
					{
						if (mthCardEltNum.m_Value != 1f)
						{
							return false;
						}
						if (!oneFound)
						{
							oneFound = true;
							// Any element before the 1 puts it on the right: index 0 gives false,
							// and index 1 or more gives true.
							this.m_OneIsOnRight = (eltIndex > 0);
							this.m_CardOne = mthCardEltNum;
						}
					}
					eltIndex++;
				}
				return oneFound;
			}
		}
		return false;
	}

	private void CheckRulesActivation()
	{
		// Rules go on when the tutorial cannot act and off when it can. Nothing is called when
		// they already match.
		if (!this.m_CanDoAction && !this.m_AreRulesActive)
		{
			this.SetRules(true);
		}
		else if (this.m_CanDoAction && this.m_AreRulesActive)
		{
			this.SetRules(false);
		}
	}

	/// <summary>
	/// Needs exactly two x cards. The one in a two-element multiplication group is the card to
	/// select, and the one in a three-element group is the swipe card. The fields are not cleared
	/// first, so a match from an earlier call stays set.
	/// </summary>
	private bool FindCardSelect()
	{
		List<MthCardBase> lCardX = MthLevelFunc.FindAllX();
		if (lCardX.Count != 2)
		{
			return false;
		}
		foreach (MthCardBase cardX in lCardX)
		{
			MthCardGroupMult mthCardGroupMult = cardX.m_Parent as MthCardGroupMult;
			if (mthCardGroupMult != null)
			{
				if (mthCardGroupMult.m_LEqtGroupElt.Count == 2)
				{
					this.m_CardXSelect = cardX;
				}
				else if (mthCardGroupMult.m_LEqtGroupElt.Count == 3)
				{
					this.m_CardXSwipe = cardX;
				}
			}
		}
		if (this.m_CardXSelect == null)
		{
			return false;
		}
		MthCardGroupMult selectGroupMult = this.m_CardXSelect.m_Parent as MthCardGroupMult;
		if (selectGroupMult != null)
		{
			foreach (MthCardGroupBase.EqtGroupElt elt in selectGroupMult.m_LEqtGroupElt)
			{
				MthCardEltNum mthCardEltNum = elt.m_Value as MthCardEltNum;
				// The target is the first numeric element of the select group that is not positive
				// and equals 2.
				if (mthCardEltNum != null && !elt.m_Positiv && mthCardEltNum.m_Value == 2f)
				{
					this.m_Card3Found = mthCardEltNum;
					return true;
				}
			}
		}
		return false;
	}

	protected override bool FindCardsForAction()
	{
		// Besides deciding the result, these searches store the cards that later set the hand
		// positions.
		switch (this.m_SeqState)
		{
		case MthTutoCreateAOnA.SequenceState.SwipeDown:
			// While the rebuild is pending, or the rule already waits for a card choice, no card
			// search is needed.
			if (this.m_IsInCreateAOnAAnim)
				return true;
			if (this.IsCreateAOnAActive())
			{
				return true;
			}
			if (!this.FindCardForSwipeDown())
			{
				return false;
			}
			break;
		case MthTutoCreateAOnA.SequenceState.SelectCard:
			if (!this.FindCardSelect())
			{
				return false;
			}
			break;
		default:
			return false;
		}
		return true;
	}

	public override void StartAction()
	{
		base.StartAction();
		// Only a runnable step shows the intro. Otherwise the step waits in InGame for a later
		// check.
		if (this.m_CanDoAction)
		{
			this.m_State = MthTutoCreateAOnA.State.Intro;
			return;
		}
		this.m_State = MthTutoCreateAOnA.State.InGame;
	}

	private Vector2 GetTapHandPos()
	{
		// Searches again only when no card is known. If that search fails, the deck card at index
		// 1 is used.
		if (this.m_Card3Found == null && !this.FindCardSelect())
		{
			this.m_Card3Found = MthLevelInst.m_Instance.m_CardGroupDeck.Get(1);
		}
		Vector2 globalSize = this.m_Card3Found.GetGlobalSize();
		// Offsets the point by a third of the card size up and left: a 90 by 120 card at (300,
		// 400) gives (270.03, 360.04).
		return this.m_Card3Found.GetGlobalPos() - new Vector2(globalSize.x * 0.333f, globalSize.y * 0.333f);
	}

	private Vector2 GetHandMoveToPos()
	{
		switch (this.m_SeqState)
		{
		case MthTutoCreateAOnA.SequenceState.SwipeDown:
			return this.GetSwipeDownStartPos();
		case MthTutoCreateAOnA.SequenceState.SelectCard:
			return this.GetTapHandPos();
		default:
			return this.GetTapHandPos();
		}
	}

	private Vector2 GetSwipeDownStartPos()
	{
		if (this.m_CardOne != null)
		{
			Vector2 result = new Vector2(this.m_CardOne.m_WG2.x, this.m_CardOne.m_WG2.y);
			// The swipe starts half a card above the 1 card's top-left corner, which is 50 units
			// up for a card size of 100.
			result.y -= PrefMgr.m_CardSize * 0.5f;
			return result;
		}
		Vector2 globalSize = this.m_CardXSwipe.GetGlobalSize();
		// Without a 1 card, the swipe starts 80 percent of the way across the x card's width.
		return this.m_CardXSwipe.GetGlobalPos() + new Vector2(globalSize.x * 0.8f, 0f);
	}

	private Vector2 GetSwipeDownEndPos()
	{
		Vector2 endPos = this.GetSwipeDownStartPos();
		// The swipe runs 1.2 card sizes downward, 120 units for a card size of 100.
		endPos.y += PrefMgr.m_CardSize * 1.2f;
		return endPos;
	}

	private bool IsCreateAOnAActive()
	{
		// Both ComputeSequenceState and StartSwipeDown check this to choose between the swipe and
		// the card choice.
		return RlToolMgr.m_Inst.m_ToolNormal.m_RuleCreateAOnA.m_State == RlRuleCreateAOnA.State.ChooseTheCard;
	}

	private void ComputeSequenceState()
	{
		// Moves to SelectCard once the rule waits for a card choice. It moves back to SwipeDown
		// when the rule stops waiting, clearing m_CanDoAction so that no hand starts on that tick.
		MthTutoCreateAOnA.SequenceState seqState = this.m_SeqState;
		switch (this.m_SeqState)
		{
		case MthTutoCreateAOnA.SequenceState.SwipeDown:
			if (this.IsCreateAOnAActive())
			{
				seqState = MthTutoCreateAOnA.SequenceState.SelectCard;
			}
			break;
		case MthTutoCreateAOnA.SequenceState.SelectCard:
			if (!this.IsCreateAOnAActive())
			{
				this.m_CanDoAction = false;
				seqState = MthTutoCreateAOnA.SequenceState.SwipeDown;
			}
			break;
		}
		if (this.m_SeqState != seqState)
		{
			this.m_SeqState = seqState;
			// A change of gesture sets the intro delay to 0.5 seconds; otherwise the delay goes
			// back to 2 seconds.
			this.m_DelayIntro = 0.5f;
		}
		else
		{
			this.m_DelayIntro = 2f;
		}
	}

	private void StartMoveToPos()
	{
		this.m_State = MthTutoCreateAOnA.State.MoveToPos;
		this.m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
		// Start and end are the same point, so the pointing hand appears at the target for the
		// move-to-card timing without travelling.
		this.SetMoveToCardParams(ref this.m_Tuto2MovePointingHand, this.GetHandMoveToPos(), this.GetHandMoveToPos());
		this.m_Tuto2MovePointingHand.StartAction();
		this.m_Type = MthTutoBase.Type.InGameInfo;
	}

	private void StartNextHandAction()
	{
		switch (this.m_SeqState)
		{
		case MthTutoCreateAOnA.SequenceState.SwipeDown:
			this.StartSwipeDown();
			break;
		case MthTutoCreateAOnA.SequenceState.SelectCard:
			this.StartTappingAtPos();
			break;
		}
	}

	private void CreateAOnA()
	{
		// Fills in the rule's group and card, then passes it a drag-end event from the 1 card's
		// top-left corner straight down by the card's height, so the rule runs as if the player
		// had swiped. Does nothing unless a 1 card sits in a multiplication group.
		RlRuleCreateAOnA ruleCreateAOnA = MthLevelInst.m_Instance.m_RuleMgr.m_ToolMgr.m_ToolNormal.m_RuleCreateAOnA;
		if (this.m_CardOne == null)
		{
			return;
		}
		ruleCreateAOnA.m_mcgm = (this.m_CardOne.m_Parent as MthCardGroupMult);
		if (ruleCreateAOnA.m_mcgm == null)
		{
			return;
		}
		ruleCreateAOnA.m_Card = this.m_CardOne;
		MouseUtil.Evt evt = new MouseUtil.Evt();
		evt.m_MousePos = new Vector2(this.m_CardOne.m_WG2.x, this.m_CardOne.m_WG2.y + this.m_CardOne.m_WG2.height);
		evt.m_MouseStartPos = new Vector2(this.m_CardOne.m_WG2.x, this.m_CardOne.m_WG2.y);
		evt.m_Pos = GUIUtil.AdaptScreenToIpad(evt.m_MousePos);
		evt.m_RecordTime = Time.time;
		evt.m_Time = Time.time;
		evt.m_StartPos = GUIUtil.AdaptScreenToIpad(evt.m_MouseStartPos);
		evt.m_State = MouseUtil.State.Draging;
		evt.m_Type = MouseUtil.Type.DragEnd;
		ruleCreateAOnA.ExecuteDragEndWaiting(evt, this.m_CardOne);
	}

	private void StartSwipeDown()
	{
		// If the rule already waits for a card choice, the swipe is skipped and the tap starts at
		// once.
		if (this.IsCreateAOnAActive())
		{
			this.m_SeqState = MthTutoCreateAOnA.SequenceState.SelectCard;
			this.StartNextHandAction();
			return;
		}
		this.m_State = MthTutoCreateAOnA.State.SwipeDown;
		this.m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
		this.SetSwipeParams(ref this.m_Tuto2MoveDraggingHand, this.GetSwipeDownStartPos(), this.GetSwipeDownEndPos());
		this.m_Tuto2MoveDraggingHand.StartAction();
		this.m_Type = MthTutoBase.Type.InGameInfo;
	}

	private void StartTappingAtPos()
	{
		this.m_State = MthTutoCreateAOnA.State.TapAtPos;
		this.m_Tuto2TapHand = new MthTuto2ClickHandAnim();
		this.SetSimpleTapParams(ref this.m_Tuto2TapHand, this.GetTapHandPos());
		this.m_Tuto2TapHand.StartAction();
	}

	private Vector2 GetFadeHandPos()
	{
		switch (this.m_SeqState)
		{
		case MthTutoCreateAOnA.SequenceState.SwipeDown:
			return this.GetSwipeDownEndPos();
		case MthTutoCreateAOnA.SequenceState.SelectCard:
			return this.GetTapHandPos();
		default:
			return this.GetTapHandPos();
		}
	}

	private void StartFade()
	{
		this.m_State = MthTutoCreateAOnA.State.FadeHand;
		this.m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
		this.m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 1f;
		this.m_Tuto2FadeHand.m_StartPos = this.GetFadeHandPos();
		this.m_Tuto2FadeHand.StartAction();
	}

	protected override void SetInGameMode()
	{
		base.SetInGameMode();
		this.m_State = MthTutoCreateAOnA.State.InGame;
	}

	protected override void AbortAll()
	{
		// A key press during the intro cancels nothing here. The base DoAction still returns
		// false, so the rest of that frame's work is skipped.
		if (this.m_State == MthTutoCreateAOnA.State.Intro)
		{
			return;
		}
		base.AbortAll();
		// Cleared so that GetTapHandPos searches for the target card again.
		this.m_Card3Found = null;
		if (this.m_Tuto2FadeHand != null)
		{
			this.m_Tuto2FadeHand.EndAction();
		}
		if (this.m_Tuto2MovePointingHand != null)
		{
			// Every hand animation still held is ended, whichever state was active.
			this.m_Tuto2MovePointingHand.EndAction();
		}
		if (this.m_Tuto2MoveDraggingHand != null)
		{
			this.m_Tuto2MoveDraggingHand.EndAction();
		}
		if (this.m_Tuto2TapHand != null)
		{
			this.m_Tuto2TapHand.EndAction();
		}
		this.m_State = MthTutoCreateAOnA.State.InGame;
	}

	public override bool DoAction()
	{
		if (!base.DoAction())
		{
			return false;
		}
		if (this.m_State != MthTutoCreateAOnA.State.Intro)
		{
			// During the intro, the value set by StartAction is kept.
			this.m_CanDoAction = this.ComputeCanDoAction();
		}
		this.CheckRulesActivation();
		switch (this.m_State)
		{
		case MthTutoCreateAOnA.State.Intro:
			if (Time.time > this.m_StartTime + this.m_DelayIntro)
			{
				this.StartMoveToPos();
			}
			break;
		case MthTutoCreateAOnA.State.MoveToPos:
			if (this.m_Tuto2MovePointingHand != null && !this.m_Tuto2MovePointingHand.DoAction())
			{
				this.m_Tuto2MovePointingHand.EndAction();
				this.m_Tuto2MovePointingHand = null;
				this.StartNextHandAction();
			}
			break;
		case MthTutoCreateAOnA.State.SwipeDown:
			if (this.m_Tuto2MoveDraggingHand != null && !this.m_Tuto2MoveDraggingHand.DoAction())
			{
				this.m_Tuto2MoveDraggingHand.EndAction();
				this.m_Tuto2MoveDraggingHand = null;
				// When the swipe ends, the rebuild is marked as pending, the hand fades and the
				// rule fires. Then a series is queued: a 0.8 second wait, the disappearance of the
				// swipe group's hole cards, and the rebuild.
				this.m_IsInCreateAOnAAnim = true;
				this.StartFade();
				this.CreateAOnA();
				MthLevelInst.m_Instance.m_RuleMgr.SetNonAutoMode(null);
				ActionSerie actionSerie = new ActionSerie();
				actionSerie.AddAction(new ActionWait(0.8f));
				List<MthCardBase> lHole = new List<MthCardBase>();
				// Hole cards are collected now, before the wait, from the swipe card's parent
				// group.
				MthCardGroupBase swipeGroup = (MthCardGroupBase)this.m_CardXSwipe.m_Parent;
				for (int i = 0; i < swipeGroup.m_LEqtGroupElt.Count; i++)
				{
					if (swipeGroup.m_LEqtGroupElt[i].m_Value is MthCardHole)
					{
						lHole.Add(swipeGroup.m_LEqtGroupElt[i].m_Value);
					}
				}
				ActionDelegate actionDelegate = new ActionDelegate();
				actionDelegate.StartActionEvent += delegate
				{
					// Runs when the series reaches it, after the wait and the disappearances, and
					// reads the parent group's position at that moment.
					Vector2 groupPos = new Vector2(this.m_CardXSwipe.m_Parent.m_WG2.x, this.m_CardXSwipe.m_Parent.m_WG2.y);
					MthCardGroupMult newGroupMult = new MthCardGroupMult();
					this.m_CardXSwipe.m_Parent.m_Parent.ReplaceChild(this.m_CardXSwipe.m_Parent, newGroupMult);
					// The new group holds the x card and a new 1 card, with the 1 on the same side
					// as before.
					if (this.m_OneIsOnRight)
					{
						newGroupMult.Add(this.m_CardXSwipe, true, false);
						newGroupMult.Add(new MthCardEltNum(1f, RlRuleMgr.PreferedCardType));
					}
					else
					{
						newGroupMult.Add(new MthCardEltNum(1f, RlRuleMgr.PreferedCardType));
						newGroupMult.Add(this.m_CardXSwipe, true, false);
					}
					// Local and global positions both take the old group's position, so the new
					// group appears in the same place.
					float coord = groupPos.x;
					newGroupMult.m_WL2.x = coord;
					newGroupMult.m_WG2.x = coord;
					coord = groupPos.y;
					newGroupMult.m_WL2.y = coord;
					newGroupMult.m_WG2.y = coord;
					this.m_IsInCreateAOnAAnim = false;
				};
				ActionParallel actionParallel = new ActionParallel();
				ActionDelegate emptyDelegate = new ActionDelegate();
				// A no-op delegate runs beside the disappearance animations.
				emptyDelegate.StartActionEvent += new ActionDelegate.VoidDelegate(MthTutoCreateAOnA.DoNothingIfOldReferenceEvent);
				for (int j = 0; j < lHole.Count; j++)
				{
					actionParallel.AddAction(new ActionAnimCardDisapear(lHole[j]));
				}
				actionParallel.AddAction(emptyDelegate);
				actionSerie.AddAction(actionParallel);
				actionSerie.AddAction(actionDelegate);
				MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Add(actionSerie);
			}
			break;
		case MthTutoCreateAOnA.State.TapAtPos:
			if (this.m_Tuto2TapHand != null && !this.m_Tuto2TapHand.DoAction())
			{
				this.m_Tuto2TapHand.EndAction();
				this.m_Tuto2TapHand = null;
				this.StartFade();
			}
			break;
		case MthTutoCreateAOnA.State.FadeHand:
			if (this.m_Tuto2FadeHand != null && !this.m_Tuto2FadeHand.DoAction())
			{
				this.m_Tuto2FadeHand.EndAction();
				this.m_Tuto2FadeHand = null;
				this.SetInGameMode();
			}
			break;
		case MthTutoCreateAOnA.State.InGame:
			// Once m_DelayBeforeNextAction has passed since the last start, the gesture is checked
			// again and, if the step can still act, the hand is shown again. With the 1 second
			// default this happens once per second.
			if (Time.time > this.m_StartTime + this.m_DelayBeforeNextAction)
			{
				this.ComputeSequenceState();
				this.m_StartTime = Time.time;
				if (this.m_CanDoAction)
				{
					this.StartMoveToPos();
				}
			}
			break;
		}
		return true;
	}

	public override bool OnGUI()
	{
		// Only the animation for the current state is drawn.
		base.OnGUI();
		switch (this.m_State)
		{
		case MthTutoCreateAOnA.State.MoveToPos:
			if (this.m_Tuto2MovePointingHand != null)
			{
				this.m_Tuto2MovePointingHand.OnGUI();
			}
			break;
		case MthTutoCreateAOnA.State.TapAtPos:
			if (this.m_Tuto2TapHand != null)
			{
				this.m_Tuto2TapHand.OnGUI();
			}
			break;
		case MthTutoCreateAOnA.State.SwipeDown:
			if (this.m_Tuto2MoveDraggingHand != null)
			{
				this.m_Tuto2MoveDraggingHand.OnGUI();
			}
			break;
		case MthTutoCreateAOnA.State.FadeHand:
			if (this.m_Tuto2FadeHand != null)
			{
				this.m_Tuto2FadeHand.OnGUI();
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Static no-op used as a delegate handler.
	/// </summary>
	private static void DoNothingIfOldReferenceEvent()
	{
	}
}
