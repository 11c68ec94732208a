/*
 * Shows a line of GUI text for m_HowLong seconds, optionally moving and fading it along a list of
 * timed PosTarget keys. Every constructor goes through Create, which sets two keys at the start
 * point at times 0 and m_HowLong; some constructors then edit the second key's position or both
 * keys' alpha. DoAction interpolates position and alpha from the time since StartAction, OnGUI
 * draws the current state, and both report done once m_HowLong has elapsed. The text may be passed
 * through TextMgr and revealed letter by letter.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionShowText : ActionBase
{
    public string m_Text = "";
    public Vector2 m_Pos;
    public float m_Alpha;
    public FontMgr.Type m_SkinType;
    public int m_SkinSize;
    public Color m_TextColor;
    /// <summary>
    /// Used in OnGUI as the rotation angle, in degrees, around the label's top-left corner.
    /// </summary>
    public float m_TexteAlpha;
    public float m_HowLong;
	
	public float m_StartTime;
	
	public bool m_CenterInRect = false;
    /// <summary>
    /// Label box size in layout units before GUIUtil.AdaptToScreenR; only the Rect constructor
    /// changes these defaults.
    /// </summary>
    private float m_Width = 500;
    private float m_Height = 300;
    
	/// <summary>
	/// When true, m_Text is passed through TextMgr.Get before drawing instead of being shown as is.
	/// </summary>
	public bool m_UseTextMgr = true;
    public bool m_LetterByLetter = true;
    public float m_NbLetterPerSec = 30.0f;
    public List<PosTarget> m_LPosTarget = new List<PosTarget>();

	// ----------------------------CONSTRUCT----------------------------//
    public ActionShowText(Vector2 _Pos,  FontMgr.Type _SkinType, int _SkinSize, string _Text, float _HowLong)
    {
        Create(_Pos , _SkinType , _SkinSize, _Text, _HowLong, Color.clear);
    }
    // ------------------------------------------------------------------//
    public ActionShowText(Vector2 _Pos, FontMgr.Type _SkinType, int _SkinSize, string _Text, float _HowLong, Color _TextColor, bool _LetterByLetter = true)
    {
        Create(_Pos, _SkinType, _SkinSize, _Text, _HowLong, _TextColor);
        m_LetterByLetter = _LetterByLetter;

    }

    // ------------------------------------------------------------------//
    public ActionShowText(Vector2 _StartPos, Vector2 _EndPos, FontMgr.Type _SkinType, int _SkinSize, string _Text, float _HowLong)
    {
        Create(_StartPos, _SkinType, _SkinSize, _Text, _HowLong, Color.clear);
        PosTarget NewPosTarget = new PosTarget(_EndPos, _HowLong, 1);
        // Replaces the end key so the text slides from _StartPos to _EndPos over _HowLong, with
        // alpha 1.
        m_LPosTarget[1] = NewPosTarget;
    }
    // ------------------------------------------------------------------//
    public ActionShowText(Vector2 _Pos, FontMgr.Type _SkinType, int _SkinSize, float _StartAlpha, float _EndAlpha, string _Text, float _HowLong)
    {
        Create(_Pos, _SkinType, _SkinSize, _Text, _HowLong, Color.clear);
        // Create has just built exactly two keys, so index 0 is the start and index 1 the end.
        // m_Alpha is set too, so drawing before the first DoAction already uses the start alpha.
        m_LPosTarget[0].m_Alpha = _StartAlpha;
        m_Alpha = _StartAlpha;
        m_LPosTarget[1].m_Alpha = _EndAlpha;
    }
    
	// ------------------------------------------------------------------//
    public ActionShowText(Rect _Rect, FontMgr.Type _SkinType, int _SkinSize, string _Text, float _HowLong, Color _TextColor, bool _LetterByLetter = true)
    {
        Vector2 aPos = new Vector2(_Rect.x, _Rect.y);
        m_Width = _Rect.width;
        m_Height = _Rect.height;

		Create(aPos, _SkinType, _SkinSize, _Text, _HowLong, _TextColor);
        m_LetterByLetter = _LetterByLetter;
        // Centred text skips interpolation in DoAction and is drawn by FontMgr, so it stays in the
        // rectangle given here.
        m_CenterInRect = true;

    }
	// // -----------------------------------------------------------------//
    private void Create(Vector2 _Pos , FontMgr.Type _SkinType , int _SkinSize ,string _Text ,float _HowLong , Color _TextColor)
    {
        m_Pos = _Pos;
        m_SkinSize = _SkinSize;
        m_SkinType = _SkinType;
        m_Alpha = 1;
        m_Text = _Text;
        m_HowLong = _HowLong;
        m_TextColor = _TextColor;

        m_LPosTarget.Clear();
        
        // Both keys start at the same point, so without later edits the text stays still with
        // alpha 1.
        PosTarget StartPosTarget = new PosTarget(_Pos, 0);
        
        m_LPosTarget.Add(StartPosTarget);

        StartPosTarget = new PosTarget(_Pos, _HowLong);

        m_LPosTarget.Add(StartPosTarget);
    }

    
	// -----------------------------------------------------------------//
	public void SetStartingPos(Vector2 _P)
    {
        PosTarget StartPosTarget = new PosTarget(_P, 0);
        m_LPosTarget[0] = StartPosTarget;
    	m_Pos = _P;
    }

	// -----------------------------------------------------------------//
	public	void	ComputeInter(ref int _iSeg, ref float _InterT, float _T)
    {
        // Time since StartAction. The loop picks the last key from index 1 to Count-2 whose time
        // has already passed, else key 0, so the segment runs from _iSeg to _iSeg+1.
        float TimeDecal = _T - m_StartTime;
        _iSeg = 0;
        for (int i = 1; i < m_LPosTarget.Count-1; ++i)
        {
            if (m_LPosTarget[i].m_Time < TimeDecal)
            {
                _iSeg = i;
            }
        }
        // Fraction of the way through the segment, then passed through MathUtil.AsPercent. With
        // keys at 0 and 2 seconds and 0.5 seconds elapsed, _InterT is 0.25.
        _InterT = (TimeDecal - m_LPosTarget[_iSeg].m_Time) / (m_LPosTarget[_iSeg + 1].m_Time - m_LPosTarget[_iSeg].m_Time);
        _InterT = MathUtil.AsPercent(_InterT);
 
    }
	
	// -----------------------------------------------------------------//
	public	void	ComputePos(float _T)
    {
        int iSeg = 0;
        float InterT = 0;
        
        ComputeInter(ref iSeg, ref InterT, _T);

        // Linear blend of the two keys: at InterT 0.25 the position is three quarters start plus
        // one quarter end, and alpha blends the same way.
        m_Pos = m_LPosTarget[iSeg].m_P * (1 - InterT) + m_LPosTarget[iSeg + 1].m_P * InterT;
        m_Alpha = m_LPosTarget[iSeg].m_Alpha * (1 - InterT) + m_LPosTarget[iSeg + 1].m_Alpha * InterT;

    }

    // ------------------------------------------------------------------------
    // Supported Overload
	public	override	void	StartAction()
	{
		m_StartTime = Time.time;
        if (m_LetterByLetter)
        {
            // Letter-by-letter text plays a scribble clip each time the action starts; this action
            // never stops the clip.
            AudioClip Soundclip = (AudioClip)Resources.Load("Sons/tutorial_scribble");
            GOMusicMgr.PlayClip2D(Soundclip, 1.0f);
        }
		

	}
    // ------------------------------------------------------------------------
	public	override	bool	DoAction()
	{
		if (Time.time-m_StartTime >= m_HowLong)
			return false;
        // Centred text keeps its constructor position, so key interpolation is skipped.
        if(!m_CenterInRect)
        ComputePos(Time.time);
		return true;
	}
    // ------------------------------------------------------------------------
    public override bool OnGUI()
    {
        if (Time.time - m_StartTime >= m_HowLong)
            return false;
        Rect oRect = new Rect();

        oRect.x = m_Pos.x;
        oRect.y = m_Pos.y;
        oRect.width = m_Width;
        oRect.height = m_Height;

        Color currentColor = GUI.color;

        Color newColor = GUI.color;
        // Color.clear stands for no colour given: the current GUI colour is kept, and only its
        // alpha is replaced by m_Alpha.
        if (m_TextColor != Color.clear)
        {
            newColor = m_TextColor;
        }
        GUISkin curSkin = GUI.skin;
        newColor.a = m_Alpha;

        GUI.color = newColor;

        if (m_CenterInRect)
        {
			FontMgr.GUILabelCenteredInRect(GUIUtil.AdaptToScreenR(oRect), m_Text ,m_SkinType, m_SkinSize,m_UseTextMgr);
        }
        else
        {
            GUI.skin.font = FontMgr.GetFont(m_SkinType, m_SkinSize).font;
            string aText; 
            if (m_UseTextMgr == true)
            {
                aText = TextMgr.Get(m_Text);
            }
            else
            {
                aText = m_Text;
            }
            
            int iNbLetter = 0;

            if(m_LetterByLetter)
            {
                // Reveals m_NbLetterPerSec letters per second. At 30 per second, 0.5 s shows the
                // first 15 characters; once the count reaches the text length, the whole string is
                // shown.
                iNbLetter = (int)(m_NbLetterPerSec * (Time.time - m_StartTime));
                if(iNbLetter >= 0 && iNbLetter < aText.Length)
                   aText = aText.Substring(0,iNbLetter);
            }

            Rect idk = GUIUtil.AdaptToScreenR(oRect);
            Vector2 cur = new Vector2(idk.x, idk.y);
            // Rotates the GUI matrix around the label's on-screen top-left corner and turns it
            // back after drawing, so later GUI calls are not rotated.
            GUIUtility.RotateAroundPivot(m_TexteAlpha, cur);
            GUI.Label(idk, aText);
            GUIUtility.RotateAroundPivot(-m_TexteAlpha, cur);
        }







        // Puts back the colour and skin reference read before drawing, so later GUI code is not
        // tinted with this text's colour or alpha.
        GUI.color = currentColor;
        GUI.skin = curSkin;

        return true;

    }
}
