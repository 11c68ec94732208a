/*
 * Base class for in-game tutorial steps that guide the player with an animated hand. StartAction
 * turns the step's rules off through SetRules and can create a new-power message action. It then
 * decides through ComputeCanDoAction whether the step can run, and that call turns the rules back
 * on when it cannot. Each frame DoAction advances the message action and, when interruption is
 * allowed, aborts on any key press. OnGUI draws the message before the base drawing, and
 * CreateSlotAppearsAnim and HideSlot queue and remove a slot texture animation next to a bracket
 * group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MthTutoControl : MthTutoBase
{
	/// <summary>
	/// Computed when the object is built, from the screen size at that moment: a 1024 by 768 screen
	/// gives (824, 548).
	/// </summary>
	protected Vector2 m_HandStartPos = new Vector2(Screen.width - 200f, Screen.height - 220f);

	protected float m_DelayBeforeNextAction = 1f;

	protected float m_DelayIntro = 2f;

	protected bool m_CanBeInterrupted = true;

	/// <summary>
	/// Holds the last result of ComputeCanDoAction, which compares its new result against this
	/// value to detect a change.
	/// </summary>
	protected bool m_CanDoAction;

	public ActionNewPower m_ActionNewPower;

	public bool m_ShowNewPowerMsg = true;

	/// <summary>
	/// Kept so HideSlot can end and remove the animation that CreateSlotAppearsAnim started.
	/// </summary>
	private ActionShowTexture m_ActionShowSlot;

	public MthTutoControl()
	{
		this.m_Type = MthTutoBase.Type.InGameInfo;
	}

	public override void StartAction()
	{
		base.StartAction();
		this.SetRules(false);
		// Set to true before computing so that a false result counts as a change, which makes
		// ComputeCanDoAction switch the rules back on.
		this.m_CanDoAction = true;
		if (this.m_ShowNewPowerMsg)
		{
			this.m_ActionNewPower = new ActionNewPower();
		}
		this.m_CanDoAction = this.ComputeCanDoAction();
		if (this.m_ActionNewPower != null)
		{
			this.m_ActionNewPower.StartAction();
		}
	}

	public override void SetEnabled(bool _Enabled)
	{
		base.SetEnabled(_Enabled);
		if (!_Enabled)
		{
			this.EndAction();
		}
	}

	protected virtual Vector2 GetHandStartPos()
	{
		return this.m_HandStartPos;
	}

	protected virtual void SetRules(bool _enabled)
	{
	}

	protected bool ComputeCanDoAction()
	{
		bool canDoAction = this.m_IsEnabled && this.FindCardsForAction();
		// Rules are re-enabled only when the value changes from true to false; a value that stays
		// false calls nothing.
		if (this.m_CanDoAction != canDoAction && !canDoAction)
		{
			this.SetRules(true);
		}
		return canDoAction;
	}

	protected virtual bool FindCardsForAction()
	{
		return true;
	}

	protected void SetMoveToCardParams(ref MthTuto2MoveHandAnim _HandAnim, Vector2 _StartPos, Vector2 _EndPos)
	{
		_HandAnim.m_StartPos = _StartPos;
		_HandAnim.m_EndPos = _EndPos;
		// Uses the pointing hand with phases of 0.333, 0.666 and 0.5 seconds, 1.499 seconds in
		// all.
		_HandAnim.m_IsPointingHand = true;
		_HandAnim.m_IdlePhase1Duration = 0.333f;
		_HandAnim.m_MvtPhase2Duration = 0.666f;
		_HandAnim.m_IdlePhase3Duration = 0.5f;
	}

	protected void SetDoubleTapParams(ref MthTuto2ClickHandAnim _HandAnim, Vector2 _Pos)
	{
		_HandAnim.m_ClickPos = _Pos;
		_HandAnim.m_OptionDoubleClick = true;
	}

	protected void SetSimpleTapParams(ref MthTuto2ClickHandAnim _HandAnim, Vector2 _Pos)
	{
		_HandAnim.m_ClickPos = _Pos;
		_HandAnim.m_OptionDoubleClick = false;
	}

	protected void SetTapCardParams(ref MthTuto2ClickHandAnim _HandAnim, Vector2 _Pos)
	{
		_HandAnim.m_ClickPos = _Pos;
		// Whether this is a single or double tap follows the player's control preference.
		_HandAnim.m_OptionDoubleClick = PrefMgr.m_UseDoubleClickControl;
	}

	protected void SetSwipeParams(ref MthTuto2MoveHandAnim _HandAnim, Vector2 _StartPos, Vector2 _EndPos)
	{
		_HandAnim.m_StartPos = _StartPos;
		_HandAnim.m_EndPos = _EndPos;
		_HandAnim.m_IsPointingHand = false;
		// Has no starting idle and only a 0.1 second movement, much shorter than the move-to-card
		// timing, and adds a trail and the drag sound.
		_HandAnim.m_IdlePhase1Duration = 0f;
		_HandAnim.m_MvtPhase2Duration = 0.1f;
		_HandAnim.m_IdlePhase3Duration = 0.15f;
		_HandAnim.m_SoundName = "Sons/SndEff_Tuto_drag";
		_HandAnim.m_HasSwipeTrail = true;
	}

	protected void SetDragAndDropParams(ref MthTuto2MoveHandAnim _HandAnim, Vector2 _StartPos, Vector2 _EndPos, Texture2D _CardTex = null)
	{
		this.SetDragAndDropParams(ref _HandAnim, _StartPos, _EndPos, _CardTex, Vector2.zero);
	}

	protected void SetDragAndDropParams(ref MthTuto2MoveHandAnim _HandAnim, Vector2 _StartPos, Vector2 _EndPos, Texture2D _CardTex, Vector2 _CardOffset)
	{
		_HandAnim.m_StartPos = _StartPos;
		_HandAnim.m_EndPos = _EndPos;
		_HandAnim.m_IsPointingHand = false;
		_HandAnim.m_IdlePhase1Duration = 0.333f;
		_HandAnim.m_MvtPhase2Duration = 0.666f;
		_HandAnim.m_IdlePhase3Duration = 0.333f;
		_HandAnim.m_TexCard = _CardTex;
		_HandAnim.m_TexOffsetPos = _CardOffset;
		_HandAnim.m_SoundName = "Sons/SndEff_Tuto_drag";
	}

	protected virtual void SetInGameMode()
	{
		this.m_StartTime = Time.time;
	}

	protected virtual void AbortAll()
	{
		this.m_StartTime = Time.time;
	}

	public override bool DoAction()
	{
		if (this.m_ActionNewPower != null)
		{
			this.m_ActionNewPower.DoAction();
		}
		// Input.anyKey is also true while a mouse button is held. Returning false tells the
		// overriding DoAction methods to stop for this frame.
		if (this.m_CanBeInterrupted && Input.anyKey)
		{
			this.AbortAll();
			return false;
		}
		return true;
	}

	public override bool OnGUI()
	{
		if (this.m_ActionNewPower != null)
		{
			this.m_ActionNewPower.OnGUI();
		}
		return base.OnGUI();
	}

	protected void CreateSlotAppearsAnim(MthCardGroupAdd _BracketGroup, bool _IsUpperSide = true)
	{
		Texture2D slotTex;
		if (_IsUpperSide)
		{
			slotTex = (Resources.Load("Anims/brackets/FactorizeAreaMult") as Texture2D);
		}
		else
		{
			slotTex = (Resources.Load("Anims/brackets/FactorizeAreaDiv") as Texture2D);
		}
		// The anchor is the middle of the group's top edge, or the middle of its bottom edge for
		// the lower side.
		Vector2 anchorPos = new Vector2(_BracketGroup.m_WG2.x + _BracketGroup.m_WG2.width / 2f, _BracketGroup.m_WG2.y);
		if (!_IsUpperSide)
		{
			anchorPos = new Vector2(_BracketGroup.m_WG2.x + _BracketGroup.m_WG2.width / 2f, _BracketGroup.m_WG2.y + _BracketGroup.m_WG2.height);
		}
		// The slot size is the texture size scaled by the group's m_ZG2 and halved: a 200 by 100
		// texture with m_ZG2 of (1, 1) gives a 100 by 50 rectangle centred on the anchor.
		float slotWidth = slotTex.width * _BracketGroup.m_ZG2.x * 0.5f;
		float slotHeight = slotTex.height * _BracketGroup.m_ZG2.y * 0.5f;
		Rect position = new Rect(anchorPos.x - slotWidth / 2f, anchorPos.y - slotHeight / 2f, slotWidth, slotHeight);
		ActionParallel actionParallel = new ActionParallel();
		this.m_ActionShowSlot = new ActionShowTexture(new Vector2(position.center.x, position.center.y), Vector2.zero, slotTex, 2f);
		List<PosTarget> lPosTarget = new List<PosTarget>();
		// The first target sits at the anchor. The other three share one point and m_ZG2, and they
		// differ only in their third and fourth arguments. With an anchor at (500, 100) and a 100
		// by 50 rectangle, the shared point is (400, 50).
		PosTarget posTarget = new PosTarget(anchorPos, Vector2.zero, 0f, 1f, 0f, false);
		lPosTarget.Add(posTarget);
		posTarget = new PosTarget(new Vector2(position.x - position.width / 2f, position.y - position.height / 2f), _BracketGroup.m_ZG2, 0.25f, 1f, 0f, false);
		lPosTarget.Add(posTarget);
		posTarget = new PosTarget(new Vector2(position.x - position.width / 2f, position.y - position.height / 2f), _BracketGroup.m_ZG2, 1.5f, 1f, 0f, false);
		lPosTarget.Add(posTarget);
		posTarget = new PosTarget(new Vector2(position.x - position.width / 2f, position.y - position.height / 2f), _BracketGroup.m_ZG2, 0.25f, 0f, 0f, false);
		lPosTarget.Add(posTarget);
		this.m_ActionShowSlot.m_LPosTarget = lPosTarget;
		actionParallel.AddAction(this.m_ActionShowSlot);
		// The manager receives the parallel wrapper, while HideSlot removes the inner action by
		// its own reference.
		MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Add(actionParallel);
	}

	protected void HideSlot()
	{
		if (this.m_ActionShowSlot != null)
		{
			this.m_ActionShowSlot.EndAction();
			MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Remove(this.m_ActionShowSlot);
			this.m_ActionShowSlot = null;
		}
	}
}
