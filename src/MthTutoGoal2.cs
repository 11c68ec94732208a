/*
 * Shows a goal text and a tutorial bubble. The bubble keeps running until the number of zero cards
 * on the board differs from the count taken at StartAction; then the parallel action is ended and
 * dropped.
 */
using UnityEngine;

public class MthTutoGoal2 : MthTutoControl
{
    ActionShowText m_AShowTextIsolateBox;
    /// <summary>
    /// A zero-valued card used only as the template when counting zeros.
    /// </summary>
    MthCardEltNum m_CardZero;
    int m_NbZero;

    ActionBulleTuto m_ActBulle = null;
    ActionParallel m_AP = new ActionParallel();

    public MthTutoGoal2()
    {
        m_CardZero = new MthCardEltNum(0.0f, MthCardPto.CardType.Pokemon);
        m_ShowNewPowerMsg = false;

        m_ActBulle = new ActionBulleTuto(TextMgr.Get("Tuto2.BulleLvl5"), -1.0f);
    }

    public override void StartAction()
    {
        Vector2 textPos = new Vector2(GUIUtil.IpadScreen.x * 0.5f + 50, 160.0f);
        m_AShowTextIsolateBox = new ActionShowText(textPos, FontMgr.Type.Tuto, 3, "Goal.YouMust", 3000.0f, Color.white, true);
        m_AShowTextIsolateBox.m_Alpha = -6.0f;

        // A restart (undo) comes after the parallel action was dropped: a fresh one each start.
        m_AP = new ActionParallel();
        m_AP.AddAction(m_ActBulle);

        base.StartAction();
        m_AP.StartAction();

        m_NbZero = GetNbZeroOnBoar();
    }

    /// <summary>
    /// Adds the zero cards of both sides of the equation into one total.
    /// </summary>
    int GetNbZeroOnBoar()
    {
        int nb = 0;
        (MthLevelInst.m_Instance.GetEqtLine().m_LeftSide as MthCardGroupAdd).CountCard(ref nb, m_CardZero, false);
        (MthLevelInst.m_Instance.GetEqtLine().m_RightSide as MthCardGroupAdd).CountCard(ref nb, m_CardZero, false);

        return nb;
    }

    protected override bool FindCardsForAction()
    {
        return m_NbZero == GetNbZeroOnBoar();
    }

    public override bool DoAction()
    {
        // Runs before the base check, so the bubble is stopped and removed even when the tutorial
        // is disabled.
        if (!m_IsEnabled && m_ActBulle != null)
        {
            m_ActBulle.m_DoAction = false;
            MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Remove(m_ActBulle);
        }

        if (!base.DoAction())
            return false;

        if (m_AP != null)
        {
            // While ComputeCanDoAction holds, the bubble keeps playing. Otherwise it ends and m_AP
            // stays null, so DoAction returns false until the next StartAction.
            if (ComputeCanDoAction())
                return m_AP.DoAction();
            else
            {
                m_AP.EndAction();
                m_AP = null;
            }
        }

        return false;
    }

    public override bool OnGUI()
    {
        if (m_AP != null)
            m_AP.OnGUI();

        return base.OnGUI();
    }
}
