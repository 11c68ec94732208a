/*
 * Runs a particle emitter as a timed action. The constructor turns a screen point into a local
 * position, StartAction moves the emitter there and turns emission on, and DoAction turns emission
 * off through EndAction once m_HowLong seconds pass.
 */
using UnityEngine;

public class ActionParticle : ActionBase
{	
    private GameObject m_Emitter;
    private float m_HowLong;
	private float m_StartTime;
	private Vector3 m_Center;



	public ActionParticle(GameObject _Emitter, float _HowLong, Vector2 _Center)
		{
			m_Emitter = _Emitter;
			m_HowLong = _HowLong;
		
			// Maps a point on a 1024 by 768 layout to local units centred on 512,384, with y
			// flipped. For example, 512,384 gives 0,0, and on a 4:3 screen x=1024 gives
			// 11.4*0.5*1.333, about 7.6.
			m_Center.x = 11.4f * (_Center.x-512)/1024.0f * Screen.width/Screen.height;
			m_Center.y = -11.4f* (_Center.y-384)/768.0f;
			m_Center.z = 0.0f;

		}





	
	public override void StartAction()
	{
        m_StartTime = Time.time;
		m_Emitter.transform.localPosition = m_Center;
		m_Emitter.particleEmitter.emit = true;
		
	}

	public override bool DoAction()
	{
		if ( Time.time > m_StartTime+m_HowLong)
		{
			EndAction();
			return false;
		}
		return true;
	}

	public override void EndAction()
	{		
		m_Emitter.particleEmitter.emit = false;
	}


}
