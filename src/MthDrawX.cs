/*
 * Draws per-card overlays for a given list of cards: layered chain textures during OnGUI, particle
 * emitters and FxBox effect objects placed over each card, and a radar effect centred on one of
 * those cards. Chains are painted directly on each GUI pass. Particles and FxBoxes are scene
 * objects parented under the "ParticleCaisseAll" object and kept in step with the card list by the
 * Update and Compute calls. The radar runs as a small state machine: UpdateRadar starts an
 * ActionRadarDetector when its conditions are met, then advances it on each call until it reports
 * completion, and DrawRadar paints it during OnGUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class MthDrawX
{
	/// <summary>
	/// Chain textures, loaded on first use, one per layer; index n holds the resource chain0(n+1),
	/// so there are six layers and OnGUIDrawAllChain caps the layer count at this length.
	/// </summary>
	Texture2D[] m_ATexChain = new Texture2D[6];
	int m_NbChain;

	public MthLevelInst m_LvlInstanceRoot;
	GameObject m_FxBoxPrefab;

	/// <summary>
	/// Maps each live FxBox to the card it follows; it is keyed by box, so finding a card
	/// (ContainsValue) is a linear scan.
	/// </summary>
	Dictionary<FxBox, MthCardBase> m_DFxBox = new Dictionary<FxBox, MthCardBase>();
	/// <summary>
	/// Scratch list reused by FxBoxUpdate to collect boxes for deletion, because the dictionary
	/// cannot be modified while it is being enumerated.
	/// </summary>
	List<FxBox> m_LFxBoxToRemove = new List<FxBox>();
	
	public MthDrawX()
	{
	}

	public MthDrawX(MthLevelInst _Root)
	{
		m_LvlInstanceRoot = _Root;
		// Starts with no radar in progress, so the first UpdateRadar call takes the start branch.
		m_ActionRadar = null;
	}
	
	/// <summary>
	/// Draws one chain layer centred on the card: the texture is scaled by the card zoom factor and
	/// the rect is grown evenly around the card's visible rect. E.g. card x=100, width 80 and
	/// texture width 120 at zoom 1 give dw=40, so x becomes 80 and width 120, with 20 px overhang
	/// on each side. _WhichChain must be in 0..5.
	/// </summary>
	public void OnGUIDrawOneChain(MthCardBase mcb, int _WhichChain)
	{
		if (m_ATexChain[_WhichChain] == null)
		{
			m_ATexChain[_WhichChain] = Resources.Load("Images/Fx/Chain/chain0"+(_WhichChain+1)) as Texture2D;
		}
		
		Rect r = mcb.GetVisibleCardRect();
		float dw = (m_ATexChain[_WhichChain].width*PrefMgr.m_CardZoomFactor) - r.width;
		float dh = (m_ATexChain[_WhichChain].height*PrefMgr.m_CardZoomFactor) - r.height;
		r.x -= dw/2;
		r.y -= dh/2;
		r.width  = m_ATexChain[_WhichChain].width*PrefMgr.m_CardZoomFactor;
		r.height = m_ATexChain[_WhichChain].height*PrefMgr.m_CardZoomFactor;

		GUI.DrawTexture(GUIUtil.AdaptToScreenR(r), m_ATexChain[_WhichChain]);
	}

	/// <summary>
	/// Stacks layers 0 through NbChain-1, each drawn over the previous one; a count above six is
	/// clipped to the six textures, and zero or less draws nothing.
	/// </summary>
	public void OnGUIDrawAllChain(MthCardBase mcb, int NbChain)
	{
		for(int i = 0, nMax = Mathf.Min(NbChain, m_ATexChain.Length); i<nMax; ++i)
		{
			OnGUIDrawOneChain(mcb, i);
		}
	}

    /// <summary>
    /// Sets each card's layer count to the element count of its own equation side minus one, plus
    /// the number of listed cards on the opposite side. E.g. a card on a left side of 3 elements,
    /// with 2 listed cards on the right, gets 3-1+2 = 4 layers.
    /// </summary>
    public void OnGUIDrawBoxChain(List<MthCardBase> LCardX)
    {
        MthCardLine mcl = MthLevelFunc.GetEqtLine();
        int nbLeft = mcl.m_LeftSide.CountElt();
        int nbRight = mcl.m_RightSide.CountElt();
        int nbOnLeft = 0;
        int nbOnRight = 0;

        // The first pass only counts listed cards per side, because every card's layer count
        // depends on those totals.
        foreach (MthCardBase curCard in LCardX)
        {
            if (MthLevelFunc.CardIsOnLeftBoard(curCard))
                nbOnLeft++;
            else
                nbOnRight++;
        }

        int WhichChain = 0;
        foreach (MthCardBase curCard in LCardX)
        {
            if (MthLevelFunc.CardIsOnLeftBoard(curCard))
                WhichChain = nbLeft - 1 + nbOnRight;
            else
                WhichChain = nbRight - 1 + nbOnLeft;

            OnGUIDrawAllChain(curCard, WhichChain);
        }
    }


	// ################################################################################################
	// ################################################################################################
	// ################################################################################################
	//                             PARTICULE
	// ################################################################################################
	// ################################################################################################
	// ################################################################################################

	public GameObject m_ParticleX;

	/// <summary>
	/// Emitter clones matched to cards by index; the list only grows, and surplus entries are
	/// silenced rather than destroyed.
	/// </summary>
	List<GameObject> m_LXParticleEmitter = new List<GameObject>();

	/// <summary>
	/// Converts a point in a 1024x768 GUI reference space to particle coordinates: the origin moves
	/// to the centre (512,384), y is flipped, 768 px map to 11.4 units, and x is also multiplied by
	/// the screen aspect ratio. E.g. (1024,384) on a 4:3 screen gives x = 512*11.4/1024*4/3 = 7.6
	/// and y = 0.
	/// </summary>
	static public Vector3 ParticuleV2ToV3( Vector2 _V )
	{
		Vector3 V3 = new Vector3();
		V3.x = (_V.x - 512) * 11.4f / 1024 * Screen.width/Screen.height;
		V3.y = -(_V.y - 384) * 11.4f / 768;
		V3.z = 0;
		
		return V3;
	}
	
	/// <summary>
	/// Inverse of ParticuleV2ToV3 for the same screen size: x is divided by the combined scale and
	/// aspect factor, and y is flipped and rescaled. On a 4:3 screen, x = 7.6 maps back to 1024.
	/// </summary>
	static public Vector2 ParticuleV3ToV2( Vector3 _V )
	{
		Vector2 V;	V = default(Vector3);
        float f = 11.4f / 1024 * Screen.width / Screen.height;
		V.x = (_V.x / f) + 512;
		V.y = ( -_V.y *768 / 11.4f + 384);
		
		return V;
	}



    // ------------------------------------------------
    // FxBox
    // ------------------------------------------------

	void CreateNewFxBox(MthCardBase card)
	{
		// Relies on m_FxBoxPrefab, which only FxBoxInit loads, so FxBoxInit must run before
		// FxBoxUpdate can add boxes. The clone goes under ParticleCaisseAll, the same parent that
		// both Kill methods empty.
		GameObject go = Object.Instantiate(m_FxBoxPrefab) as GameObject;
		go.transform.parent = GameObject.Find("ParticleCaisseAll").transform;
		FxBox fx = go.GetComponent<FxBox>();
		fx.m_Card = card;
		
		m_DFxBox.Add(fx, card);
	}
	
	/// <summary>
	/// Adds one box per listed card whether or not that card already has one; FxBoxUpdate is the
	/// path that adds boxes only for cards without one.
	/// </summary>
	public void FxBoxInit(List<MthCardBase> LCardX)
	{
		if (m_FxBoxPrefab == null)
		{
			m_FxBoxPrefab = Resources.Load("Anims/FxBox/FxBoxPrefab") as GameObject;
		}
		
		foreach (MthCardBase mcb in LCardX)
		{
			CreateNewFxBox(mcb);
		}
	}
	
	public void FxBoxSetVisible(bool isVisible)
	{
		foreach (KeyValuePair<FxBox, MthCardBase> kvpFxBoxDrawX in m_DFxBox)
		{
			FxBox fbx = kvpFxBoxDrawX.Key;
			fbx.gameObject.SetActive(isVisible);
		}
	}
	
	/// <summary>
	/// Only starts each box's own disappear behaviour; the boxes stay in m_DFxBox until FxBoxKill
	/// or FxBoxUpdate removes them.
	/// </summary>
	public void FxBoxStartDisappear()
	{
		foreach (KeyValuePair<FxBox, MthCardBase> kvpFxBoxDrawX in m_DFxBox)
		{
			kvpFxBoxDrawX.Key.StartDisappear();
		}
	}
	
	public void FxBoxHide()
	{
		FxBoxSetVisible(false);
	}
	
	public void FxBoxShow()
	{
		FxBoxSetVisible(true);
	}
	
	/// <summary>
	/// Destroys every child of ParticleCaisseAll, which includes the particle emitter clones as
	/// well as the boxes, then forgets all boxes. A missing parent is skipped.
	/// </summary>
	public void FxBoxKill()
	{
		GameObject goAll = GameObject.Find("ParticleCaisseAll");
		if (goAll != null)
		{
			foreach (Transform tr in goAll.transform)
			{
				Object.Destroy(tr.gameObject);
			}
		}
		
		m_DFxBox.Clear();
	}
	
	/// <summary>
	/// Brings the boxes into line with the card list. First, every card without a box gets one.
	/// Then, only when there are more boxes than listed cards, boxes whose card has left the list
	/// are destroyed.
	/// </summary>
	public void FxBoxUpdate(List<MthCardBase> LCardX)
	{
		// 1) Adding
		foreach(MthCardBase mcb in LCardX)
		{
			if (!m_DFxBox.ContainsValue(mcb))
			{
				CreateNewFxBox(mcb);
			}
		}
		
		// 2) Removing
		if (LCardX.Count < m_DFxBox.Count)
		{
			// Find the boxes whose card is no longer in LCardX
			foreach (KeyValuePair<FxBox, MthCardBase> kvpFxBoxDrawX in m_DFxBox)
			{
				if (!LCardX.Contains(kvpFxBoxDrawX.Value))
				{
					m_LFxBoxToRemove.Add(kvpFxBoxDrawX.Key);
				}								
			}
			
			// Deletion happens after the scan, outside the dictionary enumeration.
			foreach (FxBox fxX in m_LFxBoxToRemove)
			{
				m_DFxBox.Remove(fxX);
				Object.Destroy(fxX.gameObject);
			}
			m_LFxBoxToRemove.Clear();
		}
	}

	/// <summary>
	/// Keeps one emitter per card: it clones the ParticleCaisseSeule template until there are
	/// enough, positions and enables the emitters through XParticleMove, colours each one by its
	/// card's m_IsRecto, and stops emission on leftover emitters. Card i always drives emitter i.
	/// </summary>
	public void XParticleCompute( List<MthCardBase> LCardX )
	{
		if (m_ParticleX == null)
		{
			// The template is found by name once and then cached.
			m_ParticleX = GameObject.Find("ParticleCaisseSeule");
		}

		
		while (m_LXParticleEmitter.Count < LCardX.Count)
		{
			// Duplicate
			GameObject go = (GameObject)Object.Instantiate(m_ParticleX);
			go.transform.parent = GameObject.Find("ParticleCaisseAll").transform;
			
			// Add to list
			m_LXParticleEmitter.Add(go);
		}
		
		XParticleMove(LCardX);
		
		for (int i=0; i<LCardX.Count && i<m_LXParticleEmitter.Count; ++i)
		{
			bool _IsRecto = LCardX[i].m_IsRecto;
			
			ParticleAnimator particleAnimator = m_LXParticleEmitter[i].GetComponent<ParticleAnimator>();
			Color[] colors = particleAnimator.colorAnimation;
			
			// Recto cards cycle yellow and red over the animator's five colour keys, and the other
			// face cycles green and blue; the edited array is then passed back through the
			// property.
			if (_IsRecto)
			{
				colors[0] = Color.yellow;
				colors[1] = Color.red;
				colors[2] = Color.yellow;
				colors[3] = Color.red;
				colors[4] = Color.yellow;
			}
			else
			{
				colors[0] = Color.green;
				colors[1] = Color.blue;
				colors[2] = Color.blue;
				colors[3] = Color.blue;
				colors[4] = Color.green;
			}
			
			particleAnimator.colorAnimation = colors;
		}
		
		// Finally, stop emitter in excess
		for (int i=LCardX.Count; i<m_LXParticleEmitter.Count; ++i)
		{
			// Surplus emitters are kept for reuse; XParticleMove turns them back on if the list
			// grows again.
			m_LXParticleEmitter[i].particleEmitter.emit = false;
		}
	}
	
	/// <summary>
	/// Empties the same parent as FxBoxKill, so FxBox objects are destroyed along with the
	/// emitters.
	/// </summary>
	public void XParticleKill()
	{
		GameObject goAll = GameObject.Find("ParticleCaisseAll");
		foreach (Transform tr in goAll.transform)
		{
			Object.Destroy(tr.gameObject);
		}
	}

	/// <summary>
	/// Applies to every emitter, including the surplus ones that XParticleCompute silenced.
	/// </summary>
	public void XParticleShow(bool _ShowON)
	{
		for (int i=0; i<m_LXParticleEmitter.Count; ++i)
		{
			m_LXParticleEmitter[i].particleEmitter.emit = _ShowON;
		}
	}
	
	/// <summary>
	/// Places emitter i at the centre of card i's m_WG2 rect, converted to particle space, and
	/// turns its emission on.
	/// </summary>
	public void XParticleMove( List<MthCardBase> _LCardX )
	{
		for (int i=0; i<_LCardX.Count && i<m_LXParticleEmitter.Count; ++i)
		{
			Rect r  = _LCardX[i].m_WG2;
			m_LXParticleEmitter[i].transform.localPosition = ParticuleV2ToV3(r.center);
			m_LXParticleEmitter[i].particleEmitter.emit = true;
		}
	}



	// ################################################################################################
	// ################################################################################################
	// ################################################################################################
	//                             RADAR
	// ################################################################################################
	// ################################################################################################
	// ################################################################################################

	float m_TimeLastRadar = 0;
	/// <summary>
	/// The running radar, or null when none is running; UpdateRadar uses it as its state flag.
	/// </summary>
	ActionRadarDetector m_ActionRadar;
	/// <summary>
	/// Card the running radar follows; set by StartRadar.
	/// </summary>
	MthCardBase m_RadarCenter;

	/// <summary>
	/// Either starts a radar or advances the running one. With m_ShowRadarWhenWrong on, a radar
	/// starts when moves exceed the best count by more than five and more than 30 s have passed
	/// since the last radar, or at once when R is pressed. Because &amp;&amp; binds tighter than
	/// ||, the key skips both tests. E.g. a best count of 4 needs 10 moves, and since
	/// m_TimeLastRadar starts at 0, the automatic trigger cannot fire before 30 s.
	/// </summary>
	public void UpdateRadar(int _NbMove, int _NbBest, List<MthCardBase> _LCardX)
	{
		if (m_ActionRadar == null) // radar
		{
		    if (PrefMgr.m_ShowRadarWhenWrong)
		    {
		        if ((_NbMove > (_NbBest + 5)) && (Time.time > (30 + m_TimeLastRadar))
		            || Input.GetKeyDown(KeyCode.R))
		        {
		            // Start a radar
		            m_ActionRadar = StartRadar(_LCardX);
		            if (m_ActionRadar != null)
		            {
		                m_ActionRadar.StartAction();
		            }
		            // The timer resets even when StartRadar returned null for an empty list, so
		            // the next automatic attempt waits another 30 s.
		            m_TimeLastRadar = Time.time;
		        }
		    }
		}
		else
		{
			// Re-centres on the card's current m_WG2 centre on every call, so the radar follows
			// the card; a false result from DoAction marks the radar finished and frees the slot.
			m_ActionRadar.UpdateCenter(m_RadarCenter.m_WG2.center);
			if (m_ActionRadar.DoAction() == false)
			{
				m_ActionRadar = null;
			}				
		}

	}

    public void DrawRadar()
    {
        if (m_ActionRadar != null)
        {
            m_ActionRadar.OnGUI();
        }
    }

    /// <summary>
    /// Builds a radar around one randomly chosen card, using the visible rects of every other card
    /// on that card's equation side as blocks. Random.Range on ints excludes the upper bound, so
    /// any index 0..Count-1 can be chosen. Returns null for an empty list. The side is cast to
    /// MthCardGroupAdd, so it must be of that type.
    /// </summary>
    public ActionRadarDetector StartRadar(List<MthCardBase> LCardX)
    {
        if (LCardX.Count == 0)
            return null;

        ActionRadarDetector Action = new ActionRadarDetector();

        int _WhichCard = 0;
        if (LCardX.Count > 1)
        {
            _WhichCard = UnityEngine.Random.Range(0, LCardX.Count);
        }

        m_RadarCenter = LCardX[_WhichCard];

        Action.SetCenter(LCardX[_WhichCard].m_WG2.center);

        bool _OnLeft = MthLevelFunc.CardIsOnLeftBoard(LCardX[_WhichCard]);

        MthCardLine mclEQ = MthLevelInst.m_Instance.GetEqtLine();
        MthCardGroupAdd mcgaMovingSide = (MthCardGroupAdd)((_OnLeft) ? mclEQ.m_LeftSide : mclEQ.m_RightSide);

        List<Rect> LRect = new List<Rect>();
        AddAllRect(LRect, mcgaMovingSide, LCardX[_WhichCard]);
        Action.SetLBlock(LRect);

        return Action;
    }

	/// <summary>
	/// Walks the group tree depth first, recursing into nested groups and adding the visible rect
	/// of every leaf card except _CardX, which is compared by reference.
	/// </summary>
	void AddAllRect( List<Rect> _LR, MthCardGroupBase _mcgb, MthCardBase _CardX)
	{
		foreach (MthCardGroupBase.EqtGroupElt evg in _mcgb.m_LEqtGroupElt)
		{
			if (evg.m_Value is MthCardGroupBase)
			{
				AddAllRect(_LR, (MthCardGroupBase)evg.m_Value, _CardX);				
			}
			else
			{
				if( evg.m_Value != _CardX)
				{
					_LR.Add( evg.m_Value.GetVisibleCardRect() );
				}
			}
		}
	}
}
