/*
 * One row in a scrollable history of equation lines. Each tile keeps its creation index, and Draw
 * stacks tiles upward from the newest using a shared offset and zoom. It draws an alternating
 * background band, the line, an optional result image and a redo button. Pressing redo copies this
 * tile's line back into the level as the current line and resets the shared history state so the
 * history rewinds to it.
 */
using UnityEngine;

public class EqtTile {
	/// <summary>
	/// Shared by all tiles: the scroll offset and scale, in layout units, applied in Draw.
	/// </summary>
	public static Vector2 m_HistDecalage = Vector2.zero;
	public static Vector2 m_Zoom = Vector2.one/2;

	/// <summary>
	/// Count of tiles created, also used as the next tile's index; Draw reads it to know how many
	/// rows sit below each tile.
	/// </summary>
	public static int m_EqtIndex=0;
	public Vector2 	m_Size = new Vector2 (1000,200);
	public int 		m_MyIndex;
	public MthCardLine m_Eqt = null;
	
	public Texture m_TxtResult;
	public Texture2D 	m_TxtBt 	= Resources.Load("Images/Fx/histoInterface/retourHisto") as Texture2D;
	
	public bool m_Checked = false;
	public bool m_AllowRedo = true;
	public bool m_ShowEqt =true;
	
	public 	Vector2 			m_Position 		= Vector2.zero;
	private Vector2 			m_RealPos 		= Vector2.zero;

	public EqtTile(MthCardLine _Eqt)
	{
		m_MyIndex = m_EqtIndex;
		m_EqtIndex++;
		if (_Eqt != null)
		{
			InitWithEqt(_Eqt);
		}
	
	}

	public void InitWithEqt(MthCardLine _Eqt)
	{
		m_Eqt = _Eqt;
		m_Eqt.m_IsInLine = true;
	}
	
	public Rect GetVisibleRect()
	{
		// Centred on the position computed by the last Draw; before the first Draw it is centred
		// on 0,0.
		return (new Rect(m_RealPos.x -m_Size.x*m_Zoom.x/2, m_RealPos.y- m_Size.y*m_Zoom.y/2 , m_Size.x*m_Zoom.x, m_Size.y*m_Zoom.y));
	}
	
	public void Draw()
	{
			m_RealPos.x = m_Position.x + m_HistDecalage.x;
			// Newer tiles sit lower. With 3 tiles, zoom 0.5 and height 200, tile 2 sits at the
			// offset, tile 1 is 100 units above it and tile 0 is 200 above.
			m_RealPos.y = m_Position.y + m_HistDecalage.y - m_Size.y * m_Zoom.y * (m_EqtIndex - 1 - m_MyIndex);
			
           
			#region DRAW_INTERFACE
			Vector2 adaptedPos = GUIUtil.AdaptToScreen (m_RealPos);
			GUIStyle otherStyle = new GUIStyle();

            if (m_Eqt != null)
            {
                // Places the line's cards at the tile's left edge, shifted left by 30 and up by
                // one scaled tile height, in layout units.
                m_Eqt.ComputeEqtPosZoom(m_Zoom, new Vector2(-30 * m_Zoom.x + m_RealPos.x - m_Size.x * m_Zoom.x / 2, -m_Size.y * m_Zoom.y + m_RealPos.y - m_Size.y * m_Zoom.y / 2));
            }
			// Even and odd indexes get different background bands, so neighbouring rows differ.
			if(m_MyIndex%2==0)
			{
				otherStyle.normal.background = Resources.Load("Images/Fx/histoInterface/voletBlanc") as Texture2D;
			}
			else
			{
				otherStyle.normal.background = Resources.Load("Images/Fx/histoInterface/voletNoir") as Texture2D;

			}
			GUI.Box(GUIUtil.AdaptToScreenR(new Rect(m_RealPos.x - 2200 * m_Zoom.x /2, m_RealPos.y - m_Size.y * m_Zoom.y /2, 2200 * m_Zoom.x, m_Size.y*m_Zoom.y)), string.Empty, otherStyle);

			if ( m_Eqt != null && m_ShowEqt)
			{
				m_Eqt.DrawLine();
			}
			#endregion DRAW_INTERFACE		
			
			if (m_TxtResult != null && m_ShowEqt)
			{
				// The result image and the button use screen coordinates from adaptedPos and
				// native texture size, placed to the right of the tile.
				GUI.DrawTexture(new Rect(adaptedPos.x + m_Size.x *m_Zoom.x/2, adaptedPos.y - m_TxtResult.height/2f , m_TxtResult.width , m_TxtResult.height ), m_TxtResult);
			}
			#region RESTART_ACTION
			if ( m_Eqt != null && m_AllowRedo && m_ShowEqt && GUI.Button(new Rect( adaptedPos.x + m_Size.x *m_Zoom.x/2 + 50, adaptedPos.y - m_TxtBt.height/2f, m_TxtBt.width, m_TxtBt.height), m_TxtBt, new GUIStyle()))
		       	{
		        		// Redo: the level's last line becomes a clone of this tile's line, so
		        		// later edits do not change the stored history entry.
		        		MthLevelInst.m_Instance.m_EqtLineList.m_LEqtLine[MthLevelInst.m_Instance.m_EqtLineList.m_LEqtLine.Count-1] = m_Eqt.Clone() as MthCardLine;
		       			// Rolls the shared counter back so tiles created next take indexes after
		       			// this one.
		       			m_EqtIndex = m_MyIndex + 1;
						MthCardLineHist.ApplyUndo();
			       		MthCardLineHist.m_HistState = MthCardLineHist.State.OPENING;
						MthCardLineHist.m_ActEncircle = null;
						if (MthCardLineHist.m_TxtEncircleEqt != null)
						{
							MthCardLineHist.m_TxtEncircleEqt = null;
						}
						// When the index to check lay beyond this tile, it is moved back to just
						// after it.
						if (MthCardLineHist.m_IndexToCheck > m_MyIndex)
						{
							MthCardLineHist.m_IndexToCheck = m_MyIndex+1;
						}
		        		MthCardLineHist.m_ActuEqList = true;

			}
			#endregion RESTART_ACTION
			
	}
	
	public void Kill()
	{
		
	}

}
