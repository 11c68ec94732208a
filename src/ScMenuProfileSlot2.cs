/*
 * Shows a six-slot horizontal avatar carousel with no buttons, where the chosen avatar is read by
 * the caller. m_T holds the scroll position in slot units. A drag in the top strip changes m_T and
 * m_Speed, and FixedUpdate lets it coast and snap to a whole number before RecomputeSlots places
 * and fades the slots. Start must run before the other calls, because it builds the slots and the
 * slide area.
 */
using UnityEngine;

public class ScMenuProfileSlot2
{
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
	private float	m_T = 5.1f;
	private float	m_DecreaseSpeed = 0.98f;
	private float	m_SeuilSpeed = 0.01f;
	private float	m_ReplacementSpeed = 0.02f;
	private int		m_IntegerT = 5;
	private float	m_DecT = 0.1f;
	/// <summary>
	/// A wider spacing than the slot class with buttons; all drag and position math divides by or
	/// multiplies this value.
	/// </summary>
	private float	m_DistBetweenSlot = 200.0f;
	public bool		m_Answered;
	public bool		m_AnswerYes;
	public bool		m_AnswerNo;
	public int		m_AvatarChoosen = -1;
	public int		m_MasterFinger = -1;
	
	private Rect m_RSlideArea = new Rect();
	
	
	private Rect m_RHalo = new Rect();
	
	private ScMenuEditProfile m_MenuProfile = null;
		
	public ScMenuProfileSlot2(ScMenuEditProfile _MenuProfile)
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

		
		m_RSlideArea.width = Screen.width;
		// Only the top 35% of the screen starts a drag.
		m_RSlideArea.height = Screen.height * 0.35f;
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
			
			// As before, slot 2 holds avatar m_IntegerT, the centred choice.
			m_ASlot[i].m_NumTex = m_IntegerT + i - 2;
			m_ASlot[i].m_Tex = (Texture2D) Resources.Load(PlPlayerAvatar.GetTextureName(m_ASlot[i].m_NumTex));
			
			m_ASlot[i].m_R.x = m_DistBetweenSlot*(i+1+m_DecT);
			m_ASlot[i].m_R.y = -10.0f;
			m_ASlot[i].m_R.width = m_ASlot[i].m_Tex.width;
			m_ASlot[i].m_R.height = m_ASlot[i].m_Tex.height;
			m_ASlot[i].m_R = GUIUtil.AdaptToScreenR(m_ASlot[i].m_R);
			
			// Slots stay hidden until the first FixedUpdate sets their alpha.
			m_ASlot[i].m_Alpha = 0.0f;
		}
	}
	
	public void RecomputeSlots()
	{
		int i;
		int pec = m_IntegerT - 2;
		int pac = m_ASlot[0].m_NumTex;
		// A move of k = pec - pac slots reuses textures by shifting them forward or backward,
		// loading only the slots that come into view.
		if (pec > pac)
		{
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
			// Slots start at 10 scaled pixels. With m_DecT 0, slot 2 sits at 2*spacing+10, giving
			// alpha 1 - 10/460, about 0.98, and slot 0 sits about 0.85 below that.
			m_ASlot[i].m_R.x = m_DistBetweenSlot*(i-m_DecT)*fac + 10.0f*fac;
			float d = m_DistBetweenSlot*2.0f*fac;
			m_ASlot[i].m_Alpha = 1.0f - Mathf.Abs(m_ASlot[i].m_R.x - d) / (2.3f*m_DistBetweenSlot*fac);
		}
		
		if (m_Speed == 0.0f)
		{
			m_RHalo = m_MenuProfile.m_AvataHalo.pixelInset;
			// Taking off the same 10 pixels puts the halo at exactly 2*spacing, lined up with the
			// resting centre slot.
			m_RHalo.x = m_ASlot[2].m_R.x - 10.0f*GUIUtil.AdaptScreenWidthFactor();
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
		return new Vector2(-1, -1);
	}
	
	
	
	private int SelectionMasterFinger()
	{
		if(m_MasterFinger == -1)
		{
			Touch[] touchs = Input.touches;
			foreach(Touch t in touchs)
			{
				// The first touch that begins inside the slide area becomes the tracked finger; y
				// is flipped from screen to GUI coordinates.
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
	
	/// <summary>
	/// Input here is only sliding. The answer flags change only through OnPressYes and OnPressNo.
	/// </summary>
	public void Update()
	{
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
		
		m_AvatarChoosen = ((m_IntegerT-1 + 26*100)%26) + 1;
	}
	
	public int GetChosenAvatar()
	{
		// Reads the avatar under the centre from the current floor of m_T, wrapped into 1 to 26;
		// this also updates m_AvatarChoosen.
		m_AvatarChoosen = ((m_IntegerT-1 + 26*100)%26) + 1;
		return m_AvatarChoosen;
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
	    	// Movement is applied only after 0.02 s has passed since the press.
	    	if (Time.time - m_TimeButtonDown > 0.02f)
	      	{
	      		float delta = -(MouseFingerAdv.InputPos().x - m_LastMousePos.x);
		        m_T = m_T + delta/(m_DistBetweenSlot*GUIUtil.AdaptScreenWidthFactor());
		        
		        m_Speed = m_Speed*0.92f;
		        // The averaged, frame-rate-normalised drag speed becomes the coasting velocity
		        // after release.
		        m_Speed = m_Speed + 0.08f*delta/(m_DistBetweenSlot*GUIUtil.AdaptScreenWidthFactor()*Time.deltaTime * 60);
		        
		        m_LastMousePos = MouseFingerAdv.InputPos();
	      	}
	    }
	    
		if (MouseFingerAdv.InputButtonUp() )
		{
			// Releasing hands control to FixedUpdate; in multi-touch mode it also frees the shared
			// master finger.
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
				float delta = -(GetTouchPosFromID(m_MasterFinger).x - m_LastMousePos.x);
				m_T = m_T + delta/(m_DistBetweenSlot*GUIUtil.AdaptScreenWidthFactor());

				m_Speed = m_Speed*0.92f;
				m_Speed = m_Speed + 0.08f*delta/(m_DistBetweenSlot*GUIUtil.AdaptScreenWidthFactor()*Time.deltaTime * 60);

				m_LastMousePos = GetTouchPosFromID(m_MasterFinger);
			}
		}
			
		// A finger that has lifted or been cancelled ends the drag and frees the master slot.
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
			m_T += m_Speed;
			m_Speed = m_Speed*m_DecreaseSpeed;
			
			// Once the decaying speed falls under 0.01, m_T moves 0.02 per step toward the nearest
			// integer and snaps when closer than that.
			if (Mathf.Abs(m_Speed) < m_SeuilSpeed)
			{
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
		
		// Splits m_T into the centre avatar number and the scroll fraction that RecomputeSlots
		// uses.
		m_IntegerT = Mathf.FloorToInt(m_T);
		m_DecT = m_T - m_IntegerT;
		
		RecomputeSlots();
	}
	
	public void OnGUI()
	{
		
		// The halo is drawn under the slots, and GUI.color is restored after the faded slot
		// drawing.
		GUI.DrawTexture(m_RHalo, m_MenuProfile.m_AvataHalo.texture);
		
		Color oldColor = GUI.color;
		
		
		
		for (int i = 0; i < m_ASlot.Length; ++i)
		{
			GUI.color = new Color(1,1,1,m_ASlot[i].m_Alpha);
			GUI.DrawTexture(m_ASlot[i].m_R,m_ASlot[i].m_Tex);
		}

		GUI.color = oldColor;
	}
};
