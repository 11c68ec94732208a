/*
 * Factors one card out of an entire sum through a click followed by drags. Clicking a card checks
 * that every term of its enclosing sum holds an equal value on the same side. If at least two
 * terms do, a round target appears above the sum and the rule switches to non-auto mode. The
 * player then drags each matching factor onto the round, where a clone of it is drawn. When the
 * last factor lands, the originals animate away and the sum is replaced by the factor times a sum
 * of the leftover cofactors. m_State routes each mouse event to its handler, and Abort returns the
 * state to Waiting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RlRuleFactorize2 : RlRuleSnapTargetBase
{
	public enum State
	{
		Waiting,
		AddToRound,
		JoinFactors,
	}
	/// <summary>
	/// Becomes AddToRound on the first click, and goes back to Waiting once every factor is
	/// collected or when Abort is called.
	/// </summary>
	State m_State = State.Waiting;

    public MthCardGroupAdd m_ParentAdd;
	Texture2D           m_TexRound;
	/// <summary>
	/// The round's hit area: the texture's size centred on m_PosRound. It serves as the snap
	/// target, the drag-start test and the event rectangle.
	/// </summary>
	Rect				m_RectRound;

	ActionShowTexture   m_ActionShowRound;

	/// <summary>
	/// True when the factor lies on top. It decides which side of a product counts as a match and
	/// where the factor goes in the result.
	/// </summary>
	bool m_IsAbove = true;
    MthCardGroupMult m_ResultMult;
    /// <summary>
    /// Factors not yet dropped on the round. The list shrinks on each drop, and reaching zero
    /// triggers the factorisation.
    /// </summary>
    List<MthCardBase> m_ListFactorTmp = new List<MthCardBase>();
    /// <summary>
    /// A separate copy made when the rule is offered. It survives the collection and drives both
    /// the vanish animation and the rebuild.
    /// </summary>
    List<MthCardBase> m_ListFactor = new List<MthCardBase>();
    /// <summary>
    /// Clones dropped on the round, kept in drop order.
    /// </summary>
    List<MthCardBase> m_ListCollected = new List<MthCardBase>();

    Vector2 m_PosRound = new Vector2();

    /// <summary>
    /// Draw actions that keep the clones visible at the round; they are ended before the rebuild.
    /// </summary>
    List<ActionDrawCard> m_LActionDrawFactor = new List<ActionDrawCard>();

    public RlRuleFactorize2()
    {
		m_TexRound = Resources.Load("Anims/brackets/FactorizeArea") as Texture2D;
    }

    //Find ParentAdd : _Card or _Card.Parent
    MthCardGroupAdd FindParentAdd(MthCardBase _Card)
    {
        MthCardGroupAdd mcgaadd = null;
        if (_Card.m_Parent == null)
		{
            return null;
		}

        MthCardBase mcbParent = _Card.m_Parent;
        if (mcbParent is MthCardGroupAdd)
        {
            mcgaadd = (MthCardGroupAdd)mcbParent;
        }
        else if (mcbParent is MthCardGroupMult && mcbParent.m_Parent != null && mcbParent.m_Parent is MthCardGroupAdd)
        {
            mcgaadd = (MthCardGroupAdd)mcbParent.m_Parent;
        }
        return mcgaadd;
    }


    bool CardIsAbove(MthCardBase _Card)
    {
        MthCardGroupBase parentOfCard = (MthCardGroupBase)_Card.m_Parent;

        if (parentOfCard is MthCardGroupMult)
        {
            return parentOfCard.CardIsPositiv(_Card);
        }
        return true;
    }

    List<MthCardBase> ParentAddContainsSameCard(MthCardBase _Card)
    {
        List<MthCardBase> ret = new List<MthCardBase>();

        m_ParentAdd = FindParentAdd(_Card);

        // Sums on the left or right board are excluded. Null, not an empty list, signals that the
        // rule does not apply.
        if (m_ParentAdd == null || MthLevelFunc.CardIsLeftOrRightBoard(m_ParentAdd))
        {
            return null;
        }
        m_IsAbove = CardIsAbove(_Card);

        // Example: for 2*x + 3*x with x picked, each product yields its x, giving two factors. For
        // x + y, the term y matches nothing and the method returns null.
        foreach (MthCardGroupBase.EqtGroupElt ege in m_ParentAdd.m_LEqtGroupElt)
        {
            MthCardBase _CardInNode = ege.m_Value;
            bool cardFound = false;

            // Every term must be the card itself or a product holding a factor equal to the card
            // on the same side; one miss cancels the rule. Only the first match per product is
            // kept.
            if (_CardInNode is MthCardGroupMult )
            {
                MthCardGroupMult mcgm = (MthCardGroupMult)_CardInNode;
                foreach (MthCardGroupBase.EqtGroupElt ege2 in mcgm.m_LEqtGroupElt)
                {
                    MthCardBase _CardInNode2 = ege2.m_Value;
                    // The side is compared with the element's own m_Positiv flag.
                    if (_Card.IsSameValue(_CardInNode2) && m_IsAbove == ege2.m_Positiv)
                    {
                        ret.Add(_CardInNode2);
                        cardFound = true;
                        break;
                    }
                }
            }
            else if (m_IsAbove && _Card.IsSameValue(_CardInNode))
            {
                // A plain term matches only when the factor is on top, as the first x in x + 2*x.
                ret.Add(_CardInNode);
                cardFound = true;
            }

            if (!cardFound)
            {
                return null;
            }
        }
        return ret;
    }

    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        switch (m_State)
		{
		case State.Waiting:    return CanExecuteWaiting(_Evt, _Card);
		case State.AddToRound: return CanExecuteAddToRound(_Evt, _Card);
		case State.JoinFactors:return CanExecuteJoinFactors(_Evt, _Card);
		}
		return false;
    }
	public bool CanExecuteWaiting(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		// Each time the rule is probed, the finished flag is cleared and the clicked card is
		// remembered.
		m_IsNonAutoFinished = false;
        m_CardStart = _Card;

        if (_Card == null)
            return false;

        m_ListFactorTmp = ParentAddContainsSameCard(_Card);
        if (m_ListFactorTmp == null)
        {
            return false;
        }
        // GetRange makes a copy, so removing collected cards from m_ListFactorTmp leaves
        // m_ListFactor whole.
        m_ListFactor = m_ListFactorTmp.GetRange(0, m_ListFactorTmp.Count);

        // At least two terms are needed; the search returns null when a term holds no matching
        // factor.
        return (m_ListFactorTmp.Count > 1);
	}

	public bool CanExecuteAddToRound(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
		// While collecting, only a drag that starts on a factor still waiting is accepted.
		return ((_Evt.m_Type == MouseUtil.Type.DragStart) &&
				m_ListFactorTmp.Contains(_Card));
	}
	public bool CanExecuteJoinFactors(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
		if (_Evt.m_Type != MouseUtil.Type.DragStart)
			return false;
		
		// In JoinFactors, only drags that start inside the round are accepted.
		if (!m_RectRound.Contains(_Evt.m_StartPos))
            return false;

        return true;
    }

	void CreateRoundAppearsAnim()
	{
        m_ParentAdd.m_Bracket.m_ForceArmoredStyle = true;
		// The round sits on the sum's top edge, horizontally centred: a sum at x=100 with width
		// 200 places it at x=200.
		m_PosRound.x = m_ParentAdd.m_WG2.x + m_ParentAdd.m_WG2.width / 2;
		m_PosRound.y = m_ParentAdd.m_WG2.y; 

		ActionParallel ap = new ActionParallel();

		ap.AddAction(new ActionPlaySound("Sons/SndEff_ParticleWizz", 1, 0));

        m_ActionShowRound = new ActionShowTexture(m_PosRound, Vector2.zero, m_TexRound, 1000);
        List<PosTarget> lpt = new List<PosTarget>();
		// The hit rectangle is offset by half the texture size, so it is centred on m_PosRound.
		m_RectRound = new Rect(m_PosRound.x - m_TexRound.width/2f, m_PosRound.y - m_TexRound.height/2f, m_TexRound.width, m_TexRound.height);
        PosTarget pt = new PosTarget(m_PosRound,
                                     Vector2.zero, 
                                     0.0f,
                                     1.00f,
                                     0
                                    );
        lpt.Add(pt);

        pt = new PosTarget(new Vector2(m_RectRound.x, m_RectRound.y),
                            Vector2.one, 
                            0.5f,
                            1.00f,
                            0
);
        lpt.Add(pt);


        m_ActionShowRound.m_LPosTarget = lpt;

		ap.AddAction(m_ActionShowRound);

		StartAction(ap);
    }
    void AnimAndDoFactorize()
    {
        // The order matters. The originals start vanishing, Step1 inserts the result product and
        // moves the clones, the clone and round displays are ended, and only then does Step2
        // detach the originals from the sum.
        ActionSerie asers = new ActionSerie();
        ActionParallel aper = new ActionParallel();
        foreach (MthCardBase mcb in m_ListFactor)
        {
            ActionAnimKill1 aa = new ActionAnimKill1(mcb, ActionAnimKill1.Direction.Right, 0.25f);
            aper.AddAction(aa);
        }
        asers.AddAction(aper);
        StartAction(asers);

        ActionPlaySound aps = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_D_DeckToMult") ;
        StartAction(aps);

        DoFactorizeStep1();



        if (m_LActionDrawFactor.Count != 0)
        {
            foreach (ActionDrawCard adc in m_LActionDrawFactor)
            {
                adc.EndAction();
                RemoveAction(adc);
            }
            // Cleared so that a later run does not end stale actions.
            m_LActionDrawFactor.Clear();
        }

        if (m_ActionShowRound != null)
        {
            m_ActionShowRound.EndAction();
            RemoveAction(m_ActionShowRound);
            // Set to null so that a repeated call skips this block.
            m_ActionShowRound = null;
        }


        DoFactorizeStep2();
    }
    public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        switch (m_State)
        {
            case State.Waiting:    ExecuteClicWaiting(_Evt, _Card); break;
            case State.JoinFactors:ExecuteClicJoinFactors(_Evt, _Card); break;
        }
    }

	void ExecuteClicWaiting(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
        // Re-checks the list found by CanExecuteWaiting before entering collection mode.
        if (m_ListFactorTmp != null && m_ListFactorTmp.Count > 1)
        {
			RlRuleMgr.m_Inst.SetNonAutoMode(this);
            m_State = State.AddToRound;
			CreateRoundAppearsAnim();

			// Drops any clones left over from an earlier run.
			m_ListCollected.Clear();

			// During collection, the round rectangle is the only snap target.
			RegisterSnapTarget( new RlSnapTarget(m_RectRound, 
			                                        this,
			                                        _Card,
			                                        RlSnapTarget.Orientation.Complete));
		}
	}
	
	void ExecuteClicJoinFactors(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
        AnimAndDoFactorize();
        // The count is zero once every factor has been dropped. The rule then counts one move and
        // resets through Abort.
        if (m_ListFactorTmp.Count == 0)
        {
            m_State = State.Waiting;
			MthLevelInst.AddAMove();
			Abort();
        }

        // end factorize
        m_ListCollected.Clear();
		m_IsNonAutoFinished = true;
	}

    public override void ExecuteDragStart(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        switch (m_State)
        {
		    case State.AddToRound:
            {
                // The dragged factor turns into a phantom while it is carried.
                m_CardStart = _Card;
                m_CardStart.m_IsPhantom = true;

                break;
            }

            case State.JoinFactors:
            {
                // Requires at least one collected clone; the first clone stands in as the dragged
                // card.
                m_CardStart = m_ListCollected[0];
                RlRuleMgr.m_Inst.m_CardDrag = m_CardStart;
                m_CardStart.m_IsPhantom = true;
                break;
            }
        }
    }

    public override bool ExecuteNonAutoSnappingDragEnd( MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        switch (m_State)
        {
            case State.AddToRound:  return ExecuteNonAutoSnappingDragEnd_AddToRound(_Evt, _Card);
        }
        return false;
    }

    public bool ExecuteNonAutoSnappingDragEnd_AddToRound(MouseUtil.Evt _Evt, MthCardBase _Card)
    {        
		// A drop that missed the round leaves everything unchanged.
		if (m_RSTFound == null)
            return false;

        // Rejects a card that was already collected or is not one of the factors.
        if (!m_ListFactorTmp.Contains(m_CardStart))
            return false;

        m_ListFactorTmp.Remove(m_CardStart);

        // A clone is collected so that the original stays in the sum for Step2 to strip.
        MthCardBase f = m_CardStart.Clone();

        m_ListCollected.Add(f);

        ActionParallel ap = new ActionParallel();

        // Centres the clone on the round: the round position minus half the card's size.
        Vector2 PosToCopyTex = new Vector2(m_PosRound.x - f.m_WG2.width / 2,
                                            m_PosRound.y - f.m_WG2.height / 2);
        ActionDrawCard adc1 = new ActionDrawCard(f,
                                                PosToCopyTex,
                                                Vector2.one,
                                                1000);

        m_LActionDrawFactor.Add(adc1);

        ap.AddAction(adc1);

        ActionPlaySound aps = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_D_DeckToMult");
        ap.AddAction(aps);

        StartAction(ap);

        // The last drop completes the factorisation at once.
        if (m_ListFactorTmp.Count == 0)
        {
			ExecuteClicJoinFactors(_Evt, _Card);
        }
        else
        {
            RlRuleMgr.m_Inst.m_KeepPhantomCards = true;
        }

        return true;
    }

    public void SetCardPosToNull(MthCardBase _mcb)
    {
        _mcb.m_WL2.x = 0;
        _mcb.m_WL2.y = 0;
    }

    public void SetChildPosToNull(MthCardGroupBase _mcgb)
    {
        foreach (MthCardGroupBase.EqtGroupElt ege2 in _mcgb.m_LEqtGroupElt)
        {
            SetCardPosToNull(ege2.m_Value);
        }
    }


    // m_ResultMult is fill and displayed correctly
    // m_ParentAddd must be replaced by m_ResultMult
    // m_ResultMult must have Factors in first pos
    void DoFactorizeStep1()
    {
        m_ResultMult = new MthCardGroupMult();
        // The result product takes the sum's global position as its local position.
        m_ResultMult.m_WL2.x = m_ParentAdd.m_WG2.x;
        m_ResultMult.m_WL2.y = m_ParentAdd.m_WG2.y;

        // The target is the sum's left edge, vertically centred for the first clone: a sum at y=50
        // with height 80 and a 40-high card gives y=70.
        Vector2 PosTarget = new Vector2(m_ParentAdd.m_WG2.x, m_ParentAdd.m_WG2.y + m_ParentAdd.m_WG2.height/2 - m_ListCollected[0].m_WG2.height/2);

        // Only the first factor's clone enters the tree; the other factors are removed in Step2.
        MthCardBase f = m_ListFactor[0].Clone();         
        m_ResultMult.Add(f, m_IsAbove, false);                 //add first factor copy to ResultMult
        f.m_PercentMvtBehindX = 1;


        MthCardGroupBase parentOfAdd = m_ParentAdd.m_Parent as MthCardGroupBase;

        // Splices the result product into the sum's old slot, then adds the sum after the factor.
        // This gives factor*(sum) until Step2 swaps the sum out.
        parentOfAdd.ReplaceChild(m_ParentAdd, m_ResultMult);    // Parent of ParentAdd   ---> ParentAdd with ResultMult
        m_ResultMult.Add(m_ParentAdd);                          // ParentAdd was in parentOfAdd, add it to ResultMult

        ActionParallel ap = new ActionParallel();

        // Add first factor and show Dummy factors


        ActionAnimAppears1 aa = new ActionAnimAppears1(f,
                                                        ActionAnimAppears1.Direction.Left,
                                                        0.25f,
                                                        false,
														true);

        ap.AddAction(aa);

        // Each collected clone slides from where it is drawn to the target over 0.25.
        for (int i = 0; i < m_ListCollected.Count; i++)
        {
            Vector2 pos_i = new Vector2(m_ListCollected[i].m_WG2.x, m_ListCollected[i].m_WG2.y);
            ActionDrawCard adc = new ActionDrawCard(m_ListCollected[i],
                                                                    pos_i,
                                                                    PosTarget,
                                                                    m_ListCollected[i].m_ZG2,
                                                                    0.25f);
            ap.AddAction(adc);
        }

        StartAction(ap);
    }

    void DoFactorizeStep2()
    {
        MthCardGroupAdd newAdd_ = new MthCardGroupAdd();
        newAdd_.m_CanSimplify = false;
        // Each factor leaves its cofactor in the new sum: its product without the factor, or 1
        // when the term was the factor itself. So 2*x + x gives x*(2+1).
        for (int i = 0; i < m_ListFactor.Count; i++)
        {
            SetCardPosToNull( m_ListFactor[i] );
            if (m_ListFactor[i].m_Parent is MthCardGroupMult)
            {
                MthCardGroupMult me = (MthCardGroupMult)m_ListFactor[i].m_Parent;
                m_ParentAdd.RemoveChild(me);
                me.RemoveChild(m_ListFactor[i]);

                SetChildPosToNull(me);

                SetCardPosToNull(me);

                newAdd_.Add(me);
            }
            else
            {
                m_ParentAdd.RemoveChild(m_ListFactor[i]);
                newAdd_.Add(new MthCardEltNum(1, RlRuleMgr.GetPreferedCardType() ));
            }
        }
        // Swaps the old sum for the cofactor sum. This relies on Step1 having placed m_ParentAdd
        // inside m_ResultMult.
        m_ResultMult.ReplaceChild(m_ParentAdd, newAdd_);
    }

    public override void GetLEventRect(ref List<Rect> _LR)
    {
		// The round takes events only while the rule is collecting or joining.
		if (m_State == State.JoinFactors || m_State == State.AddToRound)
		{
            _LR.Add(m_RectRound);
		}
    }

    public override void Abort()
    {
        base.Abort();
        // Reset after the base abort, so the next probe starts from the click check again.
        m_State = State.Waiting;
    }
}
