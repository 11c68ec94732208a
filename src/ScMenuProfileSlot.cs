/*
 * Drives a horizontal, swipeable carousel of six avatar images with Yes and No buttons for picking
 * a profile avatar. The float m_T holds the scroll position in slot units. Update reads the Yes
 * and No taps and the drag, which moves m_T and builds m_Speed. FixedUpdate lets m_T coast and
 * settle on a whole number, then derives m_IntegerT and m_DecT and calls RecomputeSlots to place,
 * fade and reuse the slot textures. OnGUI draws that state. Start must run first, because it
 * creates the slots and loads the button textures that every later call uses.
 */
using UnityEngine;

public class ScMenuProfileSlot
{
	/// <summary>
	/// One drawn cell of the carousel: m_NumTex is the unwrapped avatar number it shows, m_R its
	/// screen rectangle and m_Alpha its fade.
	/// </summary>
	public class Slot 
	{
		public Texture2D m_Tex;
		public int	 m_NumTex;
		public Rect  m_R;
		public float m_Alpha;
	};
	
	public Slot[]	m_ASlot = new Slot[6];
	private float	m_Speed;
	private Vector2	m_LastMousePos;
	private float	m_TimeButtonDown;
	private bool	m_HasClickedDown;
	/// <summary>
	/// Carousel position in slot units; its floor is the avatar shown in slot 2 and its fraction is
	/// the scroll offset between slots.
	/// </summary>
	private float	m_T = 5.1f;
	/// <summary>
	/// Per-FixedUpdate decay of the coasting speed, the speed below which snapping begins, and the
	/// fixed step taken toward the nearest whole position.
	/// </summary>
	private float	m_DecreaseSpeed = 0.98f;
	private float	m_SeuilSpeed = 0.01f;
	private float	m_ReplacementSpeed = 0.02f;
	private int		m_IntegerT = 5;
	private float	m_DecT = 0.1f;
	private float	m_DistBetweenSlot = 140.0f;
	public bool		m_Answered;
	public bool		m_AnswerYes;
	public bool		m_AnswerNo;
	public int		m_AvatarChoosen = -1;
	public int		m_MasterFinger = -1;
	
	private Texture2D m_TexNo;
	private Texture2D m_TexYes;
	private Rect m_RNo = new Rect();
	private Rect m_RYes = new Rect();
	private Rect m_RSlideArea = new Rect();
	
	
	private Rect m_RHalo = new Rect();
	
	private ScMenuProfile2 m_MenuProfile = null;
		
	public ScMenuProfileSlot(ScMenuProfile2 _MenuProfile)
	{
		m_MenuProfile = _MenuProfile;
	}
	
	public void Start(int _StartNum)
	{
		m_T = _StartNum;
		m_IntegerT = _StartNum;
		m_DecT = 0.0f;
		
		m_Speed = 0.0f;
		m_HasClickedDown = false;
		
		InitSlots();
		
		ResetAnswers();
		m_AvatarChoosen = -1;
		
		m_TexNo = (Texture2D) Resources.Load("Images/Fx/Cross64");
		m_TexYes = (Texture2D) Resources.Load("Images/Fx/Tick64");
		
		m_RNo.width = m_TexNo.width;
		m_RNo.height = m_TexNo.height;
		// No sits 1.5 button widths left of centre and Yes sits 0.5 width right of it, leaving a
		// gap of one button width centred on screen.
		m_RNo.x = Screen.width/2 - (m_RNo.width*3)/2;
		m_RNo.y = (Screen.height*2)/3;
		
		// Rect is a struct, so this copies the size and y of No; only x is then changed.
		m_RYes = m_RNo;
		m_RYes.x = Screen.width/2 + m_RNo.width/2;
		
		m_RSlideArea.width = Screen.width;
		// The slide area ends at two thirds of the height, exactly where the buttons start, so a
		// drag and a button tap do not overlap.
		m_RSlideArea.height = (Screen.height*2)/3;
		m_RSlideArea.x = 0;
		m_RSlideArea.y = 0;
		
		m_MasterFinger = -1;
		MouseFingerAdv.m_EventRectForced = false;
	}
	
