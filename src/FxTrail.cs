using System.Xml.XPath;
using System;
using System.Collections.Generic;
using UnityEngine;

// only made to draw particle trails
public class FxTrail : MonoBehaviour 
{
	/**********************************************/
	/*		CREATE TRAILS (as triangles)*/
	/**********************************************/
	
	// information about trail
	public List<Vector2> m_LPnt;
	/// <summary>
	/// One unit normal per point, filled by CreateRibbonMesh.
	/// </summary>
	public List<Vector2> m_LOrtho; // for each of the part of our line, we are computing a perpendicular unit vector
	
	// information about the triangles
	public float m_Width = 10; // thick of our trail -> distance of the triangles from our track
	public float m_PatchLength = 10;
	public Color m_Color = Color.white;
	public TrailSection[] ASection; // array coordinate + 2 points (vertices of a section of our trail in the world)

	private Mesh m_TheMesh;
	
	void Start () 
	{
		// creates a triangle mesh
		MeshFilter mf = (MeshFilter)GetComponent("MeshFilter");
		m_TheMesh = mf.mesh;
		
		CreateRibbonMesh();
	}
	
	public void SetLPnt(List<Vector2> _LPnt)
	{
		m_LPnt.Clear();
		m_LPnt.AddRange(_LPnt);
	}

	private Vector2 ComputeOrthoNormalized(Vector2 _V0)
	{
		Vector2 V = new Vector2(-_V0.y,_V0.x);
		V.Normalize();
		return V;
	}
	
	// computes normale vector for each point depending on the local direction
	 private Vector2 ComputeSimpleOrtho(List<Vector2> _LPnt,int _Index)
	 {
	 	// With fewer than two points there is no direction, so a fixed normal is used.
	 	if(_LPnt.Count <= 1)
			return new Vector2(1,0);
		if(_LPnt.Count == 2)
		{
			Vector2 V0 = _LPnt[1] - _LPnt[0];
			return ComputeOrthoNormalized(V0);
		}
		if(_Index == 0)
		{
			Vector2 V0 = _LPnt[_Index + 1] - _LPnt[_Index];
			return ComputeOrthoNormalized(V0);
		}
		if(_Index == _LPnt.Count - 1)
		{		
			Vector2 V0 = _LPnt[_Index] - _LPnt[_Index - 1] ;
			return ComputeOrthoNormalized(V0);
		}
	
		// Inner points use the chord between neighbours, so the normal follows the bend.
		Vector2 Vr = _LPnt[_Index + 1] - _LPnt[_Index - 1] ;
		return ComputeOrthoNormalized(Vr);
	}
	 
	public List<Vector2>ComputeSimpleOrtho(List<Vector2> _LPnt)
	{
		List<Vector2> LOrtho = new List<Vector2>();
		for(int Ci = 0;Ci < _LPnt.Count;Ci++)
		{
			LOrtho.Add(ComputeSimpleOrtho(_LPnt,Ci));
		}
		return LOrtho;
	}

	// for each point of our trail, creates a section : two vertices on both sides of the point and a texture coordinate
	public TrailSection[] CreateRibbonSection_LL(List<Vector2> _LPnt,List<Vector2> _LOrtho,float _RibbonWidth,float _PatchLength,Color _Col)
	{
		TrailSection[] ASection;
		ASection = new TrailSection[_LPnt.Count];
		// length = number of trail's points
		
		float FirstLength = 0;
		float Sum =0;
		// computes the total length of the trail and the vertices of each section
		for(int Ci = 0;Ci < ASection.Length;Ci++)
		{
			if(Ci > 0)
				FirstLength += Vector2.Distance(_LPnt[Ci],_LPnt[Ci - 1]);
		
			TrailSection TS = new TrailSection();
			TS.m_Col = _Col;
			TS.p0 = MthDrawX.ParticuleV2ToV3(_LPnt[Ci] + _LOrtho[Ci] * _RibbonWidth);
			TS.p1 = MthDrawX.ParticuleV2ToV3(_LPnt[Ci] - _LOrtho[Ci] * _RibbonWidth);
			ASection[Ci] = TS;
		}
		//	C--------D
		//		---
		//	A --------B
	
		
		// texture coordinate along the trail : relative to the total length, or repeated every _PatchLength
		for(int Ci = 0;Ci < ASection.Length;Ci++)
		{
			if(Ci > 0)
				Sum += Vector2.Distance(_LPnt[Ci],_LPnt[Ci - 1]);
			// Non-positive patch length spreads the texture once over the whole trail; a trail of
			// zero length gives NaN here.
			if(_PatchLength <= 0)
				ASection[Ci].m_Coord =  Sum / FirstLength;
			else
				ASection[Ci].m_Coord =  Sum / _PatchLength;
		}
		return ASection;
	}
	
