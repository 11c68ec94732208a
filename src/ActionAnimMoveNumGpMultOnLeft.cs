/*
 * Animates a multiplication group being rearranged by ReOrderNumLeft. The group is hidden, and
 * clones of its cards fly over 1 s to matching slots of the reordered group. EndAction then puts
 * the reordered group into the parent in place of the original. Cards of any other type leave
 * m_DoAction false, so the first DoAction call ends the action with nothing to undo.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionAnimMoveNumGpMultOnLeft : ActionCardBase 
{
	
	bool m_DoAction = false;
	
	List<MthCardBase> m_LCardInGp = new List<MthCardBase>();
	
	ActionParallel m_ActPara = new ActionParallel();
	ActionSerie m_ActSerie = new ActionSerie();
	
	MthCardGroupMult m_GpMFinal;
	
	bool CardiSInde = false;
	
    public ActionAnimMoveNumGpMultOnLeft(MthCardBase _card)
    {
        SetCard(_card);
		
		// Remembered so EndAction can swap the reordered group into m_LCardInde in place of this
		// card.
		if (MthLevelInst.m_Instance.m_LCardInde.Contains(_card))
		{
			CardiSInde = true;	
		}
		
    }
	
	public override void StartAction ()
	{
		
		
		if (m_Card is MthCardGroupMult) 
		{
			
			MthCardGroupMult GpM = (MthCardGroupMult) m_Card;
			GpM.ShowCard(false);
			
			List<MthCardBase>  LCtoMo = new List<MthCardBase>();
			GpM.GetLCardInGroup(ref LCtoMo);
			
			m_GpMFinal = GpM.ReOrderNumLeft();
		
			//Copie des carte
			for (int i=0;i<LCtoMo.Count;i++) 
			{
				m_LCardInGp.Add(LCtoMo[i].Clone());
				
				
				// Local values are set to the originals' global ones, so each clone starts where
				// its original sits on screen.
				m_LCardInGp[i].m_WL2 = LCtoMo[i].m_WG2;
				m_LCardInGp[i].m_ZL2 = LCtoMo[i].m_ZG2;
				
				
				MthLevelInst.m_Instance.m_LCardInde.Add(m_LCardInGp[i]);
				
			}
			
			// Each destination slot is used once, and a card stops at its first match,
			// so each card flies to a single slot.
			bool[] usedDes = new bool[m_LCardInGp.Count];
			for (int i=0;i<usedDes.Length;i++) 
			{
				usedDes[i] = false;
			}
			
			for (int i=0;i<m_LCardInGp.Count;i++) 
			{
				for (int j=0;j<m_GpMFinal.m_LEqtGroupElt.Count;j++) 
				{
					if (!usedDes[j]) 
					{
					
						// For example, with clones [x, 3] and reordered slots [3, x], x skips slot
						// 0 and takes slot 1, then 3 takes slot 0.
						if (m_LCardInGp[i].CompareAbsoluteValue(m_GpMFinal.m_LEqtGroupElt[j].m_Value)!= 
						    MthCardBase.ComparedAbsoluteValue.DifferentValue) 
						{
		
							usedDes[j] = true;
							m_ActPara.AddAction(new ActionCardZoom(m_LCardInGp[i],
							                                       m_GpMFinal.m_LEqtGroupElt[j].m_Value.GetGlobalPos(),
							                                       m_GpMFinal.m_LEqtGroupElt[j].m_Value.m_ZG2,1));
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
		// An empty clone list means StartAction did nothing, so there is nothing to remove or
		// replace.
		if (m_LCardInGp.Count!=0) 
		{
			for (int i=0;i<m_LCardInGp.Count;i++) 
			{
				MthLevelInst.m_Instance.m_LCardInde.Remove(m_LCardInGp[i]);
			}
		
			if (m_Card.m_Parent!= null)
			{ 
				
				m_Card.m_Parent.ReplaceChild(m_Card,m_GpMFinal);
				
				
			}

			if (CardiSInde)
			{
				MthLevelInst.m_Instance.m_LCardInde.Remove(m_Card);
				MthLevelInst.m_Instance.m_LCardInde.Add(m_GpMFinal);
			}
			
		}
		
		

		

	}


}
