/*
 * Collects debug history in static bounded queues (recent mouse events, click releases, rule
 * executions, touch counts), along with the last exception, card position and blocked-input id.
 * OnGUI draws these as labels when the debug display is on. The display cycles through its modes
 * with the D key or with a corner-click sequence fed by RegisterTouch, which records releases
 * through RecordClick and calls CheckToggleDebug after each one. QueueWithMax holds every queue at
 * its size cap by dropping the oldest entry, and Clear resets most of this history.
 */
using UnityEngine;
using System.Text;

public class DebugMgr
{
	private DebugMgr()
	{
	}

	#region public methods
	public static void NotifyLastExceptionAsString(string _LastExceptionAsString)
	{
		// A null message leaves the previous exception text in place.
		if (_LastExceptionAsString != null)
		{
			m_LastExceptionAsString = _LastExceptionAsString;
		}
	}

	public static void RegisterRuleExecute(RlRuleBase _Rule, MouseUtil.Evt _Evt, string _ClicType)
	{
		QueueWithMax<RuleExecuteEvt>(m_LastRuleExecutes, new RuleExecuteEvt(_Rule, _Evt.Clone(), _ClicType), m_MaxRuleExecutes);
	}

	public static void RegisterTouch(MouseUtil.Evt _Evt)
	{
		// In the production build nothing is recorded, so the corner sequence cannot toggle the
		// display from this path.
		if (PrefMgr.m_ProdVersion)
		{
			return;
		}

		MouseUtil.Evt _Clone = _Evt.Clone();
		QueueWithMax<MouseUtil.Evt>(m_LastMouseEvents, _Clone, m_MaxMouseEvents);

		RecordClick(_Clone);

		if (CheckToggleDebug())
		{
			ToggleDebug();
			// Avoid re-triggering the debug mode thanks to old clicks
			m_LastMouseAfterFirstUpEvents.Clear();
		}
	}

	public static void RecordLastMovedCardPosition(MthCardBase _Card)
	{
		// Vector2 is a struct, we don't have to worry about a reference here
		m_LastCardPos.x = _Card.m_WL2.x;
		m_LastCardPos.y = _Card.m_WL2.y;
	}

	#endregion

	#region private tools
	/*
	 * Only Click (AfterFirstUp).
	 * Look at the 4 last click for the toggle.
	 * Then store the last AfterFirstUp Evt.
	 */
	private static void RecordClick(MouseUtil.Evt _Evt)
	{
		// Once per click: the state stays AfterFirstUp, with the same time, for the double-click delay.
		int _Count = m_LastMouseAfterFirstUpEvents.Count;
		// Only releases reach the four-slot queue. An entry with the same m_Time as the last
		// stored one is a repeat of the same click and is skipped.
		if (_Evt.m_State == MouseUtil.State.AfterFirstUp
			&& (_Count == 0 || ((MouseUtil.Evt)m_LastMouseAfterFirstUpEvents[_Count - 1]).m_Time != _Evt.m_Time))
		{
			DebugMgr.QueueWithMax<MouseUtil.Evt>(DebugMgr.m_LastMouseAfterFirstUpEvents, _Evt, 4);
		}
	}

	public static bool CheckToggleDebug()
	{
		// Look at the 4 last ONLY clicks.
		object[] _LastClicks = m_LastMouseAfterFirstUpEvents.ToArray();
		if (_LastClicks.Length < 4)
			return false;

		bool _Toggle = true;	// We have 4 Evt, we begin testing
		int _i = _LastClicks.Length; // Array go 0 -> 3 so pre-decrement will go correct way.
		// Walking back from the newest click, the areas alternate right, left, right, left, so in
		// time order the taps are bottom-left, bottom-right, bottom-left, bottom-right. Each is
		// measured against the current Time.time, so even the oldest must be under
		// DebugTriggerWithinSeconds (10) old.
		_Toggle = _Toggle && IsWithinAreaAndLessOldThan((MouseUtil.Evt)_LastClicks[--_i], BottomRight, DebugTriggerWithinSeconds);
		_Toggle = _Toggle && IsWithinAreaAndLessOldThan((MouseUtil.Evt)_LastClicks[--_i], BottomLeft, DebugTriggerWithinSeconds);
		_Toggle = _Toggle && IsWithinAreaAndLessOldThan((MouseUtil.Evt)_LastClicks[--_i], BottomRight, DebugTriggerWithinSeconds);
		_Toggle = _Toggle && IsWithinAreaAndLessOldThan((MouseUtil.Evt)_LastClicks[--_i], BottomLeft, DebugTriggerWithinSeconds);

		return _Toggle;
	}

	public static void ToggleDebug()
	{
		// This loop the enum, 0 -> 1 -> 2 -> 0 because of the MAX!!!
		m_ShowDebug = (ShowDebugStatus)(((int)m_ShowDebug + 1) % (int)ShowDebugStatus.Max);
	}

