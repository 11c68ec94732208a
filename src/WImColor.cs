/*
 * Builds a small image in memory as a W by H array of Colors stored row by row, where pixel (i, j)
 * is at i + j * W. The constructor sizes the buffer, and SetColor, SetColorRect, DoDegrade,
 * DrawSeg, AddBorder and Flip then paint or rearrange it in place. TextureFromImage copies the
 * finished buffer into a Unity texture. Every method reads the same W, H and m_Map, so changing W
 * or H after construction breaks the indexing.
 */
using UnityEngine;

public class WImColor
{	
	//-------------------	
    public WImColor(int _W, int _H)
    {
        // These assignments replace the 512 field initializer, which runs before the constructor
        // body.
        W = _W;
        H = _H;
        m_Map = new Color[W * H];
    }

    //-------------------	
    public void SetColor(Color _col)
    {
        for (int i = 0; i < m_Map.Length; ++i)
        {
            m_Map[i] = _col;
        }
    }

    //-------------------	
    public void SetColorRect(Color _col, Rect _where)
    {
        // Rect edges are rounded and clamped to the image: Rect(-2, 3, 5, 2) paints columns 0 to 2
        // on rows 3 and 4, with the end bounds excluded.
        int imin = Mathf.RoundToInt(_where.x);
        int imax = Mathf.RoundToInt(_where.x + _where.width);
        imin = imin < 0 ? 0 : imin;
        imax = imax > W ? W : imax;

        int jmin = Mathf.RoundToInt(_where.y);
        int jmax = Mathf.RoundToInt(_where.y + _where.height);
        jmin = jmin < 0 ? 0 : jmin;
        jmax = jmax > H ? H : jmax;
        
        for (int i = imin; i < imax; ++i)
        {
            for (int j = jmin; j < jmax; ++j)
            {
                m_Map[i + j * W] = _col;
            }
        }
    }

    //-------------------	
    public void DoDegrade()
    {
        for (int i = 0; i < W * H; ++i)
        {
            // The blue channel ramps with the column only: with W = 4, the columns get 0, 0.25,
            // 0.5 and 0.75. Red and green stay at 1, and Color's three-argument form leaves alpha
            // at 1.
            float d = i % W;
            d /= W;

            m_Map[i] = new Color(1.0f, 1.0f, d);
        }
    }

    //-------------------	
    public void DrawSeg(Vector2 P0, Vector2 P1, Color val)
    {        
        float d = (P1 - P0).magnitude;

        // Samples every quarter pixel along the segment so that no gaps appear between painted
        // points.
        for (float t = 0.0f; t <= d; t += 0.25f)
        {
            // At t = 0 this gives P1 and at t = d it gives P0, so the walk runs from P1 back to
            // P0.
            Vector2 P = (P0 * t + P1 * (d - t)) / d;

            int i = (int)(P.x + 0.5f);
            int j = (int)(P.y + 0.5f);

            // The upper bounds are W-1 and H-1 because each sample paints a 2x2 block, and its
            // right and lower pixels must stay inside the buffer.
            if (i >= 0 && i < W-1 && j >= 0 && j < H-1)
            {
                m_Map[i     + (j  ) * W] = val;
                m_Map[i + 1 + (j  ) * W] = val;
                m_Map[i     + (j+1) * W] = val;
                m_Map[i + 1 + (j+1) * W] = val;
            }
        }
    }

    //----------------------------- 
    private void DrawCorner(Color colIn, Color colOut, int i, int j, int di, int dj, int CornerRadius)
    {
        // (di, dj) is the pixel's offset from the rounded corner's centre.
        float d = Mathf.Sqrt(di * di + dj * dj);

        if (d > CornerRadius)
        {
            // Outside the radius, only alpha is cleared, so the corner becomes transparent while
            // its colour bytes stay.
            m_Map[i + j * W].a = 0.0f;
        }
        else if (d > CornerRadius-1) // 1-pixel shade
        {
            // The outermost one-pixel ring of the arc gets colOut and the next ring gets colIn,
            // matching the two-pixel straight border; pixels further in are left unchanged.
            m_Map[i + j * W] = colOut;
        }
        else if (d > CornerRadius-2)
        {
            m_Map[i + j * W] = colIn;
        }
    }

