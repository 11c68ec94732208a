/*
 * Shows an animated hand that swipes across two string cards, one after the other, each sequence
 * being point, swipe and fade. FindCardsForAction takes the pair from the direct children of the
 * two sides, preferring equal strings across sides, then pairs on one side where one string is the
 * other minus its first character. The first sequence targets m_CardFound1; back in InGame, the
 * static RlRuleNinja2Sides.m_IsFirstCardSwiped flag decides whether the next replay targets
 * m_CardFound2 instead. Both fades return to InGame, so the sequences are linked only through that
 * flag and the InGame timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MthTutoNinja2Sides : MthTutoControl
{
	/// <summary>
	/// First and Second states mirror each other and share the three animation fields below, so
	/// only one sequence runs at a time.
	/// </summary>
	private enum State
	{
		Intro,
		FirstPointAndMove,
		FirstSwipe,
		FirstFadeOut,
		SecondPointAndMove,
		SecondSwipe,
		SecondFadeOut,
		InGame,
	}
	
	private State m_State;
	
	private MthTuto2MoveHandAnim	m_Tuto2MovePointingHand;
	private MthTuto2MoveHandAnim	m_Tuto2MoveDraggingHand;
	private MthTuto2FadePointingAnim m_Tuto2FadeHand;

	private MthCardBase 			m_CardFound1 = null;
	private MthCardBase 			m_CardFound2 = null;
	

	override protected bool FindCardsForAction()
	{
		MthCardGroupAdd leftSide = MthLevelInst.m_Instance.GetEqtLine().m_LeftSide as MthCardGroupAdd;
		MthCardGroupAdd rightSide =  MthLevelInst.m_Instance.GetEqtLine().m_RightSide as MthCardGroupAdd;
		
		List<MthCardEltStr>	leftStrList = new List<MthCardEltStr>();
		List<MthCardEltStr>	rightStrList = new List<MthCardEltStr>();
			
		// Only direct string children of each side are collected; cards nested inside sub-groups
		// are not examined.
		foreach(MthCardGroupBase.EqtGroupElt elt in leftSide.m_LEqtGroupElt)
		{
			MthCardEltStr cardStr = elt.m_Value as MthCardEltStr;
			if (cardStr != null)
				leftStrList.Add(cardStr);
		}
		
		foreach(MthCardGroupBase.EqtGroupElt elt in rightSide.m_LEqtGroupElt)
		{
			MthCardEltStr cardStr = elt.m_Value as MthCardEltStr;
			if (cardStr != null)
				rightStrList.Add(cardStr);
		}
		
		// First choice: the same string on both sides, e.g. "x" left and "x" right, taking the
		// first match in list order.
		foreach(MthCardEltStr leftCard in leftStrList)
		{
			foreach(MthCardEltStr rightCard in rightStrList)

			{
				if (leftCard.m_StrValue == rightCard.m_StrValue)
				{
					m_CardFound1 = leftCard;
					m_CardFound2 = rightCard;
					return true;
				}
			}
		}
		
		foreach(MthCardEltStr leftCard in leftStrList)
		{
			foreach(MthCardEltStr leftCard2 in leftStrList)
			{		
				if (leftCard != leftCard2)
				{
					// Second choice, left side only: one string is the other with its first
					// character dropped, e.g. "-x" and "x". Both orders are tested, and the
					// reference check stops a card pairing with itself.
					if (leftCard.m_StrValue == leftCard2.m_StrValue.Substring(1) || leftCard2.m_StrValue == leftCard.m_StrValue.Substring(1))
					{
						m_CardFound1 = leftCard;
						m_CardFound2 = leftCard2;
						return true;
					}
				}
			}
		}
		
		// Third choice: the same test on the right side; the loop variables keep the "left" names
		// but iterate rightStrList.
		foreach(MthCardEltStr leftCard in rightStrList)
		{
			foreach(MthCardEltStr leftCard2 in rightStrList)
			{		
				if (leftCard != leftCard2)
				{
					if (leftCard.m_StrValue == leftCard2.m_StrValue.Substring(1) || leftCard2.m_StrValue == leftCard.m_StrValue.Substring(1))
					{
						m_CardFound1 = leftCard;
						m_CardFound2 = leftCard2;
						return true;
					}
				}
			}
		}
		
		return false;
	}
	/// <summary>
	/// Swipe start is offset by -0.8 width in x and 0.1 height in y; the end by 0.5 width and -0.8
	/// height. Example: a card of size (100, 60) at (200, 300) swipes from (120, 306) to (250,
	/// 252).
	/// </summary>
	private Vector2 GetCard1PosStart()
	{
		Vector2 cardSize = m_CardFound1.GetGlobalSize();
		
		return m_CardFound1.GetGlobalPos() + new Vector2(-cardSize.x * 0.8f, cardSize.y * 0.1f);
	}
	
	private Vector2 GetCard1PosEnd()
	{
		Vector2 cardSize = m_CardFound1.GetGlobalSize();
		
		return m_CardFound1.GetGlobalPos() + new Vector2(cardSize.x * 0.5f, -cardSize.y * 0.8f);
	}		
	
	/// <summary>
	/// Same offsets as for the first card, applied to m_CardFound2.
	/// </summary>
	private Vector2 GetCard2PosStart()
	{
		Vector2 cardSize = m_CardFound2.GetGlobalSize();
		
		return m_CardFound2.GetGlobalPos() + new Vector2(-cardSize.x * 0.8f, cardSize.y * 0.1f);
	}
	
	private Vector2 GetCard2PosEnd()
	{
		Vector2 cardSize = m_CardFound2.GetGlobalSize();
		
		return m_CardFound2.GetGlobalPos() + new Vector2(cardSize.x * 0.5f, -cardSize.y * 0.8f);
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
	
	private void StartFirstPointAndMoveHand()
	{
		m_State = State.FirstPointAndMove;
		m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
		// GetHandStartPos is not overridden in this class, so the hand starts from the base
		// class's position.
		SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), GetCard1PosStart());
		m_Tuto2MovePointingHand.StartAction();
		
		m_Type = Type.InGameInfo;
		
	}

	private void StartSecondPointAndMoveHand()
	{
		m_State = State.SecondPointAndMove;
		m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
		SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), GetCard2PosStart());
		m_Tuto2MovePointingHand.StartAction();
		
		m_Type = Type.InGameInfo;
		
	}

	private void StartFirstSwipe()
	{
		m_State = State.FirstSwipe;
		m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();

		// Swipes across the first card from GetCard1PosStart to GetCard1PosEnd; StartFirstFade
		// then starts at that end point.
		SetSwipeParams(ref m_Tuto2MoveDraggingHand, GetCard1PosStart(), GetCard1PosEnd());
		m_Tuto2MoveDraggingHand.StartAction();
	}

	private void StartSecondSwipe()
	{
		m_State = State.SecondSwipe;
		m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();
		

		SetSwipeParams(ref m_Tuto2MoveDraggingHand, GetCard2PosStart(), GetCard2PosEnd());
		m_Tuto2MoveDraggingHand.StartAction();
	}

	private void StartFirstFade()
	{
		m_State = State.FirstFadeOut;
		m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
		m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
		m_Tuto2FadeHand.m_StartPos = GetCard1PosEnd();
		
		m_Tuto2FadeHand.StartAction();
	}
	
	private void StartSecondFade()
	{
		m_State = State.SecondFadeOut;
		m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
		m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
		m_Tuto2FadeHand.m_StartPos = GetCard2PosEnd();
		
		m_Tuto2FadeHand.StartAction();
	}
	
	override protected void SetInGameMode()
	{
		base.SetInGameMode();
		
		m_State = State.InGame;
	}
	
	override protected void AbortAll()
	{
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
		
		// m_CanDoAction is not refreshed every tick here; only the InGame branch recomputes it,
		// and only before the first card's hint.
		switch (m_State)
		{
			case State.Intro:
			{
				if (Time.time > m_StartTime + m_DelayIntro)
				{
					StartFirstPointAndMoveHand();
					
				}
					
				break;
			}
			case State.FirstPointAndMove:
			{
				if (! m_Tuto2MovePointingHand.DoAction())
				{
					m_Tuto2MovePointingHand.EndAction();				
					m_Tuto2MovePointingHand = null;
					StartFirstSwipe();
				}
				
				break;
			}
			case State.FirstSwipe:
			{
				if (! m_Tuto2MoveDraggingHand.DoAction())
				{
					m_Tuto2MoveDraggingHand.EndAction();				
					m_Tuto2MoveDraggingHand = null;
					StartFirstFade();
				}
				break;
			}
			case State.SecondPointAndMove:
			{
				if (! m_Tuto2MovePointingHand.DoAction())
				{
					m_Tuto2MovePointingHand.EndAction();				
					m_Tuto2MovePointingHand = null;
					StartSecondSwipe();
				}
				
				break;
			}
			case State.SecondSwipe:
			{
				if (! m_Tuto2MoveDraggingHand.DoAction())
				{
					m_Tuto2MoveDraggingHand.EndAction();				
					m_Tuto2MoveDraggingHand = null;
					StartSecondFade();
				}
				break;
			}
			// Both fades end in InGame; which card comes next is decided there.
			case State.FirstFadeOut: 
			case State.SecondFadeOut:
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
				if (Time.time > m_StartTime + m_DelayBeforeNextAction)
				{
					m_StartTime = Time.time;
					// Once the first card is swiped, the second card's hint replays without
					// rechecking m_CanDoAction; otherwise the first card's hint replays only if
					// ComputeCanDoAction returns true.
					if (RlRuleNinja2Sides.m_IsFirstCardSwiped)
					{
						StartSecondPointAndMoveHand();
					}
					else
					{
						m_CanDoAction = ComputeCanDoAction();
						if (m_CanDoAction)
						{
							StartFirstPointAndMoveHand(); // no delay here
						}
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
		
		// Paired states share one animation field, so each pair of cases draws the same object.
		switch (m_State)
		{
			case State.FirstPointAndMove:
			case State.SecondPointAndMove:
				m_Tuto2MovePointingHand.OnGUI();
				break;
			case State.FirstSwipe:
			case State.SecondSwipe:
				m_Tuto2MoveDraggingHand.OnGUI();
				break;
			case State.FirstFadeOut: 
			case State.SecondFadeOut:
				m_Tuto2FadeHand.OnGUI();
				break;
		}
		
		return true;
	}
	
}
