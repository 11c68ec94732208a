/*
 * Keeps a string card locked while it is the only element on its side of the equation. StartAction
 * takes the lock; DoAction calls EndAction to release it once the parent group holds more than one
 * element.
 */
using UnityEngine;

public class ActionBlockAloneZero : ActionCardBase
{
	MthCardGroupAdd m_MySide;
	
	public bool m_DoAction;


	public ActionBlockAloneZero(MthCardBase _card)
	{
		SetCard(_card);
		m_MySide =  (MthCardGroupAdd)(_card.GetBoardParent());
	}
	public override void StartAction()
	{
		m_DoAction = true;
		
		((MthCardEltStr)m_Card).Lock(true);
		
		
	}
	
	public override bool DoAction()
	{
		if(!m_DoAction)
		{
			EndAction();
			return false;
		}
		
		if(m_MySide.CountElt() > 1)
		{
			m_DoAction = false;
		}
		return true;
	}
	
	public override void EndAction()
	{
		
		((MthCardEltStr)m_Card).Lock(false);
	}
}
