using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial that points a hand at the reference number card on the left side, double-taps it, fades
/// the hand out, then repeats while the action stays possible.
/// </summary>
public class MthTutoSplitN : MthTutoControl {
	private enum State : int {
		Intro=0,
		PointAndMove,
		DoubleTap,
		FadeOut,
		InGame
	}

	private State						m_State;
	private MthTuto2MoveHandAnim		m_Tuto2MovePointingHand;
	private MthTuto2ClickHandAnim	m_Tuto2DbleTapHand;
	private MthTuto2FadePointingAnim m_Tuto2FadeHand;

	// Vars for FindCardsForAction
	private MthCardBase m_CardFound;
	private MthCardEltNum m_CardRef;

	public MthTutoSplitN() {
		// Reference card searched for on the left side: a number card of value 6 in the preferred
		// card type.
		m_CardRef = new MthCardEltNum(6.0f, RlRuleMgr.PreferedCardType);
	}
	protected override void SetRules(bool _enabled) {
		RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide",_enabled);
	}

	// Check if we have the reference number card on the left side else return false
	protected override bool FindCardsForAction() {
		List<MthCardBase> cards = new List<MthCardBase>();
		((MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide).CountCard(cards, m_CardRef);
		if (cards.Count == 0) {
			return false;
		}
		// Only the first matching card is used; later positions are all taken from this card.
		m_CardFound = cards[0];
		return true;
	}

	// Could be overloaded if we have want the hand to start at a specific position
	protected override Vector2 GetHandStartPos() {
		return GetCardPos();
	}

	private Vector2 GetCardPos() {
		Vector2 size = m_CardFound.GetGlobalSize();
		// Aims at the vertical centre minus half the height, so the hand points at the card's top
		// edge rather than its middle.
		return m_CardFound.GetGlobalPos() - new Vector2(0, size.y / 2);
	}

	// Start the action
	public override void StartAction() {
		base.StartAction();

		if (m_CanDoAction) {
			m_State = State.Intro;
		}else {
			m_State = State.InGame;
		}
	}
	private void StartPointAndMoveHand() {
		m_State = State.PointAndMove;

		m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
		// Start and target are the same point, so the move phase animates in place on the card.
		SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), GetCardPos());
		m_Tuto2MovePointingHand.StartAction();

		// Exit the 'start of level mode' and allow card Movement
		m_Type = Type.InGameInfo;
	}
	private void StartDoubleTap() {
		m_State = State.DoubleTap;

		m_Tuto2DbleTapHand = new MthTuto2ClickHandAnim();
		SetDoubleTapParams(ref m_Tuto2DbleTapHand, GetCardPos());
		m_Tuto2DbleTapHand.StartAction();
	}
	private void StartFade() {
		m_State = State.FadeOut;

		m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
		m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
		m_Tuto2FadeHand.m_StartPos = GetCardPos();

		m_Tuto2FadeHand.StartAction();
	}
	protected override void SetInGameMode() {
		base.SetInGameMode();
		m_State = State.InGame;
	}
	protected override void AbortAll() {
		// Nothing has been created during the intro, so there is no hand to end and the state is
		// kept.
		if (m_State == State.Intro) {
			return;
		}

		base.AbortAll();
		if (m_Tuto2FadeHand != null) {
			m_Tuto2FadeHand.EndAction();
		}
		if (m_Tuto2MovePointingHand != null) {
			m_Tuto2MovePointingHand.EndAction();
		}
		if (m_Tuto2DbleTapHand != null) {
			m_Tuto2DbleTapHand.EndAction();
		}
		m_State = State.InGame;
	}

	// Do the action. This method doesn't have to be overriden
	public override bool DoAction() {
		if (!base.DoAction()) {
			return false;
		}

		// Check once more if we can do the action, we never know... the player could have been quick with his mouse !
		if (m_State != State.Intro) {
			// Not recomputed during the intro, so the check made by StartAction holds until the
			// first hand appears.
			m_CanDoAction = ComputeCanDoAction();
		}

		// Information Mode State machine
		switch (m_State) {
		case State.Intro:
			// Wait some time then move hand that double taps on a twice attribute
			if (Time.time > m_StartTime + m_DelayIntro) {
				StartPointAndMoveHand();
			}
			break;
		case State.PointAndMove:
			// Each hand anim returns false when finished; it is ended and dropped before the next
			// one starts, so at most one is non-null at a time.
			if (!m_Tuto2MovePointingHand.DoAction()) {
				m_Tuto2MovePointingHand.EndAction();
				m_Tuto2MovePointingHand = null;
				StartDoubleTap();
			}
			break;
		case State.DoubleTap:
			if (!m_Tuto2DbleTapHand.DoAction()) {
				m_Tuto2DbleTapHand.EndAction();
				m_Tuto2DbleTapHand = null;
				StartFade();
			}
			break;
		case State.FadeOut:
			if (!m_Tuto2FadeHand.DoAction()) {
				m_Tuto2FadeHand.EndAction();
				m_Tuto2FadeHand = null;
				SetInGameMode();
			}
			break;
		case State.InGame:
			// If we haven't dig our attribute OR if the player is playing, wait a certain time and then restart from begin
			// Otherwise the player is running... so wait until he stops playing
			if(Time.time > m_StartTime+m_DelayBeforeNextAction) {
				m_StartTime = Time.time;
				if (m_CanDoAction) {
					StartPointAndMoveHand();
				}
			}
			break;
		}
		return true;
	}

	public override bool OnGUI() {
		base.OnGUI();

		// Draw the tuto
		switch(m_State) {
		// Intro and InGame draw nothing, matching the null hand fields in those states.
		case State.PointAndMove:
			m_Tuto2MovePointingHand.OnGUI();
			break;
		case State.DoubleTap:
			m_Tuto2DbleTapHand.OnGUI();
			break;
		case State.FadeOut:
			m_Tuto2FadeHand.OnGUI();
			break;
		}
		return true;
	}
}
