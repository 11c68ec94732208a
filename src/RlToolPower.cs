/*
 * Toolbar tool that loads only its Power on/off button textures; everything else is RlToolBase
 * behaviour.
 */
using UnityEngine;
public class RlToolPower : RlToolBase
{

    public RlRuleDeckToAdd m_RulePower;

    public RlToolPower()
    {
        m_TexOn = (Texture2D)Resources.Load("Images/Fx/Tools/ToolPowerOn");
        m_TexOff = (Texture2D)Resources.Load("Images/Fx/Tools/ToolPowerOff");
    }
}
