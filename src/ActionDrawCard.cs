/*
 * Draws a card along a path of position targets, blending position, zoom and alpha between them
 * over m_HowLong seconds. DoAction recomputes the card's layout each frame from the blended
 * values, and OnGUI sets the alpha and draws the card. Both stop once the time is up or EndAction
 * has cleared the card.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionDrawCard:ActionBase
{
	//***************************
	// Action to draw a card
	// time, position, zoom and alpha
	
	public MthCardBase						m_Card;

	public Vector2							m_Pos;
	public Vector2							m_Zoom;
	public float							m_Alpha;
	
	
	public float							m_HowLong;
	public float							m_StartTime;
	
	public List<PosTarget>		m_LPosTarget = new List<PosTarget>();


	
	public ActionDrawCard(MthCardBase _Card, Vector2 _Pos, Vector2 _Zoom,  float _HowLong)
	{
		m_Card = _Card;
		
		m_Card.m_WL2.x = 0;
		m_Card.m_WL2.y = 0;
		
		m_Pos = _Pos;
		m_Zoom = _Zoom;
		m_HowLong = _HowLong;
		
		m_LPosTarget.Clear();
		PosTarget t_PosTarget = new PosTarget(_Pos,m_Zoom,0);
		m_LPosTarget.Add(t_PosTarget);
		t_PosTarget = new PosTarget(_Pos,m_Zoom,_HowLong);
		m_LPosTarget.Add(t_PosTarget);
	}
	
	public ActionDrawCard(MthCardBase _Card, Vector2 _StartPos, Vector2 _EndPos, Vector2 _Zoom,  float _HowLong)
	{
		m_Card = _Card;
		
		m_Card.m_WL2.x = 0;
		m_Card.m_WL2.y = 0;
		
		m_Pos = _StartPos;
		m_Zoom = _Zoom;
		m_HowLong = _HowLong;
		
		m_LPosTarget.Clear();
		PosTarget t_PosTarget = new PosTarget(_StartPos,m_Zoom,0);
		m_LPosTarget.Add(t_PosTarget);
		t_PosTarget = new PosTarget(_EndPos,m_Zoom,_HowLong);
		m_LPosTarget.Add(t_PosTarget);
	}
	
	public void SetStartingPos(Vector2 _P)
	{
		PosTarget t_PosTarget = new PosTarget(_P,0);
		// Replaces only the first target and leaves the end target as it was.
		m_LPosTarget[0] = t_PosTarget;
		m_Pos = _P;
	}
	
	/// <summary>
	/// Finds the segment that holds the elapsed time and blends its two ends. As a side effect it
	/// also writes m_Alpha and m_Zoom, which OnGUI and DoAction then use.
	/// </summary>
	public Vector2 ComputePos(float _T)
	{
		float 	t_RealTime = _T - m_StartTime;

		int t_Index = 0;
		// Only inner targets are tested, so the index stays between 0 and Count - 2 and index + 1
		// is always valid. With the two targets built by the constructors, the index stays 0.
		for (int i=1; i<m_LPosTarget.Count-1; i++)
		{
			if (m_LPosTarget[i].m_Time < t_RealTime)
			{
				t_Index = i;
			}
		}

		
		float	t_Percent;
		// With target times 0 and 2 and 0.5 seconds elapsed, this is 0.25 before AsPercent.
		t_Percent = (t_RealTime - m_LPosTarget[t_Index].m_Time)/(m_LPosTarget[t_Index+1].m_Time - m_LPosTarget[t_Index].m_Time);
		t_Percent = MathUtil.AsPercent(t_Percent);
		
		Vector2	t_Pos = m_LPosTarget[t_Index].m_P 		* (1 - t_Percent) + 
						m_LPosTarget[t_Index+1].m_P 	* t_Percent;
						
		m_Alpha 	 = m_LPosTarget[t_Index].m_Alpha 	* (1 - t_Percent) + 
					   m_LPosTarget[t_Index+1].m_Alpha 	* t_Percent;
					
		m_Zoom = m_LPosTarget[t_Index].m_Zoom 	* (1 - t_Percent) + 
				 m_LPosTarget[t_Index+1].m_Zoom * t_Percent;
		
		return t_Pos;	
	}

	
	 public override void StartAction (){
        m_StartTime = Time.time;
        // Run once at start so that m_Alpha and m_Zoom hold the first target's values before the
        // first draw.
        ComputePos(m_StartTime);
    }
   
    public override void EndAction (){
        m_Card = null;
    }

    public override bool DoAction (){
		
		if (m_Card == null)
		{
			return false;
		}
		
		if (Time.time - m_StartTime >= m_HowLong)
        {
            return false;
        }
		
		m_Pos = ComputePos(Time.time);
		m_Card.ComputeLocal();
		m_Card.ComputeGlobal(m_Zoom,m_Pos);
		
		return true;
	}

	
	 public override bool OnGUI ()
	{
		if (m_Card == null)
		{
			return false;
		}
		
		if (Time.time - m_StartTime >= m_HowLong)
        {
            return false;
        }
		m_Card.SetAlpha(m_Alpha);
		m_Card.DrawCard();
		return true;
		
	}	
}
