/*
 * Card animations and one-shot board edits, each built as an action object with a StartAction, a
 * DoAction polled until it returns false, and for some an OnGUI and an EndAction. Timed animations
 * keep a start time and turn elapsed time into a 0..1 fraction that drives offsets, alpha or zoom.
 * Composite actions (ActionAnimKillZero, ActionCardIndeGoToCard) chain smaller actions through
 * ActionSerie and ActionParallel. Temporary clones are drawn by adding them to
 * MthLevelInst.m_Instance.m_LCardInde and are dropped from that list when the sequence ends.
 */
using System.Collections.Generic;
using UnityEngine;

/***********************************************************************************************************
*****************************************ACTION CARD***********************************************************
***********************************************************************************************************/
public class ActionAnimKill1 : ActionCardBase
{
	public enum Direction {Up,Down,Left,Right};
	//////////////////////OUTPUTS//////////////////////
	public MthCardCapsule m_Capsule = null;
	//////////////////////INPUTS//////////////////////
	public MthCardBase m_ManipulatedCard = null;
	public bool m_BlockMovement = false;
	public float m_TimeStart = 0;
	public float m_HowLong = 0.125f;
	public ActionAnimKill1.Direction m_Direction = ActionAnimKill1.Direction.Left;
	public Vector2 m_ZoomStart = Vector2.one;
	public Vector2 m_ZoomEnd = Vector2.one;
	/// <summary>
	/// m_ZoomEnd and m_ZoomStart both start equal to the card's m_ZL2, so the zoom interpolation in
	/// DoAction leaves m_ZL2 unchanged unless one of them is set after construction.
	/// </summary>
	public ActionAnimKill1(MthCardBase _Card,ActionAnimKill1.Direction _direction, float _animDuration = 0.25f)
	{
		SetCard(_Card);
		this.m_Direction = _direction;
		this.m_HowLong = _animDuration;
		m_ZoomEnd = m_ZoomStart = m_Card.m_ZL2;

		m_BlockMovement = true;
	}
	public override void StartAction()
	{
		// A card with a parent is wrapped in an MthCardCapsule and the capsule is animated
		// instead; a root card is animated directly.
		if (m_BlockMovement&& m_Card.m_Parent != null)
			m_Capsule = new MthCardCapsule(m_Card);
		if (m_BlockMovement && m_Capsule != null) {
			m_ManipulatedCard = m_Capsule;

		} else
			m_ManipulatedCard = m_Card;
		m_TimeStart = Time.time;
		m_ManipulatedCard.m_IsBehind = true;
		m_ManipulatedCard.m_PercentMvtBehindX = 0;
		m_ManipulatedCard.m_PercentMvtBehindY = 0;
		m_ManipulatedCard.SetAlpha(1);

	}
	public override bool DoAction()
	{
		float HowLongElapsed = Time.time - m_TimeStart;
		// Once the duration has passed the offset is pinned to exactly -1 or 1 so the card ends
		// fully off, whatever frame time overshoot there was.
		if (HowLongElapsed >= m_HowLong)
		{
			switch (m_Direction)
			{
			case ActionAnimKill1.Direction.Left: 
				m_ManipulatedCard.m_PercentMvtBehindX = -1;
				break;
			case ActionAnimKill1.Direction.Right: 
				m_ManipulatedCard.m_PercentMvtBehindX = 1;
				break;
			case ActionAnimKill1.Direction.Up: 
				m_ManipulatedCard.m_PercentMvtBehindY = -1;
				break;
			case ActionAnimKill1.Direction.Down: 
				m_ManipulatedCard.m_PercentMvtBehindY = 1;
				break;
 
			}
			m_Card.SetAlpha(0);
			m_Card.m_ZL2 = m_ZoomEnd;
			// The capsule only exists for the slide and is destroyed here.
			if (m_ManipulatedCard == m_Capsule)
				m_Capsule.Destroy();
			// A card that still has a parent at the end of the slide is detached from it. A card
			// that was a root at StartAction has no parent and is left as it is.
			if (m_Card.m_Parent != null)
				m_Card.m_Parent.RemoveChild(m_Card);
			return false;
		}
		switch (m_Direction)
		{
		case ActionAnimKill1.Direction.Left: 
			// Example: duration 0.25 and 0.1 elapsed gives fraction 0.4, so X offset is -0.4 for
			// Left and alpha below becomes 0.6.
			m_ManipulatedCard.m_PercentMvtBehindX = -HowLongElapsed / m_HowLong;
			break;
		case ActionAnimKill1.Direction.Right: 
			m_ManipulatedCard.m_PercentMvtBehindX = HowLongElapsed / m_HowLong;
			break;
		case ActionAnimKill1.Direction.Up: 
			m_ManipulatedCard.m_PercentMvtBehindY = -HowLongElapsed / m_HowLong;
			break;
		case ActionAnimKill1.Direction.Down: 
			m_ManipulatedCard.m_PercentMvtBehindY = HowLongElapsed / m_HowLong;
			break;

		}
		m_Card.SetAlpha(1- HowLongElapsed / m_HowLong);
		m_Card.m_ZL2 = m_ZoomStart + (m_ZoomEnd - m_ZoomStart) * HowLongElapsed / m_HowLong;
		return true;

	}
}
/// <summary>
/// Shakes a card horizontally with a damped sine through m_GraphicDecalage.x, then resets the
/// offset.
/// </summary>
public class ActionAnimKill1Forbidden : ActionCardBase
{
	public float m_TimeStart = 0;
	public float m_HowLong = 0.35f;
	public ActionAnimKill1Forbidden(MthCardBase _Card)
	{
		SetCard(_Card);
	}
	public override void StartAction()
	{
		m_TimeStart = Time.time;
		m_Card.m_IsBehind = true;
	}
	public override bool DoAction()
	{
		float HowLongElapsed = Time.time - m_TimeStart;
		if (HowLongElapsed >= m_HowLong)
		{
			// Zeroing the offset at the end puts the card back exactly where it was drawn before
			// the shake.
			this.m_Card.m_GraphicDecalage.x = 0;
			return false;
		}

		// With t = elapsed / m_HowLong, the offset is 20·sin(12πt)·e^(-3t): six full oscillations
		// over the duration, with the amplitude decaying from 20 to about 1 at t = 1.
		this.m_Card.m_GraphicDecalage.x = 20 * Mathf.Sin(HowLongElapsed / m_HowLong * 12 * 3.1415926F) * Mathf.Exp( -3 * HowLongElapsed / m_HowLong);

		return true;
	}
}
/// <summary>
/// Plays a sequence where every card under a group spins into a zero card, then the zero spins
/// away, and finally the group is removed or replaced by a fresh zero card.
/// </summary>
public class ActionAnimKillZero : ActionCardBase
{
	bool m_DoAction = false;
	MthCardBase m_Zero;
	MthCardBase m_ZeroClone;
	MthCardGroupBase m_CardToKill;
	List<MthCardBase> m_LCardToKill = new List<MthCardBase>();
	List<MthCardBase> m_LCardInde = new List<MthCardBase>();
	ActionSerie m_ActSerie = new ActionSerie();
	ActionParallel m_ActPara = new ActionParallel();
	ActionCardRotation m_ActRot;
	MthCardBase CZero;
	public ActionAnimKillZero(MthCardBase _zero, MthCardGroupBase _cardToKill)
	{
		m_Zero = _zero;
		SetCard(_zero);
		m_CardToKill = _cardToKill;

		// The clone gets its global rect and zoom as local values so it can be drawn on its own,
		// outside any parent.
		m_ZeroClone = m_Zero.Clone();
		m_ZeroClone.m_WL2 = m_ZeroClone.m_WG2;
		m_ZeroClone.m_ZL2 = m_ZeroClone.m_ZG2;

		// CZero is the replacement card put on the board in EndAction when the group is the only
		// element left.
		CZero = new MthCardEltNum(0,RlRuleMgr.PreferedCardType);
		CZero.m_WG2 = _zero.m_WG2;
		CZero.m_WL2 = _zero.m_WL2;
		CZero.m_ZG2 = _zero.m_ZG2;
		CZero.m_ZL2 = _zero.m_ZL2;
	}
	public override void StartAction()
	{
		m_Zero.BlockCardInput(true);
		m_CardToKill.BlockCardInput(true);
		m_DoAction = true;
		// Collects the group's descendants; the zero itself is removed from the list so it is not
		// sent into itself.
		m_CardToKill.GetAllChildRecus(ref m_LCardToKill);
		m_LCardToKill.Remove(m_Zero);
		ActionParallel ActParaIsol = new ActionParallel();
		for (int Cpt = 0; Cpt<m_LCardToKill.Count; Cpt++)
		{
			ActionSerie ActWaitMove = new ActionSerie();
			// Each card waits 0.3 s times its index before moving. Example with three cards:
			// starts at 0, 0.3 and 0.6 s, each lasting 0.7 s, so this stage ends at 1.3 s, and the
			// 0.5 s zero zoom after it ends at 1.8 s.
			ActWaitMove.AddAction(new ActionWait(Cpt* 0.3f));
			MthCardBase CdIso = m_LCardToKill[Cpt].Clone();
			CdIso.m_WL2 = m_LCardToKill[Cpt].m_WG2;
			CdIso.m_ZL2 = m_LCardToKill[Cpt].m_ZG2;
			CdIso.m_WG2 = m_LCardToKill[Cpt].m_WG2;
			CdIso.m_ZG2 = m_LCardToKill[Cpt].m_ZG2;
			m_LCardInde.Add(CdIso);
			MthLevelInst.m_Instance.m_LCardInde.Add(CdIso);
			
			
			ActionParallel ActMoveRot = new ActionParallel();
			
			//Insertion un par un des cartes dans _zero
			ActionCardDelegate ActReinsert = new ActionCardDelegate(CdIso);
			ActReinsert.StartActionEvent += delegate {
				// Removing and re-adding moves the clone to the end of the independent list right
				// as its move starts.
				MthLevelInst.m_Instance.m_LCardInde.Remove(ActReinsert.m_Card);
				//mettre le nombre au premier plan pour lui
				MthLevelInst.m_Instance.m_LCardInde.Add(ActReinsert.m_Card);
			};
			
			
			ActMoveRot.AddAction(new ActionCardZoom(CdIso,Vector2.zero,0.7f));
			ActMoveRot.AddAction(new ActionCardTurnAround(CdIso,m_ZeroClone,0.7f));
			
			ActWaitMove.AddAction(ActReinsert);
			ActWaitMove.AddAction(ActMoveRot);
			ActParaIsol.AddAction(ActWaitMove);
		}
		
		m_ActSerie.AddAction(ActParaIsol);

		MthLevelInst.m_Instance.m_LCardInde.Add(m_ZeroClone);
		// The rotation runs in parallel with the whole series and only stops when ActionStopZero
		// sets its m_DoAction to false after the zero zoom.
		m_ActRot = new ActionCardRotation(m_ZeroClone,2,10);
		
		m_ActSerie.AddAction(new ActionCardZoom(m_ZeroClone,m_ZeroClone.m_WL2.center,Vector2.zero,0.5f));
		
		//stop rotation
		ActionDelegate ActionStopZero = new ActionDelegate();
		ActionStopZero.StartActionEvent += delegate {
			m_ActRot.m_DoAction = false;
		};
		m_ActSerie.AddAction(ActionStopZero);
		
		
		m_ActPara.AddAction(m_ActSerie);
		m_ActPara.AddAction(m_ActRot);
		
		m_ActPara.StartAction();
		((MthCardGroupMult)m_CardToKill).ShowCard(false);

	}
	public override bool DoAction()
	{
		if (!m_DoAction)
		{
			EndAction();
			return m_DoAction;
		}
		
		// When the parallel block finishes, this call still returns true; the next call runs
		// EndAction and returns false.
		if (!m_ActPara.DoAction())
		{
			m_DoAction = false;
		}
		return true;
	}
	public override void EndAction()
	{
		// Counts the elements of the group's board parent: if the group is the only one, the side
		// would become empty, so it is replaced by CZero instead of removed.
		int CountChildTotal = ((MthCardGroupBase)m_CardToKill.GetBoardParent()).m_LEqtGroupElt.Count;

		if (CountChildTotal == 1)
		{
			((MthCardGroupBase)(m_CardToKill.m_Parent)).ReplaceChild(m_CardToKill,CZero);
		}
		else
		{
			m_CardToKill.m_Parent.RemoveChild(m_CardToKill);
		}
		MthLevelInst.m_Instance.m_LCardInde.Clear();
		// CZero takes the global rect of the zero card as both its global and local rect.
		CZero.m_WG2 = m_Card.m_WG2;
		CZero.m_WL2 = m_Card.m_WG2;
		CZero.m_ZG2 = m_Card.m_ZG2;
		CZero.m_ZL2 = m_Card.m_ZL2;
		MthLevelInst.m_Instance.ActivateDplMgr(false);
	}

}
/// <summary>
/// Plays the explosion animation of nine frames at a given centre and size.
/// </summary>
public class ActionAnimPaf : ActionCardBase
{
	public ActionAnim m_Anim;
	/// <summary>
	/// Static, so the frames are loaded once and shared by every instance.
	/// </summary>
	static List<Texture2D> m_LTex;
	public ActionAnimPaf(Vector2 _Pos, Vector2 _Size, float _HowLong ) : this(_Pos,_Size,_HowLong,ActionAnim.Invisible){}
	public ActionAnimPaf(Vector2 _Pos, Vector2 _Size, float _HowLong,Color _Color)
	{
		float HowLongImage = _HowLong / 9;
		// The size is doubled and the draw origin is the centre minus half that doubled size.
		// Example: pos (200,200), size (50,50) gives zoom (1,1) and top-left (150,150), each frame
		// lasting _HowLong/9.
		_Size *= 2;
		Vector2 ZoomImage = _Size/100;
		Vector2 CenterAnim = _Size * 0.5f;
		Vector2 Top = _Pos - CenterAnim;
		m_Anim = new ActionAnim(Top,ZoomImage, _HowLong, HowLongImage,_Color);
		if (m_LTex == null)
			m_LTex = ActionAnim.LoadImages(9,  "Anims/animdiv/explosion");
		m_Anim.SetAnimImages(m_LTex);
	}
	public override void StartAction()
	{
		m_Anim.StartAction();
	}
	public override bool DoAction()
	{
		return m_Anim.DoAction();
	}
	public override bool OnGUI()
	{
		return m_Anim.OnGUI();
	}
}
/// <summary>
/// Plays an eight-frame animation at a given top-left position and zoom, with the frame textures
/// shared across instances.
/// </summary>
public class ActionAnimPouf : ActionCardBase
{
	public ActionAnim m_Anim;
	static List<Texture2D> m_LTex;
	public ActionAnimPouf(Vector2 _Pos, Vector2 _Zoom, float _HowLong) : this(_Pos, _Zoom,_HowLong, ActionAnim.Invisible){}
	public ActionAnimPouf(Vector2 _Pos, Vector2 _Zoom, float _HowLong,Color _Color)
	{
		float HowLongImage = _HowLong / 8;
		m_Anim = new ActionAnim(_Pos,_Zoom, _HowLong, HowLongImage,_Color);
		if (m_LTex == null){
			m_LTex = ActionAnim.LoadImages(8, "Anims/animm/anim");
		}
		m_Anim.SetAnimImages(m_LTex);
	}
	public override void StartAction()
	{
		m_Anim.StartAction();
	}
	public override bool DoAction()
	{
		return m_Anim.DoAction();
	}
	public override bool OnGUI()
	{
		return m_Anim.OnGUI();
	}
}
/// <summary>
/// Plays the zero disappearance frames in reverse as a respawn, lasting the same time as
/// ActionAnimKill0.
/// </summary>
public class ActionAnimRespawn0 : ActionCardBase
{
	public ActionAnim m_Anim;
	static List<Texture2D> m_LTex;
	public ActionAnimRespawn0(Vector2 _Pos, Vector2 _Zoom)
	{
		float HowLongImage = HowLong / 8;
		m_Anim = new ActionAnim(_Pos, _Zoom, HowLong, HowLongImage);
		if (m_LTex == null)
		{
			m_LTex = ActionAnim.LoadImages(6, "Anims/disparitionZERO/zeroDispa");
			// Reversing happens only on the first load; since the list is static and shared,
			// reversing it again per instance would flip the order back.
			m_LTex.Reverse();
		}
		m_Anim.SetAnimImages(m_LTex);
	}

