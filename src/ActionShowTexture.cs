/*
 * Draws a texture through a custom material for a set time, moving, scaling and fading it along
 * timed PosTarget keys. Create always builds a start key at time 0 and an end key at the movement
 * duration, both with the starting zoom and alpha 1; the constructors then edit the end point, end
 * zoom or alphas. StartAction records the start time, and DoAction interpolates the keys each
 * frame; in ping-pong mode it swaps the end keys to run back and forth without ending. OnGUI draws
 * the result. EndAction clears the texture, after which both DoAction and OnGUI report done.
 */
using UnityEngine;
using System.Collections.Generic;


public class ActionShowTexture : ActionBase
{
    public Texture2D m_Tex;
    public Vector2 m_Pos;
    public Vector2 m_Zoom;
    public float m_Alpha;
    public Color m_TextColor;
    public float m_StartTime;
    public float m_MvtDuration;
    public float m_TotalDuration;
    public float m_RotAngle;
    public bool m_IsPingPong = false;
    public bool m_DoPosCenteredZoom = false;
    public bool m_RotOnCenter = true;
    /// <summary>
    /// Source rectangle in texture UV space; 0,0,1,1 draws the whole image.
    /// </summary>
    public Rect m_ImgSrcRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
    private Material m_TexMat = null;
    public bool m_DoAdaptToScreen = true;
    public List<PosTarget> m_LPosTarget = new List<PosTarget>();

    // ------------------------------------------------------------------------
    // Constructor
    public ActionShowTexture(Vector2 _Pos, Vector2 _Zoom, Texture2D _Tex, float _MvtDuration)
    {
        Create(_Pos, _Pos, _Zoom, _Tex, _MvtDuration, Color.clear);
    }

    // ------------------------------------------------------------------------
    // Constructor With color modifier
    public ActionShowTexture(Vector2 _Pos, Vector2 _Zoom, Texture2D _Tex, float _MvtDuration, Color _TextColor)
    {
        Create(_Pos, _Pos, _Zoom, _Tex, _MvtDuration, _TextColor);
    }
    public ActionShowTexture(Rect _Where, Texture2D _Tex, float _MvtDuration, Color _TextColor)
    {
        Vector2 pos = new Vector2(_Where.x, _Where.y);
        // Zoom is the factor from texture pixels to the target rectangle: a 256 by 128 texture
        // placed in a 128 by 128 rect gets zoom 0.5,1.
        Vector2 zoom = new Vector2(_Where.width / _Tex.width, _Where.height / _Tex.height);

        Create(pos, pos, zoom, _Tex, _MvtDuration, _TextColor);
    }
         
    // ------------------------------------------------------------------------
    // Constructor moving from a start rect to an end rect
    public ActionShowTexture(Rect _WhereStart, Rect _WhereEnd, Texture2D _Tex, float _MvtDuration, Color _TextColor)
    {
        Vector2 pos = new Vector2(_WhereStart.x, _WhereStart.y);
        Vector2 zoom = new Vector2(_WhereStart.width / _Tex.width, _WhereStart.height / _Tex.height);

        Create(pos, pos, zoom, _Tex, _MvtDuration, _TextColor);

        // Overwrites the end key so position and size both blend from the first rect to the second
        // over _MvtDuration.
        m_LPosTarget[m_LPosTarget.Count-1].m_P = new Vector2(_WhereEnd.x, _WhereEnd.y);
        m_LPosTarget[m_LPosTarget.Count-1].m_Zoom = new Vector2(_WhereEnd.width / _Tex.width, _WhereEnd.height / _Tex.height);
    }

    // ------------------------------------------------------------------------
    // Constructor
    public ActionShowTexture(Vector2 _StartPos, Vector2 _EndPos, Vector2 _Zoom, Texture2D _Tex, float _MvtDuration, bool _IsPingPong = false)
    {
        Create(_StartPos, _EndPos, _Zoom, _Tex, _MvtDuration, Color.clear);
        m_IsPingPong = _IsPingPong;
    }

