/*
 * Animates a copy of a numerator card together with a dragged card, then shows a card of value 1
 * where the numerator was. StartAction clones the numerator and builds an ActionSerie with three
 * stages: both cards move onto the numerator's place, then they spread and tilt, then they shrink
 * to its centre while a hidden 1 card is shown and grows. StartAction starts the series and at
 * once replaces the original numerator in its parent with a new, hidden 1 card. DoAction steps the
 * series; after it ends, the next call runs EndAction, which removes the temporary cards from
 * m_LCardInde and shows the new card.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ActionAnimAdivA : ActionCardBase
{
	private Boolean m_DoAction = false;
	private MthCardBase m_CardNum, m_CardNumOriginal = null;
	private MthCardBase m_CardDrag;
	private MthCardBase CardOneCopie;
	
	public ActionAnimAdivA(MthCardBase _cardDen, MthCardBase _cardNum, MthCardBase _cardDrag)
	{
		m_CardDrag = _cardDrag;
		m_CardNumOriginal = _cardNum;
		// Only the clone is animated, so the original can be swapped out of the tree while the
		// clone is still moving.
		m_CardNum = m_CardNumOriginal.Clone();
	}

	ActionSerie m_ActSerie = new ActionSerie();
	ActionParallel m_ActShowNumDenum = new ActionParallel();
	ActionParallel m_ActHideNumDenum = new ActionParallel();
	
	public override void StartAction()
	{
		ActionDelegate d = new ActionDelegate();
		d.m_DoAction = true;
		
		m_DoAction = true;
		
		
		
		// Captured before the original is replaced further down, because every later stage is
		// placed from this rect and zoom.
		Rect CardNumOriginalOldRect = m_CardNumOriginal.m_DplMgrComputedRect;
		Vector2 CardNumOriginalOldZoom = m_CardNumOriginal.m_DplMgrComputedZoom;
		
		
		CardOneCopie = new MthCardEltNum(1f, RlRuleMgr.PreferedCardType);
		// The 1 card starts at the centre of the numerator's rect with zero zoom, so it cannot be
		// seen until the last stage zooms it to initZoom.
		CardOneCopie.m_WG2 = CardOneCopie.m_WL2 = CardNumOriginalOldRect;
		CardOneCopie.m_WG2.x = CardOneCopie.m_WL2.x = CardNumOriginalOldRect.center.x;
		CardOneCopie.m_WG2.y = CardOneCopie.m_WL2.y = CardNumOriginalOldRect.center.y;
		CardOneCopie.m_ZL2.x = 0f;
		CardOneCopie.m_ZL2.y = 0f;
		
		CardOneCopie.ShowCard(false);
		
		
		// Every card added to m_LCardInde here is removed again in EndAction.
		MthLevelInst.m_Instance.m_LCardInde.Add(CardOneCopie);
		
		
		m_CardNum.m_WL2 = m_CardNumOriginal.m_WG2;
		m_CardNum.m_ZL2 = m_CardNumOriginal.m_ZG2;
		MthLevelInst.m_Instance.m_LCardInde.Add(m_CardNum); // on copie la position et le zoom du numérateur
		MthLevelInst.m_Instance.m_LCardInde.Add(m_CardDrag);
		
		ActionParallel ap_init = new ActionParallel();
		ap_init.AddAction(new ActionCardZoom(m_CardDrag, new Vector2(m_CardNumOriginal.m_DplMgrComputedRect.x, m_CardNumOriginal.m_DplMgrComputedRect.y), m_CardNumOriginal.m_DplMgrComputedZoom, 0.1f ));
		ap_init.AddAction(new ActionCardZoom(m_CardNum, new Vector2(m_CardNumOriginal.m_DplMgrComputedRect.x, m_CardNumOriginal.m_DplMgrComputedRect.y), m_CardNumOriginal.m_DplMgrComputedZoom, 0.1f ));
		
		
		m_ActSerie.AddAction(ap_init);
		
		// Case numérateur + dénumérateur
		Vector2 centerPos = new Vector2(CardNumOriginalOldRect.x, CardNumOriginalOldRect.y);
		Vector2 initZoom = CardNumOriginalOldZoom;
		
		// Each card grows by a fifth of its zoom, e.g. (1,1) becomes (1.2,1.2), and moves 15 units
		// sideways in the opposite direction to the other card.
		m_ActShowNumDenum.AddAction( new ActionCardZoom(m_CardNum, centerPos + new Vector2(-15, -5), initZoom + new Vector2(initZoom.x/5, initZoom.y/5), 0.1f ));
		m_ActShowNumDenum.AddAction( new ActionCardZoom(m_CardDrag, centerPos + new Vector2(15, 5), initZoom + new Vector2(initZoom.x/5, initZoom.y/5), 0.1f ));
		m_ActShowNumDenum.AddAction( new ActionCardRotation(m_CardNum, -30));
		m_ActShowNumDenum.AddAction( new ActionCardRotation(m_CardDrag, 30));
		
		ActionDelegate d1 = new ActionDelegate();
		// Runs between the spread stage and the shrink stage, making the 1 card visible just
		// before it grows.
		d1.StartActionEvent += ShowCardOneCopie;
		
		
		float howLongShowDenum = 0.60f;
		m_ActHideNumDenum.AddAction( new ActionCardRotation(m_CardNum, 10, howLongShowDenum ));
		m_ActHideNumDenum.AddAction( new ActionCardRotation(m_CardDrag, -10, howLongShowDenum ));
		m_ActHideNumDenum.AddAction( new ActionCardZoom(m_CardNum, CardNumOriginalOldRect.center, Vector2.zero, howLongShowDenum ));
		m_ActHideNumDenum.AddAction( new ActionCardZoom(m_CardDrag, CardNumOriginalOldRect.center, Vector2.zero, howLongShowDenum ));
		m_ActHideNumDenum.AddAction( new ActionCardZoom(CardOneCopie, centerPos, initZoom, howLongShowDenum ));
		
		m_ActSerie.AddAction(m_ActShowNumDenum);
		m_ActSerie.AddAction(d1);
		m_ActSerie.AddAction(m_ActHideNumDenum);
		
		m_ActSerie.StartAction();
		
		
		MthCardBase card_den = new MthCardEltNum(1f, RlRuleMgr.PreferedCardType);
		// The swap happens when the animation starts, not when it ends; the new card stays hidden
		// until EndAction shows it.
		m_CardNumOriginal.m_Parent.ReplaceChild(m_CardNumOriginal,card_den);
		m_CardNumOriginal = card_den;
		
		m_CardNumOriginal.ShowCard(false);
		
	}
	
	void InitData()
	{
	}

	public override bool DoAction()
	{
		if (!m_DoAction)
		{
			// This is reached on the call after the series finishes, so DoAction returns true once
			// more before it returns false.
			EndAction();
			return false;
		}
		
		
		if (!m_ActSerie.DoAction())
		{
			m_DoAction = false;
		}
		
		return true;
	}
	
	public override void EndAction()
	{
		MthLevelInst.m_Instance.m_LCardInde.Remove(m_CardDrag);
		MthLevelInst.m_Instance.m_LCardInde.Remove(m_CardNum);
		m_CardNumOriginal.ShowCard(true);
	
		MthLevelInst.m_Instance.m_LCardInde.Remove(CardOneCopie);
	}
	
	void ShowCardOneCopie()
	{
		CardOneCopie.ShowCard(true);
	}
	
	
}
