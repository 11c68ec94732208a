/*
 * Animates a pointing hand that teaches building a card by tapping two cards with the create-card
 * tool. DoAction runs m_State through Intro, MoveToPos, TapAtPos and FadeHand, then InGame. While
 * InGame, ComputeSequenceState chooses the step: activate the tool, tap two cards, or validate.
 * During TapTwoCards a single cycle can tap twice. m_IsFirstCardTapped records that the first card
 * was already shown, which makes GetTapCardPos and GetHandStartPos switch to the second card.
 * FindCardsForAction picks both target cards from one product group.
 */
using UnityEngine;
using System.Collections.Generic;

public class MthTutoCreateCard2 : MthTutoControl 
{	
	private enum State
	{
		Intro,
		MoveToPos,
		TapAtPos,
		FadeHand,
		InGame
	}
	/// <summary>
	/// Current animation phase; OnGUI draws the animation belonging to it.
	/// </summary>
	private State	m_State;
	
	private enum SequenceState
	{
		ActivateTool,
		TapTwoCards,
		ValidateSelection,
	}
	/// <summary>
	/// Tool step, recomputed only from InGame.
	/// </summary>
	private SequenceState	m_SeqState;
	
	private MthTuto2MoveHandAnim		m_Tuto2MovePointingHand;
	private MthTuto2ClickHandAnim		m_Tuto2TapHand;
	private MthTuto2FadePointingAnim	m_Tuto2FadeHand;
	
	/// <summary>
	/// Both set only by a successful FindCardsForAction and read by the position helpers.
	/// </summary>
	private MthCardBase	m_Card1Found;
	private MthCardBase	m_Card2Found;
	
	private Vector2	m_ToolPos;
	
	private RlToolCreateCard	m_CreateCardTool;
	
	/// <summary>
	/// True after the hand has shown the tap on m_Card1Found in the current TapTwoCards cycle. It
	/// is cleared on entering TapTwoCards and when that cycle's fade ends.
	/// </summary>
	private bool	m_IsFirstCardTapped;
	
	public MthTutoCreateCard2()
	{
		m_CreateCardTool = ScPlayBase.m_CurrentScene.m_LvlInstance.m_RuleMgr.m_ToolMgr.GetTool("RlToolCreateCard") as RlToolCreateCard;
		Rect where = m_CreateCardTool.m_Where;
		// The tool target is 10 left of the tool rect's corner and 40 lower in y. For example,
		// m_Where at (100, 300) gives (90, 260).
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
		// A deck holding more than one element rules the demonstration out.
		if(MthLevelInst.m_Instance.m_CardGroupDeck.m_LEqtGroupElt.Count > 1)
		{
			return false;
		}
		
		List<MthCardGroupMult> l_LGroups = new List<MthCardGroupMult>();
		MthCardGroupAdd l_LeftGroup = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
		MthCardGroupAdd l_RightGroup = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
		l_LeftGroup.GetLGpMult(ref l_LGroups);
		l_RightGroup.GetLGpMult(ref l_LGroups);	

		foreach(MthCardGroupMult aGpMult in l_LGroups)
		{
			// Looks for a product group of exactly three elements: the first positive, the second
			// and third negative and neither one an MthCardEltCpx. The first such group supplies
			// the two target cards, its second and third elements.
			if(aGpMult.m_LEqtGroupElt.Count == 3)
			{
				if( aGpMult.m_LEqtGroupElt[0].m_Positiv == true
				&&	aGpMult.m_LEqtGroupElt[1].m_Positiv == false 
				&&	aGpMult.m_LEqtGroupElt[2].m_Positiv == false 
				&&	(aGpMult.m_LEqtGroupElt[1].m_Value is MthCardEltCpx) == false
				&&	(aGpMult.m_LEqtGroupElt[2].m_Value is MthCardEltCpx) == false )
				{
					m_Card1Found = aGpMult.m_LEqtGroupElt[1].m_Value;
					m_Card2Found = aGpMult.m_LEqtGroupElt[2].m_Value;
					return true;
				}
			}
		}
		
		return false;
	}
	
	public override void StartAction()
	{
		base.StartAction();
		
		// Without targets, the tutorial goes straight to InGame.
		if(m_CanDoAction)
		{
			m_State = State.Intro;
		}
		else
		{
			m_State = State.InGame;
		}
	}
		
	private Vector2 GetTapHandPos()
	{
		switch(m_SeqState)
		{
			case SequenceState.ActivateTool:
				return m_ToolPos;
			// Only TapTwoCards points at a card; the other steps point at the tool.
			case SequenceState.TapTwoCards:
				return GetTapCardPos();
			case SequenceState.ValidateSelection:
				return m_ToolPos;
		}
		
		return m_ToolPos;
	}
	
