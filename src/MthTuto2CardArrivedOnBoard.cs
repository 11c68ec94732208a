/*
 * Plays a scripted tutorial animation over the cards on the left side of the equation. The board
 * cards are hidden, and for each X card a clone of the key card with the happySquirrel texture is
 * added. Clones of the other text cards then rise from below into their slots, one after another.
 * StartAction builds two action sequences: DoAction runs the first until it ends, then starts the
 * second, and finishes the tutorial when that one ends too. A delegate step at the end of the
 * first sequence removes the text-card clones from the level's shared card list. EndAction empties
 * that list and sets the key card's texture back to Squirrel.
 */
using System.Collections.Generic;
using UnityEngine;

public class MthTuto2CardArrivedOnBoard : MthTutoBase
{
	public bool m_DoAction = true;

	/// <summary>
	/// Every card found recursively under the left side of the equation line. CustomDoAction later
	/// drops the non-X text cards from it, so later ShowCards calls touch only the cards that
	/// remain.
	/// </summary>
	private List<MthCardBase> m_LBoardCard;

	private ActionParallel m_ActParaCardZoom;

	private ActionSerie m_ActSerie;

	private ActionSerie m_ActSerie2;

	private ActionCardFadeTex m_ActFade;

	private ActionDelegate m_ActionCustomDelegate;

	/// <summary>
	/// Counts the flying clones scheduled so far. Each clone's start delay is 0.5 s times this
	/// count, so the first starts at once, the second after 0.5 s and the third after 1 s.
	/// </summary>
	private int m_NbrCard;

	/// <summary>
	/// One flag per slot of m_LPtoPos, set once GetCardPos has handed out that slot's position.
	/// This gives two cards with the same name two different slots.
	/// </summary>
	public bool[] m_IndexChecked;

	public MthLevelPto.StringPos[] m_LPtoPos;

	/// <summary>
	/// Is 0 while m_ActSerie runs and 1 while m_ActSerie2 runs. DoAction and OnGUI both branch on
	/// it.
	/// </summary>
	private int m_ActStep;

	private List<MthCardBase> m_LXCard;

