//------------------------------------------------------
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------
public static class GeometryUtil
{
	//------------------------------------------------------
	public static bool RectContainsPnt(Rect _R, Vector2 _Pos, float _Dist)
	{
		// Grows the rect by _Dist on every side before testing. For (0,0,10,10) and _Dist 2, the
		// point (11,-1) lies in (-2,-2,14,14) and counts as inside.
		Rect R = _R;
		R.x -= _Dist;
		R.y -= _Dist;
		R.width += 2 * _Dist;
		R.height += 2 * _Dist;
		return R.Contains(_Pos);
	}

	//------------------------------------------------------
	public static float DistToRect(Rect _R, Vector2 _Pos)
	{
		float deltaX;
		float deltaY;
		float maxR = _R.x + _R.width;
		// Gap along x outside the rect, which is 0 when the point is within the horizontal span.
		deltaX = (_Pos.x < _R.x) ? (_R.x - _Pos.x) : (_Pos.x > maxR) ? (_Pos.x - maxR) : 0;
		maxR = _R.y + _R.height;
		deltaY = (_Pos.y < _R.y) ? (_R.y - _Pos.y) : (_Pos.y > maxR) ? (_Pos.y - maxR) : 0;
		// Largest axis gap, not the Euclidean distance: rect (0,0,10,10) and point (13,14) give
		// max(3,4) = 4, and any point inside gives 0.
		return Mathf.Max(deltaX, deltaY);
	}

	//------------------------------------------------------
	public static Rect Union(Rect _R1, Rect _R2)
	{
		Rect R;
		R = new Rect();
		R.x = Mathf.Min(_R1.x, _R2.x);
		R.y = Mathf.Min(_R1.y, _R2.y);
		// Width runs from the smaller left edge to the larger right edge, so the result covers
		// both rects and any gap between them.
		R.width = Mathf.Max(_R1.x + _R1.width, _R2.x + _R2.width) - R.x;
		R.height = Mathf.Max(_R1.y + _R1.height, _R2.y + _R2.height) - R.y;
		return R;
	}

	//------------------------------------------------------
	public static Rect ZoomRect(this Rect _Src, float _Fact)
	{
		Rect R = _Src;
		R.width *= _Fact;
		R.height *= _Fact;
		// Shifts by half the size change so the center stays put: (0,0,10,10) with factor 0.5
		// becomes (2.5,2.5,5,5).
		R.x += (_Src.width - R.width) / 2;
		R.y += (_Src.height - R.height) / 2;
		return R;
	}

	//------------------------------------------------------
	public static Rect ZoomRect(Rect _Src, float _FactW, float _FactH)
	{
		Rect R = _Src;
		R.width *= _FactW;
		R.height *= _FactH;
		R.x += (_Src.width - R.width) / 2;
		R.y += (_Src.height - R.height) / 2;
		return R;
	}

	//------------------------------------------------------
	public static Rect ExpandRect(this Rect _Src, float _Dist)
	{
		Rect R = _Src;
		R.width += 2f * _Dist;
		R.height += 2f * _Dist;
		R.x -= _Dist;
		R.y -= _Dist;
		return R;
	}

	//------------------------------------------------------
	static Vector2 ComputeOrtho(Vector2 _V0)
	{
		// Rotates 90 degrees counterclockwise at the same length, so (1,0) becomes (0,1).
		Vector2 Ortho = new Vector2(-_V0.y, _V0.x);
		return Ortho;
	}

	//------------------------------------------------------
	public static List<Vector2> CreateSpline(
		Vector2 _P0, Vector2 _V0
		, Vector2 _P1, Vector2 _V1
		, float _LengthBetweenPoints)
	{
		List<Vector2> seg = new List<Vector2>();
		seg.Add(_P0);
		// Orthouonal vector (single vector)
		Vector2 d = _P1 - _P0;
		// H has the same length as d, so the polynomial value below is an offset measured in units
		// of the chord length.
		Vector2 H = ComputeOrtho(d);

		// Compute angles
		float ad = Mathf.Atan2(d.y, d.x);       // angle of the direct vector
		float a0 = Mathf.Atan2(_V0.y, _V0.x);   // angle of the first vector
		float a1 = Mathf.Atan2(_V1.y, _V1.x);   // angle of the second vector
		float tan0 = Mathf.Tan(a0 - ad);        // angle between the two first vectors  
		float tan1 = Mathf.Tan(a1 - ad);        // angle between the two last vectors   

		// Coef of the Polynome x*x*x
		float a = tan0 + tan1;
		float b = -2 * tan0 - tan1;
		float c = tan0;

		// Compute intermediary points
		float nbP = Mathf.Ceil(d.magnitude / _LengthBetweenPoints);
		for (int i = 0; i < nbP; i++)
		{
			float v = i / (nbP + 1);
			// Real position
			float pos = a * v * v * v + b * v * v + c * v;
			Vector2 p = new Vector2();
			p = _P0 + v * d + pos * H;
			seg.Add(p);
		}

		seg.Add(_P1);
		return seg;
	}

