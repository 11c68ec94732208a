/*
 * Owns the toolbar. It builds one instance of each tool with the normal tool first, tracks the
 * current tool and passes frame, waiting and GUI calls to it. It lays the other available buttons
 * out in a row and sends clicks on them to SetTool. ComputeAvailability is the recompute point: it
 * refreshes availability, lays the buttons out again, falls back to the normal tool and sets
 * whether the toolbar shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RlToolMgr
{
    public static RlToolMgr m_Inst;
    public RlToolBase m_CurrentTool;
    public RlToolNormal m_ToolNormal;
    public List<RlToolBase> m_LTool = new List<RlToolBase>();

    /// <summary>
    /// Side of a button before GUIUtil.AdaptToScreenR scaling, and also the horizontal step between
    /// buttons.
    /// </summary>
    int m_ToolButtonWidth = 80;
    public bool m_ShowToolBar = true;

    public Rect m_RToolBar = new Rect();

    public RlToolMgr()
    {
        m_Inst = this;
        m_ToolNormal = new RlToolNormal();
        // The normal tool must stay at index 0, because ComputeToolsPosition skips that slot.
        m_LTool.Add(m_ToolNormal);

        m_LTool.Add(new RlToolCreateCard());
        m_LTool.Add(new RlToolKillBubble());
        m_LTool.Add(new RlToolNinja());
        m_LTool.Add(new RlToolPower());
        
        m_CurrentTool = m_ToolNormal;

        ComputeToolsPosition();
    }

    /// <summary>
    /// Returns true only when the click switches to a different tool. Clicks are ignored while the
    /// toolbar is hidden or a non-automatic rule is pending, and a click on the current tool
    /// returns false so the caller can still handle it.
    /// </summary>
    public bool ReceiveClic(MouseUtil.Evt _Evt)
    {
        if (!m_ShowToolBar)
        {
            return false;
        }

        if (RlRuleMgr.m_Inst.m_NonAutoRule != null)
        {
            return false;
        }

        for (int ii = 0; ii < m_LTool.Count; ii++)
        {
            if (m_LTool[ii].m_IsAvalaible)
            {
                // The hit area is m_Where passed through GeometryUtil.ZoomRect with factor 1.5;
                // ClicIsInsideATool instead tests m_Where as is.
                if (GeometryUtil.ZoomRect(m_LTool[ii].m_Where, 1.5f).Contains(_Evt.m_Pos))
                {
                    if (m_LTool[ii] != m_CurrentTool)
                    {
                        SetTool(m_LTool[ii].GetType().Name);
                        return true;
                    }
                    else
                    {// Assuming the user wanted to activate the hud
                        return false;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Finds tools by class name and takes the first match; an unknown name only logs and keeps the
    /// current tool.
    /// </summary>
    public void SetTool(string _ToolName)
    {
        int Index = -1;
        for (int ii = 0; ii < m_LTool.Count; ii++)
        {
            if (m_LTool[ii].GetType().Name == _ToolName)
            {
                Index = ii;
                break;
            }
        }

        if (Index == -1)
        {
            Debug.Log("Tool : " + _ToolName + " does not exist!!");
            return;
        }

        m_CurrentTool.m_IsCurrentTool = false;
        m_CurrentTool = m_LTool[Index];
        m_CurrentTool.Start();
        m_CurrentTool.m_IsCurrentTool = true;
    }

    public void GUIDraw()
    {
        if (!m_ShowToolBar)
        {
            return;
        }

        for (int ii = 0; ii < m_LTool.Count; ii++)
        {
            if (m_LTool[ii].m_IsAvalaible)
            {
                m_LTool[ii].GUIDrawButton(m_LTool[ii].m_Where, m_LTool[ii] == m_CurrentTool);
            }
        }

        // Drawn after the buttons, so the current tool's own GUI lies on top of them.
        m_CurrentTool.GUIDraw();

    }

    public void ComputeToolsPosition()
    {
        Rect _ToolsRPos = new Rect();
        {
            // Minus one because the normal tool gets no slot. For example, three available tools
            // give a bar 160 wide and 80 high at x 10, with y two button heights above
            // GUIUtil.IpadScreen.y.
            int CountTool = CountAvalaibleTools() - 1;
            m_RToolBar.width = (float)CountTool * m_ToolButtonWidth;
            m_RToolBar.height = m_ToolButtonWidth;
            m_RToolBar.x = 10;
            m_RToolBar.y = GUIUtil.IpadScreen.y - 2 * m_RToolBar.height;

            _ToolsRPos.x = m_RToolBar.x;
            _ToolsRPos.y = m_RToolBar.y;
            _ToolsRPos.height = _ToolsRPos.width = m_ToolButtonWidth;
        }


        // Skiping the Normal tool which as to be set manually.
        for (int ii = 1; ii < m_LTool.Count; ii++)
        {
            // Unavailable tools are skipped, so the remaining buttons close up; their old m_Where
            // is ignored because drawing and hit tests check m_IsAvalaible.
            if (m_LTool[ii].m_IsAvalaible)
            {
                m_LTool[ii].m_Where = _ToolsRPos;
                _ToolsRPos.x += m_ToolButtonWidth;
            }
        }
    }

    public List<Rect> GetLToolRect()
    {
        List<Rect> LToolRect = new List<Rect>();
        if (!m_ShowToolBar)
        {
            return LToolRect;
        }

        for (int ii = 0; ii < m_LTool.Count; ii++)
        {
            if (m_LTool[ii].m_IsAvalaible)
            {
                LToolRect.Add(m_LTool[ii].m_Where);
            }
        }

        return LToolRect;
    }

    public bool ClicIsInsideATool(MouseUtil.Evt _Evt)
    {
        if (!m_ShowToolBar)
        {
            return false;
        }
        if (RlRuleMgr.m_Inst.m_NonAutoRule != null)
        {
            return false;
        }

        for (int ii = 0; ii < m_LTool.Count; ii++)
        {
            if (m_LTool[ii].m_IsAvalaible)
            {
                if (m_LTool[ii].m_Where.Contains(_Evt.m_Pos))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public int CountAvalaibleTools()
    {
        int count = 0;
        for (int ii = 0; ii < m_LTool.Count; ii++)
        {
            if (m_LTool[ii].m_IsAvalaible)
            {
                count++;
            }
        }
        return count;
    }

    public bool IsTurnInDeckActive()
    {
        return m_CurrentTool.IsTurnInDeckActive();
    }

    public void UpdateWaiting()
    {
        m_CurrentTool.UpdateWaiting();
    }

    public void Update()
    {
        m_CurrentTool.Update();
    }

    public void DisableAll()
    {
        for (int ii = 0; ii < m_LTool.Count; ii++)
        {
            m_LTool[ii].DisableAll();
        }
    }

    public void ComputeAvailability()
    {
        // With RlRuleBase.m_ForceActivation set, every tool counts as available whatever its rules
        // report.
        if (!RlRuleBase.m_ForceActivation)
        {
            for (int ii = 0; ii < m_LTool.Count; ii++)
            {
                m_LTool[ii].ComputeAvailability();
            }
        }
        else
        {
            for (int ii = 0; ii < m_LTool.Count; ii++)
            {
                m_LTool[ii].m_IsAvalaible = true;
            }
        }

        ComputeToolsPosition();
        m_CurrentTool = m_ToolNormal;
        // More than one available tool is needed for the bar, so if only the normal tool is
        // available the bar is hidden.
        m_ShowToolBar = CountAvalaibleTools() > 1;
    }

    /// <summary>
    /// Returns null when no tool has that class name.
    /// </summary>
    public RlToolBase GetTool(string _toolName)
    {
        for (int ii = 0; ii < m_LTool.Count; ii++)
        {
            if (m_LTool[ii].GetType().Name == _toolName)
            {
                return m_LTool[ii];
            }
        }

        return null;
    }

}
