/*
 * Plays a frame-by-frame animation drawn with IMGUI. Frames are loaded from Resources by numbered
 * name or passed in as a list. The screen rectangle is sized from the first frame times the zoom.
 * StartAction records the start time, DoAction picks the frame from elapsed time and stops after
 * m_HowLong, and OnGUI draws the current frame.
 */
using UnityEngine;
using System.Collections.Generic;
public class ActionAnim : ActionCardBase {
	
	/// <summary>
	/// Marks "no tint": when m_Color equals this, OnGUI leaves GUI.color as it was.
	/// </summary>
	public static readonly Color Invisible = new Color(0f,0f,0f,0f);
	
	public Vector2 m_Pos;
	public Vector2 m_Zoom;
	public float m_HowLong;
	public float m_HowLongPerImage;
	public int m_NbImage;
	public string m_FileName;
	Color m_Color;
	
	public float m_TimeStart;
	public int m_CurrentImage;
	 
	private Logger m_Logger = LogManager.getLogger(typeof(ActionAnim), Level.Error);
	
	public List<Texture2D> m_LTex = new List<Texture2D>();
	public Rect m_Rect;
	
	public static List<Texture2D> LoadImages( int _NbImage, string _FileName)
	{
		List<Texture2D> lResult = new List<Texture2D>();
		
		for (int a=0; a<_NbImage; a++)
		{
			// Names are the prefix plus a four-digit, 1-based index; for example, prefix "x" with
			// a=0 gives "x0001".
			string atlasName = _FileName + (a+1).ToString().PadLeft(4, '0');
			Texture2D tex = Resources.Load(atlasName) as Texture2D;
			if (!tex)
			{
				Debug.LogError("couldn't load resource " + atlasName);
			}
			// A missing texture is logged but still added as null, so list indexes still match
			// frame numbers.
			lResult.Add( tex );
		}
		
		return lResult;
	}


	public ActionAnim( Vector2 _Pos, Vector2 _Zoom, float _HowLong, float _HowLongPerImage) : this(_Pos, _Zoom, _HowLong, _HowLongPerImage, Invisible)
	{
	}
	
	public ActionAnim( Vector2 _Pos, Vector2 _Zoom, float _HowLong, float _HowLongPerImage, Color _Color)
	{
		m_Pos = _Pos;
		m_Zoom = _Zoom;
		m_HowLong = _HowLong;
		m_HowLongPerImage = _HowLongPerImage;
		
		m_Color = _Color;
	}
	
	public void SetAnimImages(int _NbImage, string _FileName)
	{
		List<Texture2D> lTex = LoadImages(_NbImage, _FileName);
		SetAnimImages(lTex);
	}
	
	public void SetAnimImages( List<UnityEngine.Texture2D> _LTex)
	{
		m_NbImage = _LTex.Count;
		
		for (int a=0; a<m_NbImage; a++)
		{
			m_LTex.Add( _LTex[a] );
		}
		
		ComputeRect();
	}
	
	public void ComputeRect()
	{
		// Only the first frame's size is used, so the list must not be empty, and every frame is
		// drawn into this one rect.
		m_Rect.width = m_LTex[0].width * m_Zoom.x;
		m_Rect.height = m_LTex[0].height * m_Zoom.y;
		m_Rect.x = m_Pos.x;
		m_Rect.y = m_Pos.y;
		
		m_Rect = GUIUtil.AdaptToScreenR(m_Rect);
	}
	
	public override void StartAction()
	{
		m_TimeStart = Time.time;
		m_CurrentImage = 0;
	}
	
	public override bool DoAction()
	{
		float time_elapsed_sec = Time.time - m_TimeStart;
		if (time_elapsed_sec >= m_HowLong)
		{
			
			return false;
		}
		
		// Example: 0.05 s elapsed at 0.025 s per image gives frame 2. Indexes past the last frame
		// are clamped, so the last image stays on screen.
		m_CurrentImage = (int) (time_elapsed_sec / m_HowLongPerImage);
		
		if (m_CurrentImage >= m_NbImage)
			m_CurrentImage = m_NbImage-1;
		return true;
	}
		

	public override bool OnGUI()
	{
		if ((m_LTex == null) || (m_CurrentImage >= m_LTex.Count))
		{
			m_Logger.Debug("Pb");
		}
		
		if (m_LTex[m_CurrentImage] == null)
		{
			m_Logger.Debug("Pb");
		}
		
		Color OldColor = GUI.color;
		
		if (m_Color != Invisible)
			GUI.color = m_Color;
		
		GUI.DrawTexture(m_Rect, m_LTex[m_CurrentImage]  );
		
		// Restores the previous tint so that later GUI drawing is not coloured.
		GUI.color = OldColor;
		return true;
	}
	
}