	public void InitSlots()
	{
		for (int i = 0; i < 6; ++i)
		{
			if (m_ASlot[i] == null)
			{
				m_ASlot[i] = new Slot();
				m_ASlot[i].m_R = new Rect();
			}
			
			// Slot i shows avatar m_IntegerT + i - 2, so slot 2 is the centre; with m_IntegerT 5
			// the slots show 3 to 8, passed unwrapped to GetTextureName.
			m_ASlot[i].m_NumTex = m_IntegerT + i - 2;
			m_ASlot[i].m_Tex = (Texture2D) Resources.Load(PlPlayerAvatar.GetTextureName(m_ASlot[i].m_NumTex));
			
			m_ASlot[i].m_R.x = m_DistBetweenSlot*(i+1+m_DecT);
			m_ASlot[i].m_R.y = 200.0f;
			m_ASlot[i].m_R.width = m_ASlot[i].m_Tex.width;
			m_ASlot[i].m_R.height = m_ASlot[i].m_Tex.height;
			m_ASlot[i].m_R = GUIUtil.AdaptToScreenR(m_ASlot[i].m_R);
			
			// Alpha 0 keeps the slots hidden until FixedUpdate runs RecomputeSlots, which
			// overwrites x and alpha.
			m_ASlot[i].m_Alpha = 0.0f;
		}
	}
	
	public void RecomputeSlots()
	{
		int i;
		// pec is the first avatar number wanted now and pac the one slot 0 still holds; their
		// difference k is how many whole slots the strip has moved.
		int pec = m_IntegerT - 2;
		int pac = m_ASlot[0].m_NumTex;
		if (pec > pac)
		{
			// Walking forward, slot i takes the texture of slot i+k before that slot is
			// overwritten; with k 1, slots 0 to 4 reuse 1 to 5 and only slot 5 loads.
			for (i = 0; i < 6; ++i)
			{
				m_ASlot[i].m_NumTex = m_IntegerT + i - 2;
				
				int ii = i + (pec - pac);
				
				if (ii < 6)
				{
					m_ASlot[i].m_Tex = m_ASlot[ii].m_Tex;
				}
				else
				{
					m_ASlot[i].m_Tex = (Texture2D) Resources.Load(PlPlayerAvatar.GetTextureName(m_ASlot[i].m_NumTex));
				}
			}
		}
		
		if (pec < pac)
		{
			// Walking backward keeps each source i+k (k negative) unread until it is copied; with
			// k -1, slot 0 alone loads. A jump of six or more reloads every slot.
			for (i = 5; i >= 0; --i)
			{
				m_ASlot[i].m_NumTex = m_IntegerT + i - 2;
				
				int ii = i + (pec - pac);
				
				if (ii >= 0)
				{
					m_ASlot[i].m_Tex = m_ASlot[ii].m_Tex;
				}
				else
				{
					m_ASlot[i].m_Tex = (Texture2D) Resources.Load(PlPlayerAvatar.GetTextureName(m_ASlot[i].m_NumTex));
				}
			}
		}
		
		for (i = 0; i < 6; ++i)
		{
			float fac = GUIUtil.AdaptScreenWidthFactor();
			// With m_DecT 0, slot 2 lands at 3*spacing, the centre d, with alpha 1; slot 0 is 2
			// spacings away (alpha about 0.13) and slot 5 is 3 away, giving alpha below zero.
			m_ASlot[i].m_R.x = m_DistBetweenSlot*(i+1-m_DecT)*fac;
			float d = m_DistBetweenSlot*3.0f*fac;
			m_ASlot[i].m_Alpha = 1.0f - Mathf.Abs(m_ASlot[i].m_R.x - d) / (2.3f*m_DistBetweenSlot*fac);
		}
		
		// The halo moves only when the speed is exactly zero, so it stays at the last resting
		// place while the strip moves.
		if (m_Speed == 0.0f)
		{
			m_RHalo = m_MenuProfile.m_AvataHalo.pixelInset;
			m_RHalo.x = m_ASlot[2].m_R.x;
			m_RHalo.y = m_ASlot[2].m_R.y + 20.0f*GUIUtil.AdaptScreenHeightFactor();
		}
	}
	
	
	
