/*
 * Base for rules that offer drop targets while a card is dragged. Subclasses register RlSnapTarget
 * objects both in their own m_LSnapTarget and in the shared RlSnapMgr list, and StartSnapTarget or
 * Abort removes exactly those from the shared list. During a drag, ExecuteDragMoveFirstPass offers
 * the nearest target under the pointer against other rules through TargetInfo.
 * ExecuteDragMoveSecondPass selects the winner into m_RSTFound, and ExecuteSnappingDragMove drops
 * the selection when the pointer leaves it. GUIDrawSnap draws a line effect from the dragged card
 * to the selected target and hides it for one draw after the target changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlRuleSnapTargetBase : RlRuleBase
{
    #region Block Template

    Logger m_Logger;

    public RlRuleSnapTargetBase()
    {
        // The logger is named after the runtime type, so each subclass logs under its own name.
        m_Logger = LogManager.getLogger(GetType(), Level.Error);
    }

    #endregion
    #region Snap Variable

    // set to true to always see target
    public static bool DebugSnap = false;

    // This is a copy of the field m_RST of
    // the target list in RlRule that could do the job
    internal MthCardBase m_CardStart;
    /// <summary>
    /// Target chosen in ExecuteDragMoveSecondPass; subclasses read its card when the drop
    /// completes, and StartSnapTarget, Abort and NonAutoAbortDrag clear it.
    /// </summary>
    internal RlSnapTarget m_RSTFound;
    public bool m_GauffreFromLeft ;


    // I need a var here to track if the target has changed
    // so I can call NewOne animation
    RlSnapTarget m_RSTFoundPrior = null;
    /// <summary>
    /// Draw countdown shared by all rules: set to 3 when the selected target changes and lowered by
    /// one in each GUIDrawSnap.
    /// </summary>
    public static int NewOne;

    // only target for this one
    // So it is REALLY easy to destroy old snap
    internal List<RlSnapTarget> m_LSnapTarget = new List<RlSnapTarget>();

    /// <summary>
    /// Adds the target to both lists together, so StartSnapTarget and Abort can later remove it
    /// from the shared list.
    /// </summary>
    internal void RegisterSnapTarget(RlSnapTarget _Rst)
    {
        m_LSnapTarget.Add(_Rst);
        RlSnapMgr.AddSnapTarget(_Rst);
    }
    #endregion
    //----------------------------------------------------------------
    // Rules can also snap a location; This is used for SNAP rules
    #region Snap Target Location

    // return the rect of the area on the right of the card in T2 coordinates
    public static Rect RightOf(MthCardBase _Card, int _decal)
    {
        // Width is the visible width capped at one card size, halved when the board is in line;
        // height is a quarter of the visible height. The rect starts one visible width right of
        // the card's x and is centred vertically: for height 80, h is 20 and y is top + 40 - 10.
        Rect rLSnap = On(_Card);

        // On est à T2, les cartes sont petites

        float w = (rLSnap.width > PrefMgr.m_CardSize) ?
            PrefMgr.m_CardSize : rLSnap.width;
        float h = rLSnap.height;

        if (MthBoard.m_Instance.m_IsInLine)
        {
            w /= 2f;
        }

        h /= 4f;

        return new Rect(
            _Card.m_WG2.x + rLSnap.width,
            _Card.m_WG2.y + rLSnap.height / 2f - h / 2f,
            w,
            h);
    }

    public static Rect LeftOf(MthCardBase _Card, int _decal)
    {
        // Sized as in RightOf but ending at the card's x, so it lies just to the left.
        Rect rLSnap = On(_Card);

        float w = (rLSnap.width > PrefMgr.m_CardSize) ?
            PrefMgr.m_CardSize : rLSnap.width;
        float h = rLSnap.height;

        if (MthBoard.m_Instance.m_IsInLine)
        {
            w /= 2f;

        }
        h /= 4f;

        return new Rect(
            _Card.m_WG2.x - w,
            _Card.m_WG2.y + rLSnap.height / 2f - h / 2f,
            w,
            h);
    }

    public static Rect Under(MthCardBase _Card)
    {
        // Uses the full visible width and half of the visible height capped at one card size,
        // placed below the card with a gap of three quarters of that height.
        Rect rLSnap = On(_Card);

        float w = rLSnap.width;
        float h = (rLSnap.height > PrefMgr.m_CardSize) ?
            PrefMgr.m_CardSize : rLSnap.height;

        h /= 2;

        return new Rect(
            _Card.m_WG2.x + rLSnap.width / 2f - w / 2f,
            _Card.m_WG2.y + rLSnap.height + (h * (3 / 4f)),
            w,
            h);
    }

    public static Rect On(MthCardBase _Card)
    {
        return _Card.GetVisibleCardRect();
    }

    public void StartSnapTarget()
    {
        m_RSTFound = null;
        // RemoveAll tests membership in m_LSnapTarget, so it has to run before Clear; other rules'
        // targets stay in the shared list.
        RlSnapMgr.m_LSnapTarget.RemoveAll(m_LSnapTarget.Contains);
        m_LSnapTarget.Clear();
    }

    public override void ExecuteDragStart(
        MouseUtil.Evt _Evt,
        MthCardBase _Card)
    {
        // Sets the flag directly rather than through SetPhantom; ExecuteDragEnd resets it with
        // SetPhantom(false).
        m_CardStart = _Card;
        m_CardStart.m_IsPhantom = true;
    }

    //Get target under body
    public RlSnapTarget FindSnapTargetAtPos(Vector2 P,
        RlSnapTarget _CurrentTarget)
    {
        // Each active target's area is grown by half a card size on every side. The growth is
        // scaled by the zoom of the board under the pointer, by 10 while a non-automatic rule is
        // pending, and horizontally by 1.2 for _CurrentTarget. With card size 100 and zoom 1, a
        // plain target gains 50 on each side, and the current one gains 60 on the left and right.
        // Among areas containing P, the one with the nearest centre wins; the result is null if
        // none contains it.
        float minDist = -1;
        float dist = 0;
        float activeModifier = 1; ;

        RlSnapTarget cardWithMinDist = null;

        //Init magnet theoric area
        float boardZoomFactor = 1;
        if (MthBoard.m_Instance.IsInBoardLeft(P, 10))
        {
            boardZoomFactor = MthBoard.m_ZoomBoardLeft;
        }
        else if (MthBoard.m_Instance.IsInBoardRight(P, 10))
        {
            boardZoomFactor = MthBoard.m_ZoomBoardRight;
        }

        float factorIfNinja = 1;
        if(RlRuleMgr.m_Inst.m_NonAutoRule != null)
        {
            factorIfNinja = 10;
        }

        foreach (RlSnapTarget wSt in m_LSnapTarget)
        {
            if (wSt.m_IsActive)
            {
                //Magnet area: the size of the area where we can click on the target
                Rect wWGTemp = wSt.m_SnapToSee.m_WG2;
                if (wSt == _CurrentTarget)
                {
                    activeModifier = 1.2f;
                }
                else
                {
                    activeModifier = 1f;
                }
                wWGTemp.x -= PrefMgr.m_CardSize / 2f * boardZoomFactor * activeModifier * factorIfNinja;
                wWGTemp.y -= PrefMgr.m_CardSize / 2f * boardZoomFactor * factorIfNinja;
                wWGTemp.width += PrefMgr.m_CardSize * boardZoomFactor * activeModifier * factorIfNinja;
                wWGTemp.height += PrefMgr.m_CardSize * boardZoomFactor * factorIfNinja;

                if (wWGTemp.Contains(P))
                {
                    dist = Vector2.Distance(P, wWGTemp.center);
                    if (cardWithMinDist == null
                        || dist < minDist)
                    {
                        cardWithMinDist = wSt;
                        minDist = dist;
                    }
                }
            }
        }

        return cardWithMinDist;

    }

    public override bool ExecuteDragMoveFirstPass(
        MouseUtil.Evt _Evt,
        ref RlRuleBase.TargetInfo _TargetInfo)

    {
        Vector2 D = _Evt.m_Pos;

        // Only the target under the pointer competes, using its distance to the associated card's
        // rect; true means this rule lowered DistMin and holds the best target so far.
        RlSnapTarget rstActive = FindSnapTargetAtPos(D, null);

        foreach (RlSnapTarget wSt in m_LSnapTarget)
        {
            if (wSt == rstActive)
            {
                //Dist to target rect (on T2)
                float fDist = GeometryUtil.DistToRect(rstActive.m_AssociatedCard.m_WG2,D);

                //Find target
                if (fDist < _TargetInfo.DistMin)
                {
                    _TargetInfo.DistMin = fDist;
                    _TargetInfo.m_Target = wSt;
                    return true;
                }
            }
        }

        return false;
    }

    public override void ExecuteDragMoveSecondPass(
        MouseUtil.Evt _Evt,
        RlRuleBase.TargetInfo _TargetInfo)
    {
        // Marks the target as selected and makes this rule the snapped one.
        m_RSTFound = _TargetInfo.m_Target;
        m_RSTFound.m_SnapToSee.m_IsSnapSelected = true;
        RlRuleMgr.m_Inst.SnappedRule = this;
    }

    public override void ExecuteSnappingDragMove(MouseUtil.Evt _Evt)
    {
        Vector2 D = _Evt.m_Pos;

        //If target not under mouse & target not null, find new one;
        RlSnapTarget rstActive = FindSnapTargetAtPos(D, m_RSTFound);

        // Needs m_RSTFound to be set. Leaving the target, or moving onto another one, deselects it
        // and clears SnappedRule, while m_RSTFound keeps its value.
        if (rstActive == null
            || rstActive != m_RSTFound)
        {
            m_RSTFound.m_SnapToSee.m_IsSnapSelected = false;
            RlRuleMgr.m_Inst.SnappedRule = null;
        }


    }

    public override bool ExecuteDragEnd(
        MouseUtil.Evt _Evt, 
        MthCardBase _Card)
    {
        // Only clears the phantom state; the base rule makes no change and always returns false.
        if(m_CardStart != null)
        {
			m_CardStart.SetPhantom(false);
        }
        else
        {
          m_Logger.Error("ExecuteDragEnd: null CardStart");
        }
		
        return false;
    }

    public override void NonAutoAbortDrag()
    {
        m_RSTFound = null;
    }

    #endregion

    //----------------------------------------------------------------
    #region Zoom NewOne

    //returns a capp'ed zoom rect:  _t in [0,1]
    public static Rect DoZoomTarget(Rect _R, float _t)
    {
        // nothing pass 0.5 s
        if (_t > 0.5f)
        {
            return _R;
        }

        Rect oResult = _R;

        // Zoom falls from 11 at t = 0 to about 4.7 at t = 0.12 and about 1.16 at t = 0.5, growing
        // the rect around its centre; beyond 0.5 the rect is returned unchanged.
        float zoom = 1f + 10f * Mathf.Exp(-_t / 0.12f);

        oResult.width = _R.width * zoom;
        oResult.x += (_R.width - oResult.width) / 2;

        oResult.height = _R.height * zoom;
        oResult.y += (_R.height - oResult.height) / 2;

        return oResult;
    }

    #endregion

    public override void Abort()
    {
        // Same removal as StartSnapTarget, also forgetting the start card, before the base abort
        // runs.
        RlSnapMgr.m_LSnapTarget.RemoveAll(m_LSnapTarget.Contains);
        m_LSnapTarget.Clear();
        m_RSTFound = null;
        m_CardStart = null;

        base.Abort();
    }

    public bool IsOneActivTarget()
    {
        // True if any registered target is active; false for an empty list.
        foreach (RlSnapTarget wTarget in m_LSnapTarget)
        {
            if (wTarget.m_IsActive)
            {
                return true;
            }
        }

        return false;
    }

    public override void GUIDrawSnap()
    {
        // When DebugSnap is set, every active target's area is drawn.
        if (DebugSnap)
        {

            foreach (RlSnapTarget wTarget in m_LSnapTarget)
            {
                if (wTarget.m_IsActive)
                {
                    Rect R = wTarget.m_SnapToSee.m_WG2;

                    GUI.DrawTexture(
                        GUIUtil.AdaptToScreenR(R),
                        MthCardGroupMult.m_TexGauffre);
                }
            }
        }

        #region SnapFx

        //If no target, remove SnapFx
        if (m_RSTFound == null)
        {
            //Means no target was found
            RlSnapMgr.m_SnapFx.SetPos(Vector2.zero, Vector2.zero);
            RlSnapMgr.m_SnapFx.ShowFx(false);
            // Resetting the prior target makes the next target found count as new.
            m_RSTFoundPrior = null;
            return;
        }

        // On a target change, NewOne becomes 3 and is lowered at once to 2, so that draw hides the
        // effect, placed next to the anchor; the next draw lowers it to 1 and shows the line.
        if (m_RSTFoundPrior != m_RSTFound)
        {
            NewOne = 3;
        }

        NewOne = Mathf.Max(0, NewOne - 1);

        //Setting
        if (m_RSTFound != null
            && m_RSTFound.m_SnapToSee != null)
        {
            // The prior target is updated only when the target has something to draw; a null
            // dragged card stops here without touching the effect.
            m_RSTFoundPrior = m_RSTFound;

            MthCardBase mcDrag = RlRuleMgr.m_Inst.m_CardDrag;

            if (mcDrag == null)
            {
                return;
            }

            // The anchor on the target follows its orientation: centre for Complete, middle of the
            // right edge for Left, middle of the left edge for Right, and top centre for Under.
            // The line starts half a card size into the dragged card from its m_WL2 corner.
            float xA = 0;
            float yA = 0;

            //Start point
            switch (m_RSTFound.m_Orientation)
            {
                case RlSnapTarget.Orientation.Complete:
                    xA = yA = 0.5f;
                    break;
                case RlSnapTarget.Orientation.Left:
                    xA = 1f;
                    yA = 0.5f;
                    break;
                case RlSnapTarget.Orientation.Right:
                    xA = 0;
                    yA = 0.5f;
                    break;
                case RlSnapTarget.Orientation.Under:
                    xA = 0.5f;
                    yA = 0;
                    break;
            }

            //From pos - A flexible
            Vector2 fromPos = new Vector2(
                mcDrag.m_WL2.x + PrefMgr.m_CardSize * 0.5f,
                mcDrag.m_WL2.y + PrefMgr.m_CardSize * 0.5f);

            Rect rTarget = m_RSTFound.m_SnapToSee.m_WG2;

            //AtPos (In white rect)
            Vector2 snapPos = new Vector2(
                rTarget.x + xA * rTarget.width,
                rTarget.y + yA * rTarget.height);

            if (NewOne == 2)
            {
                //Should look shifted/integrated in the card
                fromPos = snapPos + new Vector2(10, 1);
                RlSnapMgr.m_SnapFx.SetPos(snapPos, fromPos);

                RlSnapMgr.m_SnapFx.ShowFx(false);
            }
            else
            {
                RlSnapMgr.m_SnapFx.SetPos(snapPos, fromPos);

                RlSnapMgr.m_SnapFx.ShowFx(true);
            }
        }

        #endregion
    }
}
