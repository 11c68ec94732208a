/*
 * A two-step rule that rewrites a 1 as a product of two empty holes and then fills every hole with
 * a card the player picks. In Waiting, CanExecute accepts a qualifying 1 and keeps its parent
 * group, and a long enough drag builds the holes and sets non-automatic mode. In ChooseTheCard, a
 * click replaces all holes on both sides, and both that click and Abort return the rule to
 * Waiting.
 */
using System.Collections.Generic;

public class RlRuleCreateAOnA : RlRuleBase
{
	public enum State
	{
		Waiting,
		ChooseTheCard
	}
	public MthCardBase m_Card;
	public MthCardGroupMult m_mcgm;
	private MthCardGroupAdd m_mcga;
	public RlRuleCreateAOnA.State m_State;
	/// <summary>
	/// The card must be a number equal to 1, not on the deck, not an empty bubble and not a
	/// denominator, with a multiplication or addition group as its parent; the parent that is kept
	/// decides how ExecuteDragEndWaiting builds the holes.
	/// </summary>
	public bool CanExecuteWaiting(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		if (_Card == null)
		{
			return false;
		}
		if (MthLevelFunc.CardIsOnDeck(_Card))
		{
			return false;
		}
		if (MthLevelFunc.IsCardEmptyBubble(_Card))
		{
			return false;
		}
		if (!(_Card is MthCardEltNum))
		{
			return false;
		}
		MthCardEltNum mthCardEltNum = _Card as MthCardEltNum;
		if (mthCardEltNum != null && mthCardEltNum.m_Value != 1f)
		{
			return false;
		}
		if (_Card.IsDeno())
		{
			return false;
		}
		this.m_mcgm = null;
		this.m_mcga = null;
		this.m_Card = _Card;
		MthCardBase parent = _Card.m_Parent;
		if (parent != null && parent is MthCardGroupMult)
		{
			this.m_mcgm = (parent as MthCardGroupMult);
			return true;
		}
		if (parent != null && parent is MthCardGroupAdd)
		{
			this.m_mcga = (parent as MthCardGroupAdd);
			return true;
		}
		return false;
	}
	public bool ExecuteDragEndWaiting(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		// The drag must increase y by at least half the card's height: 20 on a card 50 high
		// passes, while 20 on a card 60 high does not.
		if (_Evt.m_Pos.y <= _Evt.m_StartPos.y)
		{
			return false;
		}
		if (UnityEngine.Mathf.Abs(_Evt.m_Pos.y - _Evt.m_StartPos.y) < this.m_Card.m_WG2.height / 2f)
		{
			return false;
		}
		// Inside a product, the 1 becomes a hole and a second hole is appended; inside a sum, a
		// new product of two holes takes the 1's position and its slot.
		if (this.m_mcgm != null)
		{
			this.m_mcgm.ReplaceChild(this.m_Card, MthCardBk.m_CardHole.Clone());
			this.m_mcgm.Add(MthCardBk.m_CardHole.Clone(), false, false);
		}
		else
		{
			this.m_mcgm = new MthCardGroupMult();
			this.m_mcgm.Add(MthCardBk.m_CardHole.Clone(), true, false);
			this.m_mcgm.Add(MthCardBk.m_CardHole.Clone(), false, false);
			this.m_mcgm.CopyPosInfo(this.m_Card);
			this.m_mcga.ReplaceChild(this.m_Card, this.m_mcgm);
		}
		RlRuleMgr.m_Inst.SetNonAutoMode(this);
		this.m_State = RlRuleCreateAOnA.State.ChooseTheCard;
		return true;
	}
	public bool CanExecuteChoose(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		if (_Card == null)
		{
			return false;
		}
		// Holes, capsules, bubbles and zeros are refused; deck cards are accepted even when they
		// are groups, while groups on the board are not.
		if (_Card is MthCardCapsule || _Card is MthCardEltBubble)
		{
			return false;
		}
		if (_Card is MthCardHole)
		{
			return false;
		}
		if (_Card is MthCardEltNum && (_Card as MthCardEltNum).m_Value == 0f)
		{
			return false;
		}
		if (MthLevelFunc.CardIsOnDeck(_Card))
		{
			return true;
		}
		if (_Card is MthCardGroupBase)
		{
			return false;
		}
		return true;
	}
	public void ExecuteClicChoose(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		List<MthCardBase> list = new List<MthCardBase>();
		MthLevelInst.m_Instance.GetEqtLine().m_LeftSide.CountCard(list, (MthCardEltStr)MthCardBk.m_CardHole, false);
		MthLevelInst.m_Instance.GetEqtLine().m_RightSide.CountCard(list, (MthCardEltStr)MthCardBk.m_CardHole, false);
		// Each hole found on either side gets its own clone of the chosen card.
		for (int i = 0; i < list.Count; i++)
		{
			list[i].m_Parent.ReplaceChild(list[i], _Card.Clone());
		}
		base.m_IsNonAutoFinished = true;
		this.m_State = RlRuleCreateAOnA.State.Waiting;
		base.StartAction(new ActionPlaySound("Sons/SndEff_Rule_a_by_a", 1f, 0f));
		MthLevelInst.AddAMove();
	}
	public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		RlRuleCreateAOnA.State state = this.m_State;
		if (state == RlRuleCreateAOnA.State.Waiting)
		{
			return this.CanExecuteWaiting(_Evt, _Card);
		}
		if (state == RlRuleCreateAOnA.State.ChooseTheCard)
		{
			return this.CanExecuteChoose(_Evt, _Card);
		}
		return false;
	}
	public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		RlRuleCreateAOnA.State state = this.m_State;
		if (state != RlRuleCreateAOnA.State.Waiting)
		{
			if (state == RlRuleCreateAOnA.State.ChooseTheCard)
			{
				this.ExecuteClicChoose(_Evt, _Card);
			}
		}
	}
	public override bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		RlRuleCreateAOnA.State state = this.m_State;
		if (state == RlRuleCreateAOnA.State.Waiting)
		{
			return this.ExecuteDragEndWaiting(_Evt, _Card);
		}
		if (state == RlRuleCreateAOnA.State.ChooseTheCard)
		{
			return false;
		}
		return false;
	}
	public override void Abort()
	{
		base.Abort();
		this.m_State = RlRuleCreateAOnA.State.Waiting;
	}
}
