using UnityEngine;

/* Usage
 * 
 * mouseUtil = new MouseUtil (); in start
 * and call mouseUtil.Update()
 * 
 * then after in any script that might be useful use :
 * mouseUtil.m_DoEmit and m_Type to get the event
 * 
 */

public class MouseUtil
{
	/// <summary>
	/// Kinds of gesture reported in m_CurrentEvt.m_Type; read them only on frames where m_DoEmit is
	/// true.
	/// </summary>
	public enum Type{
		Clic, 			// fire after mouse up, and before second mouse down in the case of a double click
		DoubleClic,		// fire after second mouse up
		LongHold, 		// fire each frame the mouse is down for a long time
		LongClic,		// fire at mouse up, after a long time the mouse was down
		DragStart,		// fire at the frame when the mouse was being clicked and move a little. The m_Pos is the initial pos of the click
		DragMove,		// fire each frame between DragStart and DragEnd : mouse has been realised but the finger is still moving
		DragEnd,		// fire when the finger is realised after a DragMove
	};
	
	public enum SwipeType{
		None,
		Horizontal,
		Vertical,
		Diagonal
	};

	public enum SwipeDirection{
		None,
		Up,
		Down,
		Right,
		Left,
		UpLeft,
		UpRight,
		DownLeft,
		DownRight
	};
	
	/// <summary>
	/// Steps of the gesture state machine that UpdateMouse advances once per frame.
	/// </summary>
	public enum State{
		Waiting,
		AfterClic,			// after the click (when wait till check if it's a swip/drag or a clic eg after mouse click detection)
		AfterFirstUp,		// after one mouse up of a click wait for a second click
		Draging,			// during drag
		DuringLongClic,		// during a long clic
	};

	public class Evt{
		public State m_State;
		public Type m_Type;
		public Vector2 m_MousePos; 
		public Vector2 m_MouseStartPos;
		public Vector2 m_Pos; 
		public Vector2 m_StartPos;	
		public float m_Time;				// time of the start of the event
		public float m_RecordTime;			// time of the last record
		public int m_FingerID;				// Finger ID associated to the touch event
		public bool m_IsCancelled = false;		// if the event is cancelled (time too long ...)
		public Evt(){}
		
		/// <summary>
		/// Field-by-field copy; Vector2 is a struct, so the copy keeps its own positions when the
		/// original is changed in place.
		/// </summary>
		public Evt Clone(){
			return new Evt()
			{
				m_State = m_State,
				m_Type = m_Type,
				m_MousePos = m_MousePos,
				m_MouseStartPos = m_MouseStartPos,
				m_Pos = m_Pos,
				m_StartPos = m_StartPos,
				m_Time = m_Time,
				m_RecordTime = m_RecordTime,
				m_FingerID = m_FingerID,
				m_IsCancelled = m_IsCancelled
			};
		}
		
		public override string ToString () 
		{
			return "Evt: " + m_Time + " " + m_FingerID + " " + m_State + " " + m_Type+ " " + m_MousePos;
		}
	}

	public Evt m_CurrentEvt = new Evt();
	float m_DelayBefore2Clic = 0.15f;			// delay in sec : max time between 2 clics detection
	float m_ThresholdMovement = 36f;				// pixel amount at which we detect there is a movement
	public static float m_SwipeMaxDuration = 0.2f;				// time in sec maximum of a swipe user interaction
	public static float m_SwipeMaxDuration_Soft = 1f;				// time in sec maximum of a swipe user interaction

	public static float SwipeDist = 150;			// maximum dist for a swipe
	public Texture2D m_TouchPosTex;
	public bool m_DoEmit = false;
	
	public static SwipeType m_SwipeType;
	public static SwipeDirection m_SwipeDirection;
	
	public Texture2D m_DbRectTxt;
	public bool m_ShowRect = false;
	public bool m_ShowSnap = false;
	

	// constructor
	public MouseUtil(){
		// SwipeDist is static, so every new MouseUtil overwrites it for all users; a card size of
		// 75 gives 150.
		SwipeDist = PrefMgr.m_CardSize * 2;
		
		// Touch devices take the multi-touch path, where positions follow the master finger.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
		{
			MouseFinger.m_IsMultiTouch = true;
			MouseFingerAdv.m_EventRectForced = true;
		}
		else
		{
			MouseFinger.m_IsMultiTouch = false;
			MouseFingerAdv.m_EventRectForced = false;
		}
		
	}
					

