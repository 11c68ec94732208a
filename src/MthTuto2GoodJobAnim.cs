/*
 * Plays a two-stage hand texture. It first fades in from alpha 0 to 1 over m_FadeInDuration and
 * holds for m_DisplayDuration. DoAction then replaces it with an entry that fades from 1 to 0 over
 * m_FadeOutDuration. Position and timings come from the public fields, which are read at
 * StartAction.
 */
using UnityEngine;


public class MthTuto2GoodJobAnim : MthTutoTextArrow
{
    private enum State
    {
        ShowGoodJobHand,
        FadeOut,
    }
    private State       m_State;

    private float       m_StateStartTime;

    public Vector2      m_StartPos = Vector2.zero;
    public Texture2D    m_Tex;
    public float        m_DisplayDuration = 1.0f;
    public float        m_FadeInDuration = 0.333f;
    public float        m_FadeOutDuration = 0.333f;
    //---------------------------------------------------------------
    public MthTuto2GoodJobAnim()
    {
        // The hand texture is loaded at construction, so callers can replace m_Tex before
        // StartAction.
        m_Tex = Resources.Load("Images/Tutorial/HandGoodJob") as Texture2D;
    }
    //---------------------------------------------------------------
    public override void StartAction()
    {
        Clear();
        PrepareGoodJobHand();
    }

    //---------------------------------------------------------------
    private void PrepareGoodJobHand()
    {
        AddTexture(
            new Rect(m_StartPos.x, 
                     m_StartPos.y,
                     m_Tex.width, 
                     m_Tex.height),
            0,
            1.0f,
            m_FadeInDuration,
            m_Tex,
            0,
            0,
            m_DisplayDuration);
        
        base.StartAction();
        m_State = State.ShowGoodJobHand;
        m_StateStartTime = Time.time;
    }

    //---------------------------------------------------------------
    private void StartFadeOut()
    {
        Clear();
        AddTexture(
            new Rect(m_StartPos.x, m_StartPos.y, m_Tex.width, m_Tex.height),
            1.0f,
            0,
            m_FadeOutDuration,
            m_Tex,
            0,
            false);
        base.StartAction();
        m_State = State.FadeOut;
        m_StateStartTime = Time.time;
    }

    //---------------------------------------------------------------
    public override bool DoAction()
    {
        switch (m_State)
        {
            case State.ShowGoodJobHand:
                // With the defaults, the fade-out starts after 0.333 + 1.0 = 1.333 s. The return
                // value comes from the base, covering the fade-out once it has replaced the first
                // entry.
                if (Time.time > m_StateStartTime + m_FadeInDuration + m_DisplayDuration)
                {
                    StartFadeOut();
                }
                break;
            case State.FadeOut:
                break;
        }
        return base.DoAction();
    }
}
