/*
 * Action that does nothing and never finishes; one shared static instance is provided.
 */
using UnityEngine;

// Action Idle
public class ActionIdle : ActionBase
{    
	public ActionIdle() : base()
	{}

    static public ActionIdle actionIdle = new ActionIdle();

    override public bool DoAction()
    {
        return true;
    }
}
