/*
 * Action whose work comes from subscribed events: StartAction fires StartActionEvent and raises
 * the flag, and each DoAction calls DoActionEvent while the flag holds. On the step after the
 * handler returns false, it fires EndActionEvent and returns false.
 */
using UnityEngine;
public class ActionDelegate : ActionBase
{
	public bool m_DoAction = false;

	public event VoidDelegate StartActionEvent;
	public event BoolDelegate DoActionEvent;
	public event VoidDelegate EndActionEvent;

	public delegate void VoidDelegate();
	public delegate bool BoolDelegate();


    /// Ctor
    public ActionDelegate() :
        base()
    {}
   
	public override void StartAction()
	{
		if (StartActionEvent != null)
			StartActionEvent();

		m_DoAction = true;
	}


	public override bool DoAction()
	{
        if (m_DoAction == false)
        {
            EndAction();  
            return false;
        }

        // With no DoActionEvent handler, the flag drops at once and the action ends on the next
        // step.
        if (DoActionEvent != null)
            m_DoAction = DoActionEvent();
		else
			m_DoAction = false;

        return true;
    }

	public override void EndAction()
	{
		if (EndActionEvent != null)
			EndActionEvent();
	}
}