	/// <summary>
	/// Replaces the default 36 px threshold, so call it after construction: 12 on SQ screens, 32
	/// otherwise, times the width factor, e.g. 32 × 1.5 = 48 px.
	/// </summary>
	public void AdaptToScreen()
	{
		if(PrefMgr.m_Screen == PrefMgr.Screen.Small)
			m_ThresholdMovement = 12 * GUIUtil.AdaptScreenWidthFactor();
		else			// Tabblet
			m_ThresholdMovement = 32 * GUIUtil.AdaptScreenWidthFactor();
	}
	
	// has the mouse moved
	bool HasMovedEnough(Evt _Evt)
	{
		Vector2 VDist = new Vector2();
		VDist.x = _Evt.m_MousePos.x - _Evt.m_MouseStartPos.x;
		VDist.y = _Evt.m_MousePos.y - _Evt.m_MouseStartPos.y;
		
		// Strictly greater: with a 36 px threshold a move of (30, 20) is about 36.06 px and
		// counts, (36, 0) does not.
		return VDist.magnitude > m_ThresholdMovement;
	}

	// is the movement a swipe ?
    static public bool HasSwipeTiming(Evt _Evt)
	{
		// Also sets the static m_SwipeType and m_SwipeDirection, whatever it returns.
		float timing = Time.time - _Evt.m_Time;
		Vector2 tmp = _Evt.m_Pos;
		// The angle uses the end position shifted by the card-to-finger offset; the direction
		// tests below compare unshifted positions.
		tmp.y += PrefMgr.m_CardFingerDistY;
		
		Vector2 vector = _Evt.m_StartPos - tmp;
		vector = vector.normalized;

		float angle;
		// Vector2.Angle gives 0 to 180 degrees, so with epsilon 35 angles in 55..125 are Vertical,
		// 0..35 and 145..180 Horizontal, the rest Diagonal; (1, 1) gives 45 and is Diagonal.
		angle = Vector2.Angle(vector, new Vector2(1,0));
		angle = Mathf.Abs(angle);
		float epsilon = 35;

		if(Mathf.Abs(angle - 90) < epsilon || Mathf.Abs(angle - -90) < epsilon)
		{	
			m_SwipeType			= SwipeType.Vertical;
			// Y grows downward after the flip, so a larger end y means a downward move.
			if(_Evt.m_StartPos.y < _Evt.m_Pos.y)
				m_SwipeDirection = SwipeDirection.Down;
			else
				m_SwipeDirection = SwipeDirection.Up;
		}
		else if(Mathf.Abs(angle - 180) < epsilon || Mathf.Abs(angle) < epsilon||
		        Mathf.Abs(angle +180) < epsilon || Mathf.Abs(angle - 360) < epsilon)
		{
			m_SwipeType = SwipeType.Horizontal;
			if(_Evt.m_StartPos.x < _Evt.m_Pos.x)
				m_SwipeDirection = SwipeDirection.Right;
			else
				m_SwipeDirection = SwipeDirection.Left;
		}
		else
		{
			m_SwipeType = SwipeType.Diagonal;
			// B_Up stays true when the end y is not below the start; B_Right stays true when the
			// end x is not greater than the start x.
			bool B_Up = true;
			bool B_Right = true;
			if(_Evt.m_StartPos.y < _Evt.m_Pos.y)
				B_Up = false;
			if(_Evt.m_StartPos.x < _Evt.m_Pos.x)
				B_Right = false;
			
			if(B_Up && B_Right)
				m_SwipeDirection = SwipeDirection.UpLeft;
			else if(B_Up && !B_Right)
				m_SwipeDirection = SwipeDirection.UpRight;
			else if(!B_Up && B_Right)
				m_SwipeDirection = SwipeDirection.DownLeft;
			else if(!B_Up && !B_Right)
				m_SwipeDirection = SwipeDirection.DownRight;
		}
		bool b_Res = false;
		
		// Holds the distance between start and end in adapted pixels.
		Vector2 worldSpeed = new Vector2(_Evt.m_Pos.x - _Evt.m_StartPos.x,_Evt.m_Pos.y - _Evt.m_StartPos.y);
		float speed = worldSpeed.magnitude;
		speed = Mathf.Abs(speed);

		// True only when the gesture took at most m_SwipeMaxDuration_Soft (1 s) and covered at
		// most SwipeDist.
		b_Res = timing <= m_SwipeMaxDuration_Soft && speed <= SwipeDist;

		return b_Res;
	}

