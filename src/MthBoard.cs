/*
 * Keeps the screen layout of two boards and a deck strip, and answers whether points, squares and
 * rectangles fall inside the left or right board. Start registers the instance in a static field,
 * resets both zooms and calls SetBoardSize, which picks the two active rectangles from one of
 * three layouts and places the equal sign between them. The static GetBoardZoom reads that
 * instance, so Start must run before it or GetBoardCardSize is called.
 */
using System;
using System.Linq;
using UnityEngine;
   

public class MthBoard
{
	public static MthBoard m_Instance;

	public static bool m_SnapPossibleLeft;

	public static bool m_SnapPossibleRight;

	public bool m_IsInLine;

	public bool m_DisplayLeftSideOnly;

	/// <summary>
	/// m_RectBoard1 and m_RectBoard2 are the active left and right (or top and bottom) boards that
	/// every hit test uses; SetBoardSize copies them from one of the layout rectangles below.
	/// </summary>
	public Rect m_RectBoard1 = default(Rect);

	public Rect m_RectBoard2 = default(Rect);

	public Rect m_RectPokemonBoard1 = default(Rect);

	public Rect m_RectPokemonBoard2 = default(Rect);

	public Rect m_RectInLineBoard1 = default(Rect);

	public Rect m_RectInLineBoard2 = default(Rect);

	public Rect m_RectInLineTop = default(Rect);

	public Rect m_RectInLineBottom = default(Rect);

	public Rect m_RectPokemonTwoBoards = default(Rect);

	public Rect m_RectDeck = default(Rect);

	public Vector2 m_EqualSignPos = default(Vector2);

	public float m_LineHeight = 500f;

	public bool m_DisplayHorizontaly = true;

	public static float m_ZoomBoardLeft = 1f;

	public static float m_ZoomBoardRight = 1f;

	public void Start(bool _IsInLine)
	{
		MthBoard.m_Instance = this;
		this.m_IsInLine = _IsInLine;
		MthBoard.m_ZoomBoardLeft = (MthBoard.m_ZoomBoardRight = 1f);
		int edge = 20;
		this.SetBoardSize(_IsInLine, edge);
		// The deck strip is 65% of the screen width, centred horizontally: with a width of 1024 it
		// is 665.6 wide and starts at x = 179.2.
		float deckWidth = GUIUtil.IpadScreen.x * 65f / 100f;
		this.m_RectDeck.width = deckWidth;
		this.m_RectDeck.x = GUIUtil.IpadScreen.x / 2f - deckWidth / 2f;
		this.m_RectDeck.y = 668f;
		this.m_RectDeck.height = 80f;
	}

	public void SetBoardSize(bool _IsInLine, int _edge)
	{
		this.m_RectPokemonBoard1 = new Rect(39f, 40f, 890f, 552f);
		this.m_RectPokemonBoard2 = new Rect(2000f, 36f, 0f, 0f);
		this.m_RectPokemonTwoBoards = GeometryUtil.Union(this.m_RectPokemonBoard1, this.m_RectPokemonBoard2);
		this.m_RectInLineBoard1 = new Rect(39f, 40f, 445f, 552f);
		this.m_RectInLineBoard2 = new Rect(541f, 36f, 446f, 553f);
		this.m_RectInLineTop = new Rect(39f, 40f, 960f, 252f);
		this.m_RectInLineBottom = new Rect(39f, 340f, 960f, 252f);
		// Left-side-only wins over the orientation flag and uses the single wide board; otherwise
		// boards sit side by side or are stacked.
		if (this.m_DisplayLeftSideOnly)
		{
			this.m_RectBoard1 = this.m_RectPokemonBoard1;
			this.m_RectBoard2 = this.m_RectPokemonBoard2;
		}
		else if (this.m_DisplayHorizontaly)
		{
			this.m_RectBoard1 = this.m_RectInLineBoard1;
			this.m_RectBoard2 = this.m_RectInLineBoard2;
		}
		else
		{
			this.m_RectBoard1 = this.m_RectInLineTop;
			this.m_RectBoard2 = this.m_RectInLineBottom;
		}
		this.m_EqualSignPos.x = (this.m_RectBoard1.x + this.m_RectBoard1.width + this.m_RectBoard2.x) / 2f;
		// Horizontally the sign sits in the gap between the boards at mid-height: 39 + 445 = 484
		// and 541 give x = 512.5, and y = 40 + 276 = 316. Vertically it sits at the bottom-edge
		// centre of the top board, (519, 292).
		if (this.m_DisplayHorizontaly)
		{
			this.m_EqualSignPos.x = (this.m_RectBoard1.x + this.m_RectBoard1.width + this.m_RectBoard2.x) / 2f;
			this.m_EqualSignPos.y = this.m_RectBoard1.y + this.m_RectBoard1.height / 2f;
		}
		else
		{
			this.m_EqualSignPos.x = this.m_RectBoard1.x + this.m_RectBoard1.width / 2f;
			this.m_EqualSignPos.y = this.m_RectBoard1.y + this.m_RectBoard1.height;
		}
	}

	public bool IsInBoard(Vector2 _p)
	{
		return this.IsInBoardLeft(_p) || this.IsInBoardRight(_p);
	}

	public bool IsInBoardLeft(Vector2 _p)
	{
		return this.m_RectBoard1.Contains(_p);
	}

