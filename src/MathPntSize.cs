//------------------------------------------------------
using UnityEngine;

//------------------------------------------------------
public class MathPntSize
{
	//------------------------------------------------------
	// Classe regroupant les infos de position et de taille

	//------------------------------------------------------
	// Donn√©es membres
	public Vector2 m_Pos;
	/// <summary>
	/// Width and height; GetEnd adds this to m_Pos to get the far corner.
	/// </summary>
	public Vector2 m_Size;

	//------------------------------------------------------
	//Constructeurs
	public MathPntSize()
	{
		m_Pos = new Vector2(0.0f, 0.0f);
		m_Size = new Vector2(0.0f, 0.0f);
	}
	//------------------------------------------------------
	public MathPntSize(Vector2 pos, Vector2 size)
	{
		m_Pos = pos;
		m_Size = size;
	}

	//------------------------------------------------------
	public MathPntSize(float X, float Y, float W, float H)
	{
		m_Pos.x = X;
		m_Pos.y = Y;
		m_Size.x = W;
		m_Size.y = H;
	}

	//------------------------------------------------------
	public MathPntSize(Rect R)
	{
		m_Pos.x = R.x;
		m_Pos.y = R.y;
		m_Size.x = R.width;
		m_Size.y = R.height;
	}

	//------------------------------------------------------
	public override string ToString()
	{
		string s = "{X: " + m_Pos.x.ToString()
			+ " Y: " + m_Pos.y.ToString()
			+ " W: " + m_Size.x.ToString()
			+ " H: " + m_Size.y.ToString()
			+ " }"; ;

		return s;
	}

	//------------------------------------------------------
	// Conversion vers la class Rectangle 
	public Rect ToRectangle()
	{
		// Each field is rounded to the nearest whole value, and Mathf.Round sends halves to the
		// even number, so 2.5 becomes 2 and 3.5 becomes 4.
		Rect R =
			new Rect()
			{
				x = (int)Mathf.Round(m_Pos.x),
				y = (int)Mathf.Round(m_Pos.y),
				width = (int)Mathf.Round(m_Size.x),
				height = (int)Mathf.Round(m_Size.y)
			};
		return R;
	}

	//------------------------------------------------------
	//Return the end of the rect
	public Vector2 GetEnd()
	{
		return (m_Pos + m_Size);
	}

	//------------------------------------------------------
	public bool Contains(Vector2 P)
	{
		// Both edges are inclusive.
		return (P.x >= m_Pos.x && P.x <= m_Pos.x + m_Size.x
			&& P.y >= m_Pos.y && P.y <= m_Pos.y + m_Size.y);
	}

	//------------------------------------------------------
	public bool Contains(int X, int Y)
	{
		// Lower edges are exclusive and upper edges inclusive, unlike the Vector2 overload. With
		// pos (0,0) and size (10,10), (0,5) is outside and (10,5) inside.
		return (X > m_Pos.x && X <= m_Pos.x + m_Size.x
			&& Y > m_Pos.y && Y <= m_Pos.y + m_Size.y);
	}

	//------------------------------------------------------
	// Union de 2 rectangles
	public MathPntSize Union(MathPntSize src)
	{
		MathPntSize d = new MathPntSize();
		// Takes the smaller start and the larger end on each axis, so the result covers both
		// rectangles.
		d.m_Pos.x = Mathf.Min(m_Pos.x, src.m_Pos.x);
		d.m_Pos.y = Mathf.Min(m_Pos.y, src.m_Pos.y);
		Vector2 ThisEnd = GetEnd();
		Vector2 srcEnd = src.GetEnd();
		d.m_Size.x = Mathf.Max(ThisEnd.x, srcEnd.x) - d.m_Pos.x;
		d.m_Size.y = Mathf.Max(ThisEnd.y, srcEnd.y) - d.m_Pos.y;

		return d;
	}

	//------------------------------------------------------
	public Vector2 Modulo(Vector2 src)
	{
		Vector2 d;
		d = new Vector2();
		if (src.x < m_Pos.x)
		{
			// Points before the start wrap back from the far edge: with pos 0 and size 10, x -3
			// gives 10 - 3 = 7, and x -10 gives 10 itself.
			d.x = m_Pos.x + m_Size.x - (m_Pos.x - src.x) % m_Size.x;
		}
		else
		{
			// Points after the start wrap by remainder, so x 23 gives 3. A zero size yields NaN,
			// since float remainder by zero is NaN.
			d.x = m_Pos.x + (src.x - m_Pos.x) % m_Size.x;
		}

		if (src.y < m_Pos.y)
		{
			d.y = m_Pos.y + m_Size.y - (m_Pos.y - src.y) % m_Size.y;
		}
		else
		{
			d.y = m_Pos.y + (src.y - m_Pos.y) % m_Size.y;
		}
		return d;
	}

	//------------------------------------------------------
	public Vector2 Restrain(Vector2 src)
	{
		Vector2 d = src;
		// Clamps each axis to the edges independently; a point already inside is returned
		// unchanged.
		if (src.x < m_Pos.x)
		{
			d.x = m_Pos.x;
		}
		if (src.x > m_Pos.x + m_Size.x)
		{
			d.x = m_Pos.x + m_Size.x;
		}
		if (src.y < m_Pos.y)
		{
			d.y = m_Pos.y;
		}
		if (src.y > m_Pos.y + m_Size.y)
		{
			d.y = m_Pos.y + m_Size.y;
		}
		return d;
	}
}
