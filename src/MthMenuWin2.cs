/*
 * Shows the win panel built from the MenuWinDream prefab. Open resets the textures and start time
 * and notes whether the level unlocked a new power. Each OnGUI pass then shows the play button and
 * victory picture and drops up to three stars, one tempo step apart. When a power was unlocked,
 * from eight steps on it also spins a ray texture and sends the power's text to the avatar once.
 * Close and OnDestroy hide that text when the flag is set, and Close then clears the flag.
 */
using System;
using UnityEngine;

public class MthMenuWin2 : MthMenuWinBase {
    
    public ScPlayBase  m_RootScene;
    
    private GameObject m_MenuWinGao;
    private GameObject m_VictoryPic;
    private GameObject m_VictoryRays;
    private GameObject m_Etoile1;
    private GameObject m_Etoile2;
    private GameObject m_Etoile3;
    private GameObject m_ButPlay;

    private Rect  m_REtoile1;
    private Rect  m_REtoile2;
    private Rect  m_REtoile3;
    /// <summary>
    /// Rays rectangle in reference-screen units; OnGUI scales it to the real screen on every pass.
    /// </summary>
    private Rect  m_RVictoryRays;
    private float tempo = 0.2f;
    private float m_VictoryRaysRot;
    /// <summary>
    /// Degrees added to m_VictoryRaysRot per second.
    /// </summary>
    private float m_VictoryRaysRotSpeed = 10.0f;

    private AudioClip m_AudioVlan;
    private AudioClip m_AudioVlan3;

    private Texture2D m_VictoryRaysTex;

    private int m_SizeFontForMessage;
    
    /// <summary>
    /// Reset by Open, so the unlock text is sent to the avatar at most once per opening.
    /// </summary>
    private bool    m_IsTextDisplayed;
    private float   m_StartTime;

