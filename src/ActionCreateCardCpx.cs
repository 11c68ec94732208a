/*
 * Builds a combined card from a list of source cards and animates the sources into it. First an
 * ActionWait counts down a delay. DoAction then creates the combined card with its value hidden
 * and calls compute, which lays out the equation and flies each source card, in parallel, to the
 * rect of the part of the new value it matches. When those moves end, EndAction shows the combined
 * card's value, frees the source cards and turns the display manager off.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionCreateCardCpx : ActionCardBase {
    public bool m_DoAction = false;
    public int m_TexBgId;
    private List<MthCardBase> m_LCardBase = null;
    private bool m_InvertMult;
    private MthCardEltCpx m_CardCplx;
    private ActionParallel m_ActionPara;
    private ActionWait m_WaitAction;
    private bool m_wait;
    private bool[] m_LBoolCardSelected;

    /// <summary>
    /// The list is stored, not copied, so the caller's list is the one EndAction clears.
    /// </summary>
    public ActionCreateCardCpx(List<MthCardBase> _LCdB, bool _InvertMult, float _Delay) {
        m_CardCplx = null;
        m_LCardBase = _LCdB;
        m_InvertMult = _InvertMult;
        m_wait = true;
        m_WaitAction = new ActionWait(_Delay);
    }

    public override void StartAction() {
        m_DoAction = true;
        m_WaitAction.StartAction();
        DplMgr.ComputeEqtRect(MthLevelInst.m_Instance.GetEqtLine());
    }

    /// <summary>
    /// Pairs a part of the new value with a source card. With one source, that card is always
    /// returned. Otherwise the first unused source of equal absolute value is taken and marked, so
    /// two equal parts map to two different cards. With no match it returns null, and the
    /// ActionCardZoom built from that null only logs.
    /// </summary>
    public MthCardBase SelectCard(MthCardBase _card) {

        if (m_LCardBase.Count == 1) {
            return m_LCardBase[0];
        }

        for (int i = 0; i < m_LCardBase.Count; i++) {
            if (!m_LBoolCardSelected[i] && (_card.CompareAbsoluteValue(m_LCardBase[i]) == 0)) {
                m_LBoolCardSelected[i] = true;
                return m_LCardBase[i];
            }
        }
        return null; // cas d'erreur
    }

    public void compute() {

        // The layout must be computed before the m_DplMgrComputedRect and m_DplMgrComputedZoom
        // values below are read.
        MthLevelInst.m_Instance.GetEqtLine().ComputeEqtPosZoom(Vector2.one, Vector2.zero);
        MthLevelInst.m_Instance.ActivateDplMgr(true);
        DplMgr.ComputeEqtRect(MthLevelInst.m_Instance.GetEqtLine());
        m_CardCplx.SetPhantom(true);

        MthCardGroupBase t_CGB = m_CardCplx.m_CardValue as MthCardGroupBase;

        m_ActionPara = new ActionParallel();
        // Reset on every compute, so SelectCard starts with no source used.
        m_LBoolCardSelected = new bool[m_LCardBase.Count];
        for (int i = 0; i < m_LBoolCardSelected.Length; i++) {
            m_LBoolCardSelected[i] = false;
        }

        // Sum or product values, or any group value of a card inside a product, send each source
        // card to its matching child; otherwise only the first source card flies to the whole value.
        if ((t_CGB is MthCardGroupAdd) || (t_CGB is MthCardGroupMult)
                || (t_CGB != null && m_CardCplx.m_Parent is MthCardGroupMult)) {

            for (int i = 0; i < t_CGB.m_LEqtGroupElt.Count; i++) {
                Vector2 t_POS = new Vector2(t_CGB.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedRect.x,
                                            t_CGB.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedRect.y);
                Vector2 t_ZOM = t_CGB.m_LEqtGroupElt[i].m_Value.m_DplMgrComputedZoom;
                m_ActionPara.AddAction(new ActionCardZoom(SelectCard(t_CGB.m_LEqtGroupElt[i].m_Value), t_POS, t_ZOM, 0.25f));
            }
        } else {

            Vector2 t_POS = new Vector2(m_CardCplx.m_CardValue.m_DplMgrComputedRect.x,
                                        m_CardCplx.m_CardValue.m_DplMgrComputedRect.y);
            Vector2 t_ZOM = m_CardCplx.m_CardValue.m_DplMgrComputedZoom;
            m_ActionPara.AddAction(new ActionCardZoom(m_LCardBase[0], t_POS, t_ZOM, 0.3f));
        }

        for (int i = 0; i < m_LCardBase.Count; i++) {

            if (m_LCardBase[i].m_Parent is MthCardGroupMult) {
                // ActionCardZoom starts from the local rect, so copying the global rect in makes a
                // card inside a product start its move from its global position.
                m_LCardBase[i].m_WL2 = m_LCardBase[i].m_WG2;
            }

            m_LCardBase[i].SetPhantom(true);
            // Sources stay listed in m_LCardInde until EndAction removes them.
            MthLevelInst.m_Instance.m_LCardInde.Add(m_LCardBase[i]);
        }

        m_ActionPara.StartAction();
    }

    public override bool DoAction() {

        if (!m_DoAction) {
            EndAction();
            return false;
        }

        if (m_wait) {
            // The wait runs only once. On the call where it reports done, the combined card is
            // created and compute runs.
            m_wait = m_WaitAction.DoAction();

            if (!m_wait) {
                m_CardCplx = RlRuleCreateCard.CreateCardCpx(m_LCardBase, m_InvertMult, true);
                m_CardCplx.m_TexBgId = m_TexBgId;
                m_CardCplx.m_CardValue.m_ShowCard = false;
                compute();
            }
        } else {
            m_DoAction = m_ActionPara.DoAction();
        }

        return true;
    }

    public override void EndAction() {

        if (m_CardCplx != null) {
            m_CardCplx.SetPhantom(false);
            m_CardCplx.m_CardValue.m_ShowCard = true;
        }

        for (int i = 0; i < m_LCardBase.Count; i++) {
            MthLevelInst.m_Instance.m_LCardInde.Remove(m_LCardBase[i]);
        }
        m_LCardBase.Clear();

        MthLevelInst.m_Instance.ActivateDplMgr(false);
    }
}
