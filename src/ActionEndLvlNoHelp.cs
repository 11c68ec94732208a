/*
 * Runs the end-of-level check of history entries as a frame-driven action: StartAction, repeated
 * DoAction, then EndAction. In history mode it raises EqtTile.m_HistDecalage to 400 and opens the
 * history scrolled to 70%. It then scrolls to VTemp and walks entries from index 11, comparing
 * each unchecked one with entry 10. The first failure ends the walk and blocks redo from that
 * entry on. In single mode it checks only the last entry. EndAction sets the history state, queues
 * an ActionStamp on success, and gives back the user control the constructor removed.
 */
using UnityEngine;

/// <summary>
/// At level end, either scrolls the history and checks each unchecked entry in turn (ShowHist), or
/// checks only the last entry.
/// </summary>
public class ActionEndLvlNoHelp : ActionBase
{
    public enum ActionStep
    {
        ShowHist = 0,
        PosHist,
        CheckList
    }
    public ActionStep m_Step;
    public float m_Timer = 0;
    public bool m_EqtChecked = false;
    public bool m_EqtFinalResult = false;
    public int m_NbrEqtChecked;
    public bool m_ShowHist = false;
    public bool m_Ended = false;
    public bool m_Init = false;


    public int m_index = 11;
    public bool m_DoAction = true;
    public float VTemp = 720;
    public ActionEndLvlNoHelp()
    {

        m_DoAction = true;
        // User interaction with the history stays disabled from construction until EndAction.
        MthCardLineHist.m_UserControl = false;
        m_Ended = false;
        m_Init = false;




    }


    public override void StartAction()
    {
        // MthCardLineHist.m_CheckLine selects single-entry mode; when it is false, the whole
        // history is shown and walked.
        m_ShowHist = !MthCardLineHist.m_CheckLine;
        m_index = MthCardLineHist.m_IndexToCheck;
        if (m_ShowHist)
            m_Step = ActionStep.ShowHist;
        else
        {
            m_Step = ActionStep.CheckList;
        }

        if (m_ShowHist)
        {
            m_NbrEqtChecked = 0;
            m_index = 11;
            VTemp = 720;
            // Counts the run of already-checked entries starting at 11, stopping at the first
            // unchecked one. With two checked, m_index becomes 13 and VTemp becomes 720 + 2 row
            // heights. Entry 0's height is used as the height of every row, so the list must not
            // be empty.
            for (int i = 11; i < MthCardLineHist.m_LEqtTile.Count; i++)
            {
                if (MthCardLineHist.m_LEqtTile[i].m_Checked == true)
                {
                    m_NbrEqtChecked++;
                }
                else
                    break;
            }
            VTemp += MthCardLineHist.m_LEqtTile[0].GetVisibleRect().height * m_NbrEqtChecked;
            m_index += m_NbrEqtChecked;
        }
        else
        {
            // In the single-check case, the last history entry, the line Finish has just added,
            // is the one checked.
            m_index = MthCardLineHist.m_LEqtTile.Count - 1;
        }
        m_Ended = false;
        m_Init = true;
    }


    public override bool DoAction()
    {
        // The first call only initialises and returns true; work starts on the next frame.
        if (m_Init == false)
            StartAction();
        else
        {

            // After m_DoAction is cleared, every later call runs EndAction again and returns
            // false.
            if (m_DoAction == false)
            {
                EndAction();
                return false;
            }

            switch (m_Step)
            {
                case ActionStep.ShowHist:
                    {
                        if (EqtTile.m_HistDecalage.y < 400)
                        {
                            // The offset rises at 200 px/s and is then clamped to exactly 400
                            // before moving to PosHist.
                            EqtTile.m_HistDecalage.y += 200 * Time.deltaTime;
                        }
                        else
                        {
                            EqtTile.m_HistDecalage.y = 400;
                            m_Step = ActionStep.PosHist;
                            MthCardLineHist.m_HistState = MthCardLineHist.State.OPEN;
                            MthCardLineHist.m_ScrollHist = new Vector2(1000, MthCardLineHist.GetFullRect().height * 70 / 100);
                        }
                    }
                    break;
                case ActionStep.PosHist:
                    {
                        // GetScrollPos ignores its index and returns VTemp. The scroll therefore
                        // moves down at 250 px/s from 70% of the full height until it reaches
                        // VTemp.
                        if (MthCardLineHist.m_ScrollHist.y > GetScrollPos(m_index))
                        {
                            MthCardLineHist.m_ScrollHist.y -= 250 * Time.deltaTime;
                        }
                        else
                        {
                            MthCardLineHist.m_ScrollHist.y = GetScrollPos(m_index);

                            // VTemp is pinned to the snapped value so that ScrolltTo sees the
                            // target as already reached.
                            VTemp = MthCardLineHist.m_ScrollHist.y;

                            m_Step = ActionStep.CheckList;
                        }
                    }
                    break;
                case ActionStep.CheckList:
                    {
                        // ScrolltTo returns false only on a failed check. That ends the action as
                        // a failure, clears the encircle texture, and disables redo for the failed
                        // entry and every later one.
                        if (ScrolltTo(m_index) == false && m_ShowHist == true)
                        {
                            m_DoAction = false;
                            m_EqtFinalResult = false;
                            MthCardLineHist.m_TxtEncircleEqt = null;

                            for (int i = m_index; i < MthCardLineHist.m_LEqtTile.Count; i++)
                            {
                                MthCardLineHist.m_LEqtTile[i].m_AllowRedo = false;
                            }
                        }
                        else if (m_ShowHist == false)
                        {
                            bool _CheckResult = CheckEqt(m_index);
                            MthCardLineHist.m_LEqtTile[m_index].m_Checked = true;
                            m_DoAction = false;
                            m_EqtFinalResult = _CheckResult;
                        }
                        // Walking past the last entry with no failure counts as success.
                        if (m_ShowHist == true && m_index > MthCardLineHist.m_LEqtTile.Count - 1)
                        {
                            m_DoAction = false;
                            m_EqtFinalResult = true;
                        }
                    }
                    break;
            }


        }
        return true;

    }

