/*
 * Supplies do-nothing virtual hooks for a menu window. By default HasFinished and
 * IsButtonPlayerEnabled return true, so subclasses override only what they need.
 */
using UnityEngine;

public class MthMenuWinBase 

{
    public Rect m_RButtonPlayNext;


	public MthMenuWinBase () {
	
	}
	
    public virtual void Open(int _Level, bool _DoTransform)
    {

    }

    public virtual void Close()
    {
        
    }

    public virtual bool HasFinished()
    {
        return true;
    }

    public virtual void OnGUI()
    {
        
    }

    public virtual void OnDestroy()
    {
        

    }

    public virtual bool IsButtonPlayerEnabled()
    {
        return true;
    }

}
