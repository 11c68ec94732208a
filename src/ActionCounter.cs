/*
 * Action that changes a shared Counter once and then finishes: it adds or subtracts one, or sets a
 * fixed value, depending on which constructor built it.
 */
using UnityEngine;
public class ActionCounter : ActionBase
{
    public class Counter
    {
        public int m_Value = 0;
    };

    public int m_ValueToSet = 0;
    /// <summary>
    /// The counter is shared by reference, so several actions can change the same count; it must be
    /// set before DoAction runs.
    /// </summary>
    public Counter m_Counter = null;
    public bool m_DoRelative = true;
    public bool m_DoIncrease = true;
    


    // Ctor
    public ActionCounter(bool _DoIncrease, Counter _Counter)
		:base()
	{
        m_DoRelative = true;
        m_DoIncrease = _DoIncrease;
		m_Counter = _Counter;
	}

    // Ctor
    public ActionCounter(int _ValueToSet, Counter _Counter)
		:base()
	{
        m_DoRelative = false;
        m_ValueToSet = _ValueToSet;
        m_Counter = _Counter;

    }
   
	public override bool DoAction()
	{
        if (m_DoRelative)
        {
            if (m_DoIncrease)
            {
                m_Counter.m_Value++;
            }
            else
            { 
                m_Counter.m_Value--;
            }
        }
        else
        {
            m_Counter.m_Value = m_ValueToSet;
        }

        // Returns false right after the single change, so ActionMgr removes it in the same
        // FixedUpdate.
        return false;
    }

}