	public bool IsInBoardRight(Vector2 _p)
	{
		return this.m_RectBoard2.Contains(_p);
	}

	/// <summary>
	/// A square of side _size centred on _p counts only when all four corners fall in the same
	/// board, so a square straddling both boards returns false.
	/// </summary>
	public bool IsInBoard(Vector2 _p, float _size)
	{
		return this.IsInBoardLeft(_p, _size) || this.IsInBoardRight(_p, _size);
	}

	public bool IsInBoardRight(Vector2 _p, float _size)
	{
		bool topLeft = this.IsInBoardRight(new Vector2(_p.x - _size / 2f, _p.y - _size / 2f));
		bool topRight = this.IsInBoardRight(new Vector2(_p.x + _size / 2f, _p.y - _size / 2f));
		bool bottomRight = this.IsInBoardRight(new Vector2(_p.x + _size / 2f, _p.y + _size / 2f));
		bool bottomLeft = this.IsInBoardRight(new Vector2(_p.x - _size / 2f, _p.y + _size / 2f));
		return topLeft && topRight && bottomRight && bottomLeft;
	}

	public bool IsInBoardLeft(Vector2 _p, float _size)
	{
		bool topLeft = this.IsInBoardLeft(new Vector2(_p.x - _size / 2f, _p.y - _size / 2f));
		bool topRight = this.IsInBoardLeft(new Vector2(_p.x + _size / 2f, _p.y - _size / 2f));
		bool bottomRight = this.IsInBoardLeft(new Vector2(_p.x + _size / 2f, _p.y + _size / 2f));
		bool bottomLeft = this.IsInBoardLeft(new Vector2(_p.x - _size / 2f, _p.y + _size / 2f));
		return topLeft && topRight && bottomRight && bottomLeft;
	}

	public bool IsInBoard(Rect _R)
	{
		return this.IsInBoardLeft(_R) || this.IsInBoardRight(_R);
	}

	public bool IsInBoardLeft(Rect _R)
	{
		bool topLeft = this.IsInBoardLeft(new Vector2(_R.x, _R.y));
		bool topRight = this.IsInBoardLeft(new Vector2(_R.x + _R.width, _R.y));
		bool bottomRight = this.IsInBoardLeft(new Vector2(_R.x + _R.width, _R.y + _R.height));
		bool bottomLeft = this.IsInBoardLeft(new Vector2(_R.x, _R.y + _R.height));
		return topLeft && topRight && bottomRight && bottomLeft;
	}

	public bool IsInBoardRight(Rect _R)
	{
		bool topLeft = this.IsInBoardRight(new Vector2(_R.x, _R.y));
		bool topRight = this.IsInBoardRight(new Vector2(_R.x + _R.width, _R.y));
		bool bottomRight = this.IsInBoardRight(new Vector2(_R.x + _R.width, _R.y + _R.height));
		bool bottomLeft = this.IsInBoardRight(new Vector2(_R.x, _R.y + _R.height));
		return topLeft && topRight && bottomRight && bottomLeft;
	}

	public Vector2 GetMirrorPos(Vector2 Pos)
	{
		Vector2 result = Pos;
		// Mirrors about x = 512, half of a 1024-wide layout: x = 100 becomes 924.
		result.x = 1024f - result.x;
		return result;
	}

	public Rect GetMirrorRect(Rect R, float DecalX)
	{
		Rect result = R;
		// Net effect is x = 1024 - R.x - R.width + DecalX: the rectangle is mirrored about x = 512
		// and shifted right by DecalX, so R.x = 100, width 200 and DecalX 0 give 724.
		result.x = R.x + R.width / 2f - DecalX / 2f;
		result.x = 1024f - result.x - R.width / 2f + DecalX / 2f;
		return result;
	}

	public static float GetBoardZoom(Vector2 P)
	{
		// A 10-unit square around P that lies fully inside one board takes that board's zoom
		// unchanged.
		if (MthBoard.m_Instance.IsInBoardLeft(P, 10f))
		{
			return MthBoard.m_ZoomBoardLeft;
		}
		if (MthBoard.m_Instance.IsInBoardRight(P, 10f))
		{
			return MthBoard.m_ZoomBoardRight;
		}
		// Outside both boards, each board's weight falls linearly from 1 at its edge to 0 at
		// distance 50. At 25 units from the left board and far from the right, weightLeft is 0.5
		// and the result is 0.5 * left zoom + 0.5; far from both boards it returns 1.
		float distLeft = GeometryUtil.DistToRect(MthBoard.m_Instance.m_RectBoard1, P);
		float weightLeft = 1f - distLeft / 50f;
		weightLeft = ((weightLeft < 0f) ? 0f : weightLeft);
		float distRight = GeometryUtil.DistToRect(MthBoard.m_Instance.m_RectBoard2, P);
		float weightRight = 1f - distRight / 50f;
		weightRight = ((weightRight < 0f) ? 0f : weightRight);
		return (weightLeft * MthBoard.m_ZoomBoardLeft + weightRight * MthBoard.m_ZoomBoardRight + (1f - weightLeft) * (1f - weightRight)) / (1f + weightLeft * weightRight);
	}

	public static float GetBoardCardSize(Vector2 P)
	{
		return PrefMgr.m_CardSize * MthBoard.GetBoardZoom(P);
	}

	public void OnGUI()
	{
	}
}
