/*
 * Represents a card whose value is a string, where a leading '-' marks the card's verso (negated)
 * face. SetValue looks up the card's prototype from MthCardBk by value and card type, then takes
 * the recto or verso texture from it and sizes the local and global rects to match. Turn toggles
 * the '-' and goes back through SetValue. The comparisons treat equal strings as the same value
 * and a string that differs only by a '-' prefix as the opposite value, handing mixed comparisons
 * to group and complex cards. Drawing uses static textures, shared by every card, that are loaded
 * on first use and cleared by Kill.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

public class MthCardEltStr : MthCardBase 
{
	/// <summary>
	/// Prototype found from the value and card type; it supplies the textures, the decal offsets,
	/// the transparency flag and the card name printed by PrintAsJSON.
	/// </summary>
	public MthCardPto m_Pto;
	
	public string m_StrValue;
	/// <summary>
	/// When true, DrawCardOnly_LL overlays m_LockTex centred on the card.
	/// </summary>
	public bool m_Locked = false;
	
	public float m_TimeStart = 0.0f;
	public List<Texture2D> m_LTex = null;
	
	/// <summary>
	/// Run on each draw by DrawCardOnly_LL and dropped as soon as its OnGUI returns false.
	/// </summary>
	public ActionBase m_ActionDraw = null;
	
	/// <summary>
	/// These four statics are loaded lazily by DrawShadow and DrawCardOnly; Kill sets them back to
	/// null, so the next draw by any card loads them again.
	/// </summary>
	public static Texture2D m_TexShadow  = null; 
	public static Texture2D m_TexShadow2 = null;
	public static Texture2D m_TexSnap = null;
	public static Texture2D m_TexSnapSelected = null;
	
	/// <summary>
	/// Loaded once when the class is initialised, and Kill does not clear it.
	/// </summary>
	public static Texture2D m_LockTex = Resources.Load("Images/Fx/zeroSeul") as Texture2D;
	
	/// <summary>
	/// Rects default to 128x128, and m_StrValue stays null, so Turn returns without doing anything
	/// until SetValue is called.
	/// </summary>
	public MthCardEltStr()
	{
		m_WL2 = new Rect(0.0f,0.0f,128.0f,128.0f);
		m_WG2 = new Rect(0.0f,0.0f,128.0f,128.0f);
		m_ZL2 = PrefMgr.GetCardZoomVector();
	}
	
	public MthCardEltStr(string _value,MthCardPto.CardType _CardType)
	{
		// The type must be set before SetValue, because the prototype lookup uses it.
		m_CardType = _CardType;
		m_WL2 = new Rect(0.0f,0.0f,128.0f,128.0f);
		m_WG2 = new Rect(0.0f,0.0f,128.0f,128.0f);
		m_ZL2 = PrefMgr.GetCardZoomVector();

		// The value must be non-empty, since SetValue reads its first character.
		SetValue(_value);
	}
	
	public bool IsGauffre()
	{
		return m_StrValue=="Gauffre";
	}
	
	public void SetValue(string _value)
	{
		m_StrValue = _value;

		// The prototype is looked up with the value exactly as given, including any leading '-'.
		m_Pto = MthCardBk.FindCardPto(_value,m_CardType);

		// checker si ca n'est pas de recto simple
		if (m_StrValue[0] == '-')
			m_IsRecto = false;
		else
			m_IsRecto = true; 

		// The texture is only fetched when none is held yet, so after Turn the old face stays in
		// m_Tex until DrawCardOnly fetches it again.
		if (m_Tex == null)	
			m_Tex = m_Pto.GetTexture(m_IsRecto);

		if (m_Tex == null)
			Debug.Log("Texture in Proto of Card ("+_value+") not found");
		
		m_DecalCardX = m_Pto.m_DecalCardX;
		m_DecalCardY = m_Pto.m_DecalCardY;
		
		// Without a texture the rects keep their previous size, for example the constructor's
		// 128x128.
		if (m_Tex!=null)
		{
			float texwidth  = m_Tex.width ;
			m_WL2.width = (float)texwidth;
			m_WG2.width = (float)texwidth;
			float texheight = m_Tex.height;
			m_WL2.height = (float)texheight;
			m_WG2.height = (float)texheight;
		}
	}
	
	public override void ReloadTex()
	{
		// Only the prototype is refreshed; m_Tex picks up the new texture on the next
		// DrawCardOnly.
		m_Pto = MthCardBk.FindCardPto(m_StrValue,m_CardType);
	}
	
	public override void Turn()
	{
		// Cards built with the default constructor have no value yet, so Turn has nothing to do.
		if (m_StrValue == null)
			return;
		
		// For example, "a" becomes "-a" and then "a" again, and each call goes through SetValue so
		// that the face and prototype follow the value.
		if (m_StrValue[0] == '-')
			SetValue(m_StrValue.Substring(1));
		else SetValue("-"+m_StrValue);
	}
	
	/// <summary>
	/// Identity depends only on the string: card type, position and graphics are ignored.
	/// </summary>
	public override bool IsIdentic(MthCardBase _src)
	{
		if (_src is MthCardEltStr)
		{
			MthCardEltStr mcs = (MthCardEltStr)_src;
			if (m_StrValue == mcs.m_StrValue)
				return true;
		}
	
		return false;
	}	

	public override bool IsIdentic_Undo(MthCardBase _src)
	{
		// c'est comme la methode IsIdentic, elle teste si tout est identique
		return this.IsIdentic(_src);
	}
	
	public override bool IsSameValue(MthCardBase _src)
	{
		// A type mismatch, such as a Number card against a Letter card, is never treated as the
		// same value, even when the strings are equal.
		if (!AreCompatibleTypeForSimplification(this, _src))
			return false;

		return this.IsIdentic(_src);
	}
	
	private bool IsSameCardType(MthCardEltStr _Other)
	{
		return (this.m_CardType == _Other.m_CardType);
	}
	
	private bool IsOppositeValue_LL(MthCardEltStr _Other)
	{
		// For example, "a" and "-a" are opposites whichever of the two cards holds the '-'.
		return ("-"+this.m_StrValue == _Other.m_StrValue || this.m_StrValue == "-"+_Other.m_StrValue);
	}
	
	public override bool IsOppositeValue(MthCardBase _src)
	{
		if (!AreCompatibleTypeForSimplification(this, _src))
			return false;

		if (_src is MthCardEltStr)
		{
			MthCardEltStr mcs = (MthCardEltStr) _src;			
			return IsOppositeValue_LL(mcs);
		}
		else if (_src is MthCardGroupMult)
		{
			// A product card compares itself against this card, and only an opposite-sign result
			// counts here.
			return (_src.CompareAbsoluteValue(this) == MthCardBase.ComparedAbsoluteValue.OppositeSign);
		}
		
		return false;
	}

	public override MthCardBase.ComparedAbsoluteValue CompareAbsoluteValue(MthCardBase _src)
	{
		// Group and complex cards know their own contents, so the comparison is delegated to them;
		// only string cards reach the checks below.
		if (_src is MthCardGroupMult || _src is MthCardGroupAdd)  return _src.CompareAbsoluteValue(this);

		if (_src is MthCardEltCpx) return ((MthCardEltCpx)_src).CompareAbsoluteValue(this);	
		
		if (IsSameValue(_src)) 
			return MthCardBase.ComparedAbsoluteValue.SameSign;

		if (IsOppositeValue(_src))
			return MthCardBase.ComparedAbsoluteValue.OppositeSign;

		return MthCardBase.ComparedAbsoluteValue.DifferentValue;
	}	

	public override void DrawShadow()
	{
		if (m_ShowCard == false)
			return;
		
		// Phantom or translucent cards draw no shadow.
		if (m_IsPhantom || m_Color.a < 1.0f)
			return;
		
		if (m_Pto.m_IsTransparent)
			return;
		
		if (m_TexShadow == null)
			m_TexShadow  = Resources.Load("Images/Cartes/carteOmbr1") as Texture2D;
		if (m_TexShadow2 == null)
			m_TexShadow2 = Resources.Load("Images/Cartes/carteOmbr2") as Texture2D;		
		
		Rect rdraw = m_WG2;
		
		if (m_ShowShadow && !(this is MthCardEltBubble))
		{
			// The shadow size comes from a fixed 128 base scaled by the global zoom, not from the
			// texture size.
			rdraw.width = 128.0f * m_ZG2.x;
			rdraw.height = 128.0f * m_ZG2.y;
			rdraw = GUIUtil.AdaptToScreenR(rdraw);
			
			GUI.DrawTexture(rdraw,m_TexShadow);
		}
	}


	/// <summary>
	/// The caller passes _rdraw already adapted to the screen, while the lock rect is built from
	/// m_WG2 and adapted here.
	/// </summary>
	public virtual void DrawCardOnly_LL(Rect _rdraw)
	{	
		GUI.DrawTexture(_rdraw,m_Tex);
		
		Rect rlock = new Rect(m_WG2.x, m_WG2.y, m_LockTex.width * m_ZG2.x, m_LockTex.height * m_ZG2.y);				 
		rlock = GeometryUtil.SyncRectCenter(rlock, m_WG2);
		
		if (m_Locked)
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(rlock), m_LockTex);
		
		if (m_ActionDraw!=null)
			m_ActionDraw = m_ActionDraw.OnGUI() ? m_ActionDraw : null;
	}


	public override void DrawCardOnly()
	{
		// Fetched on every draw so that the face shown follows m_IsRecto after Turn.
		m_Tex = m_Pto.GetTexture(m_IsRecto);
		
		// The halo textures are loaded even when the card is hidden.
		if (m_TexSnap==null)
			m_TexSnap  = Resources.Load("Images/Fx/halo") as Texture2D;
		if (m_TexSnapSelected==null)
			m_TexSnapSelected  = Resources.Load("Images/Fx/halo4") as Texture2D;
		
		if (m_ShowCard == false)
			return;
		
		GUI.color = m_Color;

		if (m_IsPhantom)
		{
			Color co = m_Color;
			// A phantom card is drawn at half its alpha; for example, 0.8 becomes 0.4.
			co.a = 0.5f * m_Color.a;
			GUI.color = co;
		} 
		
		if (m_Tex == null)
			m_Logger.Debug("Tex null");


		Rect rdraw = m_WG2;

		rdraw.x += m_GraphicDecalage.x;
	    rdraw.y += m_GraphicDecalage.y;

		// The prototype decal is scaled by the global zoom; for example, a decal of 8 at zoom 0.5
		// adds 4 pixels.
		rdraw.width += m_DecalCardX * m_ZG2.x;
		rdraw.height += m_DecalCardY * m_ZG2.y;

		rdraw = GUIUtil.AdaptToScreenR(rdraw);

		DrawCardOnly_LL(rdraw);
			
		// White is restored so that the halo and later GUI drawing are not tinted.
		GUI.color = new Color(1.0f,1.0f,1.0f,1.0f);

		
		Rect rsnap = GetVisibleCardRect();

		// When the card is snap-selected, the selected halo replaces the plain snap halo.
		if (m_IsSnapSelected)
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(rsnap), m_TexSnapSelected);
		else
			if (m_IsSnapPossible)
				GUI.DrawTexture(GUIUtil.AdaptToScreenR(rsnap), m_TexSnap);
	}

	public override MthCardBase Clone()
	{	
		// The clone is rebuilt through the constructor, so its prototype and texture are looked up
		// again rather than shared.
		MthCardEltStr mcs = new MthCardEltStr(m_StrValue,m_CardType);
		
		mcs.CopyGraphicInfo(this);
		
		mcs.m_ShowCard = this.m_ShowCard;
		mcs.m_InputCardBlocked = this.m_InputCardBlocked;
		
		return mcs;		
	}

	/// <summary>
	/// Builds the product (-1)·value from two non-negated factors, giving a new card and leaving
	/// this one unchanged.
	/// </summary>
	public override MthCardBase Negate()
	{
		MthCardGroupMult mcgm = new MthCardGroupMult();
		
		mcgm.CopyGraphicInfo(this);
		
		mcgm.m_LEqtGroupElt.Add(new MthCardGroupBase.EqtGroupElt(true, new MthCardEltNum(-1,m_CardType)));

		mcgm.m_LEqtGroupElt.Add(new MthCardGroupBase.EqtGroupElt(true, new MthCardEltStr(m_StrValue,m_CardType)));
		
		return mcgm;
	}
	
	public override int CountElt()
	{
		return 1;
	}
	
	public override void CountCard(ref int _NbFound,MthCardEltStr _mces,bool _LookInCardCpxValue = false)
	{
		// Searching for "a" counts both "a" and "-a"; searching for "-a" matches only "-a".
		if (_mces.m_StrValue == m_StrValue)
			_NbFound ++;
		
		if (("-"+_mces.m_StrValue) == m_StrValue)
			_NbFound ++;
	}
	
	public override void CountCard(List<MthCardBase> _LMcb, MthCardEltStr _mces, bool _LookInCardCpxValue = false)
	{
		if (_mces.m_StrValue == m_StrValue) _LMcb.Add(this);		
		if (("-" + _mces.m_StrValue) == m_StrValue) _LMcb.Add(this); 
	}
	
	public MthCardEltStr GetOpposite()
	{
		// The clone is turned, so the original stays unchanged; "0" is returned as is.
		MthCardEltStr mces = this.Clone() as MthCardEltStr;
		
		if (m_StrValue == "0")
			return mces;
	
		mces.Turn();
    
		return mces;
	}
	
	public override Vector2 ComputeLocal()
	{
		// la dimension en pixel de la carte (il manque les paddigs intégrés dans l'image)
		 
		if (m_Tex!=null)
		{
			// Size is the texture minus the decal, times the zoom factor; for example, (128 - 8) ·
			// 0.5 = 60. Without a texture the previous m_OrigineSize is kept.
			m_OrigineSize.x = (m_Tex.width  - m_DecalCardX) * PrefMgr.m_CardZoomFactor;
			m_OrigineSize.y = (m_Tex.height - m_DecalCardY) * PrefMgr.m_CardZoomFactor;
		}
		
		m_WL2.width  = m_OrigineSize.x;
		m_WL2.height = m_OrigineSize.y;

		return m_OrigineSize;
	}
	
	public override string PrintAsJSON()
	{
		var str = String.Empty;
		
		// The sign comes from m_IsRecto and the name from the prototype, whereas Print returns the
		// raw string.
		if (!m_IsRecto)
			str += "-";
		
		str += m_Pto.m_CardName;
		
		return str;	
	}
	
	public override string Print()
	{
		return m_StrValue;
	}
	
	public override string ToString()
	{
		return String.Format("{0}, StrValue: {1}",
			 base.ToString(), m_StrValue);
	}
	
	public void Lock(bool _value)	
	{
		m_Locked = _value;
	}

	/// <summary>
	/// Returns false only for two string cards, neither of them MthCardEltNum, when one has the
	/// Number type and the other has the Letter or Transparent type; any other pair passes.
	/// </summary>
	public static bool AreCompatibleTypeForSimplification(MthCardBase mcb1, MthCardBase mcb2)
	{
		// on teste si les cartes sont bien du même type (chiffre avec chiffre, lettre sur lettre)
		// on n'autorise pas les transparentes a correspondre aux lettres
		if (!(mcb1 is MthCardEltStr))
			return true;

		if (!(mcb2 is MthCardEltStr))
			return true;

		if (mcb1 is MthCardEltNum)
			return true;

		if (mcb2 is MthCardEltNum)
			return true;

		if (mcb1.m_CardType == MthCardPto.CardType.Number)
		{
			if (mcb2.m_CardType == MthCardPto.CardType.Letter  ||
				mcb2.m_CardType == MthCardPto.CardType.Transparent)
				return false;
		}

		if (mcb2.m_CardType == MthCardPto.CardType.Number)
		{
			if (mcb1.m_CardType == MthCardPto.CardType.Letter  ||
				mcb1.m_CardType == MthCardPto.CardType.Transparent)
				return false;
		}
		return true;
	}

	override public void Kill()
	{
		// on garde la pièce X pour la suite ....
		if (m_StrValue == "x" || m_StrValue == "-x")
			return;		

		m_Tex = null;
		
		// The statics are shared, so clearing them affects every card until the next draw reloads
		// them.
		m_TexShadow = null;
		m_TexShadow2 = null;
		
		m_TexSnap = null;
		m_TexSnapSelected = null;
		
		if (m_LTex != null)
		{
			for(int i=0;i<m_LTex.Count;i++)
				m_LTex[i] = null;

			m_LTex.Clear();
		}

		m_LTex = null;

		m_ActionDraw = null;

		if (m_Pto!=null)
		{
			// The image fields are nulled on the prototype object itself, which affects any other
			// card holding the same object.
			m_Pto.m_Image = null;
			m_Pto.m_ImInv = null;
			
			m_Pto.m_AnimLastImage = null;
			
			m_Pto.m_TexIma = null;
			m_Pto.m_TexInv = null;
			
			m_Pto = null;
		}
	}
}
