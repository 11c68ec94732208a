/*
 * Animates the current equation line into the history panel. The constructor clones the line and
 * checks it against the history's first line with VfVerifMg, and StartAction sets the motion
 * targets and plays a sound. Each DoAction frame then runs one of three updates, chosen by
 * MthCardLineHist.m_CheckLine and that check. Good or unchecked lines shrink and slide toward the
 * newest tile, which is then shown again before AddTile is called; a wrong line under checking
 * only pulses a cross over its equals sign.
 */
using UnityEngine;

public class ActionAddEqtToHist : ActionBase 
{
	
	public bool m_DoAction = true;
	public Vector2 m_PosToGo = Vector2.zero;
	public Vector2 m_PosStart  = Vector2.zero;
	public Vector2 m_ZoomStart = Vector2.one;
	public Vector2 m_ZoomToGo = Vector2.one;
	public float m_Timer = 0;
	public float m_Speed = 1.5f;
	
	
	public float m_XStart = 0;
	
	
	public bool m_EqtIsGood = false;
	
	public MthCardLine m_Eqt ;
	
	MthCardLineHist m_Hist;
	
	Rect m_WrongRect;
	
	
    public ActionAddEqtToHist(MthCardLineHist _hist) 
	{
		
		
		m_Eqt = _hist.m_EqtList.GetEqtLine().Clone() as MthCardLine;
		
		
		VfVerifMg vfm = new VfVerifMg();
		// The line counts as good only when the verifier reports SameSign against a clone of the
		// first line.
		if ((vfm.ProcessVerif(_hist.m_EqtList.m_LEqtLine[0].Clone() as MthCardLine,m_Eqt))==	MthCardBase.ComparedAbsoluteValue.SameSign) 
		{
			m_EqtIsGood = true;	
		}
		else
		{
			m_EqtIsGood = false;
		}
		
		MthCardLine EqtCmp = _hist.m_EqtList.GetEqtLine();
		
		// The cross rectangle is the equals-sign rectangle zoomed by 2, read from the current line
		// rather than the clone.
		m_WrongRect = GeometryUtil.ZoomRect(EqtCmp.m_REqualSign,2);
		
		
		m_DoAction = true;
		
		m_Hist = _hist;
		
		
	}
	
	/// <summary>
	/// Once an update clears m_DoAction, the next call runs EndAction and returns false to end the
	/// action.
	/// </summary>
	public override bool DoAction ()
	{
		if (!m_DoAction) 
		{
			EndAction();
			return false;	
		}
		
		
		if (MthCardLineHist.m_CheckLine) 
		{
			if(m_EqtIsGood) 
			{
				UpdateGoodEqt();
			}
			else
			{
				UpdateBadEqt();
			}
		}
		else
		{
			UpdateClassic();
		}
		
		
		m_Timer+=Time.deltaTime;
		return true;
	}
	
	
	
	//
	//Init
	//
	
	public override void StartAction ()
	{
		
		m_PosStart = Vector2.zero;
		// The line travels from the origin to (0,-100) while its zoom halves from 1 to 0.5.
		m_PosToGo = new Vector2(0,-100);
		
		m_ZoomStart = Vector2.one;
		m_ZoomToGo = Vector2.one/2;
	
		m_XStart = MthLevelInst.m_Instance.m_Board.m_RectBoard2.x;
		
		
		if (MthCardLineHist.m_CheckLine)
		{
			if(m_EqtIsGood) 
			{
				GOMusicMgr.PlayClip2D("Sons/SndEff_A_CardsToBox",1);
				// The newest tile stops drawing its equation while the moving copy is drawn, and
				// is shown again when the motion ends.
				MthCardLineHist.m_LEqtTile[MthCardLineHist.m_LEqtTile.Count-1].m_ShowEqt = false;
			}
			else
			{
				
				GOMusicMgr.PlayClip2D("Sons/SndEff_A_WrongSolution_tuer1",1);	
			}
		}
		else
		{
			MthCardLineHist.m_LEqtTile[MthCardLineHist.m_LEqtTile.Count-1].m_ShowEqt = false;
		}
		
		
	}
	
