/*
 * Plays timed card and dragon animations. Time comes from Time.time, and drawing goes through
 * Unity's immediate-mode GUI in reference-screen coordinates. The two explosion actions load
 * dragon textures for two consecutive entries in a name table and step through 15 frames of 0.085
 * s each, scaling and fading them around a fixed point. ActionAnimSign pulses a card group's sign
 * zoom with a sine wave, and ActionAnimWinLevel moves a card to the centre and then holds for 1.5
 * s. ActionAnimWinSousLevel builds action series for curved moves and squash-and-stretch zooms,
 * which its subclass chains in a state machine. StartAction must run first, because it sets the
 * start time, position and textures.
 */
using System.Collections.Generic;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////////////////////////////////////////
//animations de cartes ici
//////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class ActionAnimExplosion : ActionCardBase
{
    /// <summary>
    /// Time.time captured by StartAction; each frame index is derived from the time elapsed since
    /// this value.
    /// </summary>
    float m_TimeStart;
    /// <summary>
    /// Frame index, recomputed from elapsed time by both OnGUI and IsFinished; 15 or more means the
    /// animation is over.
    /// </summary>
    int m_CurrentImage;
    /// <summary>
    /// Anchor point in reference-screen units; AdaptToScreenR maps the final rectangle to the real
    /// screen.
    /// </summary>
    Vector2 m_MiddleScreen;
    /// <summary>
    /// Index into ScInfoMgr.m_ATexDragonName: m_Tex is loaded from entry step-1 and m_Tex3 from
    /// entry step. StartAction clamps it to 1..7, so the loads use indices 0 to 7.
    /// </summary>
    public int m_KneuStep = 1;
    /// <summary>
    /// When false, OnGUI shows only m_Tex at base scale for the whole run; when true, it plays the
    /// full frame schedule ending on m_Tex3.
    /// </summary>
    public bool m_DoTransform = false;
    Texture2D m_Tex;
    Texture2D m_Tex3;
    Texture2D m_TexEclair;
    /// <summary>
    /// Seconds per frame; 15 frames × 0.085 s = 1.275 s total.
    /// </summary>
    float m_HowLongStep = 0.085f;

    public ActionAnimExplosion()
    {
        // Loaded once per instance from Resources, separately from the two dragon textures that
        // LoadTextures reloads on every start.
        m_TexEclair = (Texture2D)Resources.Load("Anims/Explosion/eclair");
    }

    /// <summary>
    /// Static, so it is shared by every instance of this class, and each LoadTextures call
    /// overwrites it for all of them.
    /// </summary>
    static float m_DragonZoom = 1.0f;
    /// <summary>
    /// Preset scale pairs; 1.1, 1.21 and 1.32 grow by roughly 10% per frame, and the frame schedule
    /// then returns through the same values.
    /// </summary>
    static Vector2 Vector100 = new Vector2(1, 1);
    static Vector2 Vector110 = new Vector2(1.1f, 1.1f);
    static Vector2 Vector121 = new Vector2(1.21f, 1.21f);
    static Vector2 Vector132 = new Vector2(1.32f, 1.32f);
    static Vector2 Vector267 = new Vector2(2.67f, 2.67f);
    static Vector2 Vector160 = new Vector2(1.6f, 1.6f);
    static Vector2 Vector250 = new Vector2(2.50f, 2.50f);

    /// <summary>
    /// With a transform the level is the step, so the dragon goes from entry level-1 to entry
    /// level. Without one the step is level+1, so m_Tex shows entry level. For example, level 3
    /// with a transform gives entries 2 then 3, and without a transform it shows entry 3. Level 7
    /// without a transform gives 8, which StartAction clamps to 7.
    /// </summary>
    public void StartAction(int _Level, bool _DoTransform)
    {
        if (_DoTransform)
        {
            m_KneuStep = _Level;
        }
        else
        {
            m_KneuStep = _Level + 1;
        }
        m_DoTransform = _DoTransform;
        this.StartAction();
    }

    /// <summary>
    /// Small screens read from the "DragonsDemi" folder and draw at double zoom; other screens read
    /// from "Dragons" at zoom 1.
    /// </summary>
    void LoadTextures()
    {
        if (PrefMgr.m_Screen == PrefMgr.Screen.Small)
        {
            m_DragonZoom = 2.0f;
        }
        else
        {
            m_DragonZoom = 1.0f;
        }
        string m_Path = "Dragons";

        if (PrefMgr.m_Screen == PrefMgr.Screen.Small)
        {
            m_Path += "Demi";
        }

        // Both entries are loaded even when m_DoTransform is false and only m_Tex is drawn.
        TextureUtil.LoadFromBytes(ref m_Tex, m_Path + "/" + ScInfoMgr.m_ATexDragonName[(int)(m_KneuStep - 1)]);
        TextureUtil.LoadFromBytes(ref m_Tex3, m_Path + "/" + ScInfoMgr.m_ATexDragonName[(int)(m_KneuStep)]);

        if (m_Tex == null)//cas particulier, pas de sprite de dragon enveloppé, on doit scaler
        {
            // Only non-small screens retry, because small screens already used the half-size
            // folder. The retry reloads both textures from there and doubles the zoom to make up
            // for the smaller source.
            if (PrefMgr.m_Screen != PrefMgr.Screen.Small)
            {
                m_Path += "Demi";
                TextureUtil.LoadFromBytes(ref m_Tex, m_Path + "/" + ScInfoMgr.m_ATexDragonName[(int)(m_KneuStep - 1)]);
                TextureUtil.LoadFromBytes(ref m_Tex3, m_Path + "/" + ScInfoMgr.m_ATexDragonName[(int)(m_KneuStep)]);
                m_DragonZoom = 2.0f;
            }
        }
    }

    ////////////////////////////////////////
    public override void StartAction()
    {
        m_TimeStart = Time.time;
        m_CurrentImage = 0;
        m_MiddleScreen.x = GUIUtil.IpadScreen.x / 2.0f;
        // The anchor sits 120 units above the vertical centre, scaled by the screen height factor;
        // ActionAnimExplosion2 uses an unscaled 120.
        m_MiddleScreen.y = GUIUtil.IpadScreen.y / 2.0f - 120.0f * GUIUtil.AdaptScreenHeightFactor();

        // The clamp runs before LoadTextures so that both table indices stay between 0 and 7
        // whatever level the caller passed.
        if (m_KneuStep >= 8)
        {
            m_KneuStep = 7;
        }

        if (m_KneuStep < 1)
        {
            m_KneuStep = 1;
        }

        LoadTextures();
    }

    /// <summary>
    /// The rectangle is texture size × scale, centred on (1.5 × anchor x, anchor y), which is three
    /// quarters of the reference width. For example, with an anchor x of 512, a 200-wide texture at
    /// scale 2 gives x = 768 − 100×2 = 568 and width 400. width/2 is integer division, so an odd
    /// width shifts the rectangle by half a pixel times the scale. A null texture draws nothing.
    /// </summary>
    public void DrawCentered(Texture _Tex, Vector2 _scale, float _alpha)
    {
        if(_Tex == null)
        {
            return;
        }

        Rect R = new Rect();
        R.x = m_MiddleScreen.x * 3.0f / 2.0f - _Tex.width / 2 * _scale.x;
        R.width = _Tex.width * _scale.x;
        R.y = m_MiddleScreen.y - _Tex.height / 2 * _scale.y;
        R.height = _Tex.height * _scale.y;

        // Only the alpha of GUI.color changes, and the previous colour is restored afterwards so
        // later GUI calls are not tinted.
        Color OldColor = GUI.color;
        Color NewColor = OldColor;
        NewColor.a = _alpha;
        GUI.color = NewColor;
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(R), _Tex);
        GUI.color = OldColor;
    }

    /// <summary>
    /// This updates m_CurrentImage as a side effect and becomes true once elapsed time reaches 15 ×
    /// 0.085 = 1.275 s.
    /// </summary>
    public bool IsFinished()
    {
        float DeltaTime = Time.time - m_TimeStart;
        m_CurrentImage = Mathf.FloorToInt(DeltaTime / m_HowLongStep);

        return m_CurrentImage >= 15;
    }

    /// <summary>
    /// Returns true while frames remain, so the caller keeps calling it each GUI pass.
    /// </summary>
    public override bool OnGUI()
    {
        float DeltaTime = Time.time - m_TimeStart;
        m_CurrentImage = Mathf.FloorToInt(DeltaTime / m_HowLongStep);

        // Without a transform, no frame schedule runs; the old dragon stays at base scale until
        // frame 15.
        if (!m_DoTransform)
        {
            DrawCentered(m_Tex, Vector2.one * m_DragonZoom, 1.0f);
            return m_CurrentImage < 15;
        }


        // Frames 0–2 are blank, 3 is a faint 0.35-alpha flash, 4 is full, 5–7 grow, 8–10 shrink
        // back, 11 jumps to 2.67×, 12 flashes the lightning and the new dragon at 1.6×, 13 shows
        // the new dragon at 2.5×, and 14 onward rests on the new dragon at 1×.
        switch (m_CurrentImage)
        {
            case 0://yen a pas
                break;
            case 1://yen a pas
                break;
            case 2://yen a pas
                break;
            case 3://grosse plac

                DrawCentered(m_Tex, Vector100 * m_DragonZoom, 0.35f);
                break;
            case 4://grosse plac
                DrawCentered(m_Tex, Vector100 * m_DragonZoom, 1.0f);
                break;
            case 5:
                DrawCentered(m_Tex, Vector110 * m_DragonZoom, 1.0f);
                break;
            case 6:
                DrawCentered(m_Tex, Vector121 * m_DragonZoom, 1.0f);
                break;
            case 7:
                DrawCentered(m_Tex, Vector132 * m_DragonZoom, 1.0f);
                break;
            case 8:
                DrawCentered(m_Tex, Vector121 * m_DragonZoom, 1.0f);
                break;
            case 9:
                DrawCentered(m_Tex, Vector110 * m_DragonZoom, 1.0f);
                break;
            case 10:
                DrawCentered(m_Tex, Vector100 * m_DragonZoom, 1.0f);
                break;
            case 11://grosse plac
                DrawCentered(m_Tex, Vector267 * m_DragonZoom, 1.0f);
                break;
            case 12://grosse plac
                // The lightning is not multiplied by m_DragonZoom, so its size does not follow the
                // screen mode. It is drawn first so the new dragon appears on top of it.
                DrawCentered(m_TexEclair, Vector100, 1.0f);
                DrawCentered(m_Tex3, Vector160 * m_DragonZoom, 1.0f);
                break;
            case 13://grosse plac
                DrawCentered(m_Tex3, Vector250 * m_DragonZoom, 1.0f);
                break;
            case 14://grosse plac
                break;
            default:
                break;
        }
        // This also draws during the call that first reaches frame 15, and that call then returns
        // false.
        if (m_CurrentImage >= 14)
        {
            DrawCentered(m_Tex3, Vector100 * m_DragonZoom, 1.0f);
        }

        return m_CurrentImage < 15;
    }

    /// <summary>
    /// Frees the two dragon textures loaded by LoadTextures; m_TexEclair is left alone.
    /// </summary>
    public override void EndAction()
    {
        TextureUtil.DestroyTex(ref m_Tex);
        TextureUtil.DestroyTex(ref m_Tex3);
    }
}

