/*
 * Looks up a tutorial by name in MthTutoBk, starts it, ticks it and draws it for the play scene.
 * StartTuto opens the display (loading a background once) and then calls StartAction through
 * RestartTuto. FixedUpdate calls DoAction, and OnGUI draws the background when the tutorial asks
 * for it, then the tutorial itself. Movement tutorials also get OK/Skip and Replay buttons, with
 * rects taken from the scene objects "ButOK" and "ButReplay". Those scene textures are disabled,
 * and the manager draws them itself with GUI calls.
 */
using UnityEngine;

public class MthTutoMgr
{
    // attibutes

    // le tuto en cours
    public MthTutoBase m_CurrentTuto;

    // le widget qui attend le "hit" du mouse
    GameObject  m_ButtonOK;
    /// <summary>
    /// Both are found by name in the scene. The constructors throw if either object is missing.
    /// </summary>
    GameObject  m_ButtonReplay;
    Texture2D   m_TexButton;    

    // Le widget a la bonne taille et position
    Rect m_RectButtonOK;
    /// <summary>
    /// Kept in GUI coordinates, with y measured from the top.
    /// </summary>
    Rect m_RectButtonReplay;    

    // pour dessiner le fond et les boutons
    bool m_TutoIsOpened;

    // le fond qui oblige a regarder le tuto
    Texture2D m_TexFond;
    /// <summary>
    /// Loaded only while empty, so later tutorials keep the first background that loaded.
    /// </summary>
    Rect m_RFond;

    public ScPlayBase m_ScRoot;

    // une instance des penchants
    MthTutoBk m_TutoBk = new MthTutoBk();
    protected Logger m_Logger = LogManager.getLogger(typeof(MthTutoMgr), Level.Error);

    //----------------------------------------------------
    public MthTutoMgr()
    {
        // Disabled so the texture is not drawn twice. The manager draws it itself in
        // OnGUITutoMovement.
        m_ButtonOK = GameObject.Find("ButOK");
        m_ButtonOK.guiTexture.enabled = false;
        m_ButtonOK.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButtonOK.guiTexture.pixelInset);
        m_RectButtonOK = m_ButtonOK.guiTexture.GetScreenRect();
        // GetScreenRect measures y from the bottom, and GUI measures from the top. With a screen
        // height of 768, y 100 and height 50 become y 618.
        m_RectButtonOK.y = Screen.height - (m_RectButtonOK.y + m_RectButtonOK.height);

