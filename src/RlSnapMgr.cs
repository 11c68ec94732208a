/*
 * Holds static snap state shared by the rules: the snap effect object, the cards flagged as drop
 * targets, and the rect targets with their ghost cards. Start must run before DrawGUI, which uses
 * the effect that Start creates. StopSnap resets the flags and the rect list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlSnapMgr
{
    public static FxSnap     m_SnapFx = null;
    
    //---------------------------------------------------------------
    static public void Start()
    {
        // Instantiates the effect prefab from Resources, then fetches it through
        // FxSnap.GetInstance and keeps it hidden.
        Object.Instantiate(Resources.Load("Anims/FxSnap/FxSnap"));
        m_SnapFx = FxSnap.GetInstance();
        m_SnapFx.ShowFx(false);
    }
    //---------------------------------------------------------------
    public static List<MthCardBase> m_LCardTarget = new List<MthCardBase>();
    
    //---------------------------------------------------------------
    public static void AddCardTarget(MthCardBase mcb)
    {
        // Entries are appended without a duplicate check.
        mcb.m_IsSnapPossible = true;
        m_LCardTarget.Add(mcb);
    }
    
    //---------------------------------------------------------------
    public static List<RlSnapTarget> m_LSnapTarget = new List<RlSnapTarget>();

    //---------------------------------------------------------------
    public static void AddSnapTarget(RlSnapTarget _rst)
    {
        m_LSnapTarget.Add(_rst);
    }
    
    //---------------------------------------------------------------
    public static void OnGUI()
    {
        foreach(RlSnapTarget rst in m_LSnapTarget)
        {
            rst.m_SnapToSee.DrawCard();
        }
    }
    
    //---------------------------------------------------------------
    public static void Update()
    {
        foreach (RlSnapTarget rst in m_LSnapTarget)
        {
            if (rst.m_SnapToSee!=null)
            {
                // A zero offset and unit zoom make each ghost card's global rect equal to its
                // local one.
                rst.m_SnapToSee.ComputeZoomAndWhereGlobal(Vector2.zero, Vector2.one);
            }
        }
    }
    
    
    //---------------------------------------------------------------
    public static void StopSnap()
    {
        // The cards' flags are reset, but m_LCardTarget keeps its entries; only m_LSnapTarget is
        // emptied.
        foreach (MthCardBase mcb in m_LCardTarget)
        {
            mcb.m_IsSnapPossible = false;
            mcb.m_IsSnapSelected = false;
        }
        MthBoard.m_SnapPossibleLeft = false;
        MthBoard.m_SnapPossibleRight = false;
        m_LSnapTarget.Clear();
    }
    //---------------------------------------------------------------
    public static void DrawGUI()
    {
        m_SnapFx.DrawGUI();
    }
    
    //---------------------------------------------------------------
}
