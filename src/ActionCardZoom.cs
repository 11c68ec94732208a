/*
 * Tweens a card in a straight line from its current local position and zoom to a target position
 * and zoom over a set time. Each DoAction call writes the card's rect and zoom. StartAction must
 * run first to capture the start values, and ToTheEnd jumps straight to the target.
 */
using UnityEngine;

public class ActionCardZoom : ActionCardBase
{
	public Vector2		m_PosToGo;
	public Vector2		m_ZoomToGo;
	public float		m_TimeLength;
	
	public Vector2		m_PosStart;
	public Vector2		m_ZoomStart;
	public float		m_TimeStart;
	public bool			m_DoAction;
	
	public ActionCardZoom(MthCardBase _Card, Vector2 _zoom,float _HowLong)
	{
		// A null card returns before SetCard and leaves m_DoAction false, so the other methods do
		// nothing.
		if (_Card == null)
		{
			Debug.Log("ActionCardZoom Card is Null");								
			return;
		}
		
		SetCard(_Card);

		// This centers the zoomed card on its global rect. For example, global x 100 and width
		// 200, with local width 200 and zoom 0.5, give 100 + 100 - 50 = 150.
		m_PosToGo.x = _Card.m_WG2.x + 0.5f * m_Card.m_WG2.width - (0.5f * _zoom.x * m_Card.m_WL2.width);
		m_PosToGo.y = _Card.m_WG2.y + 0.5f * m_Card.m_WG2.height - (0.5f * _zoom.y * m_Card.m_WL2.height);
		
		m_ZoomToGo = _zoom;
		m_TimeLength = _HowLong;
		m_DoAction = true;
	}
	
	public ActionCardZoom(MthCardBase _Card, Vector2 _PosToGo,Vector2 _zoom,float _HowLong)
	{
		if (_Card == null)
		{
			Debug.Log("ActionCardZoom Card is Null");								
			return;
		}
		
		SetCard(_Card);
		
		m_PosToGo = _PosToGo;
		m_ZoomToGo = _zoom;
		m_TimeLength = _HowLong;
		m_DoAction = true;
	}
	
	 public override void StartAction()
	{
		if (m_Card == null)
		{
			return;
		}
		m_TimeStart = Time.time;
		
		m_ZoomStart = m_Card.m_ZL2;
		
		m_PosStart.x = m_Card.m_WL2.x;
		m_PosStart.y = m_Card.m_WL2.y;
	}
	
    public override bool DoAction ()
	{
		if (m_Card == null)
		{
			return false;
		}
		
		if (!m_DoAction)
		{
			return false;
		}
		
		float	t_NewTime = Time.time;
		
		// At or past the end, the target is written exactly and m_DoAction is cleared, so later
		// calls return false. A zero length snaps to the target on the first call.
		if (t_NewTime >= m_TimeStart + m_TimeLength)
		{
			m_Card.m_ZL2 = m_ZoomToGo;
			m_Card.m_WL2.x = m_PosToGo.x;
			m_Card.m_WL2.y = m_PosToGo.y;
			
			m_DoAction = false;
			return false;
		}
		float	t_Percent = (t_NewTime - m_TimeStart) / m_TimeLength;
		
		m_Card.m_ZL2.x = m_ZoomStart.x * (1 - t_Percent) + t_Percent * m_ZoomToGo.x;
		m_Card.m_ZL2.y = m_ZoomStart.y * (1 - t_Percent) + t_Percent * m_ZoomToGo.y;
		
		m_Card.m_WL2.x = m_PosStart.x * (1 - t_Percent) + t_Percent * m_PosToGo.x;
		m_Card.m_WL2.y = m_PosStart.y * (1 - t_Percent) + t_Percent * m_PosToGo.y;
		
		return true;
		
	}
	

	public override void ToTheEnd()
	{
		if (m_Card == null)
		{
			return ;
		}
		m_Card.m_ZL2 = m_ZoomToGo;
		m_Card.m_WL2.x = m_PosToGo.x;
		m_Card.m_WL2.y = m_PosToGo.y;
		
		m_DoAction = false;
	}
	
	 public override void EndAction()
	{
	}
}
