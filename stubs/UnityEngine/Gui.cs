// Part of the stand-in for the Unity engine (stubs/UnityEngine): the immediate mode GUI (GUI, GUIUtility,
// GUISkin, GUIStyle, GUIStyleState, GUIContent, Font, Graphics, Event). Nothing is painted: each draw is
// recorded for the frame (EngineHost.LastFrameDraws), and the controls answer the mouse and typed text of
// Input the way the engine's do (a button fires on the frame the click is released inside it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		private static Color s_Color = Color.white;
		private static GUISkin s_Skin;
		private static GUISkin s_DefaultSkin;
		private static Matrix4x4 s_Matrix = GuiMath.Identity;
		private static bool s_Enabled = true;
		private static int s_Depth;

		// scroll views: offset added to the rects inside, and the visible area (GUI coordinates)
		private struct ScrollState
		{
			public Vector2 m_Offset;
			public bool m_HasClip;
			public Rect m_Clip;
		}
		private static readonly Stack<ScrollState> s_ScrollStack = new Stack<ScrollState>();
		private static Vector2 s_Offset;
		private static bool s_HasClip;
		private static Rect s_Clip;

		// controls: numbered in call order each frame; the one the left button was pressed on (hot) and
		// the text field that has the keyboard focus are kept by number and rect
		private static int s_ControlCount;
		private static int s_HotId = -1;
		private static Rect s_HotRect;
		private static int s_FocusId = -1;
		private static Rect s_FocusRect;
		private static bool s_FocusSeen;
		private static bool s_PressTaken;
		private static bool s_ReleaseTaken;

		public static Color color
		{
			get { return s_Color; }
			set { s_Color = value; }
		}

		// null stands for the default skin
		public static GUISkin skin
		{
			get
			{
				if (s_Skin != null)
					return s_Skin;
				if (s_DefaultSkin == null)
					s_DefaultSkin = new GUISkin();
				return s_DefaultSkin;
			}
			set { s_Skin = value; }
		}

		public static Matrix4x4 matrix
		{
			get { return s_Matrix; }
			set { s_Matrix = value; }
		}

		public static bool enabled
		{
			get { return s_Enabled; }
			set { s_Enabled = value; }
		}

		public static int depth
		{
			get { return s_Depth; }
			set { s_Depth = value; }
		}

		public static Vector2 BeginScrollView(Rect _Position, Vector2 _ScrollPosition, Rect _ViewRect)
		{
			return BeginScrollView(_Position, _ScrollPosition, _ViewRect, false, false);
		}

		// The content is laid out in _ViewRect's coordinates; the scroll position is kept inside the range
		// the content allows. Rects until EndScrollView are moved into the visible area and clipped by it.
		public static Vector2 BeginScrollView(Rect _Position, Vector2 _ScrollPosition, Rect _ViewRect, bool _AlwaysShowHorizontal, bool _AlwaysShowVertical)
		{
			Vector2 l_Scroll = _ScrollPosition;
			l_Scroll.x = Mathf.Clamp(l_Scroll.x, 0f, Mathf.Max(0f, _ViewRect.width - _Position.width));
			l_Scroll.y = Mathf.Clamp(l_Scroll.y, 0f, Mathf.Max(0f, _ViewRect.height - _Position.height));

			ScrollState l_Saved = new ScrollState();
			l_Saved.m_Offset = s_Offset;
			l_Saved.m_HasClip = s_HasClip;
			l_Saved.m_Clip = s_Clip;
			s_ScrollStack.Push(l_Saved);

			Rect l_Visible = ToGuiSpace(_Position);
			s_Clip = s_HasClip ? GuiMath.Intersect(s_Clip, l_Visible) : l_Visible;
			s_HasClip = true;
			s_Offset = new Vector2(l_Visible.x - _ViewRect.x - l_Scroll.x, l_Visible.y - _ViewRect.y - l_Scroll.y);
			return l_Scroll;
		}

		public static void EndScrollView()
		{
			if (s_ScrollStack.Count == 0)
				return;
			ScrollState l_Saved = s_ScrollStack.Pop();
			s_Offset = l_Saved.m_Offset;
			s_HasClip = l_Saved.m_HasClip;
			s_Clip = l_Saved.m_Clip;
		}

		public static bool Button(Rect _Position, string _Text)
		{
			bool l_Clicked = Click(_Position);
			Record("Button", _Text, null, _Position);
			return l_Clicked;
		}

		public static bool Button(Rect _Position, Texture _Image, GUIStyle _Style)
		{
			bool l_Clicked = Click(_Position);
			Record("Button", null, _Image, _Position);
			return l_Clicked;
		}

		public static bool Toggle(Rect _Position, bool _Value, string _Text)
		{
			bool l_Value = Click(_Position) ? !_Value : _Value;
			Record("Toggle", _Text, null, _Position);
			return l_Value;
		}

		// cells fill rows of _XCount; the cell under the release of a click started on the grid is picked
		public static int SelectionGrid(Rect _Position, int _Selected, string[] _Texts, int _XCount)
		{
			int l_Count = _Texts != null ? _Texts.Length : 0;
			int l_Columns = Mathf.Max(1, _XCount);
			int l_Rows = Mathf.Max(1, (l_Count + l_Columns - 1) / l_Columns);
			float l_CellW = _Position.width / l_Columns;
			float l_CellH = _Position.height / l_Rows;

			int l_Selected = _Selected;
			if (Click(_Position))
			{
				Vector2 l_Point = MouseInGui() - s_Offset;
				int l_Column = Mathf.Min(l_Columns - 1, Mathf.FloorToInt((l_Point.x - _Position.x) / l_CellW));
				int l_Row = Mathf.Min(l_Rows - 1, Mathf.FloorToInt((l_Point.y - _Position.y) / l_CellH));
				int l_Cell = l_Row * l_Columns + l_Column;
				if (l_Cell >= 0 && l_Cell < l_Count)
					l_Selected = l_Cell;
			}
			for (int i = 0; i < l_Count; ++i)
			{
				Rect l_CellRect = new Rect(_Position.x + (i % l_Columns) * l_CellW, _Position.y + (i / l_Columns) * l_CellH, l_CellW, l_CellH);
				Record("SelectionGrid", _Texts[i], null, l_CellRect);
			}
			return l_Selected;
		}

		public static string TextArea(Rect _Position, string _Text)
		{
			string l_Text = EditText(_Position, _Text, true);
			Record("TextArea", l_Text, null, _Position);
			return l_Text;
		}

		public static string TextField(Rect _Position, string _Text)
		{
			string l_Text = EditText(_Position, _Text, false);
			Record("TextField", l_Text, null, _Position);
			return l_Text;
		}

		public static void Box(Rect _Position, string _Text)
		{
			Record("Box", _Text, null, _Position);
		}

		public static void Box(Rect _Position, string _Text, GUIStyle _Style)
		{
			Texture l_Background = _Style != null ? _Style.normal.background : null;
			Record("Box", _Text, l_Background, _Position);
		}

		public static void DrawTexture(Rect _Position, Texture _Image)
		{
			DrawTexture(_Position, _Image, ScaleMode.StretchToFill);
		}

		// ScaleToFit keeps the texture's proportions inside the rect (centred)
		public static void DrawTexture(Rect _Position, Texture _Image, ScaleMode _ScaleMode)
		{
			if (_Image == null)
				return;
			Rect l_Rect = _Position;
			if (_ScaleMode == ScaleMode.ScaleToFit && _Image.width > 0 && _Image.height > 0 && _Position.height != 0f)
			{
				float l_TexAspect = (float)_Image.width / _Image.height;
				if (_Position.width / _Position.height > l_TexAspect)
				{
					float l_Width = _Position.height * l_TexAspect;
					l_Rect = new Rect(_Position.x + (_Position.width - l_Width) / 2f, _Position.y, l_Width, _Position.height);
				}
				else
				{
					float l_Height = _Position.width / l_TexAspect;
					l_Rect = new Rect(_Position.x, _Position.y + (_Position.height - l_Height) / 2f, _Position.width, l_Height);
				}
			}
			Record("Texture", null, _Image, l_Rect);
		}

		public static void Label(Rect _Position, string _Text)
		{
			Record("Label", _Text, null, _Position);
		}

		// ---- recording and input, shared with Graphics, GUIUtility and EngineHost ----

		// a rect of the current scroll view in the GUI coordinates before GUI.matrix
		private static Rect ToGuiSpace(Rect _Rect)
		{
			return new Rect(_Rect.x + s_Offset.x, _Rect.y + s_Offset.y, _Rect.width, _Rect.height);
		}

		internal static Vector2 ScrollOffset { get { return s_Offset; } }

		internal static void Record(string _Kind, string _Text, Texture _Texture, Rect _Rect)
		{
			Rect l_Rect = ToGuiSpace(_Rect);
			if (s_HasClip && !GuiMath.Overlaps(s_Clip, l_Rect))
				return;
			DrawRecord l_Draw = new DrawRecord();
			l_Draw.Kind = _Kind;
			l_Draw.Text = _Text;
			l_Draw.Texture = _Texture != null ? _Texture.name : null;
			l_Draw.Rect = GuiMath.IsIdentity(s_Matrix) ? l_Rect : GuiMath.TransformRect(s_Matrix, l_Rect);
			EngineHost.AddDraw(l_Draw);
		}

		// the mouse in GUI coordinates: top-left origin, GUI.matrix undone
		private static Vector2 MouseInGui()
		{
			Vector2 l_Point = new Vector2(Input.s_MousePos.x, Screen.height - Input.s_MousePos.y);
			if (!GuiMath.IsIdentity(s_Matrix))
				l_Point = GuiMath.InversePoint(s_Matrix, l_Point);
			return l_Point;
		}

		private static bool MouseOver(Rect _GuiRect)
		{
			Vector2 l_Point = MouseInGui();
			if (s_HasClip && !s_Clip.Contains(l_Point))
				return false;
			return _GuiRect.Contains(l_Point);
		}

		private static bool IsControl(int _Id, Rect _GuiRect, int _KeptId, Rect _KeptRect)
		{
			return _KeptId >= 0 && (_GuiRect == _KeptRect || _Id == _KeptId);
		}

		// a clickable control: the press inside makes it hot, a release inside the hot control is a click
		private static bool Click(Rect _Position)
		{
			int l_Id = s_ControlCount++;
			if (!s_Enabled)
				return false;
			Rect l_Rect = ToGuiSpace(_Position);
			if (Input.LeftPressed && !s_PressTaken && MouseOver(l_Rect))
			{
				s_PressTaken = true;
				s_HotId = l_Id;
				s_HotRect = l_Rect;
			}
			else if (Input.LeftReleased && !s_ReleaseTaken && IsControl(l_Id, l_Rect, s_HotId, s_HotRect))
			{
				s_ReleaseTaken = true;
				s_HotId = -1;
				return MouseOver(l_Rect);
			}
			return false;
		}

		// a text control: a press inside gives it the keyboard focus; while focused, typed text goes in
		private static string EditText(Rect _Position, string _Text, bool _MultiLine)
		{
			int l_Id = s_ControlCount++;
			string l_Text = _Text ?? string.Empty;
			if (!s_Enabled)
				return l_Text;
			Rect l_Rect = ToGuiSpace(_Position);
			if (Input.LeftPressed && !s_PressTaken && MouseOver(l_Rect))
			{
				s_PressTaken = true;
				s_FocusId = l_Id;
				s_FocusRect = l_Rect;
			}
			if (!IsControl(l_Id, l_Rect, s_FocusId, s_FocusRect))
				return l_Text;
			s_FocusSeen = true;
			s_FocusId = l_Id;
			s_FocusRect = l_Rect;

			string l_Typed = Input.s_InputString;
			for (int i = 0; i < l_Typed.Length; ++i)
			{
				char l_Char = l_Typed[i];
				if (l_Char == '\b')
				{
					if (l_Text.Length > 0)
						l_Text = l_Text.Substring(0, l_Text.Length - 1);
				}
				else if (l_Char == '\n' || l_Char == '\r')
				{
					if (_MultiLine)
						l_Text += "\n";
				}
				else if (!char.IsControl(l_Char))
				{
					l_Text += l_Char;
				}
			}
			return l_Text;
		}

		// the engine starts each OnGUI pass with these defaults
		internal static void ResetState()
		{
			s_Color = Color.white;
			s_Skin = null;
			s_Matrix = GuiMath.Identity;
			s_Enabled = true;
			s_Depth = 0;
			s_ScrollStack.Clear();
			s_Offset = Vector2.zero;
			s_HasClip = false;
		}

		internal static void FrameBegin()
		{
			ResetState();
			s_ControlCount = 0;
			s_PressTaken = false;
			s_ReleaseTaken = false;
			s_FocusSeen = false;
		}

		// after the frame: a release ends the hot control; a text field no longer drawn loses the focus
		internal static void FrameEnd()
		{
			if (!Input.s_LeftDown)
				s_HotId = -1;
			if (!s_FocusSeen)
				s_FocusId = -1;
		}

		internal static void ResetAll()
		{
			FrameBegin();
			s_DefaultSkin = null;
			s_HotId = -1;
			s_FocusId = -1;
		}
	}

	public static class GUIUtility
	{
		// rotates the GUI by _Angle degrees (clockwise on screen) around _PivotPoint of the current GUI space
		public static void RotateAroundPivot(float _Angle, Vector2 _PivotPoint)
		{
			float l_Half = _Angle * Mathf.Deg2Rad / 2f;
			Quaternion l_Rotation = new Quaternion(0f, 0f, Mathf.Sin(l_Half), Mathf.Cos(l_Half));
			AroundPivot(l_Rotation, Vector3.one, _PivotPoint);
		}

		public static void ScaleAroundPivot(Vector2 _Scale, Vector2 _PivotPoint)
		{
			AroundPivot(Quaternion.identity, new Vector3(_Scale.x, _Scale.y, 1f), _PivotPoint);
		}

		private static void AroundPivot(Quaternion _Rotation, Vector3 _Scale, Vector2 _PivotPoint)
		{
			Vector2 l_Pivot = _PivotPoint + GUI.ScrollOffset;
			Matrix4x4 l_Change = Matrix4x4.TRS(new Vector3(l_Pivot.x, l_Pivot.y, 0f), _Rotation, _Scale)
				* Matrix4x4.TRS(new Vector3(-l_Pivot.x, -l_Pivot.y, 0f), Quaternion.identity, Vector3.one);
			GUI.matrix = l_Change * GUI.matrix;
		}
	}

	// matrix helpers for the GUI (the 2D part of GUI.matrix)
	internal static class GuiMath
	{
		private const float k_Epsilon = 1e-4f;

		internal static Matrix4x4 Identity
		{
			get { return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one); }
		}

		internal static bool IsIdentity(Matrix4x4 _M)
		{
			return Mathf.Abs(_M.m00 - 1f) < k_Epsilon && Mathf.Abs(_M.m11 - 1f) < k_Epsilon
				&& Mathf.Abs(_M.m01) < k_Epsilon && Mathf.Abs(_M.m10) < k_Epsilon
				&& Mathf.Abs(_M.m03) < k_Epsilon && Mathf.Abs(_M.m13) < k_Epsilon;
		}

		// the rect spanned by the four transformed corners
		internal static Rect TransformRect(Matrix4x4 _M, Rect _Rect)
		{
			Vector3 l_A = _M.MultiplyPoint(new Vector3(_Rect.x, _Rect.y, 0f));
			Vector3 l_B = _M.MultiplyPoint(new Vector3(_Rect.x + _Rect.width, _Rect.y, 0f));
			Vector3 l_C = _M.MultiplyPoint(new Vector3(_Rect.x, _Rect.y + _Rect.height, 0f));
			Vector3 l_D = _M.MultiplyPoint(new Vector3(_Rect.x + _Rect.width, _Rect.y + _Rect.height, 0f));
			float l_MinX = Mathf.Min(Mathf.Min(l_A.x, l_B.x), Mathf.Min(l_C.x, l_D.x));
			float l_MaxX = Mathf.Max(Mathf.Max(l_A.x, l_B.x), Mathf.Max(l_C.x, l_D.x));
			float l_MinY = Mathf.Min(Mathf.Min(l_A.y, l_B.y), Mathf.Min(l_C.y, l_D.y));
			float l_MaxY = Mathf.Max(Mathf.Max(l_A.y, l_B.y), Mathf.Max(l_C.y, l_D.y));
			return new Rect(l_MinX, l_MinY, l_MaxX - l_MinX, l_MaxY - l_MinY);
		}

		// the point that _M takes to _Point (x/y plane); a flat matrix reaches no point
		internal static Vector2 InversePoint(Matrix4x4 _M, Vector2 _Point)
		{
			float l_Det = _M.m00 * _M.m11 - _M.m01 * _M.m10;
			if (Mathf.Abs(l_Det) < 1e-12f)
				return new Vector2(float.NaN, float.NaN);
			float l_X = _Point.x - _M.m03;
			float l_Y = _Point.y - _M.m13;
			return new Vector2((_M.m11 * l_X - _M.m01 * l_Y) / l_Det, (-_M.m10 * l_X + _M.m00 * l_Y) / l_Det);
		}

		internal static bool Overlaps(Rect _A, Rect _B)
		{
			return _A.x < _B.x + _B.width && _B.x < _A.x + _A.width && _A.y < _B.y + _B.height && _B.y < _A.y + _A.height;
		}

		internal static Rect Intersect(Rect _A, Rect _B)
		{
			float l_X = Mathf.Max(_A.x, _B.x);
			float l_Y = Mathf.Max(_A.y, _B.y);
			float l_Right = Mathf.Min(_A.x + _A.width, _B.x + _B.width);
			float l_Bottom = Mathf.Min(_A.y + _A.height, _B.y + _B.height);
			return new Rect(l_X, l_Y, Mathf.Max(0f, l_Right - l_X), Mathf.Max(0f, l_Bottom - l_Y));
		}
	}

	public class GUISkin : ScriptableObject
	{
		private Font m_Font;
		private GUIStyle m_Label;

		public GUISkin()
		{
			m_Label = new GUIStyle();
			m_Label.m_Skin = this;
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public GUIStyle label
		{
			get { return m_Label; }
			set
			{
				m_Label = value;
				if (m_Label != null && m_Label.m_Skin == null)
					m_Label.m_Skin = this;
			}
		}
	}

	public class GUIStyle
	{
		private const float k_DefaultFontSize = 16f;

		// the skin the style belongs to (its font is the style's font)
		internal GUISkin m_Skin;
		private GUIStyleState m_Normal = new GUIStyleState();
		private TextAnchor m_Alignment = TextAnchor.UpperLeft;

		public GUIStyle()
		{
		}

		public GUIStyleState normal
		{
			get { return m_Normal; }
			set { m_Normal = value; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		// a plain estimate: each character half the font size wide, each line 1.2 font sizes high
		public Vector2 CalcSize(GUIContent _Content)
		{
			Font l_Font = m_Skin != null ? m_Skin.font : null;
			if (l_Font == null)
				l_Font = GUI.skin.font;
			return EstimateSize(_Content != null ? _Content.m_Text : null, l_Font);
		}

		internal static Vector2 EstimateSize(string _Text, Font _Font)
		{
			float l_Size = _Font != null ? _Font.EstimatedSize : k_DefaultFontSize;
			string[] l_Lines = (_Text ?? string.Empty).Split('\n');
			int l_Longest = 0;
			for (int i = 0; i < l_Lines.Length; ++i)
				l_Longest = Math.Max(l_Longest, l_Lines[i].TrimEnd('\r').Length);
			return new Vector2(l_Longest * l_Size * 0.5f, l_Lines.Length * l_Size * 1.2f);
		}
	}

	public class GUIStyleState
	{
		private Texture2D m_Background;

		public Texture2D background
		{
			get { return m_Background; }
			set { m_Background = value; }
		}
	}

	public class GUIContent
	{
		internal string m_Text;

		public GUIContent(string _Text)
		{
			m_Text = _Text;
		}
	}

	public class Font : Object
	{
		private Material m_Material;

		public Font()
		{
		}

		public Font(string _Name)
		{
			name = _Name;
		}

		// the material the font's glyphs are drawn with (made on first use)
		public Material material
		{
			get
			{
				if (m_Material == null)
					m_Material = new Material((Shader)null);
				return m_Material;
			}
			set { m_Material = value; }
		}

		// no glyphs here: a number ending the font's name ("Title 24") is taken as its size, else 16
		internal float EstimatedSize
		{
			get
			{
				string l_Name = name ?? string.Empty;
				int l_Start = l_Name.Length;
				while (l_Start > 0 && char.IsDigit(l_Name[l_Start - 1]))
					--l_Start;
				int l_Size;
				if (l_Start < l_Name.Length && int.TryParse(l_Name.Substring(l_Start), out l_Size) && l_Size > 0)
					return l_Size;
				return 16f;
			}
		}
	}

	// draws a texture into the screen (recorded like the GUI's, in GUI coordinates); no picture is made
	public static class Graphics
	{
		public static void DrawTexture(Rect _ScreenRect, Texture _Texture)
		{
			RecordTexture(_ScreenRect, _Texture);
		}

		public static void DrawTexture(Rect _ScreenRect, Texture _Texture, Material _Mat)
		{
			RecordTexture(_ScreenRect, _Texture);
		}

		public static void DrawTexture(Rect _ScreenRect, Texture _Texture, int _LeftBorder, int _RightBorder, int _TopBorder, int _BottomBorder)
		{
			RecordTexture(_ScreenRect, _Texture);
		}

		public static void DrawTexture(Rect _ScreenRect, Texture _Texture, Rect _SourceRect, int _LeftBorder, int _RightBorder, int _TopBorder, int _BottomBorder)
		{
			RecordTexture(_ScreenRect, _Texture);
		}

		public static void DrawTexture(Rect _ScreenRect, Texture _Texture, Rect _SourceRect, int _LeftBorder, int _RightBorder, int _TopBorder, int _BottomBorder, Material _Mat)
		{
			RecordTexture(_ScreenRect, _Texture);
		}

		// copies through a shader into a render texture: no pixels here, and nothing reaches the screen
		public static void Blit(Texture _Source, RenderTexture _Dest, Material _Mat)
		{
		}

		private static void RecordTexture(Rect _ScreenRect, Texture _Texture)
		{
			if (_Texture != null)
				GUI.Record("Texture", null, _Texture, _ScreenRect);
		}
	}

	// OnGUI runs once per frame here, as the repaint pass
	public class Event
	{
		private static readonly Event s_Current = new Event();

		public static Event current { get { return s_Current; } }

		public EventType type { get { return EventType.Repaint; } }
	}
}
