/*
 * Hides its card m_Delay (one) seconds after the action is built. The timer starts in the
 * constructor using Time.fixedTime, and DoAction returns true until that time has passed.
 */
using UnityEngine;

public class ActionAnimCardDisapear : ActionCardBase
{
	private float m_StartTime;
	private float m_Delay = 1;
	
	public ActionAnimCardDisapear( MthCardBase _Card)
	{
		this.SetCard(_Card);
		m_StartTime = Time.fixedTime;
	}

	public override bool DoAction()
	{
		float elapsedTime = (Time.fixedTime - m_StartTime) /m_Delay;
		if(elapsedTime >= 1)
		{
			m_Card.m_ShowCard = false;
			return false;
		}
		
		return true;
	}
}
