/*
 * Serves as the base for scene scripts: shared back and options buttons, scene switching with a
 * fade, and the per-frame guard that subclasses call. Awake goes through ScAwake to load the
 * options texture and compute its rect, and OnDisable calls the Kill hook. Escape or the Back
 * button leads to OnButtonBackClicked and then LoadLevel. LoadLevel sets the leaving flag, fades
 * through one static fader object that survives scene loads, and polls until the fade ends before
 * loading. Buttons live in the ButtonMgr singleton keyed by name, so a second create call with the
 * same name adds nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

// Root Script of All Scenes
public class ScBase : MonoBehaviour
{
    protected Logger m_Logger = null;
    /// <summary>
    /// Once set, it blocks further back handling and GUI drawing; nothing in this class clears it
    /// except ScAwake.
    /// </summary>
    protected bool _LeavingScene = false;
    
    // btn layout
    public Button m_BtReplayLevel;
    public Button m_BtUndoMove;
    public Button m_BtBack;
    public Button m_BtOptions;

    protected Texture2D m_TexBackButtonUp;
    protected Texture2D m_TexBackButtonDown;

    public Texture2D m_TexReplayButtonUp;
    public Texture2D m_TexReplayButtonDown;
    public Texture2D m_TexUndoButtonUp;
    public Texture2D m_TexUndoButtonDown;
    public Texture2D m_TexHintButton;
    public Texture2D m_TexReportBugButton;
    public Texture2D m_TexOptionButtonUp;
    public Texture2D m_TexOptionButtonDown;

    public Rect m_RButtonReplay;
    public Rect m_RButtonUndo;
    public Rect m_RButtonOption;
    public Rect m_RButtonHint;

    protected Color m_Color = Color.white;

    /// <summary>
    /// Static, so every scene shares it. It is used only when non-empty and
    /// BackButtonReturnsWhereItBelongs is overridden to return true.
    /// </summary>
    static protected string m_SceneToLoadBackOnReturn = string.Empty;
    private string m_SceneToLoadBack = null;

    
    /// <summary>
    /// Shared by all scenes and marked DontDestroyOnLoad when created, so one fader carries the
    /// fade across scene changes.
    /// </summary>
    static GameObject fader = null;
    static FadeInOutTexture fadeInOutTexture = null;

    
    protected ScBase()
    {
        // GetType gives the concrete subclass, so each scene logs under its own type.
        m_Logger = LogManager.getLogger(GetType(), Level.Error);
    }

    virtual public void Awake()
    {
        ScAwake();
    }

    virtual public void Kill()
    {

    }

    // Call from Unity3d
    void OnDisable()
    {
        Kill();
    }

    public virtual void ScAwake()
    {
        _LeavingScene = false;

        m_TexOptionButtonUp = (Texture2D)Resources.Load("Images/IntroDB2/btnOptions");
        m_TexOptionButtonDown = (Texture2D)Resources.Load("Images/IntroDB2/btnOptions");

        // Places the options rect 15 units from the left and 15 above the bottom of the reference
        // screen, then scales it to the real screen.
        m_RButtonOption = GUIUtil.AdaptToScreenR(new Rect(15, GUIUtil.IpadScreen.y - m_TexOptionButtonUp.height - 15,
                                                          m_TexOptionButtonUp.width,
                                                          m_TexOptionButtonUp.height));
    }

    static protected GameObject FindAndAdaptToScreenR(string _GOName)
    {
        GameObject go = GameObject.Find(_GOName);
        if (go != null)
        {
            GUITexture gt = go.guiTexture;
            if (gt != null)
            {
                gt.pixelInset = GUIUtil.AdaptToScreenR(gt.pixelInset);
            }
        }

        return go;
    }

    virtual protected void OnButtonBackClicked()
    {
        if (LeavingScene())
        {
            return;
        }

        m_Color = Color.black;
        // In this class the override hook returns false, so the scene stored by CreateScBackButton
        // is used.
        if (m_SceneToLoadBackOnReturn != string.Empty && BackButtonReturnsWhereItBelongs())
        {
            LoadLevel(m_SceneToLoadBackOnReturn, true);
        }
        else
        {
            LoadLevel(m_SceneToLoadBack, true);
        }

        PlayClickButtonSound();
    }

    protected void CreateScBackButton(string _SceneToLoad)
    {
        m_TexBackButtonUp = (Texture2D)Resources.Load("Images/HUD/MenuBtnU");
        m_TexBackButtonDown = (Texture2D)Resources.Load("Images/HUD/MenuBtnD");

        int width = m_TexBackButtonUp.width;
        int height = m_TexBackButtonUp.height;

        // Scale up backbutton for small screens
        if (PrefMgr.m_Screen == PrefMgr.Screen.Small)
        {
			// On small screens the back button is enlarged by half, for example an 80-pixel
			// texture becomes 120.
			width = (int)(width*1.5);
			height = (int)(height*1.5);
        }

        // The target is stored even when a "Back" button already exists and no new one is
        // registered.
        m_SceneToLoadBack = _SceneToLoad;
        if (ButtonMgr.getSingleton().GetBt("Back") == null)
        {
            Vector2 screenPosition = new Vector2(0, 0);
            Vector2 sizeButt = new Vector2(width, height);
            m_BtBack = new Button("Back", screenPosition, sizeButt, m_TexBackButtonUp, null, m_TexBackButtonDown);
            m_BtBack.m_BtPixelInset = new Vector2(sizeButt.x / 2, sizeButt.y / 2);
            m_BtBack.InputUp += new Button.BtEvent(this.OnButtonBackClicked);
            ButtonMgr.getSingleton().AddBouton(m_BtBack);
        }
    }

    protected void CreateOptionsButton()
    {
        // DB2 ui button
        if (ButtonMgr.getSingleton().GetBt("Options") == null)
        {
            Vector2 screenPos = new Vector2(0, 1);
            Vector2 size = new Vector2(m_TexOptionButtonUp.width, m_TexOptionButtonUp.height);
            m_BtOptions = new Button("Options", screenPos, size, m_TexOptionButtonUp, null, m_TexOptionButtonDown);
            m_BtOptions.m_BtPixelInset = new Vector2(size.x / 2 + 15, -size.y / 2 - 15);
            m_BtOptions.InputUp += new Button.BtEvent(this.OnOptionBtnClicked);
            ButtonMgr.getSingleton().AddBouton(m_BtOptions);
        }
    }

	public void DrawHintButton()
	{
		if(m_TexHintButton != null)
		{
			GUI.DrawTexture(m_RButtonHint, m_TexHintButton);
		}
	}

    virtual protected void OnOptionBtnClicked()
    {
        PlayClickButtonSound();
        LoadLevel("ScOption", true);
    }

    protected bool IsUserTriggersBack()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }

    virtual protected bool BackButtonReturnsWhereItBelongs()
    {
        return false;
    }

    /// <summary>
    /// Returns true when the frame should be treated as consumed: either the scene is already
    /// leaving, or Escape was pressed and back navigation started.
    /// </summary>
    virtual protected bool HandleOnScBackButton()
    {
        if (LeavingScene())
        {
            return true;
        }

        if (IsUserTriggersBack())
        {
            OnButtonBackClicked();
            return true;
        }

        return false;
    }

    static public void PlayClickButtonSound()
    {
        GOMusicMgr.PlayClip2D("Sons/SndEff_click_sound", 1.0f);
    }

    public bool LeavingScene()
    {
        return _LeavingScene;
    }

	public static void SetDefaultFadeTexture()
	{
		// Does nothing until the first fading LoadLevel has created the fader.
		if(fader != null) {
			fader.GetComponent<FadeInOutTexture>().SetDefaultTexture();
		}
	}

    protected void LoadLevel(string level, bool _DoFading = true, bool _FastFading = false, Texture2D _FadeTex = null)
    {
        // A second request while leaving only logs a warning and still goes ahead.
        if (LeavingScene())
        {
            Debug.LogWarning(string.Format("Trying to load level {0} while leaving scene", level));
        }
        _LeavingScene = true;

        if (_DoFading)
        {
            // The fader is created lazily on the first faded load and reused afterward.
            if (fader == null)
            {
                fader = new GameObject("FaderGO");
                fadeInOutTexture = (FadeInOutTexture)fader.AddComponent("FadeInOutTexture");
                fadeInOutTexture.SetDefaultTexture();

                DontDestroyOnLoad(fader);
            }

            fadeInOutTexture.SetFastFading(_FastFading);

            if (_FadeTex != null)
            {
                fadeInOutTexture.SetTexture(_FadeTex);
            }

            // FadeOut clears all ButtonMgr buttons and its cache, so no button reacts during the
            // fade.
            FadeOut();

            try
            {
                StartCoroutine(LoadLevelAfterFading(level));
            }
            catch (Exception e)
            {
				Debug.Log("exception : " + e.ToString());
                m_Logger.Error("Failure to load level: {0}", level, e);
            }
        }
        else
        {
            DoLoadLevel(level);
        }
    }

    bool IsFadeCompleted()
    {
        try
        {
            if (fader == null)
            {
                m_Logger.Error("Null fader");
            }
            if (fadeInOutTexture == null)
            {
                m_Logger.Error("Null fadeInOutTexture");
            }

            // If this throws, for example because no fade has been set up, it logs and returns
            // false, and the polling coroutine keeps waiting.
            return fadeInOutTexture.IsFadeCompleted();
        }
        catch (Exception e)
        {
            m_Logger.Error("Failure to load level: {0}", e);
            return false;
        }
    }
    
    IEnumerator LoadLevelAfterFading(string level)
    {
        // Checks every 0.05 seconds, so the load starts up to that long after the fade ends.
        while (!IsFadeCompleted())
        {
            yield return new WaitForSeconds(0.05f);
        }

        DoLoadLevel(level);
    }

    void DoLoadLevel(string level)
    {
        m_Logger.Debug("Loading scene: {0}", level);
        Application.LoadLevel(level);
    }
    

    public void FadeOut()
    {
        ButtonMgr.getSingleton().ClearAllBt();
        ButtonMgr.getSingleton().ClearCache();
        fadeInOutTexture.FadeOut();
    }

    /// <summary>
    /// Marks the scene as leaving but does no fading and does not clear buttons.
    /// </summary>
    protected AsyncOperation LoadLevelAsync(string level)
    {
        _LeavingScene = true;
        return Application.LoadLevelAsync(level);
    }

    protected bool DoUpdate()
    {
        // The button manager updates before the leaving check, so it still runs while a scene is
        // leaving.
        ButtonMgr.getSingleton().Update();

        // Handle Escape Button and Back
        if (LeavingScene())
        {
            return true;
        }

        if (HandleOnScBackButton())
        {
            return true;
        }

        // specific scene update
        return false;
    }

    // Call from Unity3d
    virtual protected void OnGUI()
    {
        if (LeavingScene())
        {
            return;
        }
    }
}