	public  static float HowLong = ActionAnimKill0.HowLong;
	public override void StartAction()
	{
		// The respawn sound is loaded from Resources and played once, when the animation starts.
		AudioClip ACRespawn = (AudioClip)Resources.Load("Sons/SndEff_A_Respawn0");
		GOMusicMgr.PlayClip2D(ACRespawn, 1);
		m_Anim.StartAction();
	}
	public override bool DoAction()
	{
		
		return m_Anim.DoAction();
	}
	public override bool OnGUI()
	{
		return m_Anim.OnGUI();
	}
	
	
}
/// <summary>
/// Shows a single warning image for the given duration.
/// </summary>
public class ActionAnimWarning : ActionCardBase
{
	public ActionAnim m_Anim;
	static List<Texture2D> m_LTex = null;
	public ActionAnimWarning (Vector2 _Pos, Vector2 _Zoom,float _HowLong ): this(_Pos,_Zoom,_HowLong,ActionAnim.Invisible){}
	public ActionAnimWarning(Vector2 _Pos, Vector2 _Zoom,float _HowLong,Color _Color)
	{
		string sTex = "Anims/animOubli/point";
		Texture2D Tex = Resources.Load(sTex) as Texture2D;
		
		if (Tex != null)
		{
			// The frame duration equals the total duration, so the one image stays for the whole
			// animation.
			m_Anim = new ActionAnim(_Pos, _Zoom,_HowLong,_HowLong,_Color);
			m_LTex = new List<Texture2D>();
			m_LTex.Add(Tex);
			m_Anim.SetAnimImages(m_LTex);
		}
		else
			Debug.LogWarning("texture " +sTex+ " could not be loaded");
	}
	public override void StartAction()
	{
		m_Anim.StartAction();
	}
	public override bool DoAction()
	{

		return m_Anim.DoAction();
	}
	public override bool OnGUI()
	{
		return m_Anim.OnGUI();
	}
}

