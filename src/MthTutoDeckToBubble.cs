/*
 * Animates a hand that teaches moving cards into a bubble: first dragging a deck card onto a
 * product group that holds an X card, then, once a bubble exists, dragging a group holding X into
 * it. ComputeSequenceState chooses between these two steps by counting bubble brackets.
 * FindCardsForAction then calls the matching search to fill the start and destination cards.
 * DoAction runs Intro, PointAndMove, DragAndMove and FadeOut, then InGame. The position helpers
 * turn the found cards into screen points for the animations.
 */
using UnityEngine;
using System.Collections.Generic;

public class MthTutoDeckToBubble : MthTutoControl
{
	private enum State
	{
		Intro,
		PointAndMove,
		DragAndMove,
		FadeOut,
		InGame,
	}
	private State	m_State;
	
	private	MthTuto2MoveHandAnim		m_Tuto2MovePointingHand;
	private	MthTuto2MoveHandAnim		m_Tuto2MoveDraggingHand;
	private	MthTuto2FadePointingAnim	m_Tuto2FadeHand;
	
	
	/// <summary>
	/// Product groups that are parents of the first two X cards found; only the first one becomes
	/// the drag destination.
	/// </summary>
	private	MthCardBase		m_FirstGroupFound;
	private	MthCardBase		m_SecondGroupFound;
	
	private	MthCardBase		m_StartCardFound;
	private	MthCardBase		m_DestCardFound;
	/// <summary>
	/// Grab offset set by GetCardPosStart and passed to the drag animation.
	/// </summary>
	private Vector2			m_CardOffset;
	
	/// <summary>
	/// Texture of the first X card found; it is dragged during the MoveToBubble step.
	/// </summary>
	private	Texture2D		m_CardTex;
	
	private enum SeqState
	{
		DeckToBubble,
		MoveToBubble,
	}
	/// <summary>
	/// Starts as DeckToBubble (the enum's first value) until ComputeSequenceState first runs.
	/// </summary>
	private SeqState	m_SeqState;
	private List<MthCardBase> m_LBubbles = new List<MthCardBase>();
	/// <summary>
	/// Copy of the base delay taken at construction, restored after the one-off short delay set in
	/// DoAction.
	/// </summary>
	private float m_defaultDelayValue;
	
	/// <summary>
	/// Ensures the shortened delay is applied only the first time a bubble appears.
	/// </summary>
	private bool m_FirstTimeSecondPartDone;

	public MthTutoDeckToBubble()
	{
		m_FirstGroupFound = null;
		m_SecondGroupFound = null;
		m_defaultDelayValue = m_DelayBeforeNextAction;
	}
	
	protected override void SetRules(bool _enabled)
	{
		RlRuleMgr.m_Inst.SetRuleAttribute("ChangeSide", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToAdd", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToMult", _enabled);
		RlRuleMgr.m_Inst.SetRuleAttribute("DeckToDiv", _enabled);
	}
	
	private void	ComputeSequenceState()
	{
		m_LBubbles = MthLevelFunc.FindAllBubbleBrackets();
		
		// No bubble yet means the deck card still has to be dragged; any bubble switches to
		// MoveToBubble.
		if(m_LBubbles.Count == 0)
		{
			m_SeqState = SeqState.DeckToBubble;
		}
		else
		{
			m_SeqState = SeqState.MoveToBubble;
		}
	}
	
	private bool FindCardsDeckToBubble()
	{
		List<MthCardBase>	l_LCardX = MthLevelFunc.FindAllX();
		
		m_FirstGroupFound = m_DestCardFound = m_SecondGroupFound = null;
		
		if(l_LCardX.Count > 0)
		{
			// Scans X cards in list order, keeping the parents of the first two whose parent is a
			// product group. Both must exist for the step to run.
			foreach(MthCardBase aCardX in l_LCardX)
			{
				if(aCardX.m_Parent is MthCardGroupMult)
				{
					if(m_FirstGroupFound == null)
					{
						m_FirstGroupFound = aCardX.m_Parent;
						m_CardTex = aCardX.m_Tex;
					}
					else if(m_SecondGroupFound == null)
					{
						m_SecondGroupFound = aCardX.m_Parent;
						break;
					}
				}
			}
		}
		
		if(m_FirstGroupFound == null || m_SecondGroupFound == null)
		{
			return false;
		}
		
		m_DestCardFound = m_FirstGroupFound;
		
		List<MthCardBase> l_LCardDeck = MthLevelInst.m_Instance.m_CardGroupDeck.GetLCardDeck();
		// The drag starts from the first card of the deck.
		m_StartCardFound = l_LCardDeck[0];
		
		if(m_StartCardFound != null)
		{
			return true;
		}
		
		return false;
	}
	
