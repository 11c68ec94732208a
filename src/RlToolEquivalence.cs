/*
 * Toolbar tool that loads only its Equivalence on/off button textures; drawing, enabling and
 * availability come from RlToolBase.
 */
using UnityEngine;

public class RlToolEquivalence : RlToolBase 
{
    public RlRuleDeckToAdd m_RuleEquivalence;
    public RlToolEquivalence()
    {
        m_TexOn = (Texture2D)Resources.Load("Images/Fx/Tools/ToolEquivalenceOn");
        m_TexOff = (Texture2D)Resources.Load("Images/Fx/Tools/ToolEquivalenceOff");
    }
}
