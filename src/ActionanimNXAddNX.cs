/*
 * Animates combining two multiplication terms into a result group. The dragged card and the
 * snapped board card first reorder into the result's layout side by side. Their first elements
 * then meet at the board slot, split apart, close again and fade out while the result's first
 * element fades in. Single string cards are first wrapped into multiplication groups with a hidden
 * factor 1. A Step counter in DoAction moves through three action series in turn, and input stays
 * blocked on each frame until EndAction.
 */
using UnityEngine;

public class ActionanimNXAddNX : ActionCardBase 
{	
	bool m_DoAction = false;
	
	MthCardBase m_CardSnap;
	MthCardBase m_CardDrag;
	
	MthCardBase m_OriginalCard;
	MthCardBase m_CardSnapClone; //Snap si il était en || 
	MthCardGroupMult m_Result;
	int m_CardSnapIndex;
	MthCardBase m_CardSnapParent;
	
	ActionSerie m_ActSerie = new ActionSerie();
	ActionSerie m_ActSerie2 = new ActionSerie();
	ActionSerie m_ActSerie3 = new ActionSerie();
	
	int Step;
	
	public ActionanimNXAddNX (MthCardBase _originalCard, MthCardBase _cardDrag, MthCardBase _cardSnap, MthCardBase _result)
	{
		// Original and dragged cards pass through TransformToMult before use; a string card is
		// replaced in its parent by the wrapping group.
		_originalCard = TransformToMult(_originalCard);
		
		_cardDrag = TransformToMult(_cardDrag);
		
		if (_cardSnap.m_Parent is MthCardGroupMult)
		{
			
			_cardSnap.m_Parent = TransformToMult(_cardSnap.m_Parent);
		}
		else
		{
			
			 _cardSnap = TransformToMult(_cardSnap);			
		}
		
		SetCard(_originalCard);

		// The snap target becomes the parent group when that parent is a multiplication group
		// whose CountLevel exceeds MthCardBase.m_BoardLevel, otherwise the snapped card itself.
		if (_cardSnap.m_Parent is MthCardGroupMult && _cardSnap.m_Parent.CountLevel() >  MthCardBase.m_BoardLevel) 
		{
			
			m_CardSnap = _cardSnap.m_Parent;
		}
		else
		{
			m_CardSnap = _cardSnap;
			
			
			
		}

		m_OriginalCard = _originalCard;
		
		m_CardSnapClone = _cardSnap.Clone();
		m_CardSnapClone.m_WL2= m_CardSnap.m_WG2;
		m_CardSnapClone.m_ZL2= m_CardSnap.m_ZG2;
		
		m_CardDrag = _cardDrag;
		
		m_CardSnapParent = m_CardSnap.m_Parent;
		
		// The snap target's index in its parent is stored so later steps can read and replace
		// whatever sits in that slot, even after it is swapped.
		m_CardSnapIndex = (m_CardSnapParent as MthCardGroupBase).FindPositionOfCardInGroup(m_CardSnap);
		
		
		
		
		m_Result = (MthCardGroupMult)_result; //normalement un resultat de groupe mult
		
	}
	
	//Passer carte simple en carte mult
	
