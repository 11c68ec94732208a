/*
 * Lets a deck card be dragged onto the equation so that it is placed beside (m_IsPositiv) or under
 * the terms of both sides. CanExecute builds snap targets for the eligible cards of the two add
 * groups and counts how many placements are needed. The first drop inserts the card through
 * AddTheCardToBoard. AddTheCard_DoConsequences then drops the targets that are used up, and
 * MarkGauffre puts a hidden placeholder at one target per remaining card. ShowSolution then
 * animates the rest at once, or the rule enters non-auto mode, where each later drop replaces a
 * placeholder until no active target remains. m_IsNonAutoFinished switches between these modes,
 * m_LNonAutoCardDone keeps cards from being targeted twice, and m_DeckCardWantsToGo runs until the
 * work ends or Abort is called.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;


// -----------------------------------------------------------------------------[ RlRuleDeckToMultOrDiv ]--



public class RlRuleDeckToMultOrDiv : RlRuleSnapTargetBase
{
	internal readonly Logger m_Logger ;
    // --------------------------------------------------------------------------------[ Params ]---------

	public int m_KSide;						// 0 Left    1: Right  for orientation of division
    /// <summary>
    /// Required placements, summed over both sides in AddSnapTargetSide. The session ends when
    /// m_NbNonAutoDone reaches this count.
    /// </summary>
    public int m_NbNonAutoToDo;
    public int m_NbNonAutoDone;
    /// <summary>
    /// The mult group under the cursor and the gap index inside it, set in ExecuteSnappingDragMove
    /// and read by AddTheCardToBoard. Null and -1 mean no group gap is selected.
    /// </summary>
    public MthCardBase m_LastSelected;
    public int m_LastPosition;
    public float m_LastStartTime;
    public float m_LastStartPosX;			// for value 3   0.25    0.5   0.75
    public float m_LastGoalPosX;
    public float m_LastMoveLength;
    public float m_LastMoveLengthMax = 0.25f;
    /// <summary>
    /// Becomes true once a gauffre zoom has reached full size. GUIDrawGauffre then stops drawing
    /// until a new drop resets it.
    /// </summary>
    public bool m_ShowGauffre;
    /// <summary>
    /// Global rects of every gauffre card, rebuilt on each UpdateDeckCardWantsToGo.
    /// </summary>
    public List<Rect> m_GauffresRect;
    private Texture2D m_TexGauffre;

    public float m_TimeStartDrawingTarget;
    public float m_TimeStartLastDrawTarget;
    public bool m_SplashGauffres;
    
    
    public bool m_IsPositiv = true;
    
    /// <summary>
    /// CanExecute copies the dragged card's graphic info into this card.
    /// </summary>
    public MthCardBase m_NonAutoCardStart = new MthCardBase();
    /// <summary>
    /// Cards or groups that already received the deck card. Snap targets and solution steps on them
    /// are skipped.
    /// </summary>
    public List<MthCardBase> m_LNonAutoCardDone = new List<MthCardBase>();
    /// <summary>
    /// Copy of m_LSnapTarget taken after MarkGauffre. ShowSolution walks this copy, not the live
    /// list.
    /// </summary>
    public List<RlSnapTarget> m_LNonAutoSnapTarget = new List<RlSnapTarget>();

    public ActionCardWantsToGo m_DeckCardWantsToGo;

    internal MthMultDivResources m_MultDivResources = new MthMultDivResources();


	// impl of RlRuleDeckToDiv   RlRuleDeckToMult inside RlRuleDeckToMultOrDiv


    public RlRuleDeckToMultOrDiv()
    {
        // GetType() returns the concrete subclass, so each derived rule logs under its own type.
        m_Logger = LogManager.getLogger(GetType(), Level.Error);
    }

    
    // -----------------------------------------------------------------------------[ Methods ]--


    private bool IsCardAlreadyDone(MthCardBase _CardToCheck)
    {
        // Linear search of the done list.
        return (m_LNonAutoCardDone.Contains(_CardToCheck));
    }

    
    internal bool IsSnapOnAloneCardOnDeck()
    {
        // Nb is the nesting level of the target's card. Above 3, or for a mult group, the card is
        // not treated as alone.
        int Nb = m_RSTFound.m_AssociatedCard.CountLevel();
        if (Nb > 3) return false;       // UI2
        if (m_RSTFound.m_AssociatedCard is MthCardGroupMult) return false;
        
        return true;
    }

    
    /// <summary>
    /// Registers the snap targets for one side of the equation. The side must be an
    /// MthCardGroupAdd, because the cast fails otherwise. Group mults get one Complete target per
    /// gap, and simple cards get Left and Right targets or one Under target.
    /// </summary>
    private void AddSnapTargetSide(MthCardBase mcb, MthCardBase _CardMoving)
    {
        MthCardGroupAdd mcgaSide = (MthCardGroupAdd) mcb;

        // In target counting, we need to count also not target at first to have the final 
        m_NbNonAutoToDo += mcgaSide.Count();

        for( int nIdx = 0; nIdx < mcgaSide.Count(); nIdx++ )                                   // evaluate stuff on each card entry in the mult line
        {
            MthCardBase mcbCard = mcgaSide.Get( nIdx );
            
            // Blocked inputs, holes and empty bubbles get no target at all.
            if( mcbCard.m_InputCardBlocked )            // Ex: NBB-m:1818x2
            {
                continue;                               // skip it --> no snap
            }
            // no more snap targeting on bubbles
            if( mcbCard is MthCardHole)
            {
                continue;
            }   
            if( MthLevelFunc.IsCardEmptyBubble(mcbCard) )
            {
                continue;
            }


            // Already snapped card cannot receive another snapping on it!!!
            if (IsCardAlreadyDone(mcbCard)) continue;
            
            // ----------------------------------------------------------------
            // We have a group of mult!
            if (mcbCard is MthCardGroupMult)
            {
                MthCardGroupMult mcgm = (MthCardGroupMult) mcbCard;
                // The gap rects are recomputed first, so that each target matches the group's
                // current layout.
                mcgm.ComputeLRectInter();
                for (int i = 0; i < mcgm.m_LRInter[m_KSide].Count; i++)
                {
                    RegisterSnapTarget(new RlSnapTarget(mcgm.m_LRInter[m_KSide][i], this, mcgm,
                                                        RlSnapTarget.Orientation.Complete));
                }
            }
            // ---------------------  Simple CARD ------------------------
            else   // It is a simple card
            {
                bool bIsOpposite = false;
                // A card with the opposite value still gets targets, but each is cut to a thin
                // strip.
                if( mcbCard.IsOppositeValue(_CardMoving) )
                {
                    bIsOpposite = true;
                }
                // It's a combine
                if (this.m_IsPositiv)
                {
                    RlSnapTarget rst;

                    // We take only 1/8 of Width for speed
                    // --------------------------------------------------------
                    // -->--->--->--> LEFT OF
                    // --------------------------------------------------------
                    Rect rectLeft = RlRuleSnapTargetBase.LeftOf(mcbCard, 0);            // Old way to compute base rectangle
                    if( bIsOpposite )
                    {
                        // The left strip keeps its left edge. For example, a width of 80 becomes
                        // 10.
                        rectLeft.width /= 8.0f;                                 // UI2
                    }
                    rst = new RlSnapTarget(rectLeft, this, mcbCard, RlSnapTarget.Orientation.Left);
                    rst.SetFinalTarget(rectLeft);
                    RegisterSnapTarget(rst);
                    // --------------------------------------------------------
                    // -->--->--->--> RIGHT OF
                    // --------------------------------------------------------
                    Rect rectRight = RlRuleSnapTargetBase.RightOf(mcbCard, 0);          // Old way to compute base rectangle
                    if( bIsOpposite )
                    {
                        // The right strip moves to the far edge. With a width of 80, x grows by 70
                        // and the width becomes 10.
                        rectRight.x += rectRight.width * 7.0f/8.0f;
                        rectRight.width /= 8.0f;                                // UI2
                    }
                    
                    rst = new RlSnapTarget(rectRight, this, mcbCard, RlSnapTarget.Orientation.Right);
                    rst.SetFinalTarget(rectRight);
                    RegisterSnapTarget(rst);
                }
                else
                {
                    
                    // --------------------------------------------------------
                    // -->--->--->--> UNDER
                    // --------------------------------------------------------
                    Rect rectUnder = RlRuleSnapTargetBase.Under(mcbCard);
                    if( bIsOpposite )
                    {
                       // We take only 1/8 of Height for speed
                        rectUnder.y += rectUnder.height * 7.0f/8.0f;
                        rectUnder.height /= 8.0f;                                // UI2
                    }
                    RegisterSnapTarget(new RlSnapTarget(rectUnder, this, mcbCard, RlSnapTarget.Orientation.Under));
                }
            }
        }
    }
    


    public override bool CanExecute (MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card == null) { return false;}
        
        // Holes, capsules and element bubbles are never dragged by this rule.
        if (_Card is MthCardCapsule || _Card is MthCardEltBubble || _Card is MthCardHole)
        {
            return false;
        }

        // Forbid preceed of a negativ pocket (example: SNB-x:1835a-)
        if (_Card.m_InputCardBlocked)
        {
            return false;
        }
        
        // While a non-auto session is open, only the card already chosen may be dragged again, and
        // the existing targets are reused without being rebuilt.
        if (!m_IsNonAutoFinished)
        {
            // Only the selected card can pass
            return _Card == m_DeckCardWantsToGo.m_Card;
        }
        
        
        // A new drag starts from an empty done list and has no start card yet.
        m_LNonAutoCardDone.Clear();
        m_CardStart = null;
        m_NonAutoCardStart.CopyGraphicInfo(_Card);
        
        
        // -------------------------------------------------------------
        // Non automatic will be shown later
        StartSnapTarget();
        
        if (MthLevelFunc.CardIsOnDeck(_Card))
        {
            // ---------------------------------------
            // Snap mult deck card: we count target
            m_NbNonAutoToDo = 0;
            if (m_IsNonAutoFinished == true) m_NbNonAutoDone = 0;
            
            AddSnapTargetSide(MthLevelInst.m_Instance.GetEqtLine().m_LeftSide, _Card);
            AddSnapTargetSide(MthLevelInst.m_Instance.GetEqtLine().m_RightSide, _Card);
           
            if (!m_IsNonAutoFinished) MarkGauffre();
           
            // The rule applies only when at least one target was registered.
            return m_LSnapTarget.Count > 0;
        }

        return false;
    }


    
    
    public override void ExecuteDragStart(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        base.ExecuteDragStart(_Evt, _Card);
    }

    
    /// <summary>
    /// Wraps the ancestor of _Target at level Level-3 in a new mult group, which takes that
    /// ancestor's place in the grand-parent's element list. The group takes over the ancestor's
    /// local position and its zoom divided by the zoom factor. The ancestor is reset to local 0,0
    /// and the default zoom, then added with a positive sign, with _CardToAdd placed before or
    /// after it using sign m_IsPositiv. Returns null when no element holds the ancestor.
    /// </summary>
    private MthCardGroupMult TransformCardIntoGroupMult(MthCardBase _Target, MthCardBase _CardToAdd, bool _PutOnLeft)
    {
        MthCardGroupMult cgmToBeReturned = null;
        
        // Find the grand-parent
        int Level = _Target.CountLevel();
        if (Level <= 2) Debug.Log("Object too high!!");
        MthCardGroupBase parentGrandParent = (MthCardGroupBase)_Target.GetParent(Level - 2);
        MthCardBase parent = _Target.GetParent(Level - 3);
        
        // Replace parent by a Group Mult with parent as unique subelement                    
        
        // Search the entry corresponding to parent in parent grand-parent
        foreach (MthCardGroupBase.EqtGroupElt geltConcrete in parentGrandParent.m_LEqtGroupElt)
        {
            if (geltConcrete.m_Value == parent)
            {
                cgmToBeReturned = new MthCardGroupMult();
                    
                cgmToBeReturned.m_WL2.x = parent.m_WL2.x;
                cgmToBeReturned.m_WL2.y = parent.m_WL2.y;
                // Zoom is scaled back. For example, a zoom of 2 with a factor of 2 gives the group
                // 1.
                cgmToBeReturned.m_ZL2.x = parent.m_ZL2.x / PrefMgr.m_CardZoomFactor;
                cgmToBeReturned.m_ZL2.y = parent.m_ZL2.y / PrefMgr.m_CardZoomFactor;
                        
                parent.m_WL2.x = 0;
                parent.m_WL2.y = 0;
                parent.m_ZL2 = PrefMgr.GetCardZoomVector();

                // If we have to add a card on the left of group
                if( _PutOnLeft && _CardToAdd != null )
                    cgmToBeReturned.Add( _CardToAdd, m_IsPositiv);
                    
                cgmToBeReturned.Add( parent, true);
                
                // If we have to add a card on the right of group
                if( !_PutOnLeft && _CardToAdd != null )
                    cgmToBeReturned.Add(_CardToAdd, m_IsPositiv);
                        
                // Only the element's value is reassigned, not the list, so the foreach keeps
                // running.
                geltConcrete.m_Value = cgmToBeReturned;
                cgmToBeReturned.m_Parent = parentGrandParent;
            }
        }

        return cgmToBeReturned;
    }
    

    
    public override bool ExecuteDragMoveFirstPass(MouseUtil.Evt _Evt, ref TargetInfo _TargetInfo)
    {
        // A target with a higher priority was already claimed in this pass, for example a hole at
        // priority 10.
        if (_TargetInfo.Priority > 5 )
        {
            return false;
        }
        
        // The group selection is cleared each move. ExecuteSnappingDragMove fills it again while a
        // snap holds.
        m_LastSelected = null;
        m_LastPosition = -1;

        var ret = base.ExecuteDragMoveFirstPass(_Evt, ref _TargetInfo);
        
        return ret;
    }

    
    public override void ExecuteDragMoveSecondPass (MouseUtil.Evt _Evt, TargetInfo _TargetInfo)
    {
        base.ExecuteDragMoveSecondPass(_Evt, _TargetInfo);
    }


    // ------------------------------------------------------[ Drag move on snap ]------
    /// <summary>
    /// On the second pass we unstamp everything, if we're not above a DragSnap 
    /// </summary>
    /// <param name="_Evt"></param>
    public override void ExecuteSnappingDragMove(MouseUtil.Evt _Evt)
    {
        // During a non-auto session, the base class handles snap movement.
        if (!m_IsNonAutoFinished)
        {
            base.ExecuteSnappingDragMove(_Evt);
            return;
        }
        
        Vector2 PosGlobalLayout = _Evt.m_Pos;
        
        // Check if we are above a DragLine
        RlSnapTarget rst = FindSnapTargetAtPos(PosGlobalLayout, m_RSTFound);
        if (rst != null)
        {
            // Check if the snap target is already good since we are at LastSelected
            if (rst.m_AssociatedCard is MthCardGroupMult)
            {
                // Find the position of snap target inside multgroup
                MthCardGroupMult cgmModel = (MthCardGroupMult) rst.m_AssociatedCard;
                // Position is the gap index whose rect matches the snap card, or negative when
                // none matches. A negative index leaves no group selected.
                int Position = cgmModel.FindRectInter(m_KSide, rst.m_SnapToSee.m_WL2);

                // Check if we have to update the last selected
                if (m_LastSelected != cgmModel)
                {
                    m_LastSelected = null;
                    m_LastPosition = -1;
                    if (Position >= 0)
                    {
                        m_LastSelected = cgmModel;
                        m_LastPosition = Position;
                    }
                }
                else
                {
                    if (m_LastPosition != Position)
                    {
                        m_LastPosition = Position;
                    }
                }
            }
        }

        // Reset if we changed target type
        if (rst == null || rst.m_AssociatedCard != m_RSTFound.m_AssociatedCard)
        {
            m_LastSelected = null;
            m_LastPosition = -1;
        }
        
        
        // SnappedTarget stays the same
        if (rst != null && rst == m_RSTFound)
        {
            return;
        }
        
        // Any other target clears the selection, the highlight and the manager's snapped rule.
        m_LastSelected = null;
        m_LastPosition = -1;
        
        // Update snapped target
        m_RSTFound.m_SnapToSee.m_IsSnapSelected = false;
        
        // Reset static
        RlRuleMgr.m_Inst.SnappedRule = null;
    }
    
    
    // -----------------------------------------------------------------[ Snapping drag end ]-----
    /// <summary>
    /// Compute the position of the new card plus and insert it in the number snapped
    /// </summary>
    /// <param name="_Evt"></param>
    /// <returns></returns>
    public override bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        m_CardStart.m_IsPhantom = false;
        // A blocked input card cannot be dropped.
        if (_Card != null && _Card.m_InputCardBlocked)
        {
            return false;
        }

        // The done list restarts, so it holds only the card that receives this drop.
        m_LNonAutoCardDone.Clear();
        
        // Add the card to the board
        MthCardBase mcgmNew = AddTheCardToBoard();
        // Without guidance, or while a level is being edited, the card is added only and no follow-up
        // targets are offered.
        if (!MthLevelInst.m_Instance.m_Pto.m_Guidance || ScPlayBase.m_CurrentScene is ScPlayEditor2 && ScPlayEditor2.m_EditorMode == ScPlayEditor2.EditorMode.Edition)
        {
            return true;
        }

        AddTheCard_DoConsequences(mcgmNew);

        // A new "wants to go" action marks the deck card for the follow-up placements.
        m_DeckCardWantsToGo = new ActionCardWantsToGo(m_CardStart, OverWantsToGo(m_CardStart));
        m_DeckCardWantsToGo.StartAction();

        // This runs after the used targets are removed, so placeholders go only where work
        // remains.
        MarkGauffre();
        
        // Copy all the snap target that have to be done
        RlSnapTarget.CopyList(ref m_LNonAutoSnapTarget, m_LSnapTarget);
        
        // Automatic mode animates every remaining placement now and closes the session. Otherwise
        // the manager waits for the player.
        if (m_IsAutomatic)
        {
            ShowSolution();
            m_IsNonAutoFinished = true;
            m_DeckCardWantsToGo.EndAction();
        }
        else
        {
            // Wait all the non automatic work to be achieved!
            RlRuleMgr.m_Inst.SetNonAutoMode(this);
            m_IsNonAutoFinished = false;
        }
        
        // The zoom in GUIDrawGauffre measures time from here, and clearing m_ShowGauffre
        // re-enables drawing.
        m_TimeStartDrawingTarget = Time.time;
        m_ShowGauffre = false;
        
        return true;
    }


    /// <summary>
    /// Places a clone of m_CardStart. If a group gap is selected, the clone is inserted at that
    /// gap. Otherwise the target card is wrapped in a new mult group beside the clone. The added
    /// clone or new group is returned, and it is also marked done. Returns null when no target was
    /// found.
    /// </summary>
    private MthCardBase AddTheCardToBoard()
    {
        MthCardGroupMult mcgmNew = null;
        
        // Set to true because of self apply of theorem
        if (m_IsNonAutoFinished) { m_GauffreFromLeft = true; }
        
        // NonS try, with multAdd
        if (m_LastSelected != null && m_LastSelected is MthCardGroupMult)
        {
            if (m_IsNonAutoFinished && m_RSTFound!=null)
            {
                // For example, with the target card at x 100 and its snap card at x 200, the snap
                // lies to the right, so m_GauffreFromLeft becomes false.
                if (m_RSTFound.m_AssociatedCard.GetVisibleCardRect().x < m_RSTFound.m_SnapToSee.GetVisibleCardRect().x)
                {
                    m_GauffreFromLeft = false;
                }
            }

            // m_LastPosition is at least 0 here, because a group is selected only together with a
            // valid index.
            m_LNonAutoCardDone.Add(m_LastSelected);

            MthCardBase cardClone = CloneWithResetLocalPos(m_CardStart);

            MthCardGroupBase.EqtGroupElt egeNew = new MthCardGroupBase.EqtGroupElt(m_IsPositiv, cardClone);
            ((MthCardGroupMult) m_LastSelected).m_LEqtGroupElt.Insert(m_LastPosition, egeNew);
            
            ActionPlaySound actPlay = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_D_DeckToMult");
            StartAction(actPlay);
            
            return cardClone;
        }
        else
        {
            // Normal snap
            if (m_RSTFound != null)
            {
                MthCardBase cardClone = CloneWithResetLocalPos(m_CardStart);
                
                if (m_IsNonAutoFinished)
                {
                    if (m_RSTFound.m_AssociatedCard.GetVisibleCardRect().x < m_RSTFound.m_SnapToSee.GetVisibleCardRect().x)
                    {
                        m_GauffreFromLeft = false;
                    }
                }
                
                mcgmNew = TransformCardIntoGroupMult(m_RSTFound.m_AssociatedCard, cardClone, m_GauffreFromLeft);
                
                // The new group, not the original card, is what is marked done.
                m_LNonAutoCardDone.Add(mcgmNew);
                return mcgmNew;
            }
        }

        return null;
    }

    
    /// <summary>
    /// Counts the drop, ends the session when enough placements are done, and prunes the targets.
    /// For example, with 5 to do, the first drop leaves done at 1 and the session stays open.
    /// </summary>
    private void AddTheCard_DoConsequences(MthCardBase mcgmNew)
    {
        m_NbNonAutoDone++;
        m_IsNonAutoFinished = m_NbNonAutoDone >= m_NbNonAutoToDo;
        
        if (m_IsNonAutoFinished)
        {
            // One move is counted for the whole session, not for each placement.
            MthLevelInst.AddAMove();
        }

        // Animation is ended!
        if (m_IsNonAutoFinished && m_DeckCardWantsToGo != null)
        {
            m_DeckCardWantsToGo.EndAction();
        }

        
        // Remove snap that are no more needed
        bool hadRemovedSnap = true;
        // Removing an item breaks the foreach enumerator, so the loop breaks after each removal
        // and rescans until a full pass removes nothing.
        while (hadRemovedSnap)
        {
            hadRemovedSnap = false;
            foreach (RlSnapTarget rst in m_LSnapTarget)
            {
				// Targets on the dropped-on card, the selected group or the new group are used up.
				if (rst.m_AssociatedCard == m_RSTFound.m_AssociatedCard || rst.m_AssociatedCard == m_LastSelected || rst.m_AssociatedCard == mcgmNew)
				{
					m_LSnapTarget.Remove(rst);
					hadRemovedSnap = true;
					break;
				}
            }  
        }
        
    }
    
    
    
    /// <summary>
    /// Draws the gauffre texture at each rect, zooming over the time since the drop. The texture is
    /// loaded once and then cached.
    /// </summary>
    public override void GUIDrawGauffre()
    {
        if (m_ShowGauffre) return;
        if (m_TexGauffre == null)
        {
            m_TexGauffre = (Texture2D) Resources.Load("Images/Fx/gauffre");
        }
        
        foreach (Rect rect in m_GauffresRect)
        {
            Rect rectToDraw = rect;
            rectToDraw = DoZoomTarget(rectToDraw, Time.time - m_TimeStartDrawingTarget);
            // Full width means the zoom is over. The hidden gauffre cards are then shown, and the
            // next call returns at once.
            if (rectToDraw.width == rect.width)
            {
                m_ShowGauffre = true;
                List<MthCardBase> lGauffre = MthLevelFunc.FindAllGauffres();
                foreach (MthCardBase mcb in lGauffre)
                {
                    mcb.m_ShowCard = true;    
                }
                
            }
            // Converts layout coordinates to screen coordinates before drawing.
            rectToDraw = GUIUtil.AdaptToScreenR(rectToDraw);
            GUI.DrawTexture(rectToDraw, m_TexGauffre);    
        }
        
    }

    
    /// <summary>
    /// Walks the targets from the left, or from the end when m_GauffreFromLeft is false, and makes
    /// the first target met for each card the active gauffre. For example, if card A registered
    /// Left and then Right, walking from the left activates Left and walking from the end activates
    /// Right. Each active target then gets a hidden placeholder.
    /// </summary>
    private void MarkGauffre()
    {
        List<MthCardBase> lGauffreCurrent = new List<MthCardBase>();
        
        int Start = m_LSnapTarget.Count - 1;
        int End = -1;
        int Increment = -1;
        if (m_GauffreFromLeft)
        {
            Start = 0;
            End = m_LSnapTarget.Count;
            Increment = 1;
        }
        for (int i = Start; i != End; i += Increment)
        {
            RlSnapTarget rst = m_LSnapTarget[i];
            rst.m_IsGauffre = false;
            rst.m_IsActive = false;
            if (lGauffreCurrent.Find(mcb0 => mcb0 == rst.m_AssociatedCard) == null)
            {
                lGauffreCurrent.Add(rst.m_AssociatedCard);
                    
                rst.m_IsGauffre = true;
                rst.m_IsActive = true;          // used for non automatic mode only
            }
        }

        // HERE COMES MAGIQUE: WE PLAY WITH *LINKS* AND WE MODIFY THE SOURCE
        // Add gauffers
        foreach (RlSnapTarget rst in m_LSnapTarget)
        {
            if (rst.m_IsActive)
            {
                MthCardBase mcbTarget = rst.m_AssociatedCard;
                
                MthCardEltStr cesGauffre = new MthCardEltStr("Gauffre", MthCardPto.CardType.Pokemon);
                cesGauffre.m_ShowCard = false;
                
                // Replace parent by a Group Mult with parent as unique subelement                    
                if (mcbTarget is MthCardGroupMult)
                {
                    MthCardGroupMult cgmAdd = (MthCardGroupMult)mcbTarget;
                    // For RlRuleDeckToDiv, the placeholder goes into an existing group with a
                    // negative sign.
                    if (this is RlRuleDeckToDiv)
                        cgmAdd.Add(cesGauffre, false, m_GauffreFromLeft);
                    else
                        cgmAdd.Add(cesGauffre, true, m_GauffreFromLeft);
                }
                else
                {
                    TransformCardIntoGroupMult(mcbTarget, cesGauffre, m_GauffreFromLeft);
                }
                // Puuuhhh.... let's change the RlSnapTarget
                rst.m_AssociatedCard = cesGauffre;
                rst.m_SnapToSee = cesGauffre;
            }
        }
    }


    public override bool ExecuteNonAutoDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // A plain drop during non-auto mode only makes the deck card visible again, and it changes
        // nothing.
        m_CardStart.m_IsPhantom = false;
        return false;
    }
    
    
    /// <summary>
    /// Replaces the placeholder with a hidden clone. A separate clone placed at the dragged card's
    /// position is added to m_LCardInde and animated to the placeholder. When the animation
    /// finishes, the delegate shows the final card and removes the moving clone.
    /// </summary>
    public override bool ExecuteNonAutoSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        m_CardStart.m_IsPhantom = false;
        
        if (m_RSTFound == null)
        {
            return false;
        }

        MthCardBase CardFinal = m_CardStart.Clone();
        m_RSTFound.m_SnapToSee.m_Parent.ReplaceChild(m_RSTFound.m_SnapToSee, CardFinal);

        ActionPlaySound actPlay = ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_D_DeckToMult");
        
        CardFinal.m_ShowCard = false;

        MthCardBase CardInde = m_CardStart.Clone();
        // The whole global rect is copied to keep its size, then x and y are set to the dragged
        // card's position.
        CardInde.m_WL2 = m_CardStart.m_WG2;
        CardInde.m_WL2.x = RlRuleMgr.m_Inst.m_CardDrag.m_WL2.x;
        CardInde.m_WL2.y = RlRuleMgr.m_Inst.m_CardDrag.m_WL2.y;
        CardInde.m_ShowCard = true;

        MthLevelInst.m_Instance.m_LCardInde.Add(CardInde);

        // Animate the card moving
        ActionSerie actSer = new ActionSerie();
        
        float dist = Vector2.Distance(m_RSTFound.m_SnapToSee.GetGlobalPos(), new Vector2(CardInde.m_WL2.x, CardInde.m_WL2.y));
        // The distance is scaled down. For example, 1000 units gives 0.5, which is passed as the
        // last argument of the zoom action.
        dist *= 0.0005f;

		ActionCardZoom actMove = new ActionCardZoom(CardInde, m_RSTFound.m_SnapToSee.GetGlobalPos(), CardFinal.m_ZG2, dist);
		ActionDelegate actDelCoro = new ActionDelegate();
		actDelCoro.StartActionEvent += () =>
		{
			CardFinal.m_ShowCard = true;
			MthLevelInst.m_Instance.m_LCardInde.Remove(CardInde);
			return;
		};
		actSer.AddAction(actMove);
		actSer.AddAction(actDelCoro);
		
		
        StartAction(actPlay);
        StartAction(actSer);

        // This target is done. Once none is active, the session closes: a move is counted, the
        // rule aborts and the board refreshes.
        m_RSTFound.m_IsActive = false;
        // If the move is ended, we don't show it
        if (!IsOneActivTarget())
        {
            MthLevelInst.AddAMove();

            if (m_CardStart != null) MthCardGroupDeck.ShowCard(m_CardStart, false);

            Abort();

            StartAction(new ActionRefreshBoard());
        }
        
        return true;
    }
    

    // ----------------------------------------------------------------
    static MthCardBase CloneWithResetLocalPos(MthCardBase _Card)
    {
        // The clone's local position is zeroed, so it is laid out relative to the group it joins.
        var ret = _Card.Clone();
        ret.m_WL2.x = 0; 
        ret.m_WL2.y = 0; 
        
        return ret;
    }


    /// <summary>
    /// Builds one automatic placement. The hand appears over the deck, then the hand and the card
    /// image move to the target in 0.5 s, then the hand returns while the image stays, an optional
    /// sound plays, and finally the card is added to the group. Returns null for cards already
    /// done.
    /// </summary>
    private ActionBase CreateShowOneSolutionAction(RlSnapTarget rst, bool _PlaySound)
    {
        MthCardGroupMult cgmSelected = null;
        
        ActionSerie actSer = new ActionSerie();

        if (IsCardAlreadyDone(rst.m_AssociatedCard))
        {
            return null;
        }
        
        // Create the animation following these steps
        MthCardBase cardToBeAdd = CloneWithResetLocalPos(m_CardStart);

        Vector2 PosNewCard = rst.m_SnapToSee.GetGlobalPos();
        Vector2 PosDeck = m_CardStart.GetGlobalPos();

        
        // -------------------------------------------
        // 0. Show hand
        ActionShowTexture actHand = new ActionShowTexture( PosDeck + new Vector2 (PrefMgr.m_CardSize/2, PrefMgr.m_CardSize/2), 
                                                                PrefMgr.GetCardZoomVector(),
                                                                RlRuleMgr.m_Inst.m_NonAutoHand, 
                                                                0.3f);
        actHand.SetStartingPos(RlRuleMgr.m_Inst.m_PosHandWaiting);
        
        // Entries of an ActionParallel run together, while the outer series runs its steps in
        // order.
        ActionParallel actPar = new ActionParallel();
        // -------------------------------------------
        // 1. Move card on chosen target
        float TimeOfMove = 0.5f;
        ActionShowTexture actMoveCard = new ActionShowTexture( PosNewCard + new Vector2 (PrefMgr.m_CardSize/2, PrefMgr.m_CardSize/2), 
                                                                PrefMgr.GetCardZoomVector(),
                                                                RlRuleMgr.m_Inst.m_NonAutoHand, 
                                                                TimeOfMove);
        actMoveCard.SetStartingPos(PosDeck + new Vector2(36f,
                                                     36f));
        
        ActionShowTexture actShowCard = new ActionShowTexture(PosNewCard, 
                                                                PrefMgr.GetCardZoomVector(), 
                                                                cardToBeAdd.m_Tex, 
                                                                TimeOfMove);
        actShowCard.SetStartingPos(PosDeck);
        actPar.AddAction(actShowCard);
        actPar.AddAction(actMoveCard);
        
        // -------------------------------------------
        // 2. Remove card from Deck and moving hand to origin
        ActionParallel actParHandMoveBack = new ActionParallel();
        ActionShowTexture actMoveHandBack = new ActionShowTexture( PosNewCard + new Vector2(PrefMgr.m_CardSize/2, PrefMgr.m_CardSize/2), 
                                                                PrefMgr.GetCardZoomVector(),
                                                                RlRuleMgr.m_Inst.m_NonAutoHand, 
                                                                0.3f);
        ActionShowTexture actHideCardOfDeck = new ActionShowTexture(PosNewCard, 
                                                                PrefMgr.GetCardZoomVector(), 
                                                                cardToBeAdd.m_Tex, 
                                                                0.3f);
        actParHandMoveBack.AddAction(actHideCardOfDeck);
        actParHandMoveBack.AddAction(actMoveHandBack);
        
        // -------------------------------------------
        // Make sound
        actSer.AddAction(actHand);
        actSer.AddAction(actPar);
        actSer.AddAction(actParHandMoveBack);

        if (_PlaySound)
        {
            actSer.AddAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_D_DeckToMult"));
        }
        
        // Add the animation
        // Target is already a group
        if (rst.m_AssociatedCard is MthCardGroupMult)
        {
            cgmSelected = (MthCardGroupMult) rst.m_AssociatedCard;
            m_LNonAutoCardDone.Add(cgmSelected);
        }
        else
        {
            // Target is a simple card
            m_LNonAutoCardDone.Add(rst.m_AssociatedCard);
            cgmSelected = TransformCardIntoGroupMult(rst.m_AssociatedCard, null, false);
        }
        ActionAddToGroup actADt = new ActionAddToGroup(cardToBeAdd, m_IsPositiv, cgmSelected);
        actSer.AddAction(actADt);
        
        return actSer;
    }


    public List<Rect> GetGauffresRect()
    {
        List<MthCardBase> lGauffre = MthLevelFunc.FindAllGauffres();
        
        List<Rect> lReturn = new List<Rect>();
        for (int i = 0; i < lGauffre.Count; i++)
        {
            // The global rect of each gauffre card.
            lReturn.Add(lGauffre[i].m_WG2);
        }

        return lReturn;
    }
    

    /// <summary>
    /// Show solution for an automatic rule like DeckToMult
    /// </summary>
    public override void ShowSolution()
    {
        if (m_CardStart != null)
            m_CardStart.m_IsPhantom = false;

        // The hand counter is raised before the animations and lowered after them.
        var pcaShowHand = new ActionCounter(true , RlRuleMgr.m_Inst.m_ShowHandCounter);
        var pcaHideHand = new ActionCounter(false , RlRuleMgr.m_Inst.m_ShowHandCounter);

        // Total serialized action
        ActionSerie actTotal = new ActionSerie();

        actTotal.AddAction(pcaShowHand);
        
        // All actions are ran in parallel on first one   // 0.25s
        ActionParallel actParallel = new ActionParallel();
        
        bool PlaySound = true;
        // The copy is walked from the end. Only the first call gets the sound flag, so if that
        // target is already done, no sound plays.
        for (int i = m_LNonAutoSnapTarget.Count-1; i >= 0; i--)
        {
            RlSnapTarget rst = m_LNonAutoSnapTarget[i];
            ActionBase actSol = CreateShowOneSolutionAction(rst, PlaySound);
            PlaySound = false;
            
            if (actSol != null)
            {
                actParallel.AddAction(actSol);
            }
        }
        actTotal.AddAction(actParallel);
        
        actTotal.AddAction(pcaHideHand);
        
        ActionBlockInput actBlockInput = new ActionBlockInput(m_Name); 
        actTotal.AddAction(actBlockInput);

        actTotal.AddAction(new ActionRefreshBoard());
        StartAction(actTotal);
        // The session is marked finished and the "wants to go" action ends at once, while the
        // queued animations still play.
        m_IsNonAutoFinished = true;
        
        m_DeckCardWantsToGo.EndAction();

            
    }


    public void UpdateDeckCardWantsToGo()
    {
        // Steps the "wants to go" action only while a non-auto session is open.
        if (!m_IsNonAutoFinished && m_DeckCardWantsToGo != null)
        {
            m_DeckCardWantsToGo.DoAction();
        }
        // The gauffre rects are rebuilt on every call.
        m_GauffresRect = GetGauffresRect();
    }
    
    
    // Abort any kind of current snap target
    public override void Abort()
    {
        // EndAction runs only while a session is open. Setting the flag to true afterwards lets
        // CanExecute accept any card again.
        if (!m_IsNonAutoFinished && m_DeckCardWantsToGo != null)
        {
            m_DeckCardWantsToGo.EndAction();
        }
        
        m_IsNonAutoFinished = true;
        base.Abort();
    }
    
    
}