///////////////////////////////////////////////////////////////////////////////

public class ActionAnimExplosion2 : ActionCardBase
{
    /// <summary>
    /// Same frame schedule as ActionAnimExplosion, but centred at mid-width with an unscaled
    /// 120-unit lift, and with a grow-in factor applied to every dragon scale.
    /// </summary>
    float m_TimeStart;
    int m_CurrentImage;
    Vector2 m_MiddleScreen;
    public int m_KneuStep = 1;
    public bool m_DoTransform = false;
    Texture2D m_Tex;
    Texture2D m_Tex3;
    Texture2D m_TexEclair;
    float m_HowLongStep = 0.085f;
    /// <summary>
    /// Rises linearly from 0 to 1 over m_ZoomAnimDuration seconds and then stays at 1.
    /// </summary>
    float m_ZoomAnimFactor;
    float m_ZoomAnimDuration = 0.2f;

    public ActionAnimExplosion2()
    {
        m_TexEclair = (Texture2D)Resources.Load("Anims/Explosion/eclair");
    }

    /// <summary>
    /// Static and separate from the field of the same name in ActionAnimExplosion; shared by all
    /// ActionAnimExplosion2 instances.
    /// </summary>
    static float m_DragonZoom = 1.0f;
    static Vector2 Vector100 = new Vector2(1, 1);
    static Vector2 Vector110 = new Vector2(1.1f, 1.1f);
    static Vector2 Vector121 = new Vector2(1.21f, 1.21f);
    static Vector2 Vector132 = new Vector2(1.32f, 1.32f);
    static Vector2 Vector267 = new Vector2(2.67f, 2.67f);
    static Vector2 Vector160 = new Vector2(1.6f, 1.6f);
    static Vector2 Vector250 = new Vector2(2.50f, 2.50f);