/// <summary>
/// An action with no effect of its own: DoAction ends it as soon as m_Doaction is false.
/// </summary>
public class ActionAntiCreateCardCpx : ActionCardBase
{
	bool m_Doaction;
	public ActionAntiCreateCardCpx()
	{
	}
	public override void StartAction()
	{

	}
	public override bool DoAction()
	{
		if (!m_Doaction)
		{
			EndAction();
			return false;
		}

		return true;
	}

	public override void EndAction()
	{

	}

}
/// <summary>
/// Places a card at a position and adds it to the left or right side of the equation line,
/// completing in a single DoAction call.
/// </summary>
public class ActionCardAddToBoard : ActionCardBase
{
	public Vector2 m_Where;
	public bool m_IsLeftBoard = true;
	public ActionCardAddToBoard(MthCardBase _Card, Vector2 _Where, bool _OnLeftSide)
	{
		SetCard(_Card);
		m_Where = _Where;
		m_IsLeftBoard = _OnLeftSide;
	}
	public override void StartAction()
	{

	}
	void AddToSide(MthCardBase _Card, MthCardBase _Side)
	{
		// Only a side that is an MthCardGroupAdd accepts the card; any other side leaves it
		// unadded.
		if (_Side is MthCardGroupAdd)
		{
			MthCardGroupAdd Mcga = (MthCardGroupAdd) _Side;

			Mcga.Add(_Card);
			_Card.m_WG2 = _Card.m_WL2;
		}
	}
	public override bool DoAction()
	{

		MthCardLine CdLine = MthLevelInst.m_Instance.GetEqtLine(); 
		m_Card.m_WL2.x = m_Where.x; 
		m_Card.m_WL2.y = m_Where.y;

		if (m_IsLeftBoard)
			AddToSide(m_Card, CdLine.m_LeftSide);
		else
			AddToSide(m_Card, CdLine.m_RightSide);

		return false;
	}
}
/// <summary>
/// Places a card at a position and adds it to a given bubble group in one DoAction call.
/// </summary>
public class ActionCardAddToBubble : ActionCardBase
{
	public Vector2 m_Where;
	public MthCardGroupAdd m_McgaBubble;
	public ActionCardAddToBubble(MthCardBase _Card, Vector2 _Where, MthCardGroupAdd _McgaBubble)
	{
		SetCard(_Card);
		m_Where = _Where;
		m_McgaBubble = _McgaBubble;
	}
	public override void StartAction()
	{

	}
	void AddToBubble(MthCardBase _Card, MthCardGroupAdd _Mcga)
	{
		_Mcga.Add(_Card);
		_Card.m_WG2 = _Card.m_WL2;

	}
	public override bool DoAction()
	{

		m_Card.m_WL2.x = m_Where.x; 
		m_Card.m_WL2.y = m_Where.y;

		AddToBubble(m_Card, m_McgaBubble);

		return false;
	}

}
/// <summary>
/// Base for card actions: holds the target card. DoAction returns true while the action still runs
/// and false when it is done, and the defaults here never finish.
/// </summary>
public class ActionCardBase: ActionBase
{
	public MthCardBase m_Card;
	
