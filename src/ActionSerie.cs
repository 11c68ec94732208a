/*
 * Runs a list of actions one after another as a single action. StartAction starts the first one,
 * and each DoAction or OnGUI call forwards to the current one; when it reports done, the next one
 * is started. After the last one finishes the whole list is cleared, so a serie runs once and must
 * be refilled with AddAction before it is started again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionSerie : ActionBase
{
    /// <summary>
    /// Kept equal to AAction.Count by every method that adds or removes actions.
    /// </summary>
    private int NbAction;
    private List<ActionBase> AAction = new List<ActionBase>(16);
    /// <summary>
    /// Index of the running action; -1 means not started, emptied or finished.
    /// </summary>
    private int CurrentAction = -1;


    
    public	ActionSerie()
    {
    }

    // ------------------------------------------------------------------------
    // Public Interface

    // call at initialization time
    public	void    AddAction(ActionBase AB)
    {
        AAction.Add(AB);
        NbAction++;

    }

	
	public override void StartAction()
    {
        if (NbAction > 0)
        {
            CurrentAction = 0;
            AAction[0].StartAction();
        }
    }
	
	
   
	/// <summary>
	/// Advances the serie on the GUI pass with the same steps DoAction uses on the update pass, so
	/// a serie driven by both moves on from whichever call first sees its current action report
	/// done.
	/// </summary>
	public override bool OnGUI()
	{
            if (-1 == CurrentAction)
            {
                return false;
            }


            // End of the serie ?
            if (AAction[CurrentAction].OnGUI())
            {
                return true;
            }
			// Next one
			CurrentAction++ ;
			// End of the last one
			if (CurrentAction >= NbAction)
			{
				RemoveAllAction();
				return false;
			}
            // Start the next one
            AAction[CurrentAction].StartAction();
            return true;

	}
	
	
   
    public void RemoveAllAction()
    {
        AAction.Clear();
        NbAction = 0;
        CurrentAction = -1;
    }
    
    // ------------------------------------------------------------------------
    public	void    RemoveLastAction()
    {
        if (NbAction > 0)
        {
            NbAction--;
            AAction.RemoveAt(NbAction);
        }
        // Removing the running action, or leaving the index past the end, stops the serie. For
        // example, with 3 actions and CurrentAction 2, removal leaves 2 actions and resets the
        // index to -1.
        if (CurrentAction >= NbAction)
        {
            CurrentAction = -1;
        }
    }

    // ------------------------------------------------------------------------
    // Supported Overload
    public override bool DoAction()
    {
        if (-1 == CurrentAction)
        {
            return false;
        }


        // End of the serie ?
        if (AAction[CurrentAction].DoAction())
        {
            return true;
        }
        // Next one
        CurrentAction++;
        // End of the last one
        if (CurrentAction >= NbAction)
        {
            RemoveAllAction();
            return false;
        }
        // Start the next one
        AAction[CurrentAction].StartAction();
        return true;

    }

    /// <summary>
    /// Reads the list size directly, which always equals NbAction.
    /// </summary>
    public int GetNbAction()
    {
        return AAction.Count;
    }
    public int GetCurrentAction()
    {
        return CurrentAction;
    }
}
