/*
 * Shows the level-complete panel. Open records a start time and hides the star and button
 * textures. Each later OnGUI pass then draws three result messages with tick marks and dotted
 * separators, drops up to three stars one after another with a sound each, and draws an explosion
 * animation on top. All timing is measured from m_StartTime in steps of tempo, so OnGUI relies on
 * Open having run first. The message font is chosen once and then reused.
 */
using System;
using UnityEngine;

public class MthMenuWin : MthMenuWinBase {

    public ScPlayBase  m_RootScene;

    private GameObject m_Etoile1;
    private GameObject m_Etoile2;
    private GameObject m_Etoile3;
    private GameObject m_ButPlay;

    private Rect  m_REtoile1;
    private Rect  m_REtoile2;
    private Rect  m_REtoile3;
    /// <summary>
    /// Seconds per animation step: the text appears after one step, and star n starts falling after
    /// n steps and lands one step later, so with 0.2 the third star lands at 0.8 s.
    /// </summary>
    private float tempo = 0.2f;

    private AudioClip m_AudioVlan;
    private AudioClip m_AudioVlan3;
    

    private bool    m_LastVlan;
    private float   m_StartTime;


    private Texture2D m_PointilleTex;
    private Texture2D m_TickTex;
    private Texture2D m_CrossTex;

    private ActionAnimExplosion m_ActionAnimExplosion;
    /// <summary>
    /// -1 means no font has been chosen yet; OnGUI fills it on its first drawing pass and keeps it
    /// for every later opening of this instance.
    /// </summary>
    private int m_SizeFontForMessage;

