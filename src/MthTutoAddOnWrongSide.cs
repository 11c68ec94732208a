/*
 * Watches the right side of the equation during a tutorial step. When the player adds a card there
 * that is neither already present nor the negation of an uncancelled card, and the card is still
 * there over a second later, it shows a hint text and arrow. StartAction takes a snapshot of the
 * right-side cards and derives the expected negations. DoAction calls DetectClassicError on each
 * call until the hint has been shown, and that method retakes the snapshot whenever the card count
 * on either side changes. DoUndo clears the hint and turns detection back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class MthTutoAddOnWrongSide : MthTutoTextArrow {
	/// <summary>
	/// Time the bad card was first seen, or -1 if none has been seen since StartAction.
	/// </summary>
	private float m_ClassicErrorStartTime = -1;
	/// <summary>
	/// Set once the hint is shown. While it is set, DoAction stops checking until DoUndo or
	/// StartAction clears it.
	/// </summary>
	bool m_HasDoneTheClassicError = false;
	/// <summary>
	/// Right-side string card values at the last snapshot.
	/// </summary>
	List<string> LLastStepCard;
	/// <summary>
	/// Negations of the right-side cards that did not cancel in pairs at the last snapshot.
	/// </summary>
	List<string> LPossibleCard;
	/// <summary>
	/// Card counts recorded by DetectClassicErrorCard. DetectClassicError compares against them to
	/// tell that a move changed either side.
	/// </summary>
	int m_NbCardOnRight= 0;
	int m_NbCardOnLeft= 0;
	
	public MthTutoAddOnWrongSide() {
	}
	
	public override void StartAction() {
		Clear();
		m_HasDoneTheClassicError = false;
		m_ClassicErrorStartTime = -1;
		// Records the card counts of both sides, which DetectClassicError needs before its first
		// comparison.
		DetectClassicErrorCard();
		LLastStepCard = StorePresentCard();
		LPossibleCard = DetectAllPossibleCard();
		base.StartAction();
	}
	
	public List<string> StorePresentCard() {
		List<string> LStorePresentCard = new List<string>();
		// The right side is assumed to be an MthCardGroupAdd, and the cast throws otherwise. Cards
		// that are not MthCardEltStr are skipped.
		MthCardGroupAdd lRightSide = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		for (int i=0; i<lRightSide.m_LEqtGroupElt.Count; i++) {
			MthCardBase cardBase = lRightSide.m_LEqtGroupElt[i].m_Value;
			if (cardBase is MthCardEltStr) {
				string cardValue = ((MthCardEltStr)cardBase).m_StrValue;
				LStorePresentCard.Add(cardValue);
			}
		}
		return LStorePresentCard;
	}
	
	public List<string> DetectAllPossibleCard() {
		List<string> LStoreTempCard = new List<string>();
		List<string> LStorePossibleCard = new List<string>();
		MthCardGroupAdd lRightSide = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		for (int i=0; i<lRightSide.m_LEqtGroupElt.Count; i++) {
			MthCardBase cardBase = lRightSide.m_LEqtGroupElt[i].m_Value;
			if (cardBase is MthCardEltStr) {
				string cardValue = ((MthCardEltStr)cardBase).m_StrValue;
				bool hasFound = false;
				// A card cancels the first stored card of opposite sign, so 2 and -2 leave
				// nothing. For the cards 2, x, -2, 3 the list ends as x, 3.
				for(int j=0; j<LStoreTempCard.Count; j++) {
					if (LStoreTempCard[j] == "-"+cardValue || cardValue == "-"+LStoreTempCard[j]) {
						LStoreTempCard.RemoveAt(j);
						hasFound = true;
						break;
					}
				}
				if (!hasFound) {
					LStoreTempCard.Add(cardValue);
				}
			}	
		}
		// Each remaining card is negated, so x, 3 becomes -x, -3: these are the cards the player
		// may add. A value that starts with '-' loses that sign, and an empty value would throw on
		// opp[0].
		for(int i=0; i<LStoreTempCard.Count; i++) {
			string opp = LStoreTempCard[i];
			if (opp[0] == '-') {
				LStorePossibleCard.Add(opp.Substring(1));				
			} else {
				LStorePossibleCard.Add("-"+opp);				
			}
		}
		return LStorePossibleCard;
	}
	
	public List<string> DetectClassicErrorCard() {
		List<string> LStoreAdd = new List<string>();
		MthCardGroupAdd lRightSide = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		MthCardGroupAdd lLeftSide = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
		m_NbCardOnRight = lRightSide.m_LEqtGroupElt.Count;
		m_NbCardOnLeft = lLeftSide.m_LEqtGroupElt.Count;
		// Left-side values are collected with any leading minus removed, so x and -3 give x and 3.
		for (int i=0; i<lLeftSide.m_LEqtGroupElt.Count; i++) {
			MthCardBase cardBase = lLeftSide.m_LEqtGroupElt[i].m_Value;
			if (cardBase is MthCardEltStr) {
				string cardValue = ((MthCardEltStr)cardBase).m_StrValue;
				if (cardValue[0] == '-') {
					cardValue = cardValue.Substring(1);
				}
				LStoreAdd.Add(cardValue);
			}
		}
		for (int i=0; i<lRightSide.m_LEqtGroupElt.Count; i++) {
			MthCardBase cardBase = lRightSide.m_LEqtGroupElt[i].m_Value;
			if (cardBase is MthCardEltStr) {
				string cardValue = ((MthCardEltStr)cardBase).m_StrValue;
				if (cardValue[0] == '-') {
					cardValue = cardValue.Substring(1);
				}
				// Removes one matching occurrence for each right-side card and ignores absent
				// values. With a right side of 5, 3, the example above leaves x.
				LStoreAdd.Remove(cardValue);
			}
		}
		return LStoreAdd;
	}
	
	public bool HasBadCardOnRightSide() {
		List<string> LStorePresentCard = StorePresentCard();
		// Removes cards already present at the snapshot, one occurrence each, then x and 0, then
		// the expected negations, so only unexpected additions remain. With snapshot 2, x, adding
		// 2 leaves 2 (bad), while adding -2 leaves nothing.
		for (int i=0; i<LLastStepCard.Count; i++) {
			LStorePresentCard.Remove(LLastStepCard[i]);
		}
		LStorePresentCard.Remove("x");
		LStorePresentCard.Remove("0");
		for (int i=0; i<LPossibleCard.Count; i++) {
			LStorePresentCard.Remove(LPossibleCard[i]);
		}
		return LStorePresentCard.Count > 0;
	}
	
	public void DetectClassicError() {		
		if (RlRuleMgr.m_Inst.m_NonAutoRule == null) {
			if (HasBadCardOnRightSide()) {
				// The hint appears only when the bad card is still present on a call more than one
				// second after it was first seen, and the first sighting just records the time.
				// This time is not reset when the card goes away.
				if (m_ClassicErrorStartTime >= 0 && Time.time > m_ClassicErrorStartTime + 1) {
					AddText("MthTutoAddOnWrongSide", new Vector2(400, 70), -6, FontMgr.Type.Tuto, 3, 0.0f);
					AddArrow(new Vector2(724, 70), "Images/Fx/Arrows/fl01NE",0.0f);
					base.StartAction();
					m_HasDoneTheClassicError = true;
				} else if (m_ClassicErrorStartTime < 0) {
					m_ClassicErrorStartTime = Time.time;
				}
			} else {
				MthCardGroupAdd lRightSide = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
				MthCardGroupAdd lLeftSide = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
				// A count change with no bad card means a move was made, so the snapshot and the
				// expected negations are rebuilt from the current right side.
				if (m_NbCardOnRight != lRightSide.m_LEqtGroupElt.Count || m_NbCardOnLeft != lLeftSide.m_LEqtGroupElt.Count) {
					LLastStepCard = StorePresentCard();
					LPossibleCard = DetectAllPossibleCard();
				}		
			}
		}
	}
	
	/// <summary>
	/// Turns detection back on. The snapshot and the first-sighting time are kept.
	/// </summary>
	public override void DoUndo() {
		Clear();
		m_HasDoneTheClassicError = false;
	}
	
	public override bool DoAction() {
		if (!m_HasDoneTheClassicError )
			DetectClassicError();
		// Returns true on every call.
		return true;
	}
}
