using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Radar pulse around a card that is looked for, its centre kept up to date by the caller. The
/// pulse stops at the nearest blocking rect (the other cards), so it rings only that card.
/// </summary>
public class ActionRadarDetector : ActionRadar
{
	List<Rect> m_LBlock = new List<Rect>();

	public ActionRadarDetector()
		: base()
	{}

	public void SetLBlock(List<Rect> _LBlock)
	{
		m_LBlock = _LBlock;
	}

	public void UpdateCenter(Vector2 _Center)
	{
		SetCenter(_Center);
	}

	protected override float GetMaxRadius()
	{
		float radius = m_MaxRadius;
		foreach (Rect R in m_LBlock)
		{
			radius = Mathf.Min(radius, GeometryUtil.DistToRect(R, m_Center));
		}
		return radius;
	}
}
