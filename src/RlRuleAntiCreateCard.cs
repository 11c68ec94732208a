/*
 * Expands a composite card back into the value it stands for. CanExecute accepts only a non-null
 * MthCardEltCpx that is not on the deck and stores it in m_Card, which ExecuteClic then reads, so
 * the two calls must come in that order. ExecuteClic drops the first matching entry from
 * RlRuleCreateCard's static list of created composites and from the deck. It replaces the card on
 * the board and does the same to every other matching composite in the equation. It then counts a
 * move, recomputes the equation layout and starts a board refresh action.
 */
using UnityEngine;

public class RlRuleAntiCreateCard : RlRuleBase
{
   
    /// <summary>
    /// Set by CanExecute and read by ExecuteClic and CheckOtherCardCpx; it holds the last card
    /// accepted.
    /// </summary>
    MthCardEltCpx m_Card;
    public RlRuleAntiCreateCard()
    { 

    }

    override public bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card == null)
        {
            return false;
        }
        if (_Card as MthCardEltCpx == null)
        {
            return false;
        }
        // Deck cards are refused, so only composites placed in the equation can be expanded.
        if (MthLevelFunc.CardIsOnDeck(_Card))
        {
            return false;
        }

        m_Card = _Card as MthCardEltCpx;
        return true;
    }

    override public void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {

        MthLevelInst.AddAMove();
       
        // Only the first created composite whose absolute value compares as anything other than
        // DifferentValue is removed, together with the clicked card's deck entry; the break ends
        // the scan right after the list is changed.
        for(int i=0; i<RlRuleCreateCard.m_LCardCpx.Count; i++)
        {
            if (RlRuleCreateCard.m_LCardCpx[i].CompareAbsoluteValue(_Card) != MthCardBase.ComparedAbsoluteValue.DifferentValue )
            {
                RlRuleCreateCard.m_LCardCpx.Remove(RlRuleCreateCard.m_LCardCpx[i]);
                MthCardGroupDeck.RemoveCard(_Card);
                break;
            }
        }
        MthCardBase newCard= null;
        // A card not showing its recto becomes a product of -1 and a clone of its value, so the
        // sign it carried stays in the equation. A recto card becomes a plain clone of its value.
        // The clone's own m_CanSimplify is saved and restored around CopyGraphicInfo.
        if (!m_Card.m_IsRecto)
        {
            MthCardGroupMult newCardGM = new MthCardGroupMult();
            newCardGM.CopyGraphicInfo(m_Card);
            newCardGM.Add(new MthCardEltNum(-1, m_Card.m_CardType));
            newCardGM.Add(m_Card.m_CardValue.Clone());
            newCard = newCardGM;
        }
        else
        {
            newCard = m_Card.m_CardValue.Clone();
            bool oldValue = newCard.m_CanSimplify;
            newCard.CopyGraphicInfo(m_Card);
            newCard.m_CanSimplify = oldValue;
            
            
        }
        // A sum that lands directly inside a product is marked as not simplifiable.
        if (newCard is MthCardGroupAdd)
        {
            if (m_Card.m_Parent is MthCardGroupMult)
            {
                newCard.m_CanSimplify = false;
            }
        }
        

        // $$ replace in board by m_CardValue

        MthCardEltCpx cardCpx = (MthCardEltCpx)m_Card.Clone();
        // The clone taken just above keeps the composite's value for CheckOtherCardCpx after
        // m_Card has been swapped out of its parent.
        m_Card.m_Parent.ReplaceChild(m_Card, newCard);
        bool multipleChange = CheckOtherCardCpx(cardCpx);

        // $$ de meme tout les autres

        MthLevelInst.m_Instance.GetEqtLine().ComputeEqtPosZoom(Vector2.one, Vector2.zero);
        MthLevelInst.m_Instance.ActivateDplMgr(true);
        GOMusicMgr.PlayClip2D("Sons/SndEff_CreateCard_destroy", 1);
        ActionSerie serie = new ActionSerie();
        ActionDelegate actionExecuteRule = new ActionDelegate();
        serie.AddAction(new ActionRefreshBoard());
        
        StartAction(serie);
    }

    /// <summary>
    /// Expands every composite in the equation whose absolute value matches _CardCpx, using the
    /// same recto and verso rule as ExecuteClic. Each new card takes the old card's world
    /// rectangles and recomputes its local and global layout before replacing it, so it appears
    /// where the old card was. Returns true if at least one card was replaced.
    /// </summary>
    bool CheckOtherCardCpx(MthCardEltCpx _CardCpx)
    {
        bool ret = false;
        System.Collections.Generic.List<MthCardBase> LCard = MthLevelInst.m_Instance.GetEqtLine().GetEqCard();
        for (int i = 0; i < LCard.Count; i++)
        {
            if (LCard[i] is MthCardEltCpx && (_CardCpx.CompareAbsoluteValue(LCard[i]) != MthCardBase.ComparedAbsoluteValue.DifferentValue))
            {
                ret = true;
                MthCardBase newCard;
                if (!LCard[i].m_IsRecto)
                {
                    MthCardGroupMult newCardGM = new MthCardGroupMult();
                    newCardGM.CopyGraphicInfo(LCard[i]);
                    newCardGM.Add(new MthCardEltNum(-1, LCard[i].m_CardType));
                    newCardGM.Add((LCard[i] as MthCardEltCpx).m_CardValue.Clone());
                    newCard = newCardGM;
                }
                else
                {
                    newCard = (LCard[i] as MthCardEltCpx).m_CardValue.Clone();
                    bool oldValue = newCard.m_CanSimplify;
                    newCard.CopyGraphicInfo(m_Card);
                    newCard.m_CanSimplify = oldValue;
                }
                newCard.m_WG2 = LCard[i].m_WG2;
                newCard.m_WL2 = LCard[i].m_WL2;
                newCard.ComputeLocal();
                newCard.ComputeGlobal(Vector2.one, Vector2.zero);
                LCard[i].m_Parent.ReplaceChild(LCard[i], newCard);
            }
        }
        return ret;
    }
}
