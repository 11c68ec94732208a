/*
 * Keeps one shared registry of Button objects, identified by m_BtName, and defers every change to
 * it. AddBouton and RemoveBt only queue buttons into pending lists, and Update applies the
 * removals, then the additions, then updates each activated live button. BtMgrOnGUI draws the live
 * buttons separately, and ClearCache applies only the pending removals.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonMgr
{
	#region singlenton handling
	private ButtonMgr()
	{
		m_BtList = new List<Button>();
	}
	static ButtonMgr m_InstanceBtMgr = null;
	/// <summary>
	/// Creates the instance on first call, and every later call returns that same object, so all
	/// callers share one set of lists.
	/// </summary>
	public static ButtonMgr getSingleton()
	{
		if (m_InstanceBtMgr == null)
		{
			m_InstanceBtMgr = new ButtonMgr();
			return m_InstanceBtMgr;
		}
		else
			return m_InstanceBtMgr;
	}
	#endregion

	#region Method du manager
	public bool AddBouton(Button _bt)
	{
		// A name that is already live or pending normally refuses the add. A button waiting for
		// removal may be queued again, and because Update removes before it adds, such a button
		// ends up back in the live list.
		if (_bt != null && (!BtIsPresent(_bt) || m_BtListToRemove.Contains(_bt)))
		{
			m_BtListToAdd.Add(_bt);
			return true;
		}
		return false;
	}

	public bool BtIsPresent(Button _bt)
	{
		if( _bt != null)
		 return BtIsPresent(_bt.m_BtName);
		return false;
	}

	/// <summary>
	/// Names serve as identity here, and both the live and pending-add lists are searched, so a
	/// name queued this frame already counts as present.
	/// </summary>
	public bool BtIsPresent(string _name)
	{
		for (int i = 0; i < m_BtList.Count; i++) 
		{
			if(m_BtList[i].m_BtName == _name)
				return true;
		}
		for (int i = 0; i < m_BtListToAdd.Count; i++) 
		{
			if(m_BtListToAdd[i].m_BtName == _name)
				return true;
		}
		return false;
	}

	public bool RemoveBt(string _name)
	{
		if (BtIsPresent(_name))
		{
			Button bt = GetBt(_name);
			// Dropping it from the pending adds keeps a button not yet applied from entering the
			// live list at the next Update.
			m_BtListToAdd.Remove(bt);
			m_BtListToRemove.Add(bt);
			return true;
		}
		return false;
	}
	
	public bool RemoveBt(Button _bt)
	{
		// Matches by reference and only against live buttons, so pending ones are not found.
		if (m_BtList.Contains(_bt))
		{
			m_BtListToRemove.Add(_bt);
			return true;
		}
		return false;
	}
	
	public Button GetBt(string _name)
	{
		if (BtIsPresent(_name))
		{
			for (int i = 0; i < m_BtList.Count; i++) 
			{
				if(m_BtList[i].m_BtName == _name)
					return m_BtList[i];
			}
			for (int i = 0; i < m_BtListToAdd.Count; i++) 
			{
				if(m_BtListToAdd[i].m_BtName == _name)
					return m_BtListToAdd[i];
			}
		}
		return null;
	}

	public void Update()
	{
		//suppression des bouton quand c'est fait
		for (int i = 0; i < m_BtListToRemove.Count; i++)
		{
			// DestroyBt runs only while the button is still live, so a button queued twice is
			// destroyed once.
			if (m_BtListToRemove[i] != null && m_BtList.Contains(m_BtListToRemove[i]))
				m_BtListToRemove[i].DestroyBt();
			m_BtList.Remove(m_BtListToRemove[i]);
		}
		m_BtListToRemove.Clear();

		//ajout des nouveaux bouton avant update pour qu'il soit update tout de suite
		for (int i = 0; i < m_BtListToAdd.Count; i++)
		{
			m_BtList.Add(m_BtListToAdd[i]);
		}
		m_BtListToAdd.Clear();

		for (int i = 0; i < m_BtList.Count; i++) 
		{
			if(m_BtList[i] != null && m_BtList[i].m_Activated)
				m_BtList[i].Update();
		}
	}

	public void ClearAllBt()
	{
		// Only live buttons are queued; pending adds stay and still join the list at the next
		// Update.
		for (int i = 0; i < m_BtList.Count; i++)
		{
			m_BtListToRemove.Add(m_BtList[i]);
		}
	}
  
	public void BtMgrOnGUI()
	{
		for (int i = 0; i < m_BtList.Count; i++) 
		{
			if(m_BtList[i] != null && m_BtList[i].m_Activated && m_BtList[i].m_Visible && m_BtList[i].m_SelfDraw)
				m_BtList[i].Draw();
		}
	}

	public void ClearCache()
	{
		//suppression des bouton quand c'est fait
		for (int i = 0; i < m_BtListToRemove.Count; i++)
		{
			if (m_BtList.Contains(m_BtListToRemove[i]))
				m_BtListToRemove[i].DestroyBt();
			m_BtList.Remove(m_BtListToRemove[i]);
		}
		m_BtListToRemove.Clear();
	}

	#endregion
	
	#region Parametre du manager
	public List<Button> m_BtList;
	public List<Button> m_BtListToAdd = new List<Button> ();
	public List<Button> m_BtListToRemove = new List<Button> ();
	#endregion
}
