using UnityEngine;

/// <summary>
/// Animation d'apparition d'une carte en fonction d'une direction
/// </summary>
public class ActionAnimAppears1 : ActionCardBase
{
	public enum Direction
	{
		Up,
		Down,
		Left,
		Right
	}
	
	public MthCardCapsule m_Capsule = null;
	public MthCardBase m_ManipulatedCard;
	
	public bool m_BlockMovement = false;
	public float m_TimeStart;
	public float m_HowLong = 0.125f;
	public Direction m_Direction = Direction.Left;
	public bool m_ForceShowCard = true;
	public bool m_doAnimAlpha = true;
	
	public Vector2 m_ZoomStart = Vector2.one;
	public Vector2 m_ZoomEnd = Vector2.one;
	
	/// <summary>
	/// Start and end zoom both take the card's current zoom, so the zoom stays the same unless
	/// m_ZoomStart or m_ZoomEnd are changed after construction.
	/// </summary>
	public ActionAnimAppears1( MthCardBase _Card, Direction _direction, float _animDuration = 0.25f, bool _forceShowCard = false, bool _doAnimAlpha = true)
	{
		SetCard(_Card);
		m_Direction = _direction;
		m_ForceShowCard = _forceShowCard;
		m_doAnimAlpha = _doAnimAlpha;
		
		m_HowLong = _animDuration;
		m_ZoomStart = m_ZoomEnd = m_Card.m_ZL2;
	}
	
	public override void StartAction()
	{
		// On crée une capsule par défaut car la carte est déplacée
		if(m_BlockMovement && m_Card.m_Parent != null)
		{
			m_Capsule = new MthCardCapsule(m_Card);
		}
		
		// Current card to be manipulated. Capsule or original card
		if(m_BlockMovement && m_Capsule != null)
		{
			m_ManipulatedCard = m_Capsule;
		}
		else m_ManipulatedCard = m_Card;
	
		
		// On spécifie au départ que cette carte est forcément derrière.
		m_TimeStart = Time.time;
		m_ManipulatedCard.m_IsBehind = true;
		
		// On force l'affichage de la carte
		if(m_ForceShowCard)
			m_ManipulatedCard.ShowCard(true);
		
		// On cache la carte
		if(m_doAnimAlpha)
			m_ManipulatedCard.SetAlpha(0);
		
		m_ManipulatedCard.m_PercentMvtBehindX = 0;
		m_ManipulatedCard.m_PercentMvtBehindY = 0;
		
		// Suivant l'algorithme on change le pourcentage a 1
		switch(m_Direction)
		{
			case Direction.Left: m_ManipulatedCard.m_PercentMvtBehindX = 1; break;
			case Direction.Right: m_ManipulatedCard.m_PercentMvtBehindX = -1; break;
			case Direction.Up: m_ManipulatedCard.m_PercentMvtBehindY = 1; break;
			case Direction.Down: m_ManipulatedCard.m_PercentMvtBehindY = -1; break;
			
		}
	}

	public override bool DoAction()
	{
		float timeElapsed = Time.time - m_TimeStart;
		
		// Si le delai est dépassé on libère la carte
		if (timeElapsed >= m_HowLong)
		{
			
			switch(m_Direction)
			{
				case Direction.Left: 
				case Direction.Right:
					m_ManipulatedCard.m_PercentMvtBehindX = 0;
					break;
					
				case Direction.Up:
				case Direction.Down: 
					m_ManipulatedCard.m_PercentMvtBehindY = 0;
					break;
			}
			
			if(m_doAnimAlpha)
				m_Card.SetAlpha(1);
			if(m_ManipulatedCard == m_Capsule)
			{
				m_Capsule.Destroy();
			}
			
			return false;
		}
		
		// On descend le taux de propagation
		switch(m_Direction)
		{
			case Direction.Left: 
				// The offset falls linearly to 0, e.g. halfway through a Left animation it is 0.5.
				m_ManipulatedCard.m_PercentMvtBehindX = 1-timeElapsed/m_HowLong;
				break;
				
			case Direction.Right: 
				m_ManipulatedCard.m_PercentMvtBehindX = -(1-timeElapsed/m_HowLong);
				break;
				
			case Direction.Up: 
				m_ManipulatedCard.m_PercentMvtBehindY = 1-timeElapsed/m_HowLong;
				break;
				
			case Direction.Down: 
				m_ManipulatedCard.m_PercentMvtBehindY = -(1-timeElapsed/m_HowLong);
				break;
		}
		
		if(m_doAnimAlpha)
			m_Card.SetAlpha(timeElapsed/m_HowLong);
		
		// Zoom goes linearly from m_ZoomStart to m_ZoomEnd over m_HowLong.
		m_Card.m_ZL2 = m_ZoomStart + ((m_ZoomEnd - m_ZoomStart) * timeElapsed/m_HowLong);
		
		return true;
	}
}
