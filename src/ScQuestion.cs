/*
 * Shows a yes/no prompt that fades in, waits for a click or a key, and then exposes the answer
 * through m_Answered, m_AnswerYes and m_AnswerNo. Start must run first, because it loads the
 * textures and sets up the rectangles and the timer that Update and OnGUI use.
 */
using UnityEngine;

public class ScQuestion
{
    #region Methods_Public

    public void Start(string _Text)
    {
        m_TexFond = (Texture2D)Resources.Load("Images/Fx/post");
        m_TexNo = (Texture2D)Resources.Load("Images/Fx/Cross64");
        m_TexYes = (Texture2D)Resources.Load("Images/Fx/Tick64");

        m_Text = _Text;
        // The layout is computed in reference-screen units and converted by AdaptToScreenR only
        // afterwards, so both buttons are placed from the unconverted background size.
        m_RFond.width = m_TexFond.width * 2;
        m_RFond.height = m_TexFond.height * 2;
        m_RFond.x = GUIUtil.IpadScreen.x/2 - m_RFond.width / 2;
        m_RFond.y = GUIUtil.IpadScreen.y / 2 - m_RFond.height / 2;
        m_StartTime = Time.time;

        m_RNo.width = m_TexNo.width;
        m_RNo.height = m_TexNo.height;
        m_RNo.x = m_RFond.x + m_RNo.width;
        m_RNo.y = m_RFond.y + m_RFond.height - 2 * m_RNo.height;

        m_RYes.width = m_TexYes.width;
        m_RYes.height = m_TexYes.height;
        // Both buttons sit two heights above the bottom edge, and the tick is two widths in from
        // the right edge. For example, a 200-wide background at x 0 with a 64-wide tick puts the
        // tick at x 72.
        m_RYes.x = m_RFond.x + m_RFond.width - 2 * m_RYes.width;
        m_RYes.y = m_RFond.y + m_RFond.height - 2 * m_RYes.height;


        m_RFond = GUIUtil.AdaptToScreenR(m_RFond);
        m_RText = m_RFond;
        // The label covers the top two thirds of the background.
        m_RText.height *= 2 / 3f;
        m_RNo = GUIUtil.AdaptToScreenR(m_RNo);
        m_RYes = GUIUtil.AdaptToScreenR(m_RYes);

        m_Answered = false;
        m_AnswerYes = false;
        m_AnswerNo = false;
    }

    public void Update()
    {
        // Input is ignored for 0.2 seconds after Start. Yes and No are checked separately, so both
        // flags can be set in the same frame.
        if (Time.time < m_StartTime + .2f)
        {
            return;
        }
        if (MouseFinger.TestButtonUp(m_RNo) || Input.GetKeyDown(KeyCode.Escape))
        {
            m_Answered = m_AnswerNo = true;
        }
        if (MouseFinger.TestButtonUp(m_RYes) || Input.GetKeyDown(KeyCode.Return))
        {
            m_Answered = m_AnswerYes = true;
        }
    }

    public void OnGUI()
    {
        if (m_Answered)
        {
            return;
        }

        Color saveBeginColor = GUI.color;
        float Alpha = 1;
        if (Time.time < m_StartTime + .5f)
        {
            // The prompt fades in linearly over 0.5 seconds, so 0.25 seconds after Start the alpha
            // is 0.5.
            Alpha = (Time.time - m_StartTime) / 0.5f;
           
        }
        GUI.color = new Color(1, 1, 1,Alpha);
        GUI.DrawTexture(m_RFond, m_TexFond);
        GUI.DrawTexture(m_RNo, m_TexNo);
        GUI.DrawTexture(m_RYes, m_TexYes);
        FontMgr.GUILabelCenteredInRect(m_RText, m_Text, FontMgr.Type.Title, 3, true);

        // The saved colour is put back so the fade alpha does not tint GUI drawn later.
        GUI.color = saveBeginColor;
    }
    #endregion

    #region Fields_Private

    private Texture2D m_TexFond;
    private Texture2D m_TexNo;
    private Texture2D m_TexYes;
    private Rect m_RFond = new Rect();
    private Rect m_RText = new Rect();
    private Rect m_RNo = new Rect();
    private Rect m_RYes = new Rect();

    private string m_Text = string.Empty;
    private float m_StartTime;


    public bool m_Answered;
    public bool m_AnswerYes;
    public bool m_AnswerNo;
    #endregion
}
