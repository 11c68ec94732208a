using UnityEngine;

public class ActionCardShow : ActionCardBase
{
	bool	m_Show;

	public ActionCardShow(MthCardBase _Card, bool _Show)
	{
		SetCard(_Card);
		m_Show = _Show;
	}
	
	void Update()
	{
	}
	
    public override bool DoAction ()
	{
		m_Card.m_ShowCard = m_Show;
		// Returns false, so this action ends once the card state is set.
		return false;
	}
}