	internal static bool IsLessOldThan(MouseUtil.Evt _Evt, float _seconds)
	{
		// Example: a click at 3.0 seen at Time.time 12.5 is 9.5 seconds old and passes the
		// 10-second limit.
		return Time.time - _Evt.m_Time < _seconds;
	}

	internal static bool Within(MouseUtil.Evt _Evt, Rect _Rect)
	{
		return _Rect.Contains(new Vector3(_Evt.m_MousePos.x, _Evt.m_MousePos.y, 0));
	}

	internal static bool IsWithinAreaAndLessOldThan(MouseUtil.Evt _Evt, Rect _Area, float _Seconds)
	{
		return Within(_Evt, _Area) && IsLessOldThan(_Evt, _Seconds);
	}


	#endregion

	public enum ShowDebugStatus
	{
		Nothing	= 0,
		All		= 1,
		LevelOnly = 2,
		Max = 3,
	}

	#region private static iPhone tools
	public static void RegisterIPhoneTouch(int count)
	{
		QueueWithMax<int>(m_LastTouchCounts, count, m_MaxTouchCounts);
	}

	private static void QueueWithMax<T>(SimpleQueue _Queue, T elt, int max)
	{
		// Enqueues first, then drops one oldest entry if over the cap. Because each call adds
		// exactly one item, a queue never holds more than max afterwards.
		_Queue.Enqueue(elt);
		if (_Queue.Count > max)
		{
			_Queue.Dequeue();
		}
	}
	#endregion

	#region FIELD DATA
	/// <summary>
	/// Any value other than Nothing overrides m_ShowDebug in GetShowDebug.
	/// </summary>
	private static ShowDebugStatus FORCE_DEBUG = ShowDebugStatus.Nothing;

	// Time configuration
	/// <summary>Within this timeframe you have to make the unlock clicks.</summary>
	private static float DebugTriggerWithinSeconds = 10;

	/// <summary>On NGUI GUI for android we have 800x480 and 960x640. That makes for 30px of height for example.</summary>
	private static float CornerSize = 30;

	/// <summary>Debug unlock click is to do <br/> Bottom-Left then Bottom-Right then Bottom-Left then Bottom-Right.</summary>
	private static Rect BottomLeft = new Rect(0, Screen.height - CornerSize, CornerSize, CornerSize);
	/// <summary>
	/// Like BottomLeft, this is a CornerSize square touching the bottom edge, computed once from
	/// the screen size when the class is first initialized.
	/// </summary>
	private static Rect BottomRight = new Rect(Screen.width - CornerSize, Screen.height - CornerSize, CornerSize, CornerSize);

	public static ShowDebugStatus m_ShowDebug = ShowDebugStatus.Nothing;
	#endregion
	#region DATA

	/// <summary>
	/// Vector2.zero doubles as "nothing recorded": OnGUI hides the card label at zero, and Clear
	/// resets to it.
	/// </summary>
	private static Vector2 m_LastCardPos;

	private static string m_LastExceptionAsString;

	private class RuleExecuteEvt
	{
		private RlRuleBase m_Rule;
		internal readonly MouseUtil.Evt m_Evt;
		private string m_ClicType;

		internal RuleExecuteEvt(RlRuleBase _Rule, MouseUtil.Evt _Evt, string _ClicType)
		{
			this.m_Rule = _Rule;
			this.m_Evt = _Evt;
			this.m_ClicType = _ClicType;
		}

		/// <summary>
		/// Produces "Rule: " followed by the event time, rule name and click type, separated by
		/// spaces.
		/// </summary>
		public override string ToString()
		{
			StringBuilder _Build = new StringBuilder();
			_Build.Append("Rule: ").Append(m_Evt.m_Time).Append(" ").Append(m_Rule.m_Name).Append(" ").Append(m_ClicType);
			return _Build.ToString();
		}
	}

	private static SimpleQueue m_LastMouseEvents = new SimpleQueue();
	/*
	 * We need to keep at least 4 for CheckToggleDebug()
	 */
	private static SimpleQueue m_LastMouseAfterFirstUpEvents = new SimpleQueue();
	/// <summary>
	/// Caps m_LastMouseEvents; the release queue instead uses a fixed cap of 4 in RecordClick.
	/// </summary>
	private static int m_MaxMouseEvents = 20;

	private static SimpleQueue m_LastTouchCounts = new SimpleQueue();
	private static int m_MaxTouchCounts = 40;

	private static SimpleQueue m_LastRuleExecutes = new SimpleQueue();
	private static int m_MaxRuleExecutes = 10;
	private static string m_BlockedInputID;
	#endregion

