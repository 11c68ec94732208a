/*
 * Holds an action open for m_WaitLength seconds of Time.fixedTime. DoAction and OnGUI apply the
 * same test, so the wait ends on whichever pass is polled.
 */
using UnityEngine;

public class ActionWait : ActionBase
{
	public float	m_WaitLength;
	public float m_StartTime;
	
	// -------------------------------------------------------------------------
	public	ActionWait()
	{	
	}
	// -------------------------------------------------------------------------
	public	ActionWait(float _Length)
	{	
		// The parameterless constructor leaves the length at 0, so the wait ends on the first
		// check after fixed time advances.
		m_WaitLength = _Length;
	}
	
	// -------------------------------------------------------------------------
	public	override void StartAction()
	{
		m_StartTime = Time.fixedTime;
	}

	// -------------------------------------------------------------------------
	public	override	bool	DoAction()
	{
		if (Time.fixedTime > (m_StartTime + m_WaitLength))
		{
			return false;
		}
		return true;
	}
	// -------------------------------------------------------------------------
	public	override	bool	OnGUI()
	{
		if (Time.fixedTime > (m_StartTime + m_WaitLength))
		{
			 return false;
		}
		return true;
	}
	// -------------------------------------------------------------------------
	public	override	void	ToTheEnd()
	{
		// A zero length ends the wait on the next check once fixed time has moved past the start.
		m_WaitLength = 0.0f;
	}

}
