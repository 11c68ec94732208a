/*
 * Adds its card to m_Group, with the sign flag from the constructor, when the action runs;
 * AddToSide is not called from anywhere in this class.
 */
using UnityEngine;

public class ActionAddToGroup : ActionCardBase
{
	public MthCardGroupBase m_Group;
	public bool m_IsPositiv = true;
	
	public ActionAddToGroup(MthCardBase _Card, bool _IsPositiv, MthCardGroupBase _Group) {
		SetCard(_Card);
		
		m_IsPositiv = _IsPositiv;
		m_Group = _Group;
	}
	
	public override void StartAction()
	{
	}

	private void AddToSide( MthCardBase _Card, MthCardBase _Side)
	{
		if( _Side is MthCardGroupAdd)
		{
			MthCardGroupAdd card_Group = _Side as MthCardGroupAdd;
			
			card_Group.Add(_Card);
			_Card.m_WG2 = _Card.m_WL2;
		}
		
	}
	
	public override bool DoAction()
	{
		m_Group.Add(m_Card, m_IsPositiv, false);
		// Returning false ends the action after this single step, so the card is added only once.
		return false;
	}
}
