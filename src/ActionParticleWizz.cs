/*
 * Moves a particle emitter along a widening spiral around a fixed point for a set time, emitting
 * every frame, then turns emission off. StartAction records the start time and places the emitter,
 * so it must run before DoAction, which advances the spiral until the time runs out.
 */
using UnityEngine;

public class ActionParticleWizz : ActionBase
{
	private GameObject m_Emitter;

	private float m_HowLong;

	private float m_StartTime;

	private Vector3 m_Center;

	private float m_Radius;

	private float m_Theta;

	public ActionParticleWizz(GameObject _Emitter, float _HowLong, Vector2 _Center)
	{
		this.m_Emitter = _Emitter;
		this.m_HowLong = _HowLong;
		// Maps a point given in 1024×768 units to local space, centred on the screen with y
		// flipped, and widens x by the aspect ratio; for example (512, 384) maps to (0, 0).
		this.m_Center.x = (_Center.x - 512f) * 11.4f / 1024f * (float)Screen.width / (float)Screen.height;
		this.m_Center.y = -(_Center.y - 384f) * 11.4f / 768f;
		this.m_Center.z = 0f;
		this.m_Theta = -2.09439516f;
		this.m_Radius = 0.75f;
	}

	public override void StartAction()
	{
		this.m_StartTime = Time.time;
		Vector3 localPosition = this.m_Center;
		localPosition.x += this.m_Radius * Mathf.Cos(this.m_Theta);
		localPosition.y += this.m_Radius * Mathf.Sin(this.m_Theta);
		this.m_Emitter.transform.localPosition = localPosition;
	}

	public override bool DoAction()
	{
		if (Time.time > this.m_StartTime + this.m_HowLong)
		{
			this.EndAction();
			return false;
		}
		this.m_Emitter.particleEmitter.emit = true;
		// Turns at 5π radians per second (2.5 turns) while the radius grows by 0.1 per second from
		// 0.75.
		this.m_Theta += Time.deltaTime * 3.14159274f * 5f;
		this.m_Radius += 0.1f * Time.deltaTime;
		Vector3 localPosition = this.m_Center;
		localPosition.x += this.m_Radius * Mathf.Cos(this.m_Theta);
		localPosition.y += this.m_Radius * Mathf.Sin(this.m_Theta);
		this.m_Emitter.transform.localPosition = localPosition;
		return true;
	}

	public override void EndAction()
	{
		this.m_Emitter.particleEmitter.emit = false;
	}
}
