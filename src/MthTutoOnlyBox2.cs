/*
 * Sets the inherited fade-screen tutorial's image, text key (its class name), text position and
 * alpha, and the GameRule type, then runs the base start.
 */
using UnityEngine;

public class MthTutoOnlyBox2 : MthTutoFadeScreen
{
    //--------------------------------------------------------
    public MthTutoOnlyBox2()
    {
    }

    //--------------------------------------------------------
    public override void StartAction()
    {
        m_Tex = (Texture2D)Resources.Load("Images/Tuto/RuleIsole2");
        m_Texte = GetType().Name;
        m_TextePos = new Vector2(100.0f, 250.0f);
        m_TexteAlpha = -3.0f;
        m_Type = MthTutoBase.Type.GameRule;

        base.StartAction();
    }

    //--------------------------------------------------------
    public override bool DrawBackground()
    {
        // Makes MthTutoMgr skip its full-screen background for this tutorial.
        return false;
    }

}
