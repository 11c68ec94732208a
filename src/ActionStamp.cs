/*
 * Animates an approval stamp shrinking from full-screen size to 300 by 200 and plays a stamp sound
 * once partway through. It keeps running until the level has ended and the history line is closed,
 * then returns false on the following step.
 */
using UnityEngine;
public class ActionStamp : ActionBase
{
    public Texture2D m_TxtStamp = Resources.Load("Images/Fx/approuved") as Texture2D;

    private Vector2 m_StartPos = Vector2.zero;
    private Vector2 m_StartSize = Vector2.zero;
    private Vector2 m_FinishPos = Vector2.zero;
    private Vector2 m_FinishSize = Vector2.zero;
    private Rect m_DrawRect = new Rect(0, 0, 0, 0);

    public bool m_DoAction = true;
    public float m_Timer = 0f;

    public float m_Speed = 1f;
    private bool m_Done = false;

    public ActionStamp()
    {
        m_StartPos.x = Screen.width / 2f;
        m_StartPos.y = Screen.height / 2f;

        m_StartSize.x = Screen.width;
        m_StartSize.y = Screen.height;

        m_FinishPos.x = Screen.width / 2f;
        m_FinishPos.y = Screen.height / 2f;

        m_FinishSize.x = 300f;
        m_FinishSize.y = 200f;


        m_DrawRect.x = Screen.width / 2f;
        m_DrawRect.y = Screen.height / 2f + 100f;

        m_Timer = 0f;
        m_DoAction = true;
        m_Done = false;

    }

    public override bool DoAction()
    {
        if (m_DoAction == false)
            return false;

        if (ScPlayBase.m_CurrentScene.m_MyHistMgr.m_LevelEnded && MthCardLineHist.m_HistState == MthCardLineHist.State.CLOSE)
        {
            // The step that sees the end still animates; only the next call returns false.
            m_DoAction = false;            
        }

        // The interpolation factor is the timer times a speed that grows by 0.1 every step, so the
        // shrink speeds up. Lerp clamps at 1 and then holds the final size.
        Vector2 lVect = Vector2.Lerp(m_StartSize, m_FinishSize, m_Timer * m_Speed);
        m_Speed += 0.1f;

        m_Timer += Time.deltaTime;


        // The sound fires once, when the factor first passes 0.7, guarded by m_Done.
        if (m_Timer * m_Speed > 0.7f && m_Done == false)
        {
            m_Done = true;
            GOMusicMgr.PlayClip2D("Sons/SndEff_Stamp", 5f);
        }

        m_DrawRect.width = lVect.x;
        m_DrawRect.height = lVect.y;
        return true;
    }

    public override void StartAction()
    { }

    public override bool OnGUI()
    {
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_DrawRect), m_TxtStamp);
        return true;
    }

    public override void EndAction()
    {
    }
}
