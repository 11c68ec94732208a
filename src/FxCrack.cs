/*
 * Grows and then shrinks an animated crack mesh. StartCrack seeds four sides of a square around
 * the impact and enters Creation. Update then adds random cracks at shrinking intervals until
 * StopCrack switches to Stopping, where cracks are removed five at a time until the state is
 * Ended. Each change recomputes every crack's corners into m_LPnt and rebuilds the mesh as one
 * quad per crack. A new crack is rejected if it crosses an existing crack or an edge of
 * m_RBoardLimit.
 */
using System.Xml.XPath;
using System;
using System.Collections.Generic;
using UnityEngine;

// this class manages the fracture when the marbles are destroyed
public class FxCrack : MonoBehaviour 
{
	public Vector2 m_Center;
	public Rect m_RBoardLimit; 
	private FxCrack.State m_State = FxCrack.State.Ended;
	
	// size of m_LPnt is modified each time the fracture is crated
	// we have computed the list of all the points defining the mesh
	public List<Vector2> m_LPnt = new List<Vector2>(); 
	
	public void StartCrack(Vector2 _PCenter,Rect _RBoardLimit,float _Delay)
	{
		if(!(MthLevelInst.m_Instance.m_Pto.m_FxCrack))
			return;
		
		m_RBoardLimit = _RBoardLimit;
		m_Center = _PCenter;
		m_NbBranch = 0;
	
		float Thck = 36.0f;
		_PCenter.x -= 5f;
		_PCenter.y -= 5f;
		
		m_LCrack.Clear();
		// The sides run corner to corner, clockwise on screen, at angles 0, PI/2, PI and -PI/2.
		// ComputeLCrack skips these four, so they are never drawn but still act as parents and
		// obstacles.
		m_LCrack.Add(new FxOneCrack(new Vector2(-Thck,-Thck) + _PCenter,new Vector2( Thck,-Thck) + _PCenter,1f,_PCenter));
		m_LCrack.Add(new FxOneCrack(new Vector2( Thck,-Thck) + _PCenter,new Vector2( Thck, Thck) + _PCenter,1f,_PCenter));
		m_LCrack.Add(new FxOneCrack(new Vector2( Thck, Thck) + _PCenter,new Vector2(-Thck, Thck) + _PCenter,1f,_PCenter));
		m_LCrack.Add(new FxOneCrack(new Vector2(-Thck, Thck) + _PCenter,new Vector2(-Thck,-Thck) + _PCenter,1f,_PCenter));
		
		m_LCanHaveChild.Clear();
		 
		for(int Ci = 0;Ci < m_LCrack.Count; Ci++)
		{
			m_LCrack[Ci].m_NbSonMax = 5;
		}

		// we have compute all the points of the fracture that will be turned in a triangle mesh
		// the number of points is growing more and more as the fracture grows
		ComputeLCrack(m_LCrack);	

		CreateMesh();
		
		m_LastCrackTime = Time.time;
		m_Delay = _Delay; 
		m_State = FxCrack.State.Creation;
	}
	
	public void StopCrack()
	{
		if(m_State == State.Creation)	
		{
			m_State = FxCrack.State.Stopping;
		}
	}	
	private int m_LastSound;
	private int SoundCounter = 0;	
	/// <summary>
	/// CreateChild has already counted the son. A parent therefore leaves m_LCanHaveChild when it
	/// reaches m_NbSonMax, or one son earlier after a rejected child. Example: with m_NbSonMax 2, a
	/// first child that crosses something leaves m_NbSon at 1, and since 1 &gt;= 1 the parent is
	/// dropped.
	/// </summary>
	private void AddOneCrackOnBranch()
	{
		if(m_LCanHaveChild.Count == 0)
			return;
		
	
		int Index = UnityEngine.Random.Range(0,m_LCanHaveChild.Count);
		FxOneCrack OC = m_LCanHaveChild[Index].CreateChild(m_BracnhTMin,m_BracnhTMax,false,m_PercentDouble);
		
		
		if(!IntersectLCrack(OC) )
		{
			if(m_LCanHaveChild[Index].m_NbSon == m_LCanHaveChild[Index].m_NbSonMax)
				m_LCanHaveChild.Remove(m_LCanHaveChild[Index]);
	
			m_LCrack.Add(OC);
			m_LCanHaveChild.Add(OC);
		}
		else
		{
			if(m_LCanHaveChild[Index].m_NbSon >= m_LCanHaveChild[Index].m_NbSonMax - 1)
				m_LCanHaveChild.Remove(m_LCanHaveChild[Index]);
		}
	}
	public float m_HalfLifeStartVsBranch = 6; // number of branchs coming at the beginning, will decrease quickly living less space in the center for new branchs
	private int m_NbBranch;
	
