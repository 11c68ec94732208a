/*
 * Shows a "new power" banner as a series of three phases. Each phase runs a halo texture and a
 * text texture in parallel through ActionShowTexture. The phases differ only in the third and
 * fourth arguments (0 to 1, 1 to 1, then 1 to 0) and in the sixth argument (0.25, 2, then 0.25).
 * StartAction, DoAction and OnGUI all forward to the series. OnGUI adds the localized title only
 * while the series reports current action 1.
 */
using UnityEngine;

public class ActionNewPower : ActionBase
{

    public Rect m_Rect;
    public Texture2D m_Tex;
    public Texture2D m_TexHalo;
    public ActionSerie m_ActionSerie;


    public ActionNewPower()
    {
        m_Tex = Resources.Load("Images/Tutorial/NewPowerN") as Texture2D;
        m_TexHalo = Resources.Load("Images/MenuWin2/FondWin") as Texture2D;

        // The label rect is given in the layout's reference coordinates and adapted to the real
        // screen once, at construction.
        m_Rect = GUIUtil.AdaptToScreenR(new Rect(340, 60, 324, 106));


        m_ActionSerie = new ActionSerie();

        // 1st phase
        ActionParallel _PA = new ActionParallel();

        // The halo sits at a fixed y of -200 with scale (2, 2); the text is centred horizontally
        // at y 0.
        ActionShowTexture _ActBack = new ActionShowTexture(new Vector2(GUIUtil.IpadScreen.x / 2 - m_TexHalo.width, -200), new Vector2(2, 2), 0, 1, m_TexHalo, 0.25f, false);
        ActionShowTexture _ActText = new ActionShowTexture(new Vector2(GUIUtil.IpadScreen.x / 2 - m_Tex.width / 2f, 0), Vector2.one, 0, 1, m_Tex, 0.25f, false);
        _PA.AddAction(_ActBack);
        _PA.AddAction(_ActText);

        m_ActionSerie.AddAction(_PA);

        // 2ème phase
        ActionParallel _PA2 = new ActionParallel();

        _ActBack = new ActionShowTexture(new Vector2(GUIUtil.IpadScreen.x / 2 - m_TexHalo.width, -200), new Vector2(2, 2), 1, 1, m_TexHalo, 2, false);
        _ActText = new ActionShowTexture(new Vector2(GUIUtil.IpadScreen.x / 2 - m_Tex.width / 2f, 0), Vector2.one, 1, 1, m_Tex, 2, false);
        _PA2.AddAction(_ActBack);
        _PA2.AddAction(_ActText);

        m_ActionSerie.AddAction(_PA2);

        // 3ème phase
        ActionParallel _PA3 = new ActionParallel();

        _ActBack = new ActionShowTexture(new Vector2(GUIUtil.IpadScreen.x / 2 - m_TexHalo.width, -200), new Vector2(2, 2), 1, 0, m_TexHalo, 0.25f, false);
        _ActText = new ActionShowTexture(new Vector2(GUIUtil.IpadScreen.x / 2 - m_Tex.width / 2f, 0), Vector2.one, 1, 0, m_Tex, 0.25f, false);
        _PA3.AddAction(_ActBack);
        _PA3.AddAction(_ActText);

        m_ActionSerie.AddAction(_PA3);

    }

    public override void StartAction()
    {
        m_ActionSerie.StartAction();
    }

    public override bool DoAction()
    {
        return m_ActionSerie.DoAction();
    }

    public override bool OnGUI()
    {
        bool _result = m_ActionSerie.OnGUI();
        // The title text is drawn after the textures, so it appears on top of them.
        if (m_ActionSerie.GetCurrentAction() == 1)
        {
            FontMgr.GUILabelCenteredInRect(m_Rect, "Play.NewPower", FontMgr.Type.Title, 3);
        }

        return _result;

    }
}
