/*
 * Animates a pointing hand that shows the player how to build a card with the create-card tool.
 * DoAction moves m_State through Intro, MoveToPos, TapAtPos and FadeHand, then InGame. Each of
 * these phases owns one hand animation, which DoAction ticks and OnGUI draws. While InGame, once
 * m_DelayBeforeNextAction has elapsed, ComputeSequenceState reads the tool's current selection to
 * pick the step to show: activate the tool, select a group, or validate. A new hand cycle starts
 * only if m_CanDoAction is set. FindCardsForAction supplies the card that the SelectGroup step
 * points at.
 */
using UnityEngine;
using System.Collections.Generic;

public class MthTutoCreateCard : MthTutoControl 
{
	/// <summary>
	/// Phases of one hand demonstration, run in the order declared; InGame is where the code waits
	/// between cycles.
	/// </summary>
	private enum State
	{
		Intro,
		MoveToPos,
		TapAtPos,
		FadeHand,
		InGame,
	}
	private State m_State;
	
	/// <summary>
	/// The tool step the hand points at; it changes only inside ComputeSequenceState.
	/// </summary>
	private enum SequenceState
	{
		ActivateTool,
		SelectGroup,
		ValidateSelection,
	}
	private SequenceState m_SeqState;
	
	private MthTuto2MoveHandAnim	m_Tuto2MovePointingHand;
	private MthTuto2ClickHandAnim	m_Tuto2TapHand;
	private MthTuto2FadePointingAnim m_Tuto2FadeHand;
	
	/// <summary>
	/// Set only by a successful FindCardsForAction; GetTapCardsPos reads it, so the SelectGroup
	/// step depends on that search.
	/// </summary>
	private MthCardBase	m_Card1Found;
	
	private Vector2	m_ToolPos;
	
	private RlToolCreateCard	m_CreateCardTool;
	
	public MthTutoCreateCard()
	{
		m_CreateCardTool = ScPlayBase.m_CurrentScene.m_LvlInstance.m_RuleMgr.m_ToolMgr.GetTool("RlToolCreateCard") as RlToolCreateCard;
		Rect where = m_CreateCardTool.m_Where;
		// The tool target sits 10 to the left of the tool rect's corner and 40 lower in y. For
		// example, m_Where at (100, 300) gives (90, 260).
		m_ToolPos = new Vector2(where.x - 10, where.y - 40);
		
		m_SeqState = SequenceState.ActivateTool;
	}
	
