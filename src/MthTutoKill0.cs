using UnityEngine;

/// <summary>
/// Shows a tap hint until no zero card remains on the left side, then shows a closing message.
/// </summary>
public class MthTutoKill0:MthTutoTextArrow
{
    // la carte qui elimine 0
    MthCardEltNum           m_CardZero;

    // elimination déjà faite
    bool                m_ZeroKilled;
    
    //--------------------------------------------------------
    public MthTutoKill0()
    {
        // This is the reference card used to count the zero-valued cards.
        m_CardZero = new MthCardEltNum(0.0f, MthCardPto.CardType.Pokemon);
    }

    //--------------------------------------------------------
    public override void StartAction()
    {
        // vide les vielles fleche
        Clear();

        // Ecrit et dessine les fleches
        AddText("TapIt", new Vector2(200.0f, 150.0f), -6.0f, FontMgr.Type.Tuto, 3, 0.0f, false);
        AddArrow(new Vector2(280.0f, 200.0f), "Images/Fx/Arrows/fl02", 0.0f);
        base.StartAction();

        // initialise les variables
        m_ZeroKilled = false;
    }

    //--------------------------------------------------------
    public override bool DoAction()
    {
        // si deja detecté plus besoin de faire ce test
        if (m_ZeroKilled)
        {
            // The method always returns true, so this step never ends on its own.
            return true;
        }

        // recupere tous les sujets de la partie gauche
        MthCardGroupAdd leftMemGrp = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;

        // plus de element qui est de type Zero : efface les fleche
        int nbCard = 0;
        // CountCard adds to nbCard, so nbCard must start at 0.
        leftMemGrp.CountCard(ref nbCard, m_CardZero, false);
        if (nbCard == 0)
        {
            // plus de zero
            Clear();

            // Ecrit et dessine les fleches
            AddText("MthTutoKill0_2", new Vector2(130.0f, 240.0f), -6.0f, FontMgr.Type.Tuto, 3, 0.0f, false);
            base.StartAction();

            // ne plus y revenir ici
            m_ZeroKilled = true;
        }

        return true;
    }
}
