using UnityEngine;

/// <summary>
/// Shows an arrow and text until no one-valued card remains on the left side, then clears them.
/// </summary>
public class MthTutoKill1 : MthTutoTextArrow
{
    // la carte qui elimine 1
    MthCardEltNum m_CardOne;

    // elimination déjà faite
    bool m_ActionDone;

    //--------------------------------------------------------
    public MthTutoKill1()
    {
        m_CardOne = new MthCardEltNum(1.0f, MthCardPto.CardType.Pokemon);
    }

    //--------------------------------------------------------
    public override void StartAction()
    {
        // Ecrit et dessine les fleches
        m_ActionDone = false;
        AddText("MthTutoKill1", new Vector2(200.0f, 300.0f), -6.0f, FontMgr.Type.Tuto, 3, 0.0f, false);
        AddArrow(new Vector2(230.0f, 220.0f), "Images/Fx/Arrows/kill2", 0.0f);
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
            // The method always returns true, so the manager keeps calling it.
            return true;
        }

        // recupere tous les sujets de la partie gauche
        MthCardGroupAdd leftMemGrp = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;

        // plus de element qui est de type un :: 
        int nbCard = 0;
        leftMemGrp.CountCard(ref nbCard, m_CardOne, false);
        if (nbCard == 0)
        {
            Clear();
            m_ActionDone = true;
        }

        return true;
    }
}