	public ActionCardBase()
	{
	}

	public virtual void SetCard(MthCardBase _Card)
	{
		m_Card = _Card;
	}
	public override void StartAction()
	{

	}
	public override bool DoAction()
	{
		return true;
	}
	public override bool OnGUI()
	{
		return true;
	}
}
/// <summary>
/// Runs caller-supplied code through events, which lets one-shot steps be inserted into action
/// series.
/// </summary>
public class ActionCardDelegate : ActionCardBase
{
	public delegate bool BoolDelegate();
	public event BoolDelegate DoActionEvent;

	public delegate void VoidDelegate();
	public event VoidDelegate StartActionEvent;
	public event VoidDelegate EndActionEvent;

	public bool m_DoAction = false;
	public ActionCardDelegate(MthCardBase _card)
	{
		SetCard(_card);
	}
	
	public override void StartAction()
	{
		if (StartActionEvent != null)
			StartActionEvent();
		// StartActionEvent runs before the flag is set, so code inside it sees the action as not
		// yet running.
		m_DoAction = true;
	}
	public override bool DoAction()
	{
		if (!m_DoAction)
		{
			EndAction();
			return false;
		}
		// The event's return decides whether to keep going; with no handler the action lasts two
		// calls: this one returns true, and the next runs EndAction and returns false.
		if (DoActionEvent != null)
		{
			m_DoAction = DoActionEvent();
		}
		else
			m_DoAction = false;
		
		return true;
	}
	public override void EndAction()
	{
		if (EndActionEvent != null)
		{
			EndActionEvent();
		}
	}
	
}
/// <summary>
/// Removes a card from its parent in a single DoAction call.
/// </summary>
public class ActionCardDestroy : ActionCardBase
{
	Logger m_Logger = LogManager.getLogger(typeof(ActionCardDestroy),Level.Error);
	public ActionCardDestroy(MthCardBase _Card)
	{
		SetCard(_Card);
	}
	void Update()
	{
	}
	internal void RemoveFromParent(MthCardBase _Parent, MthCardBase _Child)
	{
		if (MthLevelFunc.IsCardBubbleBracket(_Parent))//"(" ou ")" dans m_Card ou Bracket
		{
			MthCardGroupAdd Mcga = _Parent as MthCardGroupAdd;
			// Taking away the last child of a bracket group marks it as simplifiable, so no empty
			// bubble is left; a bubble that keeps one element stays for the player to burst.
			if (Mcga.m_LEqtGroupElt.Count == 1)
				Mcga.m_CanSimplify = true;
		}
		_Parent.RemoveChild(_Child);
	}
	public override bool DoAction()
	{
		MthCardBase Parent = m_Card.m_Parent;
		
		// A root card has nothing to be removed from, so the action just ends after logging.
		if (Parent == null)
		{
			m_Logger.Debug("Destroy impossible");
			return false;
		}
		RemoveFromParent(Parent, m_Card);
		return false;
	}
}
/// <summary>
/// Fades a card out while fading a texture in over it, then gives the card that texture.
/// </summary>
public class ActionCardFadeTex : ActionCardBase
{
	private bool m_DoAction = false;
	private Texture2D m_FadeTex;
	private float m_Time;
	private float m_StartTime;
	private bool m_AbortFade = false;
	private Vector2 m_SizeFadeTex = Vector2.zero;
	private float m_FadePourcentage = 1;
	public ActionCardFadeTex(MthCardBase _card, Texture2D _tex, float _duration,float _FadePourcentage = 1)
	{
		SetCard(_card);
		m_FadeTex = _tex;
		m_Time = _duration;
		m_SizeFadeTex.x = m_FadeTex.width;
		m_SizeFadeTex.y = m_FadeTex.height;
		m_FadePourcentage = _FadePourcentage;
	}
	public override void StartAction()
	{
		m_DoAction = true;
		m_Card.m_Color.a = 1;
		m_StartTime = Time.time;
		m_AbortFade = false;
	}
	public override bool DoAction()
	{
		if (!m_DoAction)
		{
			EndAction();
			return false;
		}
		// Example: duration 1 and _FadePourcentage 0.5: at 0.3 s card alpha is 0.7 and the overlay
		// 0.3; at 0.5 s the abort flag is set and the next call goes to the swap branch.
		if (Time.time - m_StartTime < m_Time && !m_AbortFade)
		{
			float DeltaTime = Time.time - m_StartTime;
			float Pourcentage = DeltaTime / m_Time;
			m_Card.m_Color.a =  1 - Pourcentage;
			// Alpha never drops below 0.05, so the card never fully vanishes during the fade.
			if (m_Card.m_Color.a < 0.05f)
				m_Card.m_Color.a = 0.05f;
			if (Pourcentage >= m_FadePourcentage)
			{
				m_AbortFade = true;//pour permet de faire un vrai start, m_Card.m_Color.a = 1
			}
			
		}
		else	
		{
			m_DoAction = false;
			m_Card.m_Color.a = 1;
			m_Card.m_Tex = m_FadeTex;
			((MthCardEltStr)m_Card).m_Pto.m_TexName = m_FadeTex.name;
			((MthCardEltStr)m_Card).m_Pto.m_TexIma = m_FadeTex;
		}

		return true;
	}
	public override void EndAction()
	{
		m_Card.m_Color.a = m_FadePourcentage;
	}
	public override bool OnGUI()
	{
		if (!m_DoAction)
		{
			EndAction();
			return false;
		}

		Color Couleur = GUI.color;
		
		// The overlay alpha is the complement of the card's alpha, so the two cross-fade.
		Couleur.a = 1  - m_Card.m_Color.a;
		GUI.color = Couleur;
		Rect RectTexWorld = m_Card.m_WG2;
		// The overlay is drawn at the card's global position but at the texture's own pixel size.
		RectTexWorld.width = m_SizeFadeTex.x;
		RectTexWorld.height = m_SizeFadeTex.y;
		GUI.DrawTexture(GUIUtil.AdaptToScreenR(RectTexWorld), m_FadeTex);
		// GUI.color is global GUI state; restoring alpha keeps the overlay fade from leaking into
		// later GUI drawing.
		Couleur.a = 1;
		GUI.color = Couleur;
		return m_DoAction;
	}
}
/// <summary>
/// Moves a card's local rect toward a point in a straight line at constant speed.
/// </summary>
public class ActionCardGoTo : ActionCardBase
{
	public float m_Speed = 2600;
	