	protected override void SetRules(bool _enabled)
	{
		RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("TurnInMult", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToBubble", _enabled);
	}
		
	protected override bool FindCardsForAction()
	{
		List<MthCardGroupMult> l_LGroups = new List<MthCardGroupMult>();
		// Both sides of the equation line are cast to sum groups, and their product groups are
		// gathered into one list, left side first.
		MthCardGroupAdd l_LeftGroup = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
		MthCardGroupAdd l_RightGroup = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		l_LeftGroup.GetLGpMult(ref l_LGroups);
		l_RightGroup.GetLGpMult(ref l_LGroups);	
		
		List<MthCardGroupAdd>	l_LGroupFound = new List<MthCardGroupAdd>();
		
		foreach(MthCardGroupMult aGpMult in l_LGroups)
		{
			// Each product group appends its bracketed sum groups to l_LGroupFound.
			aGpMult.GetLGpBracket(ref l_LGroupFound);	
		}
		
		foreach(MthCardGroupAdd aGp in l_LGroupFound)
		{
			// The first bracketed sum holding exactly two cards, both positive string cards, is
			// chosen, and its first card becomes the tap target. A false return means no such
			// group exists and m_Card1Found is left unchanged.
			if(aGp.m_LEqtGroupElt.Count == 2)
			{
				if( aGp.m_LEqtGroupElt[0].m_Positiv == true
				&&	aGp.m_LEqtGroupElt[1].m_Positiv == true 
				&&	aGp.m_LEqtGroupElt[0].m_Value is MthCardEltStr 
				&&	aGp.m_LEqtGroupElt[1].m_Value is MthCardEltStr )
				{
					m_Card1Found = aGp.m_LEqtGroupElt[0].m_Value;
					return true;
				}
			}
		}
		
		return false;
	}
	
	public override void StartAction()
	{
		base.StartAction();
		
		// With nothing to demonstrate, the intro is skipped and the tutorial waits in InGame.
		if(m_CanDoAction)
		{
			m_State = State.Intro;
		}
		else
		{
			m_State = State.InGame;
		}
	}
		
	private Vector2 GetTapCardsPos()
	{
		Vector2 size = m_Card1Found.GetGlobalSize();
		// The target is half a card width to the right and half a height lower in y. A card 80 by
		// 120 at (200, 400) gives (240, 340).
		return m_Card1Found.GetGlobalPos() + new Vector2(size.x/2, -size.y/2);
	}
	
	private Vector2 GetTapHandPos()
	{
		// Only SelectGroup points at the card; the other two steps point at the tool.
		switch(m_SeqState)
		{
			case SequenceState.ActivateTool:
				return m_ToolPos;
			case SequenceState.SelectGroup:
				return GetTapCardsPos();
			case SequenceState.ValidateSelection:
				return m_ToolPos;
		}
		
		return m_ToolPos;
	}
	
	private void ComputeSequenceState()
	{
		// A deactivated tool sends any step back to ActivateTool.
		if(IsCreateCardToolActive() == false)
		{
			m_SeqState = SequenceState.ActivateTool;
			return;
		}
				
		SequenceState newSeqState = m_SeqState;
		
		switch(m_SeqState)
		{
			case SequenceState.ActivateTool:
			{
				// The early return above guarantees the tool is active here, so this case always
				// advances to SelectGroup.
				if(IsCreateCardToolActive())
				{
					newSeqState = SequenceState.SelectGroup;
				}
			}
			break;
			case SequenceState.SelectGroup:
			{
				// Advances once the tool's selection holds exactly one card and that card is a sum
				// group.
				if(	m_CreateCardTool.m_RuleCreateCard.m_LCard.Count == 1
				&&	m_CreateCardTool.m_RuleCreateCard.m_LCard[0] is MthCardGroupAdd)
				{
					newSeqState = SequenceState.ValidateSelection;
				}
			}
			break;
			case SequenceState.ValidateSelection:
			{
				// An emptied selection returns to SelectGroup, and a built complex card
				// (GetCardCpx not null) restarts at ActivateTool.
				if(m_CreateCardTool.m_RuleCreateCard.m_LCard.Count == 0)
				{
					newSeqState = SequenceState.SelectGroup;
				}
				else if(m_CreateCardTool.m_RuleCreateCard.GetCardCpx() != null)
				{
					newSeqState = SequenceState.ActivateTool;
				}
			}
			break;
		}
		
		// A step change sets m_DelayIntro to 0.5 seconds; an unchanged step sets it to 2 seconds.
		if(m_SeqState != newSeqState)
		{
			m_SeqState = newSeqState;
			m_DelayIntro = 0.5f;
		}
		else
		{
			m_DelayIntro = 2f;
		}
	}
	
	protected override Vector2 GetHandStartPos()
	{
		// Uses the same mapping as GetTapHandPos, so the move animation starts and ends at the
		// same point.
		switch(m_SeqState)
		{
			case SequenceState.ActivateTool:
				return m_ToolPos;
			case SequenceState.SelectGroup:
				return GetTapCardsPos();
			case SequenceState.ValidateSelection:
				return m_ToolPos;
		}
		
		return m_ToolPos;
	}
	
	private void StartMoveToPos()
	{
		m_State = State.MoveToPos;
		m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
		
		SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), GetTapHandPos());
		
		m_Tuto2MovePointingHand.StartAction();
		
