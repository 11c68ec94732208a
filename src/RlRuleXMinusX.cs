/*
 * Cancels a card against its opposite in the same sum by drag and drop. CanExecute finds opposite
 * siblings and registers them with RlSnapMgr. During the drag, the first and second passes pick
 * the nearest registered card and mark it as snapped. ExecuteDragEnd or ExecuteSnappingDragEnd
 * then checks the drop and calls ShowSolution, which plays a puff on the target, destroys the
 * dragged card and replaces the target with a 0 card or a hole. TrySimplify applies the same
 * cancellation to the equation tree, and also merges two equal text cards into a product with 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlRuleXMinusX : RlRuleBase
{
    public MthCardBase			m_CardStart;				// card from which the DnD is initiated
    /// <summary>
    /// Holds the target chosen in the second pass; it is null until a drag passes over a registered
    /// card.
    /// </summary>
    public MthCardBase			m_CardSnapped = null;
    
    private List<MthCardBase> ParentContainsInverse(MthCardBase _Card)
    {
        
        // The card itself is among the siblings tested. Each opposite sibling is also flagged as a
        // snap candidate through RlSnapMgr, so calling this changes board state.
        List<MthCardBase> res = new List<MthCardBase>();
        MthCardGroupAdd	gp = _Card.m_Parent as MthCardGroupAdd;
        if (gp != null)
        {
            int l = gp.Count();
            for (int i = 0 ; i < l ; ++i)
            {
                if (_Card.IsOppositeValue(gp.Get(i)))
                {
                    res.Add(gp.Get(i));
                }
            }
        }
        foreach (MthCardBase cb in res)
        {
            RlSnapMgr.AddCardTarget(cb);
        }
        return res;
    }
    //---------------------------------------------------------------
    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if(_Card==null)
        {
            return false;
        }

        {
            if (_Card.m_Parent is MthCardGroupAdd)
            {
                // CanExecute therefore registers snap targets as a side effect whenever it
                // succeeds.
                List<MthCardBase> res = ParentContainsInverse(_Card);
                return (res.Count > 0);
            }
        }
        
        return false;
    }

    //---------------------------------------------------------------
    public override void ExecuteDragStart(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        m_CardStart = _Card;
        // The start card is drawn as a phantom during the drag, and both drag-end handlers clear
        // the flag.
        m_CardStart.m_IsPhantom = true;
        m_CardSnapped = null;
    }
    
    //---------------------------------------------------------------
    public override bool ExecuteDragMoveFirstPass(MouseUtil.Evt _Evt, ref RlRuleBase.TargetInfo _TargetInfo)
    {
        Vector2 vStartPos = _Evt.m_Pos;
        // Only a card within half a card size of the pointer is considered.
        MthCardBase mcbClosest = MthLevelInst.m_Instance.FindNearestCardAtPos(vStartPos, PrefMgr.m_CardSize / 2.0f);
        
        bool bTarget = false;
        foreach (MthCardBase mcb in RlSnapMgr.m_LCardTarget)
        {
            // The nearest card must be in RlSnapMgr's target list, which holds every card passed
            // to AddCardTarget by any caller, and it must also pass the same-side check.
            if (mcbClosest == mcb && CardStartFromDeckOrEndOnSameSide(mcb))
                bTarget = true;
        }
        if (bTarget==false)
        {
            return false;
        }
        {
            if (mcbClosest!=null && !(mcbClosest is MthCardGroupAdd) && mcbClosest.IsOppositeValue(RlRuleMgr.m_Inst.m_CardDrag))
            {
                // The candidate replaces the one in _TargetInfo only if it is closer than DistMin,
                // so a closer candidate already recorded is kept.
                float fDist = GeometryUtil.DistToRect(mcbClosest.m_WG2, vStartPos);
                if(fDist < _TargetInfo.DistMin)
                {
                    _TargetInfo.DistMin = fDist;
                    _TargetInfo.m_Card = mcbClosest;
                    return true;
                }
            }
        }
        return false;
    }
    
    //---------------------------------------------------------------
    public override void ExecuteDragMoveSecondPass(MouseUtil.Evt _Evt, RlRuleBase.TargetInfo _TargetInfo)
    {
        // Marks the chosen card as selected and makes this rule the manager's snapped rule.
        m_CardSnapped = _TargetInfo.m_Card;
        m_CardSnapped.m_IsSnapSelected = true;
        RlRuleMgr.m_Inst.SnappedRule = this;
    }

    //---------------------------------------------------------------
    public override void ExecuteSnappingDragMove(MouseUtil.Evt _Evt)
    {
        Vector2 vStartPos = _Evt.m_Pos;
        MthCardBase mcbClosest = MthLevelInst.m_Instance.FindNearestCardAtPos(vStartPos, PrefMgr.m_CardSize / 2.0f);
        
        if (mcbClosest == m_CardSnapped)
        {//  on snap
            Vector2 vSnapPos;
            vSnapPos.x = m_CardSnapped.m_WG2.x;
            vSnapPos.y = m_CardSnapped.m_WG2.y;
        }
        else
        {
            // Leaving the snapped card drops the snap: both its selection flag and the manager's
            // snapped rule are cleared.
            m_CardSnapped.m_IsSnapSelected = false;
            RlRuleMgr.m_Inst.SnappedRule = null;
        }
    }

    //---------------------------------------------------------------
    public override bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // The phantom flag is reset before the check so that a refused drop shows the start card
        // again.
        m_CardStart.m_IsPhantom = false;
        if (CardCanAcceptDraggedCard(_Card)==true)
        {
            MthLevelInst.AddAMove();
            ShowSolution(_Card);
            ScPlayBase.m_CurrentScene.SetAvatarState(MthDecorAvatar.State.XminX);
            return true;
        }
        
        return false;
    }

    //---------------------------------------------------------------
    public override bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        MthLevelInst.AddAMove();
        m_CardStart.m_IsPhantom = false;
        if (CardCanAcceptDraggedCard(_Card)==true)
        {
            ShowSolution(_Card);
            ScPlayBase.m_CurrentScene.SetAvatarState(MthDecorAvatar.State.XminX);
            return true;
        }
        
        return false;
    }
    
    //---------------------------------------------------------------
    private bool CardCanAcceptDraggedCard(MthCardBase _CardEnd)
    {
        // The drop is refused for no card, for the start card itself, for a card on the other side
        // when the drag did not start on the deck, for a card inside a product, or for a card that
        // is not the opposite of the dragged card.
        if(_CardEnd==null || _CardEnd == m_CardStart || !CardStartFromDeckOrEndOnSameSide(_CardEnd) || (_CardEnd.m_Parent is MthCardGroupMult) || !_CardEnd.IsOppositeValue(RlRuleMgr.m_Inst.m_CardDrag) )
        {
            return false;
        }
        return true;
    }

    //-------------------------
    private bool CardStartFromDeckOrEndOnSameSide(MthCardBase _CardEnd)
    {
        // A drag from the deck may end on either side, but a board card must stay on its own side
        // of the equation.
        return MthLevelFunc.CardIsOnDeck(m_CardStart) || MthLevelFunc.CardsAreOnSameSide(m_CardStart, _CardEnd);
    }
    


    //---------------------------------------------------------------
    public void ShowSolution(MthCardBase _Card)
    {
        ActionSerie actSer = new ActionSerie();
        // Three actions are started separately: the puff at the target's global position and zoom,
        // the destruction of the dragged card followed by a refresh, and the replacement of the
        // target.
        ActionAnimPouf act = new ActionAnimPouf(_Card.GetGlobalPos(), _Card.m_ZG2, 0.5f);
        actSer.AddAction(act);
        StartAction(actSer);
        
        actSer = new ActionSerie();
        ActionCardDestroy actDestroy = new ActionCardDestroy(m_CardStart);
        actSer.AddAction(actDestroy);
        actSer.AddAction(new ActionRefreshBoard());
        StartAction(actSer);
        
        MthCardBase newCard;
        // In hole mode the target is replaced by an empty hole rather than a 0 card; either way
        // the new card takes the target's position.
        if (! MthLevelInst.m_Instance.m_Pto.m_CardHoleMode)
        {
            newCard = new MthCardEltNum(0, RlRuleMgr.GetPreferedCardType());
        }
        else
        {
            newCard = new MthCardHole();
        }
        newCard.CopyPosInfo(_Card);
        ActionCardReplace actRemplace = new ActionCardReplace(_Card, newCard);
        StartAction(actRemplace);

        StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_XmXTo0"));
    }

    //---------------------------------------------------------------
    public override bool TrySimplify(ref MthCardLine _Eqt, List<MthCardBase> _LCard)
    {
        bool bRet = false;
        bool bSimplif = false;
        do 
        {
            // The left side is simplified until nothing changes, then the right side; the result
            // is true if anything changed.
            bSimplif = ApplyOnGroup(_Eqt, true);
            if (bSimplif)
            {
                bRet = true;
            }
        }
        while (bSimplif);
        
        do 
        {
            bSimplif = ApplyOnGroup(_Eqt, false);
            if (bSimplif)
            {
                bRet = true;
            }
        }
        while (bSimplif);
        
        return bRet;
        
    }

    //---------------------------------------------------------------
    public override void ApplyRule(ref VfVerifMg.VfNode _CurrentNode, ref VfVerifMg.VfNode[] _ANode, ref int _NbNode,  MthCardLine _eqt, List<MthCardBase> _LCard, bool _ForcedAction = false)
    {

    }

    //---------------------------------------------------------------
    private bool ApplyOnGroup(MthCardLine _Eqt, bool _OnLeft) 
    {
        bool bRet = false;
        if (_OnLeft)
        {
            // The sides are cast directly, so a side that is not a sum throws here.
            bRet = SimplifySide((MthCardGroupAdd)_Eqt.m_LeftSide);
        }
        else
        {
            bRet = SimplifySide((MthCardGroupAdd)_Eqt.m_RightSide);
        }
        return bRet;
    }

    //---------------------------------------------------------------
    private bool SimplifySide(MthCardGroupBase _gp)
    {
        // One pair is handled per call. Cards are gathered from the group, and a text card i whose
        // parent is a sum is compared with each unmarked card j.
        List<MthCardBase> lWork = new List<MthCardBase>();
        _gp.GetLCardInGroup(ref lWork);
        bool[] aMarked = new bool[lWork.Count];
        for (int i = 0; i < lWork.Count; ++i)
        {
            if (!aMarked[i] && (lWork[i].m_Parent is MthCardGroupAdd))
            {
                for (int j = 0; j < lWork.Count; ++j)
                {
                    if (i != j && !aMarked[i] && !aMarked[j] && (lWork[i] is MthCardEltStr))
                    {
                        // Opposite values cancel: x and -x are both removed.
                        if (lWork[i].CompareAbsoluteValue(lWork[j]) == MthCardBase.ComparedAbsoluteValue.OppositeSign)
                        {
                            aMarked[i] = true;
                            aMarked[j] = true;
                            _gp.RemoveChild(lWork[i]);
                            _gp.RemoveChild(lWork[j]);
                            return true;
                        }
                        else if (lWork[i].CompareAbsoluteValue(lWork[j]) == MthCardBase.ComparedAbsoluteValue.SameSign)
                        {
                            aMarked[i] = true;
                            aMarked[j] = true;
                            // Equal values merge: x and x become a new product of a transparent x
                            // and 2, which is added to the group before the original cards are
                            // removed.
                            MthCardGroupMult gpMult = new MthCardGroupMult();
                            gpMult.Add(new MthCardEltStr(((MthCardEltStr)lWork[i]).m_StrValue, MthCardPto.CardType.Transparent));
                            gpMult.Add(new MthCardEltNum(2.0f, MthCardPto.CardType.Transparent));
                            _gp.Add(gpMult);
                            _gp.RemoveChild(lWork[i]);
                            _gp.RemoveChild(lWork[j]);
                            return true;
                        }
                    }
                }
            }
            // Once a card has been scanned as i it is marked, so later cards i only pair with
            // cards after them.
            aMarked[i] = true;
        }
        return false;
    }

//---------------------------------------------------------------
}