	public Vector2 m_PosToGo;
	public Vector2 m_Dir;
	public bool m_DoAction;
	public ActionCardGoTo(MthCardBase _Card, Vector2 _where ,float _speed)
	{
		SetCard(_Card);
		this.SetTarget(_where);
		m_Speed = _speed;
		m_DoAction = true;
	}
	void Update()
	{

	}
	public void SetTarget(Vector2 p1)
	{
		m_PosToGo = p1;
	}
	public override bool DoAction()
	{
		
		if (!m_DoAction)
			return false;
		
		m_Dir.x = m_PosToGo.x - m_Card.m_WL2.x;
		m_Dir.y = m_PosToGo.y -  m_Card.m_WL2.y;
		Vector2 Normalize =  m_Dir;
		
		
		Normalize.Normalize();
		// The step per call uses fixedDeltaTime. Example: speed 2600 and 0.02 s gives a 52-unit
		// step; once the remaining distance is at most 52, the card snaps to the target and the
		// action ends.
		Vector2 Mvnt = Normalize * m_Speed *Time.fixedDeltaTime;
		
		if (m_Dir.magnitude <= Mvnt.magnitude)
		{
			m_Card.m_WL2.x = m_PosToGo.x;
			m_Card.m_WL2.y = m_PosToGo.y;
			return false;
		}
		m_Card.m_WL2.x +=  Mvnt.x;
		m_Card.m_WL2.y +=  Mvnt.y;
		return true;
	}
	public override void ToTheEnd()
	{
		m_Card.m_WL2.x = m_PosToGo.x;
		m_Card.m_WL2.y = m_PosToGo.y;
		m_DoAction = false;
	}

}
/// <summary>
/// Moves and zooms a card toward another card's global position and zoom by linear interpolation.
/// </summary>
public class ActionCardGoToCard : ActionCardBase
{
	public MthCardBase m_CardGoal;

