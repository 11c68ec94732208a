/*
 * Rebuilds the level's deck from the cards in the current equation, all within StartAction. The
 * deck's card-name list is reset to three fixed cards: a 1, the bubble card and a 0.
 * ComputeNewDeck then walks both sides of the equation line and appends each card name that is not
 * already present. The deck group is then cleared and refilled by decoding each name in order, and
 * deck positions are recomputed. m_DoAction is already false, so DoAction returns false on its
 * first call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionComputeDeckFromEq : ActionBase
{
	public ScPlayBase m_RootScene;
	public MthCardEltNum m_CdZero;
	
	public bool m_DoAction;
	
	
	public ActionComputeDeckFromEq (ScPlayBase _ScRoot)
	{
		m_RootScene = _ScRoot;
		m_CdZero = new MthCardEltNum(0,RlRuleMgr.PreferedCardType);
	}

	public override void StartAction ()
	{
		m_RootScene.m_LvlInstance.m_CardGroupDeck.m_LEqtGroupElt.Clear();
		m_RootScene.m_LvlInstance.m_CardGroupDeck.m_LEqtGroupElt = new List<MthCardGroupBase.EqtGroupElt>();

		m_RootScene.m_LvlInstance.m_Pto.m_LDeckCardStr.Clear();

		
		MthCardEltNum CdPlus = new MthCardEltNum(1,RlRuleMgr.PreferedCardType);
		m_RootScene.m_LvlInstance.m_Pto.m_LDeckCardStr.Add(CdPlus.m_Pto.m_CardName);
		m_RootScene.m_LvlInstance.m_Pto.m_LDeckCardStr.Add(MthCardBk.m_CardBubble.m_Pto.m_CardName);
		m_RootScene.m_LvlInstance.m_Pto.m_LDeckCardStr.Add(m_CdZero.m_Pto.m_CardName);

		// The right side is walked before the left, so the right side's new card names come first
		// after the three fixed ones.
		ComputeNewDeck(((MthCardGroupAdd)m_RootScene.m_LvlInstance.GetEqtLine().m_RightSide).m_LEqtGroupElt);
		ComputeNewDeck(((MthCardGroupAdd)m_RootScene.m_LvlInstance.GetEqtLine().m_LeftSide).m_LEqtGroupElt);

		m_RootScene.m_LvlInstance.m_CardGroupDeck.Clear();

		for(int i =0;i<m_RootScene.m_LvlInstance.m_Pto.m_LDeckCardStr.Count;i++)
		{
			bool isGood = true;
			MthCardBase temp = MthCardDecoder.Decode(ref isGood,m_RootScene.m_LvlInstance.m_Pto.m_LDeckCardStr[i]);
			m_RootScene.m_LvlInstance.m_CardGroupDeck.Add(temp);
		}

		// Positions are created after the refill, so they cover the final list of decoded cards.
		m_RootScene.m_LvlInstance.CreateDeckPosition();
		m_DoAction = false;

	}
	// n'ajoute pas lui meme

	void ComputeNewDeck(List<MthCardGroupBase.EqtGroupElt> _list)
	{
		
		// Group cards are walked recursively; leaf cards are cast to MthCardEltStr to read their
		// name.
		foreach(MthCardGroupBase.EqtGroupElt el in _list)
		{
			if( el.m_Value.IsAGroup() == true )
			{
				ComputeNewDeck(((MthCardGroupBase)el.m_Value).m_LEqtGroupElt);
			}
			else
			{
				// Si la carte n'est pas dans le deck, on l'ajoute
				if(!m_RootScene.m_LvlInstance.m_Pto.m_LDeckCardStr.Contains(((MthCardEltStr)el.m_Value).m_Pto.m_CardName))
				{
					m_RootScene.m_LvlInstance.m_CardGroupDeck.Add(el.m_Value);
					m_RootScene.m_LvlInstance.m_Pto.m_LDeckCardStr.Add(((MthCardEltStr)el.m_Value).m_Pto.m_CardName);
				}
			}
		}
	}
	
	public override bool DoAction ()
	{
		if(!m_DoAction)
		{
			return false;
		}
		
		return true;
	}


	public override void EndAction ()
	{
		base.EndAction ();
		
	}
	
}