        m_ButtonReplay = GameObject.Find("ButReplay");
        m_ButtonReplay.guiTexture.enabled = false;
        m_ButtonReplay.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButtonReplay.guiTexture.pixelInset);
        m_RectButtonReplay = m_ButtonReplay.guiTexture.GetScreenRect();
        m_RectButtonReplay.y = Screen.height - (m_RectButtonReplay.y + m_RectButtonReplay.height);

        // The OK texture is reused for the Replay button.
        m_TexButton = (Texture2D)m_ButtonOK.guiTexture.texture;
    }

    public MthTutoMgr(ScPlayBase _Root)
    {
        m_ScRoot = _Root;

        m_ButtonOK = GameObject.Find("ButOK");
        m_ButtonOK.guiTexture.enabled = false;
        m_ButtonOK.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButtonOK.guiTexture.pixelInset);
        m_RectButtonOK = m_ButtonOK.guiTexture.GetScreenRect();
        m_RectButtonOK.y = Screen.height - (m_RectButtonOK.y + m_RectButtonOK.height);

        m_ButtonReplay = GameObject.Find("ButReplay");
        m_ButtonReplay.guiTexture.enabled = false;
        m_ButtonReplay.guiTexture.pixelInset = GUIUtil.AdaptToScreenR(m_ButtonReplay.guiTexture.pixelInset);
        m_RectButtonReplay = m_ButtonReplay.guiTexture.GetScreenRect();
        m_RectButtonReplay.y = Screen.height - (m_RectButtonReplay.y + m_RectButtonReplay.height);

        m_TexButton = (Texture2D)m_ButtonOK.guiTexture.texture;
    }

    //----------------------------------------------------
    public void OpenTutoChoice()
    {
        // Needs m_CurrentTuto to be set; StartTuto sets it first. A failed load leaves m_TexFond
        // null, so the next open tries again.
        if (m_TexFond == null && m_CurrentTuto.m_FondName != string.Empty)
        {
            m_TexFond = (Texture2D)Resources.Load(m_CurrentTuto.m_FondName);
            if (m_TexFond == null)
            {
                Debug.Log("TexFond inconnue (" + m_CurrentTuto.m_FondName + ") dans Tuto : " + m_CurrentTuto.GetType());
            }
            // Sized to the screen as it is when this runs.
            m_RFond = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
        }

        m_TutoIsOpened = true;
    }

    //----------------------------------------------------
    public void CloseTutoChoice()
    {
        m_TutoIsOpened = false;
        m_ButtonReplay.guiTexture.enabled = false;
        m_ButtonOK.guiTexture.enabled = false;
    }

    //----------------------------------------------------
    public void StartTuto(string _TutoName)
    {
        // Tuto inconnu
        m_CurrentTuto = m_TutoBk.GetTuto(_TutoName);
        // An unknown name leaves m_CurrentTuto null and returns before opening anything.
        if (m_CurrentTuto == null)
        {
                m_Logger.Debug("Tuto inconnu {0}", _TutoName);
            return;
        }

        // ouvre le tuto si besoin
        if (m_TutoIsOpened == false)
        {
            OpenTutoChoice();
        }

        // fera le init du tuto
        RestartTuto();
    }

    //----------------------------------------------------
    //----------------------------------------------------
    public void RestartTuto()
    {
        if (m_CurrentTuto != null)
        {
            // Restarts the same instance, so the tutorial must reset its own state in StartAction.
            m_CurrentTuto.StartAction();
        }
    }

    //----------------------------------------------------
    public void EndTuto()
    {
        if (m_CurrentTuto != null)
        {
            m_CurrentTuto.EndAction();
        }
        m_CurrentTuto = null;
    }

    //----------------------------------------------------
    public void DoUndoTuto()
    {
        if (m_CurrentTuto != null)
        {
            m_CurrentTuto.DoUndo();
        }
    }

    //----------------------------------------------------
    public bool HasHintTuto()
    {
        if (m_CurrentTuto != null)
        {
            return m_CurrentTuto.HasHint();
        }
        return false;
    }

    //----------------------------------------------------
    public void DoHintTuto()
    {
        if (m_CurrentTuto != null)
        {
            m_CurrentTuto.DoHint();
        }
    }

    //----------------------------------------------------
    public void Update()
    {
        if (m_CurrentTuto == null)
        {
            return;
        }

    }

    //----------------------------------------------------
    public void FixedUpdate()
    {
        if (m_CurrentTuto != null)
        {
            // DoAction's return value is ignored here. Tutorials keep running until EndTuto or
            // kill.
            m_CurrentTuto.DoAction();
        }
    }

    //----------------------------------------------------
    public bool IsRunning()
    {
        // Reports the opened flag only. It stays true until CloseTutoChoice, even after EndTuto.
        return m_TutoIsOpened;
    }

    
    //----------------------------------------------------
    public bool IsBlocking()
    {
        // rien de special
        if (m_CurrentTuto == null)
        {
            return false;
        }

        return false;
    }


    //----------------------------------------------------
    // pour dessiner les boutons avec le bon font
    //----------------------------------------------------
    public void OnGUITutoMovement()
    {
        GUISkin oldSkin = GUI.skin;
        // Only called from OnGUICurrentTuto after its null check, so m_CurrentTuto is set here.
        GUI.skin.font = FontMgr.GetFontTitle(3).font;

        // A finished tutorial offers OK and Replay. Otherwise the OK rect shows "Skip".
        if (m_CurrentTuto.IsFinished())
        {
            GUI.DrawTexture(m_RectButtonOK, m_TexButton);
            DrawButtonText(m_ButtonOK, "OK");
            GUI.DrawTexture(m_RectButtonReplay, m_TexButton);
            DrawButtonText(m_ButtonReplay, "Replay");
        }
        else
        {
            GUI.DrawTexture(m_RectButtonOK, m_TexButton);
            DrawButtonText(m_ButtonOK, "Skip");
        }
        GUI.skin = oldSkin;
    }

    //----------------------------------------------------
    public void OnGUICurrentTuto()
    {
        if (m_CurrentTuto == null)
        {
            return;
        }

        // dessine le tuto
        m_CurrentTuto.OnGUI();


        // dessine le fond et les boutons si besoin
        if (m_CurrentTuto.m_Type == MthTutoBase.Type.Movement)
        {
            OnGUITutoMovement();
        }

    }

    //------------------------------------------------------------
    public void DrawButtonText(GameObject _Button, string _txt)
    {
        Rect R = _Button.guiTexture.GetScreenRect();
        string TradTxt = TextMgr.Get(_txt);
        Vector2 ExtentVec = GUI.skin.label.CalcSize(new GUIContent(TradTxt));
        // Centres the translated text in the button. With a screen height of 768, y 100, height 50
        // and text height 20, posY is 768-(100+25+10)=633, placing the label in the middle of GUI
        // y 618–668.
        float posX = R.x + (R.width / 2.0f ) - (ExtentVec.x / 2.0f);
        float posY = Screen.height - (R.y + (R.height * 1.0f / 2.0f) + ExtentVec.y / 2.0f);
        
        GUI.Label(new Rect(posX, posY, ExtentVec.x, ExtentVec.y), TradTxt);
    }

    //----------------------------------------------------
    public void OnGUIChoiceTuto()
    {
        // affiche le fond du tuto
        if (m_CurrentTuto != null && m_CurrentTuto.DrawBackground())
        {
            // choix et dessin du fond d'ecran
            if (m_TexFond != null)
            {
                GUI.DrawTexture(m_RFond, m_TexFond);
            }
        }

    }


    //----------------------------------------------------
    public void OnGUI()
    {
        // si on affiche pas ne fait rien
        if (m_TutoIsOpened == false)
        {
            return;
        }

        // affiche le fond d'ecran si besoin
        OnGUIChoiceTuto();

        // affiche l'explication
        if (m_CurrentTuto != null)
        {
            OnGUICurrentTuto();
        }
    }

    //-----------------------------------------------------------------------
    public void kill()
    {
        // Drops references only. It neither ends the tutorial nor hides the buttons.
        m_CurrentTuto = null;
        m_ScRoot = null;
        m_TexButton = null;
        m_TexFond = null;
    }

}
