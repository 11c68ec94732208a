/*
 * Plays a win sequence as a per-frame state machine. StartAction builds a move-to-center animation
 * for m_Card, and OnGUI then steps through Goto, FirstWait, AttractFood and Wait, calling DoAction
 * on the current action and switching state when it returns false. After the first pause it builds
 * one parallel action from MthLevelResult.m_Inst. That action flies clones of the found and
 * missing solution cards onto the board and flashes particles over wrong player cards. OnGUI
 * returns false only in the Wait state, which ends the sequence.
 */
using UnityEngine;
using System.Collections.Generic;


public class ActionAnimWinSousLevel2 : ActionAnimWinSousLevel
{
	enum State
	{
		Goto,
		FirstWait,
		AttractFood,
		Eat,
		Wait,
	}
	
	
	State m_State;
	
	
	ActionCardGoTo m_ActionGoto;
	ActionParallel m_ActionAttractFood;
	ActionWait m_ActionEat;
	ActionWait m_ActionWait;
	
	GameObject TheFond;
	MthLevelResult m_LevRes;
	
	/// <summary>
	/// Rects claimed by cards already sent to the board during one build; cleared at the start of
	/// CreateActionExpulseFood and grown by the found-card and missing-card loops.
	/// </summary>
	List<Rect> m_LRect = new List<Rect>();
	
	
	public ActionAnimWinSousLevel2()
	{
		TheFond = GameObject.Find("Fond");
		m_LevRes = MthLevelResult.m_Inst;
	}
	
	
	public override void StartAction()
	{
		m_ActionGoto = CreateAnimGoToCenter(m_Card);
		m_State = State.Goto;
	}
	
	ActionParallel CreateActionExpulseAndWin()
	{
		ActionParallel res;
		
		res = new ActionParallel();
	
		res.AddAction(CreateActionExpulseFood());
		
		return res;
	}
	
	/// <summary>
	/// Asks DplMgr for a spot on the board half chosen by m_CaisseIsOnLeftSide, passing every rect
	/// recorded so far; the missing-card loop adds a rect after each call, so successive calls see
	/// a growing list. In line layout the point is raised by half a card size.
	/// </summary>
	Vector2 GetEmptyPos()
	{
		Vector2 r;
		
		if (m_LevRes.m_CaisseIsOnLeftSide)
		{
			r = DplMgr.FindFurtherPosition(MthBoard.m_Instance.m_RectBoard1, m_LRect);
		}
		else
		{
			r = DplMgr.FindFurtherPosition(MthBoard.m_Instance.m_RectBoard2, m_LRect);
		}
		
		if (MthBoard.m_Instance.m_IsInLine)
		{
			r.y -= PrefMgr.m_CardSize / 2f;
		}
		
		return r;
	}
	