	private bool CheckTouch(int _touchID)
	{
		Touch[] touchs = Input.touches;
		foreach(Touch t in touchs)
		{
			if( (t.fingerId == _touchID) && (t.phase != TouchPhase.Ended) && (t.phase != TouchPhase.Canceled) )
				return true;
		}
		return false;
	}
	
	private Vector2 GetTouchPosFromID(int _Id)
	{
		Touch[] touchs = Input.touches;
		foreach(Touch t in touchs)
		{
			if(t.fingerId == _Id)
				return t.position;
		}
		// Returns (-1,-1) when no current touch has that id.
		return new Vector2(-1, -1);
	}
	
	
	
	private int SelectionMasterFinger()
	{
		if(m_MasterFinger == -1)
		{
			Touch[] touchs = Input.touches;
			foreach(Touch t in touchs)
			{
				// Only the first touch that begins inside the slide area becomes the master. y is
				// flipped because touch positions count from the bottom and GUI rects from the
				// top.
				if ((m_MasterFinger == -1) && (t.phase == TouchPhase.Began))
				{
					Vector2 pos = t.position;
					pos.y = Screen.height - pos.y;
					
					if(m_RSlideArea.Contains(pos))
					{
						m_MasterFinger = t.fingerId;
						m_LastMousePos = Input.mousePosition;
						m_TimeButtonDown = Time.time;
						m_HasClickedDown = true;
					}
				}
			}
		}
		return m_MasterFinger;
	}
	
	public void Update()
	{
		// In Dream mode the dialog answers itself at once, picking avatar 2 and skipping all
		// input.
		if (PrefMgr.m_Game == PrefMgr.Game.Dream)
		{
			m_Answered = m_AnswerYes = true;
			m_AvatarChoosen = 2;
			return;
		}
		
		if (MouseFinger.TestButtonUp(m_RNo))
		{
			OnPressNo();
		}
		
		// Yes counts only while the carousel rests, matching the dimmed Yes that OnGUI draws while
		// m_Speed is non-zero.
		if(m_Speed == 0)
		{
			if ((MouseFinger.TestButtonUp(m_RYes)) || (Input.GetKeyDown(KeyCode.Return)))
			{
				OnPressYes();
			}
		}
		
		HandleSliding();
	}
	
	public void ResetAnswers()
	{
		m_Answered = m_AnswerNo = m_AnswerYes = false;
	}
	
	public void OnPressNo()
	{
		ScBase.PlayClickButtonSound();
		m_Answered = m_AnswerNo = true;
	}
	
	public void OnPressYes()
	{
		ScBase.PlayClickButtonSound();
		m_Answered = m_AnswerYes = true;
		
		// Wraps m_IntegerT into 1 to 26; the added 2600 keeps the operand positive. For example, 0
		// gives 26 and 27 gives 1.
		m_AvatarChoosen = ((m_IntegerT-1 + 26*100)%26) + 1;
	}
	
	private void HandleSliding()
	{
		HandleSlidingSimlpleTouch();
	}
	
