/*
 * Models a product-and-quotient card that stores its factors as EqtGroupElt entries: m_Positiv
 * true puts a factor in the numerator row (index 0) and false puts it in the denominator row
 * (index 1). ComputeLocal lays the children out in two centred rows and leaves its row widths,
 * heights and offsets in m_larg, m_ymax and m_yborder, so ComputeGlobal must follow it to turn
 * them into the screen rects m_RNum and m_RDen. DrawCard draws the children and rebuilds m_LRect
 * from their visible rects, and ComputeLRectInter and the multiply buttons read m_LRect, so they
 * depend on an earlier DrawCard. Other members compare, simplify and print the product; most
 * simplifiers rewrite m_LEqtGroupElt in place.
 */
using System.Collections.Generic;
using System;
using System.Text;

using UnityEngine;


public class MthCardGroupMult : MthCardGroupBase
{
	// ------ debug pour la reparation de l'anim
	public    static bool m_PatchAnimFactoDev = false;
	/// <summary>
	/// Shared by all instances; the first constructor that finds it null loads it.
	/// </summary>
	public static Texture2D m_TexGauffre  = null;

	/// <summary>
	/// Screen rect of the numerator row, set by ComputeCenteredRectNumDen and passed to
	/// DrawDivisionBarBetween.
	/// </summary>
	public Rect m_RNum;
	public Rect m_RDen;
	/// <summary>
	/// Scale applied to every child's size and local zoom in ComputeLocal.
	/// </summary>
	public float m_ZoomChildren = 1f;
	/// <summary>
	/// Index 0 holds numerator cards and index 1 denominator cards, in list order; only
	/// ComputeLNumDen fills it, so ToString shows the state as of its last call.
	/// </summary>
	public List<MthCardBase>[] m_LNumDen = new List<MthCardBase>[2];
	MthMultDivResources m_MultDivResources = new MthMultDivResources();

	public static string m_MultSign = "x", m_DivSign = "_";

	/// <summary>
	/// Visible card rects per row, in list order. They are rebuilt on every DrawCard, even when the
	/// card is hidden.
	/// </summary>
	private List<Rect>[] m_LRect = new List<Rect>[2];
	/// <summary>
	/// Per-row flags parallel to m_LRect: entry j tells whether a multiply button may be drawn
	/// before card j of that row.
	/// </summary>
	private List<bool>[] m_LShowButton = new List<bool>[2];
	/// <summary>
	/// Drop zones per row, built by ComputeLRectInter from m_LRect.
	/// </summary>
	public List<Rect> []m_LRInter = new List<Rect>[2];

	/// <summary>
	/// Layout scratch written by ComputeLocal and read by ComputeGlobal; after ComputeLocal, m_larg
	/// holds each row's right edge, not its width.
	/// </summary>
	private float[] m_larg = new float[2];
	private float[] m_ymax = new float[2];
	private float[] m_yborder = new float[2];

	/// <summary>
	/// Only y is set, in ComputeLocal, to the bottom of the numerator row.
	/// </summary>
	public Vector2 m_InterBarPos = Vector2.zero;

	public bool m_ShowDivisionBar = true;

	/// <summary>
	/// The field initialisers allocate the two-slot arrays with null slots, so every row list has
	/// to be created here before any other method touches it.
	/// </summary>
	public MthCardGroupMult()
	{
		
		m_Tex = MthCardBk.FindTexture("mult");
		
		m_LNumDen[0] = new List<MthCardBase>();
		m_LNumDen[1] = new List<MthCardBase>();
		m_LRect[0] = new List<Rect>();
		m_LRect[1] = new List<Rect>();
		m_LShowButton[0] = new List<bool>();
		m_LShowButton[1] = new List<bool>();
		m_LRInter[0] = new List<Rect>();
		m_LRInter[1] = new List<Rect>();

		if (m_TexGauffre == null)
		{
            m_TexGauffre = (Texture2D)Resources.Load("Images/Fx/gauffre");
		}
	}
	
	// -------- Methodes héritées de MthCardBase  --------------
	public override MthCardBase Clone()
	{
		// Each element is cloned and its value reparented to the new group, so the copy does not
		// point back at this one.
		MthCardGroupMult gp = new MthCardGroupMult();
		
		gp.CopyGraphicInfo(this);
		
		
		foreach(EqtGroupElt eqt in m_LEqtGroupElt)
		{
			EqtGroupElt leqt = eqt.Clone();
			leqt.m_Value.m_Parent = gp;
			
			gp.m_LEqtGroupElt.Add(leqt);			
		}
		
		return gp;
	}

    public override MthCardBase CloneToCardDrag()
    {
        MthCardGroupMult gp = new MthCardGroupMult();

        gp.CopyGraphicInfo(this);


        foreach (EqtGroupElt eqt in m_LEqtGroupElt)
        {
            // Same as Clone, but each element is copied through its drag-specific clone.
            EqtGroupElt leqt = eqt.CloneToCardDrag();
            leqt.m_Value.m_Parent = gp;

            gp.m_LEqtGroupElt.Add(leqt);
        }

        return gp;
    }
	
	public override void Turn()
	{
		// Only the first factor is turned, because the loop returns after it; an empty group does
		// nothing.
		foreach(EqtGroupElt eqt in m_LEqtGroupElt)
		{
			eqt.m_Value.Turn();
            return;
		}
	}

