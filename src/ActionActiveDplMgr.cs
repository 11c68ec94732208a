/*
 * Switches off the level's DplMgr on start, then DoAction returns false so the action ends at
 * once.
 */
using UnityEngine;

public class ActionActiveDplMgr : ActionBase 
{

    public ActionActiveDplMgr() 
	{
	}
	
	
	public override void StartAction ()
	{
		
		MthLevelInst.m_Instance.ActivateDplMgr(false);
		
	}

	
	public override bool DoAction ()
	{
		return false;
		
	}


}
