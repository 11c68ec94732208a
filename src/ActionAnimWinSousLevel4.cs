/*
 * Plays the box-opening win sequence by drawing directly in OnGUI. StartAction hides m_Card,
 * records its rect and works out the box rect, and OnGUI then draws every frame through Expansion,
 * FirstWait and Open. The card's rect grows into the box over 0.3 s. The box then stays put while
 * wrong player cards are destroyed under a floating "-3000", and finally it is drawn open in
 * layers while the dragon rises out of it. Every state times itself from m_ActionWait, so each
 * switch replaces and starts that wait, and OnGUI returns false only when the 2.5-second Open wait
 * finishes.
 */
using UnityEngine;


public class ActionAnimWinSousLevel4 : ActionAnimWinSousLevel
{
	enum State
	{
		Expansion,
		FirstWait,
        Open,
	}
	
	
	State m_State;
	
    ActionWait m_ActionWait;
	ActionParallel m_ActionBadAnswers;
	
	MthLevelResult m_LevRes;

    Texture2D m_TexCaisse;
    Texture2D m_TexCaisseOpenBack;
    Texture2D m_TexCaisseTop;
    Texture2D m_TexCaisseOpenFront;
	Texture2D m_TexDragon;
	
    /// <summary>
    /// The box rect is m_InitPos plus m_DecalCaisse, and the open-box layers are placed relative to
    /// m_RBox minus m_DecalCaisse, so moving the box moves every layer with it.
    /// </summary>
    Vector2 m_DecalCaisse = new Vector2(204, 0);
    Vector2 m_DecalCaisseOpenBack = new Vector2(-3, 0);
    Vector2 m_Decal2 = new Vector2(204, 68);
    Vector2 m_Decal4 = new Vector2(-2, -148);

    Vector2 m_InitPos = new Vector2(100f,100f);
    Rect m_RStart;
	Rect m_RBox;
	
	
	public ActionAnimWinSousLevel4()
    {
		m_LevRes = MthLevelResult.m_Inst;
		m_TexCaisse = (Texture2D)Resources.Load("Anims/ouvertureCaisse/Ca03");
        m_TexCaisseOpenBack = (Texture2D)Resources.Load("Anims/ouvertureCaisse/Ca01");
        m_TexCaisseTop = (Texture2D)Resources.Load("Anims/ouvertureCaisse/Ca04");
        m_TexCaisseOpenFront = (Texture2D)Resources.Load("Anims/ouvertureCaisse/Ca02");
    }

    public override void StartAction()
    {
        m_State = State.Expansion;
		MthCardLineList.m_ShowEqual = false;
		
        m_ActionWait = new ActionWait(0.3f);
        m_ActionWait.StartAction();
		
		m_RStart = m_Card.GetVisibleCardRect();
		m_Card.m_ShowCard = false;
		
		// Needed by the Open state to size and draw the dragon.
		m_TexDragon = ScInfoMgr.GetCurrentDragonTex(false);
		
		// The box origin is (100 + 204, 100) = (304, 100), then shifted 256 toward the box's side:
		// x 48 on the left, 560 on the right. Its size is the closed box texture's.
		m_RBox.x = m_InitPos.x + m_DecalCaisse.x;
		m_RBox.y = m_InitPos.y + m_DecalCaisse.y;
		m_RBox.width = m_TexCaisse.width;
		m_RBox.height = m_TexCaisse.height;
		
		if (m_LevRes.m_CaisseIsOnLeftSide)
		{
			m_RBox.x -= 256;
		}
		else
		{
			m_RBox.x += 256;
		}
		
		GOMusicMgr.PlayClip2D("Sons/SndEff_A_Victory-SHORT", 1f);
    }

    ActionParallel CreateActionBadAnswers()
    {
        ActionParallel res;

        res = new ActionParallel();

        int pw = 0;
        for (int i = 0; i < m_LevRes.m_LIsGood.Length; i += 1)
        {
            if (!m_LevRes.m_LIsGood[i])
            {
                MthCardBase cardTarget = m_LevRes.m_PlayerSolution.m_LEqtGroupElt[i].m_Value;
                // The center is taken at build time, so the text still rises from where the card
                // was after it is destroyed.
                Vector2 pos = new Vector2(cardTarget.m_WL2.x + cardTarget.m_WL2.width / 2, cardTarget.m_WL2.y + cardTarget.m_WL2.height/2);    

                ActionSerie resWrong = new ActionSerie();
                pw += 1;
				
                // Each wrong card waits 1 s plus 0.3 s per wrong card so far: 1.3, 1.6, 1.9 s.
                resWrong.AddAction(new ActionWait(pw * 0.3f + 1f));
                
				resWrong.AddAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_WrongSolution-3000"));
                resWrong.AddAction(new ActionCardDestroy(cardTarget));
                // Literal text rather than a TextMgr key, hence m_UseTextMgr is off; it drifts 100
                // up while its second target fades to alpha 0.
                ActionShowText actText = new ActionShowText(pos, pos + new Vector2(0, -100), FontMgr.Type.Title, 3, "-3000", 0.6f);
                actText.m_UseTextMgr = false;
                actText.m_LPosTarget[1].m_Alpha = 0;
                resWrong.AddAction(actText);

                res.AddAction(resWrong);
            }
        }

        return res;
    }

