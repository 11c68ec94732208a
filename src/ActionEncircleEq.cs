/*
 * Draws an animated rectangle around an equation line, one side at a time. The constructor pads
 * the equation's visible rect by m_border and builds four zero-length edges in m_RctTab, ordered
 * top, right, bottom, left. Each DoAction frame grows the current edge with an
 * accelerate-then-brake speed. When the edge reaches its target length, it is clamped, a 0.1 s
 * pause runs, and m_ActualIndex moves on. Once all four edges are done, the action stops. OnGUI
 * draws every edge up to the current index and follows the history scroll offset.
 */
using UnityEngine;

public class ActionEncircleEq : ActionBase
{

    public bool m_DoAction = true;
    public MthCardLine m_Eqt;
    public float m_Tickness = 10 ;
    public float m_Speed = 5;
    public float m_SpeedStd = 60;
    public Texture2D m_DrawableTexture;

    Texture2D m_EncircleTxt;
    Texture2D m_EncircleTxt2;

    Rect m_RctEqt;
    float m_border = 15;
    float m_Timer = 0;
    float m_PauseTimer = 0;
    Rect m_LineUp = new Rect(0, 0, 0, 0);
    Rect m_LineDown = new Rect(0, 0, 0, 0);
    Rect m_LineRight = new Rect(0, 0, 0, 0);
    Rect m_LineLeft = new Rect(0, 0, 0, 0);
    int m_Sign = 1;
    int m_ActualIndex;
    public bool m_Init;
    Rect[] m_RctTab;


    public ActionEncircleEq(MthCardLine _eqt)
    {
        m_Eqt = _eqt;

        m_EncircleTxt = Resources.Load("Images/Fx/Encirc") as Texture2D;
        m_EncircleTxt2 = Resources.Load("Images/Fx/Encirc2") as Texture2D;

        m_RctEqt = m_Eqt.GetVisibleSizePos();
        // The corner names do not match their positions: vUp is top-left, vDown is top-right,
        // vLeft is bottom-left and vRight is bottom-right.
        Vector2 vUp = new Vector2(m_RctEqt.x - m_border, m_RctEqt.y - m_border);
        Vector2 vDown = new Vector2(m_RctEqt.x + m_RctEqt.width + m_border, m_RctEqt.y - m_border);
        Vector2 vLeft = new Vector2(m_RctEqt.x - m_border, m_RctEqt.y + m_RctEqt.height + m_border);
        Vector2 vRight = new Vector2(m_RctEqt.x + m_RctEqt.width + m_border, m_RctEqt.y + m_RctEqt.height + m_border);

        // Each edge starts at zero length with m_Tickness thickness (10, from the field
        // initializer, which runs before this body). The bottom edge is anchored at bottom-right
        // and the left edge at bottom-left, because DoAction grows both with a negative sign, back
        // toward the start corner.
        m_LineUp = new Rect(vUp.x, vUp.y, 0, m_Tickness);
        m_LineDown = new Rect(vRight.x, vRight.y, 0, m_Tickness);
        m_LineLeft = new Rect(vLeft.x, vLeft.y, m_Tickness, 0);
        m_LineRight = new Rect(vDown.x, vDown.y, m_Tickness, 0);

        // Rect is a struct, so the array holds copies, and only m_RctTab changes as edges grow.
        // The order matters: even indices grow in width and odd ones in height in DoAction, and
        // OnGUI picks the texture by the same parity.
        m_RctTab = new Rect[4];
        m_RctTab[0] = m_LineUp;
        m_RctTab[1] = m_LineRight;
        m_RctTab[2] = m_LineDown;
        m_RctTab[3] = m_LineLeft;
    }

    public override void StartAction()
    {

        m_DoAction = true;
        m_ActualIndex = 0;
        // Calling StartAction again restarts from the top edge at the base speed, but it does not
        // reset edge lengths already grown in m_RctTab.
        m_Speed = m_SpeedStd;
        m_Init = true;
    }

