/*
 * Plays the eat-the-cards win sequence. StartAction moves m_Card to center, and OnGUI steps
 * through Goto, FirstWait, Eat and End, building one nested action from the level result once the
 * card has arrived. In that action a short start series runs first. Correct player cards then
 * curve to the center one after another, and one blurp on m_Card is queued if any correct card
 * exists. An end group follows with the opened card, an optional Yum star, a victory sound and an
 * optional halo, while wrong cards get a Yuck or missed-card label and are destroyed. Delegate
 * actions report progress through m_CanDisplayOpenBoxHalo, m_CanShowMenuWin and m_CanShowDragon,
 * and OnGUI returns true in every state, End included.
 */
using UnityEngine;

public class ActionAnimWinSousLevel3 : ActionAnimWinSousLevel
{
	public enum State
	{
		Goto,
		FirstWait,
		AttractFood,
		Eat,
		OpenBox,
		End,
	}
	
	public State m_State;
	
	ActionCardGoTo m_ActionGoto;
    ActionParallel m_ActionAttractFood;
    ActionParallel m_ActionOpenBox;
    ActionWait m_ActionEat;
	ActionWait m_ActionWait;
		
	ActionSerie m_ActionBlurp;
	
	Texture2D m_TexHalo;
    Texture2D m_TexCardOpen;
    Texture2D m_TexYum;
    Texture2D m_TexYuck;

    public bool m_CanTriggerEatCards = false;
    /// <summary>
    /// Set to true by a delegate 0.25 s into the eat sequence; nothing here resets it.
    /// </summary>
    public bool m_CanDisplayOpenBoxHalo = false;
	
	/// <summary>
	/// Set by a delegate 1 s after the end group starts.
	/// </summary>
	public bool m_CanShowMenuWin = false;
	
	/// <summary>
	/// Set 1 s after the end group starts, just before the victory sound plays.
	/// </summary>
	public bool m_CanShowDragon = false;
	/// <summary>
	/// Read when the eat action is built, so it must be set before FirstWait ends for the halo to
	/// be added.
	/// </summary>
	public bool m_DoDragonTransform = false;

    public MthLevelResult m_LevRes;
	
	
	public ActionAnimWinSousLevel3()
	{
		m_LevRes = MthLevelResult.m_Inst;
		m_TexHalo = Resources.Load("Images/MenuWin2/FondWin") as Texture2D;
		m_TexCardOpen = Resources.Load("Images/MenuWin2/ClefOuvert") as Texture2D;
		m_TexYum = Resources.Load("Images/MenuWin2/Yum") as Texture2D;
		m_TexYuck = Resources.Load("Images/MenuWin2/Yeurk") as Texture2D;
	}

