using UnityEngine;

/// <summary>
/// Clears its arrows once fewer than two groups remain on the left side.
/// </summary>
public class MthTutoNAaddNAToNA : MthTutoTextArrow
{
    // elimination déjà faite
    bool m_ActionDone;

    //--------------------------------------------------------
    public MthTutoNAaddNAToNA()
    {
    }

    //--------------------------------------------------------
    public override void StartAction()
    {
        // Ecrit et dessine les fleches
        m_ActionDone = false;

        AddText("MthTutoNAaddNAToNA", new Vector2(430.0f, 290.0f), -6.0f, FontMgr.Type.Tuto, 3, 0.0f, false);
        AddArrow(new Vector2(325.0f, 320.0f), "Images/Fx/Arrows/fl04S0", 0.0f);
        AddArrow(new Vector2(435.0f, 428.0f), "Images/Fx/Arrows/fl04S0", 0.0f);

        base.StartAction();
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

        // A count below 2 means the two groups have been combined.
        if (leftMemGrp.m_LEqtGroupElt.Count < 2)
        {
            Clear();
            m_ActionDone = true;
        }

        return true;
    }
}
