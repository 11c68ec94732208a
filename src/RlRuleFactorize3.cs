using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drag-and-drop rule that factors a value shared by every term of a sum: each copy is dragged into
/// a slot drawn above or below the sum, and once all are collected the sum is wrapped in a new
/// product holding the factor.
/// </summary>
public class RlRuleFactorize3 : RlRuleSnapTargetBase {

    public enum State {
        Waiting,
        AddToSlot
    }

    /// <summary>
    /// Waiting until a factor card is picked, then AddToSlot while the remaining copies are being
    /// collected.
    /// </summary>
    State m_State;

    /// <summary>
    /// When true, one drag end enters non-auto mode and the player drags each copy; when false, a
    /// single drag end collects every copy at once.
    /// </summary>
    public static bool m_DragAllFactor = true;

    bool m_IsAbove = true;
    ActionAnimAppears1.Direction m_AppearMoveDir = ActionAnimAppears1.Direction.Down;
    
    // Functionnal (data) variables
    // Variables for Compute use
    public MthCardGroupAdd m_ParentAdd;
    public MthCardGroupMult m_ParentMult;

    bool m_GroupHasDivision;
    bool m_HasOtherDivMembers;

    /// <summary>
    /// Shrinks as copies are collected, so it also marks which terms can still be dragged into the
    /// slot.
    /// </summary>
    List<MthCardBase> m_ListFactorContainers = new List<MthCardBase>();	// Contains MthCardGroupMult or a card, used when collecting a Factor
    List<MthCardBase> m_ListFactor = new List<MthCardBase>();			    // Contains cards, used when executing the rule
    List<MthCardBase> m_ListCollected = new List<MthCardBase>();
    ActionAnimKill1.Direction m_DisappearMoveDir;
    List<ActionDrawCard> m_LActionDrawFactor = new List<ActionDrawCard>();

    // Different textures used
    Texture2D m_TexSlot;
    Texture2D m_TexSlotMult;
    Texture2D m_TexSlotDiv;

    // Drag&Drop Slot variables
    public static int m_NbFactorsCollected = 0;		// Number of factors collected, reseted at the end of each drag

    MthCardBase m_FactorCard;	    // The model for a factor (if it was a card and not a Mult)
    Rect m_SlotRect;			    // The rect area of the slot (Div or Mult)
    public ActionShowTexture m_ActionShowSlot;

    MthCardGroupMult m_ResultMult;	// The result group mult

    MthCardBase m_CreatedFactor;	// The factorized section creation

    bool m_HasStartedFading;

    ActionParallel m_ActionHighlightFactors;

    // Animation timings
    float m_FactorAnimDuration = 0.75f;
    
    #region TOOLS
    public RlRuleFactorize3() {
        // Field names and resource names are crossed, but the pairing is used consistently:
        // m_TexSlotDiv marks the slot above the sum and m_TexSlotMult the slot below it.
        m_TexSlotMult = Resources.Load("Anims/brackets/FactorizeAreaDiv") as Texture2D;
        m_TexSlotDiv = Resources.Load("Anims/brackets/FactorizeAreaMult") as Texture2D;
    }

    // Returns the MthCardGroupAdd under _card
    MthCardGroupAdd FindParentAdd(MthCardBase _Card) {

        MthCardGroupAdd PossibleParentAdd = null;

        if (_Card.m_Parent == null)
            return null;

        // Search for Add in the parents
        MthCardBase GrandPa = _Card.m_Parent;

        // Only two levels are searched: a direct term of the sum, or a factor inside a product
        // that is itself a term.
        if (GrandPa is MthCardGroupAdd) {
            PossibleParentAdd = GrandPa as MthCardGroupAdd;
        }

        else if (GrandPa is MthCardGroupMult && GrandPa.m_Parent != null && GrandPa.m_Parent is MthCardGroupAdd) {
            PossibleParentAdd = GrandPa.m_Parent as MthCardGroupAdd;
        }

        return PossibleParentAdd;
    }

    // Returns wether the card is above the framily of divisions (true) or under it
    bool CardIsAbove(MthCardBase _Card) {

        MthCardGroupMult CardGrandParent = _Card.m_Parent as MthCardGroupMult;

        if (CardGrandParent != null)
            return CardGrandParent.CardIsPositiv(_Card);

        // A card that is not inside a product counts as above the line (a numerator).
        return true;
    }

