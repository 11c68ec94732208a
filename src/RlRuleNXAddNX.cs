/*
 * Merges two terms of one sum that share the same non-numeric factors, either by dragging or by
 * automatic simplification. In the drag path, CanExecute takes the term holding the touched card
 * and splits it with GetRoot into a numeric scalar and a root of the remaining factors. It then
 * registers a snap target on each other term of the sum whose root matches, and
 * ExecuteSnappingDragEnd replaces the chosen target with a product of the summed scalars and the
 * root, then removes the dragged term. In the automatic path, TrySimplify repeats SimplifySide on
 * each side of the equation, which folds numeric factors with SimplifyMult and merges matching
 * terms with NXAddNX one pair at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Rewrite:
/// aX + bX into (a+b)X
/// </summary>
public class RlRuleNXAddNX : RlRuleSnapTargetBase
{
    #region Block Template

    protected Logger m_Logger = LogManager.getLogger(typeof(RlRuleNXAddNX), Level.Error);

    #endregion

    #region Snap Variable

    /// <summary>
    /// Scalar and root of m_CardStart, computed in CanExecute and read at drag end as the first
    /// operand of the addition.
    /// </summary>
    private RootScalar m_RootToCompare;

    // Index stay sync on m_LSnapTarget
    private List<RootScalar> m_LRootScalar = new List<RootScalar>();

    #endregion

    /// <summary>
    /// Splits a term into the product of its positive numeric factors (m_Scalar) and a group of its
    /// other factors (m_mcgm); m_mcb keeps the term it was built from, so a snap target's card can
    /// be matched back to its root.
    /// </summary>
    public class RootScalar
    {
        public float m_Scalar;
        public MthCardGroupMult m_mcgm;
        public MthCardBase m_mcb;

        /// <summary>
        /// Starts from scalar 1 and an empty product, so a term with no numeric factor keeps a
        /// scalar of 1.
        /// </summary>
        public RootScalar()
        {
            m_Scalar = 1;
            m_mcgm = new MthCardGroupMult();
        }
    }

    #region Snap

    /// <summary>
    /// Two elements match only when they have the same m_Positiv flag and IsSameValue holds for
    /// their values.
    /// </summary>
    private bool MemberAreEquivalent(
        MthCardGroupMult.EqtGroupElt ege1,
        MthCardGroupMult.EqtGroupElt ege2)
    {
        if (ege1.m_Positiv != ege2.m_Positiv)
        {
            return false;
        }

        if (ege1.m_Value.IsSameValue(ege2.m_Value))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Treats both products as multisets: each element of the first must pair with a distinct, not
    /// yet used element of the second, tracked in used. Equal counts make the pairing one to one,
    /// so [x, y] matches [y, x], while [x, x] does not match [x, y]. Empty products never match, so
    /// two terms that are bare numbers are not merged by this rule.
    /// </summary>
    private bool RootAreEquivalent(MthCardGroupMult _mcgm1, MthCardGroupMult _mcgm2)
    {
        if (_mcgm1.m_LEqtGroupElt.Count != _mcgm2.m_LEqtGroupElt.Count
            || _mcgm1.m_LEqtGroupElt.Count == 0)
        {
            return false;
        }


        bool[] used = new bool[_mcgm1.m_LEqtGroupElt.Count];

        for (int i = 0; i < used.Length; i++)
        {
            used[i] = false;
        }

        for (int indexCard1 = 0; indexCard1 < _mcgm1.m_LEqtGroupElt.Count; indexCard1++)
        {
            bool found = false;
            for (int indexCard2 = 0; indexCard2 < _mcgm2.m_LEqtGroupElt.Count; indexCard2++)
            {
                if (used[indexCard2])
                {
                    continue;
                }

                if (MemberAreEquivalent(_mcgm1.m_LEqtGroupElt[indexCard1],_mcgm2.m_LEqtGroupElt[indexCard2]))
                {
                    found = true;
                    used[indexCard2] = true;
                    break;
                }
            }

            if (!found)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Positive numeric factors are multiplied into m_Scalar; every other factor, including a
    /// numeric one with m_Positiv false, is cloned into the root with its flag. For the product
    /// 2·x·3 the scalar is 6 and the root holds x. A card that is not a product becomes a
    /// one-element root with scalar 1.
    /// </summary>
    private RootScalar GetRoot(MthCardBase _src)
    {
        RootScalar rs = new RootScalar();
        rs.m_mcb = _src;

        if (_src is MthCardGroupMult)
        {
            MthCardGroupMult mcgm = (MthCardGroupMult)_src;
            for (int indexChild = 0; indexChild < mcgm.m_LEqtGroupElt.Count; indexChild++)
            {
                if (!mcgm.m_LEqtGroupElt[indexChild].m_Positiv
                    || !(mcgm.m_LEqtGroupElt[indexChild].m_Value is MthCardEltNum))
                {
                    MthCardBase mc = mcgm.m_LEqtGroupElt[indexChild].m_Value;
                    rs.m_mcgm.Add(mc.Clone(), mcgm.m_LEqtGroupElt[indexChild].m_Positiv, false);
                }
                else
                {
                    rs.m_Scalar *= ((MthCardEltNum) (mcgm.m_LEqtGroupElt[indexChild].m_Value)).m_Value;
                }


            }

            return rs;
        }
        else
        {
            MthCardBase clonedSrc = _src.Clone();
            rs.m_mcgm.Add(clonedSrc.Clone());
        }

        return rs;
    }

    /// <summary>
    /// True only for a product with more positive than non-positive elements whose first positive
    /// element is a number; any other card, including one that is not a product, gives false.
    /// </summary>
    private bool CardIsMultStartingByNum(MthCardBase _Card)
    {
        if (_Card is MthCardGroupMult)
        {
            MthCardGroupMult mcgmTemp = (MthCardGroupMult)_Card;
            if (mcgmTemp.CountPositiv() > mcgmTemp.CountNegativ())
            {
                foreach (MthCardGroupMult.EqtGroupElt wCardTemp in mcgmTemp.m_LEqtGroupElt)
                {
                    if (wCardTemp.m_Positiv)
                    {
                        return (wCardTemp.m_Value is MthCardEltNum);
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Starts from the target's rect and shifts or widens it by one card width w scaled by the
    /// target's zoom. Traced case by case: if neither card starts with a number, x gets +w then -w
    /// and is unchanged. If only the moved card does, the result is x - w and width + w. If only
    /// the target does, the result is x + w. If both do, nothing changes.
    /// </summary>
    private Rect DetectTargetPosition(MthCardBase _CardMoved, MthCardBase _CardTarget)
    {
        Rect rLSnap = new Rect();

        rLSnap.x = _CardTarget.m_WG2.x;
        rLSnap.y = _CardTarget.m_WG2.y;
        rLSnap.width = _CardTarget.m_WG2.width;
        rLSnap.height = _CardTarget.m_WG2.height;

        bool cardMovedNumAtBeginningIfMult = CardIsMultStartingByNum(_CardMoved);
        bool targetNumAtBeginningIfMult = CardIsMultStartingByNum(_CardTarget);

        if (!cardMovedNumAtBeginningIfMult)
        {
            rLSnap.x += PrefMgr.m_CardSize*_CardTarget.m_ZG2.x;
        }


        if (targetNumAtBeginningIfMult == false)
        {
            rLSnap.x -= PrefMgr.m_CardSize * _CardTarget.m_ZG2.x;

            if (cardMovedNumAtBeginningIfMult)
            {
                rLSnap.width += PrefMgr.m_CardSize * _CardTarget.m_ZG2.x ;
            }
        }

        return rLSnap;
    }

    /// <summary>
    /// Accepts null, cards that are not products, and products of at most two elements. A longer
    /// product is accepted only when it has at most one positive and at most one non-positive
    /// numeric element, so 2·3·x is refused.
    /// </summary>
    private bool GroupMultCanBeAdded(MthCardBase _card)
    {
        MthCardGroupMult mcgm = _card as MthCardGroupMult;

        if (mcgm != null
            && mcgm.m_LEqtGroupElt.Count > 2)
        {
            int numberPositiv = 0;
            int numberNegativ = 0;

            foreach (MthCardGroupMult.EqtGroupElt eleInMulti in mcgm.m_LEqtGroupElt)
            {
                MthCardEltNum mcNum = eleInMulti.m_Value as MthCardEltNum;

                if (mcNum != null
                    && !eleInMulti.m_Positiv)
                {
                    numberNegativ++;
                }

                if (mcNum != null
                    && eleInMulti.m_Positiv)

                    numberPositiv++;
            }

            //false if more than 1 positiv and 1 negativ num
            if (numberPositiv <= 1 && numberNegativ <= 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        return true;
    }

    public override bool CanExecute(
        MouseUtil.Evt _Evt,
        MthCardBase _Card)
    {
        // Clearing the start card and the previous targets first means each call rebuilds the snap
        // targets from scratch.
        m_CardStart = null;

        StartSnapTarget();
        if (_Card == null)
        {
            return false;
        }

        if (MthLevelFunc.CardIsOnDeck(_Card))
        {
            return false;
        }

        // The nearest sum ancestor is the expression whose terms are searched; a card outside any
        // sum can't be merged.
        MthCardBase mcEqtLine = _Card.GetParent(typeof(MthCardGroupAdd));
        if (mcEqtLine == null)
        {
            return false;
        }

        MthCardGroupAdd mcgaTemp = (MthCardGroupAdd)mcEqtLine;

        bool ECanReturnTrue = false;
        int levelOfEqtLine = mcEqtLine.CountLevel();
        int currentCardlevel = _Card.CountLevel();

        // The level difference between the card and the sum selects which ancestor becomes
        // m_CardStart; the loop below skips the term equal to it by reference.
        m_CardStart = _Card.GetParent(currentCardlevel - levelOfEqtLine - 1);

        //need a mult as m_CardStart to merge
        MthCardGroupMult mcgmAddTo = m_CardStart as MthCardGroupMult;

        // mcgmAddTo is null when m_CardStart is not a product, and GroupMultCanBeAdded accepts
        // null, so such a start card still goes on.
        if (GroupMultCanBeAdded(mcgmAddTo) == false)
        {
            return false;
        }

        //Determine to see AddNX
        m_RootToCompare = GetRoot(m_CardStart);

        // Each other term whose root matches and that passes GroupMultCanBeAdded gets a Complete
        // snap target over the rect from DetectTargetPosition. The target is stored in both
        // m_LSnapTarget and RlSnapMgr, and its root in m_LRootScalar for use at drag end.
        foreach (MthCardGroupMult.EqtGroupElt wEqtElt in mcgaTemp.m_LEqtGroupElt)
        {
            MthCardBase wCardTemp = wEqtElt.m_Value;

            if (wCardTemp == m_CardStart)
            {
                continue;
            }

            //Get roots
            RootScalar rootToTest = GetRoot(wCardTemp);

            //Compare rot
            if (!RootAreEquivalent(m_RootToCompare.m_mcgm, rootToTest.m_mcgm))
            {
                continue;
            }

            Rect rLSnap = DetectTargetPosition(m_CardStart, wCardTemp);

            if (!GroupMultCanBeAdded(wCardTemp))
            {
                continue;
            }


            RlSnapTarget rST = new RlSnapTarget(
                        rLSnap,
                        this,
                        wCardTemp,
                        RlSnapTarget.Orientation.Complete);

            m_LSnapTarget.Add(rST);
            RlSnapMgr.AddSnapTarget(rST);
            m_LRootScalar.Add(rootToTest);

            ECanReturnTrue = true;
        }

        // True when at least one target was registered.
        return ECanReturnTrue;
    }

    public override void ExecuteDragStart(
        MouseUtil.Evt _Evt,
        MthCardBase _Card)
    {
        // Overrides the base, which would set m_CardStart to the dragged card; here m_CardStart
        // keeps the term chosen in CanExecute, and only that term is shown as a phantom.
        m_CardStart.SetPhantom(true);
    }

    public override bool ExecuteSnappingDragEnd(
        MouseUtil.Evt _Evt,
        MthCardBase _Card)
    {
        MthLevelInst.AddAMove();
        m_CardStart.SetPhantom(false);

        // The card under the chosen snap target replaces the card passed in.
        _Card  = m_RSTFound.m_AssociatedCard;

        int ti;

        RootScalar root2 = null;
        // Looks up the root recorded for that card by reference; with several matches the last one
        // wins. If none is found, the drop is refused.
        for (ti = 0; ti < m_LRootScalar.Count; ti++)
        {
            if (m_LRootScalar[ti].m_mcb == m_RSTFound.m_AssociatedCard)
            {
                root2 = m_LRootScalar[ti];
            }
        }

        if (root2 == null)
        {
            m_Logger.Debug("Target Non trouvée dans Rule NAaddNAtoNA");
            return false;
        }

        //Fait l'oppération
        MthCardBase mcNewScalar;

        float s1 = m_RootToCompare.m_Scalar;
        float s2 = root2.m_Scalar;

        // The merged coefficient is the plain sum of the scalars: dragging 2·x onto 3·x gives s1 =
        // 2 and s2 = 3, and so a new product 5·x.
        float sNew = s1 + s2;


        mcNewScalar = new MthCardEltNum(sNew, RlRuleMgr.GetPreferedCardType());
        MthCardGroupMult mcgmAdd = new MthCardGroupMult();

        mcgmAdd.Add(mcNewScalar);

        // The root of the dragged term is used; RootAreEquivalent made it equal to the target's
        // root up to order.
        mcgmAdd.Add(m_RootToCompare.m_mcgm);

        //Reelle position des cartes:
        if (_Card.m_Parent is MthCardGroupMult
            && _Card.m_Parent.CountLevel() > MthCardBase.m_BoardLevel)
        {
            _Card = _Card.m_Parent;
        }

        // The new product takes the target's place in the sum before the dragged term is removed
        // from its own parent.
        _Card.m_Parent.ReplaceChild(_Card, mcgmAdd);
        m_CardStart.m_Parent.RemoveChild(m_CardStart);

        //Taille et pos - Fix
        mcgmAdd.m_WG2 = _Card.m_WG2;
        mcgmAdd.m_WL2 = _Card.m_WG2;
        mcgmAdd.m_ZG2 = _Card.m_ZG2;
        mcgmAdd.m_ZL2 = _Card.m_ZL2;

        MthLevelInst.m_Instance.ActivateDplMgr(false);

        StartAction(new ActionRefreshBoard());

        return true;
    }

    #endregion

    /// <summary>
    /// Runs SimplifySide on each side until it reports no merge (each call merges at most once) and
    /// returns true if any call merged.
    /// </summary>
    public override bool TrySimplify(
        ref MthCardLine _Eqt,
       List<MthCardBase> _LCard)
    {
        bool simplified = false;

        MthCardGroupAdd gpLeft =
        _Eqt.m_LeftSide as MthCardGroupAdd;

        MthCardGroupAdd gpRight =
            _Eqt.m_RightSide as MthCardGroupAdd; ;

        bool retLeft = false;
        bool retRight = false;

        do
        {
            retLeft = SimplifySide(ref gpLeft);
            if (retLeft == true)
            {
                simplified = true;
            }
        }
        while (retLeft == true);

        do
        {
            retRight = SimplifySide(ref gpRight);
            if (retRight == true)
            {
                simplified = true;
            }
        }
        while (retRight == true);

        return simplified;
    }

    private bool SimplifySide(ref MthCardGroupAdd _Gp)
    {
        List<MthCardGroupMult> lMult = new List<MthCardGroupMult>();

        // Works on every product found recursively under the sum whose IsNX() is not empty.
        _Gp.GetLGpMultRecursiv(ref lMult);

        string nameInMult = string.Empty;

        List<string> ls = new List<string>();

        //Remove mult without NX
        for (int i = 0; i < lMult.Count; i++)
        {
            if (lMult[i].IsNX() == string.Empty)
            {
                lMult.Remove(lMult[i]);
                // Stepping i back after Remove keeps the element that shifted into slot i from
                // being skipped.
                i--;
            }
        }

        //Simplify
        for (int i = 0; i < lMult.Count; i++)
        {
            // ls receives each product's name at the same index as lMult, before SimplifyMult
            // folds that product's numeric factors.
            nameInMult = lMult[i].IsNX();
            ls.Add(nameInMult);

            SimplifyMult(lMult[i]);
        }

        // Merges the first pair with equal names and returns at once, because lMult and ls still
        // list the two products NXAddNX has just removed; the next pass of TrySimplify rebuilds
        // both lists.
        for (int i = 0; i < ls.Count; i++)
        {
            for (int j = i + 1; j < ls.Count; j++)
            {
                if (ls[i] == ls[j])
                {
                    if (NXAddNX(lMult[i], lMult[j]))
                    {
                        return true;
                    }
                }
            }
        }

        //Find card without coeff
        for (int i = 0; i < ls.Count; i++)
        {
            for (int j = 0; j < _Gp.m_LEqtGroupElt.Count; j++)
            {
                // A bare string term counts as a coefficient of 1, or -1 when m_IsRecto is false,
                // in which case the character at index 1 is its name. If it matches a product
                // directly under this sum, it is wrapped in a temporary product with no parent, so
                // NXAddNX takes the sum from the product. For example, 3·x with a bare x gives
                // 4·x, and then the bare card is removed.
                if (!_Gp.m_LEqtGroupElt[j].m_Value.IsAGroup()
                    && _Gp.m_LEqtGroupElt[j].m_Value is MthCardEltStr)
                {
                    MthCardEltStr mcEltStr =  _Gp.m_LEqtGroupElt[j].m_Value as MthCardEltStr;

                    string name = string.Empty;

                    int coeff = 1;

                    if (mcEltStr.m_IsRecto == true)
                    {
                        name = mcEltStr.m_StrValue;
                    }
                    else
                    {
                        name = mcEltStr.m_StrValue[1].ToString();
                        coeff = -1;
                    }

                    if (ls[i] == name && lMult[i].m_Parent == _Gp)
                    {
                        MthCardGroupMult mcgm = new MthCardGroupMult();
                        mcgm.Add(new MthCardEltStr(
                            name,
                            MthCardPto.CardType.Transparent));

                        mcgm.Add(new MthCardEltNum(
                            1*coeff,
                            MthCardPto.CardType.Transparent));

                        if (NXAddNX(lMult[i] ,mcgm))
                        {
                            _Gp.RemoveChild(mcEltStr);
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    private void SimplifyMult(MthCardGroupMult _GpMult)
    {
        // Replaces every positive numeric factor with one factor holding their integer product:
        // [2, x, 3] becomes [x, 6]. When the product is 1, no factor is added back, so [1, x]
        // becomes [x]. Removal waits until after the loop so the element list is not changed while
        // it is enumerated.
        int multNumber = 1;

        List<MthCardBase> toDelte = new List<MthCardBase>();

        foreach (MthCardGroupMult.EqtGroupElt wMcElt in _GpMult.m_LEqtGroupElt)
        {
            if (wMcElt.m_Value is MthCardEltNum
            && wMcElt.m_Positiv == true)
            {
                multNumber *= ((MthCardEltNum)wMcElt.m_Value).m_ValueAsInt;
                toDelte.Add(wMcElt.m_Value);
            }
        }

        foreach (MthCardBase mc in toDelte)
        {
            _GpMult.RemoveChild(mc);
        }

        if (multNumber != 1)
        {
            _GpMult.Add(new MthCardEltNum(multNumber, MthCardPto.CardType.Transparent));
        }
    }

    public bool NXAddNX(MthCardGroupMult _Gp1, MthCardGroupMult _Gp2)
    {
        // Each coefficient is the integer product of a term's numeric factors, negated once for
        // each string element whose m_IsRecto is false. Any element with m_Positiv false refuses
        // the merge before anything changes. For example, [x, 2] and a term made of a string with
        // m_IsRecto false and 3 give 2 and -3, so the result is [x, -1]. Coefficients summing to 0
        // replace both terms with a zero card.
        int ? coeff1 = 1;

        foreach (MthCardGroupMult.EqtGroupElt wMcElt in _Gp1.m_LEqtGroupElt)
        {
            if (!wMcElt.m_Positiv)
                return false;

            if (wMcElt.m_Value is MthCardEltNum)
            {
                coeff1 *= ((MthCardEltNum)wMcElt.m_Value).m_ValueAsInt;
            }

            if ((wMcElt.m_Value is MthCardEltStr) &&

                (wMcElt.m_Value as MthCardEltStr).m_IsRecto == false)
                coeff1 *= -1;
        }

        int? coeff2 = 1;
        foreach (MthCardGroupMult.EqtGroupElt wMcElt in _Gp2.m_LEqtGroupElt)
        {
            if (!wMcElt.m_Positiv)
                return false;

            if (wMcElt.m_Value is MthCardEltNum)
            {
                coeff2 *= ((MthCardEltNum)wMcElt.m_Value).m_ValueAsInt;
            }

            if ((wMcElt.m_Value is MthCardEltStr) &&

                (wMcElt.m_Value as MthCardEltStr).m_IsRecto == false)

                coeff2 *= -1;
        }

        int newCoeff = (int) coeff1 + (int)coeff2;


        //Get parent
        MthCardGroupAdd mcgGpParent = _Gp1.m_Parent as MthCardGroupAdd;

        if (mcgGpParent == null)
        {
            mcgGpParent = _Gp2.m_Parent as MthCardGroupAdd;
        }

        // Terms of two different groups are not terms of one sum, so they are not merged.
        if (_Gp1.m_Parent != null && _Gp2.m_Parent != null && _Gp1.m_Parent != _Gp2.m_Parent)
        {
            return false;
        }

        if (mcgGpParent != null)
        {
            if (newCoeff == 0)
            {
                mcgGpParent.RemoveChild(_Gp1);
                mcgGpParent.RemoveChild(_Gp2);
                mcgGpParent.Add(MthCardBk.m_CardZero.Clone());
            }
            else
            {
                MthCardGroupMult mcgm = new MthCardGroupMult();
                // The merged term takes its name from _Gp1.
                mcgm.Add(new MthCardEltStr(_Gp1.IsNX(),MthCardPto.CardType.Transparent));
                mcgm.Add(new MthCardEltNum(newCoeff,MthCardPto.CardType.Transparent));

                mcgGpParent.RemoveChild(_Gp1);
                mcgGpParent.RemoveChild(_Gp2);
                mcgGpParent.Add(mcgm);
            }
        }
       

        // Returns false when neither term has a sum parent, as nothing changed.
        return mcgGpParent != null;
    }
}