	public Vector2 m_PosToGo;
	public Vector2 m_ZoomToGo;
	public Vector2 m_PosStart;
	public Vector2 m_ZoomStart;
	public float m_TimeStart;
	public float m_Speed = 0;
	public float m_FactT = 0;
	public bool m_DoAction;
	public ActionCardGoToCard(MthCardBase _Card, MthCardBase _CardGoal,float _Speed)
	{
		if (_Card == null)
		{
			Debug.Log("ActionCardZoom Card is Null");
			return;
		}
		SetCard(_Card);

		m_CardGoal = _CardGoal;
		m_Speed = _Speed;
		m_DoAction = true;
	}
	public override void StartAction()
	{
		if (m_Card == null)
			return;
		m_TimeStart = Time.time;

		m_ZoomStart = m_Card.m_ZL2;
		m_PosStart.x = m_Card.m_WL2.x;
		m_PosStart.y= m_Card.m_WL2.y;
		
		m_FactT  = 0;
	}
	public override bool DoAction()
	{
		if (m_Card == null)
			return false;
		if (!m_DoAction)
			return false;
		
		// Distance is measured from the fixed start to the goal's current global position, so the
		// step adapts if the goal moves.
		float XDist =  m_PosStart.x - m_CardGoal.m_WG2.x;
		float YDist = m_PosStart.y - m_CardGoal.m_WG2.y;
		float Dist = (float)Mathf.Sqrt(XDist *XDist+ YDist*YDist);
		if (Dist<0.01f)
		{
			m_FactT = 1;
		}
		else
			m_FactT +=(m_Speed / Dist)*Time.fixedDeltaTime;
		
		if (m_FactT >= 1)
		{
			ToTheEnd();
			return false;
		}


		
		m_Card.m_ZL2.x= m_ZoomStart.x * (1-m_FactT) + m_CardGoal.m_ZG2.x * m_FactT;
		m_Card.m_ZL2.y= m_ZoomStart.y * (1-m_FactT) + m_CardGoal.m_ZG2.y * m_FactT;
		
		
		m_Card.m_WL2.x = m_PosStart.x  * (1-m_FactT) + m_CardGoal.m_WG2.x * m_FactT;
		m_Card.m_WL2.y = m_PosStart.y  * (1-m_FactT) + m_CardGoal.m_WG2.y * m_FactT;
		
		return true;
	}
	public override void ToTheEnd()
	{
		if (m_Card == null)
			return;
		
		m_Card.m_ZL2 = m_CardGoal.m_ZG2;
		m_Card.m_WL2.x = m_CardGoal.m_WG2.x; 
		m_Card.m_WL2.y = m_CardGoal.m_WG2.y;
		m_DoAction = false;
	}
	public override void EndAction()
	{

	}
}
/// <summary>
/// Sequence that flies a card as an independent card onto a goal card, hiding the goal during the
/// flight.
/// </summary>
public class ActionCardIndeGoToCard : ActionSerie
{
	
	
	public ActionCardIndeGoToCard(MthCardBase _Card, MthCardBase _CardGoal,float _Speed)
	{
		if (_Card == null)
		{
			Debug.Log("ActionCardZoom Card is Null");
			return;
		}
		
		MthCardBase CardInde = _Card;
		// The card is drawn through the independent list during the flight and removed by the last
		// step.
		MthLevelInst.m_Instance.m_LCardInde.Add(CardInde);
		
		// Local position and zoom are copied from the global ones so the flight starts where the
		// card is shown.
		CardInde.m_WL2.x = CardInde.m_WG2.x;
		CardInde.m_WL2.y = CardInde.m_WG2.y;
		CardInde.m_ZL2 = CardInde.m_ZG2;
		
		ActionCardGoToCard ActionMove = new ActionCardGoToCard(CardInde,_CardGoal,_Speed);
		
		ActionCardDelegate ActionCustom = new ActionCardDelegate(_CardGoal);
		ActionCustom.StartActionEvent += delegate {
			ActionCustom.m_Card.ShowCard(false);
		};
		
		ActionCardDelegate ActionCustom2 = new ActionCardDelegate(_CardGoal);
		ActionCustom2.StartActionEvent += delegate {
			ActionCustom2.m_Card.ShowCard(true);
		};
		
		
		ActionCardDelegate ActionCustom1 = new ActionCardDelegate(CardInde);
		ActionCustom1.StartActionEvent += delegate {
			MthLevelInst.m_Instance.m_LCardInde.Remove(ActionCustom1.m_Card);
		};
		
		AddAction(ActionCustom);
		AddAction(ActionMove);
		AddAction(ActionCustom2);
		AddAction(ActionCustom1);
		
		
	}
}
/// <summary>
/// Moves a card, or its MthCardGroupMult parent when it has one, into a bubble group with a fly-in
/// animation.
/// </summary>
public class ActionCardMoveToBubble : ActionCardBase
{
	public bool m_DoAction = false;
	public ActionCardZoom m_ActCdZoom;
	private ActionWait m_WaitAtion;
	public MthCardGroupAdd m_GpAdd;
	private MthCardGroupBase m_CdParent;
	private MthCardBase CdClone, CardClone;
	private bool wait;
	private Vector2 m_Position;
	private bool m_SkipAnim;
	public ActionCardMoveToBubble(MthCardBase _card, MthCardGroupAdd _GpAdd,Vector2 _pos, bool _SkipAnim = false)
	{
		//En cas de problème faire un ActionMove
		if (_card.m_Parent is MthCardGroupMult)
			SetCard(_card.m_Parent);
		else
			SetCard(_card);
		m_GpAdd = _GpAdd;
		m_WaitAtion = new ActionWait(0.3f);
		wait = true;
		m_Position = _pos;
		m_SkipAnim = _SkipAnim;
	}
	public override void StartAction()
	{
		// With _SkipAnim set, Compute still moves the card into the bubble, but the first DoAction
		// goes straight to EndAction.
		m_DoAction = !m_SkipAnim;
		m_WaitAtion.StartAction();
		Compute();
	}
	public override bool DoAction()
	{
		if (!m_DoAction)
		{
			EndAction();
			return false;
		}
		if (wait)
		{
			wait = m_WaitAtion.DoAction();
			if (!wait)
			{
				Vector2 VctCdClonePos = new Vector2(CardClone.m_WG2.x, CardClone.m_WG2.y);
				float dist = Vector2.Distance(VctCdClonePos,new Vector2(CdClone.m_WG2.x, CdClone.m_WG2.y));
				// The zoom duration is the distance between the two clones divided by 300.
				// Example: 600 units gives 2.
				dist /=100;
				dist /=3;
				m_ActCdZoom = new ActionCardZoom(CdClone, VctCdClonePos,new Vector2(CardClone.m_ZG2.x,CardClone.m_ZG2.y),dist);
				m_ActCdZoom.StartAction();
				
			}
		}else{
			m_DoAction = m_ActCdZoom.DoAction();
		}
		return true;
	}

