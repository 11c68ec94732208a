/*
 * Draws a wide image as m_NStrip equal-width tiles. Each tile is loaded on demand from an
 * image-bytes resource the first time it falls on screen, and its texture is destroyed once it
 * leaves the screen, so only visible tiles keep a texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ImageStrip
{
	protected Logger m_Logger = LogManager.getLogger(typeof(ImageStrip), Level.Error);
	//------------------------------------------------------
	public int m_StripWidth = 32;//size of the tile in risk
	public String m_ImName = "Bande0";
	public int m_NStrip = -1;
	Texture2D[] m_AStripTex;//List of texture of the strip
	//------------------------------------------------------
	public ImageStrip(String _ImName, int _StripWidth, int _NbStrip)
	{
		m_ImName = _ImName;
		m_StripWidth = _StripWidth;
		m_NStrip = _NbStrip;
		if (_NbStrip > 0)
		{
			m_AStripTex = new Texture2D[_NbStrip];
		}
	}//Constructor

	//------------------------------------------------------
	public void DrawGUI(Rect _R)
	{
		Rect R = _R;
		// _R.width is split evenly among the tiles; m_StripWidth is not used here.
		R.width = _R.width / (m_NStrip);//width of a tile
		
		for (int i = 0; i < m_NStrip;i++ )
		{
			R.x = _R.x + i * R.width;
			// A tile counts as visible when any part of it overlaps the horizontal screen range.
			if (R.x > -R.width && R.x < Screen.width)
			{
				if (m_AStripTex[i] == null)
				{
					// Name Bande0 and tile 3 give ImagesBandes/Bande0/Bande003.
					string l_Path = "ImagesBandes/" + m_ImName + "/" + m_ImName + (i.ToString().PadLeft(2, '0'));
					TextAsset l_Source = (TextAsset)Resources.Load(l_Path);
					if (l_Source == null || l_Source.bytes == null)
					{
						m_Logger.Debug("Couldn't open resource {0}", l_Path);
					}
					else
					{
						// LoadImage replaces the 4x4 placeholder with the decoded image size.
						m_AStripTex[i] = new Texture2D(4, 4);
						m_AStripTex[i].LoadImage(l_Source.bytes);
					}
				}
				if (m_AStripTex[i] != null)
				{
					GUI.DrawTexture(R, m_AStripTex[i]);
				}
			}
			else
			{
				UnityEngine.Object.Destroy(m_AStripTex[i]);
				m_AStripTex[i] = null;
			}
			
		}
	}//DrawGUI
	//------------------------------------------------------

}//class ImageStrip
