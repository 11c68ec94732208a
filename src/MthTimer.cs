/*
 * Counts down from m_TimeMax seconds using Time.time and exposes the remaining fraction, refreshed
 * only by UpdateTime.
 */
using UnityEngine;

// Just a timer, was called mthTimer in the past ...

public class MthTimer
{
	float m_TimeSinceStart;
	float m_StartTime;

	public float m_TimeMax = 10;
	public float m_PercentRemaining = 1.0f;
	public MthTimer()
	{
	}

	public void OnGUI ()
	{
	}
	
	public void StartTimer()
	{
		m_StartTime = Time.time;
		m_PercentRemaining = 1.0f;
		UpdateTime();
	}
	
	public float GetCurrentTimeSinceStart()
	{
		return Time.time - m_StartTime;
	}
	
	public float GetLastUpdatedTimeSinceStart()
	{
		return m_TimeSinceStart;
	}

	public void UpdateTime()
	{
		m_TimeSinceStart = GetCurrentTimeSinceStart();
		// Remaining fraction clamps at zero; with m_TimeMax 10 and 2.5 s elapsed it is 0.75.
		m_PercentRemaining = 1.0f - (m_TimeSinceStart / m_TimeMax);
		if(m_PercentRemaining <= 0.0f)
		{
			m_PercentRemaining = 0.0f;
		}
	}
}