	/// <summary>
	/// Puts a hidden clone into the bubble to fix the target slot and compute its global rect,
	/// removes the card from its parent, and creates a second clone centred on m_Position to
	/// animate toward that slot.
	/// </summary>
	public void Compute()
	{
		m_Card.SetPhantom(true);
		m_CdParent = (m_Card.m_Parent as MthCardGroupBase);
		CardClone = m_Card.Clone();
		CardClone.ShowCard(false);
		m_GpAdd.Add(CardClone);
		m_GpAdd.ComputeLocal();
		m_GpAdd.ComputeGlobal(Vector2.one, Vector2.zero);
		m_Card.SetPhantom(true);
		m_CdParent.RemoveChild(m_Card);
		
		CdClone = m_Card.Clone();
		CdClone.SetPhantom(true);
		CdClone.m_WL2.x = m_Position.x - CdClone.GetVisibleCardRect().width/2;
		CdClone.m_WL2.y = m_Position.y - CdClone.GetVisibleCardRect().height/2;

		MthLevelInst.m_Instance.m_LCardInde.Add(CdClone);
	}
	
	public override void EndAction()
	{
		// The hidden clone in the bubble is shown only when the flying clone is taken out of the
		// independent list, so the swap appears seamless.
		CardClone.ShowCard(true);
		m_CdParent.RemoveChild(m_Card);
		MthLevelInst.m_Instance.m_LCardInde.Remove(CdClone);
	}
}
/// <summary>
/// Replaces a card in its parent by another card in one DoAction call.
/// </summary>
public class ActionCardReplace : ActionCardBase
{
	static protected Logger m_Logger = LogManager.getLogger(typeof(ActionCardReplace),Level.Error);
	private MthCardBase m_NewCard;
	public ActionCardReplace(MthCardBase _OldOne, MthCardBase _NewOne)
	{
		SetCard(_OldOne);
		m_NewCard = _NewOne;
	}
	void Update()
	{
	}


	public override bool DoAction()
	{

		MthCardBase Parent = m_Card.m_Parent;
		
		if (Parent == null)
		{
			m_Logger.Debug("Replace impossible");
			return false;
		}
		
		// The new card takes the old card's local position and zoom so it appears in the same
		// place.
		m_NewCard.m_WL2.x = m_Card.m_WL2.x;
		m_NewCard.m_WL2.y = m_Card.m_WL2.y;
		m_NewCard.m_ZL2.x = m_Card.m_ZL2.x;
		m_NewCard.m_ZL2.y = m_Card.m_ZL2.y;
		
		Parent.ReplaceChild(m_Card,m_NewCard);
	
		return false;
	}

}
