/*
 * Composite expression card that keeps an ordered list of child cards, each paired with a sign
 * flag in an EqtGroupElt, and passes most card operations on to those children. These operations
 * include input blocking, visibility, alpha, drawing, simplification, counting, hit testing and
 * layout. Add and ReplaceChild set the child's m_Parent to this group, and ComputeParenthood
 * re-propagates parent links through the tree. ComputeGlobal must run on a group before its
 * children, because each child is laid out from the group's own m_ZG2 and m_WG2. IsIdentic
 * compares children as an unordered multiset of signed terms.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class MthCardGroupBase : MthCardBase
{
  /// <summary>
  /// Children in list order; each wrapper holds the card and whether it is counted as positive.
  /// </summary>
  public List<EqtGroupElt> m_LEqtGroupElt = new List<EqtGroupElt>();
  public float m_ZoomSignFactor = 1;
  public Color m_SignColor = Color.black;

  public MthCardGroupBase()
  {
    m_DecalCardX = 0;
    m_DecalCardY = 0;
  }

  /// <summary>
  /// The flag is stored on this group and then pushed to every direct child, so nested groups pass
  /// it further down through their own override.
  /// </summary>
  public override void BlockCardInput(bool _value)
  {
    m_InputCardBlocked = _value;
    for (int i = 0; i < m_LEqtGroupElt.Count; i++)
    {
      m_LEqtGroupElt[i].m_Value.BlockCardInput(_value);
    }
  }

  /// <summary>
  /// Appends only direct children, keeps whatever the caller's list already holds, and needs a
  /// non-null list.
  /// </summary>
  public void GetLCardInGroup(ref List<MthCardBase> _LCard)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      _LCard.Add(element.m_Value);
    }
  }

  /// <summary>
  /// Unlike SetAlpha and ShowCard, the base implementation is not called, so only the children
  /// receive the phantom flag.
  /// </summary>
  public override void SetPhantom(bool _b)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.SetPhantom(_b);
    }
  }

  public override void SetAlpha(float _a)
  {
    base.SetAlpha(_a);
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.SetAlpha(_a);
    }
  }

  public override void ShowCard(bool _b)
  {
    base.ShowCard(_b);
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.ShowCard(_b);
    }
  }

  /// <summary>
  /// Only children reload; the group itself reloads nothing here.
  /// </summary>
  public override void ReloadTex()
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.ReloadTex();
    }
  }

  /// <summary>
  /// A hidden group draws none of its children, even children whose own show flag is on; the group
  /// adds no drawing of its own.
  /// </summary>
  public override void DrawCard()
  {
    if (!m_ShowCard) return;

    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.DrawCard();
    }
  }

  /// <summary>
  /// The literal false selects the bool (_OnLeft) overload, so the card is appended at the end as
  /// positive.
  /// </summary>
  public virtual void Add(MthCardBase _Card) { Add(_Card, true, false); }
  /// <summary>
  /// A negative index is ignored silently; an index equal to Count appends, and a larger index
  /// makes List.Insert throw.
  /// </summary>
  public virtual void Add(MthCardBase _Card, bool _Positiv, int index)
  {
    if(index<0) return;

    EqtGroupElt element = new EqtGroupElt(_Positiv, _Card);
    m_LEqtGroupElt.Insert(index, element);
    element.m_Value.m_Parent = this;
  }
  /// <summary>
  /// _OnLeft puts the card first; otherwise it goes last. In both cases the child's parent link is
  /// set after insertion.
  /// </summary>
  public virtual void Add(MthCardBase _Card, bool _Positiv, bool _OnLeft = false)
  {
    EqtGroupElt element = new EqtGroupElt(_Positiv, _Card);
    if (_OnLeft)
    {
      m_LEqtGroupElt.Insert(0, element);
    }
    else
    {
      m_LEqtGroupElt.Add(element);
    }
    element.m_Value.m_Parent = this;
  }
  
  /// <summary>
  /// Only the wrappers are dropped; the children's m_Parent is not reset and Kill is not called.
  /// </summary>
  public virtual void Clear() { m_LEqtGroupElt.Clear(); }
  public virtual int Count() { return m_LEqtGroupElt.Count; }
  /// <summary>
  /// Get and IsPositiv throw on an out-of-range index.
  /// </summary>
  public virtual MthCardBase Get(int _which) { return m_LEqtGroupElt[_which].m_Value; }

  public virtual bool IsPositiv(int _which) { return m_LEqtGroupElt[_which].m_Positiv; }
  /// <summary>
  /// Matches by reference among direct children only; an IsIdentic-equal copy is not found.
  /// </summary>
  public virtual bool CardIsInGroup(MthCardBase _Card)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Value == _Card) return true;
    }
    return false;
  }

  /// <summary>
  /// Returns the first matching index, or -1 when the card is not a direct child.
  /// </summary>
  public virtual int FindPositionOfCardInGroup(MthCardBase _Card)
  {
    for (int i = 0; i < m_LEqtGroupElt.Count;i++ )
    {
      if (m_LEqtGroupElt[i].m_Value == _Card) return i;
    }
    return  -1;
  }

  /// <summary>
  /// True if any occurrence of the card, compared by reference, carries the positive flag.
  /// </summary>
  public virtual bool CardIsPositiv(MthCardBase _Card)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if ((element.m_Value == _Card) && element.m_Positiv) return true;
    }
    return false;
  }

  public virtual int CountPositiv()
  {
    int rslt = 0;
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Positiv) rslt++;
    }
    return rslt;
  }
  /// <summary>
  /// With 5 children of which 3 are positive, this returns 5 - 3 = 2.
  /// </summary>
  public virtual int CountNegativ() { return Count() - CountPositiv(); }

  /// <summary>
  /// Scans the whole list and keeps overwriting, so it returns the last negative child in list
  /// order, or null if there is none.
  /// </summary>
  public virtual MthCardBase GetLastNegativ()
  {
    MthCardBase rslt = null;
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (!element.m_Positiv) rslt = element.m_Value;
    }
    return rslt;
  }
  public virtual MthCardBase GetLastPositiv()
  {
    MthCardBase rslt = null;
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Positiv) rslt = element.m_Value;
    }
    return rslt;
  }

  //===============================================================================
  //
  // MODIF LOC
  //
  //===============================================================================

  public override MthCardBase Clone()
  {
    // Always builds a plain MthCardGroupBase, so a subclass that must keep its own type overrides
    // this. Children are deep-copied through EqtGroupElt.Clone.
    MthCardGroupBase rslt = new MthCardGroupBase();
    rslt.CopyGraphicInfo(this);
    
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      rslt.m_LEqtGroupElt.Add(element.Clone());
    }

    return rslt;
  }

  public override void ComputeParenthood(MthCardBase _parent)
  {
    // Each child is handed this group as its parent, so the whole subtree is re-linked
    // recursively.
    base.ComputeParenthood(_parent);
    
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.ComputeParenthood(this);
    }
  }

  public override bool IsAGroup()
  {
    return true;
  }

  /// <summary>
  /// Removes the first reference match. The break is required, because continuing a foreach after
  /// List.Remove throws InvalidOperationException. The removed card's m_Parent is left as it was.
  /// </summary>
  public override void RemoveChild(MthCardBase _Card)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Value == _Card)
      {
        m_LEqtGroupElt.Remove(element);
        break;
      }
    }
  }
  /// <summary>
  /// The new card takes the old one's slot and sign, so order and sign are kept; the old card's
  /// parent link is not touched.
  /// </summary>
  public override void ReplaceChild(MthCardBase _OldOne, MthCardBase _NewOne)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Value == _OldOne)
      {
        element.m_Value = _NewOne;
        _NewOne.m_Parent = this;
        break;
      }
    }
  }

  /// <summary>
  /// Greedy order-independent matching: each source element claims the first unclaimed element of
  /// this group with the same sign and an identical value, and lb marks claimed slots. Example:
  /// [+a,+b] against src [+b,+a] is true, while src [+a,+a] is false, because the second +a cannot
  /// reuse slot 0. The types must match exactly.
  /// </summary>
  public override bool IsIdentic(MthCardBase _src)
  {
    if (_src == null) return false;
    if (!TypeEqualsUtil.Equals(_src.GetType(), GetType())) return false;
    MthCardGroupBase src = (MthCardGroupBase)_src;
    if (src.m_LEqtGroupElt.Count != m_LEqtGroupElt.Count) return false;
    
    List<bool> lb = new List<bool>();
    for (int i = 0; i < m_LEqtGroupElt.Count; i++) lb.Add(false);

    foreach (EqtGroupElt elementSrc in src.m_LEqtGroupElt)
    {
      bool b = false;
      for (int i = 0; i < m_LEqtGroupElt.Count;i++)
      {
        if (!lb[i])
        {
          EqtGroupElt elementDst = m_LEqtGroupElt[i];
          if (elementSrc.m_Positiv == elementDst.m_Positiv)
          {
            if (elementSrc.m_Value.IsIdentic(elementDst.m_Value))
            {
              lb[i] = true;
              b = true;
              break;
            }
          }
        }
      }
      if (!b) return false;
    }
    return true;
  }

  /// <summary>
  /// Same matching as IsIdentic, but each child pair is compared through IsIdentic_Undo.
  /// </summary>
  public override bool IsIdentic_Undo(MthCardBase _src)
  {
    if (_src == null) return false;
    if (!TypeEqualsUtil.Equals(_src.GetType(), GetType())) return false;
    MthCardGroupBase src = (MthCardGroupBase)_src;
    if (src.m_LEqtGroupElt.Count != m_LEqtGroupElt.Count) return false;

    List<bool> lb = new List<bool>();
    for (int i = 0; i < m_LEqtGroupElt.Count; i++) lb.Add(false);

    foreach (EqtGroupElt elementSrc in src.m_LEqtGroupElt)
    {
      bool b = false;
      for (int i = 0; i < m_LEqtGroupElt.Count; i++)
      {
        if (!lb[i])
        {
          EqtGroupElt elementDst = m_LEqtGroupElt[i];
          if (elementSrc.m_Positiv == elementDst.m_Positiv)
          {
            if (elementSrc.m_Value.IsIdentic_Undo(elementDst.m_Value))
            {
              lb[i] = true;
              b = true;
              break;
            }
          }
        }
      }
      if (!b) return false;
    }
    return true;
  }

  /// <summary>
  /// Every child is asked. The last child that returns a hit wins, so later children take
  /// precedence, and this override never returns the group itself.
  /// </summary>
  public override MthCardBase FindCardAtPos(Vector2 _Where, float _Zoom)
  {
    MthCardBase rslt = null;
    MthCardBase rslt2;

    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      rslt2 = element.m_Value.FindCardAtPos(_Where, _Zoom);
      if (rslt2 != null) rslt = rslt2;
    }
    if (rslt != null) return rslt;

    return null;
  }

  public override MthCardBase FindNearestCardAtPos(ref float _DistMin, Vector2 _Where)
  {

    // Children are searched only when the base check picks this group. They share _DistMin by
    // reference, so each one is compared against the best distance found so far, and the last
    // non-null child result replaces the group.
    MthCardBase rslt = base.FindNearestCardAtPos(ref _DistMin, _Where);
    if (rslt == this)
    {
      MthCardBase rslt2;
      foreach (EqtGroupElt element in m_LEqtGroupElt)
      {
        rslt2 = element.m_Value.FindNearestCardAtPos(ref _DistMin, _Where);
        if (rslt2 != null) rslt = rslt2;
      }
    }
    return rslt;
  }

  /// <summary>
  /// One rect per direct child, not recursive.
  /// </summary>
  public List<Rect> GetLRectVisible()
  {
    List<Rect> rslt = new List<Rect>();

    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      rslt.Add(element.m_Value.GetVisibleCardRect());
    }
    return rslt;
  }

  /// <summary>
  /// Depth-first: a nested group's descendants are added before that group's own m_WG2.
  /// </summary>
  public void GetLRectVisible2(ref List<Rect> _LRect)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Value.IsAGroup())
      {
        ((MthCardGroupBase)element.m_Value).GetLRectVisible2(ref _LRect);
      }
      _LRect.Add(element.m_Value.m_WG2);
    }
  }

  /// <summary>
  /// Counts children whose sign equals the argument, so passing false gives the same value as
  /// CountNegativ.
  /// </summary>
  private int CountPositiv(bool _IsPositiv)
  {
    int rslt = 0;
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Positiv == _IsPositiv) rslt++;
    }
    return rslt;
  }

  public override void AddRemoveZero()
  {
    // When m_CanSimplify is false, the whole subtree under this group is left unchanged.
    // MultRemoveOne below has no such guard.
    if (!m_CanSimplify) return;
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.AddRemoveZero();
    }

  }

  public override void MultRemoveOne()
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.MultRemoveOne();
    }
  }


  /// <summary>
  /// Default single-step hooks report that nothing changed. An override performs one simplification
  /// and returns true while there is more to do.
  /// </summary>
  public virtual bool SimplifyOneIdenticNumberInAdd() {
    return false;
  }

  public virtual bool SimplifyOneIdenticNumberInMult()
  {
    return false;
  }

  /// <summary>
  /// Children are simplified first (bottom-up), then this group repeats single steps until the hook
  /// returns false. An override that never returns false would keep this loop running forever.
  /// </summary>
  public override void SimplifyIdenticNumbersInAdd()
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.SimplifyIdenticNumbersInAdd();
    }
    while (SimplifyOneIdenticNumberInAdd()) { }
  }

  public override void SimplifyIdenticNumbersInMult()
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.SimplifyIdenticNumbersInMult();
    }
    while (SimplifyOneIdenticNumberInMult()) { }
  }

  public override void CheckBrackets()
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.CheckBrackets();
    }
  }

  /// <summary>
  /// Stops at the first moving child; an empty group is never moving.
  /// </summary>
  public override bool IsMoving()
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Value.IsMoving()) return true;
    }
    return false;
  }

  /// <summary>
  /// The group contributes nothing for itself, so an empty group counts 0.
  /// </summary>
  public override int CountElt()
  {
    int rslt = 0;
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      rslt += element.m_Value.CountElt();
    }
    return rslt;
  }

  public override void CountCard(ref int _NbFound, MthCardEltStr _mces, bool _LookInCardCpxValue = false)
  {
    for (int i = 0; i < m_LEqtGroupElt.Count; i++)
    {
      m_LEqtGroupElt[i].m_Value.CountCard(ref _NbFound, _mces, _LookInCardCpxValue);
    }
  }
  public override void CountCard(List<MthCardBase> _LMcb, MthCardEltStr _mces, bool _LookInCardCpxValue = false)
  {
    for (int i = 0; i < m_LEqtGroupElt.Count; i++)
    {
      m_LEqtGroupElt[i].m_Value.CountCard(_LMcb, _mces, _LookInCardCpxValue);
    }
  }

  public override void CountCardWithBracket(List<MthCardBase> _LMcb)
  {
    // Pre-order: this group goes in before its descendants when its bracket is shown.
    if (m_ShowBracket) _LMcb.Add(this);
    for (int i = 0; i < m_LEqtGroupElt.Count; i++) m_LEqtGroupElt[i].m_Value.CountCardWithBracket(_LMcb);
  }

  public override void CountCardWithBubbleBracket(List<MthCardBase> _LMcb)
  {
    // Same pre-order collection, keyed on MthLevelFunc.IsCardBubbleBracket instead of
    // m_ShowBracket.
    if (MthLevelFunc.IsCardBubbleBracket(this)) _LMcb.Add(this);
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      element.m_Value.CountCardWithBubbleBracket(_LMcb);
    }
  }

  /// <summary>
  /// A nested group is searched and is also counted itself if its type matches. Matching is exact
  /// type equality, so subclasses of _Type are not counted.
  /// </summary>
  public void CountCard(ref int _NbFound, System.Type _Type)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Value.IsAGroup())
      {
        ((MthCardGroupBase)element.m_Value).CountCard(ref _NbFound, _Type);
      }
      if (TypeEqualsUtil.Equals(element.m_Value.GetType(), _Type))
      {
        _NbFound++;
      }
    }
  }

  public virtual void GetLNumCard(ref List<MthCardBase> _List)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      // The test reads the child's m_Parent rather than this group, so the result depends on
      // parent links kept in sync by Add, ReplaceChild or ComputeParenthood. Only direct children
      // are examined.
      if ((element.m_Value is MthCardEltNum) && (element.m_Value.m_Parent is MthCardGroupAdd))
      {
        _List.Add(element.m_Value);
      }
    }
  }

  public virtual void GetLNumOrStrCard(ref List<MthCardBase> _List)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      // As with GetLNumCard, only direct children are examined, and only those whose parent link
      // is an additive group are kept.
      if (element.m_Value is MthCardEltStr || IsSubclassUtil.IsSubclassOf(element.m_Value.GetType(), typeof(MthCardEltStr)))
      {
        if (element.m_Value.m_Parent is MthCardGroupAdd)
        {
          _List.Add(element.m_Value);
        }
      }
    }
  }

  /// <summary>
  /// Pre-order: an additive group is added, and then its own descendants are searched; other groups
  /// are only searched through.
  /// </summary>
  public virtual void GetLGpAddRecursiv(ref List<MthCardGroupAdd> _LGpAdd)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Value is MthCardGroupAdd)
      {
        _LGpAdd.Add((MthCardGroupAdd)element.m_Value);
        ((MthCardGroupBase)element.m_Value).GetLGpAddRecursiv(ref _LGpAdd);
      }
      else if (element.m_Value.IsAGroup())
      {
        ((MthCardGroupBase)element.m_Value).GetLGpAddRecursiv(ref _LGpAdd);
      }
    }
  }

  /// <summary>
  /// Same walk as GetLGpAddRecursiv, collecting multiplicative groups instead.
  /// </summary>
  public virtual void GetLGpMultRecursiv(ref List<MthCardGroupMult> _LGpMult)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Value is MthCardGroupMult)
      {
        _LGpMult.Add((MthCardGroupMult)element.m_Value);
        ((MthCardGroupBase)element.m_Value).GetLGpMultRecursiv(ref _LGpMult);
      }
      else if (element.m_Value.IsAGroup())
      {
        ((MthCardGroupBase)element.m_Value).GetLGpMultRecursiv(ref _LGpMult);
      }
    }
  }

  /// <summary>
  /// Not fully recursive: it descends only through additive children, so multiplicative groups
  /// nested inside a multiplicative group are not collected.
  /// </summary>
  public virtual void GetLGpMult(ref List<MthCardGroupMult> _LGpMult)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Value is MthCardGroupMult)
      {
        _LGpMult.Add((MthCardGroupMult)element.m_Value);
      }
      else if (element.m_Value is MthCardGroupAdd)
      {
        ((MthCardGroupAdd)element.m_Value).GetLGpMult(ref _LGpMult);
      }
    }
  }
  /// <summary>
  /// Only direct additive children whose m_CanSimplify is false are collected.
  /// </summary>
  public virtual void GetLGpBracket(ref List<MthCardGroupAdd> _List)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Value is MthCardGroupAdd)
      {
        MthCardGroupAdd gp = (MthCardGroupAdd)element.m_Value;
        if (!gp.m_CanSimplify)
        {
          _List.Add(gp);
        }
      }
    }
  }

  /// <summary>
  /// Empty hooks here; the group is left unchanged.
  /// </summary>
  public virtual void ApplyDiv(MthCardBase _Card)
  { }

  public virtual void ApplyMult(MthCardBase _Card)
  { }


  public override void ComputeGlobal(Vector2 _Zoom, Vector2 _Pos)
  {
    // The base call must come first, because it yields the m_ZG2 and m_WG2 that every child is
    // then placed from.
    base.ComputeGlobal(_Zoom, _Pos);
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {

      element.m_Value.ComputeGlobal(m_ZG2, new Vector2(m_WG2.x, m_WG2.y));
    }
  }

  /// <summary>
  /// Collects leaves only; group nodes themselves are never added.
  /// </summary>
  public void GetAllChildRecus(ref List<MthCardBase> _ListMcb)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      if (element.m_Value.IsAGroup()) ((MthCardGroupBase)element.m_Value).GetAllChildRecus(ref _ListMcb);
      else _ListMcb.Add(element.m_Value);
    }
  }
  
  /// <summary>
  /// Base text followed by each wrapper's text, separated by spaces.
  /// </summary>
  public override string ToString()
  {
    StringBuilder sb = new StringBuilder();
    sb.Append(base.ToString());
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      sb.Append(" ").Append(element);
    }
    return sb.ToString();
  }

  /// <summary>
  /// Default answer for groups; subclasses can report otherwise.
  /// </summary>
  public virtual bool ContainDeno() { return false; }

  /// <summary>
  /// Reference check on direct children, equivalent to CardIsInGroup.
  /// </summary>
  public bool ContainCard(MthCardBase _card)
  {
    for (int i = 0; i < m_LEqtGroupElt.Count; i++)
    {
      if (_card == m_LEqtGroupElt[i].m_Value) return true;
    }
    return false;
  }

  /// <summary>
  /// Depth-first; it returns as soon as the card is found at any depth.
  /// </summary>
  public bool ContainCardRecurs(MthCardBase _card)
  {
    // search in current group
    for (int i = 0; i < m_LEqtGroupElt.Count; i++)
    {
      if (_card == m_LEqtGroupElt[i].m_Value) return true;
      if (m_LEqtGroupElt[i].m_Value.IsAGroup() && ((MthCardGroupBase)m_LEqtGroupElt[i].m_Value).ContainCardRecurs(_card) ) return true;
    }

    return false;
  }
    
  /// <summary>
  /// At this level it only recurses into nested groups, and leaf cards are skipped.
  /// </summary>
  protected virtual void FreezeBubbleAnimRecursive(bool _DoFreeze)
  {
    foreach (EqtGroupElt element in m_LEqtGroupElt)
    {
      MthCardGroupBase cards = element.m_Value as MthCardGroupBase;
      if (cards != null) cards.FreezeBubbleAnimRecursive(_DoFreeze);
    }
  }

  /// <summary>
  /// Children are killed and their slots set to null, but the wrappers stay in the list, so Count
  /// is unchanged. The group then releases its own texture reference.
  /// </summary>
  public override void Kill()
  {
    for (int i = 0; i < m_LEqtGroupElt.Count; i++)
    {
      if (m_LEqtGroupElt[i].m_Value != null)
      {
        m_LEqtGroupElt[i].m_Value.Kill();
        m_LEqtGroupElt[i].m_Value = null;
      }
    }
    m_Tex = null;
  }

  /// <summary>
  /// Pairs a child card with its sign within the group.
  /// </summary>
  public class EqtGroupElt
  {
    public bool m_Positiv;
    public MthCardBase m_Value;

    //constructors
    public EqtGroupElt() { m_Positiv = true; m_Value = null; }
    /// <summary>
    /// The flag is stored as m_Positiv and the card as m_Value, with no null check.
    /// </summary>
    public EqtGroupElt(bool b, MthCardBase mgb) { m_Positiv = b; m_Value = mgb; }

    //methods
    //--- duplicate the element
    public EqtGroupElt Clone() {
      // Deep copy: the sign is copied and the card is cloned, so m_Value must not be null (for
      // example after Kill).
      return new EqtGroupElt() 
      { m_Positiv = this.m_Positiv, 
        m_Value = this.m_Value.Clone() 
      };
    }
    /// <summary>
    /// Same as Clone, but the card is copied through CloneToCardDrag.
    /// </summary>
    public EqtGroupElt CloneToCardDrag()
    {
      return new EqtGroupElt()
      {
        m_Positiv = this.m_Positiv,
        m_Value = this.m_Value.CloneToCardDrag()
      };
    }
    /// <summary>
    /// Same as Clone, but the card is copied through CloneFromCardDrag.
    /// </summary>
    public EqtGroupElt CloneFromCardDrag()
    {
      return new EqtGroupElt()
      {
        m_Positiv = this.m_Positiv,
        m_Value = this.m_Value.CloneFromCardDrag()
      };
    }

    /// <summary>
    /// Shows the wrapper type, the sign flag and the card's own text.
    /// </summary>
    public override string ToString()
    {
      return string.Format("{0}: Positiv {1} Value:{2}", GetType(), m_Positiv, m_Value);
    }
  }
}
