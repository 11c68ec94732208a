/*
 * Card built through MthCardEltStr from "CreateCard" and the Pokemon type, with both offsets
 * zeroed on itself and on m_Pto. Clone copies only graphic info.
 */
using UnityEngine;

public class MthCardCreateCard : MthCardEltStr {
    public MthCardCreateCard() : base("CreateCard", MthCardPto.CardType.Pokemon) {
        m_Pto.m_DecalCardX = m_DecalCardX = 0;
        m_Pto.m_DecalCardY = m_DecalCardY = 0;
    }

    public override MthCardBase Clone() {
        MthCardCreateCard ret = new MthCardCreateCard();
        ret.CopyGraphicInfo(this);
        return ret;
    }
}
