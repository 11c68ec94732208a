/*
 * One-shot action. On start it turns off the level's DplMgr and clears its move-done flag. Unless
 * the current mouse event is a drag, it also resets the pass counter and sets the level state to
 * ActionRunning.
 */
using UnityEngine;

public class ActionRefreshBoard : ActionBase
{
    public ActionRefreshBoard()
        : base()
    {
    }

    public override void StartAction()
    {
        MthLevelInst lMthLvl = MthLevelInst.m_Instance;
        lMthLvl.ActivateDplMgr(false);
        lMthLvl.m_DplMgrMoveDone = false;
		if (MthLevelInst.m_Instance.m_ScRoot.m_MouseUtil.m_CurrentEvt.m_Type != MouseUtil.Type.DragStart
			&& MthLevelInst.m_Instance.m_ScRoot.m_MouseUtil.m_CurrentEvt.m_Type != MouseUtil.Type.DragMove
			&& MthLevelInst.m_Instance.m_ScRoot.m_MouseUtil.m_CurrentEvt.m_Type != MouseUtil.Type.DragEnd
		    )
		{
			lMthLvl.countPassActionRunning = 0;
			lMthLvl.m_State = MthLevelInst.State.ActionRunning;
		}
   }

    public override bool DoAction()
    {
        // All the work happens in StartAction, so the action is removed on its first step.
        return false;
    }

    public override void EndAction()
    { }
}
