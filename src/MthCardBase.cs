/*
 * Base node of a card tree. Each card keeps a local rect and zoom (m_WL2, m_ZL2) relative to its
 * parent, and ComputeGlobal turns them into a global rect and zoom (m_WG2, m_ZG2). Drawing, hit
 * tests and nearest-card searches then read those global values. Cards link upward through
 * m_Parent, which ComputeParenthood sets, and GetParent, CountLevel, GetBoardParent and IsDeno
 * walk that chain. Many value and simplification methods are empty or return neutral results here;
 * derived cards such as MthCardEltCpx and MthCardEltNum override some of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MthCardBase {
    /// <summary>
    /// Result of CompareAbsoluteValue. SameSign means equal values, OppositeSign means the values
    /// are negatives of each other, and DifferentValue covers everything else, which is also the
    /// base answer.
    /// </summary>
    public enum ComparedAbsoluteValue {
        SameSign,
        OppositeSign,
        DifferentValue
    }

    /// <summary>
    /// Logger created per concrete runtime type, at Error level.
    /// </summary>
    internal Logger m_Logger;

    public MthCardBase m_Parent;
    public Rect m_WG2;//position en global.
    public Rect m_WL2;//position en local.
    /// <summary>
    /// Local zoom. ComputeGlobal multiplies it by the parent zoom to get m_ZG2.
    /// </summary>
    public Vector2 m_ZL2 = new Vector2(1, 1);
    public Vector2 m_ZG2 = new Vector2(1, 1);
    public Vector2 m_OrigineSize = new Vector2(1, 1);
    public Vector2 m_GraphicDecalage = new Vector2(0, 0);
    public Texture2D m_Tex;
    public bool m_IsPhantom;
    public bool m_IsSnapPossible;
    public bool m_IsSnapSelected;
    public bool m_IsBehind;
    public float m_PercentMvtBehindX;
    public float m_PercentMvtBehindY;

    public bool m_ShowBracket;
    /// <summary>
    /// Shared line texture, loaded lazily by GetLineTexture.
    /// </summary>
    static Texture2D m_LineTexture;

    /// <summary>
    /// GetBoardParent climbs while CountLevel exceeds this value. CountLevel counts the card itself
    /// as 1, so with the default of 2 the climb stops at a card that has exactly one ancestor.
    /// </summary>
    public static int m_BoardLevel = 2;//le niveau du groupe sur le plateau.

    public MthCardPto.CardType m_CardType;

    public Rect m_DplMgrComputedRect = new Rect(0, 0, 0, 0);
    public Vector2 m_DplMgrComputedZoom = Vector2.zero;

    public Color m_Color = Color.white;

    public bool m_IsRecto = true;
    public bool m_ShowCard = true;
    public float m_RotationAngleDegree;

    public bool m_InputCardBlocked = false;

    public bool m_ShowShadow = true;
    /// <summary>
    /// Offset removed from the local width and height in GetLocalWidth and GetLocalHeight. For
    /// example, width 200 minus 56 at zoom 0.5 gives 72.
    /// </summary>
    public int m_DecalCardX = 56;
    public int m_DecalCardY = 56;

    public bool m_CanSimplify = true;

    public static Texture2D GetLineTexture() {
        // Loaded on the first call and cached in the static field. Resources.Load returns null
        // when nothing is found, so the load is then retried on the next call.
        if (m_LineTexture == null) {
            m_LineTexture = (Texture2D)Resources.Load("Vide");
        }
        return m_LineTexture;
    }

    public MthCardBase() {
        m_Logger = LogManager.getLogger(this.GetType(), Level.Error);
        // Every constructor call, including those run for derived cards, registers the new card in
        // this level list.
        MthLevelInst.m_LTxtToKill.Add(this);
    }

    public virtual string Print() {
        return string.Empty;
    }

    public virtual void BlockCardInput(bool _value) {
        m_InputCardBlocked = _value;
    }

    public virtual void DrawShadow() {
    }

    public virtual void DrawCardOnly() {
    }

    public virtual void DrawCard() {
        // The GUI matrix is rotated around the card's screen-space center. The matching negative
        // rotation after drawing restores it; without it, later GUI drawing would stay rotated.
        GUIUtility.RotateAroundPivot(m_RotationAngleDegree, GUIUtil.AdaptToScreenR(m_WG2).center);
        DrawShadow();
        DrawCardOnly();
        GUIUtility.RotateAroundPivot(-m_RotationAngleDegree, GUIUtil.AdaptToScreenR(m_WG2).center);
    }

    public virtual MthCardBase Clone() {
        MthCardBase ret = new MthCardBase();
        // Copies texture, side, offsets, type, rects and zooms. Parent, color, phantom and
        // rotation are not copied, so the clone starts with no parent.
        ret.CopyGraphicInfo(this);
        ret.m_ShowBracket = m_ShowBracket;
        ret.m_CardType = m_CardType;
        ret.m_ShowCard = m_ShowCard;
        ret.m_InputCardBlocked = m_InputCardBlocked;
        MthLevelInst.m_LTxtToKill.Add(ret);
        return ret;
    }

    public virtual MthCardBase CloneFromCardDrag() {
        return Clone();
    }

    public virtual MthCardBase CloneToCardDrag() {
        return Clone();
    }

    //de meeb to this.
    public void CopyPosInfo(MthCardBase _MEEB) {
        // Rect and Vector2 are structs, so these are value copies, not shared references.
        m_WG2 = _MEEB.m_WG2;
        m_WL2 = _MEEB.m_WL2;
        m_ZL2 = _MEEB.m_ZL2;
        m_ZG2 = _MEEB.m_ZG2;
        m_OrigineSize = _MEEB.m_OrigineSize;
    }

    //de meeb to this.
    public void CopyGraphicInfo(MthCardBase _MEEB) {
        m_Tex = _MEEB.m_Tex;
        m_IsRecto = _MEEB.m_IsRecto;
        m_DecalCardX = _MEEB.m_DecalCardX;
        m_DecalCardY = _MEEB.m_DecalCardY;
        m_CardType = _MEEB.m_CardType;
        CopyPosInfo(_MEEB);
        m_CanSimplify = _MEEB.m_CanSimplify;
    }

    public virtual void SetPhantom(bool _b) {
        m_IsPhantom = _b;
    }

    public virtual void SetAlpha(float _a) {
        m_Color.a = _a;
    }

    public virtual void ShowCard(bool _b) {
        m_ShowCard = _b;
    }

    public virtual void ReloadTex() {
    }

    /*
     * Calcul le zoom d'une carte en fonction des paramètres du board.
     * */
    public virtual void ComputeZoomGlobal(Vector2 _zoom) {
    }

    /*compute global where & zoom in viseur context*/
    public virtual void ComputeZoomAndWhereGlobal(Vector2 _where, Vector2 _zoom) {
        // The base version ignores both arguments and uses the local rect as the global one.
        m_WG2 = m_WL2;
    }

    /*
     * Ajout du lien papa dans les cartes.
     * */
    public virtual void ComputeParenthood(MthCardBase _parent) {
        m_Parent = _parent;
    }

    //Find a parent at a specific level, 0 is this, -1 is the topmost (recursif function)
    public virtual MthCardBase GetParent(int _NumberOfLevel) {
        // A root card returns itself whatever the level. A positive level counts down by one per
        // step; a negative level never reaches 0, so it climbs to the root. Example: level 2 from
        // A (child of B, child of C) goes A(2), B(1), C(0) and returns C.
        if (m_Parent == null) {
            return this;
        }
        else if (_NumberOfLevel == 0) {
            return this;
        }
        else if (_NumberOfLevel > 0) {
            _NumberOfLevel--;
        }
        return m_Parent.GetParent(_NumberOfLevel);
    }

    public virtual MthCardBase GetParent(System.Type _Type) {
        // Only ancestors are checked, never this card. Returns the nearest ancestor whose type
        // matches through TypeEqualsUtil, or null if none does.
        if (m_Parent == null) {
            return null;
        }
        else if (TypeEqualsUtil.Equals(m_Parent.GetType(), _Type)) {
            return m_Parent;
        }
        return m_Parent.GetParent(_Type);
    }

    /// <summary>
    /// Adds one per card up the chain, so a root card alone gives 1.
    /// </summary>
    private int CountLevel_LL(ref int _res) {
        _res += 1;
        if (m_Parent == null) {
            return _res;
        }
        return m_Parent.CountLevel_LL(ref _res);
    }

    public virtual int CountLevel() {
        int res = 0;
        return CountLevel_LL(ref res);
    }

    public virtual bool IsAGroup() {
        return false;
    }

    public virtual void RemoveChild(MthCardBase _Card) {
    }

    //replace child
    public virtual void ReplaceChild(MthCardBase _OldOne, MthCardBase _NewOne) {
    }

    public virtual Vector2 GetGlobalPos() {
        return new Vector2(m_WG2.x, m_WG2.y);
    }

    public virtual Vector2 GetGlobalSize() {
        return new Vector2(m_WG2.width, m_WG2.height);
    }

    public virtual float GetLocalWidth() {
        // Width without the card offset, scaled by the local zoom.
        return (m_WL2.width - m_DecalCardX) * m_ZL2.x;
    }

    public virtual float GetLocalHeight() {
        return (m_WL2.height - m_DecalCardY) * m_ZL2.y;
    }

    public virtual Rect GetVisibleCardRect() {
        // The base visible area is the whole global rect.
        Rect ret = m_WG2;
        return ret;
    }

    public void MoveToCoordinates(Vector2 _Pos) {
        // Centers the card on _Pos using its global size but writes only local x and y. The move
        // appears in m_WG2 after the next ComputeGlobal. Example: size 100x140 at (300,200) gives
        // a local position of (250,130).
        Rect rect = GetVisibleCardRect();
        m_WL2.x = _Pos.x - rect.width / 2;
        m_WL2.y = _Pos.y - rect.height / 2;
    }

    //find a card at a specific position
    public virtual MthCardBase FindCardAtPos(Vector2 _Where, float _Zoom) {
        Rect vcr = GetVisibleCardRect();
        // Scales the hit rect around its own center. Example: x 0, width 100, zoom 0.5 gives x 25,
        // width 50.
        if (_Zoom != 1) {
            float width = vcr.width * _Zoom;
            vcr.x = vcr.x + vcr.width / 2 - (width / 2);
            vcr.width = width;
            float height = vcr.height * _Zoom;
            vcr.y = vcr.y + vcr.height / 2 - (height / 2);
            vcr.height = height;
        }
        if (vcr.Contains(_Where)) {
            return this;
        }
        return null;
    }

    /// <summary>
    /// The distance is the larger of the horizontal and vertical gaps to the rect, and 0 when the
    /// point is inside. The caller threads _DistMin through several cards; a card at a distance
    /// equal to or below it becomes the new nearest card.
    /// </summary>
    public virtual MthCardBase FindNearestCardAtPos(ref float _DistMin, Vector2 _Where) {
        Rect rect = GetVisibleCardRect();
        //find horizontal dist
        float DisH = 0;
        if (_Where.x < rect.x) {
            DisH = rect.x - (_Where.x);
        }
        if (_Where.x > rect.x + rect.width) {
            DisH = (_Where.x) - (rect.x + rect.width);
        }
        //find vertical dist
        float DisV = 0;
        if (_Where.y < rect.y) {
            DisV = rect.y - (_Where.y);
        }
        if (_Where.y > rect.y + rect.height) {
            DisV = (_Where.y) - (rect.y + rect.height);
        }
        // Example: a point 10 left of and 30 above the rect gives 30.
        float dist = Mathf.Max(DisH, DisV);
        if (dist > _DistMin) {
            return null;
        }
        _DistMin = dist;
        return this;
    }

    public virtual void Turn() {
        m_IsRecto = !m_IsRecto;
    }

    public virtual bool IsIdentic(MthCardBase _src) {
        return false;
    }

    public virtual bool IsIdentic_Undo(MthCardBase _src) {
        return false;
    }

    public virtual bool IsSameValue(MthCardBase _src) {
        return false;
    }

    public virtual bool IsOppositeValue(MthCardBase _src) {
        return false;
    }

    public virtual ComparedAbsoluteValue CompareAbsoluteValue(MthCardBase _src) {
        return ComparedAbsoluteValue.DifferentValue;
    }

    public virtual void SimplifyIdenticNumbersInAdd() {
    }

    public virtual void SimplifyIdenticNumbersInMult() {
    }

    public virtual void ComputeNumbers() {
    }

    public virtual void AddRemoveZero() {
    }

    /// <summary>
    /// The base card is returned unchanged; Invert below behaves the same way.
    /// </summary>
    public virtual MthCardBase Negate() {
        return this;
    }

    public virtual void MultRemoveOne() {
    }

    public virtual MthCardBase Invert() {
        return this;
    }

    ///ajoute des valeurs dans la liste des cartes.
    public virtual void FindNumbers(ref List<float> _LNum) {
    }

    public virtual void CheckBrackets() {
    }

    public virtual int CountElt() {
        return 0;
    }

    public virtual void CountCard(ref int _NbFound, MthCardEltStr mces, bool _LookInCardCpxValue = false) {
    }

    public virtual void CountCard(List<MthCardBase> _LMcb, MthCardEltStr mces, bool _LookInCardCpxValue = false) {
    }

    /// <summary>
    /// With no children at this level, only the card itself can be collected.
    /// </summary>
    public virtual void CountCardWithBracket(List<MthCardBase> _LMcb) {
        if (m_ShowBracket) {
            _LMcb.Add(this);
        }
    }

    public virtual void CountCardWithBubbleBracket(List<MthCardBase> _LMcb) {
        if (MthLevelFunc.IsCardBubbleBracket(this)) {
            _LMcb.Add(this);
        }
    }

    public override string ToString() {
        // The type name ({7}) is printed first, and the snap flags print selected before possible.
        return string.Format(
            "{7}: WG: {0} WL {1} recto:{2} show: {3} phantom: {4} snap: {6}/{5} ZG:{8} ZL:{9}" ,
            m_WG2, m_WL2, m_IsRecto, m_ShowCard, m_IsPhantom, m_IsSnapPossible, m_IsSnapSelected, this.GetType().Name, m_ZG2, m_ZL2);
    }

    public static void CopyList(ref List<MthCardBase> _Ldst, List<MthCardBase> _Lsrc) {
        // The destination is emptied first, then refilled with the same card references.
        _Ldst.Clear();
        foreach (MthCardBase MEEB in _Lsrc) {
            _Ldst.Add(MEEB);
        }
    }

    public virtual Vector2 ComputeLocal() {
        Vector2 ret = Vector2.zero;
        return ret;
    }

    public virtual void ComputeGlobal(Vector2 _Zoom, Vector2 _Pos) {
        // Example: local (10,20,100,140) at local zoom 0.5, with parent zoom 2 and parent position
        // (100,50), gives global zoom 1 and a global rect of (120,90,100,140). Position uses only
        // the parent zoom, while size uses the combined zoom.
        m_ZG2.x = m_ZL2.x * _Zoom.x;
        m_ZG2.y = m_ZL2.y * _Zoom.y;
        m_WG2.x = (m_WL2.x * _Zoom.x) + _Pos.x;
        m_WG2.y = (m_WL2.y * _Zoom.y) + _Pos.y;
        m_WG2.width = m_WL2.width * m_ZG2.x;
        m_WG2.height = m_WL2.height * m_ZG2.y;
    }

    public virtual bool IsMoving() {
        // Only an ActionCardZoom queued for this card in the current scene counts as moving; other
        // action types are ignored.
        List<ActionCardBase> laction = ScPlayBase.m_CurrentScene.m_ActionMgr.GetLActionCBFromCard(this);
        foreach (ActionCardBase action in laction) {
            if (action is ActionCardZoom) {
                return true;
            }
        }
        return false;
    }

    public virtual MthLevelPto.StringPos ToStrPos() {
        MthLevelPto.StringPos ret = new MthLevelPto.StringPos();
        ret.m_Meeb = this;
        // The sign comes from the recto side, the text from PrintAsJSON (empty in the base), and
        // the position from the global top-left corner.
        ret.m_IsPositiv = m_IsRecto;
        ret.m_Txt = PrintAsJSON();
        ret.m_Pos = new Vector2(m_WG2.x, m_WG2.y);
        return ret;
    }

    public virtual string PrintAsJSON() {
        string res = string.Empty;
        return res;
    }

    public MthCardBase GetBoardParent() {
        MthCardBase ret = this;
        while (ret.CountLevel() > m_BoardLevel) {
            ret = ret.m_Parent;
        }
        return ret;
    }

    /// <summary>
    /// The card counts as a denominator when its entry in its parent group is not positive. Cards
    /// listed in m_LCardInde always return false. Otherwise the group ancestors below the board
    /// parent are checked, and any ancestor that is a denominator makes this card one too.
    /// </summary>
    public bool IsDeno() {
        bool DenoFound = false;
        if (m_Parent != null && m_Parent is MthCardGroupBase) {
            MthCardGroupBase parent = (MthCardGroupBase)m_Parent;
            if (parent == null) {
                return false;
            }
            foreach (MthCardGroupBase.EqtGroupElt ges in parent.m_LEqtGroupElt) {
                // The loop keeps going after a match; any negative entry holding this card is
                // enough.
                if (ges.m_Value == this && !ges.m_Positiv) {
                    DenoFound = true;
                }
            }
            if (MthLevelInst.m_Instance != null) {
                if (MthLevelInst.m_Instance.m_LCardInde != null) {
                    // This check runs after the entry scan, so it overrides an entry already
                    // found.
                    if (MthLevelInst.m_Instance.m_LCardInde.Contains(this)) {
                        return false;
                    }
                }
            }
            if (!DenoFound && GetBoardParent() is MthCardGroupBase) {
                MthCardGroupBase boardParent = (MthCardGroupBase)GetBoardParent();
                parent = (MthCardGroupBase)m_Parent;
                while (parent != boardParent && parent != null) {
                    if (parent.IsDeno()) {
                        return true;
                    }
                    parent = (MthCardGroupBase)parent.m_Parent;
                }
            }
        }
        return DenoFound;
    }

    public virtual bool IsCompletelyNegativ() {
        return m_IsRecto == false;
    }

    /// <summary>
    /// Returns the position of this card among the parent group's entries, matched by reference.
    /// Returns -1 when there is no group parent or no matching entry.
    /// </summary>
    public int GetIndexInParent() {
        if (m_Parent != null && m_Parent is MthCardGroupBase) {
            MthCardGroupBase parent = (MthCardGroupBase)m_Parent;
            for (int i = 0; i < parent.m_LEqtGroupElt.Count; i++) {
                if (parent.m_LEqtGroupElt[i].m_Value == this) {
                    return i;
                }
            }
        }
        return -1;
    }

    public virtual void Kill() {
        // Only the texture reference is dropped; the parent link and list registration stay.
        m_Tex = null;
    }
}
