using UnityEngine;

/// <summary>
/// Keyframe for moves: position, zoom, alpha and rotation at a time offset from the action start.
/// </summary>
public class PosTarget 
{
    public Vector2 m_P;
    public float m_Alpha;
    public float m_Time;
    public Vector2 m_Zoom;
    public float m_RotAngle;
    public bool m_RotOnCenter;

    /// <summary>
    /// Constructeur simple Vector , temps , alpha
    /// </summary>
    public PosTarget(Vector2 _P, float _Time , float _Alpha = 1)
    {
        m_P = _P;
        m_Time = _Time;
        m_Alpha = _Alpha; 
        // This constructor leaves the rotation at 0 and rotation around the center off.
        m_Zoom = Vector2.one;
    }
    /// <summary>
    /// Constructeur zoom, temps et alpha, Rotation, bool rotation autour du centre 
    /// </summary>
    public PosTarget(Vector2 _P, Vector2 _Zoom , float _Time , float _Alpha = 1 , float _RotAngle = 0 , bool _RotOnCenter = false)
    {
        m_P = _P;
        m_Time = _Time;
        m_RotAngle = _RotAngle;
        m_RotOnCenter = _RotOnCenter;
        m_Alpha = _Alpha; 
        m_Zoom = _Zoom;
    }
}
