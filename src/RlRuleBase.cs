/*
 * Base for the game's rules. Each virtual member is a hook taking a mouse event and a card. The
 * defaults do nothing or return false, so a subclass overrides only the hooks it handles. Shared
 * helpers queue or remove actions on the current level's action manager, build the rule's info
 * record, and destroy a card with an optional zero respawn. Activation combines a per-rule flag
 * with a static override shared by all rules.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RlRuleBase
{
    /// <summary>
    /// Static, so setting it makes IsActive true for every rule that keeps the base IsActive,
    /// without touching the rules' own flags.
    /// </summary>
    public static bool m_ForceActivation = false;

    public string m_Name;
    public bool m_AcceptSwipe;
    public bool m_IsActive = true;
    public bool m_IsAutomatic = true;
    public bool m_IsNonAutoFinished = true;

    public RlRuleBase()
    {
        // The name is the type name minus its first six characters; for example, RlRuleAppears1
        // gives Appears1. A type name shorter than six characters makes Substring throw
        // ArgumentOutOfRangeException.
        m_Name = this.GetType().Name.Substring(6);
    }

    public class TargetInfo
    {
        public float DistMin = 1000;
        public float Priority;
        public MthCardBase m_Card;
        public bool m_IsGauffre;
        public RlSnapTarget m_Target;
    };

    #region interface
    // All methods overriden in sons are commun

    // IsActive is true when m_IsActive is set
    // The external boolean m_ForceActivation overrides IsActive without changing the internal boolean
    public virtual bool IsActive()
    {
        return m_ForceActivation || m_IsActive;
    }

    public virtual bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        return false;
    }

    public virtual void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
    }

    public virtual void ExecuteDragStart(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
    }

    /// <summary>
    /// Passing by ref lets an override replace the TargetInfo object the caller holds, not just
    /// change its fields.
    /// </summary>
    public virtual Boolean ExecuteDragMoveFirstPass(MouseUtil.Evt _Evt, ref RlRuleBase.TargetInfo _TargetInfo)
    {
        return false;
    }

    public virtual void ExecuteDragMoveSecondPass(MouseUtil.Evt _Evt, RlRuleBase.TargetInfo _TargetInfo)
    {
    }


    public virtual bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        return false;
    }


    public virtual void ExecuteSnappingDragMove(MouseUtil.Evt _Evt)
    {
    } // For rule snapping collect optimal solution for each snapping rule

    public virtual bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        return false;
    }

    public virtual bool ExecuteNonAutoDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        return false;
    }

    public virtual bool ExecuteNonAutoSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        return false;
    }


    /// <summary>
    /// Defaults to true, and Abort sets it back to true, so with no override nothing reports an
    /// unfinished non-automatic step.
    /// </summary>
    public virtual bool IsNonAutoFinished()
    {
        return m_IsNonAutoFinished;
    }

    public virtual void NonAutoAbortDrag() { }

    public virtual void ShowSolution() { }

    // GUI Drawing methods, to override by the rule in order to display visual feedback
    public virtual void GUIDrawGauffre()
    { // Gauffre is the grids used for multiplication
    }

    public virtual void GUIDrawSnap()
    { // Display visual hint of card snapping
    }
    public virtual bool AcceptSwipe()
    {
        return m_AcceptSwipe;
    }

    public virtual void Abort()
    {
        m_IsNonAutoFinished = true;
    }


    #endregion

    public void StartAction(ActionBase _Action)
    {
        // Depends on MthLevelInst.m_Instance and its m_ScRoot existing when the action is queued.
        MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Add(_Action);
    }

    public void RemoveAction(ActionBase _Action)
    {
        MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Remove(_Action);
    }
    /// <summary>
    /// This overload removes by action type rather than by a specific instance.
    /// </summary>
    public void RemoveAction(Type _ActionType)
    {
        MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Remove(_ActionType);
    }

    /// <summary>
    /// Lowers the visible rect's y by half its height and returns its x and the new y. For example,
    /// y 40 and height 20 give (x, 30).
    /// </summary>
    public static Vector2 OverWantsToGo(MthCardBase _Card)
    {
        Rect VisRec = _Card.GetVisibleCardRect();
        VisRec.y = VisRec.y - VisRec.height / 2;
        return new Vector2(VisRec.x, VisRec.y);
    }

    public virtual void ApplyRule(ref VfVerifMg.VfNode _CurrentNode, ref VfVerifMg.VfNode[] _ANode, ref int _NbNode, MthCardLine _eqt, List<MthCardBase> _LCard, bool _ForcedAction = false)
    {
    }

    public virtual List<MthCardLine> ApplyRule(MthCardLine _eqt, List<MthCardBase> _LCard, bool _ForcedAction = false)
    {
        return null;
    }

    public virtual bool TrySimplify(ref MthCardLine _Eqt, List<MthCardBase> _LCard)
    {
        return false;
    }

    public virtual void GetLEventRect(ref List<Rect> _LR)
    {
    }

    public RlRuleMgr.RuleInfo GetRlInfo()
    {
        // Records the rule's own m_IsActive, so m_ForceActivation does not appear in the info.
        return new RlRuleMgr.RuleInfo(m_Name, m_IsActive, m_IsAutomatic);
    }

    protected void DestroyOrRespawn(MthCardBase _Card)
    {

        // Counts a move before any destruction is queued.
        MthLevelInst.AddAMove();

        // Decided from the card as it is now, before any action is queued.
        bool ShouldRespawnZero = MthLevelFunc.ShouldRespawnZero(_Card);

        MthCardBase CardToDestroy = _Card;

        // The position is copied up front so the animations keep a fixed point after the card is
        // destroyed.
        Vector2 CardPosition = new Vector2(_Card.m_WG2.x, _Card.m_WG2.y);

        ActionAnimKill0 AnimKill0 = new ActionAnimKill0(CardPosition, PrefMgr.GetCardZoomVector());

        ActionCardDestroy Kill = new ActionCardDestroy(CardToDestroy);
        // Destruction and the kill animation run side by side.
        ActionParallel KillingParralel = new ActionParallel();
        KillingParralel.AddAction(Kill);
        KillingParralel.AddAction(AnimKill0);



        ActionBase ActionKillCard;
        if (ShouldRespawnZero)
        {
            // The replacement zero is created hidden and added to the same board side at the old
            // position. It is shown only after the respawn animation.
            MthCardEltNum card0 = new MthCardEltNum(0, RlRuleMgr.GetPreferedCardType());
            card0.m_ShowCard = false;

            bool IsCardLeftBoard = MthLevelFunc.CardIsOnLeftBoard(_Card);
            ActionCardAddToBoard AddCardRight = new ActionCardAddToBoard(card0, CardPosition, IsCardLeftBoard);

            // Order: add the zero, destroy and animate, play the respawn, then reveal the zero.
            ActionSerie Ser = new ActionSerie();
            Ser.AddAction(AddCardRight);
            Ser.AddAction(KillingParralel);
            Ser.AddAction(new ActionAnimRespawn0(CardPosition, Vector2.one));
            Ser.AddAction(new ActionCardShow(card0, true));
            ActionKillCard = Ser;
        }
        else
        {
            // Without a respawn, only the destroy-and-animate pair is queued.
            ActionKillCard = KillingParralel;
        }
        StartAction(ActionKillCard);

    }
}
