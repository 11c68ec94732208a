/*
 * Drives an on-screen gauge made of four GUITexture objects found by name: a background, a bottom
 * cap, a middle bar whose height follows a remaining fraction, and an animated top cap that rides
 * on the bar. Start must run before the other methods, since it fills m_AGO, caches the original
 * pixel insets and loads the 33 top-cap frames. UpdateGauge then resizes from those cached,
 * unscaled rects on each call.
 */
using UnityEngine;

public class MthGauge 
{
	
	public GameObject[] m_AGO = new GameObject[4];
	public Texture2D[] m_ATexJauge = new Texture2D[33];

	public  GameObject m_Jauge;
	public  GameObject m_JaugeTop;
	public  GameObject m_JaugeMiddle;
	public  GameObject m_JaugeBottom;
	
	public  float m_JaugeMax = 400f;
	public  bool m_SnapSelectedRight = false;
	public  Rect m_JaugeMiddleRect;
	public  Rect m_JaugeTopRect;
	
	public  float m_PercentStar1 = 0.33f;
	public  float m_PercentStar2 = 0.66f;
	public  float m_PercentStar3 = 1.0f;
	
	public  bool m_Star1IsGreyed = false;
	public  bool m_Star2IsGreyed = false;
	public  bool m_Star3IsGreyed = false;
	
	public  GameObject m_AnimStar;
	public  float m_AnimTimeStart;
	public  float m_AnimTimeLength = 0.3f;
	public  float[] m_AnimScale;
	
	
	public MthGauge()
	{
		m_AnimScale = new float[]{0.0f, 0.0125f, 0.025f, 0.0125f, 0.0f};
	}
	
	public static MthGauge m_Inset = null;
	public void Start()
	{
		m_AGO[0] = m_Jauge       = GameObject.Find("JaugeFond");
		m_AGO[1] = m_JaugeTop    = GameObject.Find("JaugeTop");
		m_AGO[2] = m_JaugeMiddle = GameObject.Find("JaugeMiddle");
		m_AGO[3] = m_JaugeBottom = GameObject.Find("JaugeBottom");
		
		// The insets are cached before SetToScreenSize rescales them, so UpdateGauge always scales
		// from reference values and never compounds the screen adaptation.
		m_JaugeMiddleRect = m_JaugeMiddle.guiTexture.pixelInset;
		m_JaugeTopRect    = m_JaugeTop.guiTexture.pixelInset;
		
		
		foreach ( GameObject go  in m_AGO)
		{
			SetToScreenSize(go);
		}

		for (int i=0; i<m_ATexJauge.Length; ++i)
		{
			// Names run from J_a0001 to J_a0033: i+1 is padded to two digits after the J_a00
			// prefix.
			m_ATexJauge[i] = Resources.Load("Anims/Jauge/J_a00" + (i+1).ToString().PadLeft(2, '0')) as Texture2D;
		}
	}
	
	public void OnGUI()
	{
	}

	public void SetToScreenSize(GameObject _GO)
	{
		Rect r = _GO.guiTexture.pixelInset;
		_GO.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(r);
	}
	
	public void DisplayGauge(bool _DoSee)
	{
		for (int i=0; i<4; ++i)
		{
			m_AGO[i].guiTexture.enabled = _DoSee;
		}
	}
	
	void StartAnim(GameObject _WhichStar)
	{
		m_AnimTimeStart = Time.time;
		
		m_AnimStar = _WhichStar;
	}
	
	void PlayAnim()
	{
		float dTime = Time.time - m_AnimTimeStart;
		if (dTime > m_AnimTimeLength)
			m_AnimStar = null;
		
		if (m_AnimStar == null)
			return;
		
		float val;
		
		// Maps elapsed time to one of the five scale steps. With 0.3 s, dt 0.15 gives
		// floor(5*0.15/0.3) = 2, so the scale is 0.025; the last step and anything beyond give 0.
		int idxSpeed = Mathf.FloorToInt((m_AnimScale.Length * dTime) / m_AnimTimeLength);
		if (idxSpeed >= m_AnimScale.Length-1)
			val = 0.0f;
		else
			val = m_AnimScale[idxSpeed];
		
		Vector3 vScale = m_AnimStar.transform.localScale;
		vScale.y = vScale.x = val;
		m_AnimStar.transform.localScale = vScale;
	}

	/// <summary>
	/// _PercentRemaining is a fraction where 1 means full: with m_JaugeMax 400, 0.5 gives a 200 px
	/// bar, and negative values clamp to 0. The top cap is placed at the bar height plus 64 so that
	/// it moves with the bar.
	/// </summary>
	public void UpdateGauge(float _PercentRemaining)
	{
        // Update jauge heigh
        m_JaugeMiddleRect.height = m_JaugeMax * _PercentRemaining;
        if( m_JaugeMiddleRect.height <= 0)
            m_JaugeMiddleRect.height = 0;
        
        // Adjust top position
        m_JaugeTopRect.y = m_JaugeMiddleRect.height + 64;

        // Apply changed
        m_JaugeMiddle.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_JaugeMiddleRect);
        m_JaugeTop.guiTexture.pixelInset    = GUIUtil.AdaptToScreenR( m_JaugeTopRect);


        int _NumTexJauge = 0;
        // Top-cap frames loop at 12 per second; e.g. Time.time 3.0 gives frame 36 % 33 = 3.
        _NumTexJauge = Mathf.FloorToInt(Time.time * 12) % m_ATexJauge.Length;
        m_JaugeTop.guiTexture.texture = m_ATexJauge[_NumTexJauge];
    }
	
	
	
}
