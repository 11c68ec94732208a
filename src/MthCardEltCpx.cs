/*
 * Wraps a cloned card expression (m_CardValue) inside a card face. The constructor clones and
 * detaches the source, unwraps a lone positive addition group and picks a background. ComputeLocal
 * fits the inner card into the face with one uniform ratio, and ComputeGlobal then uses those
 * local values to place the inner card globally before DrawCardOnly_LL draws the background and
 * then the inner card. Value comparisons delegate to the inner card, swapping same and opposite
 * checks when the face is turned. Explose puts a clone of the inner card back in the parent group
 * in place of the wrapper.
 */
using System.Collections.Generic;
using UnityEngine;

//Carte contenant une carte complexe.
public class MthCardEltCpx : MthCardEltStr {
    /// <summary>
    /// Recto and verso backgrounds shared by all instances, filled on the first construction with
    /// m_NbBgRand textures each.
    /// </summary>
    private static List<Texture2D> m_LTexRecto = new List<Texture2D>();
    private static List<Texture2D> m_LTexVerso = new List<Texture2D>();
    private static Texture2D m_TexRectoT = null;
    private static Texture2D m_TexVersoT = null;
    public MthCardBase m_CardValue;
    public int m_TexBgId;
    /// <summary>
    /// Margin kept on each side of the inner card. m_BorderSign is extra room reserved on the left
    /// when the face is verso.
    /// </summary>
    static float m_Border = 5;
    static int m_NbBgRand = 4;
    public static float m_BorderSign = 15;
    static int m_CurBgId = 0;

    int GetNewBgId() {
        // Cycles through the background ids: from 0 the calls return 1, 2, 3, 0, 1, and so on.
        m_CurBgId = (m_CurBgId + 1) % m_NbBgRand;
        return m_CurBgId;
    }

    private void FreezeAllBubblesAnim(bool _doFreeze) {
        MthCardGroupBase mcgb = m_CardValue as MthCardGroupBase;
        if (mcgb != null) {
            List<MthCardBase> lMcb = new List<MthCardBase>();
            mcgb.CountCardWithBubbleBracket(lMcb);
            foreach (MthCardBase b in lMcb) {
                MthCardGroupAdd mcga = b as MthCardGroupAdd;
                mcga.m_FreezeBubbleAnim = true;
                if (mcga.m_Bracket != null) {
                    mcga.m_Bracket.m_FreezeBubbleAnim = _doFreeze;
                }
            }
        }
    }

    public MthCardEltCpx(MthCardBase _Card, MthCardPto.CardType _CardType, bool _getNewBgId = true) {
        m_CardType = _CardType;
        // The wrapper owns its own clone, detached so it has no link to the source's group.
        m_CardValue = _Card.Clone();
        m_CardValue.m_Parent = null;
        SimplifyOnlyAddCardValue();
        SetValue("z");
        if (m_LTexRecto.Count == 0) {
            for (int i = 1; i < m_NbBgRand + 1; i++) {
                m_LTexRecto.Add((Texture2D)Resources.Load(string.Format("Images/CartesCreees/CC{0}", i.ToString())));
                m_LTexVerso.Add((Texture2D)Resources.Load(string.Format("Images/CartesCreees/CC{0}b", i.ToString())));
            }
        }
        // Clone passes false so no id is consumed; it then copies the source's id over this one.
        m_TexBgId = _getNewBgId ? GetNewBgId() : m_CurBgId;
        if (m_TexRectoT == null) {
            m_TexRectoT = (Texture2D)Resources.Load("Images/CartesT/N_Bg");
            m_TexVersoT = (Texture2D)Resources.Load("Images/CartesT/NNeg_Bg");
        }
        FreezeAllBubblesAnim(true);
    }

    void SimplifyOnlyAddCardValue() {
        //simplify only when MthCardGroupAdd has only one child and he is not negativ
        if (m_CardValue is MthCardGroupAdd) {
            // Example: an addition group holding only +x becomes x itself, while a group holding
            // only -x stays wrapped.
            MthCardGroupAdd gpadd = (MthCardGroupAdd)m_CardValue;
            if (gpadd.m_LEqtGroupElt.Count == 1) {
                MthCardGroupBase.EqtGroupElt ges = gpadd.m_LEqtGroupElt[0];
                if (ges.m_Positiv) {
                    m_CardValue = ges.m_Value;
                    m_CardValue.m_Parent = null;
                }
            }
        }
    }

    public override MthCardBase Clone() {
        // The constructor clones m_CardValue again, so the copy gets an independent inner card.
        MthCardEltCpx ret = new MthCardEltCpx(m_CardValue, m_CardType, false);
        ret.m_StrValue = m_StrValue;
        ret.CopyGraphicInfo(this);
        ret.m_IsRecto = m_IsRecto;
        ret.m_TexBgId = m_TexBgId;
        return ret;
    }

    public override void Turn() {
        m_IsRecto = !m_IsRecto;
    }

    public override void DrawCardOnly_LL(Rect _rdraw) {
        Texture2D usedText;
        // The transparent type uses the single T background pair; other types use the background
        // indexed by m_TexBgId.
        if (m_CardType == MthCardPto.CardType.Transparent) {
            if (m_IsRecto) {
                usedText = m_TexRectoT;
            }
            else {
                usedText = m_TexVersoT;
            }
        }
        else {
            if (m_IsRecto) {
                usedText = m_LTexRecto[m_TexBgId];
            }
            else {
                usedText = m_LTexVerso[m_TexBgId];
            }
        }

        Rect inDrawRect = m_WG2;
        inDrawRect = GUIUtil.AdaptToScreenR(inDrawRect);
        GUI.DrawTexture(inDrawRect, usedText);

        // Drawn after the background so it shows on top, at the global rect computed by
        // ComputeGlobal.
        m_CardValue.DrawCard();
    }

