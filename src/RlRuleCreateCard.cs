/*
 * Lets the player build a composite card from part of the equation. Each click adds or removes
 * cards in m_LCard. Helper methods fold fully selected groups into one entry and keep
 * m_GroupeParent as the group that encloses the whole selection. A click on the OK rectangle with
 * a valid selection builds an MthCardEltCpx with CreateCardCpx, adds it to the deck unless an
 * equal one exists, and records a clone in the static m_LCardCpx. It then starts an action series
 * that animates creating the card at each matching place on both equation sides, followed by a new
 * move, equation line and deck line. Cancel, or OK with an invalid selection, clears the selection
 * and returns to the normal tool. Start must run first, since it sets m_Inst and the button
 * rectangles.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlRuleCreateCard : RlRuleBase {
    /// <summary>
    /// Set in Start; the static DoCancel goes through it.
    /// </summary>
    public static RlRuleCreateCard m_Inst;
    /// <summary>
    /// The current selection, holding both leaf cards and groups. The helpers below try to keep a
    /// group and its own descendants from being listed together.
    /// </summary>
    public List<MthCardBase> m_LCard = new List<MthCardBase>();
    /// <summary>
    /// The group enclosing the whole selection, as found by GetCommunRoot, or null when nothing is
    /// selected.
    /// </summary>
    MthCardBase m_GroupeParent;
    MthCardEltCpx m_CardCpx;
    Rect m_RectOK;
    Rect m_RectCancel;
    Rect m_RectWindowOKCancel;
    Texture2D m_TexCancel;
    Texture2D m_TexWindowOKCancel;
    
    float m_LastCanExecuteTime;
    public RlRuleCreateCard()
    {
        m_TexCancel = (Texture2D)Resources.Load("Images/Fx/Cross64");
        
    }
    /// <summary>
    /// Clones of every composite created so far. RlRuleAntiCreateCard removes entries from it, and
    /// ClearList empties it.
    /// </summary>
    public static List<MthCardBase> m_LCardCpx = new List<MthCardBase>();

    public static UnityEngine.Texture2D m_CardSelectionTex = null;

    public MthCardEltCpx GetCardCpx()
    {
        return m_CardCpx;
    }

    public  Vector2 GetPosRectOK()
    {
        return new Vector2(m_RectOK.x, m_RectOK.y);
    }
    
    public void Start()
    {
        if (m_CardSelectionTex == null)
        {
            m_CardSelectionTex = (UnityEngine.Texture2D)Resources.Load("Images/Fx/select");
        }
        m_Inst = this;
        m_LCard.Clear();
        m_GroupeParent = null;
        // The cancel rectangle spans the texture's width, starts half that width inside the deck
        // rectangle's left edge, and is centred vertically in it.
        m_RectWindowOKCancel = MthLevelInst.m_Instance.m_Board.m_RectDeck;
       
        m_RectWindowOKCancel.y = MthLevelInst.m_Instance.m_Board.m_RectDeck.y;
        
        m_RectCancel = m_RectWindowOKCancel;
        
        m_RectCancel.width = m_TexCancel.width;
        m_RectCancel.x += m_RectCancel.width / 2.0f;
        m_RectCancel.y += (m_RectCancel.height - m_TexCancel.height) / 2.0f;
        
        m_RectOK = m_RectCancel;
        // This OK position, mirrored from the right edge, is overwritten a few lines below by
        // RlToolCreateCard.m_TexRect, which ExecuteClic also tests.
        m_RectOK.x = m_RectWindowOKCancel.x + m_RectWindowOKCancel.width- m_RectCancel.width * 3.0f / 2.0f;
        // Shifting the cancel rectangle 10000 units up moves it far away from the deck area it was
        // laid out in.
        m_RectCancel.y -= 10000;
        m_RectOK = RlToolCreateCard.m_TexRect;
        m_LastCanExecuteTime = Time.time;
    }
    static public void ClearList()
    {
        m_LCardCpx.Clear();
    }
    
    public bool m_AddToList;
    override public bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        // Equal Time.time means the same frame, so the check passes at most once per frame.
        if (m_LastCanExecuteTime == Time.time)
        {
            return false;
        }
        m_LastCanExecuteTime = Time.time;
        m_AddToList = true;
        // Button hits are accepted before any card test, because _Card can be null there.
        if (m_RectCancel.Contains(_Evt.m_Pos))
            return true;
        if (m_RectOK.Contains(_Evt.m_Pos))
            return true;

        if (_Card as MthCardHole!=null)
        {
            return false;
        }
        
        if (_Card == null)
        {
            return false;
        }
        // Once a selection exists, the card must share its board side and be fewer than 3 levels
        // from the group parent; a difference of 3, for example, is refused.
        if(m_GroupeParent!=null)
        {
            if (_Card.GetBoardParent() != m_GroupeParent.GetBoardParent())
            {
                return false;
            }
            if (Mathf.Abs(_Card.CountLevel() - m_GroupeParent.CountLevel()) >= 3)
            {
                return false;
            }
        }
        
        UpdateSelectedCard();

        m_GroupeParent = GetCommunRoot(m_LCard);   
        m_CardCpx = null;

        if (m_GroupeParent != null)
        {
            if (_Card.GetBoardParent() != m_GroupeParent.GetBoardParent())
            {
                return false;
            }
            List<MthCardBase> LCardGroup = new List<MthCardBase>();
            LCardGroup.AddRange(m_LCard);

            // When the enclosing group is fully selected, any card on that side is accepted so the
            // selection can grow; otherwise the card must lie somewhere inside the group.
            if(AllGpCardInList((MthCardGroupBase)m_GroupeParent)==true)
            {
                return true;
            }
     
            if (((MthCardGroupBase)m_GroupeParent).ContainCardRecurs(_Card))
            {
                return true;
            }

            return false;
        }
        return true;
    }

    /// <summary>
    /// Empty selection gives false, a single group gives true, a single leaf gives false, and two
    /// or more cards give true.
    /// </summary>
    public bool CanValidate()
    {
        bool ret = true;
        if (m_LCard.Count == 0)
        {
            return false;
        }

        if(m_LCard.Count==1 && m_LCard[0].IsAGroup())
        {
            return true;
        }
        if (m_LCard.Count == 1 && (!m_LCard[0].IsAGroup()))
        {
            return false;
        }
        return ret;
    }

    /// <summary>
    /// True when every card sits under a product and the product's CardIsPositiv reports none of
    /// them. The parent is read from the first card only, and an empty list gives false.
    /// </summary>
    public bool IsSpecialCase_AllCardAreBelowAMult(List<MthCardBase> _LCard)
    {
        if (_LCard.Count < 1)
        {
            return false;
        }
        MthCardGroupBase parent = (MthCardGroupBase)_LCard[0].m_Parent;
        if (!(parent is MthCardGroupMult))
        {
            return false;
        }
        for (int i = 0; i < _LCard.Count; i++)
        {
            if (parent.CardIsPositiv(_LCard[i]))
            {
                return false;
            }
        }
        return true;
    }
    static public void DoCancel()
    {
        m_Inst.DoCancel_LL();
    }

    public void DoCancel_LL()
    {
        m_LCard.Clear();
        // Switching back to the normal tool by its type name ends this selection mode.
        RlToolMgr.m_Inst.SetTool(RlToolMgr.m_Inst.m_ToolNormal.GetType().Name);
        GOMusicMgr.PlayClip2D("Sons/SndEff_CreateCard_abort", 1.0f);
        m_GroupeParent = null;
    }

    /// <summary>
    /// A drag that ends is treated exactly like a click.
    /// </summary>
    override public bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        ExecuteClic(_Evt, _Card);
        return false;
    }

    override public void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {

        if(m_RectCancel.Contains(_Evt.m_Pos))
        {
            DoCancel_LL();
            return;
        }
        
        if (RlToolCreateCard.m_TexRect.Contains(_Evt.m_Pos) && !CanValidate())
        {
            DoCancel_LL();
            return;
        }
        if (RlToolCreateCard.m_TexRect.Contains(_Evt.m_Pos) && CanValidate())
        {

            // A lone selected group is swapped for its direct children, because CreateCardCpx
            // takes the first card's parent as the group to copy from.
            if (m_LCard.Count == 1)
            {
                MthCardGroupBase gbase = m_LCard[0] as MthCardGroupBase;
                if(gbase == null )
                {
                    Debug.Log("Error in RlRuleCreateCard");
                    m_GroupeParent = null;
                    return;
                }

                m_LCard.Clear(); 
                
                for (int i = 0; i < gbase.m_LEqtGroupElt.Count; ++i)
                {

                    m_LCard.Add(gbase.m_LEqtGroupElt[i].m_Value);
                }
            }
           
            bool special = IsSpecialCase_AllCardAreBelowAMult(m_LCard);
            // With _DoReplace false the board is left untouched here; the ActionCreateCardCpx
            // actions below do the visible replacement at each match.
            m_CardCpx = RlRuleCreateCard.CreateCardCpx(m_LCard, special, false);

            RlToolMgr.m_Inst.SetTool(RlToolMgr.m_Inst.m_ToolNormal.GetType().Name);
            AddCardCpxInDeck(m_CardCpx);

            m_LCardCpx.Add(m_CardCpx.Clone());

            List<List<MthCardBase>> LCardList = new List<List<MthCardBase>>();
            List<bool> LIsCpx = new List<bool>();

            // Both sides are searched for parts matching the new composite. Each match adds a card
            // list and a flag to LCardList and LIsCpx at the same index.
            MthCardFunc_Cpx.FindCpxCard_recursiv(ref LCardList, ref LIsCpx, MthLevelInst.m_Instance.GetEqtLine().m_LeftSide as MthCardGroupBase, m_CardCpx);
            MthCardFunc_Cpx.FindCpxCard_recursiv(ref LCardList, ref LIsCpx, MthLevelInst.m_Instance.GetEqtLine().m_RightSide as MthCardGroupBase, m_CardCpx);
       
            

            DplMgr.ComputeEqtRect(MthLevelInst.m_Instance.GetEqtLine());
            
            
            ActionBlockInput actionEndCreateCard = new ActionBlockInput("createCard");
            ActionSerie serie = new ActionSerie();
            
            ActionParallel actionParaCreateAllCards = new ActionParallel();
            for(int i=0; i<LCardList.Count; i++)
            {
                // Start times are staggered by 0.3 per match: 0.1, 0.4 and 0.7 for the first
                // three.
                ActionCreateCardCpx actionCreateCard = new ActionCreateCardCpx(LCardList[i], LIsCpx[i],0.1f+i*0.3f);
                actionCreateCard.m_TexBgId = m_CardCpx.m_TexBgId;
                actionParaCreateAllCards.AddAction(actionCreateCard);
            }
            serie.AddAction(actionParaCreateAllCards);
            // The block-input action comes after every creation animation, and only after that
            // does the delegate add the move and new lines.
            serie.AddAction(actionEndCreateCard);

            ActionDelegate delegateNewLine = new ActionDelegate();
            delegateNewLine.StartActionEvent += () =>
            {
                MthLevelInst.AddAMove();
                MthLevelInst.m_Instance.m_EqtLineList.AddNewLine();
                MthLevelInst.m_Instance.m_CardGroupDeck.AddOneLine();
            };
            serie.AddAction(delegateNewLine);

            StartAction(serie);
            
            GOMusicMgr.PlayClip2D("Sons/SndEff_CreateCard_create", 1.0f);
            return;
        }

        if (_Card == null)
        {
            return;
        }
        
        // The first clicked card seeds the group parent with its own parent.
        if(m_LCard.Count==0)
        {
            m_GroupeParent = _Card.m_Parent;
        }
        // CardEventInList can split a selected group that contains the card into its other
        // descendants before RemoveFromList runs.
        if (CardEventInList(_Card))
        {
            RemoveFromList(_Card);
            m_AddToList = false;
            
            
            
        }
        else if (!CardEventInList(_Card))
        {
            // AutoSelecGroup may add an enclosing sum instead of the card itself.
            AutoSelecGroup(_Card);
            m_AddToList = true;
            
            UpdateSelectedCard();
            m_GroupeParent = GetCommunRoot(m_LCard);
            int level = MthCardBase.m_BoardLevel;
            // When the enclosing group becomes fully selected, the parent moves up one level if
            // its own parent is at least at board level.
            if (AllGpCardInList((MthCardGroupBase)m_GroupeParent))
            {
                if ((m_GroupeParent.m_Parent!=null)&&((m_GroupeParent.m_Parent.CountLevel() >= level)))
                {
                    m_GroupeParent = m_GroupeParent.m_Parent;

                }
            }

        }
        // Only a deselection recomputes the selection and parent here and plays the select sound.
        if (!m_AddToList)
        {
            
            UpdateSelectedCard();
            m_GroupeParent = GetCommunRoot(m_LCard);
            GOMusicMgr.PlayClip2D("Sons/SndEff_CreateCard_Select", 1.0f);
        }
        RemoveDoublon();
        // The enclosing group itself is dropped from the selection once other cards are selected
        // with it.
        if (m_GroupeParent != null && m_LCard.Contains(m_GroupeParent) && m_LCard.Count > 1)
        {
                m_LCard.Remove(m_GroupeParent);
        }
    }
    /// <summary>
    /// Chooses what a click adds. It walks up from the card's group until it reaches a sum or a
    /// group directly under the board side. The whole sum is added when none of its descendants is
    /// selected yet and, for a leaf click, the sum has no sum among its direct children. Otherwise
    /// the walked-to group is added if the card is two or more levels below m_GroupeParent, else
    /// the card itself. A card whose group is the board side is added as it is.
    /// </summary>
    private void AutoSelecGroup(MthCardBase _card)
    {
        MthCardGroupBase GpParent;
        if (_card.IsAGroup())
        {
            GpParent = (MthCardGroupBase)_card;
        }
        else
        {
            GpParent = (MthCardGroupBase)_card.m_Parent;
        }
        MthCardGroupBase BoardParent = (MthCardGroupBase)_card.GetBoardParent();
        
        if (GpParent != BoardParent)
        {
            while((!(GpParent as MthCardGroupAdd!=null))&&(GpParent.m_Parent!= BoardParent))
            {
                GpParent = (MthCardGroupBase)GpParent.m_Parent;
            }
            bool mustCalculateGroup = true;
            if (GpParent is MthCardGroupAdd)
            {
                List<MthCardBase> LFils=new List<MthCardBase>();
                GpParent.GetAllChildRecus(ref LFils);
                for(int i=0; i<LFils.Count; i++)
                {
                    if (LCardSelectedContain(LFils[i]))
                    {
                        mustCalculateGroup = false;
                        break;
                    }
                }
                if (!_card.IsAGroup() && mustCalculateGroup)
                {
                    for (int i = 0; i < GpParent.m_LEqtGroupElt.Count; i++)
                    {
                        if (GpParent.m_LEqtGroupElt[i].m_Value is MthCardGroupAdd)
                        {
                            mustCalculateGroup = false;
                        }
                    }
                }
            }
            else
            {
                mustCalculateGroup = false;
            }
            if (mustCalculateGroup)
            {
                m_LCard.Add(GpParent);
            }
            else if(_card.CountLevel()-m_GroupeParent.CountLevel()>=2)
            {
                m_LCard.Add(GpParent);
            }
            else
            {
                m_LCard.Add(_card);
            }
        }
        else
        {
            m_LCard.Add(_card);
        }
        m_GroupeParent = GetCommunRoot(m_LCard);
    }

    /// <summary>
    /// The search starts from the parent of the first card at least one level below board level, or
    /// else from the first selected group. It then climbs until that group contains every selected
    /// leaf. It returns the topmost group reached if the climb runs out of parents, and null when
    /// nothing is selected or no start is found.
    /// </summary>
    public MthCardBase GetCommunRoot(List<MthCardBase> _LCard)
    {
        MthCardGroupBase PGCommun=null;
        if(m_LCard.Count>0)
        {
            for(int i=0; i<m_LCard.Count; i++)
            {
                if (_LCard[i].CountLevel() >= MthCardBase.m_BoardLevel + 1)
                {
                    PGCommun = (MthCardGroupBase)_LCard[i].m_Parent;
                    break;
                }
            }
            if (PGCommun ==null)
            {
                for (int i = 0; i < m_LCard.Count; i++)
                {
                    if (_LCard[i].IsAGroup())
                    {
                        PGCommun = (MthCardGroupBase)_LCard[i];
                        break;
                    }
                }
                
            }
            if (PGCommun != null)
            {
                bool foundAll = false;
                // The loop climbs parent by parent until the group contains every selected leaf,
                // or no parent group remains.
                while(!foundAll)
                {
                    foundAll = true;
                    // Selected groups are expanded to all their descendants, so only the parts the
                    // player actually covered are tested.
                    List<MthCardBase> lfils = new List<MthCardBase>();
                    for(int i=0; i<m_LCard.Count; i++)
                    {
                        if(m_LCard[i].IsAGroup())
                        {
                            List<MthCardBase> lfilstemp = new List<MthCardBase>();
                            ((MthCardGroupBase)m_LCard[i]).GetAllChildRecus(ref lfilstemp);
                            lfils.AddRange(lfilstemp);
                        }
                        else
                        {
                            lfils.Add(m_LCard[i]);
                        }
                    }
                    for (int i = 0; i < lfils.Count; i++)
                    {
                         if(!PGCommun.ContainCardRecurs(lfils[i]))
                        {
                            foundAll=false;
                            break;
                        }
                    }
                    if (!foundAll)
                    {
                        MthCardGroupBase up = PGCommun.m_Parent as MthCardGroupBase;
                        if (up == null)
                        {
                            return PGCommun;
                        }
                        PGCommun = up;
                    }
                }
                return PGCommun;
            }
            
        }
        
        return null;
    }

    /// <summary>
    /// Draws a frame 10% larger than each selected card, using fixed 20-pixel borders on every
    /// side. When the selection is a single sum that is a whole equation side, each term is framed
    /// on its own instead.
    /// </summary>
    public void GUIDraw()
    {
        if (m_LCard.Count == 1 && m_LCard[0] as MthCardGroupAdd!=null)
        {
            if (m_LCard[0] == MthLevelInst.m_Instance.GetEqtLine().m_LeftSide || m_LCard[0] == MthLevelInst.m_Instance.GetEqtLine().m_RightSide)
            {
                for (int i = 0; i < ((MthCardGroupAdd)m_LCard[0]).m_LEqtGroupElt.Count; i++)
                {
                    Rect selection = GeometryUtil.ZoomRect(((MthCardGroupAdd)m_LCard[0]).m_LEqtGroupElt[i].m_Value.m_WG2, 1.1f);
                     
                    Graphics.DrawTexture(GUIUtil.AdaptToScreenR(selection),
                                                   m_CardSelectionTex, 20, 20, 20, 20);
                }
                return;
            }
            
        }
        for (int i=0; i<m_LCard.Count; i++)
        {
            Rect selection = GeometryUtil.ZoomRect(m_LCard[i].m_WG2, 1.1f);

            Graphics.DrawTexture(GUIUtil.AdaptToScreenR(selection),
                                           m_CardSelectionTex, 20, 20, 20, 20);
        }

    }

    /// <summary>
    /// Both button rectangles are reported so clicks on them reach this rule.
    /// </summary>
    public override void GetLEventRect(ref List<Rect> _LR)
    {
        _LR.Add(m_RectOK);
        _LR.Add(m_RectCancel);

    }

    /// <summary>
    /// Builds a composite from sibling cards under _LCard[0].m_Parent, which must be a sum or a
    /// product; any other parent type, or an empty list, returns null. Selected cards are cloned in
    /// the parent's order with their signs kept. A sum that is a whole equation side gets a bracket
    /// and is made non-simplifiable. _InvertMult flips every sign. The composite takes the
    /// rectangles of the card at index idMult, and _DoReplace also edits the board.
    /// </summary>
    static public MthCardEltCpx CreateCardCpx(List<MthCardBase> _LCard, bool _InvertMult, bool _DoReplace)
    {
        int idMult = 0;
        bool useBrakect = false;
        if (_LCard.Count <= 0)
        {
            return null;
        }
        MthCardGroupBase CardGroup = _LCard[0].m_Parent as MthCardGroupBase;
        MthCardGroupBase NewCardGroup = null;
        if (CardGroup is MthCardGroupAdd)
        {
            NewCardGroup = new MthCardGroupAdd();
            NewCardGroup.m_CanSimplify = CardGroup.m_CanSimplify;
            if (CardGroup == MthLevelInst.m_Instance.GetEqtLine().m_LeftSide || CardGroup == MthLevelInst.m_Instance.GetEqtLine().m_RightSide)
            {
                NewCardGroup.m_ShowBracket = true;
                NewCardGroup.m_CanSimplify = false;
                useBrakect = true;
            }
        }
        if (CardGroup is MthCardGroupMult)
        {
            NewCardGroup = new MthCardGroupMult();
        }
        if (NewCardGroup == null)
        {
            Debug.Log("Type non prévu dans CreateCardCpx()");
            return null;
        }
        MthCardGroupBase cardGroup = CardGroup;

        for (int i = 0; i < cardGroup.m_LEqtGroupElt.Count; i++ )
        {
            MthCardBase card = cardGroup.m_LEqtGroupElt[i].m_Value;
            for (int j = 0; j < _LCard.Count; j++)
            {
                if (_LCard[j] == card)
                {
                    NewCardGroup.Add(card.Clone(), cardGroup.m_LEqtGroupElt[i].m_Positiv, false);
                    if (_InvertMult && !cardGroup.m_LEqtGroupElt[i].m_Positiv)
                    {
                        // idMult is the index in _LCard, not in the group. With _LCard [a, b] and
                        // b negative, idMult becomes 1; without _InvertMult it stays 0.
                        idMult = j;   
                    }
                }
            }
        }
        if (useBrakect)
        {
            ((MthCardGroupAdd)NewCardGroup).m_Bracket = new MthCardFunc_Bracket.Bracket((MthCardGroupAdd)NewCardGroup);
            ((MthCardGroupAdd)NewCardGroup).m_Bracket.SetArmoredStyle(false);
            NewCardGroup.m_ShowBracket = true;
            NewCardGroup.m_CanSimplify = false;
        }
		if (_InvertMult)
		{
			for (int i = 0; i < NewCardGroup.m_LEqtGroupElt.Count; i++)
			{
				NewCardGroup.m_LEqtGroupElt[i].m_Positiv = !NewCardGroup.m_LEqtGroupElt[i].m_Positiv;
			}

		}
	    
		// The third constructor argument is the negation of _DoReplace.
		MthCardEltCpx CardCpx = new MthCardEltCpx(NewCardGroup, RlRuleMgr.PreferedCardType, !_DoReplace);
        // Under a board side the composite's local rectangle and depth are set to the card's
        // global ones; deeper down the card's local values are copied.
        if (MthLevelFunc.CardIsLeftOrRightBoard(CardGroup.m_Parent))
        {
			CardCpx.m_WL2 = _LCard[idMult].m_WG2;
			CardCpx.m_ZL2 = _LCard[idMult].m_ZG2;
        }
        else
        {
            CardCpx.m_WL2 = _LCard[idMult].m_WL2;
            CardCpx.m_ZL2 = _LCard[idMult].m_ZL2;
        }
        CardCpx.m_WG2 = _LCard[idMult].m_WG2;
        CardCpx.m_ZG2 = _LCard[idMult].m_ZG2;
        // Inverted products put the composite where the idMult card was, remove the rest, and add
        // a 1 of the preferred type if no positive factor is left. A fully selected group that is
        // not on top of the board is replaced as a whole. Any other case replaces and removes as
        // in the inverted case, without the added 1.
        if (_DoReplace)
        {
            foreach (MthCardBase i in _LCard )
            {
                i.m_WL2 = i.m_WG2;
                i.m_ZL2 = i.m_ZG2;
            }
            
            
            
            
            

            if (_InvertMult)
            {
                CardGroup.ReplaceChild(_LCard[idMult], CardCpx);
                foreach (MthCardBase i in _LCard)
                {
                    CardGroup.RemoveChild(i);
                }
                
                MthCardGroupMult gm = CardGroup as MthCardGroupMult;
                if (gm != null && gm.CountPositiv() == 0)
                {
                    gm.Add(new MthCardEltNum(1, MthLevelInst.m_Instance.m_Pto.GetPreferedCardType()));
                }
            }
            else if (CardGroup.m_LEqtGroupElt.Count == _LCard.Count && !MthLevelFunc.CardIsOnTopOfBoard(_LCard[0]))
            {
                CardGroup.m_Parent.ReplaceChild(CardGroup, CardCpx);
            }
            else
            {
                CardGroup.ReplaceChild(_LCard[idMult], CardCpx);
                foreach (MthCardBase i in _LCard)
                {
                    CardGroup.RemoveChild(i);
                }
            }
            
        }
        return CardCpx;
    }
    /// <summary>
    /// Adds a clone to the deck only when no deck composite compares as anything but
    /// DifferentValue, then recomputes deck positions.
    /// </summary>
    static public void AddCardCpxInDeck(MthCardEltCpx _CardCpx)
    {
        List<MthCardBase> LCardDeck = MthLevelInst.m_Instance.m_CardGroupDeck.GetLCardDeck();

        bool exist = false;
        for (int i = 0; i < LCardDeck.Count; i++)
        {
            if (LCardDeck[i] is MthCardEltCpx && LCardDeck[i].CompareAbsoluteValue(_CardCpx) != MthCardBase.ComparedAbsoluteValue.DifferentValue)
            {
                exist = true;
            }
        }
        if (!exist)
        {
			MthLevelInst.m_Instance.m_CardGroupDeck.Add(_CardCpx.Clone());
            MthLevelInst.m_Instance.CreateDeckPosition();
        }

    }

    private void CreateFinalAction()
    {

    }




    /// <summary>
    /// A sum is valid only when all its descendants are selected. For a product that has
    /// denominator cards: all numerators selected with no denominator gives true, and with some
    /// denominator gives false. The same holds with the roles of numerator and denominator swapped.
    /// Every other case, including a product with no denominator cards, gives true.
    /// </summary>
    bool CanValidateGP(MthCardGroupBase _gp)
    {
        List<MthCardBase> l=new List<MthCardBase>();
        _gp.GetAllChildRecus(ref l);
        if (_gp is MthCardGroupAdd)
        {
            if (!LCardSelectedContainLCard(l))
            {
                return false;
            }
        }
        else if (_gp is MthCardGroupMult)
        {
            List<MthCardBase> notDeno= new List<MthCardBase>();
            List<MthCardBase> deno = new List<MthCardBase>();
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i].IsDeno())
                {
                    deno.Add(l[i]);
                }
                else
                {
                    notDeno.Add(l[i]);
                }
            }
            if (deno.Count == 0)
            {
                if (LCardSelectedContainLCard(l))
                {
                    return true;
                }
            }
            else
            {
                bool missingNotDeno = true;
                bool missingDeno = true;
                for (int i = 0; i < notDeno.Count; i++)
                {
                    if(LCardSelectedContain(notDeno[i]) )
                    {
                        missingNotDeno = false;
                    }
                }
                for (int i = 0; i < deno.Count; i++)
                {
                    if (LCardSelectedContain(deno[i]))
                    {
                        missingDeno = false;
                    }
                }
                if ((LCardSelectedContainLCard(notDeno) &&(missingDeno)))
                {
                    return true;
                }
                if ((LCardSelectedContainLCard(notDeno) && !(missingDeno)))
                {
                    return false;
                }
                if ((LCardSelectedContainLCard(deno) && (missingNotDeno)))
                {
                    return true;
                }
                if ((LCardSelectedContainLCard(deno) && !(missingNotDeno)))
                {
                    return false;
                }
                if (LCardSelectedContainLCard(l))
                {
                    return true;
                }
                
            }
        }
        return true;
    }

    /// <summary>
    /// A card counts as selected when it is listed directly or lies inside a selected group.
    /// </summary>
    public bool LCardSelectedContain(MthCardBase _card)
    {
        if(m_LCard.Contains(_card))
        {
            return true;
        }
        for (int i = 0; i < m_LCard.Count; i++)
        {
            if (m_LCard[i].IsAGroup() && ((MthCardGroupBase)m_LCard[i]).ContainCardRecurs(_card))
            {
                return true;
            }
           
        }
        return false;
    }

    /// <summary>
    /// An empty list gives true.
    /// </summary>
    public bool LCardSelectedContainLCard(List<MthCardBase> _Lcard)
    {
        for(int i=0; i<_Lcard.Count; i++)
        {
            if(!LCardSelectedContain(_Lcard[i]))
            {
                return false;
            }
        }
        return true;
    }



    public bool AllGpCardInList(MthCardGroupBase _gp)
    {
        List<MthCardBase> LGroupCard = new List<MthCardBase>();
        _gp.GetAllChildRecus(ref LGroupCard);
        
        if(LCardSelectedContainLCard(LGroupCard))
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// If the group is fully selected, all its descendant leaves, nested sums and nested products
    /// are removed from the selection and the group is added in their place. Otherwise the same
    /// test recurses into each child group. Null is ignored.
    /// </summary>
    public void UpdateCardSelectionInGP(MthCardGroupBase _gp)
    {
        MthCardGroupBase gp = _gp;
        if(gp!=null)
        {
            if (AllGpCardInList(gp))
            {

                List<MthCardBase> LCardRecurs = new List<MthCardBase>();
                List<MthCardGroupAdd> LGpAddRecurs = new List<MthCardGroupAdd>();
                List<MthCardGroupMult> LGpMultRecurs = new List<MthCardGroupMult>();
                gp.GetAllChildRecus(ref LCardRecurs);
                gp.GetLGpAddRecursiv(ref LGpAddRecurs);
                gp.GetLGpMultRecursiv(ref LGpMultRecurs);
                for(int i=0; i<LGpAddRecurs.Count; i++)
                {
                    LCardRecurs.Add(LGpAddRecurs[i]);
                }
                for (int i = 0; i < LGpMultRecurs.Count; i++)
                {
                    LCardRecurs.Add(LGpMultRecurs[i]);
                }
                RemoveListFromList(LCardRecurs);
                m_LCard.Add(gp);
            }
            else
            {
                for(int i=0; i<gp.m_LEqtGroupElt.Count; i++)
                {
                    if(gp.m_LEqtGroupElt[i].m_Value is MthCardGroupBase)
                    {
                        UpdateCardSelectionInGP((MthCardGroupBase)gp.m_LEqtGroupElt[i].m_Value);
                    }
                }
            }
        }
    }

    public void UpdateSelectedCard()
    {
        // The cast assumes m_GroupeParent is a group or null.
        UpdateCardSelectionInGP((MthCardGroupBase)m_GroupeParent);

        List<MthCardBase> LRM = new List<MthCardBase>();

        // Groups added during this loop are appended and visited too. Removals are collected in
        // LRM and applied afterwards, so the indices stay valid while iterating.
        for (int i = 0; i < m_LCard.Count; i++)
        {
            if (!m_LCard[i].IsAGroup())
            {
                List<MthCardBase> llcard = new List<MthCardBase>();
                MthCardGroupBase gpTemp = (MthCardGroupBase)m_LCard[i].m_Parent;
                gpTemp.GetAllChildRecus(ref llcard);
                if (LCardSelectedContainLCard(llcard))
                {
                    m_LCard.Add(gpTemp);
                    LRM.AddRange(llcard);
                    for (int j = 0; j < gpTemp.m_LEqtGroupElt.Count; j++)
                    {
                        LRM.Add(gpTemp.m_LEqtGroupElt[j].m_Value);
                    }
                }
            }
            else
            {
                List<MthCardBase> LRec = new List<MthCardBase>();
                MthCardGroupBase gp= (MthCardGroupBase)m_LCard[i];
                gp.GetAllChildRecus(ref LRec);
                LRM.AddRange(LRec);
                for (int j = 0; j < gp.m_LEqtGroupElt.Count; j++)
                {
                    LRM.Add(gp.m_LEqtGroupElt[j].m_Value);
                }
            }
        }
        for (int i = 0; i < LRM.Count; i++)
        {
            m_LCard.Remove(LRM[i]);
        }
        RemoveDoublon();
    }
    

    /// <summary>
    /// Keeps one reference of each card; after a removal j goes back to i, so the entries after i
    /// are scanned again.
    /// </summary>
    public void RemoveDoublon()
    {
        for (int i = 0; i < m_LCard.Count; i++)
        {
            for (int j = i + 1; j < m_LCard.Count; j++)
            {
                if (m_LCard[i] == m_LCard[j])
                {
                    m_LCard.Remove(m_LCard[j]);
                    j=i;
                }
            }
        }
    }

    /// <summary>
    /// Besides testing membership, this splits a selected group that contains the card: the group
    /// is removed and every other descendant is added back on its own.
    /// </summary>
    public bool CardEventInList(MthCardBase _Card)
    {
        if (m_LCard.Contains(_Card))
        {
            return true;
        }
            
        for (int i = 0; i < m_LCard.Count; i++)
        {
            if(m_LCard[i] is MthCardGroupBase && ((MthCardGroupBase)m_LCard[i]).ContainCardRecurs(_Card))
            {
                MthCardGroupBase gp=(MthCardGroupBase)m_LCard[i];
                m_LCard.Remove(gp);
                List<MthCardBase> childrens=new List<MthCardBase>();
                gp.GetAllChildRecus(ref childrens);
                for(int j=0; j<childrens.Count; j++)
                {
                    if(childrens[j] != _Card)
                    {
                        m_LCard.Add(childrens[j]);
                    }
                }
                return true;
            }
        }
        return false;
    }

    public void RemoveListFromList(List<MthCardBase> _lcard)
    {
        for(int i=0; i<_lcard.Count; i++)
        {
            RemoveFromList(_lcard[i]);
        }
    }

    /// <summary>
    /// A directly selected card two or more levels below m_GroupeParent removes its parent instead,
    /// since AutoSelecGroup added the parent for such cards. An unlisted deep card removes itself
    /// if it is a group, otherwise its parent and all the parent's descendants. A shallower
    /// unlisted card causes any selected group containing it to have its other descendants added.
    /// </summary>
    public void RemoveFromList(MthCardBase _card)
    {
        if (m_LCard.Contains(_card))
        {
            if (_card.CountLevel()-m_GroupeParent.CountLevel() >= 2)
            {
                m_LCard.Remove(_card.m_Parent);
            }
            else
            {
                m_LCard.Remove(_card);
            }
            
        }
        else
        {
            if (_card.CountLevel() - m_GroupeParent.CountLevel() >= 2)
            {
                if (_card.IsAGroup())
                {
                    m_LCard.Remove(_card);
                }
                else
                {
                    List<MthCardBase> lfils= new List<MthCardBase>();
                    ((MthCardGroupBase)_card.m_Parent).GetAllChildRecus(ref lfils);
                    for(int i=0; i<lfils.Count; i++)
                    {
                        m_LCard.Remove(lfils[i]);
                    }
                    m_LCard.Remove(_card.m_Parent);
                }
            }
            else
            {
                for (int i = 0; i < m_LCard.Count; i++)
                {
                    if (m_LCard[i].IsAGroup() && ((MthCardGroupBase)m_LCard[i]).ContainCardRecurs(_card))
                    {
                        MthCardGroupBase gp = (MthCardGroupBase)m_LCard[i];
                        List<MthCardBase> childrens = new List<MthCardBase>();
                        gp.GetAllChildRecus(ref childrens);
                        for (int j = 0; j < childrens.Count; j++)
                        {
                            if(childrens[j] != _card)
                            {
                                m_LCard.Add(childrens[j]);
                            }
                        }
                    }
                }
            }
        }
    }

}
