/*
 * Starts the cinema screen disappearing. When built with _WaitForInvisible true, the action keeps
 * running until the decor reports the Invisible state; otherwise it ends on its first DoAction.
 */
using UnityEngine;

public class ActionCineStartDisappear : ActionBase
{
	bool m_DoAction;

	bool m_WaitForInvisible = false;

	public ActionCineStartDisappear (bool _WaitForInvisible = false)
	{
		m_WaitForInvisible = _WaitForInvisible;
	}
	public override void StartAction ()
	{
		ScPlayBase.m_CurrentScene.m_MthDecor.CineStartDisappearing();
		if(m_WaitForInvisible)
		{ 
			m_DoAction = true;
		}
		else
		{
			m_DoAction = false;
		}

	}
	public override bool DoAction ()
	{
		if(!m_DoAction)
		{
			return false;
		}

		// Reaching Invisible only clears the flag; the action returns true once more and ends on
		// the next call.
		if(ScPlayBase.m_CurrentScene.m_MthDecor.m_CineState == MthDecor.CinemaScreenState.Invisible)
		{
			m_DoAction = false;
		}



		return true;
	}
}
