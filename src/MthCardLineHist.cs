/*
 * Runs a slide-out history panel for a card-line level. It keeps a static list of EqtTile entries:
 * first m_NbrEqtTileVide empty placeholders, then one tile per snapshot of the current equation
 * line. The tiles are drawn inside a scroll view only while the panel is OPEN. Update waits about
 * one second, adds the first real tile, and from then on runs mode, control, button and action
 * steps each frame. A pull-tab button moves the panel through the State values by changing the
 * shared EqtTile.m_HistDecalage offset. The constructor registers three buttons with ButtonMgr,
 * and Kill must unregister them; much of the state is static and outlives an instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class MthCardLineHist {

    #region MemberVar

    /// <summary>
    /// CLOSE is the resting state and PUSHING follows the pointer while the tab is dragged. OPEN
    /// shows the scroll view. OPENING is where ControlUpdate slides the panel back down until it
    /// reaches CLOSE.
    /// </summary>
    public enum State
    {
        OPEN,
        OPENING,
        CLOSE,
        PUSHING
    }

    
    /// <summary>
    /// The panel state is static, so it is shared by every instance; Kill puts it back to CLOSE.
    /// </summary>
    public static State             m_HistState = State.CLOSE;
    /// <summary>
    /// The mode sets which buttons are enabled during startup and how UpdateBtValidation greys the
    /// validation button. Nothing in this class assigns it.
    /// </summary>
    public static MthLevelPto.HistoryMode m_HistMode = MthLevelPto.HistoryMode.No;

    public static Texture2D         m_TxtEncircleEqt = null;

    /// <summary>
    /// Field initializers run before the constructor body, so these textures are already loaded
    /// when the constructor reads their sizes for the buttons.
    /// </summary>
    public Texture2D                m_TxtTiretteDown = Resources.Load("Images/Fx/btnVolet") as Texture2D;
    /// <summary>
    /// ButtonUpdate compares the tab's current texture with this one to decide whether the tab sits
    /// above or below the panel edge.
    /// </summary>
    public Texture2D                m_TxtTiretteUp = Resources.Load("Images/Fx/btnVolet2") as Texture2D;
    public Texture2D                m_TxtScratsh = Resources.Load("Images/CartesT/N_Bg") as Texture2D;

    public Texture2D                m_TxtBtValidation = Resources.Load("Images/Fx/histoInterface/valider") as Texture2D;
    public Texture2D                m_TxtBtValidationGrey = Resources.Load("Images/Fx/histoInterface/validerOff") as Texture2D;

    public Texture2D                m_TxtBtFinish = Resources.Load("Images/Fx/histoInterface/finishOn") as Texture2D;
    public Texture2D                m_TxtBtFinishGrey = Resources.Load("Images/Fx/histoInterface/finishOff") as Texture2D;



    public ScPlayBase               m_MyScene;
    public MthCardLineList          m_EqtList;
    
    
    /// <summary>
    /// m_ScrollHist is the position passed into GUI.BeginScrollView. m_ScrollMax stores the
    /// position that call returned, and ControlUpdate resyncs to it before applying new scroll
    /// input.
    /// </summary>
    public static Vector2 m_ScrollHist = Vector2.zero;
    public static Vector2 m_ScrollMax = Vector2.zero;


    // Mouse menager

    
    public static List<EqtTile>     m_LEqtTile;
        
    /// <summary>
    /// Tiles are queued here by ApplyUndo and removed only after OnGUI has finished iterating
    /// m_LEqtTile. Removing them during that foreach would invalidate the enumerator.
    /// </summary>
    public static List<EqtTile>     m_LTileToRemove;
    
    public static int               m_IndexToCheck = 11;
    
    /// <summary>
    /// This many placeholder tiles with a null equation are added by the constructor before any
    /// real entry.
    /// </summary>
    public static int               m_NbrEqtTileVide = 10;
    
    public static int               m_ActualCount = 0;
    
    public static bool              m_CheckLine = true;

    /// <summary>
    /// When false, ControlUpdate does nothing, so the tab neither animates nor follows the pointer.
    /// </summary>
    public static bool              m_UserControl = true;
    

    
    /// <summary>
    /// Created by the finish button; ActionUpdate runs it each frame and OnGUI draws it.
    /// </summary>
    public static ActionEncircleEq  m_ActEncircle = null;

    
    /// <summary>
    /// Drives the sine pulse of the validation button and is reset to zero whenever the button is
    /// greyed.
    /// </summary>
    public float                    m_ZoomTimerBtValidation = 0.0f;


    // CT

    public static Button            m_BtTirette;

    public Button                   m_BtValidation;

    public Button                   m_BtFinish;

    /// <summary>
    /// Only y is used: ButtonUpdate sets it to Screen.height minus the panel offset, and a drag
    /// release compares the pointer against it.
    /// </summary>
    public Rect                     m_ScratshArea;

    public static bool              m_ActuEqList = false;

    /// <summary>
    /// Set only when the end-of-level action reports a true result; it greys both the validation
    /// and finish buttons.
    /// </summary>
    public bool                     m_LevelEnded = false;
    /// <summary>
    /// Pointer-to-tab distance captured on press, subtracted during PUSHING so the panel follows
    /// the drag without jumping.
    /// </summary>
    public float                    HistYDecal = 0.0f;

    public static bool m_Activated = true;
    
    // Specialization

    public ActionEndLvlNoHelp       m_ActEndNoHelp;

    /// <summary>
    /// Exists only while the validation button is clickable in NextLineHighlighted mode. DoAction
    /// is called on it when the button greys or is pressed, and then it is cleared.
    /// </summary>
    public ActionBlockInput         m_ActBlkInput;
    
    // Internals

    public float                    m_Timer;

    /// <summary>
    /// Stays false until Update has waited past one second and added the first real tile.
    /// </summary>
    public bool                     m_Init;
    #endregion

    /// <summary>
    /// Takes the equation line list from the scene's level instance and reallocates the static tile
    /// lists. It then resets the panel offset to (550, 50), creates and registers the three
    /// buttons, and appends the placeholder tiles.
    /// </summary>
    public MthCardLineHist (ScPlayBase _Scene)
	{
        // The static texture is cleared here as well as in Kill, so no value from an earlier
        // instance survives.
        m_TxtEncircleEqt = null;
        m_MyScene = _Scene;
        m_EqtList = _Scene.m_LvlInstance.m_EqtLineList;

        // --- Mouse Menager ---

        m_LEqtTile = new List<EqtTile>();
        m_LTileToRemove = new List<EqtTile>();
        
        // Interface

        EqtTile.m_HistDecalage = new Vector2(550, 50);

        // Button

        m_BtTirette = new Button("BTTirette", new Vector2(EqtTile.m_HistDecalage.x, EqtTile.m_HistDecalage.y),
                                              new Vector2(m_TxtTiretteUp.width * 2, m_TxtTiretteUp.height), m_TxtTiretteDown, null, null);


        // Initial y is the screen bottom; ButtonUpdate overwrites y every frame once the history
        // is initialised.
        m_ScratshArea = new Rect((float)Screen.width / 2.0f, Screen.height, 100, 50);

        m_BtTirette.m_ReleaseTime = 0.1f;

        // From CLOSE a press starts a drag (PUSHING) and sets the scroll y to the full history
        // height, the far end of the content. From any other state it starts sliding the panel
        // closed.
        m_BtTirette.InputDown += delegate
        {
            if (m_HistState == State.CLOSE)
            {
                m_ScrollHist = new Vector2(1000, GetFullRect().height);
                m_HistState = State.PUSHING;
            }
            else m_HistState = State.OPENING;

            Vector2 mpos = MouseFingerAdv.InputPos();

            // The y is flipped by subtracting it from Screen.height, the same conversion the
            // PUSHING branch uses, so HistYDecal and the drag are measured on the same axis.
            mpos.y = Screen.height - MouseFingerAdv.InputPos().y;

            // ButtonUpdate builds m_Position from pixel values divided by Screen.height, so
            // multiplying by Screen.height turns the tab position back into pixels before taking
            // the difference.
            HistYDecal = mpos.y - (m_BtTirette.m_Position.y * Screen.height);  
        };

        m_BtValidation = new Button("BtValidationEqt", new Vector2(EqtTile.m_HistDecalage.x + 250, EqtTile.m_HistDecalage.y), new Vector2(m_TxtBtValidation.width, m_TxtBtValidation.height),
                                      m_TxtBtValidation, m_TxtBtValidationGrey, null);


        // Queues the action that adds the equation to the history. In the correction and
        // highlighted modes it also releases any input block and returns the level to Waiting.
        m_BtValidation.InputDown += delegate
        {
            m_MyScene.m_ActionMgr.Add(new ActionAddEqtToHist(this));

              if (m_HistMode == MthLevelPto.HistoryMode.NextLineCorrection || m_HistMode == MthLevelPto.HistoryMode.NextLineHighlighted)
              {
                  if (m_ActBlkInput != null)
                  {
                      m_ActBlkInput.DoAction();
                      m_ActBlkInput = null;
                  }

                  MthLevelInst.m_Instance.m_State = MthLevelInst.State.Waiting;
              }
        };

        // The greying, input-blocking and pulse logic for this button lives in UpdateBtValidation,
        // attached through this event.
        m_BtValidation.BTUpdate += UpdateBtValidation;

        m_BtFinish = new Button("BtFinishLvl", new Vector2(EqtTile.m_HistDecalage.x + 250, Screen.height - 100), new Vector2(m_TxtBtFinish.width, m_TxtBtFinish.height),
                                      m_TxtBtFinish, m_TxtBtFinishGrey, null);

        // Snapshots the current line as a new tile and starts the encircle action. ActionUpdate
        // then advances that action and may start the end-of-level check.
        m_BtFinish.InputDown += delegate
        {
            this.AddTile();
            m_ActEncircle = new ActionEncircleEq(this.m_EqtList.GetEqtLine());
        };

        // Adding button
        ButtonMgr.getSingleton().AddBouton(m_BtTirette);

        ButtonMgr.getSingleton().AddBouton(m_BtValidation);

        ButtonMgr.getSingleton().AddBouton(m_BtFinish);


        for (int i = 0; i < m_NbrEqtTileVide; i++)
        {
            m_LEqtTile.Add(new EqtTile(null));
        }

        #region Initialisation

        m_Timer = 0.0f;

        m_Init = false;
        m_IndexToCheck = 11;

        m_LevelEnded = false;

        if (m_HistMode == MthLevelPto.HistoryMode.NoHelp)
        {
        }

        #endregion
    }


    // Methodes

	#region Methodes

    public void AddTile()
    {
        // Each tile wraps the Clone() of the list's current line, cast to MthCardLine.
        EqtTile _Cell = new EqtTile((m_EqtList.GetEqtLine().Clone() as MthCardLine));
        m_LEqtTile.Add(_Cell);
    }

    public void RemoveTile()
    {
        // Needs at least one tile; on an empty list the index is -1 and List throws. The shared
        // EqtTile.m_EqtIndex decrement is what ApplyUndo later compares tile indices against.
        m_LEqtTile.Remove(m_LEqtTile[m_LEqtTile.Count - 1]);
        EqtTile.m_EqtIndex--;
    }
	#endregion




    // OnGUI

    #region OnGuiMethodes

    public void Update()
    {
        // Updating the tile array on callback

        if (m_Init)
        {
            // After startup this order holds each frame: control moves the panel offset first,
            // then ButtonUpdate places buttons from that offset, then actions run.
            ModeUpdate();
            ControlUpdate();
            ButtonUpdate();
            ActionUpdate();
        }
        else
        {
            // Startup delay: for roughly the first second only the button flags below are applied.
            m_Timer += Time.deltaTime;

            if (m_Timer > 1)
            {
                // The first real tile is the current line at that moment, marked as already
                // checked.
                AddTile();
                m_LEqtTile[m_LEqtTile.Count - 1].m_Checked = true;
                m_Init = true;
            }



            // These flags are reapplied every frame until startup ends, and later assignments win.
            // For example, a Game level in NoHelp mode ends with finish active, because the NoHelp
            // check runs after the Game check.
            if (ScInfoMgr.m_LevelType == ScInfoMgr.LevelType.Game)
            {
                m_BtFinish.m_Activated = false;
            }

			if(m_HistMode == MthLevelPto.HistoryMode.NoHelp)
			{
				m_BtFinish.m_Activated = true;
			}

            switch (m_HistMode)
            {
                case MthLevelPto.HistoryMode.NextLineAutomatic:
                    m_BtValidation.m_Activated = false;
                    m_BtFinish.m_Activated = false;
                    break;

                case MthLevelPto.HistoryMode.NextLineCorrection:
                    m_BtFinish.m_Activated = false;
                    break;

                case MthLevelPto.HistoryMode.NextLineHighlighted:
                    m_BtFinish.m_Activated = false;
                    break;

                case MthLevelPto.HistoryMode.NextLineNoCorrection:
                    m_BtFinish.m_Activated = true;
                    break;

                case MthLevelPto.HistoryMode.NoHelp:
                    break;
            }
        }
    }


    void UpdateBtValidation()
    {
        // Does nothing before startup ends. NextLineAutomatic and NextLineCorrection leave the
        // greyed flag untouched here.
        if (m_Init)
        {
            VfVerifMg _VfMg = new VfVerifMg();
            bool _IsValdable = false;

            switch(m_HistMode)
            {
                case MthLevelPto.HistoryMode.NextLineAutomatic:
                    break;

                case MthLevelPto.HistoryMode.NextLineCorrection:
                    m_CheckLine = true;
                    break;

                case MthLevelPto.HistoryMode.NextLineHighlighted:

                    // The display manager is switched off every frame while this mode is active.
                    MthLevelInst.m_Instance.ActivateDplMgr(false);

                    // Getting the istance of the last tile
                    if (!m_EqtList.GetEqtLine().IsMoving() && !VfFunc.IsAnyHoleCArd(m_EqtList.GetEqtLine()))
                    {
                        // Compares the line before last with the current one, so the list must
                        // hold at least two lines. The check only runs while the current line is
                        // not moving and has no hole card.
                        MthCardLine _OldEq = (m_EqtList.m_LEqtLine[(m_EqtList.m_LEqtLine.Count - 2)].Clone() as MthCardLine);
                        MthCardLine _NewEq = (m_EqtList.GetEqtLine().Clone() as MthCardLine);

                        // Verification
                        if (_VfMg.ProcessVerif(_OldEq, _NewEq) == MthCardBase.ComparedAbsoluteValue.SameSign)
                        {
                            _IsValdable = true;
                        }

                        // Not touching the cell avoid verification processing
                        if (m_LEqtTile[m_LEqtTile.Count - 1].m_Eqt.IsIdentic(m_EqtList.GetEqtLine()))
                        {
                            _IsValdable = false;
                        }

                        // Greying
                        m_BtValidation.m_Greyed = (m_HistState != State.CLOSE) || m_LevelEnded || !_IsValdable;

                        // Input Blocking
                        if (!m_BtValidation.m_Greyed && m_ActBlkInput == null)
                        {
                            // Becoming clickable blocks other input and marks the level as running
                            // an action, so the player must validate before continuing.
                            m_ActBlkInput = new ActionBlockInput("BtValidation");
                            MthLevelInst.m_Instance.m_State = MthLevelInst.State.ActionRunning;
                        }

                        // Input Unblocking
                        if (m_BtValidation.m_Greyed && m_ActBlkInput != null)
                        {
                            // If the button greys again, the block is released and the level goes
                            // back to Waiting.
                            m_ActBlkInput.DoAction();
                            m_ActBlkInput = null;
                            MthLevelInst.m_Instance.m_State = MthLevelInst.State.Waiting;
                        }



                    }

                    // Btn Bounvind
                    if (!m_BtValidation.m_Greyed)
                    {
                        // Adding sin(t*10)*0.05 each frame makes the scale swing around its
                        // starting value with a period of about 0.63 s.
                        m_ZoomTimerBtValidation += Time.deltaTime;

                        m_BtValidation.m_Scale.x += Mathf.Sin(m_ZoomTimerBtValidation * 10.0f) * 0.05f;
                        m_BtValidation.m_Scale.y = m_BtValidation.m_Scale.x;
                    }
                    else
                    {
                        // Resetting both the scale and the timer means the next pulse starts from
                        // normal size.
                        m_BtValidation.m_Scale.x = m_BtValidation.m_Scale.y = 1.0f;
                        m_ZoomTimerBtValidation = 0.0f;
                    }



                    break;

                case MthLevelPto.HistoryMode.NextLineNoCorrection:
                case MthLevelPto.HistoryMode.NoHelp:
                    // In these modes the only condition is that the current line holds no hole
                    // card.
                    m_BtValidation.m_Greyed = VfFunc.IsAnyHoleCArd(m_EqtList.GetEqtLine());
                    break;
            }
        }
    }
    #region specialMethod

    void ModeUpdate()
    {
        switch(m_HistMode)
        {
            case MthLevelPto.HistoryMode.NextLineAutomatic:
                break;

            case MthLevelPto.HistoryMode.NextLineCorrection:
                break;

            case MthLevelPto.HistoryMode.NextLineHighlighted:
                break;

            case MthLevelPto.HistoryMode.NextLineNoCorrection:
                break;

            case MthLevelPto.HistoryMode.NoHelp:



                break;

        }

    }




    void ControlUpdate()
    {
        // Si l'scratsh bouge  et si le button tirette n'a pas été activé
        if (m_UserControl)
        {
            // OPENING moves the offset down by 3*y*dt per frame, an exponential approach. For
            // example, y = 300 with dt = 0.02 gives 300 - 18 = 282. At 50 or below it snaps to 50
            // and closes.
            if (m_HistState == State.OPENING && !m_BtTirette.m_HasBeenClicked)
            {
                if (EqtTile.m_HistDecalage.y > 50)
                {
                    EqtTile.m_HistDecalage.y -= 3.0f * EqtTile.m_HistDecalage.y * Time.deltaTime;
                }
                else
                {
                    EqtTile.m_HistDecalage.y = 50;
                    m_HistState = State.CLOSE;
                    m_BtTirette.m_Texture = m_TxtTiretteDown;
                }
            }
            else if (m_HistState == State.OPEN)
            {
                // Recupération de la valeur du slide dans l'historique
                if (MouseFinger.m_IsMultiTouch)
                {
                    // Touch devices scroll by the slide gesture; otherwise the mouse wheel is
                    // used.
                    float slide = MouseFingerAdv.getSlideValue();

                    if (slide != 0)
                    {
                        if (m_ScrollHist.y < 0)
                        {
                            m_ScrollHist.y = 0;
                        }

                        // The stored scroll is replaced by the value the scroll view returned last
                        // frame, which includes scrollbar drags, before the new delta is applied.
                        if (m_ScrollHist.y != m_ScrollMax.y)
                        {
                            m_ScrollHist.y = m_ScrollMax.y;
                        }

                        m_ScrollHist.y -= slide;
                    }
                }
                else if (Input.GetAxis("Mouse ScrollWheel") != 0)
                {
                    if (m_ScrollHist.y < 0)
                    {
                        m_ScrollHist.y = 0;
                    }

                    if (m_ScrollHist.y != m_ScrollMax.y)
                    {
                        m_ScrollHist.y = m_ScrollMax.y;
                    }

                    // The wheel axis is scaled by 100, and a positive value moves the view toward
                    // the top.
                    m_ScrollHist.y -= (Input.GetAxis("Mouse ScrollWheel") * 100);
                }
            }
            // If the scratsh is being push
            else if (m_HistState == State.PUSHING)
            {
               

                Vector2 mpos = MouseFingerAdv.InputPos();

                mpos.y = Screen.height - MouseFingerAdv.InputPos().y;

                // The panel edge follows the pointer minus the grab offset and is capped at
                // IpadScreen.y - 300.
                EqtTile.m_HistDecalage.y = mpos.y - HistYDecal;

                if (EqtTile.m_HistDecalage.y > GUIUtil.IpadScreen.y - 300)
                    EqtTile.m_HistDecalage.y = GUIUtil.IpadScreen.y - 300;

                if (MouseFingerAdv.InputButtonUp())
                {
                    // On release the threshold is Screen.height minus the offset. With a 768-pixel
                    // screen and an offset of 200 it is 568, so a pointer y of 500 starts closing
                    // and 600 leaves the panel OPEN.
                    if (mpos.y < m_ScratshArea.y)
                    {
                        m_HistState = State.OPENING;
                        m_BtTirette.m_Texture = m_TxtTiretteUp;
                    }
                    else 
                    {
                        m_HistState = State.OPEN;
                        m_BtTirette.m_Texture = m_TxtTiretteUp;
                    }
                }
            }
        }
    }

    void ButtonUpdate()
    {
        // Finish is clickable only once MthLevelFunc.IsWon is true, the panel is closed and the
        // level has not ended.
        m_BtFinish.m_Greyed = !MthLevelFunc.IsWon() || (m_HistState != State.CLOSE) || m_LevelEnded;

        if (m_HistMode != MthLevelPto.HistoryMode.NextLineAutomatic)
        {
            // Outside automatic mode, validation is shown and enabled only while the panel is
            // closed. Automatic mode keeps the deactivation set during startup.
            m_BtValidation.m_Activated = (m_HistState == State.CLOSE);
            m_BtValidation.m_Visible = (m_HistState == State.CLOSE);
        }
        
        m_ScratshArea.y = Screen.height - EqtTile.m_HistDecalage.y;

        // With the up texture the tab sits half its height above offset + 50, otherwise half its
        // height below.
        if (m_BtTirette.m_Texture == m_TxtTiretteUp)
        {
            m_BtTirette.m_Position = GUIUtil.AdaptToScreen(new Vector2((EqtTile.m_HistDecalage.x) / Screen.width,
                                                                      (EqtTile.m_HistDecalage.y + 50 - (m_TxtTiretteDown.height / 2.0f)) / Screen.height));
        }
        else
        {
            m_BtTirette.m_Position = GUIUtil.AdaptToScreen(new Vector2((EqtTile.m_HistDecalage.x) / Screen.width,
                                                                      (EqtTile.m_HistDecalage.y + 50 + (m_TxtTiretteDown.height / 2.0f)) / Screen.height));
        }



        // Validation and finish use fixed fractional positions that are reapplied every frame.
        m_BtValidation.m_Position.x = 0.85f;
        m_BtValidation.m_Position.y = 0.17f;

        m_BtFinish.m_Position.x = 0.85f;
        m_BtFinish.m_Position.y = 0.8f;


        // Finish moves with the panel once the offset passes 150; for example, an offset of 300
        // gives an inset of 150.
        if (EqtTile.m_HistDecalage.y > 150)
        {
            m_BtFinish.m_BtPixelInset.y = EqtTile.m_HistDecalage.y - 150;
        }
        else m_BtFinish.m_BtPixelInset.y = 0;
    }

    void ActionUpdate()
    {
        if (m_ActEncircle != null)
        {
            m_ActEncircle.DoAction();

            // When the encircle action stops, one end-of-level action is started, unless one is
            // already running or the level is over.
            if (!m_ActEncircle.m_DoAction && m_ActEndNoHelp == null && !m_LevelEnded)
            {
                 m_ActEndNoHelp = new ActionEndLvlNoHelp();
            }
        }

        if (m_ActEndNoHelp != null)
        {
            m_ActEndNoHelp.DoAction();

            if (m_ActEndNoHelp.m_Ended)
            {
                // A false result drops the encircle action, so no new end action starts until
                // finish creates another; a true result ends the level.
                if (!m_ActEndNoHelp.m_EqtFinalResult)
                {
                    m_ActEncircle = null;
                }
                else m_LevelEnded = true;

                m_ActEndNoHelp = null;
            }
        }
    }
    #endregion

    public static Rect GetVisibleRect()
    {
        // Built from the newest tile's rectangle and stretched upward by the panel offset; the
        // tile list must not be empty.
        Rect _Dest = m_LEqtTile[(m_LEqtTile.Count - 1)].GetVisibleRect();

        _Dest.height += EqtTile.m_HistDecalage.y;
        _Dest.width = Screen.width + 200;
        _Dest.y -= EqtTile.m_HistDecalage.y;
        _Dest.x = 0.0f;

        return _Dest;
    }

    public static Rect GetFullRect()
    {
        Rect _Dest = m_LEqtTile[0].GetVisibleRect();
        Rect _DestPos = m_LEqtTile[(m_LEqtTile.Count - 1)].GetVisibleRect();

        // Height is the straight-line distance between the first and last tile corners plus the
        // first tile's height. For example, a first tile at (0,100) 40 high and a last tile at
        // (0,500) give 440.
        return new Rect(0.0f, 0.0f, 0.0f, 0.0f)
        {
            x = 0.0f,
            y = _Dest.y,
            height = (Vector2.Distance(new Vector2(_DestPos.x, _DestPos.y), new Vector2(_Dest.x, _Dest.y)) + _Dest.height),
            width = Screen.width + 150
        };
    }

    public void OnGUI()
    {
        // Drawing the actual historic

        if (m_HistState == State.OPEN)
        {
            // The scroll view wraps the tiles only when OPEN, and the matching EndScrollView below
            // is guarded by the same check. In every other state the tiles are drawn directly.
            m_ScrollMax = GUI.BeginScrollView(GUIUtil.AdaptToScreenR(GetVisibleRect()), m_ScrollHist, GUIUtil.AdaptToScreenR(GetFullRect()), false, true);
        }

        foreach(EqtTile _Cell in m_LEqtTile)
        {
            _Cell.Draw();
        }

        if (m_HistState == State.OPEN)
        {
            GUI.EndScrollView();
        }


        // Rmoving the cell if there's a modification
        foreach(EqtTile _Tile in m_LTileToRemove)
        {
            _Tile.Kill();
            m_LEqtTile.Remove(_Tile);
        }

        m_LTileToRemove.Clear();

        if (m_ActEncircle != null)
        {
            m_ActEncircle.OnGUI();
        }
    }
    #endregion

    public static void ApplyUndo()
    {
        // Queues every tile whose m_MyIndex is at least EqtTile.m_EqtIndex. For example, an index
        // of 5 queues tiles 5 and above; they are removed at the end of the next OnGUI.
        for (int i = 0; i < m_LEqtTile.Count; i++)
        {
            if (m_LEqtTile[i].m_MyIndex > EqtTile.m_EqtIndex - 1)
            {
                m_LTileToRemove.Add(m_LEqtTile[i]);
            }
        }
    }


    /// <summary>
    /// Restores the shared offset, state and flags and unregisters the three buttons. Running
    /// actions are stopped by clearing m_DoAction before their references are dropped. m_HistMode
    /// and the tile lists are left as they are; the next constructor reallocates the lists.
    /// </summary>
    public void Kill()
    {
        EqtTile.m_HistDecalage = new Vector2(550, 50);

        m_HistState = State.CLOSE;
        m_TxtEncircleEqt = null;

        m_UserControl = true;
        m_IndexToCheck = 11;

        ButtonMgr.getSingleton().RemoveBt(m_BtFinish);
        ButtonMgr.getSingleton().RemoveBt(m_BtTirette);
        ButtonMgr.getSingleton().RemoveBt(m_BtValidation);
        
        if (m_ActEndNoHelp != null) m_ActEndNoHelp.m_DoAction = false;
        if (m_ActEncircle != null) m_ActEncircle.m_DoAction = false;
        m_ActEndNoHelp = null;
        m_ActEncircle = null;
    }
}
