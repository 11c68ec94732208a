/*
 * Removes or respawns a single card through DestroyOrRespawn. CanExecute records any non-null
 * card, and ExecuteDragEnd acts only when the gesture has swipe timing and is diagonal; it then
 * runs ExecuteClic and queues a board refresh.
 */
using UnityEngine;

public class RlRuleNinja : RlRuleBase
{
    public MthCardBase m_Card = null;

    #region Snap

    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (_Card != null)
        {
            m_Card = _Card;
            return true;
        }

        return false;
    }

    public override bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        if (m_Card == null)
        {
            return false;
        }

        if (!MouseUtil.HasSwipeTiming(_Evt))
            return false;
        else
        {
            if (MouseUtil.m_SwipeType != MouseUtil.SwipeType.Diagonal)
                return false;
        }

        ExecuteClic(_Evt, m_Card);

        StartAction(new ActionRefreshBoard());

        return true;
    }

    #endregion

    public override void ExecuteClic(
        MouseUtil.Evt _Evt,
        MthCardBase _Card)
    {

        DestroyOrRespawn(_Card);
    }
}
