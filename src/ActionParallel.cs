/*
 * Runs several child actions side by side. Each step calls every unfinished child and marks a
 * child finished the first time its DoAction or OnGUI returns false. It reports false once all
 * children are finished.
 */
using UnityEngine;
using System.Collections.Generic;
public class ActionParallel : ActionBase
{
    private int NbAction = 0; // Le nombre d'action à traiter
    private int NbFinishedAction = 0; // Nombre d'action finie
    private List<ActionBase> AAction = new List<ActionBase>(16); // Une action
    /// <summary>
    /// Kept index-aligned with AAction.
    /// </summary>
    private List<bool> FinishedAction = new List<bool>(16); // Est-elle terminée


    

    // Ctor
    public ActionParallel()
		:base()
	{}

    /// <summary>
    /// Only children added before this call are started.
    /// </summary>
    public override void StartAction()
    {
        for (int zz = 0; zz < NbAction; zz++)
        {
            AAction[zz].StartAction();
        }
    }

    public void AddAction(ActionBase AB)
    {
        AAction.Add(AB);
		FinishedAction.Add(false);
		NbAction++;
	}


	public override bool DoAction()
	{
		for (int i = 0; i < NbAction; i++)
		{
			if (FinishedAction[i] == false)
			{
				if (AAction[i].DoAction() == false)
				{
					FinishedAction[i] = true;
					NbFinishedAction++;
				}
            }
        }
		// With no children, 0 >= 0 holds, so the action ends on its first step.
		if (NbFinishedAction >= NbAction)
			return (false);

		return (true);
	}

    /// <summary>
    /// OnGUI shares the finished flags, so a child whose OnGUI returns false is no longer stepped
    /// by DoAction either.
    /// </summary>
    override public bool OnGUI()
    {
		for (int i = 0; i < NbAction; i++)
		{
			if (FinishedAction[i] == false)
			{
				if (AAction[i].OnGUI() == false)
				{
					FinishedAction[i] = true;
					NbFinishedAction++;
				}
            }
        }
		if (NbFinishedAction >= NbAction)
			return (false);

		return (true);
	}
}