    public override bool OnGUI()
    {
		Rect r, r2;
		r = new Rect();
		r2 = new Rect();
		
        // Fraction of the current wait elapsed, 0 at its start and 1 at its end. It keeps growing
        // past 1, which Mathf.Lerp clamps in Expansion.
        float endTimeRatio = (Time.time - m_ActionWait.m_StartTime) / m_ActionWait.m_WaitLength;
        switch (m_State)
        {
            case State.Expansion:
				
				// Interpolates from the card's visible rect to the box rect, so the box appears to
				// grow out of the card.
				r2.x = Mathf.Lerp(m_RStart.x, m_RBox.x, endTimeRatio);
				r2.y = Mathf.Lerp(m_RStart.y, m_RBox.y, endTimeRatio);
				r2.width = Mathf.Lerp(m_RStart.width, m_RBox.width, endTimeRatio);
				r2.height = Mathf.Lerp(m_RStart.height, m_RBox.height, endTimeRatio);
				
				GUI.DrawTexture(GUIUtil.AdaptToScreenR(r2), m_TexCaisse);

                if (!m_ActionWait.DoAction())
                {
                    m_State = State.FirstWait;

                    m_ActionWait = new ActionWait(0.5f);
                    m_ActionWait.StartAction();
                    m_ActionBadAnswers = CreateActionBadAnswers();
                    m_ActionBadAnswers.StartAction();
                }
                
                break;

            case State.FirstWait:
						
				GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RBox), m_TexCaisse);
                // petite attente

                m_ActionBadAnswers.OnGUI();
								
                // && short-circuits, so the 0.5 s wait is only checked once the bad-answer action
                // is done; the box opens when both are done.
                if (!m_ActionBadAnswers.DoAction() && !m_ActionWait.DoAction())
                {
                    m_State = State.Open;
                    m_ActionWait = new ActionWait(2.5f);
                    m_ActionWait.StartAction();
                }

                break;
			

            // Layers are drawn back to front: open back, dragon, front, then top, so the front
            // covers the lower part of the dragon.
            case State.Open:
            
			
			// drawing opening box
			r.x = m_RBox.x - m_DecalCaisse.x + m_DecalCaisseOpenBack.x;
			r.y = m_RBox.y - m_DecalCaisse.y + m_DecalCaisseOpenBack.y;
			r.width = m_TexCaisseOpenBack.width;
			r.height = m_TexCaisseOpenBack.height;
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(r), m_TexCaisseOpenBack);
				
			// drawing dragon
			r.x = m_RBox.x - m_DecalCaisse.x + m_Decal2.x;
			r.y = m_RBox.y - m_DecalCaisse.y + m_Decal2.y;
			r.width = m_TexCaisseOpenFront.width;
			r.height = m_TexCaisseOpenFront.height;
			
			float texW = m_TexDragon.width;
			float texH = m_TexDragon.height;
			// The dragon is half the front's width, keeps its own aspect ratio and is centered
			// horizontally on the front.
			r2.width = r.width / 2;
			r2.height = r2.width * texH / texW;
			r2.x = r.x + r.width / 2 - r2.width / 2;
			
			// Damped bounce: at ratio 0 cosVal is 0 and the dragon's center sits halfway down the
			// front rect. The cosine term is divided by 1 + 20 * ratio, so the dragon oscillates
			// and settles near cosVal 1, with its center a quarter of the way down.
			float cosVal = 1f - Mathf.Cos(endTimeRatio * 12f) / (1 + endTimeRatio * 20f);
			r2.y =  r.y + r.height / 4 * (2 - cosVal) - r2.height / 2;
			
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(r2), m_TexDragon);
			
			// drawing closing box
			r.x = m_RBox.x - m_DecalCaisse.x + m_Decal2.x;
			r.y = m_RBox.y - m_DecalCaisse.y + m_Decal2.y;
			r.width = m_TexCaisseOpenFront.width;
			r.height = m_TexCaisseOpenFront.height;
			
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(r), m_TexCaisseOpenFront);
			
			// drawing top
			r.x = m_RBox.x - m_DecalCaisse.x + m_Decal4.x;
			r.y = m_RBox.y - m_DecalCaisse.y + m_Decal4.y;
			r.width = m_TexCaisseTop.width;
			r.height = m_TexCaisseTop.height;
			
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(r), m_TexCaisseTop);
			
				// Ends the whole action once the 2.5-second Open wait is done.
				return m_ActionWait.DoAction();
        }

        return true;
    }
}