    // Returns wether the MthCardGroupMult of _Card contains divisions, that are not the card _Card
    bool CardHasOtherDivMembers(MthCardBase _Card) {
        MthCardGroupMult CardGrandParent = _Card.m_Parent as MthCardGroupMult;

        if (CardGrandParent == null)
            return false;

        foreach (MthCardGroupBase.EqtGroupElt element in CardGrandParent.m_LEqtGroupElt) {
            if (element.m_Value != _Card && !element.m_Positiv)
                return true;
        }

        return false;
    }

    // Returns wether the Mult containing the card has divisions
    bool CardGroupHasDivision(MthCardBase _Card) {
        if (_Card.m_Parent == null)
            return false;

        MthCardGroupAdd ParentAdd = FindParentAdd(_Card);

        if (ParentAdd != null) {

            // Looks at the product that holds the sum, not at the product around the card itself.
            MthCardGroupMult Grandfather = ParentAdd.m_Parent as MthCardGroupMult;

            if (Grandfather != null) {
                foreach (MthCardGroupBase.EqtGroupElt element in Grandfather.m_LEqtGroupElt) {
                    if (!element.m_Positiv)
                        return true;
                }
            }
        }

        return false;
    }

    // Finds the card into each member of the Add with the same value (and if it is above it's line if it is above, and under else)
    // Procedure :
    // -> Compute the _Card card motion if it is above and it's group has divisions
    // -> Then for each parent's member, if it is the card, put it in the list, else
    //      if it is a mult, then search for the card, if it's above it or under it (according to the upper condition)
    //      else search directly the card in the entry
    // -> If we don't found any card in a Add member, then return null, else return the list
    List<MthCardBase> ComputeParentAddContainsSameCard(MthCardBase _Card) {

        List<MthCardBase> ListFactorContained = new List<MthCardBase>();

        m_ParentAdd = FindParentAdd(_Card);

        // Sums that are a whole side of the board cannot be factored.
        if (m_ParentAdd == null || MthLevelFunc.CardIsLeftOrRightBoard(m_ParentAdd))
            return null;

        m_ParentMult = m_ParentAdd.GetParent(typeof(MthCardGroupMult)) as MthCardGroupMult;

        m_IsAbove = CardIsAbove(_Card);

        // m_HasOtherDivMembers is only refreshed for cards below the line, and it is read only on
        // that path.
        if (!m_IsAbove)
            m_HasOtherDivMembers = CardHasOtherDivMembers(_Card);

        m_GroupHasDivision = CardGroupHasDivision(_Card);

        #region DirMovements
        if (m_IsAbove) {
            m_AppearMoveDir = ActionAnimAppears1.Direction.Left;
            m_DisappearMoveDir = ActionAnimKill1.Direction.Right;
        }
        else if (m_GroupHasDivision) {
            m_AppearMoveDir = ActionAnimAppears1.Direction.Right;
            m_DisappearMoveDir = ActionAnimKill1.Direction.Up;
        }
        else {
            m_AppearMoveDir = ActionAnimAppears1.Direction.Down;

            if (m_HasOtherDivMembers)
                m_DisappearMoveDir = ActionAnimKill1.Direction.Right;
            else
                m_DisappearMoveDir = ActionAnimKill1.Direction.Up;
        }
        #endregion

        foreach (var element in m_ParentAdd.m_LEqtGroupElt) {

            MthCardBase cb = element.m_Value;
            bool FoundSameCard = false;

            // If it's a mult, then parse it
            if (cb is MthCardGroupMult) {
                MthCardGroupMult GroupMult = (MthCardGroupMult)cb;

                foreach (var element2 in GroupMult.m_LEqtGroupElt) {
                    MthCardBase cb2 = element2.m_Value;

                    // Only the first match in each product is taken, so for x*x + x the list holds
                    // one x per term.
                    if (_Card.IsSameValue(cb2) && m_IsAbove == element2.m_Positiv) {
                        ListFactorContained.Add(cb2);
                        m_ListFactorContainers.Add(GroupMult);

                        FoundSameCard = true;
                        break;
                    }
                }
            }

            else if (_Card.IsSameValue(cb) && m_IsAbove) {
                ListFactorContained.Add(cb);
                m_ListFactorContainers.Add(cb);
                FoundSameCard = true;
            }

            if (!FoundSameCard)
                return null;
        }

        return ListFactorContained;
    }

