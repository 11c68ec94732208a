/*
 * Shows a text and an arrow, then counts how often the card at index 0 of the deck group flips
 * between recto and verso. After three flips, the content is cleared and checking stops. DoAction
 * keeps returning true throughout.
 */
using UnityEngine;

public class MthTutoTurn : MthTutoTextArrow
{
	private bool m_ActionDone;

	private bool m_DeckCardLastIsRecto;

	private int m_CountDeckCardNbTurns;

	public override void StartAction()
	{
		m_ActionDone = false;
		AddText("MthTutoTurn", new Vector2(80f, 560f), -6f, FontMgr.Type.Tuto, 3);
		AddArrow(new Vector2(412f, 650f), "Images/Fx/Arrows/fl04");
		// Records the side before any flip, so the first change counts as one turn.
		m_DeckCardLastIsRecto = IsCardOnDeckRecto();
		m_CountDeckCardNbTurns = 0;
		base.StartAction();
	}

	private bool IsCardOnDeckRecto()
	{
		return MthLevelInst.m_Instance.m_CardGroupDeck.Get(0).m_IsRecto;
	}

	public override bool DoAction()
	{
		if (m_ActionDone)
		{
			return true;
		}
		bool isRecto = IsCardOnDeckRecto();
		if (isRecto != m_DeckCardLastIsRecto)
		{
			m_CountDeckCardNbTurns++;
			m_DeckCardLastIsRecto = isRecto;
		}
		if (m_CountDeckCardNbTurns >= 3)
		{
			Clear();
			m_ActionDone = true;
		}
		return true;
	}
}