	ActionParallel CreateActionExpulseFood()
	{
		ActionParallel res;
		ActionSerie resSerie;
		float delay = 0;
		
		res = new ActionParallel();
		
		GameObject parLight = GameObject.Find("ParticleWin");
		GameObject parParticule = GameObject.Find("ParticleLoose");
		
		// effectif
		m_LRect.Clear();
		// Each found card gets a clone that starts at screen center, 100 units higher, flies on a
		// parabola to the mirror of its own top-right corner, then flashes at its old center.
		// delay rises by 1 per entry across all three loops and each series first waits delay *
		// 0.5 s, so two found, one missing and one wrong card start at 0, 0.5, 1 and 1.5 s.
		for (int i = 0 ; i < m_LevRes.m_LFound.Length ; i += 1)
		{
			if (m_LevRes.m_LFound[i] != null)
			{
				MthCardBase cardTarget;
				Vector2 pos;
				Vector2 posT;
				
				cardTarget = m_LevRes.m_LFound[i].Clone();
				
				pos = MthBoard.m_Instance.GetMirrorPos(new Vector2(cardTarget.m_WL2.x + cardTarget.m_WL2.width, cardTarget.m_WL2.y));
				posT = cardTarget.GetGlobalSize();
				m_LRect.Add(new Rect(pos.x - posT.x / 2, pos.y - posT.y / 2, posT.x, posT.y));
				
				Vector3 posCenter = new Vector2(cardTarget.m_WL2.x + cardTarget.m_WL2.width/2, cardTarget.m_WL2.y + cardTarget.m_WL2.height/2);	
				
				// arrivee au centre de l'ecran
				{
					cardTarget.m_WL2.x = cardTarget.m_WG2.x = GUIUtil.IpadScreen.x / 2 - cardTarget.m_WG2.width / 2 + cardTarget.m_DecalCardX/2;
					cardTarget.m_WL2.y = cardTarget.m_WG2.y = GUIUtil.IpadScreen.y / 2 - cardTarget.m_WG2.height / 2 + cardTarget.m_DecalCardY/2 -100;
				}
				
				// Index i addresses both m_LFound and m_BestSolution.m_LEqtGroupElt, so the two
				// must line up; the sign comes from the best solution.
				m_LevRes.m_EmptySide.Add(cardTarget, m_LevRes.m_BestSolution.m_LEqtGroupElt[i].m_Positiv, false);
				resSerie = new ActionSerie();
				resSerie.AddAction(new ActionWait(delay * 5f / 10f));
				resSerie.AddAction(CreateAnimGoToPosParabola(cardTarget, pos, 40, 400, 600));
					// flash
					ActionParallel resP2 = new ActionParallel();
					// Particle objects are instantiated while the action is built, not when the
					// flash plays.
					GameObject objParticle = (GameObject)Object.Instantiate(parLight, Vector3.zero, Quaternion.identity);
					resP2.AddAction(new ActionParticle(objParticle, 0.5f, posCenter));
					resSerie.AddAction(resP2);
				
				res.AddAction(resSerie);
				delay += 1.0f;
			}
		}
		
		// nb de cartes manquante
		for (int i = 0 ; i < m_LevRes.m_LFound.Length ; i += 1)
		{
			// Missing cards are cloned from the best solution and placed through GetEmptyPos;
			// their rect is recorded before the next iteration's call.
			if (m_LevRes.m_LFound[i] == null)
			{
				MthCardBase cardTarget = m_LevRes.m_BestSolution.m_LEqtGroupElt[i].m_Value.Clone();
				Vector2 posT = GetEmptyPos();
				Vector2 posT2 = cardTarget.GetGlobalSize();
				m_LRect.Add(new Rect(posT.x - posT2.x / 2, posT.y - posT2.y / 2, posT2.x, posT2.y));
				
				// arrivee au centre de l'ecran
				{
					cardTarget.m_WL2.x = cardTarget.m_WG2.x = GUIUtil.IpadScreen.x / 2 - cardTarget.m_WG2.width / 2 + cardTarget.m_DecalCardX/2;
					cardTarget.m_WL2.y = cardTarget.m_WG2.y = GUIUtil.IpadScreen.y / 2 - cardTarget.m_WG2.height / 2 + cardTarget.m_DecalCardY/2 -100;
				}
				
				m_LevRes.m_EmptySide.Add(cardTarget, m_LevRes.m_BestSolution.m_LEqtGroupElt[i].m_Positiv, false);
				
				resSerie = new ActionSerie();
				resSerie.AddAction(new ActionWait(delay * 5f / 10f));
				resSerie.AddAction(CreateAnimGoToPosParabola(cardTarget, posT, 40, 400, 600));
				
				res.AddAction(resSerie);
				delay += 1.0f;
			}
		}
		
		// mauvais membres
		for (int i = 0 ; i < m_LevRes.m_LIsGood.Length ; i += 1)
		{
			// Wrong player cards are neither cloned nor moved; they only get a 2.5-second particle
			// at their current center, indexed into m_PlayerSolution.
			if (!m_LevRes.m_LIsGood[i])
			{
				MthCardBase cardTarget;
				Vector2 posT;
				
				cardTarget = m_LevRes.m_PlayerSolution.m_LEqtGroupElt[i].m_Value;
				posT = new Vector2(cardTarget.m_WL2.x + cardTarget.m_WL2.width/2, cardTarget.m_WL2.y + cardTarget.m_WL2.height/2);	
				
				resSerie = new ActionSerie();
				resSerie.AddAction(new ActionWait(delay * 5f / 10f));
					// flash
					GameObject objParticle = (GameObject)Object.Instantiate(parParticule, Vector3.zero, Quaternion.identity);
					resSerie.AddAction(new ActionParticle(objParticle, 2.5f, posT));
				
				res.AddAction(resSerie);
				delay += 1.0f;
			}
		}
		
		return res;
	}
	
	public override bool OnGUI()
	{
		switch (m_State)
		{
		case State.Goto:
			// Fades the background by deltaTime per frame until its alpha reaches 0.1 or below,
			// while the move-to-center plays.
			if (TheFond.guiTexture.color.a > 0.1f)
			{
				Color cNew = TheFond.guiTexture.color;
				cNew.a-=Time.deltaTime;
				TheFond.guiTexture.color = cNew;
			}
			
			if (!m_ActionGoto.DoAction())
			{
				m_State = State.FirstWait;
				if (m_LevRes.m_CaisseIsOnLeftSide)
				{
					m_ActionWait = new ActionWait(1.5f);
				}
				else
				{
					m_ActionWait = new ActionWait(1.5f);
				}
			}
			break;
			
		case State.FirstWait:
			if (!m_ActionWait.DoAction())
			{
				// The board action is built only here, after the pause, so it reads the level
				// result as it stands at that moment.
				m_State = State.AttractFood;

				// attirer suppr unecard
				m_ActionAttractFood = CreateActionExpulseAndWin();
				m_ActionAttractFood.StartAction();
            }
			break;
			
		case State.AttractFood:
			if (!m_ActionAttractFood.DoAction())
			{
				m_State = State.Wait;
				m_ActionWait = new ActionWait(1.5f);
				m_ActionWait.StartAction();
			}
			break;
			
		case State.Wait:
			// A tap anywhere on screen ends the sequence early; otherwise it ends when the
			// 1.5-second wait finishes.
			if(MouseFinger.TestButton(new Rect(0, 0,Screen.width,Screen.height)))
				return false;
			
			return m_ActionWait.DoAction();
		}
		
		return true;
	}
}