    #endregion TOOLS

    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card) {

        if (_Card is MthCardGroupBase)
            return false;

        switch (m_State) {
            case State.Waiting:
                return CanExecuteWaiting(_Evt, _Card);
            case State.AddToSlot:
                return CanExecuteAddToSlot(_Evt, _Card);

            default:
                return false;
        }
    }

    bool CanExecuteWaiting(MouseUtil.Evt _Evt, MthCardBase _Card) {

        m_IsNonAutoFinished = false;
        // Set before the null check so the start card always reflects the latest event.
        m_CardStart = _Card;

        if (_Card == null)
            return false;
        
        if (!MthLevelInst.m_Instance.m_Board.IsInBoardLeft(_Evt.m_Pos) && !MthLevelInst.m_Instance.m_Board.IsInBoardRight(_Evt.m_Pos))
            return false;

        m_ListFactorContainers.Clear();
        m_NbFactorsCollected = 0;

        m_ListFactorContainers.Clear();
        
        List<MthCardBase> ListFactorContained = ComputeParentAddContainsSameCard(_Card);

        if (ListFactorContained == null)
            return false;

        // The clone is the reference value checked by IsCardRegistered for later drags.
        m_FactorCard = m_CardStart.Clone();
        m_ListFactor = ListFactorContained.GetRange(0, ListFactorContained.Count);

        Vector2 PosSlot = new Vector2(m_ParentAdd.m_WG2.x + m_ParentAdd.m_WG2.width / 2,
                                        m_ParentAdd.m_WG2.y);
                                        
        m_TexSlot = m_TexSlotDiv;

        if (!m_IsAbove) {
            // Below the line the slot sits on the bottom edge of the sum instead of the top.
            PosSlot.y += m_ParentAdd.m_WG2.height;
            m_TexSlot = m_TexSlotMult;
        }

        // The slot is half the texture size scaled by the sum's zoom; with a 200x100 texture and
        // zoom 1 it is 100x50, centred on PosSlot.
        float SizeSlotX = m_TexSlot.width * m_ParentAdd.m_ZG2.x * 0.5f;
        float SizeSlotY = m_TexSlot.height * m_ParentAdd.m_ZG2.y * 0.5f;

        m_SlotRect = new Rect(  PosSlot.x - SizeSlotX / 2,
                                PosSlot.y - SizeSlotY / 2,
                                SizeSlotX,
                                SizeSlotY);

        RlSnapTarget snap = new RlSnapTarget(m_SlotRect, this, _Card, RlSnapTarget.Orientation.Complete);
        RegisterSnapTarget(snap);

        // A sum with a single term has nothing to factor out.
        return (m_ListFactor.Count > 1 && m_LSnapTarget.Count > 0);
    }

    bool IsCardRegistered(MthCardBase _Card) {
        if (_Card == null || !_Card.IsSameValue(m_FactorCard))
            return false;

        foreach (MthCardBase factor in m_ListFactor) {
            if (factor.m_Parent is MthCardGroupMult) {
                MthCardGroupMult mult = factor.m_Parent as MthCardGroupMult;

                foreach (var el in mult.m_LEqtGroupElt) {

                    // Compares with Equals, not IsSameValue, so only the card instance inside a
                    // registered product matches.
                    if (el.m_Positiv == m_IsAbove && el.m_Value.Equals(_Card))
                        return true;
                }
            } else if (factor.IsSameValue(_Card))
                return true;
        }

        return false;
    }

    bool CanExecuteAddToSlot(MouseUtil.Evt _Evt, MthCardBase _Card) {

        // Later copies are accepted only when a drag starts.
        return (_Evt.m_Type.Equals(MouseUtil.Type.DragStart) && IsCardRegistered(_Card));
    }

    void CreateSlotAppearsAnim() {
        if (!m_ParentAdd.BubbleBracketHasArmorConfig()) {
            MthCardFunc_Bracket.GetInstance().StartTextureFading(m_ParentAdd.m_Bracket, true, true);
            m_HasStartedFading = true;
        }

        Vector2 pos = new Vector2(m_SlotRect.center.x, m_SlotRect.center.y);

        ActionParallel apa = new ActionParallel();

        {
            ActionPlaySound sound = new ActionPlaySound("Sons/SndEff_Factorization_door_open", 1.0f, 0.0f);
            apa.AddAction(sound);
        }
        
        m_ActionShowSlot = new ActionShowTexture(new Vector2(m_SlotRect.center.x, m_SlotRect.center.y), Vector2.zero, m_TexSlot, float.PositiveInfinity);

        List<PosTarget> PsT = new List<PosTarget>();

        PosTarget pt = new PosTarget(pos, Vector2.zero, 0, 1, 0);
        PsT.Add(pt);

        // Second target
        pt = new PosTarget(  new Vector2(m_SlotRect.x - m_SlotRect.width / 2, 
                                         m_SlotRect.y - m_SlotRect.height / 2),
                                         m_ParentAdd.m_ZG2, 0.25f, 1.0f, 0.0f);
        PsT.Add(pt);

        m_ActionShowSlot.m_LPosTarget = PsT;
        apa.AddAction(m_ActionShowSlot);

        StartAction(apa);
        
        DrawFactorsHighlight();
    }

    void HideSlot(bool _DoFading, bool _PlaySound = false) {
        if (_DoFading && !m_ParentAdd.BubbleBracketHasArmorConfig())
            MthCardFunc_Bracket.GetInstance().StartTextureFading(m_ParentAdd.m_Bracket, false, true);

        if (m_ParentAdd.m_Bracket.m_ForceArmoredStyle)
            m_ParentAdd.m_Bracket.m_ForceArmoredStyle = false;

        if (m_ActionShowSlot != null) {
            m_ActionShowSlot.EndAction();
            RemoveAction(m_ActionShowSlot);
            m_ActionShowSlot = null;
        }
        m_HasStartedFading = false;

        if (_PlaySound) {
            StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_Factorization_door_shut"));
        }
        HideFactorsHighlight();
    }

    public override void ExecuteSnappingDragMove(MouseUtil.Evt _Evt) {

        base.ExecuteSnappingDragMove(_Evt);

        if (m_ActionShowSlot == null)
            CreateSlotAppearsAnim();
    }

    public override bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card) {

        // Great to draw the slot on the first drag move
        if (m_ActionShowSlot == null)
            CreateSlotAppearsAnim();

		if (m_DragAllFactor) {
			RlRuleMgr.m_Inst.SetNonAutoMode(this);
		}

        m_State = State.AddToSlot;
        m_ListCollected.Clear();

		if (m_DragAllFactor) {
			ExecuteNonAutoSnappingDragEnd(_Evt, _Card);
        } else {
			// m_CardStart is temporarily pointed at each factor in turn and restored afterwards,
			// because ExecuteNonAutoSnappingDragEnd reads it.
			MthCardBase OriginalCardStart = m_CardStart;
			foreach (MthCardBase _mcb in m_ListFactor) {
				m_CardStart = _mcb;
				ExecuteNonAutoSnappingDragEnd(_Evt, _Card);
			}
			m_CardStart = OriginalCardStart;
		}
        return true;
    }

    public override bool ExecuteDragMoveFirstPass(MouseUtil.Evt _Evt, ref RlRuleBase.TargetInfo _TargetInfo) {

        if (m_ActionShowSlot == null)
            CreateSlotAppearsAnim();

        // Don't allow the swipe mode if the card is a 1 value, as it's minimum value
		if (MouseUtil.HasSwipeTiming(_Evt) && m_CardStart is MthCardEltNum && (m_CardStart as MthCardEltNum).m_Value == 1f)
			return false;

        return base.ExecuteDragMoveFirstPass(_Evt, ref _TargetInfo);
    }

    public override void ExecuteDragStart(MouseUtil.Evt _Evt, MthCardBase _Card) {

        switch (m_State) {
            case State.AddToSlot :
                m_CardStart = _Card;
                break;

            default:
                break;
        }
    }

    public override bool ExecuteNonAutoSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card) {

        // No snap target found, we cannot do things
        if (m_RSTFound == null)
            return false;

        // Even though can execute has passed, we need to check our drag card parent is registered, or if it has the same value
        // as the original card (making it a respawn or crossover drag from a foreign card)
		if (!IsCardRegistered(m_CardStart)) {
			return false;
		}

        // Search for the registered parent
        MthCardBase RegisteredPossibleParent = null;
		foreach (MthCardBase _mcb in m_ListFactorContainers) {

            // A container is either the product holding the dragged card or the bare card itself.
            if ((_mcb is MthCardGroupMult && m_CardStart.m_Parent == _mcb) || _mcb == m_CardStart) {
                RegisteredPossibleParent = _mcb;
                break;
            }
        }

        if (RegisteredPossibleParent == null)
            return false;
        
        // select the good card, if the card was changed ( like an implicit '1')
		int Index = 0;
		bool FoundCard = false;
		foreach (MthCardBase _mcb in m_ListFactor) {

            if (_mcb.m_Parent is MthCardGroupMult && _mcb.m_Parent == RegisteredPossibleParent) {
                MthCardGroupMult mcgm = _mcb.m_Parent as MthCardGroupMult;

                foreach (var el in mcgm.m_LEqtGroupElt) {
                    if (el.m_Value == m_CardStart) {
                        FoundCard = true;
                        break;
                    }
                }
            }
			else if (_mcb == m_CardStart) {
				FoundCard = true;
                break;
			}

            if (FoundCard)
                break;

			++Index;
		}

		// Index equals Count when no factor matched, so m_ListFactor[Index] below is never out of
		// range.
		if (Index >= m_ListFactor.Count) {
			return false;
		}

		// Removing the container stops the same term from being collected twice.
		m_ListFactorContainers.Remove(RegisteredPossibleParent);

        // if the card being dragged is a gauffe (which denotes a virtual '1'), change the collected factor to be a real '1'
        if (m_CardStart is MthCardEltStr) {
            MthCardBase CardCopyTmp;

            // Above the line the placeholder becomes a phantom 1; below it, a phantom placeholder
            // string card.
            if (m_IsAbove)
                CardCopyTmp = new MthCardEltNum(1, RlRuleMgr.GetPreferedCardType());
            else
                CardCopyTmp = new MthCardEltStr("Gauffre", MthCardPto.CardType.Pokemon);

            CardCopyTmp.m_IsPhantom = true;

            m_ListFactor[Index] = CardCopyTmp;

            MthCardGroupBase tmpParent = m_CardStart.m_Parent as MthCardGroupBase;

			tmpParent.ReplaceChild(m_CardStart, CardCopyTmp);
        }

        // Set the collected factor too
        MthCardBase OriginalCard = m_CardStart.Clone();

        if (MthLevelFunc.IsCardBubbleBracket(OriginalCard)) {
            MthCardGroupAdd CopyAdd = OriginalCard as MthCardGroupAdd;

            CopyAdd.m_FreezeBubbleAnim = true;
        }

        m_ListCollected.Add(OriginalCard);

        ++m_NbFactorsCollected;

        // The original stays in the tree as a phantom until the factorization rebuilds it.
        m_CardStart.m_IsPhantom = true;
        ActionParallel ap = new ActionParallel();

        // Draw the animation
		Vector2 ZoomFactor = m_ParentAdd.m_ZG2;
        // Centres one card of PrefMgr.m_CardSize, scaled by the sum's zoom, in the slot.
        Vector2 PosFactorDesc = new Vector2(m_SlotRect.center.x - PrefMgr.m_CardSize / 2 * ZoomFactor.x, 
                                            m_SlotRect.center.y - PrefMgr.m_CardSize / 2 * ZoomFactor.y);

        ActionDrawCard adc = new ActionDrawCard(OriginalCard, PosFactorDesc, ZoomFactor, 1000);
        m_LActionDrawFactor.Add(adc);
        ap.AddAction(adc);

        // Sound part
        ActionPlaySound sound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_Factorization_put_card");
        ap.AddAction(sound);

        StartAction(ap);

        // Doing the Factorizing part
        if (m_ListCollected.Count == m_ListFactor.Count) {

            HideFactorsHighlight();

            ActionBlockInput.ForceBlockInput();
            m_IsNonAutoFinished = true;

            ActionSerie ASeries = new ActionSerie();

            ASeries.AddAction(new ActionWait(0.2f));
            ASeries.AddAction(new ActionStartAnimFactorize(this));

            StartAction(ASeries);
        }
        else {
            // Phantoms must survive between drags until every copy is collected.
            RlRuleMgr.m_Inst.m_KeepPhantomCards = true;
            DrawFactorsHighlight();
        }

        return true;
    }

    void AnimAndDoFactorize() {
        ActionSerie Series = new ActionSerie();
        ActionParallel ParForAnims = new ActionParallel();

        foreach (MthCardBase factor in m_ListFactor) {
            if (!(factor.m_Parent is MthCardGroupMult))
                continue;

            var mult = factor.m_Parent as MthCardGroupMult;
            // The only numerator of a product is left on screen.
            if (mult.CardIsPositiv(factor) && mult.CountPositiv() == 1)
                continue;

            var action = new ActionAnimKill1(factor, m_DisappearMoveDir, m_FactorAnimDuration);
            ParForAnims.AddAction(action);
        }

        Series.AddAction(ParForAnims);
        Series.AddAction(new ActionBlockInput(m_Name));
        StartAction(Series);

        ActionPlaySound sound = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_Factorization_Anim_Factorization");
        StartAction(sound);

        // The tree is rewritten right after the kill animations start, so they play over the new
        // structure.
        DoFactorizeStep1();

        RemoveStartedActions();

        StartAction(new ActionWait(m_FactorAnimDuration));

        if (m_ListCollected.Count == m_ListFactor.Count) {
            m_State = State.Waiting;
            MthLevelInst.AddAMove();
        }

        m_ListCollected.Clear();

        // The slot is hidden here, so Abort afterwards does not hide it again.
        HideSlot(m_HasStartedFading);

        ActionDelegate del = new ActionDelegate();
        del.DoActionEvent += new ActionDelegate.BoolDelegate(DoFactorizeStep2);

        // Added after the series has started; DoFactorizeStep2 runs once the kill animations
        // finish.
        Series.AddAction(del);
    }

    void DoFactorizeStep1() {

        // Static flag, cleared in DoFactorizeStep2, so it stays set until that step runs.
        MthCardGroupMult.m_PatchAnimFactoDev = true;
        m_ParentAdd.m_Bracket.m_IgnoreTextureFading = true;

        // Compute the Result Mult
        m_ResultMult = new MthCardGroupMult();

        m_ResultMult.m_WL2.x = m_ParentAdd.m_WG2.x;
        m_ResultMult.m_WL2.y = m_ParentAdd.m_WG2.y;
        m_ResultMult.m_ZL2 = m_ParentAdd.m_ZG2;

        // Compute the Result Created Card (factor)
        Vector2 PosCreatedFactor;

		if (m_IsAbove) {
			PosCreatedFactor = new Vector2(m_ParentAdd.m_WG2.x, m_ParentAdd.m_WG2.y + m_ParentAdd.m_WG2.height / 2 - m_ListCollected[0].m_WG2.height / 2);
		} else {

			// The division bar is hidden during the animation and shown again in DoFactorizeStep2.
			if (m_ParentMult != null && m_ParentMult.CountNegativ() > 0)
				m_ParentMult.m_ShowDivisionBar = false;
			else
				m_ResultMult.m_ShowDivisionBar = false;

			PosCreatedFactor = new Vector2(m_ListCollected[0].m_WG2.x, m_ListCollected[0].m_WG2.y);
        }

        // The new factor is cloned from the first collected copy; all copies share the same value.
        m_CreatedFactor = m_ListCollected[0].Clone();

        // Check if there are some '/' in the original group add
        // If there are some, we add the created factor to the good side
        bool MustSimplifyGroup = false;
        if (m_GroupHasDivision) {
            // Below the line, the divisions of the outer product move into the result product so
            // that the factor sits with them.
            if (!m_IsAbove) {

                // save all the divisions to be removed
                List<MthCardEltStr> AllDivsToRemove = new List<MthCardEltStr>();

                // Set all the divisions AFTER the card in a good mult
                foreach (var element in m_ParentMult.m_LEqtGroupElt) {
                    if (!element.m_Positiv) {
                        MthCardEltStr EltStr = element.m_Value as MthCardEltStr;

                        if (EltStr != null) {
                            m_ResultMult.Add(EltStr.Clone(), m_IsAbove, false);
                            AllDivsToRemove.Add(EltStr);
                        }
                    }
                }

                // Remove the old divisions
                foreach (MthCardEltStr _mcest in AllDivsToRemove)
                    m_ParentMult.RemoveChild(_mcest);

                MustSimplifyGroup = true;
            }

            // Add the created factor
            m_ResultMult.Add(m_CreatedFactor, m_IsAbove, false);
        }
        else {
            m_ResultMult.Add(m_CreatedFactor, m_IsAbove, false);
        }

        // Remplace the add by the new Mult
        MthCardGroupBase GrandPa = m_ParentAdd.m_Parent as MthCardGroupBase;

        // The sum is swapped for the result product and then added back inside it, giving factor *
        // (sum).
        GrandPa.ReplaceChild(m_ParentAdd, m_ResultMult);

        // Finally, add again the add to the same position in the mult
        m_ResultMult.Add(m_ParentAdd);

        // Merges a product nested directly inside another product.
        MthCardFunc.SimplifyMultMult(GrandPa);

        if (m_IsAbove)
            m_CreatedFactor.ShowCard(false);

        // Do appear anims
        ActionSerie AS2 = new ActionSerie();
        ActionParallel ActionAppears = new ActionParallel();

        ActionAnimAppears1 AnimCreatedFactor = new ActionAnimAppears1(m_CreatedFactor, m_AppearMoveDir, m_FactorAnimDuration, false, m_IsAbove);

        if (m_IsAbove || MustSimplifyGroup)
            ActionAppears.AddAction(AnimCreatedFactor);

        if (m_IsAbove) {

            // Calc end position
            MthCardBase CardCopy = m_ListCollected[0].Clone();

            Vector2 ZoomFactor = m_ParentAdd.m_ZG2;
            Vector2 FinalFactorPos = new Vector2(m_SlotRect.center.x - PrefMgr.m_CardSize / 2 * ZoomFactor.x,
                                                 m_SlotRect.center.y - PrefMgr.m_CardSize / 2 * ZoomFactor.y);

            ActionDrawCard adc = new ActionDrawCard(CardCopy, FinalFactorPos, PosCreatedFactor, m_ParentAdd.m_ZG2, m_FactorAnimDuration);

            adc.m_LPosTarget.Clear();

            Vector2 MiddlePointPos = new Vector2(FinalFactorPos.x, PosCreatedFactor.y);

            // TinyAnimParallelVariables
            int NbSteps = 10;
            float TinyAnimTime = 0f;

            float TinyAnimX = FinalFactorPos.x;
            float TinyAnimY = FinalFactorPos.y;

            float TinyAnimSetX = Mathf.Abs(PosCreatedFactor.x - FinalFactorPos.x);

            float TinyAnimTimeSetTime = m_FactorAnimDuration / NbSteps;
            float TinyAnimAngleSepInRad = -(Mathf.PI / 2) / NbSteps;
            float TinyAnimAngleInRad = 0f;
            // Ten steps move the card left in a straight line while Y follows a quarter-turn
            // rotation about MiddlePointPos, from angle 0 to -pi/2 * 9/10.
            for (int it = 0; it < NbSteps; ++it) {
                Vector2 VtrTinyAnimPos = new Vector2(TinyAnimX, TinyAnimY);

                PosTarget pt = new PosTarget(VtrTinyAnimPos, m_ParentAdd.m_ZG2, TinyAnimTime, 1f, 0);

                adc.m_LPosTarget.Add(pt);

                TinyAnimTime += TinyAnimTimeSetTime;

                TinyAnimX -= TinyAnimSetX / NbSteps;
                TinyAnimY = (FinalFactorPos.x - MiddlePointPos.x) * Mathf.Sin(TinyAnimAngleInRad)
                    + (FinalFactorPos.y - MiddlePointPos.y) * Mathf.Cos(TinyAnimAngleInRad);
                TinyAnimY += MiddlePointPos.y;

                TinyAnimAngleInRad += TinyAnimAngleSepInRad;
            }

            ActionAppears.AddAction(adc);
        }

        AS2.AddAction(ActionAppears);
        StartAction(AS2);
    }

    bool DoFactorizeStep2() {

        if (!m_IsAbove) {
            if (m_ParentMult != null && m_ParentMult.CountNegativ() > 0)
                m_ParentMult.m_ShowDivisionBar = true;
            else
                m_ResultMult.m_ShowDivisionBar = true;
        }

        List<MthCardBase> ChildList = new List<MthCardBase>();
        m_ResultMult.GetAllChildRecus(ref ChildList);
        for (int it = 0; it < ChildList.Count; ++it) {
            // Any denominator anywhere inside the result forces its division bar to show.
            if (ChildList[it].IsDeno()) {
                m_ResultMult.m_ShowDivisionBar = true;
                break;
            }
        }

        m_ParentAdd.m_Bracket.m_IgnoreTextureFading = false;

        m_CreatedFactor.ShowCard(true);

        m_ParentAdd.SetPhantom(false);

        ActionBlockInput.ForceUnblockInput();
        MthCardGroupMult.m_PatchAnimFactoDev = false;

        StartAction(new ActionRefreshBoard());
        // Returning false ends the delegate action.
        return false;
    }

    void RemoveStartedActions() {

        // Remove the already started draw factor actions (not yet started, but in the task list)
        if (m_LActionDrawFactor.Count != 0) {

            foreach (var action in m_LActionDrawFactor) {
                action.EndAction();
                RemoveAction(action);
            }

            m_LActionDrawFactor.Clear();
        }

        if (m_ActionShowSlot != null) {
            m_ActionShowSlot.EndAction();
            RemoveAction(m_ActionShowSlot);
            m_ActionShowSlot = null;
        }
    }

    void SetCardPosToNull(MthCardBase _mcb) {
        _mcb.m_WL2.x = 0f;
        _mcb.m_WL2.y = 0f;
    }

    void SetChildPosToNull(MthCardGroupBase _mcgb) {
        foreach (var element in _mcgb.m_LEqtGroupElt) {
            SetCardPosToNull(element.m_Value);
        }
    }

    class ActionStartAnimFactorize : ActionBase {

        RlRuleFactorize3 m_Rule;

        public ActionStartAnimFactorize(RlRuleFactorize3 _Rule) {
            m_Rule = _Rule;
        }

        public override void StartAction() {
            m_Rule.AnimAndDoFactorize();
            RlRuleMgr.m_Inst.m_KeepPhantomCards = false;
        }

        public override bool DoAction() {
            return false;
        }
    }

    public override void Abort() {
        base.Abort();

        m_NbFactorsCollected = 0;

        // Removes the slot, and all the possibly already started actions concerning the slot drawing + card collect
        if (m_ListCollected.Count != m_ListFactor.Count) {
            HideSlot(m_HasStartedFading, true);

            m_State = State.Waiting;
            RemoveStartedActions();
        }
    }

    public override void GetLEventRect(ref List<Rect> _LR) {

        if (m_State == State.AddToSlot)
            _LR.Add(m_SlotRect);
    }
    
    // Negative and positive highlights: These two functions are used to signal to the user which components
    // may be factorized out

    public void DrawFactorsHighlight() {
        HideFactorsHighlight();

        m_ActionHighlightFactors = new ActionParallel();

        foreach (MthCardBase factor in m_ListFactor) {
            // Skip the collected factors, the ones whose container can no longer be dragged, and the dragged card itself
            if (m_ListCollected.Contains(factor) || !m_ListFactorContainers.Contains(factor.m_Parent) || m_CardStart == factor)
                continue;

            // The highlight is one and a half times the card rect.
            Rect CardRect = GeometryUtil.ZoomRect(factor.m_WG2, 1.5f);

            ActionShowTexture AST = new ActionShowTexture(CardRect, MthCardEltStr.m_TexSnapSelected, Mathf.Infinity, Color.white);

            m_ActionHighlightFactors.AddAction(AST);
        }

        StartAction(m_ActionHighlightFactors);
    }

    public void HideFactorsHighlight() {

        if (m_ActionHighlightFactors != null) {
            m_ActionHighlightFactors.EndAction();
            RemoveAction(m_ActionHighlightFactors);
            m_ActionHighlightFactors = null;
        }
    }
}
