/*
 * Keeps one lazily created instance holding a list of rectangular bubble brackets around card
 * groups, and treats the dragged card as a cursor bracket. Each Update picks the nearest eligible
 * bracket and steps a Released, StartAbsorbed, Absorbed, StartReleased cycle from squared
 * distances. While the cursor and the active bracket interact, Update frames both in m_RenderRect
 * and passes their positions, sizes and breathing factors to a shader material that is blitted
 * into m_RenderTex. DrawBracket then shows each bracket through that texture, as a plain bordered
 * texture, or as a bubble/armored cross-fade. OnGUI drops brackets not re-flagged since the last
 * repaint, and Start must run before the other methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MthCardFunc_Bracket
{
    /// <summary>
    /// Corner size passed to GUIUtil.DrawTexWithBorder on every bracket draw.
    /// </summary>
    public int m_BracketTextureCornerSize = 60;
    /// <summary>
    /// Multiplier applied to every size set through SetParams; at 1 the bracket matches the
    /// requested size exactly.
    /// </summary>
    private const float m_bracketDisplayRatio = 1f;
    
    public bool m_DisableShader;
    public Texture2D m_BracketTexture;
    public Texture2D m_BracketArmoredTexture;
    public Texture2D m_BracketTranspTexture;
    public Texture2D m_BracketTextureOld;
    /// <summary>
    /// Created on the first GetInstance call and reused afterwards; nothing in this class resets
    /// it.
    /// </summary>
    private static MthCardFunc_Bracket m_Instance = null;    
    public static MthCardFunc_Bracket GetInstance()
    {
        if (m_Instance == null)
            m_Instance = new MthCardFunc_Bracket();
        return m_Instance;
    }

    /// <summary>
    /// Collects each bracket's m_KillZoneRect in list order. SetParams recomputes these rects only
    /// while PrefMgr.m_UseKillBubbleCorner is on, so otherwise they keep their last value, which is
    /// an empty rect by default.
    /// </summary>
    public List<Rect> GetLKilZone(List<Bracket> _lBra)
    {
        List<Rect> KillZones = new List<Rect>();
        for (int i = 0; i < _lBra.Count; ++i)
        {
            KillZones.Add(_lBra[i].m_KillZoneRect);
        }
        return KillZones;
    }

    /// <summary>
    /// Returns a list of the desired bracket types. Null brackets are not returned.
    /// </summary>
    /// <param name="_Option">1 : returns non armored brackets, -1 : returns armored brackets, 0 : returns all.</param>
    /// <returns></returns>
    public List<Bracket> GetListBracket(int _Option)
    {
        // Any value of 1 or more selects non-armored brackets, and any value of -1 or less selects
        // armored ones. A new list is returned, so callers can change it without touching
        // m_BracketList. IsArmored honours m_ForceArmoredStyle, so forced brackets count as
        // armored.
        List<Bracket> Blist = new List<Bracket>();
        if (_Option >= 1)
        {
            for (int i = 0; i < m_BracketList.Count; ++i)
            {
                if (!m_BracketList[i].IsArmored())
                {
                    Blist.Add(m_BracketList[i]);
                }
            }
        }
        else if (_Option <= -1)
        {
            for (int i = 0; i < m_BracketList.Count; ++i)
            {
                if (m_BracketList[i].IsArmored())
                {
                    Blist.Add(m_BracketList[i]);
                }
            }
        }
        else // == 0
        {
            Blist.AddRange(m_BracketList);
        }
        return Blist;
    }

    /// <summary>
    /// A screen rectangle for one card group, plus what absorption needs: three sample points on
    /// its horizontal midline, absorb and release radii, a kill-zone rectangle and the fade state
    /// used when switching between the bubble and armored looks.
    /// </summary>
    public class Bracket
    {
        public enum State
        {
            Alone, // when bracket is not interacting
            Interacting // when bracket is interacting
        }

        public enum GraphicStyle
        {
            Bubble, // when in bubble form
            Armored // when in armored form
        }

        public State m_currentState;
        public GraphicStyle m_currentStyle;
        /// <summary>
        /// When true, GetCurrentStyle reports Armored whatever m_currentStyle holds, and
        /// CanFadeFromGroupCompute refuses every fade.
        /// </summary>
        public bool m_ForceArmoredStyle;

        public float m_width = 128f;
        public float m_height = 128f;
        /// <summary>
        /// Sample points for GetMinSqrDistToPos, fixed by SetParams from the rect centre at that
        /// moment. SetPos and SetCenterPos move m_Where but not these points, so distance checks
        /// follow a moved bracket only after SetParams runs again.
        /// </summary>
        public UnityEngine.Vector2 m_centerLeft, m_centerMiddle, m_centerRight;
        /// <summary>
        /// ComputeBracketState compares this value squared against squared distances, so the
        /// default 300 means 90000. SetParams does not change it.
        /// </summary>
        public float m_distMinToInteract = 300f;
        /// <summary>
        /// Fractions of half the smaller side, used by SetParams to derive m_distToAbsorb and
        /// m_distToRelease. A release radius above the absorb radius leaves a band where the cursor
        /// state does not flip back and forth.
        /// </summary>
        public float m_absorbRatio = 0.8f;
        public float m_releaseRatio = 1.5f;
        public float m_distToAbsorb = 100f;
        public float m_distToRelease = 120f;

        public Rect m_Where = new Rect(0, 0, 0, 0);
        public Color m_Color = Color.white;
        public MthCardGroupAdd m_Mcga;
        
        /// <summary>
        /// The owner must set this to true before each repaint. OnGUI removes every listed bracket
        /// whose flag is still false, then clears the flag on all of them.
        /// </summary>
        public bool m_DoUpdateDisplay;
        public bool m_FreezeBubbleAnim;

        /// <summary>
        /// StartTextureFading fills these fade fields. DrawBracketTextureFading reads them, counts
        /// the timer down and clears m_IsTextureFading when it reaches zero.
        /// </summary>
        public bool m_IsTextureFading;
        public float m_TextureFadingTimer;
        public GraphicStyle m_FadeFromStyle;
        public GraphicStyle m_FadeToStyle;
        public bool m_IgnoreTextureFading;

        /// <summary>
        /// Screen rect last drawn by DrawBracketTextureNormal, including the breathing scale.
        /// </summary>
        public Rect m_BreathingRect;

        public Rect m_KillZoneRect;
        /// <summary>
        /// SetParams replaces this when kill zones are enabled; otherwise the 50 by 50 default
        /// stays.
        /// </summary>
        private UnityEngine.Vector2 m_KillZoneSize = new UnityEngine.Vector2(50.0f, 50.0f);
        public Bracket()
        {

        }
        public Bracket(MthCardGroupAdd _Mcga)
        {
            m_Mcga = _Mcga;
        }
        public void SetParams(Rect _Rect, Color _Color)
        {
            // The size is stored in m_Where before the centre is set, so the final rect is centred
            // on _Rect whatever its previous size was.
            m_Where.width = _Rect.width * m_bracketDisplayRatio;
            m_Where.height = _Rect.height * m_bracketDisplayRatio;
            SetCenterPos(_Rect.center);
            SetParams(_Rect.width, _Rect.height, _Color);
        }

        /// <summary>
        /// Resizes around the current top-left corner, then derives everything from the new centre.
        /// Example: a rect at (0,0) set to 200x100 gives middle (100,50), left (50,50) and right
        /// (150,50). Its smaller side of 100 gives an absorb radius of 50*0.8=40 and a release
        /// radius of 50*1.5=75.
        /// </summary>
        public void SetParams(float width, float height, Color _Color)
        {
            m_Where.width = width * m_bracketDisplayRatio;
            m_Where.height = height * m_bracketDisplayRatio;
            m_width = width * m_bracketDisplayRatio;
            m_height = height * m_bracketDisplayRatio;

            UnityEngine.Vector2 middle = new Vector2(m_Where.center.x, m_Where.center.y);
            m_centerMiddle = middle;
            m_centerLeft = new Vector2(middle.x - m_width / 4, middle.y);
            m_centerRight = new Vector2(middle.x + m_width / 4, middle.y);

            float AbsorbDistTmp, ReleaseDistTmp;

            m_distToAbsorb = Mathf.Min(width, height) / 2 * m_absorbRatio;
            m_distToRelease = Mathf.Min(width, height) / 2 * m_releaseRatio;

            // Keeps absorb no larger than release, which the hysteresis in ComputeBracketState
            // relies on. This swap runs when m_absorbRatio is set above m_releaseRatio, or when
            // the size is negative.
            if(m_distToAbsorb > m_distToRelease) // should never happen
            {
                Debug.LogWarning("m_distToAbsorb > m_distToRelease, swapping values");
                AbsorbDistTmp = m_distToAbsorb; ReleaseDistTmp = m_distToRelease;
                m_distToAbsorb = ReleaseDistTmp; m_distToRelease = AbsorbDistTmp;
            }

            m_Color = _Color;

            if (PrefMgr.m_UseKillBubbleCorner)
            {
                // Compute kill zone rectangle  
                Vector2 UpLeftCorner = new Vector2(m_Where.x, m_Where.y);
                float CurrWidth = m_Where.width, CurrHeight = m_Where.height;

                // Sizes come from the smaller side. For a 200x100 bracket that side is 100, so
                // before zooming the zone is 22 wide and 20 high, flush with the top-right corner
                // at (x+178, y).
                float InnerSquareSide = (CurrWidth > CurrHeight) ? CurrHeight : CurrWidth;
                m_KillZoneSize.x = (InnerSquareSide) * 22 / 100 * 1f;
                m_KillZoneSize.y = (InnerSquareSide) * 20 / 100 * 1f;

                m_KillZoneRect = new Rect(UpLeftCorner.x + CurrWidth - m_KillZoneSize.x, UpLeftCorner.y, m_KillZoneSize.x, m_KillZoneSize.y);
                float ZoomKillRectFactor = 1f;
                // The owning group's m_ZL2.y scales the zoom. A bracket with no group, such as the
                // cursor bracket, uses 1.
                if (m_Mcga != null)
                    ZoomKillRectFactor = m_Mcga.m_ZL2.y;

                m_KillZoneRect = GeometryUtil.ZoomRect(m_KillZoneRect, 2.5f * ZoomKillRectFactor);
                // If either side exceeds 60, both sides become 60, so the result is a 60 by 60
                // square centred on the zoomed rect.
                if (m_KillZoneRect.width > 60.0f || m_KillZoneRect.height > 60.0f)
                {
                    UnityEngine.Vector2 CenterPos = m_KillZoneRect.center;
                    m_KillZoneRect.width = m_KillZoneRect.height = 60.0f;
                    m_KillZoneRect.x = CenterPos.x - m_KillZoneRect.width / 2.0f;
                    m_KillZoneRect.y = CenterPos.y - m_KillZoneRect.height / 2.0f;
                }
            }
        }

        public bool IsArmored()
        {
            return GetCurrentStyle() == GraphicStyle.Armored;
        }

        public void SetArmoredStyle(bool _IsArmored)
        {
            if (_IsArmored) m_currentStyle = GraphicStyle.Armored;
            else m_currentStyle = GraphicStyle.Bubble;
        }

        /// <summary>
        /// m_ForceArmoredStyle overrides the stored style. SetArmoredStyle only changes
        /// m_currentStyle, so it has no visible effect while forcing is on.
        /// </summary>
        public GraphicStyle GetCurrentStyle()
        {
            if (m_ForceArmoredStyle) return GraphicStyle.Armored;
            return m_currentStyle;
        }

        public bool CanFadeFromGroupCompute(bool FadeToArmorStyle)
        {
            // True only when the displayed style differs from the target and neither forcing nor
            // m_IgnoreTextureFading blocks the fade.
            return (this.IsArmored() != FadeToArmorStyle && !m_ForceArmoredStyle && !m_IgnoreTextureFading);
        }

        public UnityEngine.Vector2 GetDownRightCorner()
        {
            return new UnityEngine.Vector2(m_Where.x + m_Where.width, m_Where.y + m_Where.height);
        }

        public UnityEngine.Vector2 GetPos()
        {
            return new UnityEngine.Vector2(m_Where.x, m_Where.y);
        }

        public UnityEngine.Vector2 GetCenterPos()
        {
            return m_Where.center;
        }

        public Vector2 GetShaderPos(Rect RenderRect)
        {
            // Maps the bracket's centre, after GUIUtil.AdaptToScreenR, to normalised coordinates
            // inside RenderRect, with v flipped because rect y grows downward. Example: RenderRect
            // (100,100,512,512) and centre (356,228) give (256/512, 1-128/512) = (0.5, 0.75).
            Rect Screen = GUIUtil.AdaptToScreenR(m_Where);
            return new Vector2((Screen.center.x - RenderRect.x) / RenderRect.width,
                1 - (Screen.center.y - RenderRect.y) / RenderRect.height);
        }

        public void SetPos(Vector2 _pos)
        {
            m_Where.x = _pos.x;
            m_Where.y = _pos.y;
        }

        public void SetCenterPos(Vector2 _centerPos)
        {
            m_Where.x = _centerPos.x - m_Where.width / 2;
            m_Where.y = _centerPos.y - m_Where.height / 2;
        }

        public float GetMinSqrDistToPos(Vector2 pos)
        {
            // Squared distance from pos to the nearest of the three midline points, so a wide
            // bracket is reached sooner near its ends than a single centre point would allow.
            // Squares avoid a square root, and callers compare them with squared radii.
            float dLeft = Vector2.SqrMagnitude(m_centerLeft - pos);
            float dMiddle = Vector2.SqrMagnitude(m_centerMiddle - pos);
            float dRight = Vector2.SqrMagnitude(m_centerRight - pos);
            return Mathf.Min(Mathf.Min(dLeft, dMiddle), dRight);
        }

        public Bracket FindNearestBracketAtPos(Vector2 _Where, ref float _DistMin)
        {
            // Measures the largest per-axis gap between _Where and the rect, which is 0 inside it.
            // Example: rect (0,0,100,50) and point (130,70) give gaps of 30 and 20, so the result
            // is 30. The method returns this and lowers _DistMin when the gap is at most _DistMin;
            // otherwise it returns null and leaves _DistMin unchanged.
            Rect Bounds = m_Where;
            float DistX = 0.0f, DistY = 0.0f;
            if (_Where.x < Bounds.x)
                DistX = (Bounds.x - _Where.x);

            if (_Where.x > Bounds.x + Bounds.width)
                DistX = (_Where.x - (Bounds.x + Bounds.width));

            if (_Where.y < Bounds.y)
                DistY = (Bounds.y - _Where.y);

            if (_Where.y > Bounds.y + Bounds.height)
                DistY = (_Where.y - (Bounds.y + Bounds.height));


            float Dist = Mathf.Max(DistX, DistY);
            if(Dist > _DistMin) return null;

            _DistMin = Dist;
            return this;
        }
        public void StartTextureFading(float _FadingDuration, GraphicStyle _FromStyle, GraphicStyle _ToStyle)
        {
            // Only arms the fade; the manager's DrawBracketTextureFading advances it and ends it.
            m_IsTextureFading = true;
            m_TextureFadingTimer = _FadingDuration;
            m_FadeFromStyle = _FromStyle;
            m_FadeToStyle = _ToStyle;
        }
    }

    /// <summary>
    /// Read by the search in ComputeBracketState, the filters in GetListBracket and
    /// FindNearestBracketAtPos, and the sweep in OnGUI. CheckAddBracket keeps entries unique.
    /// </summary>
    public List<Bracket> m_BracketList = new List<Bracket>();

    /// <summary>
    /// Stepped by ComputeBracketState in a cycle: Released to StartAbsorbed to Absorbed to
    /// StartReleased and back to Released. The two Start states animate m_cursorCurrentFact toward
    /// its target.
    /// </summary>
    public enum CursorState
    {
        StartAbsorbed,
        Absorbed,
        StartReleased,
        Released
    }

    private UnityEngine.Vector2 m_cursorPos;
    /// <summary>
    /// Stands for the dragged card. Its m_Where centre follows the card on each Update, and its
    /// state is set together with the active bracket's state.
    /// </summary>
    private Bracket m_CursorBrkt;
    /// <summary>
    /// The bracket the cursor interacts with. A new one is picked only while the cursor is
    /// Released, so an absorbed cursor stays tied to this bracket even when another comes closer.
    /// </summary>
    private Bracket m_ActiveBrkt;

    public bool m_DoComputeBracket = true;

    public Texture2D m_cursorTexture;
    private CursorState m_cursorState = CursorState.Released;
    private bool m_isCursorActive;
    public Vector2 m_cursorTexOffset = new Vector2(1, 0);

    /// <summary>
    /// Screen area covered by the shader output. Update resets its size to m_RenderTex's size each
    /// frame before growing it.
    /// </summary>
    public Rect m_RenderRect = new Rect(100, 100, 512, 512);
    public float m_renderTexScreenRatio = 1f;
    public RenderTexture m_RenderTex;
    public Material m_shaderMaterial;

    /// <summary>
    /// Squared distance from the cursor centre to m_ActiveBrkt, reset to infinity at the start of
    /// each ComputeBracketState.
    /// </summary>
    private float m_SqrDistToClosestBrkt = UnityEngine.Mathf.Infinity;
    /// <summary>
    /// The sign of these values gives the cursor state to the shader: negative when released,
    /// positive when absorbed. Mathf.Abs keeps the magnitude, and the current value moves toward
    /// the wanted one at m_absorbSpeed or m_releaseSpeed units per second.
    /// </summary>
    private float m_cursorWantedFact = 1;
    private float m_cursorCurrentFact = 1;
    
    public float m_absorbSpeed = 10;
    public float m_releaseSpeed = 10;

    /// <summary>
    /// One flag shared by all brackets: any StartTextureFading sets it, and it is cleared when any
    /// fading bracket's timer ends.
    /// </summary>
    public bool m_IsFadingBracket;
    /// <summary>
    /// Static countdown read by DrawBracket. Setting it to N skips the next N textured bracket
    /// draws, counted across all brackets.
    /// </summary>
    public static int m_TemporaryStopDrawBracket;
    /// <summary>
    /// Length of a bubble/armored cross-fade in seconds; it also divides the timer to give the fade
    /// alpha.
    /// </summary>
    private float m_TextureFadingDuration = 0.5f;

    public void Start()
    {
        // Order matters: InstantiateMaterial creates m_shaderMaterial, CreateBracketTextures reads
        // the cursor texture from it, and SetParams then sizes the cursor bracket from that
        // texture.
        InstantiateMaterial();

        // With the default of 1, both factors start at -1, the released value.
        m_cursorCurrentFact = m_cursorWantedFact = (-Mathf.Abs(m_cursorWantedFact));
        m_CursorBrkt = new Bracket();

        CreateBracketTextures();

        m_CursorBrkt.SetParams(m_cursorTexture.width, m_cursorTexture.height, Color.white);

        m_ActiveBrkt = null;
        m_DoComputeBracket = true;
        m_BracketList.Clear();
        // Clearing this makes the first shader frame after Start bind _LUTTex again.
        m_BracketTextureOld = null;
    }

    private void CreateBracketTextures()
    {
        m_BracketTexture = Resources.Load("Anims/brackets/BulleA") as Texture2D;
        m_BracketArmoredTexture = Resources.Load("Anims/brackets/BulleArmure") as Texture2D;
        m_BracketTranspTexture = Resources.Load("Anims/brackets/BulleLetter") as Texture2D;
        m_cursorTexture = m_shaderMaterial.GetTexture("_MtbCursTex") as Texture2D;
    }

    /// <summary>
    /// The transparent card type uses the letter texture for both the bubble and armored looks, so
    /// switching between them shows no texture change.
    /// </summary>
    private Texture2D GetBracketTexture()
    {
        if(RlRuleMgr.GetPreferedCardType() == MthCardPto.CardType.Transparent)
        {
            return m_BracketTranspTexture;
        }
        return m_BracketTexture;
    }

    private Texture2D GetArmoredBracketTexture()
    {
        if(RlRuleMgr.GetPreferedCardType() == MthCardPto.CardType.Transparent)
        {
            return m_BracketTranspTexture;
        }
        return m_BracketArmoredTexture;
    }

    public void CheckAddBracket(Bracket _brkt)
    {
        // Adding a bracket that is already listed does nothing, so callers may call this every
        // frame.
        if (m_BracketList.Contains(_brkt) == false)
        {
            m_BracketList.Add(_brkt);
        }
    }

    public void RemoveBracket(Bracket _brkt)
    {
        if (m_BracketList.Contains(_brkt))
        {
            // Clearing the active bracket as well means the removed bracket stops being the
            // cursor's target.
            if (m_ActiveBrkt == _brkt)
            {
                m_ActiveBrkt = null;
            }
            m_BracketList.Remove(_brkt);
        }
    }

    public void ClearBracketList()
    {
        m_BracketList.Clear();
    }

    public Bracket FindNearestBracketAtPos(Vector2 _Pos, float _DistMin, bool _MustBeEmpty = false, bool _IgnoreArmored = false, bool _MustBeAbsorbed = true)
    {
        // Returns the first bracket in list order that is within _DistMin and passes the filters,
        // not the closest one. With the default _MustBeAbsorbed it returns null unless the cursor
        // is in StartAbsorbed or Absorbed, and it returns null when nothing qualifies.
        if(_MustBeAbsorbed && !IsCursorAbsorbed())
        {
            return null;
        }
        Bracket TmpBracket = null;
        foreach (Bracket brkt in m_BracketList)
        {
            // Each bracket is tested against a copy of _DistMin, so a rejected hit does not hide
            // farther brackets that would pass the filters.
            float TmpDist = _DistMin;
            TmpBracket = brkt.FindNearestBracketAtPos(_Pos, ref TmpDist);
            if (TmpBracket != null)
            {
                // Armoring is judged with IsArmored, so forced armoring also excludes a bracket.
                // Emptiness is decided by MthLevelFunc.IsCardEmptyBubble on the bracket's group.
                if ((_IgnoreArmored && TmpBracket.IsArmored()) ||
                    (_MustBeEmpty && !MthLevelFunc.IsCardEmptyBubble(TmpBracket.m_Mcga)))
                {
                    TmpBracket = null;
                }
                else
                {
                    return TmpBracket;
                }
            }
        }
        return TmpBracket;
    }

    public bool IsCursorAbsorbed()
    {
        return m_cursorState == CursorState.StartAbsorbed || m_cursorState == CursorState.Absorbed;
    }

    public Bracket GetClosestBracket()
    {
        return m_ActiveBrkt;
    }

    public Bracket GetAbsorbingBracket()
    {
        // Same bracket as GetClosestBracket, but only while the cursor is absorbing or absorbed.
        if(IsCursorAbsorbed())
        {
            return m_ActiveBrkt;
        }
        return null;
    }

    public void SetDoComputeBrackets(bool _value)
    {
        // Turning computation off also deactivates and releases the cursor. Turning it on
        // reactivates the cursor without changing its state.
        m_DoComputeBracket = _value;
        ActivateCursor(m_DoComputeBracket);
    }
    public void ActivateCursor(bool _value)
    {
        // Deactivation drops the cursor to Released with a negative factor and zeroes _mtbF0,
        // which Update writes again only while the cursor is active.
        m_isCursorActive = _value;
        if (m_isCursorActive == false)
        {
            ForceCursorReleasedMode();
            WorkaroundReleasedMaterial();
            m_shaderMaterial.SetFloat("_mtbF0", 0f);
        }
    }

    private void InstantiateMaterial()
    {
        Material tmpMat = Resources.Load("Anims/brackets/MatBrackets") as Material;
        // Copies the loaded material, so parameters set here affect only this instance's material.
        // m_RenderTex is created at m_RenderRect's size, 512x512 by default, with clamped wrapping
        // and bilinear filtering.
        m_shaderMaterial = new Material(tmpMat);

        m_RenderTex = new RenderTexture((int)m_RenderRect.width, (int)m_RenderRect.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
        m_RenderTex.wrapMode = TextureWrapMode.Clamp;
        m_RenderTex.filterMode = FilterMode.Bilinear;
        m_RenderTex.Create();
    }

    private void WorkaroundReleasedMaterial()
    {
    }

    public static float ComputeFactTimeX()
    {
        // Breathing factors around 1. X swings by ±5% with a period of π seconds (cos of 2t), and
        // Y by ±3% with a period of π/2, so the two axes pulse out of step.
        return Mathf.Cos(UnityEngine.Time.time * 2) * 0.05f + 1;
    }

    public static float ComputeFactTimeY()
    {
        return Mathf.Cos(UnityEngine.Time.time * 4) * 0.03f + 1;
    }

    public Rect ComputeBreathingMvt(Rect _R)
    {
        // Scales the rect by those factors and keeps its centre: a rect 100 wide at x=0 with
        // factor 1.05 becomes 105 wide at x=-2.5.
        Rect r = _R;
        float ini = r.width;
        float f = ComputeFactTimeX();
        r.width *= f;
        r.x += (ini - r.width) / 2;

        ini = r.height;
        f = ComputeFactTimeY();
        r.height *= f;
        r.y += (ini - r.height) / 2;
        return r;
    }

    public void Update()
    {
        // Runs the state machine first. Then, with the shader enabled and the cursor interacting
        // with a non-null active bracket, it frames both brackets and feeds the material before
        // the blit.
        if (m_DoComputeBracket)
        {
            ComputeBracketState();
        }

        if (m_DisableShader == false && m_CursorBrkt.m_currentState == Bracket.State.Interacting && BracketIsDisplayedAsBubble(m_ActiveBrkt))
        {
            WorkaroundReleasedMaterial();
            // Margin in pixels kept around the pair, before zoom.
            float tmpWidth = 30f;

            m_RenderRect.width = m_RenderTex.width;
            m_RenderRect.height = m_RenderTex.height;
            
            float zoomFactor = GUIUtil.GetZoomScreen().x;
            float zoomFactor_y = GUIUtil.GetZoomScreen().y;

            // The area's top-left is the smaller corner of the two brackets minus the margin,
            // scaled by the screen zoom and clamped at 0.
            m_RenderRect.x = (Mathf.Min(m_CursorBrkt.GetPos().x, m_ActiveBrkt.GetPos().x) - tmpWidth) * zoomFactor;
            m_RenderRect.y = (Mathf.Min(m_CursorBrkt.GetPos().y, m_ActiveBrkt.GetPos().y) - tmpWidth) * zoomFactor_y;

            if (m_RenderRect.x < 0)
                m_RenderRect.x = 0;
            if (m_RenderRect.y < 0)
                m_RenderRect.y = 0;

            // The needed size runs from that corner to the farther bottom-right edge, plus a
            // margin on each side. Example with zoom 1 and a 512 texture, the cursor at x=200 and
            // the active bracket spanning 400 to 528: x becomes 170 and the needed width is
            // 528-170+60=418, so no doubling happens.
            float CurrentWidthNeeded = Mathf.Max((m_CursorBrkt.GetDownRightCorner().x * zoomFactor) - m_RenderRect.x, (m_ActiveBrkt.GetDownRightCorner().x * zoomFactor) - m_RenderRect.x) + (tmpWidth * 2 * zoomFactor);
            float CurrentHeightNeeded = Mathf.Max((m_CursorBrkt.GetDownRightCorner().y * zoomFactor_y) - m_RenderRect.y, (m_ActiveBrkt.GetDownRightCorner().y * zoomFactor_y) - m_RenderRect.y) + (tmpWidth * 2 * zoomFactor_y);
            

            // Doubling both sides keeps their ratio. Only m_RenderRect grows; m_RenderTex keeps
            // its size.
            while(CurrentWidthNeeded > m_RenderRect.width || CurrentHeightNeeded > m_RenderRect.height)
            {
                m_RenderRect.width *= 2;
                m_RenderRect.height *= 2;
            }

            // Pushes the area back inside the screen; an area larger than the screen ends with a
            // negative x or y.
            if (m_RenderRect.x + m_RenderRect.width >= Screen.width)
                m_RenderRect.x = Screen.width - m_RenderRect.width;

            if (m_RenderRect.y + m_RenderRect.height >= Screen.height)
                m_RenderRect.y = Screen.height - m_RenderRect.height;
            
            // Snaps the area to even pixel coordinates, so 171 becomes 172.
            m_RenderRect.x = Mathf.Round(m_RenderRect.x / 2f) * 2f;
            m_RenderRect.y = Mathf.Round(m_RenderRect.y / 2f) * 2f;
            
            Vector2 shaderPos = m_ActiveBrkt.GetShaderPos(m_RenderRect);
            m_shaderMaterial.SetFloat("_mtbPosX1", shaderPos.x);
            m_shaderMaterial.SetFloat("_mtbPosY1", shaderPos.y);
            
            Rect tmpR = GUIUtil.AdaptToScreenR(m_ActiveBrkt.m_Where);
            // Ratio of the render area to the bracket's screen size, for example 512/128 = 4.
            m_shaderMaterial.SetFloat("_mtbW1", m_RenderRect.width / tmpR.width);
            m_shaderMaterial.SetFloat("_mtbH1", m_RenderRect.height / tmpR.height);

            switch (m_ActiveBrkt.GetCurrentStyle())
            {
                case Bracket.GraphicStyle.Bubble:
                    // The bubble style passes the inverse breathing factors, while the armored
                    // style below passes 1 and so does not breathe.
                    m_shaderMaterial.SetFloat("_mFactTimeX", 1.0f / ComputeFactTimeX());
                    m_shaderMaterial.SetFloat("_mFactTimeY", 1.0f / ComputeFactTimeY());
                    // _LUTTex is set only when the wanted texture changes, so a steady style does
                    // not rebind it every frame.
                    if (m_BracketTextureOld != GetBracketTexture())
                    {
                        m_BracketTextureOld = GetBracketTexture();
                        m_shaderMaterial.SetTexture("_LUTTex", m_BracketTextureOld);
                    }
                    break;

                case Bracket.GraphicStyle.Armored:
                    m_shaderMaterial.SetFloat("_mFactTimeX", 1.0f);
                    m_shaderMaterial.SetFloat("_mFactTimeY", 1.0f);
                    if(m_BracketTextureOld != GetArmoredBracketTexture())
                    {
                        m_BracketTextureOld = GetArmoredBracketTexture();
                        m_shaderMaterial.SetTexture("_LUTTex", m_BracketTextureOld);
                    }
                    break;
            }

            if (m_isCursorActive == true)
            {
                // Cursor terms are written only while the cursor is active; ActivateCursor(false)
                // has already set _mtbF0 to 0.
                m_shaderMaterial.SetFloat("_mtbF0", m_cursorCurrentFact);

                Vector2 shaderPosCursor = m_CursorBrkt.GetShaderPos(m_RenderRect);
                m_shaderMaterial.SetFloat("_mtbPosX0", shaderPosCursor.x);
                m_shaderMaterial.SetFloat("_mtbPosY0", shaderPosCursor.y);

                if (RlRuleMgr.m_Inst.m_CardDrag != null)
                {
                    tmpR = GUIUtil.AdaptToScreenR(RlRuleMgr.m_Inst.m_CardDrag.m_WG2);
                    // The ratio uses twice the dragged card's screen size, so a 512 area with a
                    // 128-wide card gives 2.
                    m_shaderMaterial.SetFloat("_mtbW0", m_RenderRect.width / ((tmpR.width * 1f) * 2));
                    m_shaderMaterial.SetFloat("_mtbH0", m_RenderRect.height / ((tmpR.height * 1f) * 2));
                }
            }

            Graphics.Blit(m_RenderTex, m_RenderTex, m_shaderMaterial);
        }
    }

    public bool CanFadeFromGroupCompute(Bracket _bra, bool _GoToArmorStyle)
    {
        bool canFade = _bra.CanFadeFromGroupCompute(_GoToArmorStyle);
        return canFade;
    }

    public void StartTextureFading(Bracket _bra, bool _FadeToArmorStyle, bool _FadeFromRule = false)
    {
        if(_FadeFromRule)
        {
            // With _FadeFromRule, the force flag is set to the target style and the
            // CanFadeFromGroupCompute check is skipped, since a forced bracket would fail it.
            // Otherwise a fade that is not allowed returns without changing anything.
            _bra.m_ForceArmoredStyle = _FadeToArmorStyle;
        }
        else if (!CanFadeFromGroupCompute(_bra, _FadeToArmorStyle))
        {
            return;
        }
        Bracket.GraphicStyle FromStyle = Bracket.GraphicStyle.Bubble;
        Bracket.GraphicStyle ToStyle = Bracket.GraphicStyle.Armored;
        if (_FadeToArmorStyle == false)
        {
            FromStyle = Bracket.GraphicStyle.Armored;
            ToStyle = Bracket.GraphicStyle.Bubble;
        }
        _bra.StartTextureFading(m_TextureFadingDuration, FromStyle, ToStyle);
        m_IsFadingBracket = true;
    }

    private bool BracketIsDisplayedAsBubble(Bracket _bra)
    {
        return _bra != null;
    }

    private bool BracketIsDisplayWithBubbleShader(Bracket _bra)
    {
        // The shader image is shown only on the active bracket, while the cursor interacts and the
        // bracket is not fading.
        return !m_DisableShader && _bra == m_ActiveBrkt && IsCursorInteracting() && !_bra.m_IsTextureFading;
    }

    private bool BracketIsDisplayedWithBubbleTex(Bracket _bra)
    {
        // The textured look is used when the shader is off, the bracket is Alone, the cursor is
        // inactive, or a fade is running.
        return m_DisableShader || _bra.m_currentState == Bracket.State.Alone || !m_isCursorActive || _bra.m_IsTextureFading;
    }

    public void DrawBracket(Bracket _bra)
    {
        if (!(BracketIsDisplayedAsBubble(_bra)))
        {
            if (_bra.m_Mcga.m_WG2.width * GUIUtil.AdaptScreenWidthFactor() > MthCardBk.m_TexDoubleBracket.width)
            {
                Graphics.DrawTexture(GUIUtil.AdaptToScreenR(_bra.m_Mcga.m_WG2), MthCardBk.m_TexDoubleBracket, 
                    30, 30, 0, 0);
            }
            else
            {
                Graphics.DrawTexture(GUIUtil.AdaptToScreenR(_bra.m_Mcga.m_WG2), MthCardBk.m_TexDoubleBracket);
            }
        }
        else if(BracketIsDisplayWithBubbleShader(_bra))
        {
            DrawBracketTextureShader(_bra);
        }
        else if(BracketIsDisplayedWithBubbleTex(_bra))
        {
            // At 0, the decrement gives -1, the bracket draws and the counter goes back to 0. At
            // N, the next N calls only count down.
            m_TemporaryStopDrawBracket--;
            if (m_TemporaryStopDrawBracket < 0)
            {
                m_TemporaryStopDrawBracket = 0;
                if(_bra.m_IsTextureFading)
                {
                    DrawBracketTextureFading(_bra);
                }
                else
                {
                    DrawBracketTextureNormal(_bra);
                }
            }
        }
    }

    private void DrawBracketTextureNormal(Bracket _bra)
    {
        Rect r = _bra.m_Where;
        Texture2D tex = m_BracketTexture;
        // The bubble style breathes unless m_FreezeBubbleAnim is set; the armored style is drawn
        // at its exact rect.
        switch(_bra.GetCurrentStyle())
        {
            case Bracket.GraphicStyle.Bubble:
                if(!_bra.m_FreezeBubbleAnim)
                {
                    r = ComputeBreathingMvt(r);
                }
                tex = GetBracketTexture();
                break;
            case Bracket.GraphicStyle.Armored:
                tex = GetArmoredBracketTexture();
                break;
        }

        GUIUtil.DrawTexWithBorder(GUIUtil.AdaptToScreenR(r), tex, m_BracketTextureCornerSize, _bra.m_Color);

        _bra.m_BreathingRect = GUIUtil.AdaptToScreenR(r);
    }

    private void DrawBracketTextureFading(Bracket _bra)
    {
        Rect r = _bra.m_Where;
        Texture2D texTo = GetArmoredBracketTexture();
        Texture2D texFrom = GetBracketTexture();
        // Only m_FadeFromStyle decides the direction; by default the fade runs from bubble to
        // armored, and the two textures swap when fading from armored.
        if (_bra.m_FadeFromStyle == Bracket.GraphicStyle.Armored)
        {
            texFrom = GetArmoredBracketTexture();
            texTo = GetBracketTexture();
        }

        // Each call lowers the timer by the frame time, never below 0. At 0 the bracket leaves
        // fading, the next DrawBracket draws it normally, and the shared m_IsFadingBracket is
        // cleared.
        _bra.m_TextureFadingTimer = Mathf.Max(0.0f, _bra.m_TextureFadingTimer - UnityEngine.Time.deltaTime);
        if (_bra.m_TextureFadingTimer <= 0.0f)
        {
            _bra.m_IsTextureFading = false;
            m_IsFadingBracket = false;
        }

        // The old texture's alpha is timer/duration and the new one's is 1 minus that: with a
        // duration of 0.5 and 0.2 left, they are 0.4 and 0.6.
        float factTime = _bra.m_TextureFadingTimer / m_TextureFadingDuration;

        Color cFrom = _bra.m_Color;
        cFrom.a = factTime;
        GUIUtil.DrawTexWithBorder(GUIUtil.AdaptToScreenR(r), texFrom, m_BracketTextureCornerSize, cFrom);

        Color cTo = _bra.m_Color;
        cTo.a = 1.0f - factTime;
        GUIUtil.DrawTexWithBorder(GUIUtil.AdaptToScreenR(r), texTo, m_BracketTextureCornerSize, cTo);
    }

    private void DrawBracketTextureShader(Bracket _bra)
    {
        // Draws m_RenderTex, which Update's blit fills, at m_RenderRect rather than at the
        // bracket's own rect.
        GUIUtil.DrawTexWithBorder(m_RenderRect, m_RenderTex, m_BracketTextureCornerSize, _bra.m_Color);
    }

    private bool IsCursorInteracting()
    {
        return m_isCursorActive && m_CursorBrkt != null && m_CursorBrkt.m_currentState == Bracket.State.Interacting;
    }

    public void OnGUI()
    {
        if (UnityEngine.Event.current.type.Equals(EventType.Repaint))
        {
            // Mark and sweep on each Repaint. Removal runs in a second pass so m_BracketList does
            // not change while it is being indexed, and RemoveBracket also clears m_ActiveBrkt
            // when needed.
            List<Bracket> ToSuppr = new List<Bracket>();
            for (int i = 0; i < m_BracketList.Count; ++i)
            {
                Bracket B = m_BracketList[i];
                if (!B.m_DoUpdateDisplay)
                {
                    ToSuppr.Add(B);
                }
                B.m_DoUpdateDisplay = false;
            }

            for (int i = 0; i < ToSuppr.Count; ++i)
            {
				RemoveBracket(ToSuppr[i]);
            }
        }
    }
    public void FixedUpdate()
    {

    }

    private void OnGUIDisplayDebug()
    {
        GUI.Label(new Rect(0, 0, 100, 300), "x " + m_cursorPos.x + ", y " + m_cursorPos.y);
        GUI.Label(new Rect(0, 40, 500, 300), "m_DoComputeBracket = " + m_DoComputeBracket);
        GUI.Label(new Rect(0, 60, 500, 300), "m_cursorState = " + m_cursorState.ToString());
        GUI.Label(new Rect(0, 80, 500, 300), "m_isCursorActive = " + m_isCursorActive.ToString());
        GUI.Label(new Rect(0, 100, 500, 100), "curs bracket state = " + m_CursorBrkt.m_currentState.ToString());
        int i = 0;
        // Labels stack upward from the bottom of the screen, 30 pixels per bracket.
        foreach (Bracket brkt in m_BracketList)
        {
            // Display bracket state
            GUI.Label(new Rect(0, Screen.height - (100 + 30 * i), 500, 100), string.Format("bracket state {0} = {1}", i.ToString(), brkt.m_currentState.ToString()));
            bool bIsCardDrag = brkt.m_Mcga == RlRuleMgr.m_Inst.m_CardDrag;
            bool bIsCardFrozen = brkt.m_Mcga.m_FreezeBubbleAnim;
            GUI.Label(new Rect(0, Screen.height - (110 + 30 * i), 500, 100), string.Format("bracket IsCardDrag {0} = {1}", i.ToString(), bIsCardDrag.ToString()));
            GUI.Label(new Rect(0, Screen.height - (120 + 30 * i), 500, 100), string.Format("bracket IsFrozen {0} = {1}", i.ToString(), bIsCardFrozen.ToString()));
            i++;
        }
        GUI.Label(new Rect(0, 120, 500, 100), "m_SqrDistToClosestBrkt = " + m_SqrDistToClosestBrkt);
        if (m_ActiveBrkt != null)
        {
            GUI.Label(new Rect(0, 140, 500, 100), "x " + m_ActiveBrkt.GetPos().x + ", y " + m_ActiveBrkt.GetPos().y);
            GUI.Label(new Rect(0, 160, 500, 100), "curs x " + m_CursorBrkt.GetPos().x + ", y " + m_CursorBrkt.GetPos().y);
        }
    }

    public void ForceCursorReleasedMode()
    {
        // Returns the cursor to Alone and Released with a negative factor; the active bracket's
        // own state is left unchanged.
        m_CursorBrkt.m_currentState = Bracket.State.Alone;
        m_cursorState = CursorState.Released;
        m_cursorCurrentFact = (-Mathf.Abs(m_cursorWantedFact));
    }

    void ComputeBracketState()
    {
        MouseUtil.Type evtType = MthLevelInst.m_Instance.m_ScRoot.m_MouseUtil.m_CurrentEvt.m_Type;
        // A drag start with a dragged card turns the cursor on, and a drag end turns it off. With
        // no active cursor, nothing else is computed.
        if (evtType == MouseUtil.Type.DragStart && RlRuleMgr.m_Inst.m_CardDrag != null)
        {
            ActivateCursor(true);
        }
        else if (m_isCursorActive == true && evtType == MouseUtil.Type.DragEnd)
        {
            ActivateCursor(false);
        }
        if (m_isCursorActive == false)
            return;

        // Compute dragged card pos in game screen space
        if (RlRuleMgr.m_Inst.m_CardDrag != null)
        {
            // The cursor bracket follows the dragged card's centre; when no card is dragged, it
            // keeps its last position.
            float curXScreen = RlRuleMgr.m_Inst.m_CardDrag.m_WG2.center.x;
            float curYScreen = RlRuleMgr.m_Inst.m_CardDrag.m_WG2.center.y;

            m_cursorPos.x = curXScreen;
            m_cursorPos.y = curYScreen;
            m_CursorBrkt.SetCenterPos(m_cursorPos);
        }
        m_SqrDistToClosestBrkt = Mathf.Infinity;

        if (m_cursorState == CursorState.Released)
        {
            // Only a released cursor picks a new target. Every bracket is reset to Alone, the
            // nearest eligible one by squared midline distance wins, and the strict comparison
            // keeps the earlier bracket on ties.
            m_ActiveBrkt = null;

            float dist;
            float closestDist = UnityEngine.Mathf.Infinity;
            MthCardGroupAdd groupToAdd = null;

            if (RlRuleMgr.m_Inst.m_CardDrag != null)
            {
                groupToAdd = RlRuleMgr.m_Inst.m_CardDrag as MthCardGroupAdd;
                if (groupToAdd == null)
                {
                    // A dragged card that is not itself a MthCardGroupAdd may still yield one
                    // through MthLevelFunc.GetGrpAddIfMultGroupContainsBubble.
                    groupToAdd = MthLevelFunc.GetGrpAddIfMultGroupContainsBubble(RlRuleMgr.m_Inst.m_CardDrag);
                }
            }
            foreach (Bracket brkt in m_BracketList)
            {
                brkt.m_currentState = Bracket.State.Alone;

                // Skips the dragged card's own bracket, the group being added, phantom groups and
                // frozen brackets. Every listed bracket must have a non-null m_Mcga at this point.
                if (brkt.m_Mcga == RlRuleMgr.m_Inst.m_CardDrag ||
                    brkt.m_Mcga == groupToAdd || brkt.m_Mcga.m_IsPhantom || brkt.m_FreezeBubbleAnim)
                {
                    continue;
                }
                // Also skips the group the added one came from, and any group that
                // MthLevelFunc.HasParentHood links to it.
                if (groupToAdd != null && (groupToAdd.m_SrcMcga == brkt.m_Mcga || MthLevelFunc.HasParentHood(groupToAdd.m_SrcMcga, brkt.m_Mcga)))
                {
                    continue;
                }
                dist = brkt.GetMinSqrDistToPos(m_CursorBrkt.GetCenterPos());
                if (dist < closestDist)
                {
                    closestDist = dist;
                    m_ActiveBrkt = brkt;
                }
            }
            m_SqrDistToClosestBrkt = closestDist;
        }
        else
        {
            if (m_ActiveBrkt != null)
            {
                // A cursor that is absorbed or in transition keeps its bracket and only refreshes
                // the distance.
                m_SqrDistToClosestBrkt = m_ActiveBrkt.GetMinSqrDistToPos(m_CursorBrkt.GetCenterPos());

            }
        }

        // No target, because the list is empty or every bracket was skipped, releases the cursor.
        if (m_ActiveBrkt == null)
        {
            ForceCursorReleasedMode();
            return;
        }

        // An armored or frozen target, or one beyond m_distMinToInteract (compared squared), means
        // no interaction. A released cursor that had been interacting is also reset.
        if (m_ActiveBrkt.IsArmored() || m_ActiveBrkt.m_FreezeBubbleAnim || m_SqrDistToClosestBrkt > (m_ActiveBrkt.m_distMinToInteract * m_ActiveBrkt.m_distMinToInteract))
        {
            if (m_cursorState == CursorState.Released && m_CursorBrkt.m_currentState == Bracket.State.Interacting)
            {
                ForceCursorReleasedMode();
            }
            m_CursorBrkt.m_currentState = m_ActiveBrkt.m_currentState = Bracket.State.Alone;
        }
        else
        {
            // Within range both brackets are Interacting, and the cursor state steps once per
            // Update.
            m_CursorBrkt.m_currentState = m_ActiveBrkt.m_currentState = Bracket.State.Interacting;
            switch (m_cursorState)
            {
                case CursorState.Released:
                    // Entering needs a distance of at most m_distToAbsorb, and leaving needs at
                    // least m_distToRelease. For a 200x100 bracket those are 40 and 75, or 1600
                    // and 5625 squared.
                    if (m_SqrDistToClosestBrkt <= (m_ActiveBrkt.m_distToAbsorb * m_ActiveBrkt.m_distToAbsorb))
                    {
                        m_cursorWantedFact = Mathf.Abs(m_cursorWantedFact);
                        if (BracketIsDisplayedAsBubble(m_ActiveBrkt))
                        {
                            m_cursorState = CursorState.StartAbsorbed;
                        }
                        else
                        {
                            m_cursorState = CursorState.Absorbed;
                            m_cursorCurrentFact = m_cursorWantedFact;
                        }
                        GOMusicMgr.PlayClip2D("Sons/SndEff_Bubble_enter", 1.0f);
                    }
                    break;
                case CursorState.StartAbsorbed:
                    {
                        // Going from -1 to 1 at speed 10 takes 0.2 seconds, about 12 frames at 60
                        // fps. Mathf.Min lands exactly on the target, so the equality test ends
                        // the transition.
                        m_cursorCurrentFact = Mathf.Min(m_cursorWantedFact, m_cursorCurrentFact + m_absorbSpeed * UnityEngine.Time.deltaTime);
                        if (m_cursorCurrentFact == m_cursorWantedFact)
                        {
                            m_cursorState = CursorState.Absorbed;
                        }
                        break;
                    }
                case CursorState.Absorbed:
                    if (m_SqrDistToClosestBrkt >= (m_ActiveBrkt.m_distToRelease * m_ActiveBrkt.m_distToRelease))
                    {
                        m_cursorWantedFact = -Mathf.Abs(m_cursorWantedFact);
                        if (BracketIsDisplayedAsBubble(m_ActiveBrkt))
                        {
                            m_cursorState = CursorState.StartReleased;

                        }
                        else
                        {
                            m_cursorState = CursorState.Released;
                            m_cursorCurrentFact = m_cursorWantedFact;
                        }
                        // Range(0, 2) on integers yields 0 or 1, so the two exit sounds are picked
                        // evenly.
                        string snd = UnityEngine.Random.Range(0, 2) == 0 ? "a" : "b";
                        GOMusicMgr.PlayClip2D("Sons/SndEff_Bubble_exit_" + snd, 1.0f);
                    }
                    break;
                case CursorState.StartReleased:
                    {
                        // Mirrors the absorb step: Mathf.Max stops exactly at the negative target,
                        // and the Released state then lets the next Update search for a new
                        // target.
                        m_cursorCurrentFact = Mathf.Max(m_cursorWantedFact, m_cursorCurrentFact - m_releaseSpeed * UnityEngine.Time.deltaTime);
                        if (m_cursorCurrentFact == m_cursorWantedFact)
                        {
                            m_cursorState = CursorState.Released;

                        }
                        break;
                    }
            }
        }
    }
}