    public override void EndAction()
    {

        // On success, the history goes to OPENING in history mode and to CLOSE in single mode;
        // both cases queue the stamp. A failure in history mode leaves the history OPEN.
        if (m_ShowHist == true)
        {
            if (m_EqtFinalResult == true)
            {
                MthCardLineHist.m_HistState = MthCardLineHist.State.OPENING;
                MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Add(new ActionStamp());
            }
            else
            {
                MthCardLineHist.m_HistState = MthCardLineHist.State.OPEN;
            }
        }
        else
        {
            if (m_EqtFinalResult == true)
                MthLevelInst.m_Instance.m_ScRoot.m_ActionMgr.Add(new ActionStamp());

            MthCardLineHist.m_HistState = MthCardLineHist.State.CLOSE;
        }


        MthCardLineHist.m_UserControl = true;

        m_Ended = true;
    }

    float GetScrollPos(int _EqtIndex)
    {
        return VTemp;

    }

    /// <summary>
    /// Scrolls up at 100 px/s toward VTemp, resetting m_Timer on every frame that it moves. At the
    /// target, an entry that is already checked is skipped at once. An unchecked entry is checked
    /// after 0.5 s and left after 1.5 s. Each advance raises VTemp by one row, so the next frames
    /// scroll again and the timer restarts.
    /// </summary>
    public bool ScrolltTo(int _index)
    {
        bool _result = true;
        if (MthCardLineHist.m_ScrollHist.y < GetScrollPos(_index))
        {
            MthCardLineHist.m_ScrollHist.y += 100 * Time.deltaTime;
            m_Timer = 0;
        }
        else
        {
            // Past the end, it reports success without touching the list.
            if (m_index > MthCardLineHist.m_LEqtTile.Count - 1)
                return _result;
            if (MthCardLineHist.m_LEqtTile[m_index].m_Checked == true)
            {
                m_index++;
                VTemp = MthCardLineHist.m_ScrollHist.y + MthCardLineHist.m_LEqtTile[0].GetVisibleRect().height;
                m_EqtChecked = false;
            }
            else
            {
                m_Timer += Time.deltaTime;
                MthCardLineHist.m_ScrollHist.y = GetScrollPos(_index);
                // m_EqtChecked makes the check run once per entry, even though this branch repeats
                // every frame until 1.5 s.
                if (m_Timer > 0.5f && m_EqtChecked == false)
                {

                    _result = CheckEqt(m_index);
                    m_EqtChecked = true;
                    MthCardLineHist.m_LEqtTile[m_index].m_Checked = true;

                }

                if (m_Timer > 1.5f)
                {
                    m_index++;
                    VTemp = MthCardLineHist.m_ScrollHist.y + MthCardLineHist.m_LEqtTile[0].GetVisibleRect().height;
                    m_EqtChecked = false;
                }
            }
        }
        return _result;

    }
    private bool CheckEqt(int _EqtIndex)
    {
        // Entry 10 is the reference line. Both lines are cloned before being passed to the
        // verifier.
        MthCardLine _CurEq = MthCardLineHist.m_LEqtTile[10].m_Eqt.Clone() as MthCardLine;
        MthCardLine _HistEq = MthCardLineHist.m_LEqtTile[_EqtIndex].m_Eqt.Clone() as MthCardLine;

        VfVerifMg _VfMan = new VfVerifMg();
        // Only the SameSign comparison result counts as a pass. A pass also raises m_IndexToCheck,
        // which the next StartAction reads.
        if (_VfMan.ProcessVerif(_CurEq, _HistEq) == MthCardBase.ComparedAbsoluteValue.SameSign)
        {
            MthCardLineHist.m_LEqtTile[_EqtIndex].m_TxtResult = Resources.Load("Images/Fx/Tick64") as Texture2D;
            GOMusicMgr.PlayClip2D("Sons/SndEff_A_3rd_star_sound");

            MthCardLineHist.m_IndexToCheck++;

        }
        else
        {
            MthCardLineHist.m_LEqtTile[_EqtIndex].m_TxtResult = Resources.Load("Images/Fx/Cross64") as Texture2D;
            GOMusicMgr.PlayClip2D("Sons/SndEff_A_WrongSolution_tuer1");
            return false;
        }
        return true;
    }

}