    public override bool DoAction()
    {
        if (!m_Init) StartAction();

        if (m_DoAction == false)
        {
            return false;
        }
        // Appear line
        float _expectedLengh = 0;
        // Target lengths are traced from the padded rect. For a 200 x 50 equation with border 15:
        // top = 200+30+5 = 235, right = 50+30+8 = 88, bottom = 200+15+8 = 223, left = 50+15 = 65.
        switch (m_ActualIndex)
        {
            case 0:
                _expectedLengh = m_RctEqt.width + m_border * 2 + 5;
                m_Sign = 1;
                break;
            case 1:
                _expectedLengh = m_RctEqt.height + m_border * 2 + 8;
                m_Sign = 1;
                break;
            case 2:
                _expectedLengh = m_RctEqt.width + m_border + 8;
                m_Sign = -1;
                break;
            case 3:
                _expectedLengh = m_RctEqt.height + m_border;
                m_Sign = -1;
                break;
        }


        // While the pause runs, nothing grows. The index advances only when the pause expires, so
        // the next frame recomputes the target for the new edge.
        if (m_PauseTimer > 0)
        {
            m_PauseTimer -= Time.deltaTime;
            if (m_PauseTimer <= 0)
                m_ActualIndex++;
        }

        else if (m_ActualIndex < 4)
        {

            // m_Timer is zero only at the start of an edge, so each edge plays one marker sound.
            // The integer Random.Range(0, 3) excludes 3, so the suffix is 1, 2 or 3.
            if (m_Timer == 0)
            {
                string _soundbaseName = "Sons/Snd_Marqueur";
                int _soundNum = Random.Range(0, 3) + 1;
                GOMusicMgr.PlayClip2D(_soundbaseName + _soundNum.ToString(), 1);
            }
            m_Timer += Time.deltaTime;


            // Speed is multiplied by 1.06 each frame until the edge passes half its target, then
            // by 0.94. This gives ease-in and ease-out that depend on frame count. For example, 60
            // becomes about 107 after 10 accelerating frames.
            if (Mathf.Abs(m_RctTab[m_ActualIndex].width) * 100 / _expectedLengh < 50)
            {
                m_Speed *= 1.06f;
            }
            else
                m_Speed *= 0.94f;

            if (m_ActualIndex % 2 == 0)
            {
                if (Mathf.Abs(m_RctTab[m_ActualIndex].width) < _expectedLengh)
                {
                    // Growth per frame is deltaTime × 20 × speed. At speed 60 and 1/60 s, that is
                    // 20 px, negative for the bottom edge.
                    m_RctTab[m_ActualIndex].width += Time.deltaTime * 20 * m_Speed * m_Sign;
                }

                if (Mathf.Abs(m_RctTab[m_ActualIndex].width) >= _expectedLengh)
                {
                    // Overshoot is clamped to the exact signed length. Speed and timer are reset
                    // for the next edge, and the pause is armed.
                    m_RctTab[m_ActualIndex].width = _expectedLengh * m_Sign;
                    m_Speed = m_SpeedStd;
                    m_Timer = 0;
                    m_PauseTimer = 0.1f;
                }
            }
            else
            {
                if (Mathf.Abs(m_RctTab[m_ActualIndex].height) < _expectedLengh)
                {
                    m_RctTab[m_ActualIndex].height += Time.deltaTime * 20 * m_Speed * m_Sign;
                }

                if (Mathf.Abs(m_RctTab[m_ActualIndex].height) >= _expectedLengh)
                {
                    m_RctTab[m_ActualIndex].height = _expectedLengh * m_Sign;
                    m_Speed = m_SpeedStd;
                    m_Timer = 0;
                    m_PauseTimer = 0.1f;
                }
            }
        }

        else
        {
            // This frame still returns true; the next call returns false through the m_DoAction
            // check.
            m_DoAction = false;
        }

        return true;
    }

    public override void EndAction()
    {

    }

    public override bool OnGUI()
    {
        // The loop runs through m_ActualIndex inclusive, so the edge still growing is drawn too.
        // The i < 4 guard covers the final index value of 4.
        for (int i = 0; i < m_ActualIndex + 1; i++)
        {
            if (i < 4)
            {
                Rect _rct = (Rect)m_RctTab[i];
                //Origin becomes the historic if heavy historic scrolled
                if (EqtTile.m_HistDecalage.y > 150)
                {
                    // Once the history offset passes 150, the edges shift down by the excess, so
                    // they stay on the equation as it moves.
                    _rct.y += EqtTile.m_HistDecalage.y - 150;

                }

                if (i % 2 == 0)
                {
                    // Horizontal edges use 7-pixel left/right borders and vertical edges use
                    // 7-pixel top/bottom borders, so the texture ends are not stretched along the
                    // edge.
                    Graphics.DrawTexture(GUIUtil.AdaptToScreenR(_rct), m_EncircleTxt, 7, 7, 0, 0);
                }

                else
                {
                    Graphics.DrawTexture(GUIUtil.AdaptToScreenR(_rct), m_EncircleTxt2, 0, 0, 7, 7);
                }
            }
        }

        return true;
    }


}
