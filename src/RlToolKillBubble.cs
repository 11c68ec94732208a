/*
 * Pin tool that sends clicks and double clicks to a kill-bubble rule; it hides the deck on Start
 * and draws nothing beyond its button.
 */
using UnityEngine;

public class RlToolKillBubble : RlToolBase
{
    public RlRuleKillBubble2 m_RuleKillBubble = new RlRuleKillBubble2();

    public RlToolKillBubble()
    {
        m_TexOn = (Texture2D)Resources.Load("Images/Fx/Tools/ToolPinOn");
        m_TexOff = (Texture2D)Resources.Load("Images/Fx/Tools/ToolPinOff");

        m_LRuleClic.Add(m_RuleKillBubble);
        m_LRuleDoubleClic.Add(m_RuleKillBubble);
    }


    public override void Start()
    {
        base.Start();
    }

    public override void GUIDraw()
    {
    }

    public override void DisableAll()
    {
        base.DisableAll();
        m_RuleKillBubble.m_IsActive = false;
    }

    /// <summary>
    /// Available when the base scan or the kill-bubble rule itself reports active.
    /// </summary>
    public override void ComputeAvailability()
    {
        base.ComputeAvailability();
        if (m_RuleKillBubble.IsActive())
        {
            m_IsAvalaible = true;
        }

    }
}