    public override bool OnGUI() 
	{
				
		if (MthCardLineHist.m_CheckLine) 
		{
			if (m_EqtIsGood) 
			{	
				m_Eqt.DrawLine();
				
			}
			else
			{
				GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_WrongRect),Resources.Load ("Images/Fx/Cross64") as Texture2D);
			}
		}
		else
		{
			m_Eqt.DrawLine();
		}
		

		return true;
	}

	#region update methods
	public void UpdateGoodEqt()
	{
		//EqtMov
		Vector2 CurrentEqtPos =Vector2.Lerp(m_PosStart ,m_PosToGo,(m_Timer*m_Speed));
		
		// Vector2.Lerp clamps t, and t is m_Timer*1.5, so the motion takes about 0.67 s; at
		// m_Timer 0.333, t is 0.5, the zoom is 0.75, y is -50 and x gains 0.25*m_XStart.
		Vector2 CurrentZoom =Vector2.Lerp(m_ZoomStart ,m_ZoomToGo,(m_Timer*m_Speed));
		
		//Vecteur position avec rectoffset
		
			
		CurrentEqtPos.x += (m_XStart*(1-CurrentZoom.x));
		m_Eqt.ComputeEqtPosZoom(CurrentZoom,CurrentEqtPos);
		
		if (((m_Timer*m_Speed))>1)
		{
			MthCardLineHist.m_LEqtTile[MthCardLineHist.m_LEqtTile.Count-1].m_ShowEqt = true;
			if(m_EqtIsGood) 
			{
				GOMusicMgr.PlayClip2D("Sons/SndEff_A_3rd_star_sound",1);
				m_Hist.AddTile();
				if (MthCardLineHist.m_CheckLine)
				{
					MthCardLineHist.m_LEqtTile[MthCardLineHist.m_LEqtTile.Count-1].m_TxtResult = Resources.Load ("Images/Fx/Tick64") as Texture2D;
					MthCardLineHist.m_LEqtTile[MthCardLineHist.m_LEqtTile.Count-1].m_Checked = true;
					// A checked good line marks its tile with a tick and advances the index of the
					// next line to check.
					MthCardLineHist.m_IndexToCheck++;
						
				}
			}
			
			
			m_DoAction = false;
		}	
	}
	
	/// <summary>
	/// Same motion as UpdateGoodEqt, but on finishing it only shows the tile, plays the sound and
	/// adds a tile, with no tick.
	/// </summary>
	public void UpdateClassic()
	{
		//EqtMov
		Vector2 CurrentEqtPos =Vector2.Lerp(m_PosStart ,m_PosToGo,(m_Timer*m_Speed));
		
		Vector2 CurrentZoom =Vector2.Lerp(m_ZoomStart ,m_ZoomToGo,(m_Timer*m_Speed));
		
		//Vecteur position avec rectoffset
		
			
		CurrentEqtPos.x += (m_XStart*(1-CurrentZoom.x));
		m_Eqt.ComputeEqtPosZoom(CurrentZoom,CurrentEqtPos);
		
		
		if (((m_Timer*m_Speed))>1)
		{
			MthCardLineHist.m_LEqtTile[MthCardLineHist.m_LEqtTile.Count-1].m_ShowEqt = true;
			GOMusicMgr.PlayClip2D("Sons/SndEff_A_3rd_star_sound",1);
			m_Hist.AddTile();
			m_DoAction = false;
		}
		
	}
	
	
	public void UpdateBadEqt()
	{
		
		// For the first second the cross's width and height each change by sin(Time.time*25) per
		// frame so it pulses, then the action ends without adding a tile.
		if ((m_Timer) < 1 ) 
		{
			
			m_WrongRect.width+= (float)(System.Math.Sin(Time.time*25));
			m_WrongRect.height+= (float)(System.Math.Sin(Time.time*25));
		}
		else
		{
			m_DoAction = false;
		}
		
		
	}
	
	
	public override void EndAction ()
	{
		
		// In NoHelp history mode the level's equation line gets fresh MthCardGroupAdd objects as
		// both sides.
		if (MthCardLineHist.m_HistMode == MthLevelPto.HistoryMode.NoHelp) {
			
			
			
			MthCardLine _eqtLine = ScPlayBase.m_CurrentScene.m_LvlInstance.GetEqtLine();
			_eqtLine.m_LeftSide = new MthCardGroupAdd();
			_eqtLine.m_RightSide = new MthCardGroupAdd();
		}
		
	}

	#endregion

}