	public override void StartAction()
	{
		m_DoAction = true;
		m_LBoardCard = new List<MthCardBase>();
		((MthCardGroupBase)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide).GetAllChildRecus(ref m_LBoardCard);
		m_ActSerie = new ActionSerie();
		m_ActSerie.AddAction(new ActionWait(1f));
		m_ActParaCardZoom = new ActionParallel();
		m_IndexChecked = new bool[m_LBoardCard.Count];
		for (int i = 0; i < m_IndexChecked.Length; i++)
		{
			m_IndexChecked[i] = false;
		}
		// The slot texts and positions are copied from the level's left-equation list into an
		// array sized to the number of board cards.
		m_LPtoPos = new MthLevelPto.StringPos[m_LBoardCard.Count];
		MthLevelInst.m_Instance.m_Pto.m_LLeftEqt.CopyTo(m_LPtoPos, 0);
		m_LXCard = new List<MthCardBase>();
		for (int j = 0; j < m_LBoardCard.Count; j++)
		{
			// X cards are handled in this first pass, so they claim matching slots in
			// m_IndexChecked before the text cards do in the next pass.
			if (MthLevelFunc.IsCardX(m_LBoardCard[j]))
			{
				// The key card's clone gets a zeroed global offset, the X card's slot position as
				// its local position, and a place in the level's m_LCardInde list.
				MthCardEltStr mthCardEltStr = MthCardBk.m_CardKey.Clone() as MthCardEltStr;
				mthCardEltStr.m_Tex = (Resources.Load("Images/Cartes/happySquirrel") as Texture2D);
				mthCardEltStr.m_Pto.m_TexIma = (Resources.Load("Images/Cartes/happySquirrel") as Texture2D);
				mthCardEltStr.m_Pto.m_TexName = "happySquirrel";
				MthLevelInst.m_Instance.m_LCardInde.Add(mthCardEltStr);
				Vector2 cardPos = GetCardPos(m_LBoardCard[j] as MthCardEltStr);
				mthCardEltStr.m_WG2.x = 0f;
				mthCardEltStr.m_WG2.y = 0f;
				mthCardEltStr.m_WL2.x = cardPos.x;
				mthCardEltStr.m_WL2.y = cardPos.y;
				m_LXCard.Add(m_LBoardCard[j]);
			}
		}
		for (int k = 0; k < m_LBoardCard.Count; k++)
		{
			// Only MthCardEltStr cards and their subclasses go on. Any other card is skipped here.
			if (!(m_LBoardCard[k] is MthCardEltStr) && !IsSubclassUtil.IsSubclassOf(m_LBoardCard[k].GetType(), typeof(MthCardEltStr)))
			{
				continue;
			}
			if (!MthLevelFunc.IsCardX(m_LBoardCard[k]))
			{
				// The clone starts at local (0, -100) and its series waits 0.5 × m_NbrCard s,
				// plays the missile sound, then zooms it to the card's slot. For example, the
				// third clone waits 1 s.
				MthCardBase mthCardBase = m_LBoardCard[k].Clone();
				mthCardBase.m_WG2.x = 0f;
				mthCardBase.m_WG2.y = 0f;
				mthCardBase.m_WL2.x = 0f;
				mthCardBase.m_WL2.y = -100f;
				ActionPlaySound actionPlaySound = new ActionPlaySound("Sons/SndEff_missile", 0.4f, 0f);
				ActionSerie actionSerie = new ActionSerie();
				actionSerie.AddAction(new ActionWait(0.5f * (float)m_NbrCard));
				actionSerie.AddAction(actionPlaySound);
				actionSerie.AddAction(new ActionCardZoom(mthCardBase, GetCardPos(m_LBoardCard[k] as MthCardEltStr), Vector2.one, 1f));
				m_ActParaCardZoom.AddAction(actionSerie);
				MthLevelInst.m_Instance.m_LCardInde.Add(mthCardBase);
				m_NbrCard++;
			}
		}
		// The first sequence runs: a 1 s wait, a 2.5 s wait, a texture fade on the first
		// m_LCardInde entry, a 1.2 s wait, all clone series in parallel, and last the delegate
		// step.
		m_ActSerie.AddAction(new ActionWait(2.5f));
		m_ActSerie.AddAction(new ActionCardFadeTex(MthLevelInst.m_Instance.m_LCardInde[0], Resources.Load("Images/Cartes/SquirrelAllRight") as Texture2D, 1.5f, 1f));
		m_ActSerie.AddAction(new ActionWait(1.2f));
		m_ActSerie.AddAction(m_ActParaCardZoom);
		// The delegate runs only after every clone series in the parallel action has been reached
		// in the sequence. It is the point where the text-card clones are removed.
		m_ActionCustomDelegate = new ActionDelegate();
		m_ActionCustomDelegate.DoActionEvent += CustomDoAction;
		m_ActSerie.AddAction(m_ActionCustomDelegate);
		// The second sequence is started by DoAction once the first one ends. It fades the first
		// m_LCardInde entry back to the Squirrel texture, runs ActionCineStartDisappear, then
		// holds for 2.5 s.
		m_ActSerie2 = new ActionSerie();
		m_ActFade = new ActionCardFadeTex(MthLevelInst.m_Instance.m_LCardInde[0], Resources.Load("Images/Cartes/Squirrel") as Texture2D, 1.5f, 1f);
		m_ActSerie2.AddAction(new ActionWait(1.4f));
		m_ActSerie2.AddAction(m_ActFade);
		m_ActSerie2.AddAction(new ActionCineStartDisappear(false));
		m_ActSerie2.AddAction(new ActionWait(2.5f));
		m_ActSerie.StartAction();
		// The board cards are hidden as soon as the sequence starts. The X particles and the box
		// effect are hidden as well, and the box effect reappears when the second sequence starts.
		ShowCards(false);
		m_StartTime = Time.time;
		MthLevelInst.m_Instance.m_DrawX.XParticleShow(false);
		MthLevelInst.m_Instance.m_DrawX.FxBoxSetVisible(false);
		m_ActStep = 0;
	}

