/*
 * A toggle for the editor's rubber tool. Each press flips m_RubberActive, swaps between the
 * coloured and grey icons, and writes the state to
 * RlRuleCardDestruction.m_CardDestructionActivated. The button registers itself with ButtonMgr and
 * starts grey and off.
 */
using UnityEngine;

public class BtRubber : Button {
    Texture2D m_TextureCol;
    Texture2D m_TextureGrey;
    bool m_RubberActive;

	public BtRubber():base("BtRubber") {
        InputDown += Clicked;
        m_TextureCol = Resources.Load("Images/Editor/Rubber") as Texture2D;
        m_TextureGrey = Resources.Load("Images/Editor/RubberGrey") as Texture2D;
        m_Texture = m_TextureGrey;
        m_Size.x = m_Texture.width;
        m_Size.y = m_Texture.height;
        m_Position = new Vector2(0.24f, 0.95f);
        m_BtPixelInset = Vector2.zero;
        ButtonMgr.getSingleton().AddBouton(this);
        m_Activated = true;
        m_Visible = true;
	}
	
    public void Clicked()
    {
        m_RubberActive = !m_RubberActive;
        if (m_RubberActive)
        {
            m_Texture = m_TextureCol;
        }
        else
        {
            m_Texture = m_TextureGrey;
        }
        RlRuleCardDestruction.m_CardDestructionActivated = m_RubberActive;
        
    }

    public void UpdateBtRubber() {
	
	}
}