	void UpdateWaiting(Evt _Evt){
		if(MouseFingerAdv.InputButtonDown())
		{
			// The refresh in UpdateMouse needs a master finger, which is reset to -1 while
			// waiting, so the press position is read here.
			if(MouseFinger.m_IsMultiTouch)
			{
				_Evt.m_MousePos = MouseFingerAdv.InputPos();
				// Flips y so 0 is the top of the screen: on a 1024 px screen, y 100 becomes 924.
				_Evt.m_MousePos.y = Screen.height - _Evt.m_MousePos.y;
				_Evt.m_Pos = GUIUtil.AdaptScreenToIpad(_Evt.m_MousePos);
			}
			// Start of the gesture; HasMovedEnough measures from here.
			_Evt.m_MouseStartPos.x = _Evt.m_MousePos.x; _Evt.m_MouseStartPos.y = _Evt.m_MousePos.y;
			_Evt.m_StartPos = GUIUtil.AdaptScreenToIpad(_Evt.m_MouseStartPos);
			_Evt.m_Time = Time.time;
			_Evt.m_State = State.AfterClic;
		}
	}
	
	void UpdateAfterClic(Evt _Evt){
		if(MouseFingerAdv.InputButtonUp())
		{
			// check that the mouse has not moved too much
			if(HasMovedEnough(_Evt))
			{
				// Released after moving past the threshold: DragEnd is emitted directly, with no
				// DragStart before it.
				m_DoEmit = true;
				_Evt.m_MousePos = MouseFingerAdv.InputPos();
				_Evt.m_MousePos.y = Screen.height - MouseFingerAdv.InputPos().y - PrefMgr.m_CardFingerDistY;
				_Evt.m_Pos = GUIUtil.AdaptScreenToIpad(_Evt.m_MousePos);
				_Evt.m_Type = Type.DragEnd;
				_Evt.m_State = State.Waiting;
			}
			else
			{
				// Restarts the clock so the double-click delay counts from the release; the Clic
				// is pending here, not emitted.
				_Evt.m_Time = Time.time;
				_Evt.m_State = State.AfterFirstUp;
				_Evt.m_Type = Type.Clic;
			}
		}else{
			// check if the mouse has moved
			if(HasMovedEnough(_Evt))
			{
				// a dragStart is caugth during the click
				_Evt.m_Type = Type.DragStart;
				_Evt.m_State = State.Draging;
				m_DoEmit = true;
			}
		}
	}

	void UpdateAfterFirstUp(Evt _Evt){
		float timing = Time.time - _Evt.m_Time;
		// A second press or a second finger within m_DelayBefore2Clic makes a double click,
		// emitted on that press.
		if(ScPlayBase.TouchCount > 1 || MouseFingerAdv.InputButtonDown())
		{
			_Evt.m_Type = Type.DoubleClic;
			m_DoEmit = true;
			
			 _Evt.m_State = State.Waiting;

		}else if(timing > m_DelayBefore2Clic)
		{
			// No second press after 0.15 s: the pending Clic is emitted, so a single click always
			// lags by that delay.
			_Evt.m_Type = Type.Clic;
			m_DoEmit = true;
			
			 _Evt.m_State = State.Waiting;

		}
	}

	void UpdateDraging(Evt _Evt){
		// Emits every frame while dragging; the release frame reports DragEnd with the final
		// position.
		m_DoEmit = true;
		
		_Evt.m_MousePos = MouseFingerAdv.InputPos();
		_Evt.m_MousePos.y = Screen.height - MouseFingerAdv.InputPos().y - PrefMgr.m_CardFingerDistY;
		_Evt.m_Pos = GUIUtil.AdaptScreenToIpad(_Evt.m_MousePos);
		_Evt.m_Type = Type.DragMove;
		
		if(MouseFingerAdv.InputButtonUp())
		{
			 _Evt.m_Type = Type.DragEnd;
			 _Evt.m_State = State.Waiting;
		}
	}

	/// <summary>
	/// Release reports LongClic; moving past the threshold turns the hold into a drag instead.
	/// </summary>
	void UpdateLongClic(Evt _Evt){
		if(MouseFingerAdv.InputButtonUp())
		{
			_Evt.m_Type = Type.LongClic;
			m_DoEmit = true;
			_Evt.m_State = State.Waiting;
		}
		else 
		{
			// check that the mouse has not moved
			if(HasMovedEnough(_Evt))
			{
				_Evt.m_Type = Type.DragStart;
				_Evt.m_State = State.Draging;
				m_DoEmit = true;
			}
		}
	}