    //-------------------	
    public void AddBorder(Color colIn, Color colOut, int CornerRadius)
    {     
        // Paints a two-pixel frame, colOut on the outer edge and colIn just inside, on the top and
        // bottom rows; the loop below does the left and right columns. This needs W and H of at
        // least 2.
        for (int i = 0; i < W; ++i)
        {
            m_Map[i + 0 * W] = colOut;
            m_Map[i + 1 * W] = colIn;

            m_Map[i + (H - 1) * W] = colOut;
            m_Map[i + (H - 2) * W] = colIn;
        }

        for (int j = 0; j < H; ++j)
        {
            m_Map[0     + j * W] = colOut;
            m_Map[1     + j * W] = colIn;

            m_Map[W - 1 + j * W] = colOut;
            m_Map[W - 2 + j * W] = colIn;
        }

        // Corners run after the straight edges so that they can overwrite them. With CornerRadius
        // 4, pixel (0,0) has offset (-4,-4) and distance 5.66, so it becomes transparent. Pixel
        // (2,1) has offset (-2,-3) and distance 3.6, so it gets colOut.
        for (int i = 0; i < CornerRadius; ++i)
        {
            for (int j = 0; j < CornerRadius; ++j)
            {
                DrawCorner(colIn, colOut, i, j, i - CornerRadius, j - CornerRadius, CornerRadius);
                // The same offsets are mirrored to the other three corners by counting back from
                // W-1 and H-1.
                DrawCorner(colIn, colOut, (W - 1) - i, j, i - CornerRadius, j - CornerRadius, CornerRadius);
                DrawCorner(colIn, colOut, (W - 1) - i, (H - 1) - j, i - CornerRadius, j - CornerRadius, CornerRadius);
                DrawCorner(colIn, colOut, i, (H - 1) - j, i - CornerRadius, j - CornerRadius, CornerRadius);
            }
        }
    }

    //-------------------	
    public void Flip(bool _vertic, bool _horiz)
    {
        if (_vertic)
        {
            // Swaps row j with row H-1-j over the top half only; with an odd H the middle row
            // stays in place.
            for (int j = 0; j < H / 2; ++j)
            {
                int idx0 = j * W;
                int idx1 = (H - 1 - j) * W;

                for (int i = 0; i < W; ++i)
                {
                    Color tmp = m_Map[i + idx0];
                    m_Map[i + idx0] = m_Map[i + idx1];
                    m_Map[i + idx1] = tmp;
                }
            }
        }

        if (_horiz)
        {
            for (int j = 0; j < H; ++j)
            {
                int idx = j * W;

                // Swaps column i with column W-1-i in each row; with an odd W the middle column
                // stays in place.
                for (int i = 0; i < W/2; ++i)
                {
                    Color tmp = m_Map[i + idx];
                    m_Map[i + idx] = m_Map[(W - 1 - i) + idx];
                    m_Map[(W - 1 - i) + idx] = tmp;
                }
            }
        }
    }

    //-------------------	
    public Vector2 TurnPoint(float angle, Vector2 _P)
    {
        // Rotates _P about the origin by angle in radians, using the standard 2D rotation; it
        // neither reads nor changes the image.
        Vector2 Q = new Vector2();

        float c = Mathf.Cos(angle);
        float s = Mathf.Sin(angle);

        Q.x = _P.x * c - _P.y * s;
        Q.y = _P.x * s + _P.y * c;

        return Q;
    }

    //-------------------	
    public Texture2D TextureFromImage()
    {
        // The texture is ARGB32 with no mipmaps. Unity's SetPixels lays pixels out left to right
        // from the bottom row up, so j = 0 lands at the bottom, and Apply uploads the pixels.
        Texture2D tex = new Texture2D(W, H, TextureFormat.ARGB32, false);
        tex.SetPixels(m_Map);
        tex.Apply();
        return tex;
    }

    /// <summary>
    /// The 512 default is always replaced in the constructor. W and H size m_Map and define its
    /// indexing, so they must keep agreeing with its length.
    /// </summary>
    public int W = 512;
    public int H;
    public Color[] m_Map;


}