	#region Public static methods
	public static void NotifyBlockInput(bool _BlockedInput, string _ID)
	{
		if (_BlockedInput)
		{
			m_BlockedInputID = _ID;
		}
		else
		{
			// Unblocking stores an empty id rather than null, so the label shows "BlockedInput = "
			// with nothing after it.
			m_BlockedInputID = string.Empty;
		}
	}

	
	private static void HandleKeyPresses()
	{
		if (Input.GetKeyDown(KeyCode.D))
		{
			ToggleDebug();
		}

		if (Input.GetKeyDown(KeyCode.L))
		{
			PrefMgr.NextLanguage();
		}

	}
	
	private static ShowDebugStatus GetShowDebug()
	{
		// Cheat when we want to enter debug mode
		if (FORCE_DEBUG != ShowDebugStatus.Nothing)
		{
			return FORCE_DEBUG;
		}
		return m_ShowDebug;
	}

	public static void OnGUI()
	{
		GUISkin _Skin = GUI.skin;

		// Cancel custom skin
		GUI.skin.font = FontMgr.GetFont(FontMgr.Type.Tuto, 0).font;

		// Keys are read before the display check so that D can turn the display on while it is
		// hidden.
		HandleKeyPresses();
		if (GetShowDebug() == ShowDebugStatus.Nothing)
		{
			return;
		}

		// We are in debug
		if (ScPlayBase.m_CurrentScene != null && ScPlayBase.m_CurrentScene.m_CurrentLevelStringId != null)
		{
			GUI.Label(new Rect(5, Screen.height - 30, 200, 25), ScPlayBase.m_CurrentScene.m_CurrentLevelStringId);
		}

		if (m_LastCardPos != Vector2.zero)
		{
			GUI.Label(new Rect(5, Screen.height - 60, 200, 25), "Card Pos = " + m_LastCardPos.ToString());
		}

		// LevelOnly stops after the level id and card position; All continues to the full history
		// below.
		if (GetShowDebug() == ShowDebugStatus.LevelOnly)
		{
			return;
		}

		GUI.Label(new Rect(5, Screen.height - 90, 300, 25), "BlockedInput = " + m_BlockedInputID);

		if (m_LastExceptionAsString != null)
		{
			GUI.Label(new Rect(250, Screen.height - 300, 600, 300), "Error=" + m_LastExceptionAsString);
		}

		object[] _Touches = m_LastMouseEvents.ToArray();
		GUI.Label(new Rect(80, 8, 300, 20), "Last Mouse events:");
		// Rows are 12 pixels apart. With the 20-event cap, the last row starts at y = 20 + 19*12 =
		// 248, above the release list at 388.
		for (int _i = 0; _i < _Touches.Length; ++_i)
		{
			GUI.Label(new Rect(80, 20 + _i * 12, 300, 20), _Touches[_i].ToString());
		}

		_Touches = m_LastMouseAfterFirstUpEvents.ToArray();
		GUI.Label(new Rect(80, 388, 300, 20), "Last mouse up:");
		for (int _i = 0; _i < _Touches.Length; ++_i)
		{
			GUI.Label(new Rect(80, 400 + _i * 12, 300, 20), _Touches[_i].ToString());
		}

		GUI.Label(new Rect(Screen.width / 2 + 80, 388, 300, 60), "Sound:" + GOMusicMgr.m_Instance);

		object[] _Rules = m_LastRuleExecutes.ToArray();
		GUI.Label(new Rect(Screen.width / 2 + 80, 8, 300, 20), "Last rules:");
		for (int _i = 0; _i < _Rules.Length; ++_i)
		{
			GUI.Label(new Rect(Screen.width / 2 + 80, 20 + _i * 12, 400, 20), _Rules[_i].ToString());
		}

		if (m_LastTouchCounts.Count > 0)
		{
			GUI.Label(new Rect(400, Screen.height - 30, Screen.width - 210, 30), "TouchCounts=" + GetTouchCountAsString());
		}

		GUI.skin = _Skin;
	}

	public static void Clear()
	{
		// Leaves the release queue and the blocked-input id untouched, so a corner sequence
		// already begun still counts.
		m_LastTouchCounts.Clear();
		m_LastExceptionAsString = null;

		// Clear previous values
		m_LastCardPos = Vector2.zero;
		m_LastMouseEvents.Clear();
		m_LastRuleExecutes.Clear();
	}

	private static string GetTouchCountAsString()
	{
		StringBuilder _Sb = new StringBuilder();
		object[] _Touches = m_LastTouchCounts.ToArray();
		// Each count is preceded by a space, so counts 1 and 2 give " 1 2".
		foreach (int _Touch in _Touches)
		{
			_Sb.Append(" ").Append(_Touch.ToString());
		}
		return _Sb.ToString();
	}
	#endregion
}
