/*
 * Shows one text and one arrow, added in the constructor, so they are in place before StartAction
 * runs.
 */
using UnityEngine;

public class MthTutoOnlyBox:MthTutoTextArrow
{
    //--------------------------------------------------------
    public MthTutoOnlyBox()
    {
        // Ecrit et dessine les fleches
        AddText("MthTutoOnlyBox", new Vector2(386.0f, 84.0f), -6.0f, FontMgr.Type.Tuto, 3, 0.0f, false);
        AddArrow(new Vector2(686.0f, 224.0f), "Images/Fx/Arrows/fl03", 0.0f);
    }
}
