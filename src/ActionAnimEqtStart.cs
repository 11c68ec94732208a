/*
 * Plays the opening animation of the level's equation. After a 0.4 s wait, each card other than x
 * and -x is cloned into MthLevelInst.m_LCardInde and rotated and zoomed in from nothing to its
 * place, alongside an optional tutorial bubble. Both sides stay hidden and blocked for input while
 * the series runs; EndAction shows them, unblocks them and clears m_LCardInde.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionAnimEqtStart : ActionBase 
{
	
	public bool m_DoAction = false;
	
	float m_TimeToWait = 0;
	
	MthCardLine m_Eqt;
	
	public ActionAnimEqtStart(float _timeToWait = 0.4f, string _message = "")
	{
		
		m_TimeToWait = _timeToWait;
				
		m_Message = _message;
		// Any non-empty message adds an ActionBulleTuto shown for _timeToWait seconds.
		if (m_Message != string.Empty) {
			
			m_ShowMessage = true;	
		}
		
		
	}
	
	List<MthCardBase> m_LCardInEqt = new List<MthCardBase>();
	ActionSerie m_ActS = new ActionSerie();
	ActionParallel m_ActPara = new ActionParallel();
	
	string m_Message = string.Empty;
	
	bool m_ShowMessage = false;
	
	
	public override void StartAction ()
	{
		m_Eqt = MthLevelInst.m_Instance.GetEqtLine();
		
		m_Eqt.ComputeEqtPosZoom(Vector2.one,Vector2.zero);
		MthLevelInst.m_Instance.ActivateDplMgr(true);
		
		
		
		m_Eqt.ComputeEqtPosZoom(Vector2.one,Vector2.zero);
		
		MthLevelInst.m_Instance.ActivateDplMgr(true);
		
		m_LCardInEqt = m_Eqt.GetEqCard();

		//On attend 0.4 sec
		//Fais apparaitre l'equation
		//Passe les cartes de l'equations en déplacement
		
			m_ActS.AddAction(new ActionWait(0.4f));
		
			
			
			// With both sides hidden, the clones placed in m_LCardInde carry the animation, apart
			// from the x cards shown below.
			m_Eqt.m_LeftSide.ShowCard(false);
			m_Eqt.m_RightSide.ShowCard(false);
			
			ActionParallel actParaMessage = new ActionParallel();
			if (m_ShowMessage) 
			{
				actParaMessage.AddAction(new ActionBulleTuto(m_Message,m_TimeToWait));	
			}
			
			
			
			m_ActPara.AddAction(actParaMessage);
			
			for (int i=0;i<m_LCardInEqt.Count;i++) 
			{
				if (m_LCardInEqt[i] is MthCardEltStr) 
				{
				
					// Cards "x" and "-x" are shown in place and get a static clone whose local
					// values are set to its global ones, so they appear at once without rotating
					// or zooming.
					if ((m_LCardInEqt[i] as MthCardEltStr).m_StrValue =="x" || 
					    (m_LCardInEqt[i] as MthCardEltStr).m_StrValue == "-x")
					{
							m_LCardInEqt[i].ShowCard(true);
							
							MthCardBase LCclone = m_LCardInEqt[i].Clone();
							
							LCclone.m_WL2 = LCclone.m_WG2;
							LCclone.m_ZL2 = LCclone.m_ZG2;
							MthLevelInst.m_Instance.m_LCardInde.Add(LCclone);
							
							continue;
					}
				}
					
					MthCardBase LCartClone = m_LCardInEqt[i].Clone();
					
					LCartClone.m_WL2 = LCartClone.m_WG2;
					// Other clones start at zero zoom and grow to the original's global zoom over
					// 0.4 s while rotating.
					LCartClone.m_ZG2 = Vector2.zero;
					LCartClone.m_ZL2 = Vector2.zero;
					
					LCartClone.ShowCard(true);
					
					
					MthLevelInst.m_Instance.m_LCardInde.Add(LCartClone);
					ActionParallel CTP = new ActionParallel();
					
					CTP.AddAction(new ActionCardRotation(LCartClone,5,0.4f));
					CTP.AddAction(new ActionCardZoom(LCartClone,LCartClone.GetGlobalPos(),m_LCardInEqt[i].m_ZG2,0.4f));
					
					m_ActPara.AddAction(CTP);
			}
			
			m_ActS.AddAction( m_ActPara);
			
			m_ActS.StartAction();
			
			m_DoAction = true;
			
			// Input on both sides stays blocked until EndAction releases it.
			MthLevelInst.m_Instance.GetEqtLine().m_LeftSide.BlockCardInput(true);
			MthLevelInst.m_Instance.GetEqtLine().m_RightSide.BlockCardInput(true);
			
	}

	
	public override bool DoAction ()
	{
		if (!m_DoAction) 
		{
			EndAction();
			return false;	
		}
		
		// The series reports false when its last step finishes; this frame still returns true, and
		// the following call ends the action.
		if (!m_ActS.DoAction()) 		
		{
			m_DoAction = false;
		}
		
		return true;
		
	}

	
	public override void EndAction ()
	{
		MthLevelInst.m_Instance.m_LCardInde.Clear();
		
		
		m_Eqt.m_LeftSide.ShowCard(true);
		m_Eqt.m_RightSide.ShowCard(true);
		
		MthLevelInst.m_Instance.GetEqtLine().m_LeftSide.BlockCardInput(false);
		MthLevelInst.m_Instance.GetEqtLine().m_RightSide.BlockCardInput(false);
		
		
		MthCardFunc_Bracket.m_TemporaryStopDrawBracket = 2;
	}
	
	#region debug
	
	public override bool OnGUI() 
	{
		// OnGUI also calls EndAction once m_DoAction is false, so EndAction can be reached from
		// either entry point.
		if (!m_DoAction) 
		{
			EndAction();
			return false;	
		}
		
		if (m_ActS != null)
		{
		
			m_ActS.OnGUI();
		}
		
		
		return true;
	}
	
	#endregion

}