    /// <summary>
    /// resStart runs in order: a 0.25 s wait, the halo flag, hiding a Pokemon-type card, then 0.5 s
    /// of the open texture or a plain wait. Only after that does the parallel res begin, holding
    /// one curve per correct card, resTimedEat and one series per wrong card.
    /// </summary>
    ActionParallel CreateActionAttractAndEatFood(MthCardBase _Card)
    {
        ActionParallel resAll;
        ActionParallel res;
        int pwWait = 0;
        int pwShow = 0;
		bool display = false;
		ActionSerie resEat;
		 
		resAll = new ActionParallel();
		res = new ActionParallel();
		 
		ActionSerie resStart = new ActionSerie();
        resStart.AddAction(new ActionWait(0.25f));
		{
			ActionDelegate AD = new ActionDelegate();
			AD.DoActionEvent +=() =>{
				m_CanDisplayOpenBoxHalo = true;
				// Returning false lets the delegate finish in the frame it runs, so the series
				// moves straight on.
				return false;
			};
			resStart.AddAction(AD);
		}
		
		// fait disparaitre la carte
		if (_Card.m_CardType == MthCardPto.CardType.Pokemon)
		{
			// on fait disparaitre la carte
			ActionCardDelegate ActDel = new ActionCardDelegate(_Card);
			ActDel.DoActionEvent +=() =>{
				ActDel.m_Card.ShowCard(false);
				return false;
			};
			
			resStart.AddAction(ActDel);
		}
        
		Vector2 posIni = new Vector2(_Card.m_WG2.x, _Card.m_WG2.y);
		// Anchor for the open-card texture: the card's center nudged 5 right and 25 up.
		Vector2 pos = new Vector2(posIni.x + _Card.m_WG2.width / 2, posIni.y + _Card.m_WG2.height / 2);
		pos.x += 5;
		pos.y -= 25;
		
		if (_Card.m_CardType == MthCardPto.CardType.Pokemon)
		{
			// 1.5f - 1 gives a 0.5-second display, the same length as the wait used for other card
			// types.
			ActionShowTexture actDisp = new ActionShowTexture(pos, Vector2.one, m_TexCardOpen, 1.5f - 1);
		    actDisp.m_DoPosCenteredZoom = true;
			resStart.AddAction(actDisp);
		}
		else
		{
			resStart.AddAction(new ActionWait(0.5f));
		}
		 
		 
		ActionSerie resTimedEat = new ActionSerie();
		
		// When only the left side is displayed, no correct card moves and no blurp is queued, so
		// resTimedEat holds only the end group and pwShow stays 0.
		if (!MthLevelInst.m_Instance.m_Pto.m_DisplayLeftSideOnly)
		{
			 
			for (int i = 0 ; i < m_LevRes.m_LIsGood.Length ; i += 1)
			{
				if (m_LevRes.m_LIsGood[i])
				{
					MthCardGroupBase.EqtGroupElt eqTmpElt = m_LevRes.m_PlayerSolution.m_LEqtGroupElt[i];
					if(null == eqTmpElt)
						continue;
					resEat = new ActionSerie();
					pwShow += 1;
					// pwShow counts correct cards and staggers their curves by 0.1 s each: 0.1,
					// 0.2, 0.3 s.
					resEat.AddAction(new ActionWait((pwShow) / 10f));
					
					// In the Dream game the curve is skipped when the board shows only its left
					// side, but the delayed series is still added.
					if(PrefMgr.m_Game == PrefMgr.Game.Dream)
					{
						if(!MthLevelInst.m_Instance.m_Board.m_DisplayLeftSideOnly)
							
							resEat.AddAction(CreateAnimGoToCenterCurb(eqTmpElt.m_Value));	
					}
					else
					{						
					resEat.AddAction(CreateAnimGoToCenterCurb(eqTmpElt.m_Value));
					}
					res.AddAction(resEat);
					 
					// Only the first correct card queues the blurp, so it plays once, and the end
					// group follows it in resTimedEat.
					if (display == false)
					{
						if (_Card.m_CardType == MthCardPto.CardType.Pokemon)
							resTimedEat.AddAction(CreateActionBlurp(_Card, m_TexCardOpen));
						else
							resTimedEat.AddAction(CreateActionBlurp(_Card));
						 
						display = true;
					}
				}
			}
		}
		// The end group runs its parts together: the menu flag after 1 s, the card or open texture
		// for 1.2 s, the optional Yum star and the dragon series.
		ActionParallel actEndParal = new ActionParallel();
		ActionSerie CanshowMenu= new ActionSerie();
		CanshowMenu.AddAction(new ActionWait(1f));
		ActionDelegate ADTheEnd = new ActionDelegate();
		ADTheEnd.DoActionEvent +=() =>{
			this.m_CanShowMenuWin = true;
			return false;
		};
		CanshowMenu.AddAction(ADTheEnd);
		actEndParal.AddAction(CanshowMenu);
		
		if (_Card.m_CardType == MthCardPto.CardType.Pokemon)
		{
			ActionShowTexture actDisp = new ActionShowTexture(pos, Vector2.one, m_TexCardOpen, 1.2f);
			actDisp.m_DoPosCenteredZoom = true;
			actEndParal.AddAction(actDisp);
		}
		else
		{
			ActionSerie actSer = new ActionSerie();
			actSer.AddAction(new ActionCardShow(_Card, true));
			actSer.AddAction(new ActionWait(1.2f));
			actSer.AddAction(new ActionCardShow(_Card, false));
			actEndParal.AddAction(actSer);
		}
			
		// The Yum star shows only when every m_LIsGood entry is true and the level asks for it. It
		// sits 25 left of and 150 above the card's top-left corner, and its text rect is inset 5
		// on each side and raised 10 more.
		if (IsLevelResNbCardsOk() 
            && MthLevelInst.m_Instance.m_Pto.m_ShowStarYum)
        {
            // star YUM!!
            Vector2 posDisp = new Vector2(25f, 150f);

            Vector2 startPos = posIni - posDisp;

            ActionShowTexture actDisp = new ActionShowTexture(startPos, Vector2.one, m_TexYum, 1f);
            actEndParal.AddAction(actDisp);

			Color _col = new Color(0.117f, 0.301f, 0.341f);
			float shiftIntextY = 10f;
			float shiftUpY = -10f;
			Rect _rect = new Rect(startPos.x+(shiftIntextY/2), startPos.y+(shiftIntextY/2) + shiftUpY, m_TexYum.width - shiftIntextY, m_TexYum.height - shiftIntextY);
			ActionShowText actTxt = new ActionShowText(_rect, FontMgr.Type.Title, 3, "Play.Yum", 1f, _col, false);
			actEndParal.AddAction(actTxt);
        }
		
		// show dragon: star and new dragon
		ActionDelegate ADDragon = new ActionDelegate();
		ADDragon.DoActionEvent +=() =>{
			this.m_CanShowDragon = true;
			
			return false;
		};
		ActionSerie resShowDragon = new ActionSerie();
		resShowDragon.AddAction(new ActionWait(1f));
        resShowDragon.AddAction(ADDragon);
        resShowDragon.AddAction(new ActionPlaySound("Sons/SndEff_A_Victory-SHORT", 1f, 0));
        // With the card at (600, 400) and size 100 × 140, the halo goes to (600 - 512 + 50, 400 -
        // 384 + 70 + 60) = (138, 146) at double scale. Its target list is replaced by four entries
        // at that spot whose third and fourth arguments step through 0/0, 0.25/0.5, 3/0.5 and 4/0.
        if (m_DoDragonTransform)
        {
            Vector2 posTarget = new Vector2(posIni.x - 1024/2+_Card.m_WG2.width / 2,
                                            posIni.y - 768/2 + _Card.m_WG2.height / 2 );
            posTarget.y += 60;
            ActionShowTexture actDisp = new ActionShowTexture(posTarget,
                                                                new Vector2(2, 2), m_TexHalo, 4f, Color.white);
            actDisp.m_Alpha = 0;
            actDisp.m_LPosTarget.Clear();
            actDisp.m_LPosTarget.Add(new PosTarget(posTarget, new Vector2(2, 2), 0f, 0f, 0, false));
            actDisp.m_LPosTarget.Add(new PosTarget(posTarget, new Vector2(2, 2), 0.25f, 0.5f, 0, false));
            actDisp.m_LPosTarget.Add(new PosTarget(posTarget, new Vector2(2, 2), 3f, 0.5f, 0, false));
            actDisp.m_LPosTarget.Add(new PosTarget(posTarget, new Vector2(2, 2), 4f, 0f, 0, false));
            resShowDragon.AddAction(actDisp);
        }
			
		actEndParal.AddAction(resShowDragon);
		
		resTimedEat.AddAction(actEndParal);
		 
		res.AddAction(resTimedEat);
		 
		{
			// Wrong cards start after all correct ones: the wait is pwWait * 0.3 plus pwShow / 10,
			// so three correct and two wrong cards give waits of 0.6 and 0.9 s. Null slots are
			// skipped without being counted.
			for (int i = 0 ; i < m_LevRes.m_LIsGood.Length ; i += 1)
			{
				if (!m_LevRes.m_LIsGood[i])
				{
					MthCardGroupBase.EqtGroupElt eqTmpElt = m_LevRes.m_PlayerSolution.m_LEqtGroupElt[i];
					if(null == eqTmpElt)
					{
						continue;	
					}
					MthCardBase cardTarget = eqTmpElt.m_Value;
					
					const int fontWisth = 3;
					
					ActionSerie resWrong = new ActionSerie();
					pwWait += 1;
					resWrong.AddAction(new ActionWait(pwWait * 0.3f + pwShow / 10f));
					
					if(PrefMgr.m_Game == PrefMgr.Game.Dream)
					{
						string scoreText = TextMgr.Get("Play.MissedCard");
						const int yShiftText = -100;
						
						// The label is placed by subtracting its full measured size from the card
						// center, then drifts 100 up while its second target fades to alpha 0. The
						// text is already fetched through TextMgr, so m_UseTextMgr is off.
						Vector2 correctPos = FontMgr.GetFontTitle(fontWisth).label.CalcSize(new GUIContent(scoreText));
						Vector2 truePos = new Vector2(cardTarget.m_WL2.x + cardTarget.m_WL2.width / 2, cardTarget.m_WL2.y + cardTarget.m_WL2.height/2);
						
						truePos -= correctPos;
						
						ActionShowText actText = new ActionShowText(truePos, truePos + new Vector2(0, yShiftText), FontMgr.Type.Title, fontWisth, scoreText, 1);
						actText.m_UseTextMgr = false;
						actText.m_LPosTarget[1].m_Alpha = 0;
						resWrong.AddAction(new ActionWait(1));
						resWrong.AddAction(actText);
					} 
					else
					{
						ActionParallel actTextAndTex = new ActionParallel();
						// The Yuck texture sits directly above the card, centered on it
						// horizontally.
						Vector2 posTexWrong = new Vector2(cardTarget.m_WG2.center.x - m_TexYuck.width/2f,  cardTarget.m_WG2.y - m_TexYuck.height);
						ActionShowTexture actTexWrong = new ActionShowTexture(posTexWrong,
		                                                                      Vector2.one, m_TexYuck, 1f);
						actTextAndTex.AddAction(actTexWrong);
						Color _col = new Color(0.161f, 0.039f, 0.239f);
						float shiftIntextY = 10f;
						Rect _rect = new Rect(posTexWrong.x+(shiftIntextY/2), posTexWrong.y+(shiftIntextY/2) ,m_TexYum.width - shiftIntextY ,m_TexYum.height - shiftIntextY);
						ActionShowText actTxt = new ActionShowText(_rect, FontMgr.Type.Title, 3, "Play.Yuck", 1f, _col, false);

						actTextAndTex.AddAction(actTxt);
						
						resWrong.AddAction(actTextAndTex);
					}
					
					resWrong.AddAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_WrongSolution-3000"));
					resWrong.AddAction(new ActionWait(0.333f));
					// Each wrong card is destroyed only after its label, the sound and a 0.333 s
					// pause.
					resWrong.AddAction(new ActionCardDestroy(cardTarget));
					
					res.AddAction(resWrong);
				}
			}
		}
        resStart.AddAction(res);
        resAll.AddAction(resStart);
        
		return resAll;
    }
	
