/*
 * Models one crack as a segment from m_P0 at angle m_Alpha with length m_Length. ComputePos widens
 * it into a quad whose corners go into m_APos: half-width m_Width0 across m_P0 along m_Alpha0, and
 * m_Width1 across the far end m_P1 along m_Alpha1. CreateChild spawns a random crack from a point
 * on this one, and Intersect lets FxCrack reject children that cross others. m_P1 is only set by
 * ComputePos, so ComputePos must run before CreateChild.
 */
using System.Xml.XPath;
using System;
using UnityEngine;

public class FxOneCrack
{
	public Vector2 m_P0;
	public float m_Length;
	public float m_Alpha;
	public float m_Alpha0;
	public float m_Alpha1;
	public float m_Width0;
	public float m_Width1;
	
	public float m_PrefDir;
	public Vector2 m_Center;
	public float m_PrefLength;
	public int m_NbSon;
	public int m_NbSonMax;
	
	
	public Vector2 m_P1;
	public Vector2[] m_APos = new Vector2[4];
	public FxOneCrack()
	{
		
	}
	
	public FxOneCrack(Vector2 _P0,Vector2 _P1,float _Width,Vector2 _Center)
	{
		m_P0 = _P0;
		Vector2 V = _P1 - _P0;
		m_Length = V.magnitude;
		m_Alpha = Mathf.Atan2(V.y,V.x);
		
		m_PrefDir = m_Alpha + Mathf.PI / 2.0f;
		m_Center = _Center;
		m_PrefLength = 60.0f;
		
		m_Alpha0 = m_Alpha - Mathf.PI / 2.0f;
		m_Alpha1 = m_Alpha0;
		m_Width0 = _Width;
		m_Width1 = _Width;
		m_NbSon = 0;
		m_NbSonMax = 1;
	}
	
	public FxOneCrack(Vector2 _P0,float _LengthMin,float _LengthMax,float _AlphaStart,Vector2 _Center)
	{
		m_P0 = _P0;
		// Length is biased toward the minimum: p = 0.5 gives 0.35 of the range, so a range of 24
		// to 72 yields about 41. The crack runs perpendicular to _AlphaStart, turned by up to
		// PI/8, while its start edge lies along _AlphaStart.
		float p = UnityEngine.Random.Range(0.01f,1);
		m_Length = _LengthMin + Mathf.Pow(p,1.5f) * (_LengthMax - _LengthMin);
		m_Alpha = _AlphaStart + Mathf.PI / 2.0f; 
		m_PrefDir = m_Alpha ;
		m_Center = _Center;
		m_PrefLength = (_LengthMax + _LengthMin) / 2.0f;
		m_Alpha += UnityEngine.Random.Range(-Mathf.PI/8.0f,Mathf.PI/8.0f);
		m_Alpha0 = _AlphaStart; 
		m_Alpha1 = m_Alpha0 + UnityEngine.Random.Range(-0.1f,0.1f);
		m_Width0 = UnityEngine.Random.Range(2f,UnityEngine.Random.Range(_LengthMin,_LengthMax)/20.0f);
		m_Width1 = UnityEngine.Random.Range(1f,1f);
		m_NbSon = 0;
		m_NbSonMax = 1;
	}
	public float BlendAngle(float a0,float a1)
	{
		float x = Mathf.Cos(a0) + Mathf.Cos(a1);
		float y = Mathf.Sin(a0) + Mathf.Sin(a1);
		return Mathf.Atan2(y,x);
	}
	
