/*
 * Plays a named 2D clip through GOMusicMgr after a delay counted in fixed time. DoAction polls
 * until the delay passes, then starts the clip and reports done. EndAction stops whatever source
 * that call returned.
 */
using UnityEngine;

public class ActionPlaySound : ActionBase
{
	private float m_StartTime;
	
	public readonly float m_WaitLength;
	public readonly string m_SoundName;
	public readonly float m_Volume;
	public AudioSource m_SoundSource = null;
	
	//---------------------------------------------------------------------------------------------
	public	ActionPlaySound(string _SoundName, float _Volume, float _WaitLength)
	{	m_SoundName = _SoundName;
		m_WaitLength = _WaitLength;
		m_Volume = _Volume;
	}
	
	//---------------------------------------------------------------------------------------------
	public	static	ActionPlaySound	CreatePlaySoundDefault(string _SoundName)
	{
		return( new ActionPlaySound(_SoundName, 1.0f, 0.0f) );
	}
	//---------------------------------------------------------------------------------------------
	public override void StartAction()
	{
		m_StartTime = Time.fixedTime;
	}
	
	public override bool DoAction()
	{
		// With the default wait of 0, the clip starts on the first DoAction where fixedTime has
		// moved past the start time.
		if (Time.fixedTime > (m_StartTime + m_WaitLength))
		{
			m_SoundSource = GOMusicMgr.PlayClip2D(m_SoundName, m_Volume);
			return (false);
		}
		
		return( true );
	}
	
	public	override	void	EndAction()
	{
		// The source is null until the clip has been started, so ending before the delay passes
		// stops nothing.
		if (m_SoundSource != null)
		{
			m_SoundSource.Stop();
		}

	}
}
