/*
 * Holds the list of running actions. Add starts an action immediately. FixedUpdate calls DoAction
 * on each action and, after the pass, removes those that returned false. OnGUI draws every action
 * and ignores its result. Actions can also be removed by instance or by exact runtime type, and
 * kill empties the list and drops it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionMgr
{
    public List<ActionBase> m_LAction = new List<ActionBase>();
    //#############################################################

    public ActionMgr()
    { }

    public virtual void Start()
    {}

	private int GetNbAction()
	{
		return (m_LAction.Count);
	}

    public void Add(ActionBase _Action)
    {
		m_LAction.Add(_Action);

        _Action.StartAction();
	}

	public void Remove(ActionBase _Action)
	{
		m_LAction.Remove(_Action);
        _Action = null;
    }

	public void Remove(System.Type _ActionType)
	{
		// Compares exact types, so subclasses of _ActionType are kept.
		m_LAction.RemoveAll(ab => ab.GetType().Equals(_ActionType));
	}

    public void FixedUpdate()
    {
        // Indices are collected rather than removed inside the loop, so the loop index stays
        // valid.
        List<int> lLToRemove = new List<int>();
        
        for (int zz = 0; zz < m_LAction.Count; zz++)
        {
            if (m_LAction[zz].DoAction() == false)
            {
                lLToRemove.Add(zz);                
            }
            
            // Parenthood is recomputed after every single action step, and only when a level
            // instance exists.
            if (MthLevelInst.m_Instance != null)
                MthLevelFunc.ComputeParentHood();
        }

        // Removing from the highest index down keeps the lower collected indices correct; with 1
        // and 3 collected, 3 goes first and 1 still points at the right item.
        for (int i = lLToRemove.Count - 1; i >= 0; i--)
        {
            m_LAction.RemoveAt(lLToRemove[i]);
        }


    }

    public void OnGUI()
    {
        for (int zz = 0; zz < m_LAction.Count; zz++)
        {
            m_LAction[zz].OnGUI();
        }
    }

	public List<ActionCardBase> GetLActionCBFromCard(MthCardBase _card)
	{
		List<ActionCardBase> lActionCardBaseToRet = new List<ActionCardBase>();
		foreach (ActionBase lAction in m_LAction)
		{
			// IsSubclassOf leaves out actions whose type is exactly ActionCardBase.
			if (lAction.GetType().IsSubclassOf(typeof(ActionCardBase)) == true
				&& ((ActionCardBase)lAction).m_Card == _card)
			{
				lActionCardBaseToRet.Add((ActionCardBase)lAction);
			}
		}
		return lActionCardBaseToRet;
	}

    public void kill()
    {
        for (int zz = 0; zz < m_LAction.Count; zz++)
        {
            m_LAction[zz] = null;
        }

        m_LAction.Clear();
        // After kill the list is null, so any later Add, FixedUpdate or OnGUI call throws.
        m_LAction = null;
    }
}