    /// <summary>
    /// Set by Open when the level has a non-empty new-power key. Only Close clears it, and OnGUI,
    /// Close and OnDestroy all read it.
    /// </summary>
    public bool     m_IsNewPowerUnlocked;

    
    public MthMenuWin2()
    {
        GameObject ogo = (GameObject) GameObject.Instantiate(Resources.Load("Prefab/MenuWinDream"));

        m_VictoryRays = ogo.transform.FindChild("VictoryRays").gameObject;
        GUITexture vrGUITexture = m_VictoryRays.GetComponent<GUITexture>();
        m_VictoryRaysTex = vrGUITexture.texture as Texture2D;

        // Centres the rays horizontally on the reference screen. Vertically the overflow is
        // divided by 1.8 instead of 2, so the centre sits a little above the middle: a 1000-high
        // texture on a 500-high reference gets y of about -278 rather than -250.
        float RaysX = -(vrGUITexture.pixelInset.width - GUIUtil.IpadScreen.x) / 2;
        float RaysY = -(vrGUITexture.pixelInset.height - GUIUtil.IpadScreen.y) / 1.8f;
        m_RVictoryRays = new Rect(RaysX, RaysY, vrGUITexture.pixelInset.width, vrGUITexture.pixelInset.height);



        m_Etoile1 = GameObject.Find("Etoile1");
        // The chained assignment scales the inset to the screen and keeps it as this star's
        // landing rectangle.
        m_REtoile1 = m_Etoile1.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Etoile1.guiTexture.pixelInset);
        m_Etoile2 = GameObject.Find("Etoile2");
        m_REtoile2 = m_Etoile2.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Etoile2.guiTexture.pixelInset);
        m_Etoile3 = GameObject.Find("Etoile3");
        m_REtoile3 = m_Etoile3.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_Etoile3.guiTexture.pixelInset);
        
        m_ButPlay = GameObject.Find("ButPlay");
        m_ButPlay.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButPlay.guiTexture.pixelInset);

        // The victory picture is hidden with the other textures and reappears once the first step
        // has passed.
        m_VictoryPic = GameObject.Find("VictoryPic");
        m_VictoryPic.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_VictoryPic.guiTexture.pixelInset);
        
        m_AudioVlan = Resources.Load("Sons/SndEff_A_SnapDetected_star_sound") as AudioClip;
        m_AudioVlan3 = Resources.Load("Sons/SndEff_A_3rd_star_sound") as AudioClip;

        m_SizeFontForMessage = -1;
    }

    public MthMenuWin2(ScPlayBase _ScRoot) : this()
    {
        m_RootScene = _ScRoot;
    }

    public override void Open(int _Level, bool _DoTransform)
    {
        // Stars start hidden so that OnGUI can enable each one, and play its sound once, when its
        // delay is reached.
        HideMenuWinTextures();
        m_StartTime = Time.time;
        m_IsTextDisplayed = false;
        if(m_RootScene.m_LvlInstance.m_Pto.m_NewPowerKey != String.Empty)
            m_IsNewPowerUnlocked = true;
    }

    public override void Close() {
        if (m_Etoile1 == null) {
            return;
        }

        HideMenuWinTextures();
        if (m_IsNewPowerUnlocked)
        {
            MthDecorAvatar.GetInstance().HideText();
        }
        m_IsNewPowerUnlocked = false;
    }
    
    void HideMenuWinTextures()
    {
        m_Etoile1.guiTexture.enabled = false;
        m_Etoile2.guiTexture.enabled = false;
        m_Etoile3.guiTexture.enabled = false;
        m_ButPlay.guiTexture.enabled = false;
        m_VictoryPic.guiTexture.enabled = false;
    }
    
    public override bool HasFinished()
    {
        float DT = Time.time-m_StartTime;
        return (DT > tempo);
    }
    
    /// <summary>
    /// DT2 counts tempo steps since the star appeared. Below 1 the star is offset by (1 - DT2)
    /// times 200 right and 600 up, so DT2 0.25 gives +150 and -450. From 1 on, it sits exactly on
    /// finalRect.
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

    private float MeasureThreeMessages()
    {
        float[] LengthMessages = new float[3];
        LengthMessages[0] = GUIUtil.MeasureString(TextMgr.Get("LevelComplete")).x;
        LengthMessages[1] = GUIUtil.MeasureString(TextMgr.Get("UselessMoves")).x;
        LengthMessages[2] = GUIUtil.MeasureString(TextMgr.Get("UselessCards")).x;
        
        return Mathf.Max(LengthMessages);
    }
    
    /// <summary>
    /// Steps down from title font 3 until the widest message fits the box, or until font 0 is
    /// reached, and leaves that font set in GUI.skin.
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

        if (DT > tempo)
        {
            Rect R = new Rect(50 * GUIUtil.AdaptScreenWidthFactor(), Screen.height / 3 - 30,
                380 * GUIUtil.AdaptScreenWidthFactor(), 200 * GUIUtil.AdaptScreenHeightFactor());
            GUISkin tempSkin = GUI.skin;
            
            if (m_SizeFontForMessage == -1)
            {
                // Measured only on the first pass and kept for later openings of this instance.
                m_SizeFontForMessage = FindGoodSkinForMessage(R);
            }
            
            GUI.skin.font = FontMgr.GetFontTitle(m_SizeFontForMessage).font;

            m_ButPlay.guiTexture.enabled = true;
            // The play button is drawn with no text.
            ActionFirstPage.DrawButtonText(m_ButPlay, String.Empty, ActionFirstPage.TextAlignment.Centered, 0, true, 3, false);

            GUI.skin = tempSkin;
            m_VictoryPic.guiTexture.enabled = true;
        }
        if (m_Etoile1 == null) {
            return;
        }
        
        // Each star is enabled only if the result earned at least that many stars; once enabled,
        // it is not enabled again, so its sound plays once.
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
        

        // Starts eight steps after Open (1.6 s with tempo 0.2), and only when a power was
        // unlocked.
        if( DT > tempo*8.0f && m_IsNewPowerUnlocked)
        {
            m_VictoryRaysRot += m_VictoryRaysRotSpeed * Time.deltaTime;
            Rect Rr = GUIUtil.AdaptToScreenR(m_RVictoryRays);
            // RotateAroundPivot changes GUI.matrix. The matching negative rotation after the draw
            // undoes it, so the rest of this pass is not rotated.
            GUIUtility.RotateAroundPivot(m_VictoryRaysRot, Rr.center);
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RVictoryRays), m_VictoryRaysTex);
            GUIUtility.RotateAroundPivot(-m_VictoryRaysRot, Rr.center);
            
            if(!m_IsTextDisplayed)
            {
                // The key from Open is passed to the avatar as the text to show.
                MthDecorAvatar.GetInstance().SetText(m_RootScene.m_LvlInstance.m_Pto.m_NewPowerKey,
                                             Single.PositiveInfinity,
                                             Color.black, 0.0f, 10.0f, 3, 
                                             true,
                                             10.0f);
                m_IsTextDisplayed = true;
            }
        }
    }
    
    public override void OnDestroy() {
        // Hides the avatar text only when this panel may have shown it.
        if(m_IsNewPowerUnlocked)
        {
            MthDecorAvatar.GetInstance().HideText();
        }
    }
}
