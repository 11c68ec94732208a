using UnityEngine;

/// <summary>
/// Radar pulse: a halo grows from the centre (the card's centre once a card is set) to
/// m_MaxRadius reference units while fading out, over m_Duration seconds. DoAction and OnGUI
/// return false once it has finished.
/// </summary>
public class ActionRadar : ActionCardBase
{
	public Texture2D m_TexRadar = Resources.Load("Images/Fx/halo") as Texture2D;
	public float m_Duration = 1f;
	public float m_MaxRadius = 200f;

	protected Vector2 m_Center;
	float m_StartTime;
	bool m_DoAction = false;

	public ActionRadar()
		: base()
	{}

	public void SetCenter(Vector2 _Center)
	{
		m_Center = _Center;
	}

	public void SetCardCenter(MthCardBase _Card)
	{
		SetCard(_Card);
	}

	override public void StartAction()
	{
		m_StartTime = Time.time;
		m_DoAction = true;
	}

	// 0 at the start, 1 when finished.
	float GetProgress()
	{
		return Mathf.Min(1f, (Time.time - m_StartTime) / m_Duration);
	}

	protected virtual float GetMaxRadius()
	{
		return m_MaxRadius;
	}

	override public bool DoAction()
	{
		if (GetProgress() >= 1f)
		{
			m_DoAction = false;
		}
		return m_DoAction;
	}

	override public bool OnGUI()
	{
		if (!m_DoAction || GetProgress() >= 1f)
		{
			return false;
		}
		Vector2 center = (m_Card != null) ? m_Card.GetVisibleCardRect().center : m_Center;
		float radius = GetMaxRadius() * GetProgress();
		Color l_Backup = GUI.color;
		Color l_Color = l_Backup;
		l_Color.a *= 1f - GetProgress();
		GUI.color = l_Color;
		GUI.DrawTexture(GUIUtil.AdaptToScreenR(new Rect(center.x - radius, center.y - radius, 2f * radius, 2f * radius)), m_TexRadar);
		GUI.color = l_Backup;
		return true;
	}

	override public void EndAction()
	{
		m_DoAction = false;
		m_Card = null;
	}
}