	public bool HasGauffre()
	{
		// Only direct string factors are checked; nested groups are not searched.
		foreach(EqtGroupElt eqt in m_LEqtGroupElt)
		{
			if (eqt.m_Value is MthCardEltStr)
			{
				MthCardEltStr elt = (MthCardEltStr)eqt.m_Value;
				if (elt.IsGauffre())
                    return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Builds the drop zones for each row: one before the first card, one between each pair of
	/// cards and one after the last, so a row of n cards gets n+1 zones. Each zone is a band a
	/// quarter of the card high, starting 3/8 down, and centred on a card edge. Example with card
	/// rect (0,0,100,120) and CardSize 80: margin is 80, and the first zone is x=-40, w=80, y=45,
	/// h=30. An inner zone is narrowed to x=-20, w=40.
	/// </summary>
	public void ComputeLRectInter()
	{
		Rect r;
		float margin;
		for (int i = 0; i < 2; i++)
		{
			m_LRInter[i].Clear();
			//not m_LRect, but visible card rect
			int count = m_LRect[i].Count;
			if (count > 0)
			{
				r = new Rect(m_LRect[i][0]);
                // The margin is capped at the card size, so wide or nested cards do not give
                // oversized zones.
                margin = r.width > PrefMgr.m_CardSize ? PrefMgr.m_CardSize : r.width;
                r.x -= margin / 2f;
				r.width = margin;
				// In line mode the end zones are halved like the inner ones.
				if (MthBoard.m_Instance.m_IsInLine)
				{
                    r.x += margin / 4f;
					r.width /= 2;
				}
				r.y += r.height * 3f / 8f;
				r.height /= 4;
				m_LRInter[i].Add(r);

				// Zone j sits on the left edge of card j, which is the gap between cards j-1 and
				// j.
				for (int j = 1; j < count; j++)
				{
					r = new Rect(m_LRect[i][j]);
					margin = r.width > PrefMgr.m_CardSize ? PrefMgr.m_CardSize : r.width;
                    r.x -= margin / 2f;
					r.width = margin;
					r.x += r.width / 4;
					r.width /= 2;
					r.y += r.height * 3f / 8f;
					r.height /= 4;
					m_LRInter[i].Add(r);
				}

				r = new Rect(m_LRect[i][count - 1]);
				margin = r.width > PrefMgr.m_CardSize ? PrefMgr.m_CardSize : r.width;
				// The last zone is centred on the right edge of the last card.
				r.x += r.width - margin / 2f;
				r.width = margin;
                if (MthBoard.m_Instance.m_IsInLine)
				{
                    r.x += r.width / 4;
					r.width /= 2;	
				}
				r.y += r.height * 3f / 8f;
				r.height /= 4;
				m_LRInter[i].Add(r);
			}
			else
			{
				// An empty denominator gets one zone under the whole group, spanning the
				// numerator's width from its first card to the right edge of its last card, so a
				// factor can be dropped to start the denominator. This branch reads m_LRect[0] and
				// needs a non-empty numerator.
				if (i == 1)
				{
					r = m_LRect[0][0];
					Rect vis = GetVisibleCardRect();
					r.y = vis.y + vis.height;
					int rcount = m_LRect[0].Count;
					r.width = ((m_LRect[0][rcount - 1].x - r.x) + (m_LRect[0][rcount - 1].width));
					r.height = PrefMgr.m_CardSize;
					r.y += r.height * 3f / 8f;
					r.height /= 2;
					m_LRInter[i].Add(r);
				}
			}
		}
	}

	/// <summary>
	/// Maps a zone to a single index across both rows: numerator zones keep their position i, and
	/// denominator zones are shifted by the numerator zone count minus one. Example: with 4
	/// numerator zones, denominator zone 2 gives 5. Returns -1 when no zone equals _R.
	/// </summary>
	public int FindRectInter(int _whichSide, Rect _R)
	{	
		for (int i = 0, numLRInter = m_LRInter[_whichSide].Count; i < numLRInter; i++)
		{
			if (_R == m_LRInter[_whichSide][i])
			{
				if (_whichSide == 0)
				{
					return i;
				}
				else
				{
					return m_LRInter[0].Count - 1 + i;
				}
			}
		}

		return -1;
	}
		
	/// <summary>
	/// Same mapping as the Rect overload, but the zone is matched only by its centre point.
	/// </summary>
	public int FindRectInter(int _whichSide, Vector2 _Center)
	{	
		for (int i = 0, numLRInter = m_LRInter[_whichSide].Count; i < numLRInter; i++)
		{
			if (_Center == m_LRInter[_whichSide][i].center)
			{
				if (_whichSide == 0)
				{
					return i;
				}
				else
				{
					return m_LRInter[0].Count - 1 + i;
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// Rebuilds m_LNumDen by splitting factor values by m_Positiv while keeping their list order.
	/// </summary>
	public void ComputeLNumDen()
	{
		m_LNumDen[0].Clear();
		m_LNumDen[1].Clear();
		for (int i = 0; i < m_LEqtGroupElt.Count; i++)
		{
			int whichSide = (m_LEqtGroupElt[i].m_Positiv ? 0 : 1);
			m_LNumDen[whichSide].Add(m_LEqtGroupElt[i].m_Value);
		}
	}
	
	/// <summary>
	/// True when the card is first in either row by list order in m_LNumDen, not by on-screen
	/// position; it needs a current ComputeLNumDen.
	/// </summary>
	public bool CardIsOnTheLeft(MthCardBase _mcb)
	{
		if ((m_LNumDen[0].Count > 0) && (_mcb == m_LNumDen[0][0]))
			return true;

		if ((m_LNumDen[1].Count > 0) && (_mcb == m_LNumDen[1][0]))
			return true;

		return false;
	}

	/// <summary>
	/// Decides by local x position (m_WL2.x) rather than list order. A card not in this group gives
	/// false, and a card alone in its row gives true. Otherwise any same-row card lying strictly
	/// further in the requested direction gives false; equal x does not disqualify.
	/// </summary>
	private bool IsCardAtEqLineExtremity(MthCardBase _Card, bool _RightSide)
	{
		float posx = _Card.m_WL2.x;
		EqtGroupElt eq = null;
		foreach (EqtGroupElt elt in m_LEqtGroupElt)
		{
			if (elt.m_Value == _Card)
			{
				eq = elt;
				break;
			}
		}

		if (eq == null)
			return false;

		bool positiv = eq.m_Positiv;
		if (((positiv == true) && (CountPositiv() == 1)) || ((positiv == false) && (CountNegativ() == 1)))
		{
			return true;
		}

		foreach (EqtGroupElt elt in m_LEqtGroupElt)
		{
			if ((elt != eq) && (elt.m_Positiv == positiv))
			{
				if ((_RightSide == true) && (elt.m_Value.m_WL2.x > posx))
					return false;
				if ((_RightSide == false) && (elt.m_Value.m_WL2.x < posx))
					return false;
			}
		}

		return true;
	}

	public bool IsCardTheLeftMostElt(MthCardBase _Card)
	{
		return IsCardAtEqLineExtremity(_Card, false);
	}
	
	public bool IsCardTheRightMostElt(MthCardBase _Card)
	{
		return IsCardAtEqLineExtremity(_Card, true);
	}

	/// <summary>
	/// Places the row rects in screen space. The narrower row is shifted right by half the width
	/// difference so both rows are centred, and every local value is scaled by the global zoom
	/// m_ZG2. Example: widths 300 and 100 give lmoins 100, so the denominator starts 100 units
	/// (times zoom) right of the group. dm is always 0 here.
	/// </summary>
	void ComputeCenteredRectNumDen(float[] larg, float[] ymax, float[] yborder, float interBarre)
	{
		
		float lplus = 0;
		float lmoins = 0;
		
		if (larg[0] > larg[1])
		{
			lmoins = (larg[0]-larg[1])/2;
		}
		else
		{
			lplus = (larg[1] - larg[0])/2;
		}
		
		float dm = 0;
	
		m_RNum.x = m_WG2.x+lplus*m_ZG2.x;
		m_RNum.y = m_WG2.y+dm*m_ZG2.y;
		m_RNum.width = larg[0]*m_ZG2.x;
		m_RNum.height = (yborder[0]+ymax[0])*m_ZG2.y;

		m_RDen.x = m_WG2.x+lmoins*m_ZG2.x;
		// The denominator top is the numerator's padding, plus the midpoint between the numerator
		// height and the card size, plus the bar gap.
		m_RDen.y = m_WG2.y+(yborder[0]+(ymax[0]+ PrefMgr.m_pCardSize)/2+interBarre + dm)*m_ZG2.y;
		m_RDen.width = larg[1]*m_ZG2.x;
		m_RDen.height = (ymax[1])*m_ZG2.y;
	}
	
	void DrawButtons()
	{
		m_LShowButton[0].Clear();
		m_LShowButton[1].Clear();

		bool b;
		// Flags are built in list order per row, so they line up with m_LRect, which DrawCard
		// fills the same way.
		for (int i = 0; i < m_LEqtGroupElt.Count; i++)
		{
			int whichSide = m_LEqtGroupElt[i].m_Positiv ? 0 : 1;
			
			b = true;
			// A card sliding behind its neighbour hides the sign in front of it; element 1 is also
			// hidden while element 0 moves.
			if (m_LEqtGroupElt[i].m_Value.m_PercentMvtBehindX != 0)
				b = false;
			
			if ( (i == 1) && (m_LEqtGroupElt[0].m_Value.m_PercentMvtBehindX != 0) ) 
				b = false;

			m_LShowButton[whichSide].Add(b);
		}

		if (m_MultDivResources.CanDrawMultiplyBouton())
		{
			for (int i = 0; i < 2; i++)
			{
				// A button is drawn between cards j and j+1 only when card j+1 is flagged; rows
				// with fewer than two cards draw none.
				for (int j = 0; j < m_LRect[i].Count-1; j++)
				{
					if (m_LShowButton[i][j+1])
					{
                        Vector2 sign = m_ZG2 * m_ZoomSignFactor;
			
                        m_MultDivResources.DrawMultiplyBoutonBetween(m_LRect[i][j], m_LRect[i][j + 1], sign, true);
					}
				}
			}
		}
	}

	public void DrawCardMovingBehind()
	{
		for (int i = 0; i < m_LEqtGroupElt.Count; i++)
		{
			MthCardBase mcb = m_LEqtGroupElt[i].m_Value;

			if (mcb.m_IsBehind)
			{
				mcb.DrawCard();
			}
		}
	}

	public void DrawCardShadow()
	{
		for (int i = 0; i < m_LEqtGroupElt.Count; i++)
		{
			MthCardBase mcb = m_LEqtGroupElt[i].m_Value;

			if (!mcb.m_IsBehind)
			{
				mcb.DrawShadow();
			}
		}
	}

	public void DrawCardInFront()
	{
		for (int i = 0; i < m_LEqtGroupElt.Count; i++)
		{
			MthCardBase mcb = m_LEqtGroupElt[i].m_Value;

			if (!mcb.m_IsBehind)
			{
				mcb.DrawCard();
			}
		}
	}

	/// <summary>
	/// Draws in three passes so that cards sliding behind are covered, shadows lie under front
	/// cards, and front cards come last on top.
	/// </summary>
	public override void DrawCard()
	{
		if (m_ShowCard)
		{
			//==== 1st pass : cards moving behind
			DrawCardMovingBehind();

			//==== 2nd pass : cards shadow
			DrawCardShadow();

			DrawCardInFront();
		}
		
		// m_LRect is refreshed even when the card is hidden, so ComputeLRectInter and the buttons
		// still see current rects.
		m_LRect[0].Clear();
		m_LRect[1].Clear();
		for (int i = 0; i < m_LEqtGroupElt.Count; i++)
		{
			int whichSide = m_LEqtGroupElt[i].m_Positiv ? 0 : 1;
			m_LRect[whichSide].Add(m_LEqtGroupElt[i].m_Value.GetVisibleCardRect());
		}
		
		if (m_ShowCard)
		{
			Vector2 sign = m_ZG2*m_ZoomSignFactor;

			Color c = GUI.color;
			// Black is treated as 'no override'; any other colour tints the signs and bar, and
			// GUI.color is restored afterwards so later GUI drawing is unaffected.
			if (m_SignColor != Color.black)
			{
				GUI.color = m_SignColor;
			}

			DrawButtons();
			
			// The division bar appears only when the denominator row holds at least one card.
			if ( (m_LRect[1].Count > 0) && (m_ShowDivisionBar == true) && (m_MultDivResources.CanDrawDivisionBar()) )
			{
	            m_MultDivResources.DrawDivisionBarBetween(m_RNum, m_RDen, sign);
			}

			if (m_SignColor != Color.black)
			{
				GUI.color = c;
			}
		}
	}
	
	/// <summary>
	/// Counts factors identical to _mcb and recurses into nested multiplication groups. A nested
	/// group that is itself identical counts once, plus its own matches.
	/// </summary>
	public int CountCard(MthCardBase _mcb)
	{
		int count = 0;
		foreach(EqtGroupElt eqt in m_LEqtGroupElt)
		{
			if (eqt.m_Value.IsIdentic(_mcb) == true)
				count++;
			
			if (eqt.m_Value is MthCardGroupMult)
			{
				count += ((MthCardGroupMult)eqt.m_Value).CountCard(_mcb);
			}
		}	
		return count;
	}
	
	// virtual
	public override bool IsSameValue(MthCardBase _src)
	{
		if (IsIdentic(_src))
			return true;
		
		if (_src is MthCardGroupMult == false)
			return false;
		
		MthCardGroupMult j = (MthCardGroupMult)_src;
		
		if (j.CountPositiv() != CountPositiv())
			return false;
		
		if (j.CountNegativ() != CountNegativ())
			return false;
		
		return false;
	}
	
	/// <summary>
	/// Checks that the product equals _src up to sign. Factors of exactly 1 are ignored and -1
	/// factors count as sign flips. Exactly one other factor may remain; it must be in the
	/// numerator and match _src in absolute value. The answer is SameSign when the total flips are
	/// even, otherwise OppositeSign. Example: (-1)·(-1)·a against a gives 2 flips, so SameSign.
	/// </summary>
	public MthCardBase.ComparedAbsoluteValue CompareAbsoluteValue_LL(MthCardEltStr _src)
	{
		int neg = 0;
		bool loopOneTime = false;
		foreach(EqtGroupElt eq in m_LEqtGroupElt)
		{
			if(eq.m_Value is MthCardEltNum)
			{	
				if(((MthCardEltNum)eq.m_Value).m_Value == 1f)
					continue;
				
				if(((MthCardEltNum)eq.m_Value).m_Value == -1f)
				{
					neg++;
					continue;
				}
			}
			
			if (eq.m_Positiv == false)
			{
				return MthCardBase.ComparedAbsoluteValue.DifferentValue;
			}
			
			// A second non-unit factor means the product cannot equal a single card.
			if (loopOneTime == true)
				return MthCardBase.ComparedAbsoluteValue.DifferentValue;
			
			MthCardBase.ComparedAbsoluteValue s = eq.m_Value.CompareAbsoluteValue(_src);
			
			if (s == MthCardBase.ComparedAbsoluteValue.DifferentValue)
				return MthCardBase.ComparedAbsoluteValue.DifferentValue;
			
			loopOneTime = true;
			
			if (s == MthCardBase.ComparedAbsoluteValue.OppositeSign)
				neg++;
		}
		
		// A group made only of ±1 factors has nothing to match _src against.
		if (loopOneTime == false)
			return MthCardBase.ComparedAbsoluteValue.DifferentValue;
		
		if (neg % 2 == 0)
		{
			return MthCardBase.ComparedAbsoluteValue.SameSign;
		}
		
		return MthCardBase.ComparedAbsoluteValue.OppositeSign;
	}
		
	/// <summary>
	/// Greedy one-way match: each non-unit factor of _src must pair with a distinct, not yet used
	/// factor of this group on the same row. Sign flips from -1 cards and from OppositeSign matches
	/// are counted, and parity decides the result. Leftover factors in this group are not checked,
	/// which is why CompareAbsoluteValue runs the match in both directions.
	/// </summary>
	public MthCardBase.ComparedAbsoluteValue CompareAbsoluteValue_LL(MthCardGroupMult _src)
	{
		int neg = 0;
		
		// Marks factors of this group already paired, so one factor cannot answer two factors of
		// _src.
		List<bool> tpAlreadyTested = new List<bool>();
		for(int i = 0 ; i < m_LEqtGroupElt.Count ; i++)
			tpAlreadyTested.Add(false);
		
		bool bleft;
		
		foreach(EqtGroupElt eq in m_LEqtGroupElt)
		{
			// The -1 factors of this group add to the flip count before any matching.
			if((eq.m_Value is MthCardEltNum)
				&&  ((MthCardEltNum)eq.m_Value).m_Value == -1f)
				neg++;
		}
		
		foreach(EqtGroupElt e1 in _src.m_LEqtGroupElt)
		{
			if(e1.m_Value is MthCardEltNum)
			{	
				if(((MthCardEltNum)e1.m_Value).m_Value == 1f)
					continue;
				
				if(((MthCardEltNum)e1.m_Value).m_Value == -1f)
				{
					neg++;
					continue;
				}
			}
			
			bleft = false;
			
			for(int j = 0 ; j < m_LEqtGroupElt.Count ; j++)
			{
				if(tpAlreadyTested[j] == false)
				{
					EqtGroupElt e2 = m_LEqtGroupElt[j];
					
					if(e1.m_Positiv == e2.m_Positiv)
					{
						MthCardBase.ComparedAbsoluteValue s = e1.m_Value.CompareAbsoluteValue(e2.m_Value);
						
						if(s == MthCardBase.ComparedAbsoluteValue.DifferentValue)
							continue;
						
						bleft = true;
						
						if(s == MthCardBase.ComparedAbsoluteValue.OppositeSign)
							neg++;
						
						tpAlreadyTested[j] = true;
						break;
					}
				}
			}
			
			if(bleft == false)
				return MthCardBase.ComparedAbsoluteValue.DifferentValue;
		}
		
		if(neg%2==0)
		{
			return MthCardBase.ComparedAbsoluteValue.SameSign;
		}
		
		return MthCardBase.ComparedAbsoluteValue.OppositeSign;
	}
	
	//virtual
	public override MthCardBase.ComparedAbsoluteValue CompareAbsoluteValue(MthCardBase _src)
	{
		// String and numeric cards go to the single-factor comparison, and a complex card is
		// compared through the card it wraps.
		if(_src is MthCardEltStr || _src is MthCardEltNum)
			return CompareAbsoluteValue_LL((MthCardEltStr)_src);
		else if(_src is MthCardEltCpx)
			return CompareAbsoluteValue (((MthCardEltCpx)_src).m_CardValue);
		else if(_src is MthCardGroupMult == false)
			return MthCardBase.ComparedAbsoluteValue.DifferentValue;
		
		MthCardGroupMult j = (MthCardGroupMult)_src;
		float val = GetValue();
		float val2 = j.GetValue();
		
		// GetValue returns NegativeInfinity for any group that is not purely numeric, so only two
		// fully numeric groups with equal values take this shortcut. Example: 6/2 against 3 gives
		// 3 = 3, so SameSign.
		if(val == val2
			&& val != float.NegativeInfinity)
			return MthCardBase.ComparedAbsoluteValue.SameSign;
		
		MthCardBase.ComparedAbsoluteValue L = CompareAbsoluteValue_LL(j);
		
		if(L == MthCardBase.ComparedAbsoluteValue.DifferentValue)
			return MthCardBase.ComparedAbsoluteValue.DifferentValue;
		
		MthCardBase.ComparedAbsoluteValue R = j.CompareAbsoluteValue_LL(this);
		
		// Both directions must agree, which makes the factor match a bijection with the same sign
		// parity.
		if(R == MthCardBase.ComparedAbsoluteValue.DifferentValue
			|| L != R)
			return MthCardBase.ComparedAbsoluteValue.DifferentValue;
		
		return L;
	}
	
	/// <summary>
	/// Compares factor counts with -1 cards left out. When the counts agree, the degree check
	/// decides. Otherwise a two-factor group with exactly one minus-one card is accepted against a
	/// face-down solution.
	/// </summary>
	public bool VerifyGoodSolution(MthCardBase _BestSolution)
	{
		if (_BestSolution is MthCardGroupMult)
		{
			MthCardEltNum mcb = new MthCardEltNum(-1f, MthCardPto.CardType.Letter);
			int me = this.m_LEqtGroupElt.Count-this.CountCard(mcb);
			int sol = ((MthCardGroupMult)_BestSolution).m_LEqtGroupElt.Count-((MthCardGroupMult)_BestSolution).CountCard(mcb);
			if(me == sol)
			{

				return SameSimplifiedDegree ((MthCardGroupMult)_BestSolution);
			}
		}
			
		if(m_LEqtGroupElt.Count==2
			&& _BestSolution.m_IsRecto==false
			&& CountCard(MthCardBk.m_CardMinusOne) == 1)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Fails when this group has more face-down factors than _GpMlt, unless one of its add-group
	/// factors is not completely negative. Face-down means m_IsRecto false or a completely negative
	/// add group. Each factor whose comparison with the -1 card is nonzero must then find a
	/// distinct factor in _GpMlt with the same absolute value.
	/// </summary>
	bool SameSimplifiedDegree(MthCardGroupMult _GpMlt)
	{
		MthCardEltNum mcb = new MthCardEltNum(-1f, MthCardPto.CardType.Letter);
		
		List<int> tpNotEqualIndex = new List<int>();
		int myEltCount = 0;

		int meFaceDownCount = 0;
		int oppositeFaceDownCount = 0;

		bool addContainFaceUp = false;

		for (int i = 0; i < m_LEqtGroupElt.Count; i++)

		{
            if (!m_LEqtGroupElt[i].m_Value.m_IsRecto)
			{
                meFaceDownCount++;
			}
            else if (m_LEqtGroupElt[i].m_Value is MthCardGroupAdd)
			{
                if (m_LEqtGroupElt[i].m_Value.IsCompletelyNegativ())
				{
					meFaceDownCount++;	
				}
				else
				{
					addContainFaceUp = true;
				}
			}

		}

		for (int i = 0; i < _GpMlt.m_LEqtGroupElt.Count; i++)
		{
            if (!_GpMlt.m_LEqtGroupElt[i].m_Value.m_IsRecto)
			{
                oppositeFaceDownCount++;
			}
            else if (_GpMlt.m_LEqtGroupElt[i].m_Value is MthCardGroupAdd && _GpMlt.m_LEqtGroupElt[i].m_Value.IsCompletelyNegativ())
			{
				oppositeFaceDownCount++;	
			}
		}

		if (!addContainFaceUp && (meFaceDownCount > oppositeFaceDownCount))
		{
			return false;
		}
	
		for(int i =0 ; i < m_LEqtGroupElt.Count ; i++)
		{
			if(m_LEqtGroupElt[i].m_Value.CompareAbsoluteValue(mcb) != 0)
			{
				myEltCount++;
				for(int j = 0 ; j < _GpMlt.m_LEqtGroupElt.Count ; j ++)
				{
					// tpNotEqualIndex holds the indices of _GpMlt already used, so each of its
					// factors is matched at most once.
					if(tpNotEqualIndex.Contains(j)==false
						&& m_LEqtGroupElt[i].m_Value.CompareAbsoluteValue(_GpMlt.m_LEqtGroupElt[j].m_Value)
						!=  MthCardBase.ComparedAbsoluteValue.DifferentValue)
					{
						tpNotEqualIndex.Add(j);
						break;
					}
				}
			}
		}
		
		if(myEltCount == tpNotEqualIndex.Count)
		{
			return true;
		}
		
		return false;
	}
	
	//virtual
	public override bool IsCompletelyNegativ()
	{
		// Sign parity: each completely negative factor toggles the result, so the product is
		// negative only for an odd count. Example: three negative factors give true and two give
		// false.
		bool retBool = false;
		
		for(int i = 0 ; i < m_LEqtGroupElt.Count ; i ++)
		{
			bool add = m_LEqtGroupElt[i].m_Value.IsCompletelyNegativ();
				
			if(add)
				retBool = !retBool;
		}
		
		return retBool;
	}


	/// <summary>
	/// Folds every numeric factor into a single card holding the signed value, added at the end
	/// of the list. Denominator factors divide. Nothing is added if the product is 1. The result
	/// goes to the numerator side. The card type is taken from the last numeric factor
	/// seen.
	/// </summary>
	public override void ComputeNumbers ()
	{
		 int sizeList = m_LEqtGroupElt.Count;
		List<int> tpNumIndex = new List<int>();
		
		float numValue = 1f;
		
		// With no numeric factor numValue stays 1 and nothing is added, so this default type is
		// never used for a new card.
		MthCardPto.CardType ct = MthCardPto.CardType.Pokemon;
		
		for(int i = 0 ; i < sizeList; i++)
		{
			EqtGroupElt elt =  m_LEqtGroupElt[i];
			
			if(elt.m_Value is MthCardEltNum)
			{
				ct = ((MthCardEltNum)elt.m_Value).m_CardType ;
				tpNumIndex.Add(i);
				
				float add = ((MthCardEltNum)elt.m_Value).m_Value;
				
				if(elt.m_Positiv == false)
					numValue /= add;
				else
					numValue *= add;
			}
		}
		
		// Indices are removed from the highest down so the earlier recorded indices stay valid.
		for(int i = tpNumIndex.Count-1 ; i >= 0; i--)
		{
			m_LEqtGroupElt.RemoveAt(tpNumIndex[i]);
		}
		
		// Example: 2 in the numerator, 4 in the denominator and a letter a give 2/4 = 0.5, so a
		// remains and a 0.5 card is appended.
		if(numValue != 1)
		{
			EqtGroupElt e = new EqtGroupElt();
			e.m_Value =  new MthCardEltNum(numValue , ct);
			
			e.m_Positiv = true;
			
			m_LEqtGroupElt.Add(e);
		}
	}

	/// <summary>
	/// Swaps every factor between numerator and denominator in place and returns this same group.
	/// </summary>
	public override MthCardBase Invert()
	{

		foreach(EqtGroupElt eq in m_LEqtGroupElt)
		{
			eq.m_Positiv = 	!eq.m_Positiv;
		}
		
		return this;
	}
	
	/// <summary>
	/// Negating one factor negates the whole product, so only the first is changed; an empty group
	/// is returned unchanged.
	/// </summary>
	public override MthCardBase Negate()
	{ 
		int count = m_LEqtGroupElt.Count;
		
		if( count > 0)
		{
			EqtGroupElt e = m_LEqtGroupElt[0];
			
			e.m_Value = e.m_Value.Negate();
		}
		
		return this;
	}
		
	public override void CheckBrackets()
	{
		base.CheckBrackets ();
		
		// An add group used as a factor is bracketed when it has several terms or a single
		// negative term; this loop only sets the flag and never clears it.
		foreach(EqtGroupElt elt in m_LEqtGroupElt)
		{
			MthCardGroupAdd gpad = elt.m_Value as MthCardGroupAdd;
			
			if(gpad!=null)
			{
				if(gpad.m_LEqtGroupElt.Count > 1 
					|| (gpad.m_LEqtGroupElt.Count==1
					&& gpad.m_LEqtGroupElt[0].m_Positiv == false) )
					elt.m_Value.m_ShowBracket = true;
			}
		}
	}


	/// <summary>
	/// Acts only on exactly two factors, the first "-1" and the second "-a". It turns the pair into
	/// "a", moves that card into the parent add group and detaches this group. Both factors must be
	/// MthCardEltStr, since the direct casts throw otherwise. The parent must be a MthCardGroupAdd.
	/// </summary>
	public bool SimplifyMultNumMultX()
	{
		if(m_LEqtGroupElt.Count==2)
		{
			string elt0 = ((MthCardEltStr)m_LEqtGroupElt[0].m_Value).m_StrValue;
			
			if(elt0 == "-1")
			{
				string elt1 = ((MthCardEltStr)m_LEqtGroupElt[1].m_Value).m_StrValue;
				
				if(elt1 == "-a")
				{
					((MthCardEltStr)m_LEqtGroupElt[1].m_Value).m_StrValue = "a";
					m_LEqtGroupElt[1].m_Value.m_Parent = m_Parent;
					((MthCardGroupAdd)m_Parent).Add(m_LEqtGroupElt[1].m_Value);
					m_Parent.RemoveChild(this);
					m_LEqtGroupElt.Remove(m_LEqtGroupElt[0]);
					
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Cancels the first pair of equal numbers found on opposite rows: the later one is removed and
	/// the earlier becomes 1 in the numerator. Example: 3/3 becomes 1. Only one pair is cancelled
	/// per call, and true tells the caller to call again. Returning right after the removal keeps
	/// the cached sizeList from being used after the change.
	/// </summary>
	public override bool SimplifyOneIdenticNumberInMult()
	{
		
		int sizeList = m_LEqtGroupElt.Count;
		for(int i1 = 0 ; i1 < sizeList ; i1++)
		{
			EqtGroupElt e1 =  m_LEqtGroupElt[i1];			
			
			for(int i2 = i1+1 ; i2 < sizeList ; i2++)
			{
				EqtGroupElt e2 =  m_LEqtGroupElt[i2];	
				
				bool e1IsNum = e1.m_Value is MthCardEltNum;
				bool e2IsNum = e2.m_Value is MthCardEltNum;
				
				
				if(e1IsNum && e2IsNum)
				{
					float val1 = ((MthCardEltNum)e1.m_Value).m_Value;
					float val2 = ((MthCardEltNum)e2.m_Value).m_Value;
					
					if(val1 == val2)
					{
						if(e1.m_Positiv != e2.m_Positiv)
						{
							m_LEqtGroupElt.Remove(e2);
							
							((MthCardEltNum)e1.m_Value).m_Value = 1;
							e1.m_Positiv = true;
							
							return true;
						}
					}
				}
			}
		}
		
		return false;
	}

	//virtual
	public override void MultRemoveOne()
	{
		base.MultRemoveOne ();
		
		List<int> tpIndexToRemove = new List<int>();
		
		// A numeric 1 is dropped from either row, because dividing by 1 changes nothing either.
		for(int i1 = 0, count1 = m_LEqtGroupElt.Count ; i1 < count1 ; i1++)
		{
			EqtGroupElt e1 =  m_LEqtGroupElt[i1];
			
			if(e1.m_Value is MthCardEltNum)
			{
				if(((MthCardEltNum)e1.m_Value).m_Value == 1)
				{
					tpIndexToRemove.Add(i1);
				}
			}
		}
		
		// Removal runs backwards so the stored indices still point at the right elements.
		for(int i2 = tpIndexToRemove.Count - 1 ; i2 >=0 ; i2--)
		{
			m_LEqtGroupElt.RemoveAt(tpIndexToRemove[i2]);
		}
	}		
	
	/// <summary>
	/// Splices a nested multiplication group into this one at its own position. Iterating backwards
	/// while inserting at ChildNumber+1 keeps the inner factors in their original order. A group in
	/// the denominator flips each inner factor's row: a/(b/c) becomes a·c/b. The inner elements
	/// themselves are moved, not cloned.
	/// </summary>
	void RemoveMultChild(int ChildNumber)
	{
		EqtGroupElt e = m_LEqtGroupElt[ChildNumber];
		MthCardGroupMult eMlt = ((MthCardGroupMult)e.m_Value);
		
		bool positiv = e.m_Positiv;
		
		for(int i = eMlt.m_LEqtGroupElt.Count-1 ; i >= 0; i --)
		{
			EqtGroupElt lc = eMlt.m_LEqtGroupElt[i];
			
			if(!positiv)
				lc.m_Positiv = ! lc.m_Positiv;
			
			m_LEqtGroupElt.Insert(ChildNumber + 1, lc);
		}
		
		m_LEqtGroupElt.RemoveAt(ChildNumber);
	}
	
	public void MultRemoveChildMult()
	{
		bool loopAgain = true;
		// The scan restarts after every splice because the list has changed, and factors brought
		// in may themselves be groups that need flattening on a later pass.
		while(loopAgain)
		{
			loopAgain  =false;
			
			for(int it = 0 ; it < m_LEqtGroupElt.Count ; it++)
			{
				if(m_LEqtGroupElt[it].m_Value is MthCardGroupMult)
				{
					RemoveMultChild(it);
					loopAgain = true;
					break ; // break for to loop again
				}
			}
		}
	}

	//virtual
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder("CardGroup: ");
		builder.Append(base.ToString());
	    
		ToStringNumDem(builder, "Num:", m_LNumDen[0]);
		ToStringNumDem(builder, "Den:", m_LNumDen[1]);
		
		
		return builder.ToString();
	}

	private void ToStringNumDem(StringBuilder _Builder, string _Text, List<MthCardBase> _Expression)
	{
		_Builder.Append(" ").Append(_Text).Append(" ");

		bool first = true;
		if (_Expression != null)
		{
			foreach(MthCardBase c in _Expression)
			{
				if (first == false)
					_Builder.Append(", ");
					
				first = false;
	
				_Builder.Append(c);   
			}
		}
	}

	/// <summary>
	/// True only when every factor is a plain numeric card; an empty group is also true.
	/// </summary>
	public bool IsFullNum()
	{
		foreach(EqtGroupElt e in m_LEqtGroupElt)
		{
			if (e.m_Value.IsAGroup())
				return false;

			if (!(e.m_Value is MthCardEltNum))
				return false;
		}
		
		return true;
	}

	/// <summary>
	/// Returns the letter of the single string factor, or empty if the group is all numeric, if a
	/// string factor sits in the denominator, or if a second one appears. A face-down card skips
	/// the first character of its text, so "-a" gives "a".
	/// </summary>
	public string IsNX()
	{
		if (IsFullNum())
			return string.Empty;

		string letter = string.Empty;
		bool found = false;
		foreach(EqtGroupElt e in m_LEqtGroupElt)
		{
			if (e.m_Value is MthCardEltStr)
			{
				if(!e.m_Positiv)
					return string.Empty;
				
				if (found)
					return string.Empty;
				
				if (!found)
				{
					found = true;

				    if (e.m_Value.m_IsRecto)
					{
						letter = ((MthCardEltStr)e.m_Value).m_StrValue;
					}
					else
					{
						letter = ((MthCardEltStr)e.m_Value).m_StrValue[1].ToString();
					}
				}
			}
		}

		return letter;
	}


	/// <summary>
	/// Joins the letters of all non-numeric string factors from both rows in list order, dropping
	/// the first character of face-down ones. Example: a·b gives "ab".
	/// </summary>
	public string IsNXN()
	{
		if (IsFullNum())
			return string.Empty;
		
		string ret = string.Empty;

		foreach(EqtGroupElt e in m_LEqtGroupElt)
		{
			if (e.m_Value is MthCardEltStr && e.m_Value is MthCardEltStr && !(e.m_Value is MthCardEltNum))
			{
			    if (e.m_Value.m_IsRecto)
				{
					ret += ((MthCardEltStr)e.m_Value).m_StrValue;
				}
				else
				{
					ret += ((MthCardEltStr)e.m_Value).m_StrValue[1].ToString();
				}
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Recursive: false as soon as any factor, at any depth of nested multiplication groups, lies
	/// in a denominator.
	/// </summary>
	public bool IsFullMult()
	{
		foreach(EqtGroupElt e in m_LEqtGroupElt)
		{
			if (e.m_Value is MthCardGroupMult && !((MthCardGroupMult)e.m_Value).IsFullMult())
				return false;

			if (!e.m_Positiv)
				return false;
		}
		
		return true;
	}

	/// <summary>
	/// Divides by appending a clone of _Card to the denominator row; it does nothing unless
	/// IsAGroup holds.
	/// </summary>
	public override void ApplyDiv(MthCardBase _Card)
	{
		if (IsAGroup())
		{
			MthCardBase card = _Card.Clone();
			Add(card, false, false);
		}
	}

	/// <summary>
	/// Multiplies by appending a clone of _Card to the numerator row, under the same IsAGroup
	/// condition.
	/// </summary>
	public override void ApplyMult(MthCardBase _Card)
	{
		if (IsAGroup())
		{
			MthCardBase card = _Card.Clone();
			Add(card, true, false);
		}
	}

	/// <summary>
	/// NegativeInfinity is the 'not numeric' sentinel that CompareAbsoluteValue tests for. Example:
	/// 6 and 2 in the numerator and 4 in the denominator give 12/4 = 3. A zero denominator follows
	/// float division and gives infinity or NaN.
	/// </summary>
	public float GetValue()
	{
		if (!IsFullNum())
			return float.NegativeInfinity;
		
		float num = 1;
		float den = 1;
		
		foreach(EqtGroupElt e in m_LEqtGroupElt)
		{
			if (e.m_Value != null)
			{
				if (e.m_Positiv)
				{
					num *= ((MthCardEltNum)e.m_Value).m_Value;
				}
				else
				{
					den *= ((MthCardEltNum)e.m_Value).m_Value;
				}
			}
			else
			{
				return float.NegativeInfinity;
			}
		}
		
		return num / den;
	}

	/// <summary>
	/// Net power of card: each matching factor adds 1 in the numerator and subtracts 1 in the
	/// denominator. The result is reduced to 1 when the net power is at least 2, -1 when it is at
	/// most -2, and 0 otherwise. Example: x·x·x/x nets 2, so it returns 1.
	/// </summary>
	public int IsAnyXPuissanceN(MthCardBase card)
	{
		int ret = 0;
		
		foreach(EqtGroupElt e in m_LEqtGroupElt)
		{
			if (e.m_Value.CompareAbsoluteValue(card) != MthCardBase.ComparedAbsoluteValue.DifferentValue)
			{
			    if (e.m_Positiv)
				{
					ret++;
				}
				else if (!e.m_Positiv)
				{
					ret--;
				}
			}
		}
		
		if (ret > 1)
			return 1;
		
		if (ret < -1)
			return -1;
		
		return 0;
	}

	

	//virtual
	public override Vector2 ComputeLocal()
	{	
		m_larg[0] = m_larg[1] = 0;
		m_ymax [0] = m_ymax [1] = 0;
		m_yborder [0] = m_yborder [1] = 0;
		
		
		
		int ind;

		// Pass one sizes each row. A child's width and height shrink by its behind-movement
		// fraction, so a card sliding away frees its slot gradually. Its width adds to the row
		// width, and the row height tracks the tallest child.
		for(int i = 0 ; i < m_LEqtGroupElt.Count; i++)
		{
			m_LEqtGroupElt[i].m_Value.ComputeLocal();
			ind = m_LEqtGroupElt[i].m_Positiv ? 0 : 1;
			float posx = m_LEqtGroupElt[i].m_Value.m_OrigineSize.x*m_ZoomChildren;
			posx *= 1-Math.Abs(m_LEqtGroupElt[i].m_Value.m_PercentMvtBehindX);
			
			float posy = m_LEqtGroupElt[i].m_Value.m_OrigineSize.y*m_ZoomChildren;
			posy *= 1-Math.Abs(m_LEqtGroupElt[i].m_Value.m_PercentMvtBehindY);
			
			m_larg[ind] += posx;
			
			if(m_ymax[ind] < m_LEqtGroupElt[i].m_Value.m_OrigineSize.y*m_ZoomChildren)
				m_ymax[ind] = posy;
			
		}
		
		m_OrigineSize.x = Mathf.Max(m_larg[0], m_larg[1]);
		m_OrigineSize.y = m_ymax[0] + m_ymax[1];
		
		// With a denominator, the bar gap is added. Unless the patch flag is set, the height then
		// becomes twice the taller row, so the bar sits at mid-height, and a shorter numerator is
		// padded down. Example: rows 100 and 150 give height 300, numerator padding 50, and the
		// denominator top at 50+100+InterBarre. Equal rows keep the plain sum plus the gap.
		if(m_ymax[1] > 0)
		{
			
			m_OrigineSize.y += MthMultDivResources.InterBarre;
			
			m_yborder[0] = 0;
			
			if (!m_PatchAnimFactoDev)
			{
				if(m_ymax[1] < m_ymax[0])
					m_OrigineSize.y = 2*m_ymax[0];
				
				if(m_ymax[1] > m_ymax[0])
				{
					m_OrigineSize.y = 2*m_ymax[1];
					m_yborder[0] = m_ymax[1]-m_ymax[0];
				}
			}
			
			m_yborder[1] = m_yborder[0] + m_ymax[0] + MthMultDivResources.InterBarre;
		}
		
		
		
		m_WL2.width = m_OrigineSize.x;
		m_WL2.height = m_OrigineSize.y;
		
		
		
		float lplus = 0;
		float lmoins = 0;
		
		// The narrower row starts half the width difference to the right. Example: rows 300 and
		// 100 put the denominator at x=100. m_larg is then reused as each row's running x.
		if(m_larg[0] > m_larg[1])
		{
			lplus = (m_larg[0]-m_larg[1])/2;
		}
		else
		{
			lmoins = (m_larg[1]-m_larg[0])/2;
		}
		
		m_larg[0] = lmoins;
		m_larg[1] = lplus;
		
		
		
		
		for(int i = 0 ; i < m_LEqtGroupElt.Count; i++)
		{
			ind = m_LEqtGroupElt[i].m_Positiv ? 0 : 1;
			
			float dx = 0;
			float dy = 0;

			// Only a leftward (negative) movement shifts the card's x, by its share of its own
			// width; vertical movement always shifts y.
			if (m_LEqtGroupElt[i].m_Value.m_PercentMvtBehindX < 0)
			{
				dx = m_LEqtGroupElt[i].m_Value.m_OrigineSize.x;
				dx *= m_LEqtGroupElt[i].m_Value.m_PercentMvtBehindX;
			}
			
			dy = m_LEqtGroupElt[i].m_Value.m_OrigineSize.y;
			dy *= m_LEqtGroupElt[i].m_Value.m_PercentMvtBehindY;
			
			
			m_LEqtGroupElt[i].m_Value.m_WL2.x = m_larg[ind]+dx;
			
			// Each child is centred vertically within its row's height.
			m_LEqtGroupElt[i].m_Value.m_WL2.y = m_yborder[ind]+dy+((m_ymax[ind]-m_LEqtGroupElt[i].m_Value.m_OrigineSize.y)/2);
			
			m_LEqtGroupElt[i].m_Value.m_ZL2.x = m_ZoomChildren;
			m_LEqtGroupElt[i].m_Value.m_ZL2.y = m_ZoomChildren;
			

			// The step matches the shrunken width from pass one, so the row widths and the
			// positions stay consistent.
			m_larg[ind] += m_LEqtGroupElt[i].m_Value.m_OrigineSize.x*m_ZoomChildren*(1-Math.Abs(m_LEqtGroupElt[i].m_Value.m_PercentMvtBehindX));
		}

		m_InterBarPos.y = m_yborder[0]+(m_ymax[0]*m_ZoomChildren);
		
		return m_OrigineSize;
	}
	
    //virtual
	public override void ComputeGlobal(Vector2 _Zoom, Vector2 _Pos)
	{
		base.ComputeGlobal(_Zoom, _Pos);
        // Relies on the arrays ComputeLocal just left behind, so ComputeLocal must run before
        // this.
        ComputeCenteredRectNumDen(m_larg, m_ymax, m_yborder, MthMultDivResources.InterBarre * m_ZoomChildren);
	}

	// virtual
	public override string PrintAsJSON()
    {
		// Produces div(numerator;denominator), where any row with more than one factor is wrapped
		// in mult(...). Example with children printing as a, b and c: a·b/c gives
		// "div(mult(a;b);c)". Trailing ';' separators are trimmed before each closing parenthesis.
		string ret = string.Empty;
		int neg = 0;
		int pos = 0;

		foreach(EqtGroupElt e in m_LEqtGroupElt)
		{
			if (!e.m_Positiv)
			{
				neg++;
			}
			else
			{
				pos++;
			}
		}

		if (neg > 0)
			ret += "div(";

		if (pos > 1)
			ret += "mult(";

		foreach(EqtGroupElt e in m_LEqtGroupElt)
		{
			if (e.m_Positiv)
			{
				ret += e.m_Value.PrintAsJSON();
				ret += ";";
			}
		}

		if (pos > 1)
		{
			ret = ret.TrimEnd(new char[] {';'});
			ret += ")";
		}

		if (neg > 0)
		{
			ret = ret.TrimEnd(new char[] {';'});
			ret += ";";
		}

		if (neg > 1)
			ret += "mult(";

		for (int i = 0; i < m_LEqtGroupElt.Count; i++)
		{
			if (!m_LEqtGroupElt[i].m_Positiv)
			{
				ret += m_LEqtGroupElt[i].m_Value.PrintAsJSON();
				ret += ";";
			}
		}

		if (neg > 1)
		{
			ret = ret.TrimEnd(new char[] {';'});
			ret += ")";
		}

		if (neg > 0)
		{
			ret = ret.TrimEnd(new char[] {';'});
			ret += ")";
		}

		return ret;
	}


    //virtual
	public override string Print()
    {
		// Infix form: the whole fraction is parenthesised when a denominator exists, and each row
		// with several factors is parenthesised too. Example: a·b/c gives "((a*b)/c)", a·b gives
		// "(a*b)" and a single a gives "a".
		string ret = string.Empty;
		int neg = 0;
		int pos = 0;

		foreach(EqtGroupElt e in m_LEqtGroupElt)
		{
			if (!e.m_Positiv)
			{
				neg++;
			}
			else
			{
				pos++;
			}
		}

		if (neg > 0)
			ret += "(";

		if (pos > 1)
			ret += "(";

		for (int i = 0; i < m_LEqtGroupElt.Count; i++)
		{
			if (m_LEqtGroupElt[i].m_Positiv)
			{
				ret += m_LEqtGroupElt[i].m_Value.Print();
				ret += "*";
			}
		}

		ret = ret.TrimEnd(new char[] {'*'});

		if (pos > 1)
			ret += ")";

		if (neg > 0)
		{
			ret += "/";
		}

		if (neg > 1)
			ret += "(";

		for (int i = 0; i < m_LEqtGroupElt.Count; i++)
		{
			if (!m_LEqtGroupElt[i].m_Positiv)
			{
				ret += m_LEqtGroupElt[i].m_Value.Print();
				ret += "*";
			}
		}
		
		if (neg > 0)
			ret = ret.TrimEnd(new char[] {'*'});

		if (neg > 1)
			ret += ")";

		if (neg > 0)
			ret += ")";

		return ret;
	}

	/// <summary>
	/// Returns a new group with numeric factors first and the rest after, each kept on its row
	/// through IsDeno. An all-numeric group is just cloned. The layout is run once, this group's
	/// world and zoom rects are copied onto the copy, and the layout is run again so it takes that
	/// placement.
	/// </summary>
	public MthCardGroupMult ReOrderNumLeft()
	{
		if (IsFullNum())
			return (MthCardGroupMult)Clone();

		List<MthCardBase> l = new List<MthCardBase>();

		GetLCardInGroup(ref l);

		MthCardGroupMult ret = new MthCardGroupMult();
		
		for(int i = 0; i < l.Count; i++)
		{
			if (l[i] is MthCardEltNum)
			{
				ret.Add(l[i].Clone(), !l[i].IsDeno(), false);
			}
		}

		for(int i = 0; i < l.Count; i++)
		{
			if (!(l[i] is MthCardEltNum))
			{
				ret.Add(l[i].Clone(), !l[i].IsDeno(), false);
			}
		}
		
		ret.ComputeLocal();
		
		ret.ComputeGlobal(Vector2.one, Vector2.zero);
		ret.m_WG2 = m_WG2;
		ret.m_WL2 = m_WL2;
		ret.m_ZG2 = m_ZG2;
		ret.m_ZL2 = m_ZL2;
		ret.ComputeLocal();
		ret.ComputeGlobal(Vector2.one, Vector2.zero);

		return ret;
	}

	/// <summary>
	/// True when any factor sits in the denominator or any nested group reports one.
	/// </summary>
	public override bool ContainDeno()
	{
		foreach (EqtGroupElt e in m_LEqtGroupElt)
		{
			if (!e.m_Positiv)
				return true;

			if (e.m_Value.IsAGroup() && ((MthCardGroupBase)e.m_Value).ContainDeno())
				return true;
		}

		return false;
	}
}
