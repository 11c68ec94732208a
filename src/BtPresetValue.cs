/*
 * A text button that cycles through a list of string values and shows "name : value" in a chosen
 * font. Each press advances m_ActualIndex and wraps back to 0 after the last value, and each
 * update resizes the button from the label lengths. Values are added after construction and can be
 * selected by string with setToValue. At least one value must exist before Update, Draw or
 * getActualValue runs, because all of them index the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BtPresetValue : Button {
    public Font m_Font;
    public List<string> m_LStrValue;
    public int m_ActualIndex;

	public BtPresetValue(string _name) : base(_name) {
        m_Position = Vector2.zero;
        m_BtPixelInset = Vector2.zero;

        m_LStrValue = new List<string>();

        m_Size = new Vector2(_name.Length * 15, 40);
        m_Font = FontMgr.GetFontTuto(2).font;
        m_Greyed = false;
        m_Texture = null;
        m_GreyedTexture = null;
        InputDown += Clicked;
        BTUpdate += UpdateBtPreset;
        m_BtPixelInset.x = m_BtName.Length*15;
    }

    void UpdateBtPreset()
    {
        // Width is 15 pixels per name character plus 20 per value character. For example, an
        // 8-letter name with a 4-letter value gives 120 + 80 = 200 pixels and an inset of 100.
        m_Size.x = (m_BtName.Length*15) + m_LStrValue[m_ActualIndex].Length * 20;
        m_BtPixelInset.x = ((m_BtName.Length * 15) + m_LStrValue[m_ActualIndex].Length * 20)/2f;
    }

	public void Clicked() {
        m_ActualIndex++;
        // With 3 values, index 2 becomes 3, which is greater than 2, so it resets to 0.
        if (m_ActualIndex > m_LStrValue.Count-1)
            m_ActualIndex = 0;
	}

    public void AddStrValue(string _value)
    {
        m_LStrValue.Add(_value);
    }

    public void SetLValues(List<string> _Lvalue)
    {
        // Keeps the caller's list object itself, so later changes to that list show up here.
        m_LStrValue = _Lvalue;
    }

    public void AddLValues(List<string> _Lvalue)
    {
        m_LStrValue.AddRange(_Lvalue);
    }

    public int getIndexFromValue(string _value)
    {
        for(int i=0;i<m_LStrValue.Count;i++)
        {
            if (m_LStrValue[i] == _value)
                return i;
        }
        // Returns -1 when no value matches.
        return -1;
    }

    public bool setValueFromIndex(int _index)
    {
        if (_index >= 0 && _index < m_LStrValue.Count)
        {
            m_ActualIndex = _index;
            return true;
        }
        return false;
    }

    public bool setToValue(string _value)
    {
        for (int i = 0; i < m_LStrValue.Count; i++)
        {
            if (m_LStrValue[i] == _value)
            {
                m_ActualIndex = i;
                return true;
            }
        }
        // When the value is not found, the current index is left unchanged.
        return false;        
    }

    void SetLabelsize()
    {
        m_Size.x = (m_BtName.Length * 15) + m_LStrValue[0].Length*20;
        m_BtPixelInset.x = ((m_BtName.Length * 15) + m_LStrValue[0].Length * 20) / 2f;
    }

    public override void Draw()
    {
        base.Draw();
        
        
        Rect buttonRect = GetTrueRect();
        GUI.depth = m_Layer;
        // The skin font is swapped only for this label and then restored, so other GUI text keeps
        // its font.
        Font backFont = GUI.skin.font;
        GUI.skin.font = m_Font;
        GUI.Label(buttonRect, m_BtName + " : " + m_LStrValue[m_ActualIndex].ToString());
        GUI.skin.font = backFont;
    }

    public void setFontSize(int _fontSize)
    {
        m_Font = FontMgr.GetFontTuto(_fontSize).font;
    }

    public string getActualValue()
    {
        return m_LStrValue[m_ActualIndex];
    }
}
