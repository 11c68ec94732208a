/*
 * Collects tutorial texts, arrows and textures through the Add methods. PrepareAction then turns
 * each entry into its own action series, an optional wait followed by a show action, and runs all
 * of them inside one parallel action. StartAction calls PrepareAction, so entries must be added
 * before it runs; the subclasses here add their texts and arrows in their own StartAction before
 * calling this one. Clear drops every entry and swaps in an empty parallel action for OnGUI to
 * draw from, and EndAction calls Clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MthTutoTextArrow : MthTutoBase
{
	/// <summary>
	/// Settings for one line of text. The field defaults matter only for a Text built directly,
	/// because AddText overwrites every field.
	/// </summary>
	internal class Text
	{
		public string m_Texte;

		public Vector2 m_TextePos = new Vector2(600f, 200f);

		public float m_TexteAlpha = -3f;

		public FontMgr.Type m_SkinType = FontMgr.Type.Tuto;

		public int m_SkinSize = 3;

		public Color m_TextColor;

		public float m_Delay;

		public bool m_LetterByLetter = true;
	}

	/// <summary>
	/// Describes an arrow image by its Resources path. PrepareActionArrow loads the texture on
	/// first use.
	/// </summary>
	internal class Arrow
	{
		public Texture2D m_ArrowTex;

		public Vector2 m_ArrowPos = new Vector2(600f, 200f);

		public Color m_TextColor;

		public string m_ArrowName = string.Empty;

		public float m_Delay;
	}

	/// <summary>
	/// Describes one texture display: static at a rectangle, moving between two positions, or
	/// fading between two alphas. PrepareActionTexture picks the mode by comparing the start and
	/// end values.
	/// </summary>
	internal class ShowTexture
	{
		internal readonly Rect m_Where;

		internal Texture2D m_Tex;

		internal Vector2 m_Zoom = Vector2.one;

		internal Vector2 m_StartPos = Vector2.zero;

		internal Vector2 m_EndPos = Vector2.zero;

		internal float m_StartAlpha = 1f;

		internal float m_EndAlpha = 1f;

		/// <summary>
		/// Defaults to FOREVER, so a static texture stays up for 3000 s.
		/// </summary>
		internal float m_Phase2MvtDuration = FOREVER;

		internal float m_DelayBeforeAction;

		internal float m_Phase1IdleDuration;

		internal float m_Phase3IdleDuration;

		internal bool m_IsPingPong;

		internal ShowTexture(Rect _Where, Texture2D _Tex, float _Delay)
		{
			m_Where = _Where;
			m_Tex = _Tex;
			m_DelayBeforeAction = _Delay;
		}

		/// <summary>
		/// Movement form: the rectangle starts at the start position and takes the texture's size.
		/// </summary>
		internal ShowTexture(Vector2 _StartPos, Vector2 _EndPos, float _Phase2MvtDuration, Texture2D _Tex, float _DelayBeforeAction, float _Phase1IdleDuration = 0f, float _Phase3IdleDuration = 0f, bool _IsPingPong = false)
		{
			m_Where = new Rect(_StartPos.x, _StartPos.y, _Tex.width, _Tex.height);
			m_Tex = _Tex;
			m_DelayBeforeAction = _DelayBeforeAction;
			m_StartPos = _StartPos;
			m_EndPos = _EndPos;
			m_Phase1IdleDuration = _Phase1IdleDuration;
			m_Phase2MvtDuration = _Phase2MvtDuration;
			m_Phase3IdleDuration = _Phase3IdleDuration;
			m_IsPingPong = _IsPingPong;
		}

		/// <summary>
		/// Fade form: the start and end positions both equal the rectangle's corner, so the
		/// movement branch is never taken for it.
		/// </summary>
		internal ShowTexture(Rect _Where, float _StartAlpha, float _EndAlpha, float _Phase2MvtDuration, Texture2D _Tex, float _DelayBeforeAction, float _Phase1IdleDuration = 0f, float _Phase3IdleDuration = 0f, bool _IsPingPong = false)
		{
			m_Where = _Where;
			m_Tex = _Tex;
			m_DelayBeforeAction = _DelayBeforeAction;
			m_StartAlpha = _StartAlpha;
			m_EndAlpha = _EndAlpha;
			m_Phase2MvtDuration = _Phase2MvtDuration;
			m_StartPos = new Vector2(_Where.x, _Where.y);
			m_EndPos = new Vector2(_Where.x, _Where.y);
			m_Phase1IdleDuration = _Phase1IdleDuration;
			m_Phase3IdleDuration = _Phase3IdleDuration;
			m_IsPingPong = _IsPingPong;
		}

		/// <summary>
		/// Centres the texture on m_Where. For example, a 100-wide texture in a 60-wide rectangle
		/// at x = 200 gives x = 200 - 20 = 180.
		/// </summary>
		internal Vector2 GetPosition()
		{
			return new Vector2(m_Where.x - ((float)m_Tex.width - m_Where.width) / 2f, m_Where.y - ((float)m_Tex.height - m_Where.height) / 2f);
		}
	}

	/// <summary>
	/// A 3000 s duration, long enough to keep a display up for the whole tutorial.
	/// </summary>
	protected static readonly float FOREVER = 3000f;

	protected Vector2 m_TutoHandOffset = new Vector2(10f, 30f);

	private Texture2D m_GauffreTex;

	/// <summary>
	/// Added on top of any positive per-item delay. Items with a zero delay start at once without
	/// it; an item with a 0.3 s delay waits 1.0 s in total.
	/// </summary>
	internal float m_WaitBeforeText = 0.7f;

	internal List<Arrow> m_LArrow = new List<Arrow>();

	internal List<Text> m_LText = new List<Text>();

	internal List<ShowTexture> m_LTexture = new List<ShowTexture>();

	internal string m_SoundName = string.Empty;

	public ActionShowTexture m_CurrentActionShowTexture;

	public MthTutoTextArrow()
	{
		m_Type = Type.InGameInfo;
	}

	/// <summary>
	/// PrepareAction rebuilds m_ActionParallel from the lists, so every Add call must come before
	/// this.
	/// </summary>
	public override void StartAction()
	{
		base.StartAction();
		PrepareAction();
		m_ActionParallel.StartAction();
	}

	/// <summary>
	/// Hands an action to the scene's action manager rather than to this tutorial's parallel
	/// action.
	/// </summary>
	public void StartAction(ActionBase _Action)
	{
		MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Add(_Action);
	}

	/// <summary>
	/// Same as the full overload, with Color.clear passed as the colour. Note that letter-by-letter
	/// display defaults to false here, even though the Text field defaults to true.
	/// </summary>
	internal void AddText(string _Texte, Vector2 _TextePos, float _TexteAlpha, FontMgr.Type _SkinType, int _SkinSize, float _Delay = 0f, bool _LetterByLetter = false)
	{
		AddText(_Texte, _TextePos, _TexteAlpha, _SkinType, _SkinSize, Color.clear, _Delay, _LetterByLetter);
	}

	internal void AddText(string _Texte, Vector2 _TextePos, float _TexteAlpha, FontMgr.Type _SkinType, int _SkinSize, Color _TextColor, float _Delay = 0f, bool _LetterByLetter = false)
	{
		Text text = new Text();
		text.m_Texte = _Texte;
		text.m_TextePos = _TextePos;
		text.m_TexteAlpha = _TexteAlpha;
		text.m_SkinType = _SkinType;
		text.m_SkinSize = _SkinSize;
		text.m_Delay = _Delay;
		text.m_TextColor = _TextColor;
		text.m_LetterByLetter = _LetterByLetter;
		m_LText.Add(text);
	}

	internal void AddArrow(Vector2 _Where, string _TexName, float _Delay = 0f)
	{
		AddArrow(_Where, _TexName, Color.clear, _Delay);
	}

	internal void AddArrow(Vector2 _Where, string _TexName, Color _TextColor, float _Delay = 0f)
	{
		Arrow arrow = new Arrow();
		arrow.m_ArrowPos = _Where;
		arrow.m_ArrowName = _TexName;
		arrow.m_Delay = _Delay;
		arrow.m_TextColor = _TextColor;
		m_LArrow.Add(arrow);
	}

	/// <summary>
	/// The gauffre texture is loaded only once and reused by every later call.
	/// </summary>
	internal void AddGauffre(Rect _Where)
	{
		if (m_GauffreTex == null)
		{
			m_GauffreTex = Resources.Load("Images/Fx/gauffre") as Texture2D;
		}
		ShowTexture item = new ShowTexture(_Where, m_GauffreTex, 0f);
		m_LTexture.Add(item);
	}

	internal void AddTexture(Rect _Where, Texture2D _Tex, float Delay = 0f)
	{
		ShowTexture item = new ShowTexture(_Where, _Tex, Delay);
		m_LTexture.Add(item);
	}

	internal void AddTexture(Vector2 _StartPos, Vector2 _EndPos, float _MvtDuration, Texture2D _Tex, float _Delay, bool _IsPingPong = false)
	{
		ShowTexture item = new ShowTexture(_StartPos, _EndPos, _MvtDuration, _Tex, _Delay, 0f, 0f, _IsPingPong);
		m_LTexture.Add(item);
	}

	/// <summary>
	/// The argument named _Phase2IdleDuration is passed on as the phase-1 idle duration.
	/// </summary>
	internal void AddTexture(Vector2 _StartPos, Vector2 _EndPos, float _Phase2MvtDuration, Texture2D _Tex, float _Delay, float _Phase2IdleDuration, float _Phase3IdleDuration)
	{
		ShowTexture item = new ShowTexture(_StartPos, _EndPos, _Phase2MvtDuration, _Tex, _Delay, _Phase2IdleDuration, _Phase3IdleDuration);
		m_LTexture.Add(item);
	}

	internal void AddTexture(Rect _Where, float _StartAlpha, float _EndAlpha, float _MvtDuration, Texture2D _Tex, float _Delay, bool _IsPingPong = false)
	{
		ShowTexture item = new ShowTexture(_Where, _StartAlpha, _EndAlpha, _MvtDuration, _Tex, _Delay, 0f, 0f, _IsPingPong);
		m_LTexture.Add(item);
	}

	internal void AddTexture(Rect _Where, float _StartAlpha, float _EndAlpha, float _Phase2MvtDuration, Texture2D _Tex, float _Delay, float _Phase1IdleDuration, float _Phase3IdleDuration)
	{
		ShowTexture item = new ShowTexture(_Where, _StartAlpha, _EndAlpha, _Phase2MvtDuration, _Tex, _Delay, _Phase1IdleDuration, _Phase3IdleDuration);
		m_LTexture.Add(item);
	}

	/// <summary>
	/// Drops the texture references before clearing the list. It then replaces m_ActionParallel
	/// with a new empty one, so OnGUI no longer reaches any action built before.
	/// </summary>
	public void Clear()
	{
		m_LText.Clear();
		m_LArrow.Clear();
		foreach (ShowTexture lTextureItem in m_LTexture)
		{
			lTextureItem.m_Tex = null;
		}
		m_LTexture.Clear();
		m_ActionParallel = new ActionParallel();
	}

	/// <summary>
	/// Builds timed key points: the start position at time 0, the start again after the phase-1
	/// idle, the end after the phase-2 movement, and the end again after the phase-3 idle. Phases
	/// with zero length are skipped. For example, idle 1, move 2 and idle 0.5 give points at 0, 1,
	/// 3 and 3.5, with m_TotalDuration at 3.5.
	/// </summary>
	private void CreateMovementPosTargets(ref ActionShowTexture _AShowTexture, ShowTexture _ST)
	{
		_AShowTexture.m_LPosTarget = new List<PosTarget>();
		_AShowTexture.m_TotalDuration = 0f;
		PosTarget item = new PosTarget(_ST.m_StartPos, _AShowTexture.m_Zoom, 0f, 1f, 0f);
		_AShowTexture.m_LPosTarget.Add(item);
		if (_ST.m_Phase1IdleDuration > 0f)
		{
			_AShowTexture.m_TotalDuration += _ST.m_Phase1IdleDuration;
			item = new PosTarget(_ST.m_StartPos, _AShowTexture.m_Zoom, _AShowTexture.m_TotalDuration, 1f, 0f);
			_AShowTexture.m_LPosTarget.Add(item);
		}
		if (_ST.m_Phase2MvtDuration > 0f)
		{
			_AShowTexture.m_TotalDuration += _ST.m_Phase2MvtDuration;
			item = new PosTarget(_ST.m_EndPos, _AShowTexture.m_Zoom, _AShowTexture.m_TotalDuration, 1f, 0f);
			_AShowTexture.m_LPosTarget.Add(item);
		}
		if (_ST.m_Phase3IdleDuration > 0f)
		{
			_AShowTexture.m_TotalDuration += _ST.m_Phase3IdleDuration;
			item = new PosTarget(_ST.m_EndPos, _AShowTexture.m_Zoom, _AShowTexture.m_TotalDuration, 1f, 0f);
			_AShowTexture.m_LPosTarget.Add(item);
		}
	}

	/// <summary>
	/// Gives each texture its own series. The movement branch applies when the positions differ,
	/// the fade branch when only the alphas differ, and otherwise a static display at m_Where lasts
	/// m_Phase2MvtDuration.
	/// </summary>
	public void PrepareActionTexture()
	{
		foreach (ShowTexture lTextureItem in m_LTexture)
		{
			ActionSerie actionSerie = new ActionSerie();
			if (lTextureItem.m_DelayBeforeAction > 0f)
			{
				actionSerie.AddAction(new ActionWait(m_WaitBeforeText + lTextureItem.m_DelayBeforeAction));
			}
			ActionShowTexture actionShowTexture;
			if (lTextureItem.m_StartPos != lTextureItem.m_EndPos)
			{
				actionShowTexture = new ActionShowTexture(lTextureItem.m_StartPos, lTextureItem.m_EndPos, Vector2.one, lTextureItem.m_Tex, lTextureItem.m_Phase2MvtDuration, lTextureItem.m_IsPingPong);
				CreateMovementPosTargets(ref actionShowTexture, lTextureItem);
				actionShowTexture.SetAlphaValues(lTextureItem.m_StartAlpha, lTextureItem.m_EndAlpha);
			}
			else if (lTextureItem.m_StartAlpha != lTextureItem.m_EndAlpha)
			{
				actionShowTexture = new ActionShowTexture(lTextureItem.m_StartPos, Vector2.one, lTextureItem.m_StartAlpha, lTextureItem.m_EndAlpha, lTextureItem.m_Tex, lTextureItem.m_Phase2MvtDuration, lTextureItem.m_IsPingPong);
				CreateMovementPosTargets(ref actionShowTexture, lTextureItem);
				actionShowTexture.SetAlphaValues(lTextureItem.m_StartAlpha, lTextureItem.m_EndAlpha);
			}
			else
			{
				actionShowTexture = new ActionShowTexture(lTextureItem.m_Where, lTextureItem.m_Tex, lTextureItem.m_Phase2MvtDuration, Color.white);
			}
			actionSerie.AddAction(actionShowTexture);
			m_ActionParallel.AddAction(actionSerie);
			// Ends up holding the show action of the last texture in the list.
			m_CurrentActionShowTexture = actionShowTexture;
		}
	}

	public void PrepareActionText()
	{
		foreach (Text lTextItem in m_LText)
		{
			ActionSerie actionSerie = new ActionSerie();
			if (lTextItem.m_Delay > 0f)
			{
				actionSerie.AddAction(new ActionWait(m_WaitBeforeText + lTextItem.m_Delay));
			}
			// The text stays up for FOREVER. Its alpha is set on the action right after it is
			// built.
			ActionShowText actionShowText = new ActionShowText(lTextItem.m_TextePos, lTextItem.m_SkinType, lTextItem.m_SkinSize, lTextItem.m_Texte, FOREVER, lTextItem.m_TextColor, lTextItem.m_LetterByLetter);
			actionShowText.m_TexteAlpha = lTextItem.m_TexteAlpha;
			actionSerie.AddAction(actionShowText);
			m_ActionParallel.AddAction(actionSerie);
		}
	}

	public void PrepareActionArrow()
	{
		foreach (Arrow lArrowItem in m_LArrow)
		{
			// If the texture fails to load, the arrow is left out. Because m_ArrowTex stays null,
			// the load is tried again on the next PrepareAction.
			if (lArrowItem.m_ArrowTex == null)
			{
				lArrowItem.m_ArrowTex = (Resources.Load(lArrowItem.m_ArrowName) as Texture2D);
			}
			if (!(lArrowItem.m_ArrowTex != null))
			{
				continue;
			}
			ActionSerie actionSerie = new ActionSerie();
			if (lArrowItem.m_Delay > 0f)
			{
				actionSerie.AddAction(new ActionWait(m_WaitBeforeText + lArrowItem.m_Delay));
			}
			ActionShowTexture actionShowTexture = new ActionShowTexture(lArrowItem.m_ArrowPos, Vector2.one, lArrowItem.m_ArrowTex, FOREVER, lArrowItem.m_TextColor);
			actionSerie.AddAction(actionShowTexture);
			m_ActionParallel.AddAction(actionSerie);
		}
	}

	public void PrepareActionSound()
	{
		// The sound is added with no wait, so it starts together with the other series.
		if (m_SoundName != string.Empty)
		{
			ActionPlaySound actionPlaySound = ActionPlaySound.CreatePlaySoundDefault(m_SoundName);
			m_ActionParallel.AddAction(actionPlaySound);
		}
	}

	/// <summary>
	/// Textures, texts, arrows and sound are added in that order. They all run in parallel, so the
	/// order only sets their place inside the parallel action.
	/// </summary>
	public virtual void PrepareAction()
	{
		m_ActionParallel = new ActionParallel();
		PrepareActionTexture();
		PrepareActionText();
		PrepareActionArrow();
		PrepareActionSound();
	}

	public override bool OnGUI()
	{
		// Returns false when nothing has been prepared yet. Otherwise it returns what the parallel
		// action's OnGUI reports.
		if (m_ActionParallel == null)
		{
			return false;
		}
		return m_ActionParallel.OnGUI();
	}

	public override void EndAction()
	{
		base.EndAction();
		Clear();
	}
}
