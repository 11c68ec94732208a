/*
 * Provides an editor button that opens a panel for choosing how the level's deck is built, either
 * from every card, from the board or from a hand-picked set. Clicking the button toggles a mode
 * bar with three buttons. The "Choix" button also toggles a scrolling picker in which each card of
 * a fixed catalog can be marked face up or face down. The picker's picks live in two selection
 * lists that are seeded from the level's current deck at construction and turned into an
 * ActionChangeDeck when the picker is closed. Closing the whole button writes the current deck
 * back into the editor's level data as card names.
 */
using UnityEngine;
using System.Collections.Generic;

public class BtDeck : Button {

    /// <summary>
    /// Background and screen rectangle of the small mode bar that holds the three deck-mode
    /// buttons.
    /// </summary>
    public Texture2D m_PanneauTxt;
    public Vector2 m_PanneauPos;
    public Rect m_PanneauRect;


    /// <summary>
    /// Background and screen rectangle of the larger card picker, placed directly above the mode
    /// bar.
    /// </summary>
    public Texture2D m_PanneauTxt2;
    public Vector2 m_PanneauPos2;
    public Rect m_PanneauRect2;

    /// <summary>
    /// Card catalogs, built once in the constructor. The selection lists below hold these same
    /// objects, so a pick is found again with Contains and Remove on these instances.
    /// </summary>
    private List<MthCardBase> m_LNumberPk;
    private List<MthCardBase> m_LNumberT;
    private List<MthCardBase> m_LNumberL;

    private List<MthCardBase> m_LLetterPk;
    private List<MthCardBase> m_LLetterT;
    private List<MthCardBase> m_LLetterL;

    /// <summary>
    /// Catalog cards picked face up (Positiv) or face down (Negativ). Clicks in ShowAllCards move a
    /// card from one list to the other, so the picker itself never leaves a card in both.
    /// </summary>
    private List<MthCardBase> m_SelectedCardsPositiv;
    private List<MthCardBase> m_SelectedCardsNegativ;
    public MthLevelPto.DeckMode m_DeckMode = MthLevelPto.DeckMode.Selected;

    /// <summary>
    /// m_Open shows the mode bar and m_Open2 shows the card picker. m_Open2 is only set true inside
    /// the open bar, and closing the button clears it.
    /// </summary>
    private bool m_Open;
    private bool m_Open2;

    private Vector2 m_ScrollValue = Vector2.zero;

