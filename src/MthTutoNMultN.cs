/*
 * Shows an animated hand that drags one positive string card of a multiplication group onto
 * another, taken from groups whose first card holds "x". Groups from both sides are searched
 * together; m_CardFound and m_OtherCardFound then feed position helpers that aim half a card
 * height off each card's global position. DoAction runs Intro, PointAndMove, DragAndMove and
 * FadeOut with one animation per phase, and unlike MthTutoNAAddNA and MthTutoNAddN it aborts
 * mid-move when m_CanDoAction turns false; OnGUI draws the active animation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MthTutoNMultN : MthTutoControl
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

	private Vector2 					m_CardOffset;
	
		
	override protected void SetRules(bool _enabled)
	{
		RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("SplitN", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("MoveInMult", _enabled);
		
	}
	
	override protected bool FindCardsForAction()
	{
		// Cleared because the first slot is filled only while null; stale cards from an earlier
		// search would skip it.
		m_CardFound = null;
		m_OtherCardFound = null;
		
		List<MthCardGroupMult>	lcgm = new List<MthCardGroupMult>();
		
		(MthLevelInst.m_Instance.GetEqtLine().m_LeftSide as MthCardGroupAdd).GetLGpMult(ref lcgm);
		(MthLevelInst.m_Instance.GetEqtLine().m_RightSide as MthCardGroupAdd).GetLGpMult(ref lcgm);
		
		foreach(MthCardGroupMult mcgm in lcgm)
		{
			// The group's first element must be a string card containing "x"; it is excluded from
			// the pick below.
			MthCardEltStr staticStr =  mcgm.m_LEqtGroupElt[0].m_Value as MthCardEltStr;
			
			if (staticStr == null || !(staticStr.m_StrValue.Contains("x")))
				continue;
				
			foreach(MthCardGroupBase.EqtGroupElt elt in mcgm.m_LEqtGroupElt)
			{
				MthCardEltStr card = elt.m_Value as MthCardEltStr;
				// Only positive string cards other than the first element qualify. m_CardFound
				// carries over between groups, so the pair may span groups: [x, a] and [x, b]
				// yield a then b.
				if (elt.m_Value == staticStr || card == null || !elt.m_Positiv)
					continue;
					
					if (m_CardFound == null)
						m_CardFound = card;
					else if (m_OtherCardFound == null)
					{
						m_OtherCardFound = card;
						return true;
					}
			}
		}
		
		return false;
	}

	override protected Vector2 GetHandStartPos()
	{
		return GetCardPosStart();
	}
	
	private Vector2 GetCardPosStart()
	{
		Vector2 cardsize = m_CardFound.GetGlobalSize();
		// Side effect: m_CardOffset is refreshed here, and StartDraggingHand relies on
		// left-to-right argument evaluation running this before m_CardOffset is read. Example: a
		// card 80 high gives an offset of (0, 40).
		m_CardOffset = new Vector2(0, cardsize.y / 2);
		
		return m_CardFound.GetGlobalPos() - m_CardOffset;
	}
	
	private Vector2 GetCardPosEnd()
	{
		Vector2 cardsize =  m_OtherCardFound.GetGlobalSize();
		
		// Same half-height shift as the start point, without storing it.
		return m_OtherCardFound.GetGlobalPos() - new Vector2(0, cardsize.y / 2);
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

		// m_CardOffset carries the half-height shift just computed by GetCardPosStart in this same
		// call.
		SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd(), m_CardFound.m_Tex, m_CardOffset);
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
		
		// If the move became impossible while pointing or dragging, AbortAll ends the animations
		// and sets InGame, so the switch runs the InGame branch this same tick; FadeOut is left to
		// finish.
		if (!m_CanDoAction && (m_State == State.PointAndMove || m_State == State.DragAndMove))
			AbortAll();
		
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
				// m_StartTime restarts either way, so the check repeats every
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
