// Part of the stand-in for the Unity engine (stubs/UnityEngine): the math value types
// (Vector2, Vector3, Rect, Color, Quaternion, Matrix4x4, Mathf, Random) with the members the game uses,
// computing for real.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Value types for 2D and 3D vectors, rectangles, colours, quaternions and 4x4 matrices, plus
	/// the Mathf and Random helpers. The interpolations of Vector2, Color and Mathf.Lerp all clamp
	/// their parameter through Mathf.Clamp01. Vector2 and Vector3 convert into each other
	/// implicitly: z is dropped one way and set to 0 the other way. Random.value and both
	/// Random.Range overloads draw from a single generator shared by the whole process.
	/// </summary>
	public struct Vector2
	{
		public const float kEpsilon = 1e-5f;

		public float x;
		public float y;

		public Vector2(float _X, float _Y)
		{
			x = _X;
			y = _Y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		public static Vector2 right { get { return new Vector2(1f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }

		public Vector2 normalized
		{
			get
			{
				Vector2 l_V = this;
				l_V.Normalize();
				return l_V;
			}
		}

		public void Normalize()
		{
			float l_Mag = magnitude;
			if (l_Mag > kEpsilon)
				this = this / l_Mag;
			else
				this = zero;
		}

		public static Vector2 Lerp(Vector2 _A, Vector2 _B, float _T)
		{
			_T = Mathf.Clamp01(_T);
			return new Vector2(_A.x + (_B.x - _A.x) * _T, _A.y + (_B.y - _A.y) * _T);
		}

		// angle in degrees between the two directions (0..180)
		public static float Angle(Vector2 _From, Vector2 _To)
		{
			float l_Denom = (float)Math.Sqrt(_From.sqrMagnitude * _To.sqrMagnitude);
			if (l_Denom < 1e-15f)
				return 0f;
			float l_Dot = Mathf.Clamp((_From.x * _To.x + _From.y * _To.y) / l_Denom, -1f, 1f);
			return (float)Math.Acos(l_Dot) * Mathf.Rad2Deg;
		}

		public static float Distance(Vector2 _A, Vector2 _B)
		{
			return (_A - _B).magnitude;
		}

		public static float SqrMagnitude(Vector2 _A)
		{
			return _A.x * _A.x + _A.y * _A.y;
		}

		public static Vector2 operator +(Vector2 _A, Vector2 _B) { return new Vector2(_A.x + _B.x, _A.y + _B.y); }
		public static Vector2 operator -(Vector2 _A, Vector2 _B) { return new Vector2(_A.x - _B.x, _A.y - _B.y); }
		public static Vector2 operator *(Vector2 _A, float _D) { return new Vector2(_A.x * _D, _A.y * _D); }
		public static Vector2 operator *(float _D, Vector2 _A) { return new Vector2(_A.x * _D, _A.y * _D); }
		public static Vector2 operator /(Vector2 _A, float _D) { return new Vector2(_A.x / _D, _A.y / _D); }

		// equal when closer than the engine's small epsilon
		public static bool operator ==(Vector2 _A, Vector2 _B)
		{
			return SqrMagnitude(_A - _B) < kEpsilon * kEpsilon;
		}

		public static bool operator !=(Vector2 _A, Vector2 _B)
		{
			return !(_A == _B);
		}

		public static implicit operator Vector2(Vector3 _V) { return new Vector2(_V.x, _V.y); }
		public static implicit operator Vector3(Vector2 _V) { return new Vector3(_V.x, _V.y, 0f); }

		public override bool Equals(object _Other)
		{
			if (!(_Other is Vector2))
				return false;
			Vector2 l_O = (Vector2)_Other;
			return x.Equals(l_O.x) && y.Equals(l_O.y);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector3
	{
		public const float kEpsilon = 1e-5f;

		public float x;
		public float y;
		public float z;

		public Vector3(float _X, float _Y, float _Z)
		{
			x = _X;
			y = _Y;
			z = _Z;
		}

		public Vector3(float _X, float _Y)
		{
			x = _X;
			y = _Y;
			z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public void Normalize()
		{
			float l_Mag = magnitude;
			if (l_Mag > kEpsilon)
				this = this / l_Mag;
			else
				this = zero;
		}

		// angle in degrees between the two directions (0..180)
		public static float Angle(Vector3 _From, Vector3 _To)
		{
			float l_Denom = (float)Math.Sqrt((_From.x * _From.x + _From.y * _From.y + _From.z * _From.z) * (_To.x * _To.x + _To.y * _To.y + _To.z * _To.z));
			if (l_Denom < 1e-15f)
				return 0f;
			float l_Dot = Mathf.Clamp((_From.x * _To.x + _From.y * _To.y + _From.z * _To.z) / l_Denom, -1f, 1f);
			return (float)Math.Acos(l_Dot) * Mathf.Rad2Deg;
		}

		public static Vector3 operator +(Vector3 _A, Vector3 _B) { return new Vector3(_A.x + _B.x, _A.y + _B.y, _A.z + _B.z); }
		public static Vector3 operator -(Vector3 _A, Vector3 _B) { return new Vector3(_A.x - _B.x, _A.y - _B.y, _A.z - _B.z); }
		public static Vector3 operator -(Vector3 _A) { return new Vector3(-_A.x, -_A.y, -_A.z); }
		public static Vector3 operator *(Vector3 _A, float _D) { return new Vector3(_A.x * _D, _A.y * _D, _A.z * _D); }
		public static Vector3 operator *(float _D, Vector3 _A) { return new Vector3(_A.x * _D, _A.y * _D, _A.z * _D); }
		public static Vector3 operator /(Vector3 _A, float _D) { return new Vector3(_A.x / _D, _A.y / _D, _A.z / _D); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Rect
	{
		private float m_XMin;
		private float m_YMin;
		private float m_Width;
		private float m_Height;

		public Rect(float _X, float _Y, float _Width, float _Height)
		{
			m_XMin = _X;
			m_YMin = _Y;
			m_Width = _Width;
			m_Height = _Height;
		}

		public Rect(Rect _Source)
		{
			m_XMin = _Source.m_XMin;
			m_YMin = _Source.m_YMin;
			m_Width = _Source.m_Width;
			m_Height = _Source.m_Height;
		}

		public float x { get { return m_XMin; } set { m_XMin = value; } }
		public float y { get { return m_YMin; } set { m_YMin = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		public float yMin { get { return m_YMin; } }
		public float yMax { get { return m_YMin + m_Height; } }

		// moving the center keeps the size
		public Vector2 center
		{
			get { return new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); }
			set
			{
				m_XMin = value.x - m_Width / 2f;
				m_YMin = value.y - m_Height / 2f;
			}
		}

		public void Set(float _X, float _Y, float _Width, float _Height)
		{
			m_XMin = _X;
			m_YMin = _Y;
			m_Width = _Width;
			m_Height = _Height;
		}

		// left and top edges inside, right and bottom edges outside
		public bool Contains(Vector2 _Point)
		{
			return _Point.x >= m_XMin && _Point.x < m_XMin + m_Width && _Point.y >= m_YMin && _Point.y < m_YMin + m_Height;
		}

		public bool Contains(Vector3 _Point)
		{
			return Contains(new Vector2(_Point.x, _Point.y));
		}

		public static bool operator ==(Rect _A, Rect _B)
		{
			return _A.m_XMin == _B.m_XMin && _A.m_YMin == _B.m_YMin && _A.m_Width == _B.m_Width && _A.m_Height == _B.m_Height;
		}

		public static bool operator !=(Rect _A, Rect _B)
		{
			return !(_A == _B);
		}

		public override bool Equals(object _Other)
		{
			return _Other is Rect && this == (Rect)_Other;
		}

		public override int GetHashCode()
		{
			return m_XMin.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_YMin.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_XMin, m_YMin, m_Width, m_Height);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float _R, float _G, float _B, float _A)
		{
			r = _R;
			g = _G;
			b = _B;
			a = _A;
		}

		public Color(float _R, float _G, float _B)
		{
			r = _R;
			g = _G;
			b = _B;
			a = 1f;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }

		public static Color Lerp(Color _A, Color _B, float _T)
		{
			_T = Mathf.Clamp01(_T);
			return new Color(_A.r + (_B.r - _A.r) * _T, _A.g + (_B.g - _A.g) * _T, _A.b + (_B.b - _A.b) * _T, _A.a + (_B.a - _A.a) * _T);
		}

		// equal when closer than the engine's small epsilon (as a 4-vector)
		public static bool operator ==(Color _A, Color _B)
		{
			float l_R = _A.r - _B.r, l_G = _A.g - _B.g, l_B = _A.b - _B.b, l_A = _A.a - _B.a;
			return l_R * l_R + l_G * l_G + l_B * l_B + l_A * l_A < 1e-5f * 1e-5f;
		}

		public static bool operator !=(Color _A, Color _B)
		{
			return !(_A == _B);
		}

		public override bool Equals(object _Other)
		{
			if (!(_Other is Color))
				return false;
			Color l_O = (Color)_Other;
			return r.Equals(l_O.r) && g.Equals(l_O.g) && b.Equals(l_O.b) && a.Equals(l_O.a);
		}

		public override int GetHashCode()
		{
			return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float _X, float _Y, float _Z, float _W)
		{
			x = _X;
			y = _Y;
			z = _Z;
			w = _W;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }
	}

	// column-vector convention as the engine's: m<row><column>, point' = M * point
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		// translation, then rotation, then scale: T * R * S
		public static Matrix4x4 TRS(Vector3 _Pos, Quaternion _Q, Vector3 _S)
		{
			float l_X = _Q.x * 2f, l_Y = _Q.y * 2f, l_Z = _Q.z * 2f;
			float l_XX = _Q.x * l_X, l_YY = _Q.y * l_Y, l_ZZ = _Q.z * l_Z;
			float l_XY = _Q.x * l_Y, l_XZ = _Q.x * l_Z, l_YZ = _Q.y * l_Z;
			float l_WX = _Q.w * l_X, l_WY = _Q.w * l_Y, l_WZ = _Q.w * l_Z;

			Matrix4x4 l_M = new Matrix4x4();
			l_M.m00 = (1f - (l_YY + l_ZZ)) * _S.x;
			l_M.m10 = (l_XY + l_WZ) * _S.x;
			l_M.m20 = (l_XZ - l_WY) * _S.x;
			l_M.m01 = (l_XY - l_WZ) * _S.y;
			l_M.m11 = (1f - (l_XX + l_ZZ)) * _S.y;
			l_M.m21 = (l_YZ + l_WX) * _S.y;
			l_M.m02 = (l_XZ + l_WY) * _S.z;
			l_M.m12 = (l_YZ - l_WX) * _S.z;
			l_M.m22 = (1f - (l_XX + l_YY)) * _S.z;
			l_M.m03 = _Pos.x;
			l_M.m13 = _Pos.y;
			l_M.m23 = _Pos.z;
			l_M.m33 = 1f;
			return l_M;
		}

		// transforms a position (with the projective divide)
		public Vector3 MultiplyPoint(Vector3 _P)
		{
			float l_X = m00 * _P.x + m01 * _P.y + m02 * _P.z + m03;
			float l_Y = m10 * _P.x + m11 * _P.y + m12 * _P.z + m13;
			float l_Z = m20 * _P.x + m21 * _P.y + m22 * _P.z + m23;
			float l_W = m30 * _P.x + m31 * _P.y + m32 * _P.z + m33;
			// The divide is skipped when w is 0 or 1. Unity always multiplies by 1/w, so for w = 0
			// it gives infinite or NaN coordinates. This stub instead returns the undivided x, y,
			// z: for example, w = 0 with x = 3 yields 3.
			if (l_W != 0f && l_W != 1f)
			{
				l_W = 1f / l_W;
				l_X *= l_W;
				l_Y *= l_W;
				l_Z *= l_W;
			}
			return new Vector3(l_X, l_Y, l_Z);
		}

		public static Matrix4x4 operator *(Matrix4x4 _A, Matrix4x4 _B)
		{
			Matrix4x4 l_M;
			l_M.m00 = _A.m00 * _B.m00 + _A.m01 * _B.m10 + _A.m02 * _B.m20 + _A.m03 * _B.m30;
			l_M.m01 = _A.m00 * _B.m01 + _A.m01 * _B.m11 + _A.m02 * _B.m21 + _A.m03 * _B.m31;
			l_M.m02 = _A.m00 * _B.m02 + _A.m01 * _B.m12 + _A.m02 * _B.m22 + _A.m03 * _B.m32;
			l_M.m03 = _A.m00 * _B.m03 + _A.m01 * _B.m13 + _A.m02 * _B.m23 + _A.m03 * _B.m33;

			l_M.m10 = _A.m10 * _B.m00 + _A.m11 * _B.m10 + _A.m12 * _B.m20 + _A.m13 * _B.m30;
			l_M.m11 = _A.m10 * _B.m01 + _A.m11 * _B.m11 + _A.m12 * _B.m21 + _A.m13 * _B.m31;
			l_M.m12 = _A.m10 * _B.m02 + _A.m11 * _B.m12 + _A.m12 * _B.m22 + _A.m13 * _B.m32;
			l_M.m13 = _A.m10 * _B.m03 + _A.m11 * _B.m13 + _A.m12 * _B.m23 + _A.m13 * _B.m33;

			l_M.m20 = _A.m20 * _B.m00 + _A.m21 * _B.m10 + _A.m22 * _B.m20 + _A.m23 * _B.m30;
			l_M.m21 = _A.m20 * _B.m01 + _A.m21 * _B.m11 + _A.m22 * _B.m21 + _A.m23 * _B.m31;
			l_M.m22 = _A.m20 * _B.m02 + _A.m21 * _B.m12 + _A.m22 * _B.m22 + _A.m23 * _B.m32;
			l_M.m23 = _A.m20 * _B.m03 + _A.m21 * _B.m13 + _A.m22 * _B.m23 + _A.m23 * _B.m33;

			l_M.m30 = _A.m30 * _B.m00 + _A.m31 * _B.m10 + _A.m32 * _B.m20 + _A.m33 * _B.m30;
			l_M.m31 = _A.m30 * _B.m01 + _A.m31 * _B.m11 + _A.m32 * _B.m21 + _A.m33 * _B.m31;
			l_M.m32 = _A.m30 * _B.m02 + _A.m31 * _B.m12 + _A.m32 * _B.m22 + _A.m33 * _B.m32;
			l_M.m33 = _A.m30 * _B.m03 + _A.m31 * _B.m13 + _A.m32 * _B.m23 + _A.m33 * _B.m33;
			return l_M;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;

		public static float Abs(float _F) { return Math.Abs(_F); }
		public static int Abs(int _V) { return Math.Abs(_V); }
		public static float Atan2(float _Y, float _X) { return (float)Math.Atan2(_Y, _X); }
		public static float Ceil(float _F) { return (float)Math.Ceiling(_F); }
		public static int CeilToInt(float _F) { return (int)Math.Ceiling(_F); }
		public static float Cos(float _F) { return (float)Math.Cos(_F); }
		public static float Exp(float _F) { return (float)Math.Exp(_F); }
		public static float Floor(float _F) { return (float)Math.Floor(_F); }
		public static int FloorToInt(float _F) { return (int)Math.Floor(_F); }
		public static float Pow(float _F, float _P) { return (float)Math.Pow(_F, _P); }
		// halves go to the even number, as the engine's (Math.Round)
		public static float Round(float _F) { return (float)Math.Round(_F); }
		public static int RoundToInt(float _F) { return (int)Math.Round(_F); }
		// 1 for zero and positives, -1 for negatives
		public static float Sign(float _F) { return _F >= 0f ? 1f : -1f; }
		public static float Sin(float _F) { return (float)Math.Sin(_F); }
		public static float Sqrt(float _F) { return (float)Math.Sqrt(_F); }
		public static float Tan(float _F) { return (float)Math.Tan(_F); }

		public static float Max(float _A, float _B) { return _A > _B ? _A : _B; }
		public static int Max(int _A, int _B) { return _A > _B ? _A : _B; }
		public static float Min(float _A, float _B) { return _A < _B ? _A : _B; }
		public static int Min(int _A, int _B) { return _A < _B ? _A : _B; }

		public static float Max(params float[] _Values)
		{
			if (_Values.Length == 0)
				return 0f;
			float l_Max = _Values[0];
			for (int i = 1; i < _Values.Length; i++)
				if (_Values[i] > l_Max)
					l_Max = _Values[i];
			return l_Max;
		}

		public static float Clamp(float _Value, float _Min, float _Max)
		{
			if (_Value < _Min)
				return _Min;
			if (_Value > _Max)
				return _Max;
			return _Value;
		}

		internal static float Clamp01(float _Value)
		{
			return Clamp(_Value, 0f, 1f);
		}

		// _T is clamped to 0..1
		public static float Lerp(float _A, float _B, float _T)
		{
			return _A + (_B - _A) * Clamp01(_T);
		}

		// wraps _T into 0.._Length
		public static float Repeat(float _T, float _Length)
		{
			return Clamp(_T - (float)Math.Floor(_T / _Length) * _Length, 0f, _Length);
		}
	}

	public static class Random
	{
		/// <summary>
		/// This is an unseeded System.Random shared by value and both Range overloads. Unity's
		/// Random runs its own generator with its own seed, so the numbers here do not follow the
		/// engine's sequence for any seed.
		/// </summary>
		private static readonly System.Random s_Rng = new System.Random();

		// 0..1, both ends included
		public static float value
		{
			get { return s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
		}

		// _Min.._Max, both ends included
		public static float Range(float _Min, float _Max)
		{
			return _Min + (_Max - _Min) * value;
		}

		// _Min.._Max-1 (max excluded); _Min when the range is empty
		public static int Range(int _Min, int _Max)
		{
			if (_Max <= _Min)
				return _Min;
			return s_Rng.Next(_Min, _Max);
		}
	}
}
