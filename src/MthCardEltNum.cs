/*
 * Number card. Setting m_Value also updates the string value through SetValue, and the constructor
 * splits the absolute value into tens and units digits whose sign then follows the value. Negate
 * and Turn both flip the sign in place. Drawing adds two digit textures for magnitudes of 9.5 and
 * above, wrapped in parentheses for negative cards that are not Pokemon.
 */
using UnityEngine;

public class MthCardEltNum : MthCardEltStr {
    protected float m_PValue;
    public int m_TensDigit;
    public int m_UnitsDigit;

    public MthCardEltNum(float _value, MthCardPto.CardType _CardType) {
        m_CardType = _CardType;
        m_Value = _value;
        // The magnitude is rounded up before splitting. Example: -12 gives tens 1 and units 2, and
        // the sign then goes to the tens digit, giving -1.
        int value = Mathf.CeilToInt(Mathf.Abs(m_Value));
        m_TensDigit = Mathf.CeilToInt(value / 10);
        m_UnitsDigit = value % 10;
        UpdateDigitsSign();
    }

    public float m_Value {
        get {
            return m_PValue;
        }
        set {
            m_PValue = value;
            SetValue(m_PValue.ToString());
        }
    }

    public int m_ValueAsInt {
        get {
            // int.Parse throws on text that is not an integer, such as "2.5".
            return int.Parse(m_StrValue);
        }
    }

    public bool Is0() {
        return m_Value == 0;
    }

    public override MthCardBase Clone() {
        MthCardEltNum ret = new MthCardEltNum(m_Value, m_CardType);
        ret.m_StrValue = m_StrValue;
        ret.CopyGraphicInfo(this);
        ret.m_ShowCard = m_ShowCard;
        ret.m_InputCardBlocked = m_InputCardBlocked;
        return ret;
    }

    public override MthCardBase Negate() {
        m_Value = -m_Value;
        UpdateDigitsSign();
        return this;
    }

    public override void Turn() {
        m_Value = -m_Value;
        UpdateDigitsSign();
    }

    protected void UpdateDigitsSign() {
        // The sign is carried on the leading digit: tens when it is nonzero, otherwise units.
        // Mathf.Sign(0) is 1, so zero stays positive.
        if (m_TensDigit == 0) {
            m_UnitsDigit = Mathf.CeilToInt(Mathf.Abs(m_UnitsDigit) * Mathf.Sign(m_Value));
        }
        else {
            m_TensDigit = Mathf.CeilToInt(Mathf.Abs(m_TensDigit) * Mathf.Sign(m_Value));
        }
    }

    public override void DrawCardOnly_LL(Rect _rdraw) {
        base.DrawCardOnly_LL(_rdraw);
        // Only magnitudes of at least 9.5 get the two-digit overlay.
        if (Mathf.Abs(m_Value) >= 0.5f * 19.0f) {
            Rect vcr = GUIUtil.AdaptToScreenR(GetVisibleCardRect());
            bool IsNegativ = m_Value < 0 && m_CardType != MthCardPto.CardType.Pokemon;
            // Digits are drawn at half size, shifted down by a quarter of the card height.
            _rdraw.width *= 0.5f;
            _rdraw.height *= 0.5f;
            _rdraw.center = new Vector2(_rdraw.center.x, _rdraw.center.y + vcr.height / 4.0f);
            float xminP = 0.15f;
            // Crops 15% off each edge of the digit texture, and the matching pixel border is
            // passed to Graphics.DrawTexture.
            Rect UVTexWithBlank = new Rect(xminP, xminP, 1 - (xminP * 2), 1 - (xminP * 2));
            int BlankPixel = 0;
            BlankPixel = Mathf.FloorToInt(xminP * _rdraw.width);
            if (IsNegativ) {
                Graphics.DrawTexture(new Rect(_rdraw) { center=new Vector2(vcr.center.x - 0.42f * vcr.width , _rdraw.center.y)}, MthCardBk.m_TexNumCharsDict["("]);
            }
            Rect tensDrawPos = new Rect (_rdraw);
            if(m_CardType != MthCardPto.CardType.Pokemon) {
                tensDrawPos.center = new Vector2 (_rdraw.center.x + 0.1f * vcr.width, _rdraw.center.y);
            }else{
                tensDrawPos.center = new Vector2(_rdraw.center.x + 0.05f * vcr.width, _rdraw.center.y);
            }
            if (IsNegativ) {
                // In the negative layout, positions are set from the card center: "(" at -0.42 of
                // the width, tens at -0.12, units at +0.2 and ")" at +0.42.
                tensDrawPos.center = new Vector2(vcr.center.x - 0.12f * vcr.width, _rdraw.center.y );
            }
            Graphics.DrawTexture(tensDrawPos, m_Pto.GetNumericTexture(m_TensDigit), UVTexWithBlank, BlankPixel, BlankPixel, BlankPixel, BlankPixel);
            Rect onesDrawPos = new Rect(_rdraw);
            if (m_CardType != MthCardPto.CardType.Pokemon) {
                onesDrawPos.center = new Vector2(_rdraw.center.x + 0.4f * vcr.width, _rdraw.center.y);
            }
            else {
                onesDrawPos.center = new Vector2(_rdraw.center.x + 0.45f * vcr.width, _rdraw.center.y);
            }
            if (IsNegativ) {
                onesDrawPos.center = new Vector2(vcr.center.x + 0.2f * vcr.width, _rdraw.center.y);
            }
            Graphics.DrawTexture(onesDrawPos, m_Pto.GetNumericTexture(m_UnitsDigit), UVTexWithBlank, BlankPixel, BlankPixel, BlankPixel, BlankPixel);
            if (IsNegativ) {
                Graphics.DrawTexture(new Rect(_rdraw) { center = new Vector2(vcr.center.x + 0.42f * vcr.width, _rdraw.center.y) }, MthCardBk.m_TexNumCharsDict[")"]);
            }
        }
    }

    public override string ToString() {
        // Appends the raw numeric value to the base description.
        return string.Format("{0}, Value: {1}", base.ToString(), m_PValue);
    }
}