		m_Type = MthTutoBase.Type.InGameInfo;
	}
	
	private void StartTappingAtPos()
	{
		m_State = State.TapAtPos;
		m_Tuto2TapHand = new MthTuto2ClickHandAnim();
		
		SetSimpleTapParams(ref m_Tuto2TapHand, GetTapHandPos());
		m_Tuto2TapHand.StartAction();
	}
	
	private void StartFade()
	{
		m_State = State.FadeHand;
		m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
		// The fade begins where the tap happened, after a 0.5 second pause.
		m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
		m_Tuto2FadeHand.m_StartPos = GetTapHandPos();
		m_Tuto2FadeHand.StartAction();
	}
	
	private bool	IsCreateCardToolActive()
	{
		return (ScPlayBase.m_CurrentScene.m_LvlInstance.m_RuleMgr.m_ToolMgr.m_CurrentTool == m_CreateCardTool);
	}
	
	private int GetNbCardsSelected()
	{
		return m_CreateCardTool.m_RuleCreateCard.m_LCard.Count;
	}
	
	protected override void SetInGameMode()
	{
		base.SetInGameMode();
		m_State = State.InGame;
	}
		
	protected override void AbortAll()
	{
		// No animation exists during Intro, so an abort leaves the state in Intro untouched.
		if(m_State == State.Intro)
		{
			return;
		}
		
		base.AbortAll();
		
		// Ends every animation still held; animations that finished normally were already set to
		// null by DoAction.
		if(m_Tuto2FadeHand != null)
		{
			m_Tuto2FadeHand.EndAction();
		}
		
		if(m_Tuto2MovePointingHand != null)
		{
			m_Tuto2MovePointingHand.EndAction();
		}
		
		if(m_Tuto2TapHand != null)
		{
			m_Tuto2TapHand.EndAction();
		}
		
		m_State = State.InGame;
	}
		
	public override bool DoAction()
	{
		// A false from the base skips this tick and is returned to the caller.
		if(!base.DoAction())
		{
			return false;
		}
		
		if(m_State != State.Intro)
		{
			// Refreshed every tick outside Intro; in this method it only decides whether InGame
			// starts a new cycle.
			m_CanDoAction = ComputeCanDoAction();
		}
		
		switch(m_State)
		{
			case State.Intro:
			{				
				if(Time.time > m_StartTime + m_DelayIntro)
				{
					StartMoveToPos();
				}
			}
			break;
			case State.MoveToPos:
			{
				// Each phase ticks its animation until DoAction returns false. It then ends and
				// drops that animation and starts the next phase.
				if(m_Tuto2MovePointingHand.DoAction() == false)
				{
					m_Tuto2MovePointingHand.EndAction();
					m_Tuto2MovePointingHand = null;
					StartTappingAtPos();
				}
			}
			break;
			case State.TapAtPos:
			{
				if(m_Tuto2TapHand.DoAction() == false)
				{
					m_Tuto2TapHand.EndAction();
					m_Tuto2TapHand = null;
					StartFade();
				}
			}
			break;
			case State.FadeHand:
			{
				if(m_Tuto2FadeHand.DoAction() == false)
				{
					m_Tuto2FadeHand.EndAction();
					m_Tuto2FadeHand = null;
					SetInGameMode();
				}
			}
			break;
			case State.InGame:
			{
				// After the delay, the step is recomputed and m_StartTime is reset, so the next
				// check waits a full delay even if no cycle starts.
				if(Time.time > m_StartTime + m_DelayBeforeNextAction)
				{
					ComputeSequenceState();
					m_StartTime = Time.time;
					if(m_CanDoAction)
					{
						StartMoveToPos();
					}
				}
			}
			break;
		}
		
		return true;
	}
	
	public override bool OnGUI()
	{
		base.OnGUI();
		
		// Only the running phase's animation is drawn; Intro and InGame draw nothing beyond the
		// base.
		switch(m_State)
		{
			case State.MoveToPos:
			{
				m_Tuto2MovePointingHand.OnGUI();
				break;
			}
			case State.TapAtPos:
			{
				m_Tuto2TapHand.OnGUI();
				break;
			}
			case State.FadeHand:
			{
				m_Tuto2FadeHand.OnGUI();
				break;
			}
		}
		
		return true;
	}
}
