/*
 * Shows the tutorial hand texture at a fixed point, holds it for m_WaitBeforeFadeDuration, then
 * moves its alpha from m_StartAlpha to m_EndAlpha over m_FadeDuration. Callers set the public
 * fields before StartAction. DoAction clears the textures once the combined time has passed, and
 * it always returns the base DoAction result, which callers use to move on.
 */
using UnityEngine;


public class MthTuto2FadePointingAnim : MthTutoTextArrow
{
    private enum State
    {
        ShowPointingHand,
        StartFadePointingHand,
        StopFadePointingHand,
    }
    private State       m_State;
    private float       m_StateStartTime;
    public Vector2      m_StartPos = Vector2.zero;
    public float        m_WaitBeforeFadeDuration;
    public float        m_FadeDuration = 0.5f;
    public float        m_StartAlpha = 1.0f;
    /// <summary>
    /// Defaults to 0, so a fade whose fields are left unset goes from fully visible to transparent.
    /// </summary>
    public float        m_EndAlpha;

    private float       m_TotalDuration;

    //---------------------------------------------------------------
    public override void StartAction()
    {
        Clear();
        base.StartAction();
        PrepareFadeHand();
    }

    //---------------------------------------------------------------
    public void PrepareFadeHand()
    {
        // Cleared again because StartAction already ran base.StartAction; the texture list is
        // rebuilt from the current public fields.
        Clear();

        Texture2D m_TexPointingHand = Resources.Load("Images/Tutorial/HandPoint") as Texture2D;
        AddTexture(
            new Rect(m_StartPos.x + m_TutoHandOffset.x, m_StartPos.y + m_TutoHandOffset.y, m_TexPointingHand.width, m_TexPointingHand.height),
            m_StartAlpha,
            m_EndAlpha,
            m_FadeDuration,
            m_TexPointingHand,
            0,
            m_WaitBeforeFadeDuration,
            0);
        // With the default 0.5 s fade and a 0.5 s wait, the state switches after 1.0 s.
        m_TotalDuration = m_FadeDuration + m_WaitBeforeFadeDuration;
        base.StartAction();
        m_State = State.StartFadePointingHand;
        m_StateStartTime = Time.time;
    }

    //---------------------------------------------------------------
    public void StopFade()
    {
        // Restarts the base with no textures and stays in StopFadePointingHand, where DoAction
        // changes nothing more.
        Clear();
        base.StartAction();
        m_State = State.StopFadePointingHand;
        m_StateStartTime = Time.time;
    }

    //---------------------------------------------------------------
    public override bool DoAction()
    {
        switch (m_State)
        {
            case State.StartFadePointingHand:
                if (Time.time > m_StateStartTime + m_TotalDuration)
                {
                    StopFade();
                }
                break;
            case State.StopFadePointingHand:
                break;
        }
        return base.DoAction();
    }
}