	private bool FindCardsMoveToBubble()
	{
		// The demonstration is refused once the first bubble holds more than one element.
		if((m_LBubbles[0] as MthCardGroupAdd).m_LEqtGroupElt.Count > 1)
		{
			return false;
		}
		
		List<MthCardBase>	l_LCardX = MthLevelFunc.FindAllX();
		
		if(l_LCardX.Count < 2)
		{	
			return false;
		}
		
		// Only the first two X cards are compared; they must be on the same side.
		if(MthLevelFunc.CardsAreOnSameSide(l_LCardX[0], l_LCardX[1]) == false)
		{
			return false;
		}

		// Each X card outside a bubble overwrites the start, so the last such card's parent is
		// used.
		foreach(MthCardBase aCardX in l_LCardX)
		{
			if(MthLevelFunc.IsCardInBubble(aCardX))
			{
				continue;	
			}
			
			m_StartCardFound = aCardX.m_Parent;
		}
		
		m_DestCardFound = m_LBubbles[0];
		
		return m_DestCardFound != null && m_StartCardFound != null;
		
	}
	
	protected override bool FindCardsForAction()
	{
		switch(m_SeqState)
		{
			case SeqState.DeckToBubble:
			{
				return FindCardsDeckToBubble();
			}
			case SeqState.MoveToBubble:
			{
				return FindCardsMoveToBubble();
			}
		}
		
		return false;
	}
	
	private Vector2 GetCardPosStart()
	{
		Vector2 l_StartCardSize = m_StartCardFound.GetGlobalSize();
		// Sets m_CardOffset as a side effect: half the card height in DeckToBubble, zero
		// otherwise. A card 120 tall at (50, 500) gives (50, 440) with offset (0, 60).
		if(m_SeqState == SeqState.DeckToBubble)
		{
			m_CardOffset = new Vector2(0.0f, l_StartCardSize.y / 2);
		}
		else
		{
			m_CardOffset = Vector2.zero;
		}
		return m_StartCardFound.GetGlobalPos() - m_CardOffset;
	}
	
	private Vector2 GetCardPosEnd()
	{		
		Vector2 l_DestCardSize = m_DestCardFound.GetGlobalSize();
		if(m_SeqState == SeqState.DeckToBubble)
		{
			// The drop point is a quarter width right, and either half a height lower in y (deck
			// drop) or a quarter height higher in y (bubble drop).
			return m_DestCardFound.GetGlobalPos() + new Vector2( l_DestCardSize.x/4, -l_DestCardSize.y/2);
		}
		return m_DestCardFound.GetGlobalPos() + new Vector2( l_DestCardSize.x/4, l_DestCardSize.y/4);
	}

	protected override Vector2 GetHandStartPos()
	{
		// Equals the pointing target, so the pointing move starts and ends at one point.
		return GetCardPosStart();	
	}
	
	public override void StartAction()
	{
		base.StartAction();
		
		if(m_CanDoAction)
		{
			m_State = State.Intro;
		}
		else
		{
			m_State = State.InGame;
		}
	}
	private void	StartPointAndMoveHand()
	{
		// Re-checked before each new phase; a failed check drops to InGame without an animation.
		m_CanDoAction = ComputeCanDoAction();
		
		if(m_CanDoAction == false)
		{
			m_State = State.InGame;
			return;
		}
		
		m_State = State.PointAndMove;
		m_Tuto2MovePointingHand = new MthTuto2MoveHandAnim();

		SetMoveToCardParams(ref m_Tuto2MovePointingHand, GetHandStartPos(), GetCardPosStart());
		
		m_Tuto2MovePointingHand.StartAction();
		
		m_Type = MthTutoBase.Type.InGameInfo;
	}
	
