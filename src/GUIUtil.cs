//------------------------------------------------------
using UnityEngine;

//------------------------------------------------------
/// <summary>
/// Layout helpers for the 1024x768 reference ("iPad") screen the menus are designed on. Rects and
/// points in reference units are scaled to the real screen on each axis, and back. The rect
/// extensions ZoomRect and ExpandRect are in GeometryUtil.
/// </summary>
public static class GUIUtil
{
	public static readonly Vector2 IpadScreen = new Vector2(1024f, 768f);

	//------------------------------------------------------
	public static float AdaptScreenWidthFactor()
	{
		return Screen.width / IpadScreen.x;
	}

	//------------------------------------------------------
	public static float AdaptScreenHeightFactor()
	{
		return Screen.height / IpadScreen.y;
	}

	//------------------------------------------------------
	public static Vector2 GetZoomScreen()
	{
		return new Vector2(AdaptScreenWidthFactor(), AdaptScreenHeightFactor());
	}

	//------------------------------------------------------
	// Reference point to screen point, both with the origin at the top left.
	public static Vector2 AdaptToScreen(Vector2 _Pos)
	{
		return new Vector2(_Pos.x * AdaptScreenWidthFactor(), _Pos.y * AdaptScreenHeightFactor());
	}

	//------------------------------------------------------
	public static Vector2 AdaptScreenToIpad(Vector2 _Pos)
	{
		return new Vector2(_Pos.x / AdaptScreenWidthFactor(), _Pos.y / AdaptScreenHeightFactor());
	}

	//------------------------------------------------------
	public static Rect AdaptToScreenR(this Rect _R)
	{
		float fx = AdaptScreenWidthFactor();
		float fy = AdaptScreenHeightFactor();
		return new Rect(_R.x * fx, _R.y * fy, _R.width * fx, _R.height * fy);
	}

	//------------------------------------------------------
	public static Rect AdaptScreenToIpadR(Rect _R)
	{
		float fx = AdaptScreenWidthFactor();
		float fy = AdaptScreenHeightFactor();
		return new Rect(_R.x / fx, _R.y / fy, _R.width / fx, _R.height / fy);
	}

	//------------------------------------------------------
	// Turns a GUITexture screen rect (origin at the bottom left) into a GUI hit rect (origin at the
	// top left) that also covers half the button's height below it, where its caption is.
	public static Rect ExpandRectAtBottom(this Rect _ScreenRect)
	{
		Rect R = _ScreenRect;
		R.y = Screen.height - _ScreenRect.y - _ScreenRect.height;
		R.height += _ScreenRect.height / 2f;
		return R;
	}

	//------------------------------------------------------
	// Size in screen pixels of a string in the current skin's label style.
	public static Vector2 MeasureString(string _S)
	{
		return GUI.skin.label.CalcSize(new GUIContent(_S));
	}

	//------------------------------------------------------
	// Draws a label centred horizontally on the screen, its top at _Y, and returns its size.
	public static Vector2 DrawTextXCentered(float _Y, string _Text)
	{
		Vector2 size = MeasureString(_Text);
		GUI.Label(new Rect((Screen.width - size.x) / 2f, _Y, size.x, size.y), _Text);
		return size;
	}

	//------------------------------------------------------
	// Draws a texture stretched over _R, its corners of _Border pixels kept unscaled, tinted by
	// _Color.
	public static void DrawTexWithBorder(Rect _R, Texture _Tex, int _Border, Color _Color)
	{
		Color l_Backup = GUI.color;
		GUI.color = _Color;
		Graphics.DrawTexture(_R, _Tex, _Border, _Border, _Border, _Border);
		GUI.color = l_Backup;
	}
}