	/// <summary>
	/// True when every m_LIsGood entry is true, including when the array is empty.
	/// </summary>
	bool IsLevelResNbCardsOk()
	{
		for (int i = 0 ; i < m_LevRes.m_LIsGood.Length ; i += 1)
		{
			if (!m_LevRes.m_LIsGood[i])
			{
				return false;
			}
		}
		
		return true;
	}
	
	
    public override void StartAction()
    {
        m_ActionGoto = CreateAnimGoToCenter(m_Card);
        m_State = State.Goto;
        
		MthCardLineList.m_ShowEqual = false;
    }

    public override bool OnGUI()
    {
        switch (m_State)
        {
            case State.Goto:
                if (!m_ActionGoto.DoAction())
                {
                    m_State = State.FirstWait;
					// A zero-length pause between arrival and building the eat sequence.
					m_ActionWait = new ActionWait(0f);
                }
                break;
            case State.FirstWait:
                if (!m_ActionWait.DoAction())
                {
                    m_State = State.Eat;
                    // attirer suppr unecard
					m_ActionAttractFood = CreateActionAttractAndEatFood(m_Card);
                    m_ActionAttractFood.StartAction();
                }
                break;
            case State.Eat:
                // Both OnGUI and DoAction are called on the eat action each frame; the state
                // leaves Eat once DoAction returns false.
                m_ActionAttractFood.OnGUI();

                if (!m_ActionAttractFood.DoAction())
                {
                    m_ActionWait = new ActionWait(0f);
					m_ActionWait.StartAction();
					m_State = State.End;
                }
				break;
				
			case State.End:
				break;
        }

        return true;
    }
	
	public override void EndAction()
	{
        // Drops the loaded texture references when the action ends.
        m_TexHalo = null;
        m_TexCardOpen = null;
        m_TexYum = null;
        m_TexYuck = null;
	}
}