    public void StartAction(int _Level, bool _DoTransform)
    {
        if (_DoTransform)
        {
            m_KneuStep = _Level;
        }
        else
        {
            m_KneuStep = _Level + 1;
        }
        m_DoTransform = _DoTransform;
        this.StartAction();
    }

    /// <summary>
    /// Same folder choice and half-size fallback as ActionAnimExplosion.LoadTextures.
    /// </summary>
    void LoadTextures()
    {
        bool DoDemi = PrefMgr.m_Screen == PrefMgr.Screen.Small;
        if (!DoDemi)
        {
            m_DragonZoom = 1.0f;
        }
        else
        {
            m_DragonZoom = 2.0f;
        }
        string m_Path = "Dragons";

        if (DoDemi)
        {
            m_Path += "Demi";
        }


        TextureUtil.LoadFromBytes(ref m_Tex, m_Path + "/" + ScInfoMgr.m_ATexDragonName[(int)(m_KneuStep - 1)]);
        TextureUtil.LoadFromBytes(ref m_Tex3, m_Path + "/" + ScInfoMgr.m_ATexDragonName[(int)(m_KneuStep)]);


        if (m_Tex == null)//cas particulier, pas de sprite de dragon enveloppé, on doit scaler
        {
            if (PrefMgr.m_Screen != PrefMgr.Screen.Small)
            {
                m_Path += "Demi";
                TextureUtil.LoadFromBytes(ref m_Tex, m_Path + "/" + ScInfoMgr.m_ATexDragonName[(int)(m_KneuStep - 1)]);
                TextureUtil.LoadFromBytes(ref m_Tex3, m_Path + "/" + ScInfoMgr.m_ATexDragonName[(int)(m_KneuStep)]);
                m_DragonZoom = 2.0f;
            }
        }
    }

