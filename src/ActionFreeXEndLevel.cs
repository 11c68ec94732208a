/*
 * Runs an end-of-level card action. In Dream mode, the constructor replaces the card's texture and
 * its m_Pto image with the same loaded texture. After StartAction, m_DoAction is false, so
 * DoAction calls EndAction and returns false at once. While m_DoAction is true, DoAction runs
 * m_ActFade until it reports it is done.
 */
using UnityEngine;

public class ActionFreeXEndLevel : ActionCardBase {

    public bool m_DoAction = false;
    ActionCardFadeTex m_ActFade;

    public ActionFreeXEndLevel(MthCardBase _card)
    {
        SetCard(_card);
        if (PrefMgr.m_Game == PrefMgr.Game.Dream)
        {
            // The cast assumes the card is an MthCardEltStr; any other card type makes CardMath
            // null.
            MthCardEltStr CardMath = m_Card as MthCardEltStr;
            CardMath.m_Tex = Resources.Load("Images/Cartes/happySquirrel") as Texture2D;
            CardMath.m_Pto.m_TexIma = Resources.Load("Images/Cartes/happySquirrel") as Texture2D;
        }
    }

    public override void StartAction()
    {
        m_DoAction = false;
    }

    public override bool DoAction()
    {
        if (m_DoAction == false)
        {
            EndAction();
            return false;
        }

        if (!m_ActFade.DoAction())
        {
            m_DoAction = false;
        }
        return true;
    }

    public override void EndAction()
    {

    }
}