	private void	StartDraggingHand()
	{
		m_CanDoAction = ComputeCanDoAction();
		
		if(m_CanDoAction == false)
		{
			m_State = State.InGame;
			return;
		}
		
		m_State = State.DragAndMove;
		m_Tuto2MoveDraggingHand = new MthTuto2MoveHandAnim();

		Texture2D draggedTex = m_CardTex;
		
		// The deck step drags the deck card's own texture; MoveToBubble drags the stored X
		// texture.
		if(m_SeqState == SeqState.DeckToBubble)
		{
			draggedTex = m_StartCardFound.m_Tex;
		}
		
		// Arguments are evaluated left to right, so GetCardPosStart sets m_CardOffset before
		// m_CardOffset is passed.
		SetDragAndDropParams(ref m_Tuto2MoveDraggingHand, GetCardPosStart(), GetCardPosEnd(), draggedTex, m_CardOffset);
		
		m_Tuto2MoveDraggingHand.StartAction();
	}
	
	private void	StartFade()
	{
		m_State = State.FadeOut;
		m_Tuto2FadeHand = new MthTuto2FadePointingAnim();
		m_Tuto2FadeHand.m_WaitBeforeFadeDuration = 0.5f;
		m_Tuto2FadeHand.m_StartPos = GetCardPosEnd();
		m_Tuto2FadeHand.StartAction();
	}
	
	protected override void	SetInGameMode()
	{
		base.SetInGameMode();
		m_State = State.InGame;
	}
		
	protected override void AbortAll()
	{
		// Nothing is running in Intro, so the abort leaves the state unchanged.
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
		
		if(m_Tuto2MoveDraggingHand != null)
		{
			m_Tuto2MoveDraggingHand.EndAction();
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
					StartPointAndMoveHand();
				}
				
			}
			break;
			case State.PointAndMove:
			{
				// Each phase ticks its animation until it reports done, then ends and drops it and
				// starts the next phase.
				if(m_Tuto2MovePointingHand.DoAction() == false)
				{
					m_Tuto2MovePointingHand.EndAction();
					m_Tuto2MovePointingHand = null;
					StartDraggingHand();
				}
			}
			break;
			case State.DragAndMove:
			{
				if(m_Tuto2MoveDraggingHand.DoAction() == false)
				{
					m_Tuto2MoveDraggingHand.EndAction();
					m_Tuto2MoveDraggingHand = null;
					StartFade();
				}
			}
			break;
			case State.FadeOut:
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
				// After the delay, the step is recomputed, the timer is reset and the default
				// delay is restored, undoing the 0.5 seconds set below.
				if(Time.time > m_StartTime + m_DelayBeforeNextAction)
				{
					ComputeSequenceState();
					m_StartTime = Time.time;
					if(m_CanDoAction)
					{
						StartPointAndMoveHand();
					}
					m_DelayBeforeNextAction = m_defaultDelayValue;
				}
			}
			break;
		}
		
		// The first time any bubble exists, the wait before the next hint is cut to 0.5 seconds,
		// once.
		if(MthLevelFunc.FindAllBubbleBrackets().Count > 0 
			&& m_FirstTimeSecondPartDone == false)
		{
			m_FirstTimeSecondPartDone = true;
			m_DelayBeforeNextAction = 0.5f;
		}
		
		return true;
	}
	
	public override bool OnGUI()
	{
		base.OnGUI();
		
		// Draws only the running phase's animation.
		switch(m_State)
		{
			case State.PointAndMove:
			{
				m_Tuto2MovePointingHand.OnGUI();
				break;
			}
			case State.DragAndMove:
			{
				m_Tuto2MoveDraggingHand.OnGUI();
				break;
			}
			case State.FadeOut:
			{
				m_Tuto2FadeHand.OnGUI();
				break;
			}
		}
		
		return true;
	}
}
