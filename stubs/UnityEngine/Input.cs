// Part of the stand-in for the Unity engine (stubs/UnityEngine): Input (mouse, keys and typed text fed one
// frame at a time by the start or a test through EngineHost.SetMouse/PressKey/TypeText; on a touch platform,
// iOS or Android, the left button is also the one finger on the screen) and Screen (the game's own 1024x768 layout size).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly Touch[] s_NoTouches = new Touch[0];

		// state seen during the current frame (engine coordinates: origin bottom-left)
		internal static Vector2 s_MousePos;
		internal static bool s_LeftDown;
		internal static readonly List<KeyCode> s_KeysDown = new List<KeyCode>();
		internal static string s_InputString = string.Empty;

		// state of the previous frame, for "this frame" changes and the mouse axes
		internal static Vector2 s_PrevMousePos;
		internal static bool s_PrevLeftDown;

		public static Touch[] touches
		{
			get
			{
				RuntimePlatform l_P = Application.platform;
				if ((l_P != RuntimePlatform.IPhonePlayer && l_P != RuntimePlatform.Android) || (!s_LeftDown && !s_PrevLeftDown))
					return s_NoTouches;
				Touch l_Touch = new Touch();
				l_Touch.position = s_MousePos;
				l_Touch.deltaPosition = s_MousePos - s_PrevMousePos;
				l_Touch.tapCount = 1;
				l_Touch.phase = LeftPressed ? TouchPhase.Began : LeftReleased ? TouchPhase.Ended
					: l_Touch.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
				return new Touch[] { l_Touch };
			}
		}

		public static Vector3 mousePosition { get { return new Vector3(s_MousePos.x, s_MousePos.y, 0f); } }

		// a key or mouse button held (a pressed key counts on its frame only)
		public static bool anyKey
		{
			get { return s_KeysDown.Count > 0 || s_InputString.Length > 0 || s_LeftDown; }
		}

		// a key or mouse button went down this frame
		public static bool anyKeyDown
		{
			get { return s_KeysDown.Count > 0 || s_InputString.Length > 0 || LeftPressed; }
		}

		public static string inputString { get { return s_InputString; } }

		// "Fire1" is the left mouse button; no other button is set up here
		public static bool GetButton(string _ButtonName)
		{
			return _ButtonName == "Fire1" && s_LeftDown;
		}

		public static bool GetButtonDown(string _ButtonName)
		{
			return _ButtonName == "Fire1" && LeftPressed;
		}

		public static bool GetButtonUp(string _ButtonName)
		{
			return _ButtonName == "Fire1" && LeftReleased;
		}

		public static bool GetKeyDown(KeyCode _Key)
		{
			return s_KeysDown.Contains(_Key);
		}

		// 0 = left button, the only one fed
		public static bool GetMouseButtonDown(int _Button)
		{
			return _Button == 0 && LeftPressed;
		}

		// "Mouse X"/"Mouse Y": mouse move since the last frame in pixels; no wheel or other axis here
		public static float GetAxis(string _AxisName)
		{
			if (_AxisName == "Mouse X")
				return s_MousePos.x - s_PrevMousePos.x;
			if (_AxisName == "Mouse Y")
				return s_MousePos.y - s_PrevMousePos.y;
			return 0f;
		}

		internal static bool LeftPressed { get { return s_LeftDown && !s_PrevLeftDown; } }

		internal static bool LeftReleased { get { return !s_LeftDown && s_PrevLeftDown; } }

		// after the frame: what was pressed becomes held, keys and typed text are used up
		internal static void FrameEnd()
		{
			s_PrevMousePos = s_MousePos;
			s_PrevLeftDown = s_LeftDown;
			s_KeysDown.Clear();
			s_InputString = string.Empty;
		}

		internal static void ResetState()
		{
			s_MousePos = Vector2.zero;
			s_PrevMousePos = Vector2.zero;
			s_LeftDown = false;
			s_PrevLeftDown = false;
			s_KeysDown.Clear();
			s_InputString = string.Empty;
		}
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }

		// the engine gives 0 when the screen's DPI is unknown (HardwareUtil then asks the Android metrics)
		public static float dpi { get { return 0f; } }
	}
}
