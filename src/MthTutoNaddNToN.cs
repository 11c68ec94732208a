using UnityEngine;

/// <summary>
/// Clears its arrows once the left side has fewer groups than when this step began.
/// </summary>
public class MthTutoNaddNToN : MthTutoTextArrow
{
    // elimination déjà faite
    bool m_ActionDone;

    // nb d'elemnts a gauche au debut
    int m_NbCardAtStart;

    //--------------------------------------------------------
    public MthTutoNaddNToN()
    {
    }

    //--------------------------------------------------------
    public override void StartAction()
    {
        // Ecrit et dessine les fleches
        m_ActionDone = false;
        AddText("MthTutoNaddNToN", new Vector2(560.0f, 300.0f), -6.0f, FontMgr.Type.Tuto, 3, 0.0f, false);
        AddArrow(new Vector2(450.0f, 250.0f), "Images/Fx/Arrows/fl04N0", 0.0f);
        AddArrow(new Vector2(490.0f, 370.0f), "Images/Fx/Arrows/fl04S0", 0.0f);
        base.StartAction();

        // recupere tous les sujets de la partie gauche
        MthCardGroupAdd leftMemGrp = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
        // This is the baseline for the check in DoAction. It is taken at start, so any merge
        // before that point does not count.
        m_NbCardAtStart = leftMemGrp.m_LEqtGroupElt.Count;

    }

    //--------------------------------------------------------
    // pour effacer les fleches a postériori
    // les fleches devront attendre d'existere un peu
    // pour ne pas sauter immédiatement

    public override bool DoAction()
    {
        // si deja fait
        if (m_ActionDone)
        {
            return true;
        }

        // recupere tous les sujets de la partie gauche
        MthCardGroupAdd leftMemGrp = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;

        if ((leftMemGrp.m_LEqtGroupElt.Count < m_NbCardAtStart))
        {
            Clear();
            m_ActionDone = true;
        }

        return true;
    }
}
