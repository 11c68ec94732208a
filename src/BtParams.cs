/*
 * Builds a settings button for the level editor that opens a panel of toggles and preset
 * selectors, most of them bound to a flag on MthLevelInst.m_Instance.m_Pto and mirrored into
 * ScPlayEditor2.m_LvlPtoEdition. The constructor loads the button art, registers with ButtonMgr
 * and computes the panel rectangle before InitParam creates the child buttons, stacks them inside
 * that panel and hides them. Clicked flips m_Open, swaps the icon and shows or hides the children.
 * While the panel is open, UpdateBtParams blocks other input every frame, forwards Update to each
 * child and closes the panel on a press outside it. Draw paints the panel and the children only
 * while it is open.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BtParams : Button
{
    /// <summary>
    /// True while the panel is shown. Clicked is the only place that changes it, and both a press
    /// on the main button and a press outside the panel go through Clicked.
    /// </summary>
    public bool m_Open;
    public Texture2D m_PanneauTxt;
    public Vector2 m_PanneauPos;
    /// <summary>
    /// Panel rectangle in screen pixels. It is used to draw the background and to tell presses
    /// inside the panel from presses outside it.
    /// </summary>
    public Rect m_PanneauRect;
    Texture2D m_CloseTxt;
    Texture2D m_OpenTxt;
    /// <summary>
    /// Child buttons in the order they are stacked in the panel. This class updates them from
    /// UpdateBtParams and draws them from Draw.
    /// </summary>
    public List<Button> m_LBtParam;
    public BtToggle m_BtShowEqual;
    public BtToggle m_BtGuidance;
    public BtToggle m_BtInline;
    public BtToggle m_BtFxShowChains;
    public BtToggle m_BtFxDrawBox;
    public BtToggle m_BtFxDrawXParticles;
    public BtToggle m_BtFxRadar;
    public BtToggle m_BtCarHole;
    public BtToggle m_BtOneCardInDeck;
    public BtToggle m_BtLeftSideOnly;
    public BtToggle m_BtFxCrack;
    public BtToggle m_BtSoundCrack;
    public BtToggle m_BtDisplayHorizontaly;
    public BtToggle m_BtShowStarYum;
    public BtToggle m_BtShowStarNbCoup;
    BtPresetValue m_BtHistoryMode;

    BtPresetValue m_BtPreferedCardType;

    public BtParams()
    {
        m_BtName = "BtParams";
        InputDown += Clicked;      
        BTUpdate += UpdateBtParams;
        m_CloseTxt = Resources.Load("Images/Editor/btnParametres") as Texture2D;
        m_OpenTxt = Resources.Load("Images/Editor/btnParametresHOVER") as Texture2D;
        // The icon asset must load, because its width and height give the button size and also
        // offset the panel below.
        m_Texture = m_CloseTxt;
        m_GreyedTexture = Resources.Load("Images/Editor/btnParametresHOVER") as Texture2D;
        m_Greyed = false;
        m_Size.x = m_Texture.width;
        m_Size.y = m_Texture.height;
        m_Position = new Vector2(0.05f, 1f);
        m_BtPixelInset = Vector2.zero;
        // The inset comes from the icon size; for example, a 64x64 icon gives an inset of (128,
        // -64).
        m_BtPixelInset.x += m_Texture.width * 2;
        m_BtPixelInset.y -= m_Texture.height;
        ButtonMgr.getSingleton().AddBouton(this);

        float panneauHeight = 680;

        m_PanneauTxt = Resources.Load("Images/Editor/fondParametres") as Texture2D;
        // Example with a 1000x800 screen, m_AdaptToScreen 1 and a 60-pixel-high icon: x = 50 + 20
        // = 70 and y = 800 - (680 + 60) - 10 = 50, so the panel is 243x680 at (70, 50).
        m_PanneauPos = new Vector2(m_Position.x * Screen.width, m_Position.y * Screen.height - (panneauHeight + m_Texture.height)*ScPlayEditor2.m_AdaptToScreen);
        m_PanneauPos.y -= 10 * ScPlayEditor2.m_AdaptToScreen;
        m_PanneauPos.x += 20 * ScPlayEditor2.m_AdaptToScreen;
        m_PanneauRect = new Rect(m_PanneauPos.x, m_PanneauPos.y, 243 * ScPlayEditor2.m_AdaptToScreen, panneauHeight * ScPlayEditor2.m_AdaptToScreen);

        // InitParam must run after m_PanneauPos is set, because it anchors every child button at
        // the panel's origin.
        InitParam();
    }

    public void InitParam()
    {
        m_LBtParam = new List<Button>();

        // ShowEqual is a global flag on MthCardLineList and is not stored in either level object.
        m_BtShowEqual = new BtToggle("Show =", MthCardLineList.m_ShowEqual);
        m_BtShowEqual.InputDown += () =>
        {
            MthCardLineList.m_ShowEqual = !MthCardLineList.m_ShowEqual;
        };
        m_BtShowEqual.setFontSize(2);
        m_LBtParam.Add(m_BtShowEqual);

        // Guidance reads its starting state from the edition copy. Its handler flips the live
        // level's flag and then copies the result back, which keeps the two equal.
        m_BtGuidance = new BtToggle("Guidance", ScPlayEditor2.m_LvlPtoEdition.m_Guidance);
        m_BtGuidance.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_Guidance = !MthLevelInst.m_Instance.m_Pto.m_Guidance;
            ScPlayEditor2.m_LvlPtoEdition.m_Guidance = MthLevelInst.m_Instance.m_Pto.m_Guidance;
        };
        m_BtGuidance.setFontSize(2);
        m_LBtParam.Add(m_BtGuidance);

        m_BtInline = new BtToggle("Inline", ScPlayEditor2.m_LvlPtoEdition.m_FormatInLine);
        m_BtInline.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_FormatInLine = !MthLevelInst.m_Instance.m_Pto.m_FormatInLine;
            MthLevelInst.m_Instance.m_Board.m_IsInLine = MthLevelInst.m_Instance.m_Pto.m_FormatInLine;
            // The board takes the new inline format and is resized at once, so the layout changes
            // without a reload.
            MthLevelInst.m_Instance.m_Board.SetBoardSize(MthLevelInst.m_Instance.m_Board.m_IsInLine, 20);

            ScPlayEditor2.m_LvlPtoEdition.m_FormatInLine = MthLevelInst.m_Instance.m_Pto.m_FormatInLine;
        };
        m_BtInline.setFontSize(2);
        m_LBtParam.Add(m_BtInline);

        // This toggle and the ones after it follow one pattern: flip the live level's flag, then
        // copy it into the edition copy so both match.
        m_BtFxDrawBox = new BtToggle("FxDrawBox", MthLevelInst.m_Instance.m_Pto.m_FxDrawBox);
        m_BtFxDrawBox.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_FxDrawBox = !MthLevelInst.m_Instance.m_Pto.m_FxDrawBox;
            ScPlayEditor2.m_LvlPtoEdition.m_FxDrawBox = MthLevelInst.m_Instance.m_Pto.m_FxDrawBox;

        };
        m_BtFxDrawBox.setFontSize(2);
        m_LBtParam.Add(m_BtFxDrawBox);


        m_BtFxDrawXParticles = new BtToggle("FxDrawXParticles", MthLevelInst.m_Instance.m_Pto.m_FxDrawXParticles);
        m_BtFxDrawXParticles.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_FxDrawXParticles = !MthLevelInst.m_Instance.m_Pto.m_FxDrawXParticles;
            ScPlayEditor2.m_LvlPtoEdition.m_FxDrawXParticles = MthLevelInst.m_Instance.m_Pto.m_FxDrawXParticles;

        };
        m_BtFxDrawXParticles.setFontSize(2);
        m_LBtParam.Add(m_BtFxDrawXParticles);

        m_BtFxRadar = new BtToggle("FxRadar", MthLevelInst.m_Instance.m_Pto.m_FxRadar);
        m_BtFxRadar.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_FxRadar = !MthLevelInst.m_Instance.m_Pto.m_FxRadar;
            ScPlayEditor2.m_LvlPtoEdition.m_FxRadar = MthLevelInst.m_Instance.m_Pto.m_FxRadar;
        };
        m_BtFxRadar.setFontSize(2);
        m_LBtParam.Add(m_BtFxRadar);

        m_BtFxShowChains = new BtToggle("FxShowChains", MthLevelInst.m_Instance.m_Pto.m_FxShowChains);
        m_BtFxShowChains.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_FxShowChains = !MthLevelInst.m_Instance.m_Pto.m_FxShowChains;
            ScPlayEditor2.m_LvlPtoEdition.m_FxShowChains = MthLevelInst.m_Instance.m_Pto.m_FxShowChains;

        };
        m_BtFxShowChains.setFontSize(2);
        m_LBtParam.Add(m_BtFxShowChains);

        m_BtFxCrack = new BtToggle("FxCrack", MthLevelInst.m_Instance.m_Pto.m_FxCrack);
        m_BtFxCrack.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_FxCrack = !MthLevelInst.m_Instance.m_Pto.m_FxCrack;
            ScPlayEditor2.m_LvlPtoEdition.m_FxCrack = MthLevelInst.m_Instance.m_Pto.m_FxCrack;
        };
        m_BtFxCrack.setFontSize(2);
        m_LBtParam.Add(m_BtFxCrack);

        m_BtSoundCrack = new BtToggle("SoundCrack", MthLevelInst.m_Instance.m_Pto.m_SoundCrack);
        m_BtSoundCrack.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_SoundCrack = !MthLevelInst.m_Instance.m_Pto.m_SoundCrack;
            ScPlayEditor2.m_LvlPtoEdition.m_SoundCrack = MthLevelInst.m_Instance.m_Pto.m_SoundCrack;

        };
        m_BtSoundCrack.setFontSize(2);
        m_LBtParam.Add(m_BtSoundCrack);


        m_BtCarHole = new BtToggle("CardHole", MthLevelInst.m_Instance.m_Pto.m_CardHoleMode);
        m_BtCarHole.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_CardHoleMode = !MthLevelInst.m_Instance.m_Pto.m_CardHoleMode;
            ScPlayEditor2.m_LvlPtoEdition.m_CardHoleMode = MthLevelInst.m_Instance.m_Pto.m_CardHoleMode;
        };
        m_BtCarHole.setFontSize(2);
        m_LBtParam.Add(m_BtCarHole);


        m_BtOneCardInDeck = new BtToggle("OneCardInDeck", MthLevelInst.m_Instance.m_Pto.m_OneCardInDeck);
        m_BtOneCardInDeck.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_OneCardInDeck = !MthLevelInst.m_Instance.m_Pto.m_OneCardInDeck;
            ScPlayEditor2.m_LvlPtoEdition.m_OneCardInDeck = MthLevelInst.m_Instance.m_Pto.m_OneCardInDeck;
        };
        m_BtOneCardInDeck.setFontSize(2);
        m_LBtParam.Add(m_BtOneCardInDeck);

        m_BtLeftSideOnly = new BtToggle("LeftSideOnly", MthLevelInst.m_Instance.m_Pto.m_DisplayLeftSideOnly);
        m_BtLeftSideOnly.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_DisplayLeftSideOnly = !MthLevelInst.m_Instance.m_Pto.m_DisplayLeftSideOnly;
            ScPlayEditor2.m_LvlPtoEdition.m_DisplayLeftSideOnly = MthLevelInst.m_Instance.m_Pto.m_DisplayLeftSideOnly;
            // The board keeps its own copy of this flag, which is negated here rather than copied.
            // The board is then restarted with the current inline format so it rebuilds its
            // layout.
            MthBoard.m_Instance.m_DisplayLeftSideOnly = !MthBoard.m_Instance.m_DisplayLeftSideOnly;
            MthBoard.m_Instance.Start(MthLevelInst.m_Instance.m_Pto.m_FormatInLine);

        };
        m_BtLeftSideOnly.setFontSize(2);
        m_LBtParam.Add(m_BtLeftSideOnly);

        m_BtDisplayHorizontaly = new BtToggle("DisplayHorizontaly", MthLevelInst.m_Instance.m_Pto.m_DisplayHorizontaly);
        m_BtDisplayHorizontaly.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_DisplayHorizontaly = !MthLevelInst.m_Instance.m_Pto.m_DisplayHorizontaly;
            ScPlayEditor2.m_LvlPtoEdition.m_DisplayHorizontaly = MthLevelInst.m_Instance.m_Pto.m_DisplayHorizontaly;
            MthBoard.m_Instance.m_DisplayHorizontaly = !MthBoard.m_Instance.m_DisplayHorizontaly;
            MthBoard.m_Instance.Start(MthLevelInst.m_Instance.m_Pto.m_FormatInLine);
        };
        m_BtDisplayHorizontaly.setFontSize(2);
        m_LBtParam.Add(m_BtDisplayHorizontaly);

        m_BtShowStarYum = new BtToggle("ShowStarYum", MthLevelInst.m_Instance.m_Pto.m_ShowStarYum);
        m_BtShowStarYum.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_ShowStarYum = !MthLevelInst.m_Instance.m_Pto.m_ShowStarYum;
            ScPlayEditor2.m_LvlPtoEdition.m_ShowStarYum = MthLevelInst.m_Instance.m_Pto.m_ShowStarYum;
        };
        m_BtShowStarYum.setFontSize(2);
        m_LBtParam.Add(m_BtShowStarYum);

        m_BtShowStarNbCoup = new BtToggle("ShowStarNbCoup", MthLevelInst.m_Instance.m_Pto.m_ShowStarNbCoup);
        m_BtShowStarNbCoup.InputDown += () =>
        {
            MthLevelInst.m_Instance.m_Pto.m_ShowStarNbCoup = !MthLevelInst.m_Instance.m_Pto.m_ShowStarNbCoup;
            ScPlayEditor2.m_LvlPtoEdition.m_ShowStarNbCoup = MthLevelInst.m_Instance.m_Pto.m_ShowStarNbCoup;
        };
        m_BtShowStarNbCoup.setFontSize(2);
        m_LBtParam.Add(m_BtShowStarNbCoup);


        // Clicked was subscribed in the BtPresetValue constructor before this handler. If
        // InputDown calls handlers in order, this handler reads the value that was already
        // advanced. It then finds the HistoryMode member with that name and stores it in both
        // level objects.
        m_BtHistoryMode = new BtPresetValue("HistoryM");
        m_BtHistoryMode.InputDown += () =>
        {
            foreach (MthLevelPto.HistoryMode v in Enum.GetValues(typeof(MthLevelPto.HistoryMode)))
            {
                if (v.ToString() == m_BtHistoryMode.getActualValue())
                {
                    MthLevelInst.m_Instance.m_Pto.m_HistoryMode = v;
                    ScPlayEditor2.m_LvlPtoEdition.m_HistoryMode = v;
                }
            }
        };

        // Values are the enum names in the order Enum.GetValues returns them, which is by
        // underlying value. A press therefore steps to the next member and wraps around after the
        // last one.
        foreach (MthLevelPto.HistoryMode v in Enum.GetValues(typeof(MthLevelPto.HistoryMode)))
        {   
            m_BtHistoryMode.AddStrValue(v.ToString());            
        }
        // Selects the level's current mode. If the name is not found, setToValue returns false and
        // index 0 stays selected.
        m_BtHistoryMode.setToValue(MthLevelInst.m_Instance.m_Pto.m_HistoryMode.ToString());
        m_BtHistoryMode.setFontSize(1);
        m_LBtParam.Add(m_BtHistoryMode);



        // Uses the same scheme for the preferred card type, which is written through
        // SetPreferedCardType on both level objects.
        m_BtPreferedCardType = new BtPresetValue("PreferedCardType");
        m_BtPreferedCardType.InputDown += () =>
        {
            foreach (MthCardPto.CardType v in Enum.GetValues(typeof(MthCardPto.CardType)))
            {
                if (v.ToString() == m_BtPreferedCardType.getActualValue())
                {
                    MthLevelInst.m_Instance.m_Pto.SetPreferedCardType(v);
                    ScPlayEditor2.m_LvlPtoEdition.SetPreferedCardType(v);
                }
            }
        };

        foreach (MthCardPto.CardType v in Enum.GetValues(typeof(MthCardPto.CardType)))
        {    
            m_BtPreferedCardType.AddStrValue(v.ToString());        
        }
        m_BtPreferedCardType.setToValue(MthLevelInst.m_Instance.m_Pto.GetPreferedCardType().ToString());
        m_BtPreferedCardType.setFontSize(1);
        m_LBtParam.Add(m_BtPreferedCardType);
        
        // Every child is anchored at the panel origin, converted back to screen fractions, and
        // stacked 35 pixels apart. The 17th button (i = 16) gets an inset of (30, 30 + 560) = (30,
        // 590), inside the 680-pixel panel.
        int i = 0;
        float startX = 30;
        float startY = 30;
        float offsetY = 35;

        foreach (Button bt in m_LBtParam)
        {
            bt.m_Position = Vector2.zero;
            bt.m_Position.x = m_PanneauPos.x / Screen.width;
            bt.m_Position.y = m_PanneauPos.y / Screen.height;

            bt.m_BtPixelInset = Vector2.zero;
            bt.m_BtPixelInset.x += startX;
            bt.m_BtPixelInset.y += startY;
            bt.m_BtPixelInset.y += i * offsetY;

            i++;
        }

        // Children start hidden and inactive to match m_Open being false.
        ShowHideParams(false);
    }

    /// <summary>
    /// Sets visibility and activation together, so hidden children also stop reacting.
    /// </summary>
    void ShowHideParams(bool _value)
    {
        for (int i = 0; i < m_LBtParam.Count; i++)
        {
            m_LBtParam[i].m_Activated = _value;
            m_LBtParam[i].m_Visible = _value;
            
        }
    }

    void Clicked()
    {
        m_Open = !m_Open;
        if (m_Open)
        {
            m_Texture = m_OpenTxt;
        }
        else
        {
            m_Texture = m_CloseTxt;
            // Closing the panel lifts the input block that UpdateBtParams applies every frame
            // while it is open. Without this, other controls would stay blocked.
            ActionBlockInput.ForceUnblockInput();
        }
        ShowHideParams(m_Open);
    }
    public void UpdateBtParams()
    {
        if (m_Open)
        {
            ActionBlockInput.ForceBlockInput();

            // A press outside the panel closes it. The main button's own rectangle is excluded so
            // that a press there is left to its InputDown handler instead of toggling the panel
            // twice.
            if (MouseFingerAdv.InputButtonDown() && !MouseFingerAdv.InputButtonDown(m_PanneauRect) && !MouseFingerAdv.InputButtonDown(GetTrueRect()))
            {
                Clicked();
            }

            // Children are updated only from here, and only while the panel is open.
            for(int i =0; i < m_LBtParam.Count;i++)
            {
                m_LBtParam[i].Update();
            }
        }
    }

    public override void Draw()
    {
        base.Draw();

        if (m_Open)
        {
            // The panel background is drawn first so the child buttons drawn after it appear on
            // top.
            GUI.DrawTexture(m_PanneauRect, m_PanneauTxt);

            for (int i = 0; i < m_LBtParam.Count; i++)
            {
                m_LBtParam[i].Draw();
            }
        }
    }
}
