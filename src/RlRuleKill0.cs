/*
 * Removes zero cards from an equation, either on a click or drag by the player or automatically
 * during simplification and verification. CanExecute accepts only a numeric zero whose parent is a
 * sum or a product. ExecuteClic then picks the card or enclosing group to remove and queues the
 * animation and board refresh. TrySimplify and ApplyRule both collect every "0" leaf through
 * LookFor0 and destroy them straight away, ApplyRule doing so on a copy.
 */
using System.Collections.Generic;

// Rule that kills 0s
public class RlRuleKill0 : RlRuleBase {

    public RlRuleKill0() {
    }

    // True if a zero has been detected in the owner or not
    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card) {

        // No card was found
        if (_Card == null)
            return false;

        // It's not a number
        if (!(_Card is MthCardEltNum))
            return false;

        MthCardEltNum CardNbr = (MthCardEltNum)_Card;

        // Not that one either
        if (!CardNbr.Is0())
            return false;

        // If an ActionAnimKillZero is already running on this card, a kill is in progress, so a
        // second one is refused.
        if (_Card.m_Parent is MthCardGroupMult) {
            // Maybe we can deal with 0 having 1 dying !

            var _lCardAction = ScPlayBase.m_CurrentScene.m_ActionMgr.GetLActionCBFromCard(_Card);

            for (int i = 0; i < _lCardAction.Count; ++i) {
                if (_lCardAction[i] is ActionAnimKillZero) {
                    return false;
                }
            }
        }

        MthCardBase m_Parent = _Card.m_Parent;

        if (m_Parent != null) {
            if ((m_Parent is MthCardGroupAdd) || (m_Parent is MthCardGroupMult))
                return true;
        }

        return false;
    }

    public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card) {

        MthCardBase CardToDestroy = _Card;

        // Refused when the board side's group holds just one element that is not a group, or when
        // the card is a locked string card. In those cases only the forbidden animation and sound
        // play.
        if (((MthCardGroupBase)_Card.GetBoardParent()).m_LEqtGroupElt.Count == 1 && !((MthCardGroupBase)_Card.GetBoardParent()).m_LEqtGroupElt[0].m_Value.IsAGroup()
            || _Card is MthCardEltStr && (_Card as MthCardEltStr).m_Locked) {
            
            StartAction(new ActionAnimKill1Forbidden(_Card));
            StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_WrongSolution_tuer1"));
            return;
        }

        // A zero inside a product removes the whole product: in 3·0 + x the mult 3·0 is targeted.
        // If that mult is the only term of a sum sitting inside another mult, that outer mult is
        // targeted instead.
        if (_Card.m_Parent is MthCardGroupMult) {
            CardToDestroy = _Card.m_Parent;

            if (CardToDestroy.m_Parent is MthCardGroupAdd && ((MthCardGroupAdd)CardToDestroy.m_Parent).m_Parent is MthCardGroupMult && ((MthCardGroupAdd)CardToDestroy.m_Parent).m_LEqtGroupElt.Count == 1) {
                CardToDestroy = ((MthCardGroupAdd)CardToDestroy.m_Parent).m_Parent;
            }
        }

        // We replace the parent by the mult of the group add
        if (_Card.m_Parent is MthCardGroupAdd) {
            // A zero that is the only term of a bracketed sum inside a mult removes that mult. Any
            // other zero in a sum keeps CardToDestroy as the card itself, so only the zero goes.
            MthCardGroupAdd AddParent = (MthCardGroupAdd)_Card.m_Parent;

            if (AddParent.m_Bracket != null && AddParent.m_LEqtGroupElt.Count == 1 && AddParent.m_Parent is MthCardGroupMult)
                CardToDestroy = AddParent.m_Parent;
        }

        ActionSerie ASeries = new ActionSerie();

        // Groups go through the kill-zero animation and count as a move. A lone card is handed to
        // DestroyOrRespawn, and no move is added here.
        if (CardToDestroy.IsAGroup()) {
            ASeries.AddAction(new ActionAnimKillZero(_Card, (MthCardGroupBase)CardToDestroy));
            MthLevelInst.AddAMove();
        }
        
        else {
            DestroyOrRespawn(CardToDestroy);
        }

        ASeries.AddAction(new ActionRefreshBoard());
        StartAction(ASeries);

        ScPlayBase.m_CurrentScene.SetAvatarState(MthDecorAvatar.State.Kill0, _Card);
    }

    /// <summary>
    /// Starting a drag on a zero acts exactly like clicking it.
    /// </summary>
    public override void ExecuteDragStart(MouseUtil.Evt _Evt, MthCardBase _Card) {
        ExecuteClic(_Evt, _Card);
    }

    /// <summary>
    /// Depth-first walk that appends every leaf card whose string value is "0" to _List, in tree
    /// order.
    /// </summary>
    public void LookFor0(MthCardGroupBase _gp, ref List<MthCardBase> _List) {

        foreach (var child in _gp.m_LEqtGroupElt) {
            if (child.m_Value.IsAGroup()) {
                LookFor0((MthCardGroupBase)child.m_Value, ref _List);
                continue;
            }

            MthCardEltStr str = (MthCardEltStr)child.m_Value;

            if (str.m_StrValue == "0")
                _List.Add(child.m_Value);
        }
    }

    // Searches recursively for a 0 in _Card
    public override bool TrySimplify(ref MthCardLine _Eqt, List<MthCardBase> _LCard) {

        bool ActionHasBeenDone = false;

        List<MthCardBase> AllBase0 = new List<MthCardBase>();

        LookFor0((MthCardGroupBase)(_Eqt.m_LeftSide), ref AllBase0);
        LookFor0((MthCardGroupBase)(_Eqt.m_RightSide), ref AllBase0);

        if (AllBase0.Count > 0) {
            ActionHasBeenDone = true;
        }

        // Each destroy action is started and also run once immediately, so the zeros are gone
        // before the result is returned.
        foreach (var item in AllBase0) {
			ActionCardDestroy acd = new ActionCardDestroy(item);
			StartAction(acd);
			acd.DoAction();
        }

        return ActionHasBeenDone;
    }

    public override void ApplyRule(ref VfVerifMg.VfNode _CurrentNode, ref VfVerifMg.VfNode[] _ANode, ref int _NbNode, MthCardLine _eqt, List<MthCardBase> _LCard, bool _ForcedAction = false) {

        List<MthCardBase> AllBase0 = new List<MthCardBase>();

        // Works on a clone, so the caller's line stays unchanged and the altered copy becomes the
        // new node.
        MthCardLine cp = (MthCardLine)_eqt.Clone();

        LookFor0((MthCardGroupBase)(cp.m_LeftSide), ref AllBase0);
        LookFor0((MthCardGroupBase)(cp.m_RightSide), ref AllBase0);

		foreach (var item in AllBase0)
		{
			ActionCardDestroy acd = new ActionCardDestroy(item);
			StartAction(acd);
			acd.DoAction();
		}

		// The new node stores the current node's id as its parent and sits one layer deeper.
		// _ANode must have a free slot at index _NbNode.
		_ANode[_NbNode] = new VfVerifMg.VfNode(cp, _NbNode, _CurrentNode.m_MyID, _CurrentNode.m_MyCouche + 1);
		++_NbNode;
    }
}