	public void UpdateMouse(){
		// On touch devices the position is refreshed only while the master finger is still down;
		// otherwise the last known position stays.
		m_DoEmit = false;
		if(!MouseFinger.m_IsMultiTouch || (MouseFingerAdv.m_MasterFinger != -1 && MouseFingerAdv.CheckStillTouching(MouseFingerAdv.m_MasterFinger)))
		{
			m_CurrentEvt.m_MousePos = MouseFingerAdv.InputPos();
			m_CurrentEvt.m_MousePos.y = Screen.height - MouseFingerAdv.InputPos().y;
			m_CurrentEvt.m_Pos = GUIUtil.AdaptScreenToIpad(m_CurrentEvt.m_MousePos);
			m_CurrentEvt.m_RecordTime = Time.time;
		}
		
		switch(m_CurrentEvt.m_State)
		{
			case State.Waiting:
				if(MouseFinger.m_IsMultiTouch)
				{
					MouseFingerAdv.m_MasterFinger = -1;
				}
				
				UpdateWaiting(m_CurrentEvt);
				
				break;
			case State.AfterClic:
				UpdateAfterClic(m_CurrentEvt);
				break;
			case State.AfterFirstUp:
				UpdateAfterFirstUp(m_CurrentEvt);
				break;
			case State.Draging:
				UpdateDraging(m_CurrentEvt);
				break;
			case State.DuringLongClic:
				UpdateLongClic(m_CurrentEvt);
				break;
		}
	}

	public void Update(){
		// Copy taken before the update because m_CurrentEvt is changed in place.
		Evt LastEvent = m_CurrentEvt.Clone();
		UpdateMouse();

		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			DebugMgr.RegisterIPhoneTouch(Input.touches.Length);
		}
		
		RegisterTouch(LastEvent, m_CurrentEvt);
	}
	
	void RegisterTouch(Evt LastEvent, Evt evt){
		// Logs only frames where the old or new state is not Waiting, so idle frames are skipped
		// but the frame returning to Waiting is still logged.
		if(evt.m_State != State.Waiting || LastEvent.m_State != State.Waiting)
		{
			DebugMgr.RegisterTouch(evt);
		}
	}

	public void OnGui(){
		if(m_ShowRect || m_ShowSnap)
		{
			GUI.Label(GUIUtil.AdaptToScreenR(new Rect(20, 200 ,200,40)), "Finger ID : " + MouseFingerAdv.m_MasterFinger);
			
			GUI.Label(GUIUtil.AdaptToScreenR(new Rect(20, 240 ,300,40)), "Current Event : " + m_CurrentEvt.m_State);
			
			GUI.Label(GUIUtil.AdaptToScreenR(new Rect(20, 320 ,300,40)), "Pos : " + MouseFingerAdv.InputPos());
			// Loaded once, on first use of the overlay.
			if(m_DbRectTxt == null)
			{
				m_DbRectTxt = Resources.Load("Images/Fx/DebugRect") as Texture2D;
			}
			
			GUI.Label(GUIUtil.AdaptToScreenR(new Rect(20, 400 ,300,40)), "Pos : " + MouseFingerAdv.GetTouchPosRatio());

			if(m_ShowRect)
			{
				for(int i = 0; i < MouseFingerAdv.m_LEventRect.Count; i++)
				{
					GUI.DrawTexture(MouseFingerAdv.m_LEventRect[i], m_DbRectTxt);
				}
			}
			
			if(m_ShowSnap)
			{
				RlSnapMgr.OnGUI();
			}
			
			// Colour is set per touch phase; saved here and restored after the loop so later GUI
			// drawing keeps its colour.
			Color saveColor = GUI.color;
			for(int i = 0; i < MouseFingerAdv.m_LTouchPosInfo.Count; i++)
			{
				Vector2 pos = MouseFingerAdv.m_LTouchPosInfo[i].m_Pos;
				switch(MouseFingerAdv.m_LTouchPosInfo[i].m_TouchPhase)
				{
					case TouchPhase.Began:
						GUI.color = Color.blue;
						break;
					case TouchPhase.Moved:
						GUI.color = Color.green;
						break;
					case TouchPhase.Stationary:
						GUI.color = Color.red;	
						break;
					case TouchPhase.Ended:
						GUI.color = Color.yellow;
						break;
					case TouchPhase.Canceled:
						GUI.color = Color.black;	
						break;
				}
				
				// Touch y is flipped into GUI space before drawing the 5 px marker.
				GUI.DrawTexture(new Rect(pos.x -2 ,Screen.height - (pos.y -2) ,5,5), m_TouchPosTex);
			}
			
			GUI.color = saveColor;
		}
	}
}
