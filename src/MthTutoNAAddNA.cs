/*
 * Guides the player with an animated hand through one move on the equation line: find two
 * multiplication groups on the same side that each pair a number card with an "x" card, point at
 * the first, drag it onto the second, then fade out. FindCardsForAction fills m_CardFound and
 * m_OtherCardFound, which the position helpers read when each phase starts. DoAction runs a state
 * machine that creates one animation per phase, ends it once its DoAction returns false and starts
 * the next; OnGUI draws the animation matching m_State.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MthTutoNAAddNA : MthTutoControl
{
	private enum State
	{
		Intro,
		PointAndMove,
		DragAndMove,
		FadeOut,
		InGame,
	}
	
	private State m_State;
	
	private MthTuto2MoveHandAnim	m_Tuto2MovePointingHand;
	private MthTuto2MoveHandAnim	m_Tuto2MoveDraggingHand;
	private MthTuto2FadePointingAnim m_Tuto2FadeHand;

	private MthCardBase 			m_CardFound = null;
	private MthCardBase 			m_OtherCardFound = null;
	/// <summary>
	/// Once a match sets it, later searches in the same FindCardsForAction call accept only that
	/// same string; FindCardsForAction empties it before searching.
	/// </summary>
	private string 					m_WantedStrValue = string.Empty;
	
	
	override protected void SetRules(bool _enabled)
	{
		RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("TurnInMult", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToBubble", _enabled);
	}

	/// <summary>
	/// Returns the number card's m_Parent, not the card itself; FindCardPair casts that back to
	/// MthCardGroupMult to exclude it on the next search. Example: groups [3, x] and [5, x] yield
	/// the first group, then the second once the first is excluded.
	/// </summary>
	MthCardBase FindGrpMultWithFactor(List<MthCardGroupMult> _mcgmList, MthCardGroupMult _otherMcgm)	
	{
		foreach(MthCardGroupMult mcgm in _mcgmList)
		{
			if (mcgm == _otherMcgm)
				continue;
		
			MthCardEltNum eltNum = null;
			MthCardEltStr eltStr = null;
			if (mcgm.m_LEqtGroupElt.Count != 2)
				continue;
			
			MthCardBase c1 = mcgm.m_LEqtGroupElt[0].m_Value;
			MthCardBase c2 = mcgm.m_LEqtGroupElt[1].m_Value;
			
			// Only groups with exactly one number card and one non-number card get past this; two
			// numbers, two strings or no number are skipped.
			if (c1 is MthCardEltNum && c2 is MthCardEltNum || c1 is MthCardEltStr && c2 is MthCardEltStr || (!(c1 is MthCardEltNum) && !(c2 is MthCardEltNum)))	
				continue;	

			foreach(MthCardGroupBase.EqtGroupElt	elt in mcgm.m_LEqtGroupElt)
			{
				// Cards parented to a deck group are ignored here, so they supply neither the
				// number nor the string.
				if (elt.m_Value.m_Parent is MthCardGroupDeck)
					continue;
				
				MthCardEltNum num = elt.m_Value as MthCardEltNum;
				if (num != null)
					eltNum = num;
				else
					eltStr = elt.m_Value as MthCardEltStr;	
			}
				
			if (eltNum != null && eltStr != null && eltStr.m_StrValue == "x")
			{
				if (m_WantedStrValue == string.Empty || eltStr.m_StrValue == m_WantedStrValue)
				{
					m_WantedStrValue = eltStr.m_StrValue;
					return eltNum.m_Parent;
				}
			}
		}
		return null;
	}

	bool FindCardPair(List<MthCardGroupMult> _mcgmList)
	{
		// Null excludes nothing on the first search; the second excludes the group just found, so
		// the two results are distinct groups. If only the first search succeeds, false is
		// returned while m_CardFound keeps that result.
		m_CardFound = FindGrpMultWithFactor(_mcgmList, null);
		
		if (m_CardFound != null)
		{
			m_OtherCardFound = FindGrpMultWithFactor(_mcgmList, m_CardFound as MthCardGroupMult);
			if (m_OtherCardFound != null)
				return true;
		}
		
		return false;

	}

	override protected bool FindCardsForAction()
	{
		List<MthCardGroupMult>	lcgm = new List<MthCardGroupMult>();
		m_WantedStrValue = string.Empty;
		
		(MthLevelInst.m_Instance.GetEqtLine().m_LeftSide as MthCardGroupAdd).GetLGpMult(ref lcgm);
		bool found = FindCardPair(lcgm);
		
		if (!found)
		{
			lcgm.Clear();
			(MthLevelInst.m_Instance.GetEqtLine().m_RightSide as MthCardGroupAdd).GetLGpMult(ref lcgm);
			found = FindCardPair(lcgm);			
		}
		return found;
	}
	private Vector2 GetCardPosStart()
	{
		return m_CardFound.GetGlobalPos();
	}
	
	private Vector2 GetCardPosEnd()
	{
		return m_OtherCardFound.GetGlobalPos();
	}


	override public void StartAction()
	{
		base.StartAction();
		
		if (m_CanDoAction)
		{
			m_State = State.Intro;
		}
		else
		{
			m_State = State.InGame; // or at least be without tutorial hand
		}
	}
	
	private void StartPointAndMoveHand()
	{
		m_State = State.PointAndMove;
		m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
		// Start and end are both the first group's position, so the pointing hand stays on it
		// rather than travelling.
		SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetCardPosStart(), GetCardPosStart());
		m_Tuto2MovePointingHand.StartAction();
		
		m_Type = Type.InGameInfo;
		
	}

	private void StartDraggingHand()
	{
		m_State = State.DragAndMove;
		m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
		MthCardGroupMult cardGrp = m_CardFound as MthCardGroupMult;
		// The drag shows the texture of the group's first element, which may be the number or the
		// "x" card.
		MthCardBase card = cardGrp.m_LEqtGroupElt[0].m_Value;

		SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd(), card.m_Tex);
		m_Tuto2MoveDraggingHand.StartAction();
	}

	private void StartFade()
	{
		m_State = State.FadeOut;
		m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
		m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
		m_Tuto2FadeHand.m_StartPos = GetCardPosEnd();
		
		m_Tuto2FadeHand.StartAction();
	}
	override protected void SetInGameMode()
	{
		base.SetInGameMode();
		
		m_State = State.InGame;
	}
	
	override protected void AbortAll()
	{
		// In Intro the method returns without ending anything or changing state, so the intro
		// delay keeps counting.
		if (m_State == State.Intro)
		 	return;
			
		base.AbortAll();
		
		if (m_Tuto2FadeHand != null)
		{
			m_Tuto2FadeHand.EndAction();
		}

		if (m_Tuto2MovePointingHand!= null)
		{
			m_Tuto2MovePointingHand.EndAction();
		}
		
		if (m_Tuto2MoveDraggingHand != null)
		{
			m_Tuto2MoveDraggingHand.EndAction();
		}

		m_State = State.InGame;
	}


	override public bool DoAction()
	{
		if (!base.DoAction())
			return false;
		
		if (m_State != State.Intro)
			m_CanDoAction = ComputeCanDoAction();
		
		switch (m_State)
		{
			case State.Intro:
			{
				if (Time.time > m_StartTime + m_DelayIntro)
				{
					StartPointAndMoveHand();
					
				}
					
				break;
			}
			case State.PointAndMove:
			{
				if (! m_Tuto2MovePointingHand.DoAction())
				{
					m_Tuto2MovePointingHand.EndAction();				
					m_Tuto2MovePointingHand = null;
					StartDraggingHand();
				}
				
				break;
			}
			case State.DragAndMove:
			{
				if (! m_Tuto2MoveDraggingHand.DoAction())
				{
					m_Tuto2MoveDraggingHand.EndAction();				
					m_Tuto2MoveDraggingHand = null;
					StartFade();
				}
				break;
			}
			case State.FadeOut:
			{
				if (! m_Tuto2FadeHand.DoAction())
				{
					m_Tuto2FadeHand.EndAction();
					m_Tuto2FadeHand = null;
					
					SetInGameMode();
				}
				break;
			}
			case State.InGame:
			{
				// m_StartTime restarts whether or not the hint replays, so an impossible move is
				// rechecked once per m_DelayBeforeNextAction.
				if (Time.time > m_StartTime + m_DelayBeforeNextAction)
				{
					m_StartTime = Time.time;
					if (m_CanDoAction)
					{
						StartPointAndMoveHand(); // no delay here
					}
				}
				
				break;
			}
		}
		return true;
	}

	public override bool OnGUI()
	{
		base.OnGUI();
		
		switch (m_State)
		{
			case State.PointAndMove:
				m_Tuto2MovePointingHand.OnGUI();
				break;
			case State.DragAndMove:
				m_Tuto2MoveDraggingHand.OnGUI();
				break;
			case State.FadeOut:
				m_Tuto2FadeHand.OnGUI();
				break;
		}
		
		return true;
	}
	
}