	private void HandleSlidingSimlpleTouch()
	{
		if(MouseFingerAdv.InputButtonDown(m_RSlideArea))
	    {
	      m_LastMousePos = MouseFingerAdv.InputPos();
			m_TimeButtonDown = Time.time;
			m_HasClickedDown = true;
	    }
	    
	    if(m_HasClickedDown)
	    {
	    	// Motion is read only 0.02 s after the press, so the press itself does not move the
	    	// strip.
	    	if (Time.time - m_TimeButtonDown > 0.02f)
	      	{
	      		// The sign is flipped and the change is divided by the scaled spacing, so dragging
	      		// left by one spacing adds 1 to m_T.
	      		float delta = -(MouseFingerAdv.InputPos().x - m_LastMousePos.x);
		        m_T = m_T + delta/(m_DistBetweenSlot*GUIUtil.AdaptScreenWidthFactor());
		        
		        // Speed is a moving average of the drag per 60 Hz frame, so the release leaves a
		        // coasting velocity that FixedUpdate uses.
		        m_Speed = m_Speed*0.92f;
		        m_Speed = m_Speed + 0.08f*delta/(m_DistBetweenSlot*GUIUtil.AdaptScreenWidthFactor()*Time.deltaTime * 60);
		        
		        m_LastMousePos = MouseFingerAdv.InputPos();
	      	}
	    }
	    
		// Releasing clears m_HasClickedDown, which lets FixedUpdate's coasting and snapping take
		// over.
		if (MouseFingerAdv.InputButtonUp() )
		{
			m_HasClickedDown = false;
			if(MouseFinger.m_IsMultiTouch)
				MouseFingerAdv.m_MasterFinger = -1;
		}
		
	}
	
	
	private void HandleSlidingMultiTouch()
	{
		SelectionMasterFinger();
		
		if(m_HasClickedDown)
		{
			if (Time.time - m_TimeButtonDown > 0.02f)
			{
				// Same drag integration as the single-touch path, but it reads the tracked master
				// finger's position.
				float delta = -(GetTouchPosFromID(m_MasterFinger).x - m_LastMousePos.x);
				m_T = m_T + delta/(m_DistBetweenSlot*GUIUtil.AdaptScreenWidthFactor());

				m_Speed = m_Speed*0.92f;
				m_Speed = m_Speed + 0.08f*delta/(m_DistBetweenSlot*GUIUtil.AdaptScreenWidthFactor()*Time.deltaTime * 60);

				m_LastMousePos = GetTouchPosFromID(m_MasterFinger);
			}
		}
			
		// When the master finger has ended or is gone, it and the drag are cleared so a new touch
		// can take over.
		if(!CheckTouch(m_MasterFinger))
		{
			m_MasterFinger = -1;
			
			m_HasClickedDown = false;
		}
	}
	
	public void FixedUpdate()
	{
		if(!m_HasClickedDown)
		{
			// Coasting: for example, a speed of 0.1 decays by 2% each step until it drops below
			// 0.01.
			m_T += m_Speed;
			m_Speed = m_Speed*m_DecreaseSpeed;
			
			if (Mathf.Abs(m_Speed) < m_SeuilSpeed)
			{
				// Snapping, for example from m_T 5.3: it moves 0.02 per step toward 5 (plus the
				// remaining speed) and snaps once within 0.02, which zeroes the speed.
				float newT = Mathf.Round(m_T);
				float delta = newT - m_T;
				
				if (Mathf.Abs(delta) < m_ReplacementSpeed)
				{
					m_T = newT;
					m_Speed = 0;
				}
				else
				{
					m_T += m_ReplacementSpeed*Mathf.Sign(delta);
				}
			}
		}
		
		// For example, m_T 4.7 gives 4 and 0.7, and -0.3 gives -1 and 0.7; these feed
		// RecomputeSlots.
		m_IntegerT = Mathf.FloorToInt(m_T);
		m_DecT = m_T - m_IntegerT;
		
		RecomputeSlots();
	}
	
	public void OnGUI()
	{
		
		// The halo is drawn first so the centre avatar appears over it.
		GUI.DrawTexture(m_RHalo, m_MenuProfile.m_AvataHalo.texture);
		
		Color oldColor = GUI.color;
		
		for (int i = 0; i < m_ASlot.Length; ++i)
		{
			GUI.color = new Color(1,1,1,m_ASlot[i].m_Alpha);
			GUI.DrawTexture(m_ASlot[i].m_R,m_ASlot[i].m_Tex);
			
			
			
		}
		
		
		GUI.color = new Color(1,1,1,1);
		GUI.DrawTexture(m_RNo,m_TexNo);
		if(m_Speed != 0)
		{
			GUI.color = new Color(0.5f,0.5f,0.5f,0.5f);
		}
		GUI.DrawTexture(m_RYes,m_TexYes);

		GUI.color = oldColor;
		
		GUISkin oldSkin = GUI.skin;
	GUI.skin.font = FontMgr.GetFontTitle(3).font;



		
		
		Rect r = new Rect();
			
		// The title is measured with the title font and centred at one sixth of the screen height.
		string fullText = TextMgr.Get("Profile.ChooseImage");

			Vector2 xy = GUIUtil.MeasureString(fullText);
		
		r.x = Screen.width/2 - xy.x/2;
		r.y = Screen.height/6 - xy.y/2;
		r.width = xy.x;
		r.height = xy.y;
		
		GUI.Label(r, fullText);
		
		GUI.skin = oldSkin;
	}
};
