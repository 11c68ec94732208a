/*
 * Morphs a multiplication group into a given new arrangement. A clone of _NewOrder is laid out at
 * the card's place plus an offset. Clones of every descendant of the card then fly over _duration
 * seconds to matching descendants of that layout, and EndAction puts the laid-out group into the
 * parent in place of the card. Non-multiplication cards leave m_DoAction false, and the action
 * ends on its first update.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionAnimReOrder : ActionCardBase 
{
	
	bool m_DoAction = false;
	
	List<MthCardBase> m_LCardInGp = new List<MthCardBase>();
	
	ActionParallel m_ActPara = new ActionParallel();
	ActionSerie m_ActSerie = new ActionSerie();
	
	MthCardGroupMult m_GpMFinal;
	
	MthCardBase m_NewOrder;
	
	bool CardiSInde = false;
	
	float m_Duration = 1;

	Vector2 m_Decalage = Vector2.zero;
	
    public ActionAnimReOrder(MthCardBase _card, MthCardBase _NewOrder, float _duration,float _DecX=0, float _DecY = 0)
    {
        SetCard(_card);
		m_NewOrder = _NewOrder;

		if (MthLevelInst.m_Instance.m_LCardInde.Contains(_card))
		{
			CardiSInde = true;	
		}
		
		m_Duration = _duration;
		// _DecX and _DecY shift the target layout; for example, (10, -5) adds 10 to x and -5 to y
		// of both its global and local rectangles.
		m_Decalage = new Vector2 (_DecX,_DecY);
		
    }
	
	public override void StartAction ()
	{
	
		
		if (m_Card is MthCardGroupMult) 
		{
			
			MthCardGroupMult GpM = (MthCardGroupMult) m_Card;
			
			
			GpM.ShowCard(false);
			
			List<MthCardBase>  LCtoMo = new List<MthCardBase>();
			GpM.GetAllChildRecus(ref LCtoMo);
			
			List<MthCardBase>  LCtoMoTest = new List<MthCardBase>();
			

			
				m_GpMFinal = (MthCardGroupMult)m_NewOrder.Clone() ;
			
				// Layout is computed once to size the clone, then again after its rectangles are
				// copied from the card and offset, so its descendants get final global positions.
				m_GpMFinal.ComputeLocal();
				m_GpMFinal.ComputeGlobal(Vector2.one,Vector2.zero);
				
				m_GpMFinal.m_WG2 = m_Card.m_WG2;
				m_GpMFinal.m_WL2 = m_Card.m_WL2;
				m_GpMFinal.m_ZG2 = m_Card.m_ZG2;
				m_GpMFinal.m_ZL2 = m_Card.m_ZL2;
				
				m_GpMFinal.m_WG2.x+=m_Decalage.x;
				m_GpMFinal.m_WG2.y+=m_Decalage.y;
				
				m_GpMFinal.m_WL2.x+=m_Decalage.x;
				m_GpMFinal.m_WL2.y+=m_Decalage.y;
				

				m_GpMFinal.ComputeLocal();
				m_GpMFinal.ComputeGlobal(Vector2.one,Vector2.zero);

				// LCtoMoTest holds the destination descendants; its length may differ from the
				// clone list.
				m_GpMFinal.GetAllChildRecus(ref LCtoMoTest);
		
			//Copie des carte
			for (int i=0;i<LCtoMo.Count;i++) 
			{
				m_LCardInGp.Add(LCtoMo[i].Clone());
				
				
				m_LCardInGp[i].m_WL2 = LCtoMo[i].m_WG2;
				m_LCardInGp[i].m_ZL2 = LCtoMo[i].m_ZG2;
				
				
				MthLevelInst.m_Instance.m_LCardInde.Add(m_LCardInGp[i]);
				
			}
			
			
			
			bool[] usedDes = new bool[m_LCardInGp.Count];
			bool[] usedCard = new bool[m_LCardInGp.Count];
			
			for (int i=0;i<usedDes.Length;i++) 
			{
				usedDes[i] = false;
			}
			
			for (int i=0;i<usedCard.Length;i++) 
			{
				usedCard[i] = false;
			}
			
			// First pass: each clone takes the first free destination whose absolute value
			// compares equal to its own.
			for (int i=0;i<m_LCardInGp.Count;i++) 
			{
				for (int j=0;j<LCtoMoTest.Count;j++) 
				{
					if (!usedDes[j]) 
					{
					
						if (m_LCardInGp[i].CompareAbsoluteValue(LCtoMoTest[j])!= 
						    MthCardBase.ComparedAbsoluteValue.DifferentValue) 
						{
		
							usedDes[j] = true;
							usedCard[i] = true;
							
							m_ActPara.AddAction(new ActionCardZoom(m_LCardInGp[i],
							                                       LCtoMoTest[j].GetGlobalPos(),
							                                       LCtoMoTest[j].m_ZG2,m_Duration));
							
							break;
						}
						
					}
				}
				
				
			}
			
			// Second pass: a clone with no match takes the first top-level element of the target
			// whose index in LCtoMoTest is free, and that element is replaced by a copy of the
			// clone, so the final group holds the moving card's content.
			for (int i=0;i<usedCard.Length;i++) 
			{
				if (!usedCard[i])
				{
					for (int j=0;j<m_GpMFinal.m_LEqtGroupElt.Count;j++) 
					{
						int k = LCtoMoTest.IndexOf(m_GpMFinal.m_LEqtGroupElt[j].m_Value);
						// k is checked against usedDes because LCtoMoTest can have more entries
						// than there are clones.
						if (k >= 0 && k < usedDes.Length && !usedDes[k]) 
						{
							
							usedCard[i] = true;
							usedDes[k] = true;
							m_ActPara.AddAction(new ActionCardZoom(m_LCardInGp[i],
							                                       m_GpMFinal.m_LEqtGroupElt[j].m_Value.GetGlobalPos(),
							                                       m_GpMFinal.m_LEqtGroupElt[j].m_Value.m_ZG2,m_Duration));
							m_GpMFinal.ReplaceChild(m_GpMFinal.m_LEqtGroupElt[j].m_Value,m_LCardInGp[i].Clone());
							
							break;
						}
					}
					
					
				}
			}
			
			
			
			m_ActSerie.AddAction(m_ActPara);
			m_ActSerie.StartAction();
			
		m_DoAction = true;
			
		}
	
	}

	
	public override bool DoAction ()
	{
		if (!m_DoAction) 
		{
			EndAction();
			return false;	
		}
		
		if (!m_ActSerie.DoAction()) 		
		{
			m_DoAction = false;
		}
		
		return true;
	}

	
	public override void EndAction ()
	{
		
		if (m_LCardInGp.Count!=0) 
		{
			for (int i=0;i<m_LCardInGp.Count;i++) 
			{
				MthLevelInst.m_Instance.m_LCardInde.Remove(m_LCardInGp[i]);
			}
		
			if (m_Card.m_Parent!= null)
			{ 
				m_Card.m_Parent.ReplaceChild(m_Card,m_GpMFinal);
				
				// From here on m_Card refers to the new group.
				m_Card = m_GpMFinal; 
				
				
			}

			if (CardiSInde)
			{
				MthLevelInst.m_Instance.m_LCardInde.Remove(m_Card);
				MthLevelInst.m_Instance.m_LCardInde.Add(m_GpMFinal);
			}
			
		}

	}


}
