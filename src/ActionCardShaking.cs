/*
 * Makes a card pulse for a fixed time by alternating two zooms. One goes toward the given zoom,
 * the other back to the zoom the card had when this was built, and both aim at the card's position
 * at construction.
 */
using UnityEngine;

public class ActionCardShaking : ActionCardBase
{
	public ActionCardZoom m_Zoom1;
	public ActionCardZoom m_Zoom2;
	
	public int 			m_CurrentZoom=1;
	
	public float		m_TimeStart;
	public float		m_TimeLength;

	public ActionCardShaking(MthCardBase _Card, Vector2 _zoom, float _OneZoomLength,float _HowLong)
	{
		SetCard(_Card);
		
		
		// Despite its name, this holds the card's position, not its zoom.
		Vector2 t_CurrentZoom = new Vector2();
		t_CurrentZoom.x = m_Card.m_WL2.x;
		t_CurrentZoom.y = m_Card.m_WL2.y;
		
		m_Zoom1 = new ActionCardZoom(_Card, t_CurrentZoom, _zoom, _OneZoomLength);
		m_Zoom2 = new ActionCardZoom(_Card, t_CurrentZoom, _Card.m_ZL2, _OneZoomLength);
		
		m_TimeLength = _HowLong;
	}
	
	 public override void StartAction()
	{
		m_CurrentZoom = 1;
		m_Zoom1.StartAction();
		m_TimeStart = Time.time;
	}
	
    public override bool DoAction ()
	{
		float t_NewTime = Time.time;
		
		// When time is up, the card is snapped back to its original zoom, whichever zoom was
		// running.
		if (t_NewTime >= m_TimeStart + m_TimeLength)
		{
			m_Card.m_ZL2 = m_Zoom2.m_ZoomToGo;
			return false;
		}
		
		if (m_CurrentZoom == 1)
		{
			if (!m_Zoom1.DoAction())
			{
				m_CurrentZoom = 2;
				m_Zoom2.StartAction();
			}
		}
		else
		{
			if (!m_Zoom2.DoAction())
			{
				m_CurrentZoom = 1;
				m_Zoom1.StartAction();
			}
		}
		return true;
	}
}
