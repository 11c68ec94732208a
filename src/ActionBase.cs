/*
 * Base class for actions: StartAction and EndAction do nothing by default, and DoAction and OnGUI
 * return true, meaning keep running.
 */
using UnityEngine;

public class ActionBase
{
    //#############################################################
    public ActionBase()
    { }

    public virtual void StartAction()
    { }

    public virtual bool DoAction()
    {
        return true;
    }

    public virtual bool OnGUI()
    {
        return true;
    }

    public virtual void EndAction()
    {}

	public virtual void ToTheEnd()
	{}
}
