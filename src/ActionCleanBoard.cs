/*
 * Clears card drag and drag state, phantom flags on the equation cards and m_LCardInde. It also
 * turns off the DplMgr and puts the level into the ActionRunning state. DoAction then waits and
 * ends as soon as the mouse utility reports m_DoEmit or some other action is queued. That ends it
 * when new work appears, not after a time limit.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionCleanBoard : ActionBase
{
	public bool m_DoAction;
	float m_Duration;
	float m_StartTime;
	public ActionCleanBoard ()
	{

	}
	public override void StartAction ()
	{

		MthLevelInst.m_Instance.m_RuleMgr.CleanCardDrag();
		MthLevelInst.m_Instance.m_RuleMgr.CleanStateDrag();

		List<MthCardBase> eqLine =  MthLevelInst.m_Instance.GetEqtLine().GetEqCard();
		// Clean DplMgr
		for(int i=0;i<eqLine.Count;i++)
		{
			eqLine[i].SetPhantom(false);
		}
		
		MthLevelInst.m_Instance.m_LCardInde.Clear();
		MthLevelInst.m_Instance.ActivateDplMgr(false);
		
		MthLevelInst.m_Instance.m_State = MthLevelInst.State.ActionRunning;
		MthLevelInst.m_Instance.m_DplMgrMoveDone = false;
		MthLevelInst.m_Instance.countPassActionRunning = 0;
		
		m_DoAction =true;
		m_StartTime = Time.time;
	}

	public override bool DoAction ()
	{
		if(MthLevelInst.m_Instance.m_MouseUtil.m_DoEmit)
		{
			m_DoAction = false;
		}

		// Ce n'est pas le ZoomCard des cartes en mains qui doit faire attendre l'action
		if( CountAct() > 0 )
		{
			m_DoAction = false;
		}

		if(!m_DoAction)
		{
			EndAction();
			return false;
		}

		return true;
	}

	/// <summary>
	/// Counts every queued action except card zooms and clean-board actions, so neither this action
	/// nor the zooms of cards in hand keep the count above zero.
	/// </summary>
	public int CountAct()
	{
		int ret = 0;

		for( int i=0 ; i<MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.m_LAction.Count ; i++ )
		{
			if( ! ( MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.m_LAction[i] is ActionCardZoom ) )
			{
				if( MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.m_LAction[i] is ActionCleanBoard )
				{
				}
				else
				{
					ret++;
				}
			}
		}

		return ret;
	}

	public override void EndAction ()
	{

	}
}
