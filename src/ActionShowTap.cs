/*
 * Shows a single- or double-tap hint image centred on a position for a given time and plays a tick
 * sound at start. It builds an ActionShowTexture and forwards StartAction, DoAction and OnGUI to
 * it.
 */
using UnityEngine;

public class ActionShowTap : ActionBase
{
    public enum TapType
    {
        SingleTap,
        DoubleTap
    }

    private ActionShowTexture m_ActionShowTexture;
    public static Texture2D m_Tex2Tap;
    public static Texture2D m_TexTap = null;

    public Vector2 m_Zoom = new Vector2(2f/3f,2f/3f);

    // Ctor
    public ActionShowTap(Vector2 _Pos, TapType _Type, float _HowLong)
    {
        // Both textures are static, loaded once and shared by every instance.
        if (!m_TexTap) m_TexTap = (Texture2D)Resources.Load("Images/Fx/Tap");
        if (!m_Tex2Tap) m_Tex2Tap = (Texture2D)Resources.Load("Images/Fx/DoubleTap");

        // Defaults to the single-tap image if _Type matches neither case.
        Texture2D lTex = m_TexTap;
        switch (_Type)
        {
            case TapType.SingleTap:
                lTex = m_TexTap;
                break;
            case TapType.DoubleTap:
                lTex = m_Tex2Tap;
                break;
        }

        Vector2 lPos = _Pos;
        // Offsets by half the scaled size so the image centres on _Pos; a 96-pixel-wide texture at
        // zoom 2/3 moves left by 48 × 2/3 = 32.
        lPos.x -= lTex.width/2 * m_Zoom.x;
        lPos.y -= lTex.height/2 * m_Zoom.y;

        m_ActionShowTexture = new ActionShowTexture(lPos,m_Zoom, lTex, _HowLong);
    }

    public override void StartAction()
    {
        m_ActionShowTexture.StartAction();
        AudioClip lClip = (AudioClip)Resources.Load("Sons/SndTic2");
        GOMusicMgr.PlayClip2D(lClip, 1.0f);
    }

    public override bool DoAction()
    {
        return m_ActionShowTexture.DoAction();
    }

    public override bool OnGUI()
    {
        return m_ActionShowTexture.OnGUI();
    }
}