    private Texture2D m_CloseTxt;
    private Texture2D m_OpenTxt;
    private Texture2D m_GauffreTxt;
    public BtDeck():base()
    {
        m_BtName = "BtDeck";
        InputDown += new BtEvent(Clicked);
        BTUpdate += new BtEvent(UpdateBtDeck);
        m_CloseTxt = Resources.Load("Images/Editor/btnCartes") as Texture2D;

        m_OpenTxt = Resources.Load("Images/Editor/btnCartesHOVER") as Texture2D;
        m_Texture = m_CloseTxt;
        m_GreyedTexture = Resources.Load("Images/Editor/btnCartesHOVER") as Texture2D;
        m_Greyed = false;


        // Resources.Load gives null for a missing asset and the as cast keeps it null, so the size
        // reads here would then throw.
        m_Size.x = m_Texture.width;
        m_Size.y = m_Texture.height;

        m_Position = new Vector2(0.05f, 1);

        m_BtPixelInset = Vector2.zero;

        m_BtPixelInset.x += m_Texture.width;
        m_BtPixelInset.y -= m_Texture.height;

		// Registers the button with the shared manager, which is presumably what drives the
		// InputDown and BTUpdate events hooked above.
		ButtonMgr.getSingleton().AddBouton(this);


        m_PanneauTxt = Resources.Load("Images/Editor/fondCartes1") as Texture2D;

        // Takes the normalized button position to pixels and drops the bar below it. With a
        // 1024x768 screen, a scale of 1 and a 40-pixel texture, y is 768 - (65 + 40) - 10 = 653
        // and x is 51.2 + 5 = 56.2.
        m_PanneauPos = new Vector2(m_Position.x * Screen.width, m_Position.y * Screen.height - ((65 + m_Texture.height) * ScPlayEditor2.m_AdaptToScreen));
        m_PanneauPos.y -= 10 * ScPlayEditor2.m_AdaptToScreen;
        m_PanneauPos.x += 5 * ScPlayEditor2.m_AdaptToScreen;

        m_PanneauTxt2 = Resources.Load("Images/Editor/fondCartes2", typeof(Texture2D)) as Texture2D;
        // The picker is 570 scaled pixels tall, so subtracting 570 makes its bottom edge meet the
        // bar's top edge. In the example above it starts at y 83.
        m_PanneauPos2 = new Vector2(m_PanneauPos.x, m_PanneauPos.y - 570 * ScPlayEditor2.m_AdaptToScreen);

        m_PanneauRect = new Rect(m_PanneauPos.x, m_PanneauPos.y, 300 * ScPlayEditor2.m_AdaptToScreen, 65 * ScPlayEditor2.m_AdaptToScreen);
        m_PanneauRect2 = new Rect(m_PanneauPos2.x, m_PanneauPos2.y, 874 * ScPlayEditor2.m_AdaptToScreen, 570 * ScPlayEditor2.m_AdaptToScreen);

        m_Open = false;

        m_LLetterPk = new List<MthCardBase>();
        m_LLetterT = new List<MthCardBase>();
        m_LLetterL = new List<MthCardBase>();

        m_LNumberT = new List<MthCardBase>();
        m_LNumberL = new List<MthCardBase>();
        m_LNumberPk = new List<MthCardBase>();
        m_SelectedCardsPositiv = new List<MthCardBase>();
        m_SelectedCardsNegativ = new List<MthCardBase>();


        // Ten number cards, 0 to 9, in each of the three card types.
        for (int i = 0; i < 10; i++)
        {
            m_LNumberT.Add(new MthCardEltNum(i, MthCardPto.CardType.Transparent));
            m_LNumberPk.Add(new MthCardEltNum(i, MthCardPto.CardType.Pokemon));
            m_LNumberL.Add(new MthCardEltNum(i, MthCardPto.CardType.Letter));
        }
        char[] alpha = { 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j','x' };

        // The bubble card is only in the transparent letter row and comes first there, ahead of
        // the letters.
        m_LLetterT.Add(MthCardBk.m_CardBubble);

        for (int i = 0; i < alpha.Length; i++)
        {
            m_LLetterT.Add(new MthCardEltStr(alpha[i].ToString(), MthCardPto.CardType.Transparent));
            m_LLetterPk.Add(new MthCardEltStr(alpha[i].ToString(), MthCardPto.CardType.Pokemon));
            m_LLetterL.Add(new MthCardEltStr(alpha[i].ToString(), MthCardPto.CardType.Letter));
        }

        m_GauffreTxt = Resources.Load("Images/Editor/filtreSelec") as Texture2D;
        // Needs the catalogs above to exist, because InitSelected matches the deck against them.
        InitSelected(MthLevelInst.m_Instance.m_CardGroupDeck.GetLCardDeck());


    }

    /// <summary>
    /// Marks catalog cards as selected when a card of the given deck has the same card name. Only
    /// the deck's MthCardEltStr cards are matched. Every catalog entry with a matching name is
    /// added, and the lists are not cleared first, so a repeated deck card or a second call adds
    /// entries again.
    /// </summary>
    public void InitSelected(List<MthCardBase> _ListCb)
    {

        List<MthCardBase> tmp = new List<MthCardBase>();
        tmp.AddRange(m_LLetterL);
        tmp.AddRange(m_LLetterPk);
        tmp.AddRange(m_LLetterT);
        tmp.AddRange(m_LNumberL);
        tmp.AddRange(m_LNumberT);
        tmp.AddRange(m_LNumberPk);


        foreach (MthCardBase cbCurr in _ListCb)
        {
            foreach (MthCardBase cbCo in tmp)
            {
                if (cbCurr is MthCardEltStr || IsSubclassUtil.IsSubclassOf(cbCurr.GetType(), typeof(MthCardEltStr)))
                {
                    // Each catalog card is cast to MthCardEltStr here, so the catalog must hold
                    // only that type or its subclasses.
                    if ((cbCurr as MthCardEltStr).m_Pto.m_CardName == (cbCo as MthCardEltStr).m_Pto.m_CardName)
                    {
                        // The deck card's face decides the list: recto goes to the face-up picks
                        // and verso to the face-down picks.
                        if (cbCurr.m_IsRecto)
                            m_SelectedCardsPositiv.Add(cbCo);
                        else
                            m_SelectedCardsNegativ.Add(cbCo);
                    }

                   


                }

            }
        }
    }

    private void Clicked()
    {
        // Toggles the panels. Opening only swaps the button texture. Closing also hides the
        // picker, releases the input block held by UpdateBtDeck and saves the deck.
        m_Open = !m_Open;
        if (m_Open)
        {
            m_Texture = m_OpenTxt;
        }
        else
        {
            m_Open2 = false;
            m_Texture = m_CloseTxt;

            ActionBlockInput.ForceUnblockInput();

            // Rebuilds the saved deck from the level's live deck rather than from the picker's
            // lists. Null entries and cards that are not MthCardEltStr are skipped.
            ScPlayEditor2.m_LvlPtoEdition.m_LDeckCardStr.Clear();

            List<MthCardBase> tmpCards = MthLevelInst.m_Instance.m_CardGroupDeck.GetLCardDeck();

            for (int i = 0; i < tmpCards.Count; i++)
            {
                if (tmpCards[i] != null)
                {
                    if (tmpCards[i] is MthCardEltStr || tmpCards[i].GetType().IsSubclassOf(typeof(MthCardEltStr)))
                    {
                        if (tmpCards[i].m_IsRecto)
                        {
                            ScPlayEditor2.m_LvlPtoEdition.m_LDeckCardStr.Add((tmpCards[i] as MthCardEltStr).m_Pto.m_CardName);
                        }
                        else
                        {
                            // Verso cards are saved with a leading "-", so "a" means face up and
                            // "-a" means face down.
                            ScPlayEditor2.m_LvlPtoEdition.m_LDeckCardStr.Add("-" + (tmpCards[i] as MthCardEltStr).m_Pto.m_CardName);
                        }
                    }
                }
            }
        }
    }

    public override void Draw()
    {
        base.Draw();

        // The skin is kept so it can be restored after the mode buttons and the picker switch to
        // their own skins.
        GUISkin skin = GUI.skin;
        if (m_Open)
        {
            GUI.DrawTexture(m_PanneauRect, m_PanneauTxt);
                        
            // The active mode's button is drawn with the blue skin and the other two with green.
            // The three buttons sit at 4, 101 and 198 scaled pixels, each 95 wide.
            GUI.skin = FontMgr.m_Inst.m_SkinCBOGreen;
            if(m_DeckMode == MthLevelPto.DeckMode.All)
                GUI.skin = FontMgr.m_Inst.m_SkinCBOBlue;
            if (GUI.Button(new Rect(m_PanneauPos.x + (4 * ScPlayEditor2.m_AdaptToScreen), m_PanneauPos.y + (2 * ScPlayEditor2.m_AdaptToScreen), 95 * ScPlayEditor2.m_AdaptToScreen, 43 * ScPlayEditor2.m_AdaptToScreen), "Toute"))
            {
                m_DeckMode = MthLevelPto.DeckMode.All;
                m_Open2 = false;
                // Only this button sets the full-deck flag true. The other two clear it, and only
                // when they are leaving All mode.
                MthCardGroupDeck.setFullDeckValue(true);
                // The mode is written both to the running level and to the editor's level data.
                // The other two buttons do the same.
                MthLevelInst.m_Instance.m_Pto.m_DeckMode = MthLevelPto.DeckMode.All;
                ScPlayEditor2.m_LvlPtoEdition.m_DeckMode = MthLevelPto.DeckMode.All;

            }

            GUI.skin = FontMgr.m_Inst.m_SkinCBOGreen;
            if (m_DeckMode == MthLevelPto.DeckMode.Board)
                GUI.skin = FontMgr.m_Inst.m_SkinCBOBlue;
            if (GUI.Button(new Rect(m_PanneauPos.x + (101 * ScPlayEditor2.m_AdaptToScreen), m_PanneauPos.y + (2 * ScPlayEditor2.m_AdaptToScreen), 95 * ScPlayEditor2.m_AdaptToScreen, 43 * ScPlayEditor2.m_AdaptToScreen), "Board"))
            {
                if (m_DeckMode == MthLevelPto.DeckMode.All)
                {
                    MthCardGroupDeck.setFullDeckValue(false);
                }
                m_Open2 = false;
                // The board-based deck is only recomputed on a change into Board mode, so clicking
                // Board again queues nothing.
                if (m_DeckMode != MthLevelPto.DeckMode.Board)
                {
                    ScPlayBase.m_CurrentScene.m_ActionMgr.Add(new ActionComputeDeckFromEq(ScPlayBase.m_CurrentScene));
                    m_DeckMode = MthLevelPto.DeckMode.Board;
                }
                MthLevelInst.m_Instance.m_Pto.m_DeckMode = MthLevelPto.DeckMode.Board;
                ScPlayEditor2.m_LvlPtoEdition.m_DeckMode = MthLevelPto.DeckMode.Board;
            }

            GUI.skin = FontMgr.m_Inst.m_SkinCBOGreen;
            if (m_DeckMode == MthLevelPto.DeckMode.Selected)
                GUI.skin = FontMgr.m_Inst.m_SkinCBOBlue;

            if (GUI.Button(new Rect(m_PanneauPos.x + (198 * ScPlayEditor2.m_AdaptToScreen), m_PanneauPos.y + (2 * ScPlayEditor2.m_AdaptToScreen), 95 * ScPlayEditor2.m_AdaptToScreen, 43 * ScPlayEditor2.m_AdaptToScreen), "Choix"))
            {
                if (m_DeckMode == MthLevelPto.DeckMode.All)
                {
                    MthCardGroupDeck.setFullDeckValue(false);
                }

                m_DeckMode = MthLevelPto.DeckMode.Selected;
                // The first click on Choix opens the picker. A second click closes it and applies
                // the picks.
                m_Open2 = !m_Open2;
                if (!m_Open2)
                {
                    // Builds the new deck from clones, so turning them or handing them to the
                    // action leaves the catalog cards untouched. The clones of face-down picks are
                    // turned and come first, followed by the face-up picks.
                    List<MthCardBase> tmpCbList = new List<MthCardBase>();
                    for (int i = 0; i < m_SelectedCardsNegativ.Count; i++)
                    {
                        tmpCbList.Add(m_SelectedCardsNegativ[i].Clone());
                    }
                    for (int i = 0; i < tmpCbList.Count; i++)
                    {

                        tmpCbList[i].Turn();
                    }

                    for (int i = 0; i < m_SelectedCardsPositiv.Count; i++)
                    {
                        tmpCbList.Add(m_SelectedCardsPositiv[i].Clone());
                    }

                    ScPlayBase.m_CurrentScene.m_ActionMgr.Add(new ActionChangeDeck(tmpCbList));
                }
                
                MthLevelInst.m_Instance.m_Pto.m_DeckMode = MthLevelPto.DeckMode.Selected;
                ScPlayEditor2.m_LvlPtoEdition.m_DeckMode = MthLevelPto.DeckMode.Selected;
            }

            GUI.skin = skin;
        }

        // Draws the picker with a viewport inset 20 scaled pixels into its background. The
        // viewport is 854 by 550 and scrolls over 1100 by 1200, holding six lists 200 apart:
        // numbers then letters, each as Pokemon, letter and transparent. The Pokemon letter row
        // uses no gap between cards.
        if (m_Open2)
        {
            GUI.skin = FontMgr.m_Inst.m_SkinCBOGreen;
            GUI.DrawTexture(m_PanneauRect2, m_PanneauTxt2);
            m_ScrollValue = GUI.BeginScrollView(new Rect(m_PanneauPos2.x + (20 * ScPlayEditor2.m_AdaptToScreen), m_PanneauPos2.y + (20 * ScPlayEditor2.m_AdaptToScreen), 854 * ScPlayEditor2.m_AdaptToScreen, 550 * ScPlayEditor2.m_AdaptToScreen), m_ScrollValue, new Rect(0, 0, (1100 * ScPlayEditor2.m_AdaptToScreen), (1200 * ScPlayEditor2.m_AdaptToScreen)));

            //Pk Nb 
            ShowAllCards(m_LNumberPk, Vector2.zero, 10f);

            //Letter Nb
            ShowAllCards(m_LNumberL, new Vector2(0, 200 * ScPlayEditor2.m_AdaptToScreen), 10f);

            //Transparent Nb
            ShowAllCards(m_LNumberT, new Vector2(0, 400 * ScPlayEditor2.m_AdaptToScreen), 10f);

            //Pk Str
            ShowAllCards(m_LLetterPk, new Vector2(0, 600 * ScPlayEditor2.m_AdaptToScreen), 0f);

            //Letter Str
            ShowAllCards(m_LLetterL, new Vector2(0, 800 * ScPlayEditor2.m_AdaptToScreen), 10f);


            //Transparent Str
            ShowAllCards(m_LLetterT, new Vector2(0, 1000 * ScPlayEditor2.m_AdaptToScreen), 10f);



            GUI.EndScrollView();

        }

        // Restored whether or not either panel was drawn.
        GUI.skin = skin;



    }

    /// <summary>
    /// Runs every update while the bar is open. It keeps other input blocked and closes everything
    /// when a press lands outside the visible panels and the button.
    /// </summary>
    public void UpdateBtDeck()
    {

        if (m_Open)
        {
            ActionBlockInput.ForceBlockInput();

            if (MouseFingerAdv.InputButtonDown())
            {
                if (m_Open2)
                {
                    // A click outside the open panels and this button closes everything; clicks on
                    // this button are ignored here, since InputDown already toggles it.
                    if (!MouseFingerAdv.InputButtonDown(m_PanneauRect2) && !MouseFingerAdv.InputButtonDown(m_PanneauRect) && !(MouseFingerAdv.InputButtonDown(GetTrueRect())))
                    {
                        Clicked();
                    }
                }
                else if (!MouseFingerAdv.InputButtonDown(m_PanneauRect) && !(MouseFingerAdv.InputButtonDown(GetTrueRect())))
                {
                    Clicked();
                }
            }

        }
    }

    /// <summary>
    /// Draws one list as two rows, with the face-up textures on top and the inverse textures 80
    /// scaled pixels lower. Clicking a card toggles its pick in that row's list, and the overlay
    /// texture marks what is picked. Every entry is cast to MthCardEltStr, so only that type or its
    /// subclasses may be passed.
    /// </summary>
    public void ShowAllCards(List<MthCardBase> _LCdBase, Vector2 _pos, float _border)
    {


        float tmpWidth = 0;
        GUIStyle style = new GUIStyle();
        float cardBorder = _border;
        float cardWidth = 0f;
        float cardHeight = 0f;
        float newTextYPos = 0f;

        for (int i = 0; i < _LCdBase.Count; i++)
        {
            cardWidth = _LCdBase[i].m_Tex.width * ScPlayEditor2.m_AdaptToScreen;
            cardHeight = _LCdBase[i].m_Tex.height * ScPlayEditor2.m_AdaptToScreen;
            
            // The "0" and "Bubble" cards are pushed down by half their height plus 10. The offset
            // is reset after each card, so only that card moves.
            if (((MthCardEltStr)_LCdBase[i]).m_StrValue == "0" || ((MthCardEltStr)_LCdBase[i]).m_StrValue == "Bubble")
                newTextYPos = (cardHeight + 10) / 2;

            

            // The style is empty, so the card texture is drawn with no button frame. Rects are
            // relative to the scroll view.
            if (GUI.Button(new Rect(_pos.x + 10 + tmpWidth, _pos.y + cardBorder + newTextYPos , cardWidth, cardHeight), _LCdBase[i].m_Tex, style))
            {
                if (m_SelectedCardsPositiv.Contains(_LCdBase[i]))
                {
                    m_SelectedCardsPositiv.Remove(_LCdBase[i]);
                }
                else
                {
                    if (m_SelectedCardsNegativ.Contains(_LCdBase[i]))
                    {
                        m_SelectedCardsNegativ.Remove(_LCdBase[i]);
                    }

                    // Picking a card face up first drops any face-down pick of it.
                    m_SelectedCardsPositiv.Add(_LCdBase[i]);
                }

            }
            if (m_SelectedCardsPositiv.Contains(_LCdBase[i]))
                GUI.DrawTexture(new Rect(_pos.x + 10 + tmpWidth, _pos.y + cardBorder + newTextYPos, cardWidth, cardHeight), m_GauffreTxt);
            newTextYPos = 0f;
            // Cards advance by width plus gap. With a scale of 1, a gap of 10 and 60-pixel cards,
            // the first card is at x 10 and the second at x 80.
            tmpWidth += (cardBorder + cardWidth);

            // Each card is turned once in each loop, so it is turned twice per call.
            _LCdBase[i].Turn();
        }

        tmpWidth = 0;


        for (int i = 0; i < _LCdBase.Count; i++)
        {
            cardWidth = _LCdBase[i].m_Tex.width * ScPlayEditor2.m_AdaptToScreen;
            cardHeight = _LCdBase[i].m_Tex.height * ScPlayEditor2.m_AdaptToScreen;

            // "0" and any card whose value contains "Bubble" get no face-down button. Their column
            // stays empty because the x offset still advances below.
            if (((MthCardEltStr)_LCdBase[i]).m_StrValue != "0" && !((MthCardEltStr)_LCdBase[i]).m_StrValue.Contains("Bubble"))
            {

                if (GUI.Button(new Rect(_pos.x + 10 + tmpWidth, _pos.y + cardBorder + (80 * ScPlayEditor2.m_AdaptToScreen), cardWidth, cardHeight), ((MthCardEltStr)_LCdBase[i]).m_Pto.m_TexInv, style))
                {
                    if (m_SelectedCardsNegativ.Contains(_LCdBase[i]))
                    {
                        m_SelectedCardsNegativ.Remove(_LCdBase[i]);
                    }
                    else 
                    {
                        if (m_SelectedCardsPositiv.Contains(_LCdBase[i]))
                        {
                            m_SelectedCardsPositiv.Remove(_LCdBase[i]);
                        }

                        // Picking a card face down first drops any face-up pick of it, the mirror
                        // of the upper row.
                        m_SelectedCardsNegativ.Add(_LCdBase[i]);
                    }
                }

                if (m_SelectedCardsNegativ.Contains(_LCdBase[i]))
                    GUI.DrawTexture(new Rect(_pos.x + 10 + tmpWidth, _pos.y + cardBorder + (80 * ScPlayEditor2.m_AdaptToScreen), cardWidth, cardHeight), m_GauffreTxt);
            }

            // Advances the same way as the upper row, so each lower button sits under its upper
            // card.
            tmpWidth += (cardBorder + cardWidth);

            _LCdBase[i].Turn();
        }
    }
}