	MthCardBase TransformToMult (MthCardBase _card)
	{
		
		// For a multiplication group, a hidden numeric 1 is appended when the group has a
		// denominator but no positive numeric element, or when it has no denominator and IsNXN
		// returns one entry per element; the same group is returned.
		if (_card is MthCardGroupMult) 
		{
			
			MthCardGroupMult _cardMult = (MthCardGroupMult) _card;
			
			
			bool NeedTransform = false;
			if (_cardMult.ContainDeno()) {
			
				bool IsNum = false;
				foreach (MthCardGroupBase.EqtGroupElt eqt in _cardMult.m_LEqtGroupElt)
				{
					
					if (eqt.m_Positiv && eqt.m_Value is MthCardEltNum) 
					{
						
						IsNum = true;
					}
					
				}
				
			
				if (!IsNum)
				{
					NeedTransform = true;
					
				}
				
			}
			else
			{
				if (_cardMult.m_LEqtGroupElt.Count==_cardMult.IsNXN().Length) 
				{
					
					NeedTransform = true;
				}
				
			}
			
			
			if (NeedTransform) 
			{
				
				MthCardBase one = new MthCardEltNum(1,RlRuleMgr.PreferedCardType);
				_cardMult.Add(one);
				one.ShowCard (false);
				
			}
			

			
			return _card;
		}
		
		if (_card is MthCardEltStr) 
		{
			// A string card is cloned into a new group with a hidden 1. With a parent, the group
			// takes the card's place and copies its rectangles; without one, its local values are
			// set from the card's global ones. Other card types give null.
			MthCardBase parent = _card.m_Parent;
			
			
			MthCardGroupMult _cardMult = new MthCardGroupMult();
			_cardMult.Add((MthCardBase)_card.Clone());
			_cardMult.Add( new MthCardEltNum(1,RlRuleMgr.PreferedCardType));
			_cardMult.m_LEqtGroupElt[_cardMult.m_LEqtGroupElt.Count-1].m_Value.ShowCard (false);
			_cardMult.ComputeLocal();
			_cardMult.ComputeGlobal(Vector2.one,Vector2.zero);

			if (parent != null) 
			{
				parent.ReplaceChild(_card,_cardMult);
				
				_cardMult.m_WG2 = _card.m_WG2;
				_cardMult.m_WL2 = _card.m_WL2;
				_cardMult.m_ZG2 = _card.m_ZG2;
				_cardMult.m_ZL2 = _card.m_ZL2;
				
				
			}
			else 
			{
				_cardMult.m_WG2 = _card.m_WG2;
				_cardMult.m_WL2 = _card.m_WG2;
				_cardMult.m_ZG2 = _card.m_ZG2;
				_cardMult.m_ZL2 = _card.m_ZG2;
				
				

			}
			
			_cardMult.ComputeLocal();
			_cardMult.ComputeGlobal(Vector2.one,Vector2.zero);
		
		
			return _cardMult;

		}
		
		
		
		return null;
			
		
	}

	
	public override void StartAction ()
	{
		m_DoAction = true;
		MthLevelInst.m_Instance.m_LCardInde.Add(m_CardDrag);
		
		// The result is reordered, laid out, moved onto the snap target's rectangles and laid out
		// again, so its elements have final global positions.
		m_Result = m_Result.ReOrderNumLeft();
		
		m_Result.ComputeLocal();
		m_Result.ComputeGlobal(Vector2.one,Vector2.zero);
		
		m_Result.m_WG2 = m_CardSnap.m_WG2;
		m_Result.m_WL2 = m_CardSnap.m_WL2;
		m_Result.m_ZG2 = m_CardSnap.m_ZG2;
		m_Result.m_ZL2 = m_CardSnap.m_ZL2;
		
		m_Result.ComputeLocal();
		m_Result.ComputeGlobal(Vector2.one,Vector2.zero);
		
		
		
		ActionParallel actP = new ActionParallel();
		actP.AddAction( new ActionAnimReOrder(m_CardSnap,m_Result,0.35f));
		
		Vector2 Decalage = Vector2.zero;
		
		// Offset for the dragged card's target: with snap global x 200, result height 50 and drag
		// local x 120, x is 200 - 10 - 120 = 70; y is snap local y minus (snap height - result
		// height/5) minus the drag's global y.
		Decalage.x = m_CardSnap.m_WG2.x - (m_Result.m_WG2.height/5) - m_CardDrag.m_WL2.x ;
		Decalage.y =  m_CardSnap.m_WL2.y - (m_CardSnap.m_WG2.height - (m_Result.m_WG2.height/5)) -   m_CardDrag.m_WG2.y  ;
		
		
		// Both reorders run in parallel for 0.35 s, followed by a 0.5 s pause.
		actP.AddAction( new ActionAnimReOrder(m_CardDrag,m_Result,0.35f,Decalage.x,Decalage.y));
		
		
		m_ActSerie.AddAction(actP);
		m_ActSerie.AddAction(new ActionWait(0.5f));
		
		
		m_ActSerie.StartAction();
		
		// The original card stays hidden for the rest of the animation and is removed from its
		// parent in EndAction.
		m_OriginalCard.ShowCard (false);
		
	
		
		
	}

	
	public override bool DoAction ()
	{
		// Input is blocked again on every update, including the one that ends the action.
		ActionBlockInput.ForceBlockInput();
		if (!m_DoAction)
		{
			
			EndAction();
			return false;
		}
		
		if (Step==0) 
		{
			if (!m_ActSerie.DoAction())
   				{
				
					Step = 1;
				
					Vector2 DestPos = new Vector2(m_CardSnap.m_WG2.x,m_CardSnap.m_WG2.y);
					Vector2 DestZoom = m_CardSnap.m_ZG2;
				
					// Step 1 begins: the first card in m_LCardInde moves over 0.2 s onto the snap
					// target's global position and zoom.
					m_ActSerie2.AddAction(new ActionCardZoom(MthLevelInst.m_Instance.m_LCardInde[0],
					                                         DestPos,DestZoom, 0.2f));
					ActionDelegate actDelegate = new ActionDelegate();
					// When that move ends, the delegate replaces m_LCardInde with clones of the
					// first elements of that card and of the group now in the snap slot. Both
					// clones are placed at the slot group's local rectangle and zoom, and the
					// board group's first element is hidden.
					actDelegate.StartActionEvent += delegate() {
						MthCardBase Origin = MthLevelInst.m_Instance.m_LCardInde[0];
					MthCardBase BoardCard = (m_CardSnapParent as MthCardGroupBase).m_LEqtGroupElt[m_CardSnapIndex].m_Value;
					
					Origin = (Origin as MthCardGroupBase).m_LEqtGroupElt[0].m_Value.Clone() ;
					BoardCard = (BoardCard as MthCardGroupBase).m_LEqtGroupElt[0].m_Value.Clone () ;
					
					BoardCard.m_WL2= (m_CardSnapParent as MthCardGroupBase).m_LEqtGroupElt[m_CardSnapIndex].m_Value.m_WL2;
					BoardCard.m_ZL2= (m_CardSnapParent as MthCardGroupBase).m_LEqtGroupElt[m_CardSnapIndex].m_Value.m_ZL2;
					BoardCard.m_WL2= (m_CardSnapParent as MthCardGroupBase).m_LEqtGroupElt[m_CardSnapIndex].m_Value.m_WL2;
					BoardCard.m_ZL2= (m_CardSnapParent as MthCardGroupBase).m_LEqtGroupElt[m_CardSnapIndex].m_Value.m_ZL2;
					
					Origin.m_WL2= (m_CardSnapParent as MthCardGroupBase).m_LEqtGroupElt[m_CardSnapIndex].m_Value.m_WL2;
					Origin.m_ZL2= (m_CardSnapParent as MthCardGroupBase).m_LEqtGroupElt[m_CardSnapIndex].m_Value.m_ZL2;
					Origin.m_WL2= (m_CardSnapParent as MthCardGroupBase).m_LEqtGroupElt[m_CardSnapIndex].m_Value.m_WL2;
					Origin.m_ZL2= (m_CardSnapParent as MthCardGroupBase).m_LEqtGroupElt[m_CardSnapIndex].m_Value.m_ZL2;
					
					
					
					
					MthLevelInst.m_Instance.m_LCardInde.Clear();
					MthLevelInst.m_Instance.m_LCardInde.Add(Origin);
					MthLevelInst.m_Instance.m_LCardInde.Add(BoardCard);
					
					MthCardBase po = (m_CardSnapParent as MthCardGroupBase).m_LEqtGroupElt[m_CardSnapIndex].m_Value;
					
					(po as MthCardGroupBase).m_LEqtGroupElt[0].m_Value.ShowCard(false);
					};
					
					m_ActSerie2.AddAction(actDelegate);
					
				
				
					m_ActSerie2.StartAction();
				}
				
		}
		else if (Step==1)
		{
			if (!m_ActSerie2.DoAction())
   				{
							
					// Step 2 begins: the snap slot is given m_Result, whose first element starts
					// fully transparent.
					Step = 2;
					
					(m_CardSnapParent as MthCardGroupBase).ReplaceChild((m_CardSnapParent as MthCardGroupBase).m_LEqtGroupElt[m_CardSnapIndex].m_Value,m_Result);
					
					m_Result.m_LEqtGroupElt[0].m_Value.m_Color.a = 0;
					
					MthCardBase OriginCard = MthLevelInst.m_Instance.m_LCardInde[0];
					MthCardBase BoardCard = MthLevelInst.m_Instance.m_LCardInde[1];
					

					
					ActionParallel actPara = new ActionParallel();
					
					Vector2 ori = new Vector2(OriginCard.m_WL2.x,OriginCard.m_WL2.y);
					//Deplace les cartes de chaque cotes
					
					actPara.AddAction(new ActionCardZoom(OriginCard,ori + new Vector2(0,BoardCard.m_WL2.height/2),
					                                     OriginCard.m_ZL2,0.25f));
					// The two clones move apart vertically by half the board clone's height each
					// over 0.25 s, then, after a 0.5 s wait, return to the shared point.
					actPara.AddAction(new ActionCardZoom(BoardCard,ori - new Vector2(0,BoardCard.m_WL2.height/2),
					                                     BoardCard.m_ZL2,0.25f));					                                    
					
					
					ActionParallel actPara2 = new ActionParallel();
					
					//ri les deux cartes & affiche
					actPara2.AddAction(new ActionCardZoom(OriginCard,ori,
					                                     OriginCard.m_ZL2,0.25f));
					actPara2.AddAction(new ActionCardZoom(BoardCard,ori,
					                                     BoardCard.m_ZL2,0.25f));
					ActionCardDelegate CustomCardAction = new ActionCardDelegate(BoardCard);
					
					CustomCardAction.DoActionEvent += delegate() {
						
					// Alpha drops by 2 per second, so a card at alpha 1 fades out in 0.5 s, after
					// which the delegate reports done.
					CustomCardAction.m_Card.m_Color.a-=(Time.deltaTime*2);
					if (CustomCardAction.m_Card.m_Color.a <= 0) 
						{
							return false;
						}
						return true;
						};
										ActionCardDelegate CustomCardAction2 = new ActionCardDelegate(OriginCard);
					
					//Afficheur resulta apparait + vanis +Cache + enleve les deux cartes
					CustomCardAction2.DoActionEvent += delegate() {
						
					CustomCardAction2.m_Card.m_Color.a-=(Time.deltaTime*2);
					if (CustomCardAction2.m_Card.m_Color.a <= 0) 
						{
							return false;
						}
						return true;
						};
					
					ActionDelegate act_cache = new ActionDelegate();
					
					act_cache.StartActionEvent+= delegate() {
						
						m_Result.m_LEqtGroupElt[0].m_Value.m_Color.a = 0;
					};
					
					act_cache.DoActionEvent+= delegate() {
						
						// The result's first element fades in at 1 alpha per second, taking 1 s
						// from 0.
						m_Result.m_LEqtGroupElt[0].m_Value.m_Color.a += Time.deltaTime;
						
					
						if(	m_Result.m_LEqtGroupElt[0].m_Value.m_Color.a >= 1) 
						{
							return false;
						}
						
						return true;
					};
					
					
					actPara2.AddAction(CustomCardAction);
					actPara2.AddAction(CustomCardAction2);
					
					
					actPara2.AddAction(act_cache);
					
					m_ActSerie3.AddAction(actPara);
					m_ActSerie3.AddAction(new ActionWait(0.5f));
					m_ActSerie3.AddAction(actPara2);
					
					
					m_ActSerie3.StartAction();
					
				}
		}
		else if (Step==2)
		{
		
			if (!m_ActSerie3.DoAction())
   			{
					
				// After series 3 ends, the next update runs EndAction and returns false.
				m_DoAction = false;
					
			}
			
		}
		
		
		return true;
	}

	
	public override void EndAction ()
	{
		// Clears the temporary cards, detaches the hidden original from its parent and lifts the
		// forced input block.
		MthLevelInst.m_Instance.m_LCardInde.Clear();
		
		m_OriginalCard.m_Parent.RemoveChild(m_OriginalCard);
		ActionBlockInput.ForceUnblockInput();
	}

	

	
}
