/*
 * Flips a card with a squash-and-grow animation. The card's horizontal zoom shrinks to 0.1 over
 * half the time, the card is turned, and then it grows back to full zoom over the other half. When
 * the card sits inside a group, a capsule wraps it during the flip. The capsule is destroyed when
 * the flip ends or is cancelled.
 */
using UnityEngine;

public class ActionCardTurn : ActionCardBase
{
	public bool					m_IsActionFinished = false;
	public bool					m_IsCardTurned = false;
	
	public MthCardCapsule 	m_Capsule;
	
	public ActionCardZoom	m_Zoom1;
	public ActionCardZoom	m_Zoom2;
	
	public int 			m_CurrentZoom=1;
	
	public float		m_TimeStart;
	public float		m_TimeLength;
	
	public ActionCardTurn(MthCardBase _Card,float _HowLong)
	{
		SetCard(_Card);
		
		m_TimeLength= _HowLong;
	}
	
	void Update()
	{
	}
	
	 public override void StartAction()
	{
		if ((m_Card.m_Parent != null) && (m_Card.m_Parent is MthCardGroupBase))
		{
			m_Capsule = new MthCardCapsule(m_Card);
		}

		Vector2 t_ZoomToGo = Vector2.one;
		t_ZoomToGo.x = 0.1f;

		Vector2 t_PosToGo = new Vector2();
		t_PosToGo.x = m_Card.m_WL2.width / 2 - (m_Card.m_DecalCardX / 2);	// on va les mettre vers le centre en x
		t_PosToGo.y = 0;
				
		Vector2 t_NewZoom = new Vector2();
		t_NewZoom.x = 0;
		t_NewZoom.y = 0;
				
		m_Zoom1 = new ActionCardZoom(m_Card, t_PosToGo, t_ZoomToGo, m_TimeLength /2);
		m_Zoom2 = new ActionCardZoom(m_Card, t_NewZoom, Vector2.one, m_TimeLength /2);
		
		m_CurrentZoom = 1;
		m_Zoom1.StartAction();
		m_TimeStart = Time.time;
	}
	
	public void	CancelAction()
	{
		if (m_Capsule != null)
		{
			m_Capsule.Destroy();
		}
		
		m_IsActionFinished = true;
	}
	
    public override bool DoAction ()
	{
		// Once the flip has finished or been cancelled, every later call returns false.
		if (m_IsActionFinished)
		{
			return false;
		}
		
		if (m_CurrentZoom == 1)
		{
			if (!m_Zoom1.DoAction())
			{
				m_Card.Turn();
				m_IsCardTurned = true;
				
				m_CurrentZoom = 2;
				// Zoom2 reads its start zoom in StartAction, so setting this first makes the grow
				// begin from the same 0.1 width the shrink ended on.
				m_Card.m_ZL2.x = 0.1f;
				
				m_Zoom2.StartAction();
			}
			return true;
		}
		else
		{
			if (m_Zoom2.DoAction())
			{
				return true;
			}
			else
			{
				if (m_Capsule != null)
				{
					m_Capsule.Destroy();
				}
				
				m_IsActionFinished = true;
				return false;
			}
		}
	}
}