	// creates a mesh using the sections we ve just computed
	// each couple of triangles joins two consecutive sections
	public  void CreateRibbonMeshFromLSection(TrailSection[] m_ASection)
	{
		if(m_TheMesh == null)
			return;

		m_TheMesh.Clear();
		
		// A ribbon needs at least two sections.
		if(m_ASection == null || m_ASection.Length < 2)
			return;
			
		// points in the new mesh
		Vector3[] Vertices = new Vector3[m_ASection.Length*2]; 
		Color[] Colors= new Color[m_ASection.Length*2]; 
		Vector2[] UVs = new Vector2[m_ASection.Length*2]; 
		// n sections give n-1 quads of 2 triangles; e.g. 5 points give 10 vertices and 24 indices.
		int[] Triangles= new int[(m_ASection.Length - 1)*2*3]; 
	
		TrailSection TS = null;
		for(int Ci=0; Ci < m_ASection.Length ;Ci++)
		{
			TS = m_ASection[Ci];
			
			float m_TexCoord = TS.m_Coord;
			
			UVs[Ci*2] = new Vector2(m_TexCoord, 0);
			UVs[Ci*2 +1] = new Vector2(m_TexCoord, 1);
			
			Vertices[Ci*2] = TS.p0;
			Vertices[Ci*2+1] = TS.p1;
			
			Colors[Ci*2] = TS.m_Col;
			Colors[Ci*2+1] = TS.m_Col;
		}
		
		for(int Ci =0; Ci < Triangles.Length/6 ;Ci++)
		{
			// Vertices 2i and 2i+1 are the sides of section i, joined to section i+1.
			Triangles[Ci * 6 ] = 0 + Ci * 2 ;
			Triangles[Ci * 6 +1] = 1 + Ci * 2 ;
			Triangles[Ci * 6 +2] = 2 + Ci * 2 ;
			
			Triangles[Ci * 6+3] = 2 + Ci * 2 ;
			Triangles[Ci * 6 +4] = 1 + Ci * 2 ;
			Triangles[Ci * 6 +5] = 3 + Ci * 2 ;
		}
		m_TheMesh.vertices = Vertices;
	    m_TheMesh.colors = Colors;
		m_TheMesh.uv = UVs;
		m_TheMesh.triangles = Triangles;
	}
	
	// creates trails from our points all along the table
	// takes n points from m_LPnt and builds a ribbon of n*2 vertices and (n-1)*2 triangles
	// creates a ribbon
	public void CreateRibbonMesh()
	{
		List<Vector2> LOrtho;
		LOrtho = ComputeSimpleOrtho(m_LPnt);
		ASection = CreateRibbonSection_LL(m_LPnt,LOrtho,m_Width,m_PatchLength,m_Color);
		CreateRibbonMeshFromLSection(ASection);
		m_LOrtho = LOrtho;
	}
	
	// one section of the ribbon
	public class TrailSection
	{
		public float m_Coord;
		public Color m_Col;
		public Vector3 p0;
		public Vector3 p1;		
	}
}