    public override Vector2 ComputeLocal() {
        Vector2 ret = base.ComputeLocal();
        m_CardValue.ComputeLocal();
        // On verso, the left offset leaves room for the sign; on recto there is no offset.
        float decalCenterNeg = m_BorderSign;
        if (m_IsRecto) {
            decalCenterNeg = 0;
        }
        // Example: a 200x280 face around a 100x50 inner card. On recto, xRatio is 190/100 = 1.9
        // and yRatio is 270/50 = 5.4, so the ratio is 1.9, with x = 5 and y = 92.5. On verso, the
        // ratio is 1.75 and x = 20.
        float xRatio = (m_WL2.width - (m_Border * 2) - (decalCenterNeg)) / m_CardValue.m_WL2.width;
        float yRatio = (m_WL2.height - (m_Border * 2)) / m_CardValue.m_WL2.height;
        float ratio = Mathf.Min(xRatio, yRatio);
        m_CardValue.m_WL2.x = ((m_WL2.width + decalCenterNeg) / 2) - (ratio * m_CardValue.m_WL2.width / 2);
        m_CardValue.m_WL2.y = (m_WL2.height / 2) - (ratio * m_CardValue.m_WL2.height / 2);
        // The same ratio is used for both axes so the inner card keeps its proportions.
        m_CardValue.m_ZL2.x = m_CardValue.m_ZL2.y = ratio;
        return ret;
    }

    public override void ComputeGlobal(Vector2 _Zoom, Vector2 _Pos) {
        base.ComputeGlobal(_Zoom, _Pos);
        Vector2 GetPos = new Vector2(m_WG2.x, m_WG2.y);
        // The inner card's local rect is in face units, so passing the face's global zoom and
        // corner places it inside the face.
        m_CardValue.ComputeGlobal(m_ZG2, GetPos);
    }

    public override bool IsIdentic(MthCardBase _src) {
        return IsSameValue(_src);
    }

    public override bool IsIdentic_Undo(MthCardBase _src) {
        if (!IsSameValue(_src)) {
            return false;
        }
        // Undo matching also requires the other card to be a wrapper.
        if (!(_src is MthCardEltCpx)) {
            return false;
        }
        return true;
    }

    public override bool IsSameValue(MthCardBase _src) {
        if (_src is MthCardEltCpx) {
            // A wrapper on the other side means the inner values must be opposite to count as the
            // same; a plain card is compared against the inner value with this face's sign.
            if (m_IsRecto == _src.m_IsRecto) {
                return m_CardValue.IsSameValue(((MthCardEltCpx)_src).m_CardValue);
            }
            else {
                return m_CardValue.IsOppositeValue(((MthCardEltCpx)_src).m_CardValue);
            }
        }
        else {
            if (m_IsRecto) {
                return m_CardValue.IsSameValue(_src);
            }
            else {
                return m_CardValue.IsOppositeValue(_src);
            }
        }
    }

    public override bool IsOppositeValue(MthCardBase _src) {
        if (_src is MthCardEltCpx) {
            if (m_IsRecto == _src.m_IsRecto) {
                return m_CardValue.IsOppositeValue(((MthCardEltCpx)_src).m_CardValue);
            }
            else {
                return m_CardValue.IsSameValue(((MthCardEltCpx)_src).m_CardValue);
            }
        }
        else {
            if (m_IsRecto) {
                return m_CardValue.IsOppositeValue(_src);
            }
            else {
                return m_CardValue.IsSameValue(_src);
            }
        }
    }

    public override ComparedAbsoluteValue CompareAbsoluteValue(MthCardBase _src) {
        // The same-value check runs first, so it wins if both checks would pass.
        if (IsSameValue(_src)) {
            return ComparedAbsoluteValue.SameSign;
        }
        if (IsOppositeValue(_src)) {
            return ComparedAbsoluteValue.OppositeSign;
        }
        return ComparedAbsoluteValue.DifferentValue;
    }

    public override string Print() {
        string ret = m_CardValue.Print();
        if (m_IsRecto) {
            return ret;
        }
        // A verso face prints its inner value with a leading minus.
        return "-" + ret;
    }

    public void Explose() {
        MthCardGroupBase gp = (MthCardGroupBase)m_Parent;
        if (gp != null) {
            // The clone takes the wrapper's rects and is laid out at unit zoom and origin before
            // replacing the wrapper. Nothing changes when the wrapper has no parent.
            MthCardBase mcbValue = m_CardValue.Clone();
            mcbValue.m_WG2 = m_WG2;
            mcbValue.m_WL2 = m_WL2;
            mcbValue.ComputeLocal();
            mcbValue.ComputeGlobal(Vector2.one, Vector2.zero);
            gp.ReplaceChild(this, mcbValue);
        }
    }

    public override void CountCard(ref int _NbFound, MthCardEltStr mces, bool _LookInCardCpxValue = false) {
        // Only counts inside the wrapped value when asked; otherwise the wrapper adds nothing.
        if (_LookInCardCpxValue) {
            m_CardValue.CountCard(ref _NbFound, mces, _LookInCardCpxValue);
        }
    }

    public override void CountCard(List<MthCardBase> _LMcb, MthCardEltStr mces, bool _LookInCardCpxValue = false) {
        if (_LookInCardCpxValue) {
            m_CardValue.CountCard(_LMcb, mces, _LookInCardCpxValue);
        }
    }
}