	public float m_DelayMin = 0.2f;
	public float m_DelayMax = 0.6f;
	public float m_BracnhTMin = 0.6f;
	public float m_BracnhTMax = 0.9f;
	
	public int m_NbSameTimeMin = 1;
	public int m_NbSameTimeMax = 5;
	public int m_NbInExplosion = 50;
	public float m_PercentDouble = 0.15f;
	

	public static bool m_DoExplosion = false;
	void Start () 
	{
		MeshFilter mf = (MeshFilter)GetComponent("MeshFilter");
		m_TheMesh = mf.mesh;
	}
	/// <summary>
	/// Branches from one of the four square sides, 20-80% of the way along it, aimed radially away
	/// from the impact; with fewer than four cracks nothing happens.
	/// </summary>
	private void CreateNewBranch()
	{

		if(m_LCrack.Count < 4)
			return;
		
		int Index = UnityEngine.Random.Range(0,4);
		FxOneCrack OC = m_LCrack[Index].CreateChild(0.2f,0.8f,true,m_PercentDouble);
		
		if(!IntersectLCrack(OC))
		{
			m_LCrack.Add(OC);
			m_LCanHaveChild.Add(OC);
		}
	}
	private void AddOneCrack()
	{
		// The chance of branching from the square is exp(-m_NbBranch / 6): 1 at first, about 0.37
		// after six tries and 0.14 after twelve. Otherwise an existing crack is extended. Rejected
		// branches still count as tries.
		float LifeTime = Mathf.Exp(-m_NbBranch / m_HalfLifeStartVsBranch);
		
		if(UnityEngine.Random.value < LifeTime)
		{
			CreateNewBranch();
			m_NbBranch++;
		}
		else
			AddOneCrackOnBranch();
		
	}
	
	private Mesh m_TheMesh;
	private float m_LastCrackTime;
	
	public List<FxOneCrack> m_LCrack = new List<FxOneCrack>(); 
	private List<FxOneCrack> m_LCanHaveChild = new List<FxOneCrack>(); 
	

	
	/// <summary>
	/// Removes the newest cracks first, so children go before their parents and the square sides go
	/// last.
	/// </summary>
	private void RemoveCrack(int HowMany)
	{
		HowMany = Mathf.Min(HowMany,m_LCrack.Count);
		m_LCrack.RemoveRange(m_LCrack.Count - HowMany,HowMany);
	}
	
	private string[] m_ASound = {"SndEff_Cracks_1","SndEff_Cracks_2","SndEff_Cracks_3","SndEff_Cracks_4"};
	
	/// <summary>
	/// Avoids repeating the previous clip when more than one exists. Because m_LastSound starts at
	/// 0, the first pick is never the first clip.
	/// </summary>
	private void CrackSound(float _Volume)
	{
		if(!(MthLevelInst.m_Instance.m_Pto.m_SoundCrack))
			return;
		
		
		int Index = m_LastSound;
		while(Index == m_LastSound && m_ASound.Length > 1)
		{
			Index = UnityEngine.Random.Range(0,m_ASound.Length);
		}
		m_LastSound = Index;
		String SndName;
		SndName= "Sons/" + m_ASound[Index];
		
		GOMusicMgr.PlayClip2D(SndName,0.3f * _Volume);				
	}
	private float m_Delay = 10000000; // time between two crack
	
		
	public enum State
	{
		Creation,
		Stopping,
		Ended
	}
	
			
	/// <summary>
	/// The board edges are tested as segments: top and left start from the top-left corner at
	/// angles 0 and PI/2, and bottom and right start from the opposite corner at PI and -PI/2.
	/// </summary>
	private bool IntersectLCrack(FxOneCrack _OC)
	{
		foreach(FxOneCrack OC in m_LCrack)
		{
			if(_OC.Intersect(OC))
				return true;
		}
		
		Vector2 V;
		V = new Vector2();
		V.x = m_RBoardLimit.x;
		V.y = m_RBoardLimit.y;
		if(_OC.Intersect(V,0,m_RBoardLimit.width))
			return true;
		if(_OC.Intersect(V,Mathf.PI / 2.0f,m_RBoardLimit.height))
			return true;
		V.x = m_RBoardLimit.x + m_RBoardLimit.width;
		V.y = m_RBoardLimit.y + m_RBoardLimit.height;
		if(_OC.Intersect(V,Mathf.PI,m_RBoardLimit.width))
			return true;
		if(_OC.Intersect(V,-Mathf.PI / 2.0f,m_RBoardLimit.height))
			return true;

		
		return false;
	}
	