	public FxOneCrack CreateChild(float _tmin,float _tmax,bool _OnlyOneSide,float _percentDouble)
	{
		m_NbSon++;
		
		Vector2 P;
		float t = 1;
		t = UnityEngine.Random.Range(_tmin,_tmax);
		
		P = m_P0 + t * (m_P1 - m_P0);
		
		
		// The child is perpendicular to this crack because the constructor adds PI/2. If m_PrefDir
		// has a cosine below -0.2 with a - PI/2, the first son is turned by PI; otherwise the
		// second son (m_NbSon == 2) is. Either way the two sons go opposite ways.
		float a = m_Alpha;
		if(!_OnlyOneSide)
		{
			int PrefDir = 0;
			if(m_NbSon == 2)
				PrefDir = 1;
		
			if(ProduitScalaire(m_PrefDir,a - Mathf.PI / 2.0f) < -0.2f)
			{
				a += (1 - PrefDir)*Mathf.PI / 1.0f;
			}
			else
			{
		
				a += PrefDir*Mathf.PI / 1.0f;
			}
		}
		else
		{
			// To point radially away from m_Center, PI/2 is subtracted here and then added back by
			// the constructor.
			Vector2 V = P - m_Center;
			a = Mathf.Atan2(V.y,V.x) - Mathf.PI / 2.0f;
		}
		
		// Children span 0.4 to 1.2 of m_PrefLength, which is 24 to 72 for the default 60. They
		// keep the parent's m_PrefLength rather than the constructor's midpoint.
		FxOneCrack OC = new FxOneCrack(P,m_PrefLength*0.4f,m_PrefLength*1.2f,a,m_Center);
		OC.m_PrefDir = m_PrefDir;
		
		OC.m_Center = m_Center;
		OC.m_PrefLength = m_PrefLength;
		
		OC.ComputePos();
		OC.m_NbSonMax = 2;
		if(UnityEngine.Random.value > _percentDouble)
			OC.m_NbSonMax = 1;
		return OC;
	
	}
	private float ProduitVectoriel(Vector2 P0,Vector2 P1,Vector2 P2)
	{
		Vector2 Di = P1 - P0;
		Vector2 Db = P2 - P0;
		
		double XPodi  = Db.x * Di.y - Di.x * Db.y;
		
		return (float)XPodi;
	}
	private float ProduitScalaire(float a0,float a1)
	{
		return Mathf.Cos(a0)*Mathf.Cos(a1) + Mathf.Sin(a0)*Mathf.Sin(a1);
	}
	private float ProduitScalaire(Vector2 d0,float a1)
	{
		return d0.x * Mathf.Cos(a1) + d0.y * Mathf.Sin(a1);
	}
	
	public void ComputePos()
	{
		m_APos[0] = m_APos[1] = m_P0;
		
		m_APos[0].x += Mathf.Cos(m_Alpha0)* m_Width0;
		m_APos[0].y += Mathf.Sin(m_Alpha0)* m_Width0;
		m_APos[1].x += -Mathf.Cos(m_Alpha0)* m_Width0;
		m_APos[1].y += -Mathf.Sin(m_Alpha0)* m_Width0;
		
		m_P1 = m_P0;
		m_P1.x += Mathf.Cos(m_Alpha)* m_Length;
		m_P1.y += Mathf.Sin(m_Alpha)* m_Length;

		m_APos[2] =  m_APos[3] = m_P1;
		m_APos[2].x += -Mathf.Cos(m_Alpha1)* m_Width1;
		m_APos[2].y += -Mathf.Sin(m_Alpha1)* m_Width1;
		m_APos[3].x += Mathf.Cos(m_Alpha1)* m_Width1;
		m_APos[3].y += Mathf.Sin(m_Alpha1)* m_Width1;
	
		
		// Swaps corners 1 and 3 when the cross product over the first three corners is negative,
		// keeping the winding that FxCrack.CreateMesh triangulates.
		if(ProduitVectoriel(m_APos[0],m_APos[1],m_APos[2]) < 0)
		{
			Vector2 V;
			V = m_APos[1];
			m_APos[1] = m_APos[3];
			m_APos[3] = V;
		}
	}

	
	/// <summary>
	/// Solves the two rays for their parameters, and parallel rays never count as crossing. Widths
	/// are ignored. The 0.01 lower bounds ignore crossings at either start point, so a child that
	/// starts on its parent is not rejected.
	/// </summary>
	public bool Intersect(Vector2 P1,float Alpha1,float Length1)
	{
		float x0 = Mathf.Cos(m_Alpha);
		float y0 = Mathf.Sin(m_Alpha);
		
		float x1 = Mathf.Cos(Alpha1);
		float y1 = Mathf.Sin(Alpha1);
		
		float D = x1*y0 - y1 * x0;
		if(D == 0)
			return false;
			
		// Compute the two parametric values t and s
		float t0 = ((m_P0.x - P1.x) * y0 - (m_P0.y - P1.y) * x0)/ D;
    	float t1 = - ((P1.x - m_P0.x) * y1 - (P1.y - m_P0.y) * x1) / D;
		
		bool Inter1 = (t1 >= 0.01f && t1 <= m_Length);
		bool Inter2 = (t0 >= 0.01f && t0 <= Length1);
		return Inter1 && Inter2;
	}
	public bool Intersect(FxOneCrack OC2)
	{
		return Intersect(OC2.m_P0,OC2.m_Alpha,OC2.m_Length);
	}

}
