/*
 * Shows a clickable tick-or-cross image with a text label beside it; each press flips m_Toggle and
 * swaps the image, but only while the base button is activated.
 */
using UnityEngine;



public class BtToggle : Button{//Bt

	public BtToggle(string _info, bool _value = false) {
		m_Info = _info;
		Init(_value);
	}//

	private Texture2D m_txtTick;
	private Texture2D m_txtCross;

	public bool m_Toggle;
	/// <summary>
	/// Shared by all instances so each toggle gets a distinct name: BtToggle0, BtToggle1, and so
	/// on.
	/// </summary>
	private static int m_NbrBtToggle = 0;
	public string m_Info = "Info";

	public Font m_Font;
	
	public void setFontSize(int _size) { m_Font = FontMgr.GetFontTuto(_size).font; }

	private void Init(bool _value) {
		
		m_txtTick = Resources.Load("Images/Editor/tick") as Texture2D;
		m_txtCross = Resources.Load("Images/Editor/cross") as Texture2D;
		
		m_Toggle = _value;
		
		
		m_Texture = _value ? m_txtTick : m_txtCross;
		// The button size follows whichever image is shown first.
		m_Size.x = m_Texture.width;
		m_Size.y = m_Texture.height;
		
		m_BtName = "BtToggle"+m_NbrBtToggle;
		m_NbrBtToggle++;
		
		InputDown += Clicked;

		m_Font = FontMgr.GetFontTuto(1).font;
		m_Greyed = false;
	}//Init
	
	
	
	public void Clicked() {
		if (m_Activated) {
			m_Toggle = !m_Toggle;
			
			if (m_Toggle) {
				m_Texture = m_txtTick;
			} else {
				m_Texture = m_txtCross;
			}
		}
	}//Clicked



	public override void Draw() {
		base.Draw();

		Rect tmpRct = GetTrueRect();

		GUI.depth = m_Layer;
		if (m_Greyed && m_GreyedTexture != null)
			GUI.DrawTexture(tmpRct, m_GreyedTexture);
		else
			GUI.DrawTexture(tmpRct, m_Texture);


		Font previousFont = GUI.skin.font;
		GUI.skin.font = m_Font;
		
		// Shifts the inset by the icon width so the recomputed rect puts the label right of the
		// icon; the inset is restored after drawing so the next frame starts from the same place.
		m_BtPixelInset.x += m_Texture.width;

		tmpRct = GetTrueRect();

		tmpRct.width = 200;
		tmpRct.height = 80;
		GUI.Label(tmpRct,m_Info);
		m_BtPixelInset.x -= m_Texture.width;
		
		GUI.skin.font = previousFont;


	}//--Draw

	
}//BtToggle
