/*
 * Draws black letterbox bars at the top and bottom of the screen that grow in, stay, then shrink
 * out. StartAction grows them toward one eighth of the screen height over m_ApparitionLength
 * seconds. They stay in Visible until StartDisappearing is called from outside. DoAction updates
 * the height and rectangles each fixed step and returns false once the bars are gone. OnGUI draws
 * them in any state but Invisible.
 */
using UnityEngine;
public class ActionFakeCinemaScreen : ActionBase
{
	public enum State {Invisible, Appearing, Visible, Disappearing};
    public State m_State = State.Invisible;

	public float m_StartTime = 0f;
    public float m_BlackRectHeight = 0f;
    public float m_BlackRectHeightFinal = 0f;
    public Rect m_RectTop;
    public Rect m_RectBottom;
    public Texture2D m_Tex;

    public float m_ApparitionLength = 1;

    
    
    // Ctor
    public ActionFakeCinemaScreen()
    {
        // A white texture is loaded here and tinted black in OnGUI.
        m_Tex = Resources.Load("Images/Fx/white64") as Texture2D;
    }

    public override void StartAction()
    {
        m_StartTime = Time.fixedTime;

        m_State = State.Appearing;
        m_BlackRectHeight = 0f;
        // Integer division: a 1080-pixel screen gives 135.
        m_BlackRectHeightFinal = Screen.height/8;

        ComputeRect();
    }

    public void StartDisappearing()
    {
        m_StartTime = Time.fixedTime;

        m_State = State.Disappearing;
    }

	public override bool DoAction()
	{
        switch (m_State)
        {
            case State.Appearing:
                // Linear ramp: with a final height of 135 and a length of 1, the height is 54
                // after 0.4 s.
                m_BlackRectHeight = ((Time.fixedTime - m_StartTime) * m_BlackRectHeightFinal) / m_ApparitionLength;
                // Once the time is past, the height snaps to the final value so it cannot
                // overshoot.
                if (Time.fixedTime > m_StartTime + m_ApparitionLength)
                {
                    m_State = State.Visible;
                    m_BlackRectHeight = m_BlackRectHeightFinal;
                }
                break;
            case State.Disappearing:
                // Mirror of the appearing ramp: with 135 and 1, the height is 81 after 0.4 s.
                m_BlackRectHeight = m_BlackRectHeightFinal - ((Time.fixedTime - m_StartTime) * m_BlackRectHeightFinal) / m_ApparitionLength;
                if (Time.fixedTime > m_StartTime + m_ApparitionLength)
                {
                    m_State = State.Invisible;
                    m_BlackRectHeight = 0f;
                    ComputeRect();
                    // Rectangles are rebuilt at zero height before returning, so no stale bar
                    // remains.
                    return false;
                }
                break;
        }

        ComputeRect();

        return true;
	}

    /// <summary>
    /// The top bar starts at y 0, and the bottom bar sits so that its lower edge meets the screen
    /// height.
    /// </summary>
    public void ComputeRect()
    {
        m_RectTop.x = 0;
        m_RectTop.y = 0;
        m_RectTop.width = Screen.width;
        m_RectTop.height = m_BlackRectHeight;

        m_RectBottom.x = 0;
        m_RectBottom.y = Screen.height - m_BlackRectHeight;
        m_RectBottom.width = Screen.width;
        m_RectBottom.height = m_BlackRectHeight;
    }

	override public bool OnGUI()
	{
        if (m_State != State.Invisible)
        {
            Color lC = GUI.color;
            // The texture is drawn tinted black, and the earlier GUI color is put back afterward
            // so later GUI drawing is unaffected.
            GUI.color = Color.black;
            GUI.DrawTexture(m_RectTop, m_Tex);
            GUI.DrawTexture(m_RectBottom, m_Tex);
            GUI.color = lC;
            return true;
        }
        return false;
    }
}