	//------------------------------------------------------
	public static List<Vector2> CreateSpline(
		List<Vector2> _LPnt
		, Vector2 _V0, Vector2 _VN
		, float _LengthBetweenPoints)
	{
		List<Vector2> LPt = new List<Vector2>();
		if (_LPnt.Count > 2)
		{
			// first one
			List<Vector2> seg = CreateSpline(
				_LPnt[0], _V0,
				_LPnt[1], _LPnt[2] - _LPnt[0], _LengthBetweenPoints);
			// The last point is dropped because the next segment starts with the same knot; only
			// the final segment keeps its end.
			seg.RemoveAt(seg.Count - 1);
			LPt.AddRange(seg);

			// Middle
			for (int i = 1; i < _LPnt.Count - 2; i++)
			{
				// Inner knots use the central difference P[i+1]-P[i-1] as tangent, so neighbouring
				// segments leave and enter each knot along the same direction.
				seg = CreateSpline(
					_LPnt[i], _LPnt[i + 1] - _LPnt[i - 1],
					_LPnt[i + 1], _LPnt[i + 2] - _LPnt[i],
					_LengthBetweenPoints);
				seg.RemoveAt(seg.Count - 1);
				LPt.AddRange(seg);
			}

			// last one
			int N = _LPnt.Count - 1;
			seg = CreateSpline(
				_LPnt[N - 1], _LPnt[N] - _LPnt[N - 2],
				_LPnt[N], _VN, _LengthBetweenPoints);
			LPt.AddRange(seg);
		}
		// For Count above 2 none of these branches match, so the chained list built above is
		// returned.
		if (_LPnt.Count == 0)
		{
		}
		else if (_LPnt.Count == 1)
		{
			LPt.Add(_LPnt[0]);
		}
		else if (_LPnt.Count == 2)
		{
			LPt = CreateSpline(_LPnt[0], _V0, _LPnt[1], _VN, _LengthBetweenPoints);
		}
		return LPt;
	}

	//------------------------------------------------------
	public static List<Vector2> CreateSpline(List<Vector2> _LPnt, float _LengthBetweenPoints)
	{
		if (_LPnt.Count > 2)
		{
			// Vectors for the first point
			Vector2 A0 = _LPnt[2] - _LPnt[0];
			float ATan = Mathf.Atan2(A0.y, A0.x);
			Vector2 O0 = _LPnt[1] - _LPnt[0];
			float OTan = Mathf.Atan2(O0.y, O0.x);
			// The start tangent angle is OTan plus half of (OTan minus ATan): a first segment at 0
			// and a chord to the third point at pi/4 give -pi/8.
			float A = ((3f * OTan) - (ATan)) / 2f;
			Vector2 O = new Vector2(Mathf.Cos(A), Mathf.Sin(A));

			// Vectors for the last point
			int N = _LPnt.Count - 1;
			// The end tangent is built the same way, from vectors running from the last point back
			// to the two before it.
			Vector2 A1 = _LPnt[N - 2] - _LPnt[N];
			float ATan1 = Mathf.Atan2(A1.y, A1.x);
			Vector2 O1 = _LPnt[N - 1] - _LPnt[N];
			float OTan1 = Mathf.Atan2(O1.y, O1.x);
			float A2 = ((3f * OTan1) - (ATan1)) / 2f;
			Vector2 O3 = new Vector2(Mathf.Cos(A2), Mathf.Sin(A2));

			return CreateSpline(_LPnt, O, O3, _LengthBetweenPoints);
		}

		List<Vector2> LPt = new List<Vector2>();
		if (_LPnt.Count == 0)
		{
		}
		else if (_LPnt.Count == 1)
		{
			LPt.Add(_LPnt[0]);
		}
		else if (_LPnt.Count == 2)
		{
			// Both tangents equal the chord, so tan0 and tan1 are 0 and every point lies on the
			// straight line.
			LPt = CreateSpline(_LPnt[0], _LPnt[1] - _LPnt[0], _LPnt[1], _LPnt[1] - _LPnt[0], _LengthBetweenPoints);
		}
		return LPt;
	}

	//------------------------------------------------------
	// Synchro 2 Rectangles on there center and resize width
	public static Rect SyncRectCenter(Rect _ToSync, Rect _Center)
	{
		Rect R = _ToSync;
		// Keeps the size of _ToSync and moves it by half the absolute size difference. Width 12
		// against a _Center at x 10 with width 8 gives x = 8, and the result never lies right of
		// _Center.x.
		R.x = _Center.x - Mathf.Abs(_ToSync.width - _Center.width) / 2f;
		R.y = _Center.y - Mathf.Abs(_ToSync.height - _Center.height) / 2f;
		return R;
	}
}