    // ------------------------------------------------------------------------
    // Constructor With alpha modifier
    public ActionShowTexture(Vector2 _Pos, Vector2 _Zoom , float _StartAlpha , float _EndAlpha, Texture2D _Tex, float _MvtDuration, bool _IsPingPong = false)
    {
        Create(_Pos, _Pos, _Zoom, _Tex, _MvtDuration, Color.clear);
        m_LPosTarget[0].m_Alpha = _StartAlpha;
        m_Alpha = _StartAlpha;
        m_LPosTarget[m_LPosTarget.Count - 1].m_Alpha = _EndAlpha;
        m_IsPingPong = _IsPingPong;
    }

    // ------------------------------------------------------------------------
    // Alpha modifier
    public	void	SetAlphaValues( float _StartAlpha , float _EndAlpha)
    {
        m_LPosTarget[0].m_Alpha = _StartAlpha;
        m_LPosTarget[m_LPosTarget.Count - 1].m_Alpha = _EndAlpha;
    }

    // ------------------------------------------------------------------------
    // Create
    protected void Create(Vector2 _Pos, Vector2 _EndPos, Vector2 _Zoom, Texture2D _Tex, float _MvtDuration, Color _TextColor)
    {
        m_Pos = _Pos;
        m_Zoom = _Zoom;
        m_Alpha = 1;
        m_Tex = _Tex;
        m_TextColor = _TextColor;
        m_MvtDuration = _MvtDuration;
        m_LPosTarget.Clear();
        // Start key: starting position and zoom at time 0, alpha 1, no rotation, with the rotation
        // pivot at the top-left.
        PosTarget StartPosTarget = new PosTarget(_Pos, m_Zoom, 0 , m_Alpha , 0 , false);
        m_LPosTarget.Add(StartPosTarget);
        // With a single movement, the total duration equals _MvtDuration; DoAction ends or loops
        // on this total.
        m_TotalDuration = 0;
        m_TotalDuration += _MvtDuration;
        StartPosTarget = new PosTarget(_EndPos, m_Zoom, m_TotalDuration , m_Alpha , 0, false);
        m_LPosTarget.Add(StartPosTarget);

        LoadTexture();
    }
    void LoadTexture()
    {
        // Finds the blend shader by name each time Create runs and builds a new material holding
        // the texture; OnGUI sets the material's colour every frame.
        m_TexMat = new Material(Shader.Find("Anims/Shader/ActionShowTextureBlend"));
        m_TexMat.mainTexture = m_Tex;
    }
    public void SetStartingPos(Vector2 _P)
    {
        // The replacement start key comes from the simple PosTarget constructor, so its zoom is
        // 1,1 and its alpha 1, not the values the old start key had.
        PosTarget StartPosTarget = new PosTarget(_P, 0, 1);
        m_LPosTarget[0] = StartPosTarget;
        m_Pos = _P;
    }

    // ------------------------------------------------------------------------
    public void ComputeInter(ref int _iSeg, ref float _InterT, float _T)
    {
        float TimeDecal = _T - m_StartTime;
        _iSeg = 0;
        // Picks the last key from index 1 to Count-2 whose time has passed, else key 0; with the
        // usual two keys the segment is always 0 to 1.
        for (int i = 1; i < m_LPosTarget.Count - 1; ++i)
        {
            if (m_LPosTarget[i].m_Time < TimeDecal)
            {
                _iSeg = i;
            }
        }
        // Fraction of the segment elapsed, then passed through MathUtil.AsPercent. Keys at 0 and 4
        // seconds with 1 second elapsed give 0.25.
        _InterT = (TimeDecal - m_LPosTarget[_iSeg].m_Time) / (m_LPosTarget[_iSeg + 1].m_Time - m_LPosTarget[_iSeg].m_Time);
        _InterT = MathUtil.AsPercent(_InterT);


    }

    // ------------------------------------------------------------------------
    public	void	ComputePos(float _T)
    {
        int iSeg = 0;
        float InterT = 0;

        ComputeInter(ref iSeg, ref InterT, _T);

        m_Pos = m_LPosTarget[iSeg].m_P * (1 - InterT) + m_LPosTarget[iSeg + 1].m_P * InterT;
        m_Alpha = m_LPosTarget[iSeg].m_Alpha * (1 - InterT) + m_LPosTarget[iSeg + 1].m_Alpha * InterT;
        m_Zoom = m_LPosTarget[iSeg].m_Zoom * (1 - InterT) + m_LPosTarget[iSeg + 1].m_Zoom * InterT;
        // Rotation is taken from the segment's start key without blending, so it changes in one
        // step when a new segment begins.
        m_RotAngle = m_LPosTarget[iSeg].m_RotAngle;
        m_RotOnCenter = m_LPosTarget[iSeg].m_RotOnCenter;
    }

