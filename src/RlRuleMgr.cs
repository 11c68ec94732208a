/*
 * Routes mouse input to rule objects held by the tool manager and decides which rule acts on it.
 * Clicks go to the first active rule of the current tool that can execute. Drags work in stages.
 * ReceiveDragStart starts every matching drag rule and clones the touched card. ReceiveDragMove
 * moves that clone and asks the started rules for a snap target, switching between Draging and
 * Snaping. ReceiveDragEnd lets a rule finish or animates the clone back. While m_NonAutoRule is
 * set, all input goes only to that rule and refusals are counted. CleanStateDrag and CleanCardDrag
 * reset the shared drag fields between gestures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RlRuleMgr
{
    /// <summary>
    /// Assigned by the constructor, so it refers to the most recently constructed manager.
    /// </summary>
    public static RlRuleMgr m_Inst = null;
    // ---------------------------------------------------------------------------
    private Logger m_Logger = LogManager.getLogger(typeof(RlRuleMgr), Level.Error);

    // ---------------------------------------------------------------------------
    public enum State
    {
        /// <summary>
        /// No gesture in progress; CleanStateDrag always returns here.
        /// </summary>
        Waiting,
        /// <summary>
        /// Set by ReceiveDragStart once a drag has been accepted.
        /// </summary>
        Draging,
        /// <summary>
        /// Entered from ReceiveDragMove when a started rule reports a snap target.
        /// </summary>
        Snaping
    }

    /// <summary>
    /// Signature of the per-move callback stored in m_UpCardDrag.
    /// </summary>
    public delegate void VoidDelegate(MouseUtil.Evt _Evt);

    public State m_State = State.Waiting;
    /// <summary>
    /// Rule that won the last snap search. Snaping leaves for Draging only if this becomes null
    /// while ExecuteSnappingDragMove runs. The write-only SnappedRule property is the outside way
    /// to set it.
    /// </summary>
    private RlRuleBase m_SnappedRule = null;

    /// <summary>
    /// Owns the tools and the current tool, whose rule lists drive every click and drag decision
    /// here.
    /// </summary>
    public RlToolMgr m_ToolMgr = new RlToolMgr();
    /// <summary>
    /// Rules whose ExecuteDragStart ran for the current drag. Every drag move and the drag end go
    /// through them, and CleanStateDrag aborts them and empties the list.
    /// </summary>
    public List<RlRuleBase> m_LRuleDragFound = new List<RlRuleBase>();
    // Identify the dragged card
    // m_CardDrag is the card which will follow the mouse
    public MthCardBase m_CardDrag;
    /// <summary>
    /// Board card the floating clone was made from. It is made phantom while the clone is shown and
    /// restored by CleanCardDrag.
    /// </summary>
    public MthCardBase m_BoardCardDrag;
    // List of cards on the way
    public List<MthCardBase> m_LPrecCardDrag = new List<MthCardBase>();
    // Debug rules rects
    public List<Rect> m_lRootRect = new List<Rect>();

    /// <summary>
    /// Sets m_Inst before installing UpdateDragCard as the static drag callback. A later instance
    /// therefore replaces both.
    /// </summary>
    public RlRuleMgr()
    {
        m_NonAutoHand = Resources.Load("Images/Fx/main2") as Texture2D;
        m_NonAutoHandWaiting = Resources.Load("Images/Fx/main2Grey") as Texture2D;
        m_NonAutoHandForbiden = Resources.Load("Images/Fx/main2NonAuto") as Texture2D;
        m_NonAutoHandDigitPos = new Vector2(35, 12);

        RlSnapMgr.Start();
        m_Inst = this;
        SetUpCardDrag(UpdateDragCard);
    }

    // ---------------------------------------------------------------------------
    public RlRuleBase SnappedRule
    {
        set
        {
            m_Logger.Debug("Set SnappedRule: {0}", value);
            m_SnappedRule = value;
        }
    }

    public static MthCardPto.CardType PreferedCardType;

    public static MthCardPto.CardType GetPreferedCardType()
    {
        return PreferedCardType;
    }

    // ---------------------------------------------------------------------------

    public static event VoidDelegate m_UpCardDrag = null;

    /// <summary>
    /// Assignment replaces the whole invocation list, so only _fct is called from ReceiveDragMove.
    /// </summary>
    public static void SetUpCardDrag(VoidDelegate _fct)
    {
        m_UpCardDrag = null;
        m_UpCardDrag = _fct;
    }
    // ---------------------------------------------------------------------------

    public RlRuleBase FindRule(string _RuleName)
    {
        // Walks tools in order and returns the first rule whose name matches exactly, case
        // included, or null. Unlike SetRuleAttribute, it neither ignores case nor maps obsolete
        // names.
        foreach (RlToolBase tool in m_ToolMgr.m_LTool)
        {
            List<RlRuleBase> lrule = tool.GetAllRules();
            foreach (RlRuleBase rule in lrule)
            {
                if (rule.m_Name == _RuleName)
                {
                    return rule;
                }
            }
        }
        return null;
    }

    // ---------------------------------------------------------------------------

    private void CorrectOldRuleName(ref string _RuleName, string OldName, string NewName)
    {
        // Exact, case-sensitive comparison; on a match the caller's string is rewritten in place.
        if (_RuleName == OldName)
        {
            Debug.Log("Override obsolete rule name: " + _RuleName);
            _RuleName = NewName;
        }
    }

    /// <summary>
    /// Maps obsolete level-data rule names to current ones, for example "NaddNToN" becomes "NAddN".
    /// No new name equals an old one, so at most one rewrite happens.
    /// </summary>
    private void CorrectOldNames(ref string _RuleName)
    {
        CorrectOldRuleName(ref _RuleName, "NAaddNAToNA", "NXAddNX");
        CorrectOldRuleName(ref _RuleName, "NaddNToN", "NAddN");
        CorrectOldRuleName(ref _RuleName, "NmultNToN", "NMultN");
        CorrectOldRuleName(ref _RuleName, "XdivXTo1", "XDivX");
        CorrectOldRuleName(ref _RuleName, "XmXTo0", "XMinusX");
    }

    /// <summary>
    /// False both for an unknown name and for a known but inactive rule.
    /// </summary>
    public bool IsRulesActivated(string _rulename)
    {
        RlRuleBase rule = FindRule(_rulename);
        return (rule != null && rule.m_IsActive);
    }

    /// <summary>
    /// Stops at the first tool holding a matching name, so same-named rules in later tools keep
    /// their flags. Omitting _IsAutomatic resets the automatic flag to false.
    /// </summary>
    public void SetRuleAttribute(string _RuleName, bool _IsActive, bool _IsAutomatic = false)
    {
        CorrectOldNames(ref _RuleName);

        bool finded = false;
        foreach (RlToolBase tool in m_ToolMgr.m_LTool)
        {
            finded = FindRuleInTool(tool, _RuleName, _IsActive, _IsAutomatic);

            if (finded)
                break;
        }

        if (!finded)
        {
            Debug.LogError("Level Data: invalid Rule name: " + _RuleName);
        }
    }

    /// <summary>
    /// Sets both flags on the first case-insensitive match in this tool and reports whether one was
    /// found.
    /// </summary>
    private bool FindRuleInTool(RlToolBase _Tool,
                                string _RuleName,
                                bool _IsActive,
                                bool _IsAutomatic)
    {
        bool finded = false;
        List<RlRuleBase> lrule = _Tool.GetAllRules();
        foreach (RlRuleBase rule in lrule)
        {
            if (EqualsStringIgnoreCase(rule.m_Name, _RuleName))
            {
                rule.m_IsActive = _IsActive;
                rule.m_IsAutomatic = _IsAutomatic;
                finded = true;
                break;
            }
        }
        return finded;
    }

    /// <summary>
    /// Both null gives true, one null gives false. Otherwise both strings are lowercased with the
    /// current culture's rules and compared.
    /// </summary>
    private static bool EqualsStringIgnoreCase(string s1, string s2)
    {
        if (s1 == null)
        {
            return s2 == null;
        }

        if (s2 == null)
        {
            return s1 == null;
        }

        return s1.ToLower().Equals(s2.ToLower());
    }


    public void DisableAll()
    {
        m_ToolMgr.DisableAll();
    }

    /// <summary>
    /// Level-data entry: rule name, whether it is active (m_Used) and whether it is automatic.
    /// </summary>
    public class RuleInfo
    {
        public string m_Txt;
        public bool m_Used;
        public bool m_Auto;
        public RuleInfo()
        {
        }
        public RuleInfo(string _Txt, bool _Used, bool _Auto)
        {
            m_Txt = _Txt;
            m_Used = _Used;
            m_Auto = _Auto;
        }
    }

    /// <summary>
    /// Entries apply in list order, so a later entry for the same name overwrites an earlier one.
    /// Unknown names are only logged.
    /// </summary>
    public void ApplyLRuleInfo(List<RuleInfo> _LRuleInfo)
    {
        foreach (RuleInfo ruleinfo in _LRuleInfo)
        {
            SetRuleAttribute(ruleinfo.m_Txt, ruleinfo.m_Used, ruleinfo.m_Auto);
        }
    }

    public void ComputeAvailability()
    {
        m_ToolMgr.ComputeAvailability();
    }

    public void ReceiveNoEvent()
    {
    }

    // ---------------------------------------------------------------------------

    private bool m_LastClicWasMissed = false;
    /// <summary>
    /// Position and time of the last plain click no rule accepted. Read only while
    /// m_LastClicWasMissed is true.
    /// </summary>
    private MouseUtil.Evt m_LastMissedClic = new MouseUtil.Evt();

    /// <summary>
    /// The tool manager sees the click first; if it switched tools, the click is consumed.
    /// </summary>
    public void ReceiveClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        bool toolChanged = m_ToolMgr.ReceiveClic(_Evt);
        if (!toolChanged)
            HandleClicWithRules(_Evt, _Card, m_ToolMgr.m_CurrentTool.m_LRuleClic, "Clic");
    }

    /// <summary>
    /// Clearing the missed flag afterwards stops a long click from pairing with a later click into
    /// a double click.
    /// </summary>
    public void ReceiveLongClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        bool toolChanged = m_ToolMgr.ReceiveClic(_Evt);
        if (!toolChanged)
            HandleClicWithRules(_Evt, _Card, m_ToolMgr.m_CurrentTool.m_LRuleLongClic, "LongClic");

        m_LastClicWasMissed = false;
    }

    /// <summary>
    /// Same flow as ReceiveLongClic, but against the double-click rules.
    /// </summary>
    public void ReceiveDoubleClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        bool toolChanged = m_ToolMgr.ReceiveClic(_Evt);
        if (!toolChanged)
            HandleClicWithRules(_Evt, _Card, m_ToolMgr.m_CurrentTool.m_LRuleDoubleClic, "DoubleClic");

        m_LastClicWasMissed = false;
    }

    /// <summary>
    /// Clicks on a blocked card are dropped. In non-auto mode only m_NonAutoRule is tried and the
    /// given list is ignored. Otherwise the first active, executable rule in list order runs and
    /// sets the level's current mouse event back to Waiting.
    /// </summary>
    private void HandleClicWithRules(MouseUtil.Evt _Evt, MthCardBase _Card, List<RlRuleBase> _LRules, string _ClicType)
    {
        if (_Card != null && _Card.m_InputCardBlocked)
        {
            return;
        }

        if (m_NonAutoRule != null)
        {
            if (m_NonAutoRule.CanExecute(_Evt, _Card))
            {
                m_NonAutoRule.ExecuteClic(_Evt, _Card);
                if (m_NonAutoRule.IsNonAutoFinished())
                {
                    SetNonAutoMode(null);
                }
            }
            else
            {
                NonAutoRefuseAction(_Evt);
            }
            return;
        }

        RlRuleBase rule = FindExecutableRule(_LRules, _Evt, _Card);

        if (rule != null)
        {
            m_Logger.Debug("ExecuteRule For {1}: {0}", rule.m_Name, _ClicType);
            DebugMgr.RegisterRuleExecute(rule, _Evt, _ClicType);
            rule.ExecuteClic(_Evt, _Card);
            MthLevelInst.m_Instance.m_MouseUtil.m_CurrentEvt.m_State = MouseUtil.State.Waiting;
            m_LastClicWasMissed = false;
        }
        else
        {
            // Try to find correct rule using last clic info    
            if (_ClicType == "Clic")
            {
                // Two missed plain clicks count as a double click. Example: a miss at t=3.0 at
                // (200,300), then a click at t=3.6 at (250,300). That gives deltaT 0.6 < 1 and
                // distance 50 < 100, so it is retried as a double click. _Evt.m_Type is changed
                // for the caller too. The retry passes "DoubleClic", so it cannot recurse again.
                float deltaT = _Evt.m_Time - m_LastMissedClic.m_Time;
                Vector2 deltaPos = m_LastMissedClic.m_Pos - _Evt.m_Pos;

                if (deltaT < 1f && deltaPos.magnitude < 100f && m_LastClicWasMissed)
                {
                    _Evt.m_Type = MouseUtil.Type.DoubleClic;
                    HandleClicWithRules(_Evt, _Card, m_ToolMgr.m_CurrentTool.m_LRuleDoubleClic, "DoubleClic");
                    m_LastClicWasMissed = false;
                }
                else
                {
                    // Otherwise this miss becomes the reference for the next click.
                    m_LastMissedClic.m_Pos = _Evt.m_Pos;
                    m_LastMissedClic.m_Time = _Evt.m_Time;
                    m_LastClicWasMissed = true;
                }
            }
        }
    }

    /// <summary>
    /// List order is priority: the first active rule that can execute wins.
    /// </summary>
    private RlRuleBase FindExecutableRule(List<RlRuleBase> _LRules, MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        foreach (RlRuleBase rule2test in _LRules)
        {
            if (rule2test.IsActive() && rule2test.CanExecute(_Evt, _Card))
            {
                return rule2test;
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike clicks, every active drag rule that can execute is started and kept, not just the
    /// first. In non-auto mode a refusal returns before m_State changes, so the state stays
    /// Waiting.
    /// </summary>
    public void ReceiveDragStart(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card != null && _Card.m_InputCardBlocked)
        {
            return;
        }

        CleanStateDrag();
        // Needed because RememberCardDrag only clones when m_CardDrag is null.
        m_CardDrag = null;

        if (m_NonAutoRule == null)
        {
            foreach (RlRuleBase rule in m_ToolMgr.m_CurrentTool.m_LRuleDrag)
            {
                if (rule.IsActive() && rule.CanExecute(_Evt, _Card))
                {
                    m_Logger.Debug("ExecuteRule For ExecuteDragStart: {0}", rule.m_Name);
                    DebugMgr.RegisterRuleExecute(rule, _Evt, "ExecuteDragStart");
                    rule.ExecuteDragStart(_Evt, _Card);
                    m_LRuleDragFound.Add(rule);
                }
            }
        }
        else
        {
            bool ok = false;
            if (m_NonAutoRule.CanExecute(_Evt, _Card))
            {
                m_Logger.Debug("ExecuteRule For ExecuteDragStart: {0}", m_NonAutoRule.m_Name);
                DebugMgr.RegisterRuleExecute(m_NonAutoRule, _Evt, "ExecuteDragStart");
                m_NonAutoRule.ExecuteDragStart(_Evt, _Card);
                m_LRuleDragFound.Add(m_NonAutoRule);
                ok = true;
            }
            if (!ok)
            {
                NonAutoRefuseAction(_Evt);
                return;
            }
        }

        RememberCardDrag(_Card);

        m_State = State.Draging;
        m_SnappedRule = null;
        // Records the starting board side; ReceiveDragMove uses it to block crossing to the other
        // side.
        m_CardStartFromLeft = MthLevelFunc.CardIsOnLeftBoard(_Card);
        m_CardStartFromRight = MthLevelFunc.CardIsOnRightBoard(_Card);

        MthCardFunc_Bracket.GetInstance().ForceCursorReleasedMode();
    }

    /// <summary>
    /// Only the normal tool gets a floating clone, and only once a drag rule started on a non-null
    /// card. A "0" string element inside an add group is never cloned, so nothing follows the
    /// pointer for it.
    /// </summary>
    public void RememberCardDrag(MthCardBase _Card)
    {
        if (m_ToolMgr.m_CurrentTool != m_ToolMgr.m_ToolNormal)
        {
            m_CardDrag = null;
            return;
        }

        if (m_LRuleDragFound.Count > 0 && _Card != null)
        {
            if (_Card is MthCardEltStr &&
                (_Card as MthCardEltStr).m_StrValue == "0" &&
                (_Card as MthCardEltStr).m_Parent != null &&
                (_Card as MthCardEltStr).m_Parent is MthCardGroupAdd)
            {
                return;
            }

            if (m_CardDrag == null)
            {
                m_CardDrag = _Card.CloneToCardDrag();
            }

            if (_Card != null)
            {
                m_BoardCardDrag = _Card;
            }
        }
    }

    // ---------------------------------------------------------------------------
    public bool m_CardStartFromLeft = false;
    /// <summary>
    /// Set per drag in ReceiveDragStart. m_IsBlocked is true while the clone is held at the
    /// crossing limit, so the abort sound plays once per blocked stretch. m_KeepPhantomCards stops
    /// CleanStateDrag from un-phantoming the equation line.
    /// </summary>
    public bool m_CardStartFromRight = false;
    public bool m_IsBlocked = false;
    public bool m_KeepPhantomCards;

    public void ReceiveDragMove(MouseUtil.Evt _Evt)
    {
        Rect rleft = MthLevelInst.m_Instance.m_Board.m_RectBoard1;
        Rect rright = MthLevelInst.m_Instance.m_Board.m_RectBoard2;
        // The clone appears only when the drag began outside both board rects, or once longer than
        // the swipe limit has passed since _Evt.m_Time. The Contains check adds it once, starting
        // at the board card's scale.
        bool fromBoard1Or2 = (rleft.Contains(_Evt.m_StartPos) || rright.Contains(_Evt.m_StartPos));
        if (!fromBoard1Or2 || Time.time - _Evt.m_Time > MouseUtil.m_SwipeMaxDuration)
        {
            if (m_CardDrag != null && MthLevelInst.m_Instance.m_LCardInde.Contains(m_CardDrag) == false)
            {
                m_CardDrag.m_ZL2 = m_BoardCardDrag.m_ZG2;
                MthLevelInst.m_Instance.m_LCardInde.Add(m_CardDrag);
                m_BoardCardDrag.SetPhantom(true);
            }
        }

        if (m_CardDrag != null)
        {
            Vector2 pos = _Evt.m_Pos;
            RlToolNormal tooln = m_ToolMgr.m_CurrentTool as RlToolNormal;
            bool need_block = false;
            // When the change-side rule is active, need_block lets the clone follow the pointer
            // across sides.
            if (tooln != null && tooln.m_RuleChangeSide != null)
            {
                need_block = tooln.m_RuleChangeSide.IsActive();
            }

            Rect visibleCardRect = m_CardDrag.GetVisibleCardRect();
            float boardZoom = MthBoard.GetBoardZoom(pos);
            // Exponential smoothing toward the board zoom. At 60 fps alpha is about 0.067, so a
            // zoom of 1.0 aiming for 0.5 becomes 0.9665 next frame. It is clamped to 1 when a
            // frame lasts 0.25 s or more.
            float alphaMove = Time.deltaTime * 4;
            if (alphaMove > 1) alphaMove = 1;
            if (m_CardDrag is MthCardGroupBase || MthLevelFunc.CardIsOnDeck(m_BoardCardDrag))
            {
                m_CardDrag.m_ZL2.x = m_CardDrag.m_ZL2.y = m_CardDrag.m_ZL2.x * (1 - alphaMove) + boardZoom * alphaMove;
                m_CardDrag.ComputeLocal();
                m_CardDrag.m_ZG2 = m_CardDrag.m_ZL2;
            }

            // Block card horizontal drag (start from left to right or inverse)
            visibleCardRect = m_CardDrag.GetVisibleCardRect();
            // The side test uses the width recomputed after rescaling. targetIsRight means the
            // drag started on the left and the pointer has left the left board, with half a card
            // of margin.
            bool targetIsRight = m_CardStartFromLeft && !MthBoard.m_Instance.IsInBoardLeft(pos, visibleCardRect.width / 2);
            bool targetIsLeft = m_CardStartFromRight && !MthBoard.m_Instance.IsInBoardRight(pos, visibleCardRect.width / 2);

            // Reads as (neither crossing) || need_block. The clone is centred on the pointer;
            // otherwise it stays where it was.
            if (!targetIsRight && !targetIsLeft || need_block)
            {
                m_CardDrag.m_WL2.x = pos.x - visibleCardRect.width / 2;
                m_CardDrag.m_WL2.y = pos.y - visibleCardRect.height / 2;
                m_IsBlocked = false;
            }
            else
            {
                if (!m_IsBlocked)
                {
                    GOMusicMgr.PlayClip2D("Sons/SndEff_Abort4", 1f);
                }
                m_IsBlocked = true;
            }

            m_CardDrag.ComputeGlobal(Vector2.one, Vector2.zero);
        }
        // Runs after the clone is placed, so UpdateDragCard sees its current m_WG2.
        if (m_UpCardDrag != null)
        {
            m_UpCardDrag(_Evt);
        }

        // Show element with center near to the element dragged
        switch (m_State)
        {
            case State.Draging:
                {
                    m_SnappedRule = null;
                    // Every started rule updates the same targetInfo by ref. The last rule
                    // returning true becomes the snapped rule, and only it gets the second pass.
                    // In non-auto mode only m_NonAutoRule is asked.
                    RlRuleBase.TargetInfo targetInfo = new RlRuleBase.TargetInfo();
                    if (m_NonAutoRule == null && m_CardDrag != null)
                    {
                        targetInfo.DistMin = m_CardDrag.m_WG2.width;
                    }
                    foreach (RlRuleBase rule in m_LRuleDragFound)
                    {
                        if (m_NonAutoRule == null || m_NonAutoRule == rule)
                        {
                            m_Logger.Debug("ExecuteRule For ExecuteDragMove: {0}", rule.m_Name);
                            DebugMgr.RegisterRuleExecute(rule, _Evt, "ExecuteDragMove");
                            if (rule.ExecuteDragMoveFirstPass(_Evt, ref targetInfo))
                            {
                                m_SnappedRule = rule;
                            }
                        }
                    }

                    if (m_SnappedRule != null)
                    {
                        m_SnappedRule.ExecuteDragMoveSecondPass(_Evt, targetInfo);
                        m_State = State.Snaping;
                        GOMusicMgr.PlayClip2D("Sons/SndEff_A_SnapDetected_snap", 0.3f); 
                    }

                    break;
                }
            case State.Snaping:
                {
                    // Lets the snapped rule keep its snap or drop it.
                    m_Logger.Debug("ExecuteRule For ExecuteSnappingDragMove: {0}", m_SnappedRule.m_Name);
                    DebugMgr.RegisterRuleExecute(m_SnappedRule, _Evt, "ExecuteSnappingDragMove");
                    m_SnappedRule.ExecuteSnappingDragMove(_Evt);
                    if (m_SnappedRule == null)
                    {
                        m_State = State.Draging;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Drag walks between nested cards. Leaving the area around the source switches to its parent
    /// and pushes the old source on m_LPrecCardDrag. Pointing back over the last pushed card pops
    /// it. A card whose absolute value matches zero and that is not on the deck cancels the drag.
    /// </summary>
    public void UpdateDragCard(MouseUtil.Evt _Evt)
    {
        if (m_CardDrag is MthCardEltStr && (m_CardDrag as MthCardEltStr).m_Locked)
        {
            return;
        }

        if (m_CardDrag == null)
        {
            return;
        }

        if (m_BoardCardDrag != null &&
            m_BoardCardDrag.CompareAbsoluteValue(MthCardBk.m_CardZero) != MthCardBase.ComparedAbsoluteValue.DifferentValue &&
            MthLevelFunc.CardIsOnDeck(m_BoardCardDrag) == false)
        {
            CleanCardDrag();
            CleanStateDrag();
            return;
        }

        if (m_BoardCardDrag == null)
        {
            return;
        }

        if (m_BoardCardDrag.CountLevel() < MthCardBase.m_BoardLevel)
        {
            return;
        }

        MthCardBase CardtoUse = m_BoardCardDrag;
        // Uses the parent's rect when the parent sits deeper than board level.
        if (m_BoardCardDrag.m_Parent.CountLevel() > MthCardBase.m_BoardLevel)
        {
            CardtoUse = m_BoardCardDrag.m_Parent;
        }

        Rect boardCardDragRect = CardtoUse.m_WG2;
        // Widens the source rect by half a card size scaled by the board zoom at the pointer.
        boardCardDragRect = GeometryUtil.ExpandRect(boardCardDragRect, PrefMgr.m_pCardSize / 2 * MthBoard.GetBoardZoom(_Evt.m_Pos));
        // fromThisCard stays true only if none of the clone's four corners lies inside the widened
        // rect, meaning the clone has fully left it.
        Vector2[] checkpoints = new Vector2[4];
        checkpoints[0] = new Vector2(m_CardDrag.m_WG2.x, m_CardDrag.m_WG2.y);
        checkpoints[1] = new Vector2(m_CardDrag.m_WG2.x + m_CardDrag.m_WG2.width, m_CardDrag.m_WG2.y);
        checkpoints[2] = new Vector2(m_CardDrag.m_WG2.x, m_CardDrag.m_WG2.y + m_CardDrag.m_WG2.height);
        checkpoints[3] = new Vector2(m_CardDrag.m_WG2.x + m_CardDrag.m_WG2.width, m_CardDrag.m_WG2.y + m_CardDrag.m_WG2.height);

        bool fromThisCard = true;
        bool toAnotherCard = false;
        Vector2 mPos = (Vector2)Input.mousePosition;
        // Input.mousePosition has a bottom-left origin; flipping y matches the GUI rects tested
        // below.
        mPos.y = Screen.height - mPos.y;
        // The pop target is the last pushed card, or the current source when nothing has been
        // pushed; its rect is zoomed 1.35 times.
        if (m_LPrecCardDrag.Count > 0)
        {
            if (GUIUtil.AdaptToScreenR(GeometryUtil.ZoomRect(m_LPrecCardDrag[m_LPrecCardDrag.Count - 1].m_WG2, 1.35f)).Contains(mPos))
            {
                toAnotherCard = true;
            }
        }
        else
        {
            if (GUIUtil.AdaptToScreenR(GeometryUtil.ZoomRect(m_BoardCardDrag.m_WG2, 1.35f)).Contains(mPos))
            {
                toAnotherCard = true;
            } 
        }
        for (int i = 0; i < 4; ++i)
        {
            if (boardCardDragRect.Contains(checkpoints[i]))
            {
                fromThisCard = false;
            }
        }

        // Pointing at the target overrides having left the source.
        if (toAnotherCard && fromThisCard)
        {
            fromThisCard = false;
        }

        if (fromThisCard)
        {
            // Climbs only if the source is not already the top of the stack and its parent is
            // above board level. ReceiveDragStart then resets rules and the clone and re-clones
            // through RememberCardDrag. m_LPrecCardDrag survives because only CleanCardDrag
            // empties it.
            if (m_LPrecCardDrag.Count == 0 || m_BoardCardDrag != m_LPrecCardDrag[m_LPrecCardDrag.Count - 1])
            {
                if (m_BoardCardDrag.m_Parent.CountLevel() <= MthCardBase.m_BoardLevel)
                {
                    return;
                }
                m_LPrecCardDrag.Add(m_BoardCardDrag);
                m_BoardCardDrag.SetPhantom(false);

                MthLevelInst.m_Instance.m_LCardInde.Remove(m_CardDrag);
                m_CardDrag = CardtoUse.CloneToCardDrag();
                m_BoardCardDrag = CardtoUse;
                ReceiveDragStart(_Evt, m_BoardCardDrag);
                return;
            }
        }
        // Returns the drag to the last pushed card, restarts it there, then pops that card.
        if (toAnotherCard && m_LPrecCardDrag.Count > 0 && m_LPrecCardDrag[m_LPrecCardDrag.Count - 1] != null)
        {
            m_BoardCardDrag.SetPhantom(false);

            MthLevelInst.m_Instance.m_LCardInde.Remove(m_CardDrag);
            m_CardDrag = m_LPrecCardDrag[m_LPrecCardDrag.Count - 1].CloneToCardDrag();
            m_BoardCardDrag = m_LPrecCardDrag[m_LPrecCardDrag.Count - 1];
            ReceiveDragStart(_Evt, m_BoardCardDrag);
            m_LPrecCardDrag.Remove(m_LPrecCardDrag[m_LPrecCardDrag.Count - 1]);
            return;
        }
    }


    /// <summary>
    /// If no drag start was accepted (state Waiting), one is rebuilt at the press position with the
    /// nearest card within half a card size. A final move then evaluates snapping at the release
    /// point.
    /// </summary>
    public void ReceiveDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        m_LastClicWasMissed = false;
        m_ToolMgr.ReceiveClic(_Evt);
        if (m_State == State.Waiting)
        {
            MouseUtil.Evt dragStartEvt = _Evt.Clone();
            dragStartEvt.m_MousePos = _Evt.m_MouseStartPos;
            dragStartEvt.m_Pos = _Evt.m_StartPos;
            MthCardBase card = MthLevelInst.m_Instance.FindNearestCardAtPos(_Evt.m_StartPos, PrefMgr.m_CardSize / 2);
            ReceiveDragStart(dragStartEvt, card);
        }
        ReceiveDragMove(_Evt);

        switch (m_State)
        {
            case State.Draging:
                {
                    // Non-auto drag end: success may finish the mode, failure counts a refusal,
                    // and the drag is cleaned either way.
                    if (m_NonAutoRule != null)
                    {
                        if (m_NonAutoRule.ExecuteNonAutoDragEnd(_Evt, _Card))
                        {
                            m_Logger.Debug("ExecuteRule For ExecuteNonAutoDragEnd: {0}", m_NonAutoRule.m_Name);
                            DebugMgr.RegisterRuleExecute(m_NonAutoRule, _Evt, "ExecuteNonAutoDragEnd");
                            if (m_NonAutoRule.IsNonAutoFinished())
                            {
                                SetNonAutoMode(null);
                            }
                        }
                        else
                        {
                            NonAutoRefuseAction(_Evt);
                        }
                        CleanStateDrag();
                        CleanCardDrag();
                        break;
                    }

                    // Rules are tried in start order until one accepts; that rule's success ends
                    // the drag at once.
                    bool executed = false;
                    foreach (RlRuleBase rule in m_LRuleDragFound)
                    {
                        m_Logger.Debug("ExecuteRule For DragEnd: {0}", rule.m_Name);
                        DebugMgr.RegisterRuleExecute(rule, _Evt, "ExecuteDragEnd");
                        if (rule.ExecuteDragEnd(_Evt, _Card))
                        {
                            executed = true;
                            CleanStateDrag();
                            CleanCardDrag();
                            break;
                        }
                    }

                    // No rule took the drop and the clone is visible, so a copy animates back.
                    // Duration is distance × 0.0025: 400 units takes 1 s. The cleanup below
                    // un-phantoms and nulls the board card, so the first action re-phantoms it
                    // through ActionCustom.m_Card and the last restores it.
                    if (!executed && m_CardDrag != null && MthLevelInst.m_Instance.m_LCardInde.Contains(m_CardDrag))
                    {
                        MthCardBase card = m_CardDrag.CloneToCardDrag();
                        MthLevelInst.m_Instance.m_LCardInde.Add(card);
                        float deltaTime = Vector2.Distance(m_BoardCardDrag.GetGlobalPos(), new Vector2(m_CardDrag.m_WL2.x, m_CardDrag.m_WL2.y)) * 0.0025f;
                        ActionSerie animInd = new ActionSerie();

                        ActionCardDelegate ActionCustom = new ActionCardDelegate(m_BoardCardDrag);

                        ActionCustom.StartActionEvent += delegate()
                        {
                            ActionCustom.m_Card.SetPhantom(true);
                        };

                        ActionCardZoom ActionZoom = new ActionCardZoom(card,
                            m_BoardCardDrag.GetGlobalPos(),
                            m_BoardCardDrag.m_ZG2,
                            deltaTime);

                        ActionCardDelegate ActionRemove = new ActionCardDelegate(card);

                        ActionRemove.StartActionEvent += delegate()
                        {
                            MthLevelInst.m_Instance.m_LCardInde.Remove(ActionRemove.m_Card);
                        };

                        ActionCardDelegate ActionCustom2 = new ActionCardDelegate(m_BoardCardDrag);
                        ActionCustom2.StartActionEvent += delegate()
                        {
                            ActionCustom2.m_Card.SetPhantom(false);
                        };

                        animInd.AddAction(ActionCustom);
                        animInd.AddAction(ActionZoom);
                        animInd.AddAction(ActionRemove);
                        animInd.AddAction(ActionCustom2);

                        CleanStateDrag();
                        CleanCardDrag();

                        ScPlayBase.m_CurrentScene.m_ActionMgr.Add(animInd);
                    }
                    else
                    {
                        CleanStateDrag();
                        CleanCardDrag();
                    }
                    break;
                }
            // In non-auto mode only a snap on m_NonAutoRule can succeed. Otherwise swipe-accepting
            // rules may finish the drop first, and if none does, the snapped rule ends its snap.
            case State.Snaping:
                {
                    if (m_NonAutoRule != null)
                    {
                        if (m_SnappedRule != m_NonAutoRule)
                        {
                            NonAutoRefuseAction(_Evt);
                        }
                        else if (m_NonAutoRule.ExecuteNonAutoSnappingDragEnd(_Evt, _Card))
                        {
                            m_Logger.Debug("ExecuteRule For ExecuteNonAutoSnappingDragEnd: {0}", m_NonAutoRule.m_Name);
                            DebugMgr.RegisterRuleExecute(m_NonAutoRule, _Evt, "ExecuteNonAutoSnappingDragEnd");
                            if (m_NonAutoRule.IsNonAutoFinished())
                            {
                                SetNonAutoMode(null);
                            }
                        }
                        else
                        {
                            NonAutoRefuseAction(_Evt);
                        }
                    }
                    else
                    {
                        bool hasExecuteRule = false;
                        foreach (RlRuleBase rule in m_LRuleDragFound)
                        {
                            if (rule.AcceptSwipe())
                            {
                                m_Logger.Debug("ExecuteRule For ExecuteSnappingDragEnd: {0}", rule.m_Name);
                                DebugMgr.RegisterRuleExecute(rule, _Evt, "ExecuteSnappingDragEnd");
                                if (rule.ExecuteDragEnd(_Evt, _Card))
                                {
                                    hasExecuteRule = true;
                                    break;
                                }
                            }
                        }
                        if (!hasExecuteRule)
                        {
                            m_Logger.Debug("ExecuteRule For ExecuteSnappingDragEnd: {0}", m_SnappedRule.m_Name);
                            DebugMgr.RegisterRuleExecute(m_SnappedRule, _Evt, "ExecuteSnappingDragEnd");
                            m_SnappedRule.ExecuteSnappingDragEnd(_Evt, _Card);
                        }
                    }
                    CleanStateDrag();
                    CleanCardDrag();
                    break;
                }
        }
    }

    /// <summary>
    /// The clone is removed from the independent card list only by CleanStateDrag while m_CardDrag
    /// is still set, so CleanStateDrag has to run first to take the clone off screen.
    /// </summary>
    public void CleanCardDrag()
    {
        m_CardDrag = null;
        m_lRootRect.Clear();
        if (m_BoardCardDrag != null)
        {
            m_BoardCardDrag.SetPhantom(false);
            m_BoardCardDrag = null;
        }
        m_LPrecCardDrag.Clear();
    }

    /// <summary>
    /// m_NonAutoRule is not aborted because non-auto mode must outlive a single drag. The snapped
    /// rule gets NonAutoAbortDrag, and the equation line is un-phantomed unless m_KeepPhantomCards
    /// is set.
    /// </summary>
    public void CleanStateDrag()
    {
        RlSnapMgr.StopSnap();
        foreach (RlRuleBase rule in m_LRuleDragFound)
        {
            if (m_NonAutoRule != rule) rule.Abort();
        }
        m_LRuleDragFound.Clear();
        if (m_CardDrag != null)
        {
            MthLevelInst.m_Instance.m_LCardInde.Remove(m_CardDrag);
        }

        if (m_SnappedRule != null)
        {
            m_SnappedRule.NonAutoAbortDrag();
            m_SnappedRule = null;
        }
        m_State = State.Waiting;

        MthCardLine eqtLine = MthLevelInst.m_Instance.GetEqtLine();
        if (eqtLine != null && !m_KeepPhantomCards)
        {
            eqtLine.SetPhantom(false);
        }
    }

    // Non automatic rule application

    public Texture2D m_NonAutoHand;
    public Texture2D m_NonAutoHandWaiting;
    public Texture2D m_NonAutoHandForbiden;
    public Vector2 m_NonAutoHandDigitPos;
    /// <summary>
    /// While non-null, every click and drag is offered only to this rule; other rules are skipped.
    /// </summary>
    public RlRuleBase m_NonAutoRule = null;

    /// <summary>
    /// Refusals since the last SetNonAutoMode call.
    /// </summary>
    private int m_NonAutoNbError = 0;

    private static readonly int NonAutoMaxError = -1;

    /// <summary>
    /// Aborts the previous non-auto rule, resets the refusal count and marks the new rule
    /// unfinished. Passing null leaves non-auto mode.
    /// </summary>
    public void SetNonAutoMode(RlRuleBase _NonAutoRule)
    {
        if (m_NonAutoRule != null)
        {
            m_NonAutoRule.Abort();
        }

        m_NonAutoRule = _NonAutoRule;
        m_NonAutoNbError = 0;
        if (m_NonAutoRule != null)
        {
            m_NonAutoRule.m_IsNonAutoFinished = false;
        }
    }

    /// <summary>
    /// Gives refusal feedback. Deck rules show one warning above the deck at the card they want to
    /// move, removing any running warning first. Other rules show a red puff centred on the
    /// pointer.
    /// </summary>
    public void NonAutoRefuseAction(MouseUtil.Evt _Evt)
    {
        m_NonAutoNbError++;
        GOMusicMgr.PlayClip2D("Sons/SndEff_Abort", 1f);
        if (m_NonAutoRule is RlRuleDeckToAdd || m_NonAutoRule is RlRuleDeckToMultOrDiv)
        {
            MthCardBase card = null;
            RlRuleDeckToAdd rtoadd = m_NonAutoRule as RlRuleDeckToAdd;
            if (rtoadd != null)
            {
                card = rtoadd.m_DeckCardWantsToGo.m_Card;
            }
            else
            {
                RlRuleDeckToMultOrDiv rtomorDiv = m_NonAutoRule as RlRuleDeckToMultOrDiv;
                card = rtomorDiv.m_DeckCardWantsToGo.m_Card;
            }
            if (card != null)
            {
                // With a card size of 100, the warning is placed 120 left of the card and 200
                // above the deck top.
                Vector2 size = new Vector2(PrefMgr.m_CardSize * 1.2f, PrefMgr.m_CardSize * 2f);
                float posy = MthLevelInst.m_Instance.m_Board.m_RectDeck.y;

                ActionAnimWarning actionAnim = new ActionAnimWarning(
                    new Vector2(card.m_WG2.x, posy) - size,
                    Vector2.one,
                    1f,
                    Color.white);

                MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Remove(typeof(ActionAnimWarning));
                MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Add(actionAnim);
            }
        }
        else
        {
            Vector2 adjust = new Vector2(PrefMgr.m_CardSize / 2, PrefMgr.m_CardSize / 2);
            ActionAnimPouf actionAnimPouf = new ActionAnimPouf(
                _Evt.m_Pos - adjust,
                PrefMgr.GetCardZoomVector(),
                0.5f,
                Color.red);
            MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Add(actionAnimPouf);
        }

        if (m_NonAutoNbError == NonAutoMaxError)
        {
            NonAutoShowAction();
        }
    }

    /// <summary>
    /// Requires m_NonAutoRule to be non-null; it shows the solution and then leaves non-auto mode.
    /// </summary>
    public void NonAutoShowAction()
    {
        m_NonAutoRule.ShowSolution();
        SetNonAutoMode(null);
    }

    public ActionCounter.Counter m_ShowHandCounter = new ActionCounter.Counter();
    public Vector2 m_PosHandWaiting = new Vector2(512, 720);

    public bool IsInsideNonAutoState()
    {
        return (m_NonAutoRule != null);
    }

    private void GUIDrawTarget()
    {
        if (m_NonAutoRule != null)
        {
            m_NonAutoRule.GUIDrawGauffre();
        }
    }

    /// <summary>
    /// With nothing snapped, the shared snap effect is hidden.
    /// </summary>
    private void GUIDrawSnap()
    {
        if (m_SnappedRule != null)
        {
            m_SnappedRule.GUIDrawSnap();
        }
        else
        {
            RlSnapMgr.m_SnapFx.ShowFx(false);
        }
    }

    /// <summary>
    /// Draws the non-auto target, then snap feedback, then tools, then debug rects. Even indices
    /// use DebugRect and odd ones DebugRect2.
    /// </summary>
    public void GUIShow()
    {
        GUIDrawTarget();
        GUIDrawSnap();

        m_ToolMgr.GUIDraw();

        for (int i = 0; i < m_lRootRect.Count; ++i)
        {
            if (i % 2 == 0)
            {
                GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_lRootRect[i]), Resources.Load("Images/Fx/DebugRect") as Texture2D);
            }
            else
            {
                GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_lRootRect[i]), Resources.Load("Images/Fx/DebugRect2") as Texture2D);
            }
        }
    }

    /// <summary>
    /// Appends without clearing: tool rects first, then the current tool's click, long-click,
    /// double-click and drag rule rects.
    /// </summary>
    public void GetLEventRect(ref List<Rect> _LR)
    {
        List<Rect> lrect = m_ToolMgr.GetLToolRect();
        _LR.AddRange(lrect);

        for (int i = 0; i < m_ToolMgr.m_CurrentTool.m_LRuleClic.Count; ++i)
        {
            m_ToolMgr.m_CurrentTool.m_LRuleClic[i].GetLEventRect(ref _LR);
        }

        for (int i = 0; i < m_ToolMgr.m_CurrentTool.m_LRuleLongClic.Count; ++i)
        {
            m_ToolMgr.m_CurrentTool.m_LRuleLongClic[i].GetLEventRect(ref _LR);
        }

        for (int i = 0; i < m_ToolMgr.m_CurrentTool.m_LRuleDoubleClic.Count; ++i)
        {
            m_ToolMgr.m_CurrentTool.m_LRuleDoubleClic[i].GetLEventRect(ref _LR);
        }

        for (int i = 0; i < m_ToolMgr.m_CurrentTool.m_LRuleDrag.Count; ++i)
        {
            m_ToolMgr.m_CurrentTool.m_LRuleDrag[i].GetLEventRect(ref _LR);
        }
    }

    // ---------------------------------------------------------------------------
    public void AddOneLine()
    {
        MthCardGroupDeck.m_Inst.AddOneLine();
    }

    /// <summary>
    /// Leaves non-auto mode, aborting its rule, before the deck undoes.
    /// </summary>
    public void DoUndo()
    {
        SetNonAutoMode(null);
        MthCardGroupDeck.m_Inst.DoUndo();
    }
}