	private Vector2 GetTapCardPos()
	{
		MthCardBase cardRef = m_Card1Found;
		
		// Switches to the second card if the player has already selected exactly the first card,
		// or if the hand has already shown the first tap.
		if(m_CreateCardTool.m_RuleCreateCard.m_LCard.Count == 1 && m_CreateCardTool.m_RuleCreateCard.m_LCard[0] == m_Card1Found)
		{
			cardRef = m_Card2Found;
		}
		else if(m_IsFirstCardTapped)
		{
			cardRef = m_Card2Found;
		}
		
		Vector2 size = cardRef.GetGlobalSize();
		// The target is a third of the card's size back on both axes. A card 90 by 120 at (300,
		// 450) gives (270, 410).
		return cardRef.GetGlobalPos() - new Vector2(size.x*0.333f, size.y*0.333f);
	}
	
	private void ComputeSequenceState()
	{
		// A deactivated tool resets any step to ActivateTool.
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
				// Always true after the early return; entering TapTwoCards also clears
				// m_IsFirstCardTapped so the demonstration starts at the first card.
				if(IsCreateCardToolActive())
				{
					newSeqState = SequenceState.TapTwoCards;
					m_IsFirstCardTapped = false;
				}
			}
			break;
			case SequenceState.TapTwoCards:
			{
				// Any two selected cards move the tutorial on to validation.
				if(	m_CreateCardTool.m_RuleCreateCard.m_LCard.Count == 2)
				{
					newSeqState = SequenceState.ValidateSelection;
				}
			}
			break;
			case SequenceState.ValidateSelection:
			{
				// Losing the two-card selection goes back to TapTwoCards, and a built complex card
				// restarts at ActivateTool.
				if(m_CreateCardTool.m_RuleCreateCard.m_LCard.Count != 2)
				{
					newSeqState = SequenceState.TapTwoCards;
				}
				else if(m_CreateCardTool.m_RuleCreateCard.GetCardCpx() != null)
				{
					newSeqState = SequenceState.ActivateTool;
				}
			}
			break;
		}
		
		// A changed step replays after 0.5 seconds, an unchanged one after 2 seconds.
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
		switch(m_SeqState)
		{
			case SequenceState.ActivateTool:
				return m_ToolPos;
			case SequenceState.TapTwoCards:
			{
				// Starts from the first card until something is selected. For the second
				// demonstrated tap, nothing is selected yet, so the hand travels from the first
				// card to the second, which GetTapCardPos picks because m_IsFirstCardTapped is
				// set.
				MthCardBase	cardRef = m_Card1Found;
				if(	GetNbCardsSelected() > 0)
				{	
					cardRef = m_Card2Found;
				}
				
				Vector2 size = cardRef.GetGlobalSize();
				return cardRef.GetGlobalPos() - new Vector2(size.x*0.333f, size.y*0.333f);
			}
			case SequenceState.ValidateSelection:
				return m_ToolPos;
		}
		
		return m_ToolPos;
	}
	
	private void StartMoveToPos()
	{
		m_State = State.MoveToPos;
		m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();
		
		// The start position must be read before GetTapHandPos. Both read the current step and
		// selection, so a change between cycles moves both ends.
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
		if(m_State == State.Intro)
		{
			return;
		}
		
		base.AbortAll();
		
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
		if(!base.DoAction())
		{
			return false;
		}
		
		if(m_State != State.Intro)
		{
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
					
					// In TapTwoCards, if the first card was shown but the player has selected
					// nothing, the hand goes straight on to show the second card instead of
					// fading. On the second pass m_IsFirstCardTapped is true, so the cycle fades.
					if(	m_SeqState == SequenceState.TapTwoCards
					&&	m_IsFirstCardTapped == false
					&&	GetNbCardsSelected() == 0)
					{
						m_IsFirstCardTapped = true;
						StartMoveToPos();
					}
					else
					{
						StartFade();
					}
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
					
					// Clearing the flag makes the next TapTwoCards cycle start from the first card
					// again.
					if(m_SeqState == SequenceState.TapTwoCards && m_IsFirstCardTapped)
					{
						m_IsFirstCardTapped = false;
					}
				}
			}
			break;
			case State.InGame:
			{
				// After m_DelayBeforeNextAction, the step is recomputed and m_StartTime is reset
				// before a new cycle may start.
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
		
		// Draws only the running phase's animation.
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
