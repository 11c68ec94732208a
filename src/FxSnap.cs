/*
 * Draws an animated beam between two stage positions, with a marker at each end, for a single
 * instance found by GetInstance and kept across scene loads. Awake slices the beam texture into
 * eight frames in a 4x2 grid, and Update advances the frame on a timer. DrawGUI draws the current
 * frame rotated along the beam, using GUI rotation. SetPos supplies the ends, and ShowFx toggles
 * the object, which DrawGUI checks before drawing.
 */
using System.Xml.XPath;
using System.Collections.Generic;
using UnityEngine;

public class FxSnap : MonoBehaviour 
{	
	public Material m_SnapOriginTexMat;
	public float m_SnapOriginSize = 30;

	public Material m_BeamTexMat;
	public int m_BeamTexFixedWidth = 30;

	public float m_TexAnimFrameDuration = 0.1f;
	private int m_NbTexAnimElt = 8; // width = 4, height = 2 

	private static FxSnap m_Instance = null;	
	private List<Rect> m_LTexAnimRect;
	private Vector2 m_FromPos; 
	private Vector2 m_ToPos;
	private Texture2D m_Tex2D;
	private int m_CurTexAnimIndex;
	private float m_LastTexAnimDate;	//Time.time
	
	/// <summary>
	/// Caches the first FxSnap found in the scene, and returns null if there is none.
	/// </summary>
	public static FxSnap GetInstance()
	{
		if(m_Instance == null)
		{
			m_Instance = FindObjectOfType(typeof(FxSnap)) as FxSnap;
		}
		return m_Instance;
	}
	
	public void ShowFx(bool _bShow)
	{
		gameObject.SetActive(_bShow);
	}
	
	public void SetPos(Vector2 VStart, Vector2 VEnd)
	{
		m_FromPos = VStart;
		m_ToPos = VEnd;
	}
	
	public void Awake()
	{
		DontDestroyOnLoad(this);
		m_Tex2D = m_BeamTexMat.mainTexture as Texture2D;
		int NBWidth = 4;
		int NBHeight = 2;
		float TexRectW = 1.0f / NBWidth;
		float TexRectH = 1.0f / NBHeight;
		m_LTexAnimRect = new List<Rect>();
		m_LTexAnimRect.Clear();
		// Frames 0-3 take the lower half (y = 0) and frames 4-7 the upper half (y = 0.5), each a
		// quarter of the texture wide.
		for(int Ci=0;Ci < m_NbTexAnimElt;Ci++)
		{
			int RectH = 0;
			if(Ci >= NBWidth)
				RectH = 1;
			m_LTexAnimRect.Add(new Rect(Ci*TexRectW, RectH*TexRectH, TexRectW,TexRectH));
		}
		m_LastTexAnimDate = Time.time;
	}
	
	public void Start()
	{
	}
	
	public void Update()
	{
		// Advances at most one frame per Update and wraps back to the first frame after frame 7.
		if(Time.time - m_LastTexAnimDate > m_TexAnimFrameDuration)
		{
			m_LastTexAnimDate = Time.time;
			m_CurTexAnimIndex ++;
			if(m_CurTexAnimIndex == m_NbTexAnimElt)
				m_CurTexAnimIndex = 0;
		}
	}
	
	public void DrawGUI()
	{
		if(!(gameObject.activeInHierarchy))
			return;
		
		if(m_ToPos == m_FromPos)
		 	return;
		 

		if(m_BeamTexMat == null || m_SnapOriginTexMat == null)
			return;
			
		Vector2 Vdir = m_ToPos - m_FromPos;
		Rect rBeamOnStage = new Rect(m_FromPos.x, m_FromPos.y, m_BeamTexFixedWidth, Vdir.magnitude);
		Rect rTexAnimValue = m_LTexAnimRect[m_CurTexAnimIndex];
		
		// The beam rect extends along +y, so rotating it by the direction's angle minus 90 degrees
		// aligns it with the beam. Its corner is then moved half a width across the line. Example:
		// pointing right, alpha is -90 and y grows by 15, which centres the 30-wide beam on the
		// line.
		float alpha = 360.0f/(2.0f*Mathf.PI) * Mathf.Atan2(Vdir.y, Vdir.x) - 90.0f;
		rBeamOnStage.x -= Mathf.Cos(alpha * 2.0f*Mathf.PI / 360.0f) * rBeamOnStage.width / 2.0f;
		rBeamOnStage.y -= Mathf.Sin(alpha * 2.0f*Mathf.PI / 360.0f) * rBeamOnStage.width / 2.0f;
		
		Rect r = GUIUtil.AdaptToScreenR(rBeamOnStage);
		Vector2 rPivot = new Vector2(r.x,r.y);
		// Rotates GUI.matrix only for this draw and then reverses it, so the end markers are not
		// rotated.
		GUIUtility.RotateAroundPivot(alpha, rPivot);
		Graphics.DrawTexture(r, m_Tex2D,rTexAnimValue, 0, 0, 0, 0, m_BeamTexMat);
		GUIUtility.RotateAroundPivot(-alpha, rPivot);
		
		Rect snapOriginOnStage = new Rect(m_FromPos.x - m_SnapOriginSize/2.0f, m_FromPos.y - m_SnapOriginSize/2.0f,
											m_SnapOriginSize,
											m_SnapOriginSize);
		Graphics.DrawTexture(GUIUtil.AdaptToScreenR(snapOriginOnStage),m_SnapOriginTexMat.mainTexture, m_SnapOriginTexMat);
		
		snapOriginOnStage = new Rect(m_ToPos.x - m_SnapOriginSize/2.0f, m_ToPos.y - m_SnapOriginSize/2.0f,
											m_SnapOriginSize,
											m_SnapOriginSize);
		Graphics.DrawTexture(GUIUtil.AdaptToScreenR(snapOriginOnStage),m_SnapOriginTexMat.mainTexture, m_SnapOriginTexMat);
		
		
	}
}