    public MthMenuWin()
    {
		// The prefab must exist before the GameObject.Find calls below, which look up its stars
		// and button by name.
		UnityEngine.Object.Instantiate(Resources.Load("Prefab/MenuWin"));

		m_PointilleTex = Resources.Load ("Images/Fx/pointill") as Texture2D;
		m_TickTex      = Resources.Load ("Images/Fx/Tick64")   as Texture2D;
		m_CrossTex      = Resources.Load ("Images/Fx/Cross64")   as Texture2D;

        m_Etoile1 = GameObject.Find("Etoile1");
        // The chained assignment scales the designed inset to the current screen and also keeps it
        // as the star's landing rectangle for MoveStar.
        m_REtoile1 = m_Etoile1.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Etoile1.guiTexture.pixelInset);
        m_Etoile2 = GameObject.Find("Etoile2");
        m_REtoile2 = m_Etoile2.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Etoile2.guiTexture.pixelInset);
        m_Etoile3 = GameObject.Find("Etoile3");
        m_REtoile3 = m_Etoile3.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Etoile3.guiTexture.pixelInset);

        
        m_ButPlay = GameObject.Find("ButPlay");
        m_ButPlay.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButPlay.guiTexture.pixelInset);
        Rect RPlay = m_ButPlay.guiTexture.GetScreenRect();
        // GetScreenRect measures from the bottom of the screen while GUI rectangles measure from
        // the top, so y is flipped: on a 768-high screen a 60-high button at y 100 becomes y 608.
        RPlay.y = Screen.height - RPlay.y - RPlay.height;
        m_RButtonPlayNext = RPlay;
        
        
        
        m_AudioVlan = Resources.Load("Sons/SndEff_A_SnapDetected_star_sound") as AudioClip;
        m_AudioVlan3 = Resources.Load("Sons/SndEff_A_3rd_star_sound") as AudioClip;

        m_ActionAnimExplosion = new ActionAnimExplosion();

        m_SizeFontForMessage = -1;
    }

    public MthMenuWin(ScPlayBase _ScRoot) : this()
    {
        m_RootScene = _ScRoot;
    }

    public override void Open(int _Level, bool _DoTransform)
    {
        m_LastVlan = false;

        // Stars start hidden so that OnGUI can enable each one when its delay is reached; that
        // enabling is what plays its sound.
        HideMenuWinTextures();
        m_StartTime = Time.time;
        m_ActionAnimExplosion.StartAction(_Level, _DoTransform);
    }

    public override void Close()
    {
        if (m_Etoile1 == null)
        {
            return;
        }

        HideMenuWinTextures();
    }

    void HideMenuWinTextures()
    {
        m_Etoile1.guiTexture.enabled = false;
        m_Etoile2.guiTexture.enabled = false;
        m_Etoile3.guiTexture.enabled = false;
        m_ButPlay.guiTexture.enabled = false;
    }

    /// <summary>
    /// Becomes true at the same moment OnGUI starts drawing the messages, one tempo step after
    /// Open.
    /// </summary>
    public override bool HasFinished()
    {
        float DT = Time.time-m_StartTime;
        return (DT > tempo);
    }

    /// <summary>
    /// DT2 is the time since this star appeared, in tempo steps. Below 1 the star is offset up and
    /// to the right by (1 - DT2) times 200 and 600 pixels, so DT2 0.5 gives +100 in x and -300 in
    /// y. From 1 on, the star snaps to finalRect.
    /// </summary>
    public void MoveStar(float DT2, GUITexture theguitexture, Rect finalRect)
    {
        if (DT2 >= 1)
        {
            theguitexture.pixelInset = finalRect;
        }
        else
        {
            Rect R = theguitexture.pixelInset;
            R.x = finalRect.x + (1 - DT2) * 200;
            R.y = finalRect.y - (1 - DT2) * 600;
            theguitexture.pixelInset = R;
        }
    }

    /// <summary>
    /// Puts the mark just right of the message box, level with its top, at the tick texture's size
    /// scaled to the screen.
    /// </summary>
    private Rect TickOrCrossTextureRect(Rect _RMessage)
    {
        return new Rect(_RMessage.x + _RMessage.width, _RMessage.y,
            m_TickTex.width * GUIUtil.AdaptScreenWidthFactor(),
            m_TickTex.height * GUIUtil.AdaptScreenHeightFactor());
    }

    private float MeasureThreeMessages()
    {
        float[] LengthMessages = new float[3];
        LengthMessages[0] = GUIUtil.MeasureString(TextMgr.Get("LevelComplete")).x;
        LengthMessages[1] = GUIUtil.MeasureString(TextMgr.Get("UselessMoves")).x;
        LengthMessages[2] = GUIUtil.MeasureString(TextMgr.Get("UselessCards")).x;

        return Mathf.Max(LengthMessages);
    }

    /// <summary>
    /// Tries title font 3 first and steps down while the widest of the three messages is wider than
    /// the box. It stops at 0 even if that font still does not fit, and leaves GUI.skin.font set to
    /// the chosen font.
    /// </summary>
    private int FindGoodSkinForMessage(Rect RMessage)
    {
        int i = 3;
        GUI.skin.font = FontMgr.GetFontTitle(i).font;
        while (i > 0 && MeasureThreeMessages() > RMessage.width)
        {
            i--;
            GUI.skin.font = FontMgr.GetFontTitle(i).font;
        }

        return i;
    }

    public override  void OnGUI() {
        float DT = Time.time - m_StartTime;
        MthLevelResult thelvlResult = m_RootScene.m_LvlResult;

        // We resume the LevelEnded
        if (DT > tempo)
        {
            // Text box in screen space: 50 and 380 reference units scaled horizontally, with its
            // top a third of the way down the screen less 30 pixels.
            Rect R = new Rect(50 * GUIUtil.AdaptScreenWidthFactor(), Screen.height / 3 - 30,
                380 * GUIUtil.AdaptScreenWidthFactor(), 200 * GUIUtil.AdaptScreenHeightFactor());
            GUISkin tempSkin = GUI.skin;

            if (m_SizeFontForMessage == -1)
            {
                m_SizeFontForMessage = FindGoodSkinForMessage(R);
            }
            
            GUI.skin.font = FontMgr.GetFontTitle(m_SizeFontForMessage).font;

            GUI.Label(R, TextMgr.Get("LevelComplete"));
            Rect RLine = R;
            // The first line always gets a tick.
            GUI.DrawTexture(TickOrCrossTextureRect(R), TickOrCrossTexture(true));
            R.y += 100 * GUIUtil.AdaptScreenHeightFactor();

            Rect RLine2 = R;
            GUI.Label(R, TextMgr.Get("UselessCards"));
            // The cards line is ticked only when the result was fully simplified; otherwise no
            // mark is drawn.
            if (thelvlResult.WasFullySimplified()){
                GUI.DrawTexture(TickOrCrossTextureRect(R), m_TickTex);
            }

            R.y += 100 * GUIUtil.AdaptScreenHeightFactor();
            GUI.Label(R, TextMgr.Get("UselessMoves"));
            // The moves line needs both full simplification and no useless moves.
            if (thelvlResult.WasFullySimplified() && thelvlResult.HadNoUselessMoves())
            {
                GUI.DrawTexture(TickOrCrossTextureRect(R), m_TickTex);
            }

            // Dotted separators sit 80 scaled units below the tops of the first and second message
            // rows.
            RLine.y += 80 * GUIUtil.AdaptScreenHeightFactor();
            RLine.width = m_PointilleTex.width * GUIUtil.AdaptScreenWidthFactor();
            RLine.height = m_PointilleTex.height * GUIUtil.AdaptScreenHeightFactor();
            GUI.DrawTexture(RLine, m_PointilleTex);

            RLine2.y += 80 * GUIUtil.AdaptScreenHeightFactor();
            RLine2.width = m_PointilleTex.width * GUIUtil.AdaptScreenWidthFactor();
            RLine2.height = m_PointilleTex.height * GUIUtil.AdaptScreenHeightFactor();
            GUI.DrawTexture(RLine2, m_PointilleTex);

            m_ButPlay.guiTexture.enabled = true;
            ActionFirstPage.DrawButtonText(m_ButPlay, "Win.PlayNext", ActionFirstPage.TextAlignment.Centered, 0, true, 3, false);

            GUI.skin = tempSkin;
        }
        // Unity's null comparison also treats a destroyed star object as null, which stops the
        // star animation here.
        if (m_Etoile1 == null) {
            return;
        }

        // Each star is enabled on the first pass after its delay, and only if the result earned at
        // least that many stars. Its enabled flag then keeps the sound from playing again.
        if (DT > tempo && !m_Etoile1.guiTexture.enabled && thelvlResult.m_NbStar >= 1)
        {
            m_Etoile1.guiTexture.enabled = true;
            GOMusicMgr.PlayClip2D(m_AudioVlan, 1f);
        }

        if (m_Etoile1.guiTexture.enabled)
        {
            MoveStar((DT-tempo)/tempo, m_Etoile1.guiTexture, m_REtoile1);
        }

        if (DT > 2 * tempo && !m_Etoile2.guiTexture.enabled && thelvlResult.m_NbStar >= 2)
        {
            m_Etoile2.guiTexture.enabled = true;
            GOMusicMgr.PlayClip2D(m_AudioVlan, 1f);
        }

        if (m_Etoile2.guiTexture.enabled)
        {
            MoveStar((DT - 2 * tempo) / tempo, m_Etoile2.guiTexture, m_REtoile2);
        }

        if (DT > 3*tempo && !m_Etoile3.guiTexture.enabled && thelvlResult.m_NbStar >= 3)
        {
            m_Etoile3.guiTexture.enabled = true;
            GOMusicMgr.PlayClip2D(m_AudioVlan3, 1f);
        }

        if (m_Etoile3.guiTexture.enabled)
        {
            MoveStar((DT - 3 * tempo) / tempo, m_Etoile3.guiTexture, m_REtoile3);
        }

        // Drawn last so that the explosion appears over the rest of the panel in this GUI pass.
        m_ActionAnimExplosion.OnGUI();
    }
    
    private Texture2D TickOrCrossTexture(bool success)
    {
        return (success ? m_TickTex : m_CrossTex);
    }

    public override void OnDestroy() {
        m_ActionAnimExplosion.EndAction();
    }
}
