using UnityEngine;

/// <summary>
/// Ninja mode: the two-sides ninja rule answers a fast diagonal swipe across a card.
/// </summary>
public class RlToolNinja : RlToolBase
{
    public RlRuleNinja2Sides m_RuleNinja = new RlRuleNinja2Sides();

    public RlToolNinja()
    {
        m_TexOn = (Texture2D)Resources.Load("Images/Fx/Tools/ToolNinjaOn");
        m_TexOff = (Texture2D)Resources.Load("Images/Fx/Tools/ToolNinjaOff");

        m_LRuleDrag.Add(m_RuleNinja);
    }
}
