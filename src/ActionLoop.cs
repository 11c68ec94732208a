/*
 * Repeats an ActionSerie m_NbLoop times and counts a loop each time the base DoAction or OnGUI
 * returns false.
 */
using UnityEngine;
public class ActionLoop : ActionSerie
{
	public int m_CurrentLoop = 0;
	public int m_NbLoop = 1;

	// Ctor
	public ActionLoop(int _NbLoop)
	{ 
		m_NbLoop = _NbLoop; 
	}

	override public void StartAction()
	{
		base.StartAction();
		m_CurrentLoop = 0;
	}

	public override bool OnGUI()
	{
		// OnGUI and DoAction both advance the same m_CurrentLoop.
		bool lEndOfSerie = base.OnGUI();
		if (lEndOfSerie == true)
		{
			return true;            
		}
		else
		{
			m_CurrentLoop++;
			// With m_NbLoop 3, the third false from the serie ends the loop.
			if (m_CurrentLoop == m_NbLoop)
			{
				return false;
			}
            else
            {
                return true;
            }
		}
	}

	public override bool DoAction()
	{
        bool lEndOfSerie = base.DoAction();
		if (lEndOfSerie == true)
		{
			return true;            
		}
		else
		{
			m_CurrentLoop++;
			if (m_CurrentLoop == m_NbLoop)
			{
				return false;
			}
            else
            {
                return true;
            }
		}
	}
}