	public void Update ()
	{
		switch(m_State)
		{
		case State.Creation:
			
			// Each step draws the next delay, then shortens m_DelayMax by 0.05 down to m_DelayMin,
			// so growth speeds up. With the defaults the bound reaches 0.2 after eight steps.
			if(Time.time > m_LastCrackTime + m_Delay)
			{
				m_LastCrackTime = Time.time;
				m_Delay = UnityEngine.Random.Range(m_DelayMin,m_DelayMax);				
				m_DelayMax -= 0.05f;
				if(m_DelayMax < m_DelayMin)
					m_DelayMax = m_DelayMin;
				
				// Integer Random.Range excludes its maximum, so the defaults add 1 to 4 cracks. A
				// pending m_DoExplosion adds 50 once and is then cleared.
				int NbToAdd = UnityEngine.Random.Range(m_NbSameTimeMin,m_NbSameTimeMax);
				if(m_DoExplosion)
				{
					NbToAdd = m_NbInExplosion;
					m_DoExplosion = false;
				}
				for(int Ci = 0;Ci < NbToAdd;Ci++)
					AddOneCrack();
				
				CrackSound(1f);		
				
				ComputeLCrack(m_LCrack);
				CreateMesh();
			}
			break;
		case State.Stopping:
			if(Time.time > m_LastCrackTime + 0.05f)
			{
				m_LastCrackTime = Time.time;
				RemoveCrack(5);
				if((SoundCounter++ % 2) == 0)
					CrackSound(0.3f);
				
				ComputeLCrack(m_LCrack);
				CreateMesh();
				
				if(m_LCrack.Count == 0)
					m_State = State.Ended;
			}
			break;			
		}
	}
	
	public void ComputeLCrack(List<FxOneCrack> _LCrack)
	{
		m_LPnt.Clear();
		
		// m_P1 and m_APos are derived from each crack's position, angle and length, so they are
		// refreshed before the corners are collected.
		for(int Ci = 0; Ci < m_LCrack.Count;Ci++)
		{
			m_LCrack[Ci].ComputePos();
		}

		// FIRST 4 ARE DISCARDED !!!!!!
		for(int Ci = 4;Ci < m_LCrack.Count;Ci++)
		{
			m_LPnt.AddRange(m_LCrack[Ci].m_APos);
		}
	}
	/// <summary>
	/// Maps 1024x768 stage coordinates to world units centred on (512, 384), with y flipped, a
	/// height of 11.4 units and x scaled by the screen aspect. On a 4:3 screen, (1024, 0) becomes
	/// (7.6, 5.7, 0).
	/// </summary>
	public static Vector3 ParticuleV2ToV3(Vector2 _V)
	{
		Vector3 V;
		V = new Vector3();
		V.x = (_V.x - 512) * 11.4f / 1024.0f*Screen.width/Screen.height;
		V.y = -(_V.y - 384) * 11.4f / 768.0f;
		V.z= 0;
		return V;
	}
	private void CreateMesh()
	{
	
		if(m_TheMesh == null)
			return;
		
		// The mesh is cleared first, so fewer than four points leave it empty.
		m_TheMesh.Clear();
		if(m_LPnt == null || m_LPnt.Count < 4)
			return;
		
		Vector3[] Vertices = new Vector3[m_LPnt.Count];
		Color[] Colors= new Color[m_LPnt.Count]; 
		Vector2[] UVs = new Vector2[m_LPnt.Count]; 
		int[] Triangles= new int[(m_LPnt.Count * 3) / 2]; 
		
		for(int Ci=0; Ci < m_LPnt.Count ;Ci++)
		{			
			UVs[Ci].x = (m_LPnt[Ci].x) / 1024.0f;
			UVs[Ci].y = 1.0f - (m_LPnt[Ci].y) / 768.0f;
			
			Vertices[Ci] = ParticuleV2ToV3(m_LPnt[Ci]);
			Colors[Ci] = Color.white;
		}
		
		// Every four consecutive points form a quad, split into triangles (0,1,2) and (0,2,3).
		// ComputePos swaps corners 1 and 3 when needed to keep that winding.
		for(int Ci =0; Ci < Triangles.Length/6 ;Ci++)
		{
			Triangles[Ci * 6 ] = Ci * 4;
			Triangles[Ci * 6 +1] = Ci * 4 + 1;
			Triangles[Ci * 6 +2] = Ci * 4 + 2;
			
			Triangles[Ci * 6+3] = Ci * 4 + 0;
			Triangles[Ci * 6 +4] = Ci * 4 + 2;
			Triangles[Ci * 6 +5] = Ci * 4 + 3;
		}
		m_TheMesh.vertices = Vertices;
	    m_TheMesh.colors = Colors;
		m_TheMesh.uv = UVs;
    m_TheMesh.triangles = Triangles;
	}
}
