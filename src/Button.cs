/*
 * A clickable on-screen button that Update polls once per frame, testing its rectangle against
 * MouseFinger and raising events. BTUpdate fires every frame; the rest fire only when the button
 * is visible and not greyed. InputDown fires on the first press, InputUp on release inside the
 * rectangle, Input on every frame once the press has lasted longer than m_ReleaseTime, and
 * OnInputExit when the pointer leaves while pressed. Draw picks the greyed, clicked or normal
 * texture from the same pressed state.
 */
using UnityEngine;

public class Button
{
	public delegate void BtEvent();
	public delegate void BtEventArg(Button _bt);
	public event BtEvent InputDown;
	public event BtEvent InputUp;
	public event BtEvent Input;
	public event BtEvent OnInputExit;
	public event BtEvent BTUpdate;
	public void SimulClicked() { InputDown();}

	public string		m_BtName;
	public bool 		m_SelfDraw = true;
	public bool			m_Visible = true;
	public bool			m_Activated = true;
	public bool			m_Greyed = false;
	public Texture2D	m_Texture;
	public Texture2D	m_ClickedTexture;
	public Texture2D    m_GreyedTexture;			
	/// <summary>
	/// Seconds a press must last before Input starts firing each frame.
	/// </summary>
	public float		m_ReleaseTime = 1.0f;
	public int			m_Layer;
	public Vector2      m_Position;
	public Vector2		m_Size;
	public bool			m_HasBeenClicked;
	public Vector2		m_BtPixelInset = Vector2.zero;
	public Vector2		m_Scale = Vector2.one;

	/// <summary>
	/// Seconds since the current press began; it only advances while m_HasBeenClicked is set.
	/// </summary>
	private float m_Timer = 0f;

	public Button(){}

	public Button(string _name) {
		m_BtName = _name;
		m_HasBeenClicked = false;
	}

	public Button(string _name, Vector2 _pos, Vector2 _size) {
		m_BtName = _name;
		m_Position = _pos;
		m_Size = _size;
		m_HasBeenClicked = false;
	}
	
	/// <summary>
	/// When no clicked texture is given, the normal texture is reused, so Draw still shows
	/// something while pressed.
	/// </summary>
	public Button(string _name, Vector2 _pos, Vector2 _size, Texture2D _texture, Texture2D _greyedTexture = null, Texture2D _clickedTexture=null) {
		m_BtName = _name;
		m_Position = _pos;
		m_Size = _size;
		m_Texture = _texture;
		if(_clickedTexture != null)
			m_ClickedTexture = _clickedTexture;
		else
			m_ClickedTexture = _texture;
		m_GreyedTexture = _greyedTexture;
		m_HasBeenClicked = false;
	}

	public Button(string _name, Rect _R, Texture2D _texture, Texture2D _greyedTexture = null, Texture2D _clickedTexture=null) : this(_name, new Vector2(_R.x, _R.y), new Vector2(_R.width, _R.height), _texture, _greyedTexture, _clickedTexture) {}

	public void Update()
    {
		// Call Update Event
		if(BTUpdate != null) {
			BTUpdate();
		}

		if (!m_Greyed && m_Visible) {
			if (m_HasBeenClicked) {
				// Counting happens before the press test, so the frame that starts a press leaves
				// the timer at zero.
				m_Timer+=Time.deltaTime;
			}
			if (MouseFinger.TestButtonDown(GetTrueRect())) {
				if (!m_HasBeenClicked) {
					m_HasBeenClicked = true;
					m_Timer = 0f;
					if (InputDown != null) {
						InputDown();
					}
				}
			}

			if (m_HasBeenClicked) {
				if (MouseFinger.TestButtonUp(GetTrueRect())) {
					if (InputUp != null) {
						InputUp();
						m_HasBeenClicked = false;
					}
				}
			}

			// This stays true on every later frame of a long press, so Input repeats instead of
			// firing once.
			if (m_HasBeenClicked && m_Timer > m_ReleaseTime) {
				if (Input != null) {
					Input();
				}
			}

			// Leaving the rectangle ends the press without an InputUp event.
			if (m_HasBeenClicked) {
				if (!MouseFinger.TestButton(GetTrueRect())) {
					if (OnInputExit != null) {
						OnInputExit();
					}
					m_HasBeenClicked = false;
				}
			}
		}
    }

    public virtual void DestroyBt()
    {
    }
    public virtual void Draw()
    {
        GUI.depth = m_Layer;
        // Greyed takes priority over pressed.
        if (m_Greyed && m_GreyedTexture != null)
        {
           GUI.DrawTexture( GetTrueRect(), m_GreyedTexture);
        }
        else if (m_Texture != null && m_ClickedTexture != null && m_HasBeenClicked)
		{
			GUI.DrawTexture(GetTrueRect(), m_ClickedTexture);
		}
		else if (m_Texture != null)
		{
			GUI.DrawTexture(GetTrueRect(), m_Texture);
		}
    }
	
	/// <summary>
	/// The position is a fraction of GUIUtil.IpadScreen, and the rectangle is centred on it. For
	/// example, with an IpadScreen width of 1024, m_Position.x 0.5, m_Size.x 100, scale 1 and no
	/// inset, x is 512 - 50 = 462 and width is 100. GUIUtil.AdaptToScreenR then converts the result
	/// to the real screen.
	/// </summary>
	public Rect GetTrueRect() {
		Rect R = new Rect(GUIUtil.IpadScreen.x*m_Position.x - m_Size.x * m_Scale.x/2 + m_BtPixelInset.x, GUIUtil.IpadScreen.y*m_Position.y - m_Size.y * m_Scale.y/2 + m_BtPixelInset.y, m_Size.x * m_Scale.x, m_Size.y * m_Scale.y);
		return GUIUtil.AdaptToScreenR(R);
	}
	
	/// <summary>
	/// Same rectangle as GetTrueRect but without the AdaptToScreenR step.
	/// </summary>
	public Rect GetTrueRect2() {
		Rect R = new Rect(GUIUtil.IpadScreen.x*m_Position.x - m_Size.x * m_Scale.x/2 + m_BtPixelInset.x, GUIUtil.IpadScreen.y*m_Position.y - m_Size.y * m_Scale.y/2 + m_BtPixelInset.y, m_Size.x * m_Scale.x, m_Size.y * m_Scale.y);
		return R;
	}
}
