/*
 * Replaces the deck's cards with a new list and animates the change by shrinking the cards.
 * StartAction queues shrink zooms for the current deck cards on the scene's action manager. When
 * m_Zoom1, the shrink of the last card, reports done, DoAction calls MthCardGroupDeck.ChangeDeck,
 * snaps the new cards to the shrunken state and queues zooms back to full size. It finishes once
 * m_Zoom2, the last grow zoom, completes. If the deck is empty at start, StartAction calls
 * ChangeDeck itself and queues the grow zooms. A capsule is made for each card that has a parent,
 * and the capsules are destroyed after the swap and at the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionChangeDeck : ActionBase
{
	public bool m_DoAction;
	public ActionCardZoom m_Zoom1;
	public ActionCardZoom m_Zoom2;
	public float m_TimeLength;
	public List<MthCardBase> m_LCard = new List<MthCardBase>();
	public int m_CurrentZoom = 1;

	public List<MthCardCapsule> m_LCapsule = new List<MthCardCapsule>();

	public List<MthCardGroupBase.EqtGroupElt> LCard;

	public MthCardCapsule m_Capsule;

	public bool m_DeckChanged;

	public List<MthCardBase> m_NewDeck;

	public ActionChangeDeck ( List<MthCardBase> _NewDeck)
	{
		m_NewDeck = _NewDeck;
	}

	public override void StartAction()
	{
		m_DoAction = true;
		
		LCard = ScPlayBase.m_CurrentScene.m_LvlInstance.m_CardGroupDeck.m_LEqtGroupElt;

		if(LCard.Count!=0)
		{
		
			for(int i =0;i<LCard.Count;i++)
			{
				m_LCard.Add(LCard[i].m_Value);
				if(m_LCard[i].m_Parent != null)
				{
					m_LCapsule.Add(new MthCardCapsule(m_LCard[i]));
				}

				m_TimeLength = 0.5f;
				Vector2 Scale = Vector2.one;
				Scale.x = Scale.y= 0.001f;
				Vector2 toTranslate;
				// Every card's shrink target is computed from the first card's size: half the
				// width minus half the horizontal offset. For example, width 80 with m_DecalCardX
				// 10 gives x 35.
				toTranslate.x = LCard[0].m_Value.m_WL2.width/2f - LCard[0].m_Value.m_DecalCardX/2;
				toTranslate.y = LCard[0].m_Value.m_WL2.height/2f - LCard[0].m_Value.m_DecalCardY/2;
				m_Zoom1 = new ActionCardZoom(m_LCard[i], toTranslate, Scale,m_TimeLength/2.0f);
			
				m_CurrentZoom = 1;
			
				ScPlayBase.m_CurrentScene.m_ActionMgr.Add(m_Zoom1);
			}
		}
		else
		{
			MthCardGroupDeck.ChangeDeck(m_NewDeck);
			LCard = ScPlayBase.m_CurrentScene.m_LvlInstance.m_CardGroupDeck.m_LEqtGroupElt;

			for(int i =0;i<LCard.Count;i++)
			{
				
				m_LCard.Add(LCard[i].m_Value);
				
				if(m_LCard[i].m_Parent != null)
				{
					m_LCapsule.Add(new MthCardCapsule(m_LCard[i]));
				}
				m_TimeLength = 0.5f;
				Vector2 Scale = Vector2.one;
				Scale.x = Scale.y= 0.001f;
				Vector2 toTranslate;
				toTranslate.x = LCard[0].m_Value.m_WL2.width/2f - LCard[0].m_Value.m_DecalCardX/2;
				toTranslate.y = LCard[0].m_Value.m_WL2.height/2f - LCard[0].m_Value.m_DecalCardY/2;
				m_Zoom1 = new ActionCardZoom(m_LCard[i], toTranslate, Scale,m_TimeLength/2.0f);
				
				m_CurrentZoom = 1;
				// The new card's shrink is started and jumped straight to its end, so the card
				// begins tiny before the queued grow zoom brings it to scale one at offset zero.
				m_Zoom1.StartAction();
				m_Zoom1.ToTheEnd();

				if(m_NewDeck.Count!=0)
				{
					m_Zoom2 = new ActionCardZoom(m_LCard[i], Vector2.zero, Vector2.one,m_TimeLength/2.0f);
					ScPlayBase.m_CurrentScene.m_ActionMgr.Add(m_Zoom2);
				}
				else
				{
					// For an empty new deck, no grow zoom is made and the action ends on the next
					// DoAction.
					m_DoAction = false;
				}
			}
			if(m_NewDeck.Count==0)
				m_DoAction = false;
		}
		m_DeckChanged = false;
	}
	
	public override bool DoAction()
	{

		if(!m_DoAction)
		{
			EndAction();
			return false;
		}
		// Only the last card's shrink is checked, through its m_DoAction flag.
		if (m_Zoom1!=null && m_Zoom1.m_DoAction == false)
		{
			// m_DeckChanged makes the swap run once; later calls only wait for the grow zoom.
			if(!m_DeckChanged)
			{
				m_DeckChanged = true;

				// The old cards' capsules are destroyed and both lists emptied before the deck is
				// swapped and the lists are rebuilt from the new group.
				for(int i =0;i<m_LCapsule.Count;i++)
				{
					m_LCapsule[i].Destroy();
				}
				m_LCapsule.Clear();
				m_LCard.Clear();

				MthCardGroupDeck.ChangeDeck(m_NewDeck);
				LCard = ScPlayBase.m_CurrentScene.m_LvlInstance.m_CardGroupDeck.m_LEqtGroupElt;
				
				for(int i =0;i<LCard.Count;i++)
				{
					m_LCard.Add(LCard[i].m_Value);
					
					if(m_LCard[i].m_Parent != null)
					{
						m_LCapsule.Add(new MthCardCapsule(m_LCard[i]));
					}
					m_TimeLength = 0.5f;
					Vector2 Scale = Vector2.one;
					Scale.x = Scale.y= 0.001f;
					Vector2 toTranslate;
					toTranslate.x = LCard[0].m_Value.m_WL2.width/2f - LCard[0].m_Value.m_DecalCardX/2;
					toTranslate.y = LCard[0].m_Value.m_WL2.height/2f - LCard[0].m_Value.m_DecalCardY/2;
					m_Zoom1 = new ActionCardZoom(m_LCard[i], toTranslate, Scale,m_TimeLength/2.0f);
					
					m_CurrentZoom = 1;
					m_Zoom1.StartAction();
					m_Zoom1.ToTheEnd();
					if(m_NewDeck.Count!=0)
					{
						m_Zoom2 = new ActionCardZoom(m_LCard[i], Vector2.zero, Vector2.one,m_TimeLength/2.0f);
						ScPlayBase.m_CurrentScene.m_ActionMgr.Add(m_Zoom2);
					}
					else
					{
						m_DoAction = false;
					}
				}
			}
			
			// m_NewDeck.Count is tested first, so m_Zoom2 is not read when it was never created
			// for an empty new deck.
			if(m_NewDeck.Count==0 || m_Zoom2.m_DoAction == false)
			{
				for(int i =0;i<m_LCapsule.Count;i++)
				{
					m_LCapsule[i].Destroy();
				}
				
				m_LCapsule.Clear();
				m_DoAction = false;
			}
		}
		return true;
	}
}
