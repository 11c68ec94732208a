using UnityEngine;

/// <summary>
/// Carries textures only, with no rules registered.
/// </summary>
public class RlToolNinja : RlToolBase
{
    public RlRuleDeckToAdd m_RuleNinja;

    public RlToolNinja()
    {
        m_TexOn = (Texture2D)Resources.Load("Images/Fx/Tools/ToolNinjaOn");
        m_TexOff = (Texture2D)Resources.Load("Images/Fx/Tools/ToolNinjaOff");
    }
}