	/// <summary>
	/// Returns the position of the first unclaimed slot whose text equals the card's name, and
	/// marks that slot as claimed. If no slot matches, it returns (0, 0). Two cards with the same
	/// name get the first and second matching slots, in call order.
	/// </summary>
	private Vector2 GetCardPos(MthCardEltStr _card)
	{
		Vector2 zero = Vector2.zero;
		for (int i = 0; i < m_LPtoPos.Length; i++)
		{
			if (!m_IndexChecked[i] && _card.m_Pto.m_CardName == m_LPtoPos[i].m_Txt)
			{
				m_IndexChecked[i] = true;
				return m_LPtoPos[i].m_Pos;
			}
		}
		return zero;
	}

	private void ShowCards(bool _value)
	{
		for (int i = 0; i < m_LBoardCard.Count; i++)
		{
			m_LBoardCard[i].m_ShowCard = _value;
		}
	}

	/// <summary>
	/// Returns true while the tutorial runs. After m_ActSerie2 ends, this sets m_DoAction to false,
	/// and the next call runs EndAction and returns false.
	/// </summary>
	public override bool DoAction()
	{
		if (!m_DoAction)
		{
			EndAction();
			return false;
		}
		if (m_ActStep == 0)
		{
			if (!m_ActSerie.DoAction())
			{
				m_ActStep = 1;
				m_ActSerie2.StartAction();
				MthLevelInst.m_Instance.m_DrawX.FxBoxSetVisible(true);
			}
		}
		else if (!m_ActSerie2.DoAction())
		{
			m_DoAction = false;
		}
		return true;
	}

	public bool CustomDoAction()
	{
		// All cards are shown first, and the remaining ones are hidden again after removal. As a
		// result, the removed text cards are left visible while the X cards stay hidden.
		ShowCards(true);
		for (int i = 0; i < m_LBoardCard.Count; i++)
		{
			if ((m_LBoardCard[i] is MthCardEltStr || IsSubclassUtil.IsSubclassOf(m_LBoardCard[i].GetType(), typeof(MthCardEltStr))) && !MthLevelFunc.IsCardX(m_LBoardCard[i]))
			{
				// Removing an item shifts the later items down, so i steps back to recheck the
				// same index.
				m_LBoardCard.Remove(m_LBoardCard[i]);
				i--;
			}
		}
		// Removes the text-card clones from the level's shared list, keeping the clones made for X
		// cards, with the same step-back rule.
		for (int j = 0; j < MthLevelInst.m_Instance.m_LCardInde.Count; j++)
		{
			if ((MthLevelInst.m_Instance.m_LCardInde[j] is MthCardEltStr || IsSubclassUtil.IsSubclassOf(MthLevelInst.m_Instance.m_LCardInde[j].GetType(), typeof(MthCardEltStr))) && !MthLevelFunc.IsCardX(MthLevelInst.m_Instance.m_LCardInde[j]))
			{
				MthLevelInst.m_Instance.m_LCardInde.Remove(MthLevelInst.m_Instance.m_LCardInde[j]);
				j--;
			}
		}
		ShowCards(false);
		return false;
	}

	/// <summary>
	/// Shows the remaining cards, empties the shared card list, and sets the key card's texture
	/// name and image to Squirrel.
	/// </summary>
	public override void EndAction()
	{
		ShowCards(true);
		MthLevelInst.m_Instance.m_LCardInde.Clear();
		MthCardBk.m_CardKey.m_Pto.m_TexName = "Squirrel";
		MthCardBk.m_CardKey.m_Pto.m_TexIma = (Resources.Load("Images/Cartes/Squirrel") as Texture2D);
	}

	/// <summary>
	/// Draws only the sequence for the current step. Returns false once the tutorial has finished.
	/// </summary>
	public override bool OnGUI()
	{
		if (m_ActStep == 0)
		{
			m_ActSerie.OnGUI();
		}
		if (m_ActStep == 1)
		{
			m_ActSerie2.OnGUI();
		}
		return m_DoAction;
	}
}
