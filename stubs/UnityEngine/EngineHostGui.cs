// Part of the stand-in for the Unity engine (stubs/UnityEngine): the GUI and input half of EngineHost
// (input fed by the start or a test for the next frame, the draws of the last frame).
// Hooks for the frame loop: GuiFrameBegin() before the OnGUI pass, GuiBeforeOnGUI() before each OnGUI call
// (optional), InputFrameEnd() after the whole frame; Reset() calls GuiReset().
using System.Collections.Generic;

namespace UnityEngine
{
	// one GUI draw of the last frame; Rect is in GUI coordinates (origin top-left)
	public struct DrawRecord
	{
		public string Kind;
		public string Text;
		public string Texture;
		public Rect Rect;
	}

	public static partial class EngineHost
	{
		private static List<DrawRecord> s_FrameDraws = new List<DrawRecord>();
		private static List<DrawRecord> s_LastFrameDraws = new List<DrawRecord>();

		// engine coordinates: origin bottom-left, like Input.mousePosition
		public static void SetMouse(float _X, float _Y, bool _LeftDown)
		{
			Input.s_MousePos = new Vector2(_X, _Y);
			Input.s_LeftDown = _LeftDown;
		}

		public static void PressKey(KeyCode _Key)
		{
			if (!Input.s_KeysDown.Contains(_Key))
				Input.s_KeysDown.Add(_Key);
			// as the engine's inputString, backspace and return also come as the characters \b and \n
			if (_Key == KeyCode.Backspace || _Key == KeyCode.Return)
				Input.s_InputString += _Key == KeyCode.Backspace ? "\b" : "\n";
		}

		public static void TypeText(string _Text)
		{
			if (_Text != null)
				Input.s_InputString += _Text;
		}

		public static List<DrawRecord> LastFrameDraws
		{
			get { return s_LastFrameDraws; }
		}

		internal static void AddDraw(DrawRecord _Draw)
		{
			s_FrameDraws.Add(_Draw);
		}

		internal static void GuiFrameBegin()
		{
			s_FrameDraws.Clear();
			GUI.FrameBegin();
		}

		// the engine starts every OnGUI call with the default colour, skin, matrix and enabled state
		internal static void GuiBeforeOnGUI()
		{
			GUI.ResetState();
		}

		// The frame is drawn: the GUI elements go under the OnGUI draws (the engine paints them first, by
		// their z), the list becomes LastFrameDraws, then input moves on to the next frame.
		internal static void InputFrameEnd()
		{
			List<GUIElement> l_Elements = new List<GUIElement>();
			foreach (Component l_Comp in LiveComponents())
			{
				GUIElement l_Element = l_Comp as GUIElement;
				if (l_Element != null && l_Element.enabled && l_Element.gameObject.activeInHierarchy)
					l_Elements.Add(l_Element);
			}
			// stable sort by z: nearer elements (higher z) are painted later, on top
			List<DrawRecord> l_Draws = new List<DrawRecord>();
			List<float> l_Depths = new List<float>();
			foreach (GUIElement l_Element in l_Elements)
			{
				float l_Z = l_Element.transform.position.z;
				int l_At = l_Depths.Count;
				while (l_At > 0 && l_Depths[l_At - 1] > l_Z)
					--l_At;
				l_Depths.Insert(l_At, l_Z);
				l_Draws.Insert(l_At, ElementDraw(l_Element));
			}
			l_Draws.AddRange(s_FrameDraws);

			s_LastFrameDraws = l_Draws;
			s_FrameDraws = new List<DrawRecord>();
			GUI.FrameEnd();
			Input.FrameEnd();
		}

		private static DrawRecord ElementDraw(GUIElement _Element)
		{
			Rect l_Rect = _Element.GetScreenRect();
			DrawRecord l_Draw = new DrawRecord();
			l_Draw.Rect = new Rect(l_Rect.x, Screen.height - (l_Rect.y + l_Rect.height), l_Rect.width, l_Rect.height);
			GUITexture l_Texture = _Element as GUITexture;
			if (l_Texture != null)
			{
				l_Draw.Kind = "GUITexture";
				l_Draw.Text = _Element.gameObject.name;
				l_Draw.Texture = l_Texture.texture != null ? l_Texture.texture.name : null;
			}
			else
			{
				l_Draw.Kind = "GUIText";
				GUIText l_Text = _Element as GUIText;
				l_Draw.Text = l_Text != null ? l_Text.text : null;
			}
			return l_Draw;
		}

		// back to the start: no input, no draws, the GUI's defaults
		internal static void GuiReset()
		{
			s_FrameDraws = new List<DrawRecord>();
			s_LastFrameDraws = new List<DrawRecord>();
			GUI.ResetAll();
			Input.ResetState();
		}
	}
}
