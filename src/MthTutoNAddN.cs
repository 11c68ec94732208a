/*
 * Shows an animated hand that points at one non-zero number card, drags it onto another non-zero
 * number card on the same side of the equation line, then fades out. FindCardsForAction stores the
 * pair in m_CardFound and m_OtherCardFound, read by the position helpers when each phase starts.
 * DoAction steps through Intro, PointAndMove, DragAndMove and FadeOut, creating one animation per
 * phase and ending it once its DoAction returns false; OnGUI draws the active one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MthTutoNAddN : MthTutoControl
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
	
	
	override protected void SetRules(bool _enabled)
	{
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToAdd", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToMult", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToDiv", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled);
	}
	
	/// <summary>
	/// Takes the first non-zero card, then the first other non-zero card scanning from the list
	/// start. Example: values [0, 2, 5] give 2 and 5; [5, 2] give 5 and 2; [0, 3] returns false
	/// with m_CardFound left holding 3.
	/// </summary>
	bool FindCardPair(List<MthCardBase>	_cardList)
	{	
		foreach(MthCardBase mcb in _cardList)
		{
			MthCardEltNum eltNum = mcb as MthCardEltNum;
			if (eltNum.m_Value == 0f)
				continue;
			
			m_CardFound = mcb;
			foreach(MthCardBase mcb2 in _cardList)
			{
				MthCardEltNum eltNum2 = mcb2 as MthCardEltNum;
				// Reference comparison, so two distinct cards with equal values still form a pair.
				if (mcb2 != m_CardFound  && eltNum2.m_Value != 0f)
				{
					m_OtherCardFound = mcb2;
					return true;
				}
			}

		}
		return false;
	}

	override protected bool FindCardsForAction()
	{
		List<MthCardBase>	lcgm = new List<MthCardBase>();
		
		(MthLevelInst.m_Instance.GetEqtLine().m_LeftSide as MthCardGroupAdd).GetLNumCard(ref lcgm);
		bool found = FindCardPair(lcgm);
		
		if (!found)
		{
			lcgm.Clear();
			(MthLevelInst.m_Instance.GetEqtLine().m_RightSide as MthCardGroupAdd).GetLNumCard(ref lcgm);
			found = FindCardPair(lcgm);			
		}
		return found;
	}

	override protected Vector2 GetHandStartPos()
	{
		return GetCardPosStart();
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
		SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), GetCardPosStart());
		m_Tuto2MovePointingHand.StartAction();
		
		m_Type = Type.InGameInfo;
		
	}

	private void StartDraggingHand()
	{
		m_State = State.DragAndMove;
		m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();

		// The dragged texture is the first card's own.
		SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd(), m_CardFound.m_Tex);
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
		// In Intro nothing changes and the delay keeps counting.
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
		
		// Refreshed each tick after the intro, but only the InGame branch reads it.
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
				// A false return ends the phase: the animation is ended, released, and the next
				// phase starts in the same tick.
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
				// m_StartTime restarts even when no move is possible, so the check repeats every
				// m_DelayBeforeNextAction.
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