    // ------------------------------------------------------------------------
    // Supported Overload
    public override void StartAction()
    {
        m_StartTime = Time.time;

    }
    // ------------------------------------------------------------------------
    public override void EndAction()
    {
        m_Tex = null;
    }
    // ------------------------------------------------------------------------
    public override bool DoAction()
    {
        // A cleared texture, set by EndAction, ends the action.
        if (m_Tex == null)
            return false;

        if (Time.time - m_StartTime >= m_TotalDuration)
        {
            if (m_IsPingPong)
            {
                m_StartTime = Time.time;
                // Ping-pong swaps the first and last keys and gives them times 0 and
                // m_MvtDuration, so the next pass runs from where the last one ended back to where
                // it began. For example, keys A at 0 and B at 2 become B at 0 and A at 2.
                int iLastAnim = m_LPosTarget.Count-1;
                PosTarget TmpPosTarget = m_LPosTarget[0];
                m_LPosTarget[0] = m_LPosTarget[iLastAnim];
                m_LPosTarget[iLastAnim] = TmpPosTarget;
                m_LPosTarget[0].m_Time = 0;
                m_LPosTarget[iLastAnim].m_Time = m_MvtDuration;

                m_Pos = m_LPosTarget[0].m_P;
                m_Alpha = m_LPosTarget[0].m_Alpha;
                m_Zoom = m_LPosTarget[0].m_Zoom;
            }
            else
            {
                return false;
            }
        }
        ComputePos(Time.time);
        return true;
    }


    // ------------------------------------------------------------------------
    public override bool OnGUI()
    {


        if (m_Tex == null)
            return false;

        Rect oRect = new Rect();

        // Centred mode treats m_Pos as the middle of the image: a 200 pixel wide texture at zoom
        // 0.5 is 100 wide and starts at m_Pos.x minus 50.
        if (m_DoPosCenteredZoom)
        {
            oRect.width = m_Tex.width * m_Zoom.x;
            oRect.height = m_Tex.height * m_Zoom.y;
            oRect.x = m_Pos.x - (oRect.width / 2);
            oRect.y = m_Pos.y - (oRect.height / 2);

        }
        else
        {
            oRect.x = m_Pos.x;
            oRect.y = m_Pos.y;
            oRect.width = m_Tex.width * m_Zoom.x;
            oRect.height = m_Tex.height * m_Zoom.y;
        }

		// Position and size are in layout units scaled by GUIUtil.AdaptToScreenR, unless this flag
		// is cleared; then they are used directly as GUI coordinates.
		if (m_DoAdaptToScreen)
		{
			oRect = GUIUtil.AdaptToScreenR(oRect);
		}


        Color currentColor = GUI.color;

        Color newColor = GUI.color;
        // Color.clear means no tint was given; in both cases the alpha is replaced by the
        // interpolated m_Alpha.
        if (m_TextColor != Color.clear)
        {
            newColor = m_TextColor;
        }
        newColor.a = m_Alpha;
        GUI.color = newColor;
        // The tint and alpha are also written to the material's _Color property, which the draw
        // call below uses through m_TexMat.
        m_TexMat.SetColor("_Color", newColor);

        Vector2 cur;
        // The pivot is the rect centre or its top-left corner; the matching negative rotation
        // after the draw restores the GUI matrix.
        if (m_RotOnCenter)
        {
            cur = oRect.center;
        }
        else
        {
            cur = new Vector2(oRect.x, oRect.y);
        }
        if (m_RotAngle != 0)
        {
            GUIUtility.RotateAroundPivot(m_RotAngle, cur);
        }
        Graphics.DrawTexture(oRect, m_Tex, m_ImgSrcRect, 0, 0, 0, 0, m_TexMat);
        if (m_RotAngle != 0)
        {
            GUIUtility.RotateAroundPivot(-m_RotAngle, cur);
        }
        // Restores the GUI colour read before drawing.
        GUI.color = currentColor;

        return true;
    }
    


}
