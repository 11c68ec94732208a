/*
 * Base class for toolbar tools. Each tool keeps lists of rules by gesture (click, long click,
 * double click, drag), draws its own on/off button, and is available when any of those rules is
 * active. RlToolMgr calls Start when the tool becomes current, then calls the frame and GUI hooks
 * while it stays current.
 */
using System.Collections.Generic;
using UnityEngine;

public class RlToolBase
{
    /// <summary>
    /// Set and cleared by RlToolMgr.SetTool.
    /// </summary>
    public bool m_IsCurrentTool = false;
    /// <summary>
    /// Decides whether RlToolMgr draws, positions and hit-tests this tool's button.
    /// </summary>
    public bool m_IsAvalaible = true;
    public Rect m_Where = new Rect();

    protected Texture2D m_TexOn;
    protected Texture2D m_TexOff;

    public List<RlRuleBase> m_LRuleClic = new List<RlRuleBase>();
    public List<RlRuleBase> m_LRuleLongClic = new List<RlRuleBase>();
    public List<RlRuleBase> m_LRuleDoubleClic = new List<RlRuleBase>();
    public List<RlRuleBase> m_LRuleDrag = new List<RlRuleBase>();
    public List<RlRuleBase> m_LRules = new List<RlRuleBase>();

    public RlToolBase()
    {
    }

    /// <summary>
    /// Hides the deck; RlToolNormal overrides this to show it, so switching tools toggles deck
    /// visibility.
    /// </summary>
    public virtual void Start()
    {
        MthLevelInst.m_Instance.m_DeckIsVisible = false;
    }

    public virtual void GUIDrawButton(Rect _where, bool _IsOn)
    {
        if (_IsOn)
        {
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(_where), m_TexOn);
        }
        else
        {
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(_where), m_TexOff);
        }
    }

    public virtual void GUIDraw()
    {
    }

    public virtual bool IsTurnInDeckActive()
    {
        return false;
    }

    public virtual void UpdateWaiting()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Joins the four gesture lists; m_LRules is not part of the result.
    /// </summary>
    public List<RlRuleBase> GetAllRules()
    {
        return CollectionsUtil.AddLists<RlRuleBase>(m_LRuleClic, m_LRuleLongClic, m_LRuleDoubleClic, m_LRuleDrag);
    }

    void DisableAll_LL(List<RlRuleBase> _LRule)
    {
        for (int ii = 0; ii < _LRule.Count; ii++)
        {
            _LRule[ii].m_IsActive = false;
        }
    }

    void EnableAll_LL(List<RlRuleBase> _LRule)
    {
        for (int ii = 0; ii < _LRule.Count; ii++)
        {
            _LRule[ii].m_IsActive = true;
        }
    }

    /// <summary>
    /// Turns off every rule in the four gesture lists and marks the tool unavailable until
    /// EnableAll or ComputeAvailability sets it again.
    /// </summary>
    public virtual void DisableAll()
    {
        m_IsAvalaible = false;
        DisableAll_LL(m_LRuleClic);
        DisableAll_LL(m_LRuleDoubleClic);
        DisableAll_LL(m_LRuleLongClic);
        DisableAll_LL(m_LRuleDrag);
    }

    public virtual void EnableAll()
    {
        m_IsAvalaible = true;
        EnableAll_LL(m_LRuleClic);
        EnableAll_LL(m_LRuleDoubleClic);
        EnableAll_LL(m_LRuleLongClic);
        EnableAll_LL(m_LRuleDrag);
    }

    void ComputeAvailability_LL(List<RlRuleBase> _LRule)
    {
        for (int ii = 0; ii < _LRule.Count; ii++)
        {
            if (_LRule[ii].IsActive())
            {
                m_IsAvalaible = true;
                return;
            }
        }
    }

    /// <summary>
    /// Starts from unavailable and lets any active rule in any gesture list flip it to true; each
    /// list scan stops at its first active rule, but later lists are still scanned and can only
    /// keep it true.
    /// </summary>
    public virtual void ComputeAvailability()
    {
        m_IsAvalaible = false;
        ComputeAvailability_LL(m_LRuleClic);
        ComputeAvailability_LL(m_LRuleDoubleClic);
        ComputeAvailability_LL(m_LRuleLongClic);
        ComputeAvailability_LL(m_LRuleDrag);
    }
}