    ////////////////////////////////////////
    public override void StartAction()
    {
        m_TimeStart = Time.time;
        m_CurrentImage = 0;
        m_MiddleScreen.x = GUIUtil.IpadScreen.x / 2.0f;
        // Unlike ActionAnimExplosion, the 120-unit lift is not multiplied by the screen height
        // factor.
        m_MiddleScreen.y = GUIUtil.IpadScreen.y / 2.0f - 120.0f;

        if (m_KneuStep >= 8)
        {
            m_KneuStep = 7;
        }

        if (m_KneuStep < 1)
        {
            m_KneuStep = 1;
        }

        LoadTextures();

    }

    public void DrawCentered(Texture _Tex, Vector2 _scale, float _alpha)
    {
        if (_Tex == null)
        {
            return;
        }

        Rect R = new Rect();
        // Centred on the anchor x itself, so the sprite sits at mid-width.
        R.x = m_MiddleScreen.x - _Tex.width / 2 * _scale.x;
        R.width = _Tex.width * _scale.x;
        R.y = m_MiddleScreen.y - _Tex.height / 2 * _scale.y;
        R.height = _Tex.height * _scale.y;

        Color OldColor = GUI.color;
        Color NewColor = OldColor;
        NewColor.a = _alpha;
        GUI.color = NewColor;
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(R), _Tex);
        GUI.color = OldColor;
    }

    public bool IsFinished()
    {
        float DeltaTime = Time.time - m_TimeStart;
        m_CurrentImage = Mathf.FloorToInt(DeltaTime / m_HowLongStep);

        return m_CurrentImage >= 15;
    }

    public override bool OnGUI()
    {
        float DeltaTime = Time.time - m_TimeStart;
        // For example, at 0.1 s the factor is 0.5 and the frame is 1. In transform mode frames 0–2
        // are blank until 0.255 s, past the 0.2 s ramp, so the grow-in is visible only in the
        // non-transform branch.
        if (DeltaTime <= m_ZoomAnimDuration)
        {
            m_ZoomAnimFactor = (DeltaTime / m_ZoomAnimDuration);
        }
        else
        {
            m_ZoomAnimFactor = 1.0f;
        }
        m_CurrentImage = Mathf.FloorToInt(DeltaTime / m_HowLongStep);

        if (!m_DoTransform)
        {
            DrawCentered(m_Tex, Vector2.one * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
            return m_CurrentImage < 15;
        }


        switch (m_CurrentImage)
        {
            case 0://yen a pas
                break;
            case 1://yen a pas
                break;
            case 2://yen a pas
                break;
            case 3://grosse plac
                DrawCentered(m_Tex, Vector100 * m_DragonZoom * m_ZoomAnimFactor, 0.35f);
                break;
            case 4://grosse plac
                DrawCentered(m_Tex, Vector100 * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
                break;
            case 5:
                DrawCentered(m_Tex, Vector110 * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
                break;
            case 6:
                DrawCentered(m_Tex, Vector121 * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
                break;
            case 7:
                DrawCentered(m_Tex, Vector132 * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
                break;
            case 8:
                DrawCentered(m_Tex, Vector121 * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
                break;
            case 9:
                DrawCentered(m_Tex, Vector110 * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
                break;
            case 10:
                DrawCentered(m_Tex, Vector100 * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
                break;
            case 11://grosse plac
                DrawCentered(m_Tex, Vector267 * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
                break;
            case 12://grosse plac
                // The lightning keeps a fixed scale and ignores both the dragon zoom and the
                // grow-in factor.
                DrawCentered(m_TexEclair, Vector100, 1.0f);
                DrawCentered(m_Tex3, Vector160 * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
                break;
            case 13://grosse plac
                DrawCentered(m_Tex3, Vector250 * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
                break;
            case 14://grosse plac
                break;
            default:
                break;
        }
        if (m_CurrentImage >= 14)
        {
            DrawCentered(m_Tex3, Vector100 * m_DragonZoom * m_ZoomAnimFactor, 1.0f);
        }

        return m_CurrentImage < 15;
    }

    public override void EndAction()
    {
        TextureUtil.DestroyTex(ref m_Tex);
        TextureUtil.DestroyTex(ref m_Tex3);
    }
}

///////////////////////////////////////////////////////////////////////////////

public class ActionAnimSign : ActionBase
{
    /// <summary>
    /// Time.time when StartAction ran; both the sine phase and the duration check measure from it.
    /// </summary>
    float m_StartTime;
    float m_Duration = 1.0f;
    /// <summary>
    /// Set by StartAction and cleared once the duration has passed. The call after that runs
    /// EndAction and returns false, so the pulse lasts one extra frame beyond m_Duration.
    /// </summary>
    public bool m_DoAction = false;
    MthCardGroupBase m_GP;

    public ActionAnimSign(MthCardGroupBase _gp, float _duration = 1f)
    {
        m_Duration = _duration;
        m_GP = _gp;
    }

    public override void StartAction()
    {
        m_StartTime = Time.time;
        m_DoAction = true;
    }

    /// <summary>
    /// The sine runs at 10 rad/s, a period of about 0.63 s. ZSinus lies in [−0.5, 0.5], so the
    /// multiplier 1.5 + 1.2×ZSinus lies in [0.9, 2.1]. The zoom becomes 1 + m_ZG2.x × multiplier;
    /// for example, m_ZG2.x = 0.1 gives a zoom between 1.09 and 1.21. Only the x component is used.
    /// </summary>
    public override bool DoAction()
    {
        // If StartAction was never called, the first call resets the group and finishes at once.
        if (!m_DoAction)
        {
            this.EndAction();
            return false;
        }

        // Returns before EndAction here, because EndAction dereferences m_GP.
        if (m_GP == null)
        {
            return false;
        }

        float ZSinus = (Mathf.Sin((Time.time - m_StartTime) * 10.0f) * 0.5f);
        Vector2 ZG2 = m_GP.m_ZG2 * (1.5f + ZSinus * 1.2f);
        m_GP.m_ZoomSignFactor = 1.0f + ZG2.x;

        // The call that crosses the duration still returns true; the reset happens on the
        // following call.
        if ((Time.time - m_StartTime) >= m_Duration)
        {
            m_DoAction = false;
        }

        return true;
    }

    /// <summary>
    /// Puts the group's sign back to zoom 1 and black so the group does not stay mid-pulse.
    /// </summary>
    public override void EndAction()
    {
        m_GP.m_ZoomSignFactor = 1.0f;
        m_GP.m_SignColor = Color.black;
    }
}

///////////////////////////////////////////////////////////////////////////////
public class ActionAnimWinLevel : ActionCardBase
{
    GameObject TheFond;
    float m_StartExplosion;
    State m_State;
    ActionCardGoTo m_ActionGoto;
    enum State
    {
        Goto,
        Explose
    }

    public ActionAnimWinLevel()
    {
    }

    /// <summary>
    /// The destination places the card's m_WG2 rectangle at screen centre, offset by half of its
    /// m_DecalCardX/Y, and the move runs at speed 800.
    /// </summary>
    public override void StartAction()
    {
        Vector2 ZVDst = new Vector2();
        ZVDst.x = GUIUtil.IpadScreen.x / 2f - m_Card.m_WG2.width / 2f + m_Card.m_DecalCardX / 2;
        ZVDst.y = GUIUtil.IpadScreen.y / 2f - m_Card.m_WG2.height / 2f + m_Card.m_DecalCardY / 2;
        m_ActionGoto = new ActionCardGoTo(m_Card, ZVDst, 800f);
        m_State = State.Goto;
    }

    /// <summary>
    /// In Goto the move is stepped until it reports completion; then the start time is recorded and
    /// Explose returns true for 1.5 s before returning false.
    /// </summary>
    public override bool DoAction()
    {
        switch (m_State)
        {
            case State.Goto:
                if (m_ActionGoto.DoAction() == false)
                {
                    m_State = State.Explose;
                    m_StartExplosion = Time.time;
                }
                break;
            case State.Explose:
                float ZDuration = Time.time - m_StartExplosion;
                if (ZDuration > 1.5f)
                {
                    return false;
                }
                break;
        }

        return true;
    }
}

///////////////////////////////////////////////////////////////////////////////

public class ActionAnimWinSousLevel : ActionCardBase
{
    public ActionAnimWinSousLevel()
    {
    }

    /// <summary>
    /// Same centring as ActionAnimWinLevel, but 100 units higher.
    /// </summary>
    public ActionCardGoTo CreateAnimGoToCenter(MthCardBase mcb)
    {
        ////////////
        //anim d'attraction
        ActionCardGoTo ZAnim;

        Vector2 ZVDst = new Vector2();
        ZVDst.x = GUIUtil.IpadScreen.x / 2.0f - mcb.m_WG2.width / 2.0f + mcb.m_DecalCardX / 2;
        ZVDst.y = GUIUtil.IpadScreen.y / 2.0f - mcb.m_WG2.height / 2.0f + mcb.m_DecalCardY / 2 - 100.0f;
        ZAnim = new ActionCardGoTo(mcb, ZVDst, 800.0f);

        return ZAnim;
    }

    /// <summary>
    /// Builds a sequence of a sound, three short straight moves, a final move to the centre, and
    /// destruction of the card. The waypoints are at 25%, 50% and 75% between the card's global
    /// position and the centre, raised by 25, 40 and 25 units because GUI y grows downward. Speeds
    /// rise from 400 to 700. For example, a start of (0,400) and a centre of (400,0) give
    /// (100,275), (200,160) and (300,75).
    /// </summary>
    public ActionSerie CreateAnimGoToCenterCurb(MthCardBase mcb)
    {
        Vector2 PosCenter = new Vector2();
        PosCenter.x = GUIUtil.IpadScreen.x / 2.0f - mcb.m_WG2.width / 2.0f + mcb.m_DecalCardX / 2;
        PosCenter.y = GUIUtil.IpadScreen.y / 2.0f - mcb.m_WG2.height / 2.0f + mcb.m_DecalCardY / 2 - 100.0f;

        // The start comes from GetGlobalPos, whereas CreateAnimGoToPosParabola starts from m_WG2.x
        // and m_WG2.y.
        Vector2 startPos = mcb.GetGlobalPos();
        Vector2 PosTarget;

        ActionSerie returnAction = new ActionSerie();

        ActionPlaySound playSound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_CardsToBox");
        returnAction.AddAction(playSound);

        //le mouvement est fait de quelques courtes interpolations lineaires pour faire une courbe style parabole

        float pourcentMove = 0.25f;
        PosTarget.x = (startPos.x * (1 - pourcentMove)) + pourcentMove * PosCenter.x;
        PosTarget.y = (startPos.y * (1 - pourcentMove)) + pourcentMove * PosCenter.y;
        PosTarget.y = PosTarget.y - 25.0f;
        returnAction.AddAction(new ActionCardGoTo(mcb, PosTarget, 400.0f));

        pourcentMove = 0.5f;
        PosTarget.x = (startPos.x * (1 - pourcentMove)) + pourcentMove * PosCenter.x;
        PosTarget.y = (startPos.y * (1 - pourcentMove)) + pourcentMove * PosCenter.y;
        PosTarget.y = PosTarget.y - 40.0f;
        returnAction.AddAction(new ActionCardGoTo(mcb, PosTarget, 500.0f));

        pourcentMove = 0.75f;
        PosTarget.x = (startPos.x * (1 - pourcentMove)) + pourcentMove * PosCenter.x;
        PosTarget.y = (startPos.y * (1 - pourcentMove)) + pourcentMove * PosCenter.y;
        PosTarget.y = PosTarget.y - 25.0f;
        returnAction.AddAction(new ActionCardGoTo(mcb, PosTarget, 600.0f));

        returnAction.AddAction(new ActionCardGoTo(mcb, PosCenter, 700.0f));
        // The card is destroyed only after the last move has reached the centre.
        returnAction.AddAction(new ActionCardDestroy(mcb));

        return returnAction;
    }



    /// <summary>
    /// Eight zoom steps of 0.1 s each, 0.8 s in total, play a wide, shrunk, tall, normal cycle
    /// twice, all scaled by PrefMgr.m_CardZoomFactor. The sound is added only when the game is DB.
    /// </summary>
    public ActionSerie CreateActionBlurp(MthCardBase mcb)
    {
        ActionSerie returnSerie = new ActionSerie();

        if (PrefMgr.m_Game == PrefMgr.Game.DB)
        {
            ActionPlaySound playSound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_DragonEats");

            returnSerie.AddAction(playSound);
        }

        float ZTimeStepMax = 0.1f;
        returnSerie.AddAction(new ActionCardZoom(mcb, new Vector2(1.22f, 1) * PrefMgr.m_CardZoomFactor, ZTimeStepMax));
        returnSerie.AddAction(new ActionCardZoom(mcb, new Vector2(0.9f, 0.9f) * PrefMgr.m_CardZoomFactor, ZTimeStepMax));
        returnSerie.AddAction(new ActionCardZoom(mcb, new Vector2(1, 1.22f) * PrefMgr.m_CardZoomFactor, ZTimeStepMax));
        returnSerie.AddAction(new ActionCardZoom(mcb, new Vector2(1f, 1f) * PrefMgr.m_CardZoomFactor, ZTimeStepMax));
        returnSerie.AddAction(new ActionCardZoom(mcb, new Vector2(1.22f, 1) * PrefMgr.m_CardZoomFactor, ZTimeStepMax));
        returnSerie.AddAction(new ActionCardZoom(mcb, new Vector2(0.9f, 0.9f) * PrefMgr.m_CardZoomFactor, ZTimeStepMax));
        returnSerie.AddAction(new ActionCardZoom(mcb, new Vector2(1, 1.22f) * PrefMgr.m_CardZoomFactor, ZTimeStepMax));
        returnSerie.AddAction(new ActionCardZoom(mcb, new Vector2(1f, 1f) * PrefMgr.m_CardZoomFactor, ZTimeStepMax));

        return returnSerie;
    }

    /// <summary>
    /// This overload animates a separate texture instead of the card. It is shown for 8 × 0.1 = 0.8
    /// s at the centre of the card's m_WG2 rectangle, moved 5 right and 25 up.
    /// </summary>
    public ActionSerie CreateActionBlurp(MthCardBase mcb, Texture2D _cardTex)
    {
        ActionSerie returnSerie = new ActionSerie();

        ActionPlaySound playSound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_DragonEats");
        returnSerie.AddAction(playSound);

        float ZTimeStepMax = 0.1f;
        float currentTime = 0;

        Vector2 WG2Center = new Vector2((mcb.m_WG2.x + mcb.m_WG2.width / 2), (mcb.m_WG2.y + mcb.m_WG2.height / 2));
        WG2Center.x = WG2Center.x + 5;
        WG2Center.y = WG2Center.y - 25;

        ActionShowTexture actionTex = new ActionShowTexture(WG2Center, Vector2.one, _cardTex, ZTimeStepMax * 8.0f);

        // The default targets are cleared so that only the eight zoom keyframes added below drive
        // the texture.
        actionTex.m_LPosTarget.Clear();
        actionTex.m_DoPosCenteredZoom = true;

        List<Vector2> ZoomListe = new List<Vector2>();

        ZoomListe.Add(new Vector2(1.22f, 1) * PrefMgr.m_CardZoomFactor);
        ZoomListe.Add(new Vector2(0.9f, 0.9f) * PrefMgr.m_CardZoomFactor);
        ZoomListe.Add(new Vector2(1, 1.22f) * PrefMgr.m_CardZoomFactor);
        ZoomListe.Add(new Vector2(1f, 1f) * PrefMgr.m_CardZoomFactor);

        foreach (Vector2 position in ZoomListe)
        {
            // The += runs before the call, so keyframe times are 0.1, 0.2 … 0.8 across the two
            // loops, matching the 0.8 s duration.
            actionTex.m_LPosTarget.Add(new PosTarget(WG2Center, position, currentTime += ZTimeStepMax));
        }

        foreach (Vector2 position in ZoomListe)
        {
            actionTex.m_LPosTarget.Add(new PosTarget(WG2Center, position, currentTime += ZTimeStepMax));
        }

        returnSerie.AddAction(actionTex);

        return returnSerie;
    }

    /// <summary>
    /// Builds a four-segment arc from the card's m_WG2 position to _PosDst. The midpoint is raised
    /// by _Height and the quarter points by 5/8 of it. Segment speeds go from _SpeedStart to
    /// _SpeedEnd in thirds; for example, 300 and 900 give 300, 500, 700 and 900. Unlike
    /// CreateAnimGoToCenterCurb, the card is not destroyed at the end.
    /// </summary>
    public ActionSerie CreateAnimGoToPosParabola(MthCardBase mcb, Vector2 _PosDst, float _Height, float _SpeedStart, float _SpeedEnd)
    {
        Vector2 startPos = new Vector2();
        startPos.x = mcb.m_WG2.x;
        startPos.y = mcb.m_WG2.y;
        Vector2 PosTarget;

        ActionSerie returnAction = new ActionSerie();

        ActionPlaySound playSound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_CardsToBox");
        returnAction.AddAction(playSound);


        //le mouvement est fait de quelques courtes interpolations lineaires pour faire une courbe style parabole

        float pourcentMove = 0.25f;
        PosTarget.x = (startPos.x * (1 - pourcentMove)) + pourcentMove * _PosDst.x;
        PosTarget.y = (startPos.y * (1 - pourcentMove)) + pourcentMove * _PosDst.y;
        PosTarget.y = PosTarget.y - _Height * (5.0f / 8.0f);
        returnAction.AddAction(new ActionCardGoTo(mcb, PosTarget, _SpeedStart));

        pourcentMove = 0.5f;
        PosTarget.x = (startPos.x * (1 - pourcentMove)) + pourcentMove * _PosDst.x;
        PosTarget.y = (startPos.y * (1 - pourcentMove)) + pourcentMove * _PosDst.y;
        PosTarget.y = PosTarget.y - _Height;
        returnAction.AddAction(new ActionCardGoTo(mcb, PosTarget, _SpeedEnd / 3.0f + _SpeedStart * 2.0f / 3.0f));

        pourcentMove = 0.75f;
        PosTarget.x = (startPos.x * (1 - pourcentMove)) + pourcentMove * _PosDst.x;
        PosTarget.y = (startPos.y * (1 - pourcentMove)) + pourcentMove * _PosDst.y;
        PosTarget.y = PosTarget.y - _Height * (5.0f / 8.0f);
        returnAction.AddAction(new ActionCardGoTo(mcb, PosTarget, _SpeedEnd * 2.0f / 3.0f + _SpeedStart / 3.0f));

        returnAction.AddAction(new ActionCardGoTo(mcb, _PosDst, _SpeedEnd));
        
        return returnAction;
    }
}
public class ActionAnimWinSousLevel1 : ActionAnimWinSousLevel
{
    /// <summary>
    /// Current step of the win sequence; OnGUI advances it only when the current step's action
    /// reports it is done.
    /// </summary>
    State m_State;
    ActionCardGoTo m_ActionGoto;
    ActionParallel m_ActionAttractFood;
    ActionWait m_ActionEat;
    ActionWait m_ActionWait;
    ActionSerie m_ActionBlurp;

    enum State
    {
        Goto,
        FirstWait,
        AttractFood,
        Eat,
        Wait
    }

    public ActionAnimWinSousLevel1()
    {

    }

    /// <summary>
    /// Each card on either side of the equation line, except this one, gets a delayed curved flight
    /// to the centre, and all the flights run in parallel. The counter spans both sides, so the
    /// delays are staggered by 0.1 s. For example, two other cards on the left and one on the right
    /// wait 0.1, 0.2 and 0.3 s.
    /// </summary>
    ActionParallel CreateActionAttractFood()
    {
        ActionParallel Zactions = new ActionParallel();

        float i = 0;
        ActionSerie ZActionSerie;

        MthCardLine ZLeftLDragonMain = MthLevelInst.m_Instance.GetEqtLine();
        foreach (MthCardGroupBase.EqtGroupElt ZEqt in ZLeftLDragonMain.m_LeftSide.m_LEqtGroupElt)
        {
            if (ZEqt.m_Value != this.m_Card)
            {
                i += 1;
                ZActionSerie = new ActionSerie();
                ZActionSerie.AddAction(new ActionWait(i / 10f));
                ZActionSerie.AddAction(this.CreateAnimGoToCenterCurb(ZEqt.m_Value));

                Zactions.AddAction(ZActionSerie);
            }
        }

        foreach (MthCardGroupBase.EqtGroupElt ZEqt in ZLeftLDragonMain.m_RightSide.m_LEqtGroupElt)
        {
            if (ZEqt.m_Value != this.m_Card)
            {
                i += 1;
                ZActionSerie = new ActionSerie();
                ZActionSerie.AddAction(new ActionWait(i / 10f));
                ZActionSerie.AddAction(this.CreateAnimGoToCenterCurb(ZEqt.m_Value));

                Zactions.AddAction(ZActionSerie);
            }
        }

        return Zactions;
    }

    public override void StartAction()
    {
        m_ActionGoto = CreateAnimGoToCenter(m_Card);
        m_State = State.Goto;
        // Hides the equals sign through a static flag that is shared with every card line list;
        // this class does not set it back.
        MthCardLineList.m_ShowEqual = false;
    }

    /// <summary>
    /// Each step creates the next action at the moment of transition, so that action's timing
    /// starts when the previous one ends. The attraction and squash actions are also started
    /// explicitly there.
    /// </summary>
    public override bool OnGUI()
    {
        switch (m_State)
        {
            case State.Goto:
                if (m_ActionGoto.DoAction() == false)
                {
                    m_State = State.FirstWait;
                    m_ActionWait = new ActionWait(0.5f);
                }
                break;
            case State.FirstWait:
                if (m_ActionWait.DoAction() == false)
                {
                    m_State = State.AttractFood;
                    m_ActionAttractFood = CreateActionAttractFood();
                    m_ActionAttractFood.StartAction();
                }
                break;
            case State.AttractFood:
                if (m_ActionAttractFood.DoAction() == false)
                {
                    m_State = State.Eat;
                    m_ActionBlurp = CreateActionBlurp(m_Card);
                    m_ActionBlurp.StartAction();
                }
                break;
            case State.Eat:
                if (m_ActionBlurp.DoAction() == false)
                {
                    m_State = State.Wait;
                    m_ActionWait = new ActionWait(0);
                    m_ActionWait.StartAction();
                }
                break;
            // The final zero-length wait decides the end: once it returns false, OnGUI returns
            // false and the whole sequence stops.
            case State.Wait:
                return m_ActionWait.DoAction();
        }

        // Every step other than Wait keeps the animation running.
        return true;
    }
}
