/*
 * Nudges a card toward a target and back, in a loop. Each cycle of m_TotalLength seconds eases out
 * to the target, returns, then rests at the start for m_StopLength. EndAction puts the card back
 * at its start.
 */
using UnityEngine;

public class ActionCardWantsToGo : ActionCardBase
{
	public Vector2	m_PosStart;
	public Vector2	m_PosToGo;
	public float		m_StartTime;
	public float		m_StopLength;
	public float		m_TotalLength;
	public float		m_MoveLength = 0.5f;

	public ActionCardWantsToGo(MthCardBase _Card, Vector2 _where)
	{
		SetCard(_Card);
		m_PosToGo = _where;
	}
	
	void Update()
	{
	}
	
	 public override void StartAction()
	{
		m_PosStart.x = m_Card.m_WL2.x;
		m_PosStart.y = m_Card.m_WL2.y;
		m_TotalLength = m_MoveLength * 2 + m_StopLength;
	}
	
	public override void EndAction()
	{
		m_Card.m_WL2.x = m_PosStart.x;
		m_Card.m_WL2.y = m_PosStart.y;
	}
	
    public override bool DoAction ()
	{
		float t_Time = (Time.time - m_StartTime);

		// This wraps the elapsed time into one cycle. With m_MoveLength at 0.5 and m_StopLength
		// left at 0, a cycle lasts 1 second.
		t_Time = Mathf.Repeat(t_Time, m_TotalLength);
		
		if (t_Time < m_MoveLength)
		{
			float t_Percent = t_Time / m_MoveLength;
			
			// Squaring eases the move in: at 0.25 s the linear 0.5 becomes 0.25, so the card is a
			// quarter of the way there.
			t_Percent *= t_Percent;
			
			m_Card.m_WL2.x = m_PosStart.x * (1 - t_Percent) + (t_Percent * m_PosToGo.x);
			m_Card.m_WL2.y = m_PosStart.y * (1 - t_Percent) + (t_Percent * m_PosToGo.y);
		}
		else if (t_Time  < (2 * m_MoveLength))
		{
			float t_Percent = (t_Time - m_MoveLength)/ m_MoveLength;
			
			t_Percent = Mathf.Sqrt(t_Percent);

			m_Card.m_WL2.x = m_PosToGo.x * (1 - t_Percent) + (t_Percent * m_PosStart.x);
			m_Card.m_WL2.y = m_PosToGo.y * (1 - t_Percent) + (t_Percent * m_PosStart.y);
		}
		else
		{
			m_Card.m_WL2.x = m_PosStart.x ;
			m_Card.m_WL2.y = m_PosStart.y ;
		}
				
		return true;
	}
}
