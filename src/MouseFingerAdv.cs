using UnityEngine;
using System.Collections.Generic;
using System;

// 하나의 터치만 감지하는 함수들.
// 다중터치 입력시 잡음 터치가 자꾸 들어와서 무용지물됨.

public class MouseFingerAdv
{
    public class TouchPosInfo
    {
        public Vector2 m_Pos;
        public TouchPhase m_TouchPhase;
        public TouchPosInfo(Vector2 _pos, TouchPhase _tp)
        {
            m_Pos = _pos;
            m_TouchPhase = _tp;
        }
    }

    // static mode
    public static int m_MasterFinger = -1; // 입력 버튼을 누르는 손가락 ID. 터치가 있는 경우에만 유효.
    // ¶현재 화면 사이즈에 적용할 사각형 목록.
    // 터치/마우스 버튼 다운때마다 인터페이스 참조해서 갱신해줘야됨.
    public static bool m_EventRectForced = true;
    // 미리 지정된 사각형이 아닌 다른 곳에서 터치 이벤트 들어오면 팅겨냄.
    // m_LEventRect 사용
    public static List<Rect> m_LEventRect = new List<Rect>();

    public static float SlideValue = 0;
    public static Vector2 SlideStart = Vector2.zero;
    public static Vector2 SlideEnd = Vector2.zero;
    public static int m_SlideID = -1;        //  마스터값이 아니라 화면 스와이프 검출용

    public static int m_NbTouchPos = 200;
    public static List<TouchPosInfo> m_LTouchPosInfo = new List<TouchPosInfo>();

    static void StoreTouchPos(Vector2 _pos, TouchPhase _tp)
    {
        if (PrefMgr.m_EditorMode != PrefMgr.EditorMode.Debug)
            return;

        m_LTouchPosInfo.Add(new TouchPosInfo(_pos, _tp));
        if (m_LTouchPosInfo.Count > 100)
            m_LTouchPosInfo.RemoveAt(0);
    }

    public static Vector2 InputPos()
    {
        if (MouseFinger.m_IsMultiTouch)
        {
            if (m_MasterFinger != -1)
            {
                foreach (Touch touch in Input.touches)
                {
                    if (touch.fingerId == m_MasterFinger)
                    {
                        StoreTouchPos(touch.position, touch.phase);
                        return touch.position;
                    }
                }
            }
        }
        else
        {
            StoreTouchPos(Input.mousePosition, TouchPhase.Moved);
            return Input.mousePosition;
        }

        return new Vector2(-1f, -1f);
    }

    // Mouse버튼이든, 손가락이든 눌렸으면 true
    public static bool InputButtonDown()
    {

        if (MouseFinger.m_IsMultiTouch)
        {
            if (m_MasterFinger == -1)
            {
                // 다른 버튼으로 마스터가 선정됐으면 무시
                foreach (Touch touch in Input.touches)
                {
#if !UNITY_WINRT
                    if (m_MasterFinger == -1 && touch.phase == TouchPhase.Began)
                    {
                        
                        // 강제 이벤트 영역 설정되있으면 설정영역 밖에서 눌러진 터치S2는 버림
                        if (m_EventRectForced)
                        {
                            Vector2 pos = touch.position;
                            pos.y = Screen.height - pos.y;
                            foreach (Rect r in m_LEventRect)
                            {
                                if (r.Contains(pos))
                                {
                                    m_MasterFinger = touch.fingerId;
                                    return true;
                                }
                            }

                            return false;
                        }

                        // 강제 이벤트 영역 설정이 안돼있으면 그냥 마스터로 등록해버림!
                        m_MasterFinger = touch.fingerId;
                        return true;
                    }
#endif
                }
            }
        }
        else
        {
            // We access to "Fire1" only for mouse input.
            // Do not use events which are 
            // reserved for multi-touch input devices.
            if (Input.GetButtonDown("Fire1"))
                return true;
        }
        return false;
    }
    
    public static bool InputButtonDown(Rect _rect)
    {
        if (MouseFinger.m_IsMultiTouch)
        {
            if (m_MasterFinger == -1)
            {
                // When multi-touch available
                foreach (Touch touch in Input.touches)
                {
                    if (m_MasterFinger == -1 && touch.phase == TouchPhase.Began)
                    {
                        Vector2 pos = touch.position;
                        pos.y = Screen.height - pos.y;

                        if (_rect.Contains(pos))
                        {
                            m_MasterFinger = touch.fingerId;
                            return true;
                        }
                    }
                }
            }
        }
        else
        {
            // We access to "Fire1" only for mouse input.
            // Do not use events which are 
            // reserved for multi-touch input devices.
            if (Input.GetButtonDown("Fire1"))
            {
                Vector2 pos = Input.mousePosition;
                pos.y = Screen.height - pos.y;
                if (_rect.Contains(pos))
                    return true;
            }
        }
        return false;
    }

    public static bool InputButtonUp()
    {
        if (MouseFinger.m_IsMultiTouch)
        {
            if (m_MasterFinger != -1)
            {
                // 마스터 손가락이 업데이트 주기 사이에 뗴지는 경우도 있음
                bool IsStillTouching = false;
                // Returns list of all fingers that are currently touching the screen
                foreach (Touch touch in Input.touches)
                {
                    if (touch.fingerId == m_MasterFinger)
                    {
                        IsStillTouching = true;
                        // Check if finger is lift up in this frame
                        if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                        {
                            return true;
                        }
                    }
                }

                if (!IsStillTouching)
                    return true;
            }
            else
                return true;
        }
        else
        {
            // We access to "Fire1" only for mouse input.
            // Do not use events which are 
            // reserved for multi-touch input devices.
            if (Input.GetButtonUp("Fire1"))
                return true;
        }
        return false;
    }

    // Return true if the given sprite has a touch hit on this frame
    public static bool InputButtonUp(Rect _rect)
    {
        if (MouseFinger.m_IsMultiTouch)
        {
            if (m_MasterFinger != -1)
            {
                // When multi-touch available

                // Returns list of all fingers that are currently touching the screen
                foreach (Touch touch in Input.touches)
                {
                    if (touch.fingerId == m_MasterFinger)
                    {
                        // Check if finger is lift up in this frame
                        if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                        {
                            // Check if finger is over the button

                            // Make sure Touch pos conforms to Rect layout uses
                            Vector2 pos = touch.position;
                            pos.y = Screen.height - pos.y;

                            if (_rect.Contains(pos))
                            {
                                // If so, gotcha!
                                return true;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // We access to "Fire1" only for mouse input.
            // Do not use events which are 
            // reserved for multi-touch input devices.
            if (Input.GetButtonUp("Fire1"))
            {
                Vector2 pos = Input.mousePosition;
                pos.y = Screen.height - pos.y;

                if (_rect.Contains(pos))
                    return true;
            }
        }

        return false;
    }


    // m_MasterFinger가 영역에서 떨어져도 false는 못 돌림.
    public static bool CheckStillTouching(int _touchID)
    {
        // Returns list of all fingers that are currently touching the screen
        foreach (Touch touch in Input.touches)
        {
            if (touch.fingerId == _touchID)
            {
                if (touch.phase != TouchPhase.Canceled)
                    return true;
            }
        }
        return false;
    }

    public static void SetLEventRect(List<Rect> _Lrect)
    {
        if (m_LEventRect != null)
            m_LEventRect.Clear();

        m_LEventRect.AddRange(_Lrect);
        for (int i = 0; i < m_LEventRect.Count; i++)
        {
            Rect r = m_LEventRect[i];
            r = GeometryUtil.ExpandRect(r, PrefMgr.m_CardSize / 4.0f);
            r = GUIUtil.AdaptToScreenR(r);
            m_LEventRect[i] = r;
        }
    }

    // Return true if the given sprite has a single/multi finger touch 
    //  hit on this frame
    public static bool InputButton()
    {
        if (MouseFinger.m_IsMultiTouch)
        {
            if (m_MasterFinger != -1)
            {
                // When multi-touch available

                // Returns list of all fingers that are currently touching the screen
                foreach (Touch touch in Input.touches)
                {
                    // Check each finger individually
                    if (touch.fingerId == m_MasterFinger)
                    {
                        // Check if finger is touching the screen...
                        // Stationary or Moved touch: 
                        // 손가락이 잠시 멈춰도 Ended 입력이 전까지는 touch.phase는 Stationary가 됨.
                        if (touch.phase == TouchPhase.Stationary
                            || touch.phase == TouchPhase.Moved)
                        {
                            return true;
                        }   // if (touch.phase == TouchPhase.
                    }   // if (touch.fingerId == m_MasterFinger )
                }   // foreach (Touch touch in Input.touches)
            }   // if (m_MasterFinger != -1)
            else
            {
                // 검출에 실패했으면 리턴 false
                return false;
            }
        }
        else
        {
            if (Input.GetButton("Fire1"))
                return true;
        }   // if (MouseFinger.m_IsMultiTouch)

        return false;
	}
	
	// Rect를 하나라도 건드렸는지.
	public static bool InputButton(Rect _rect)
	{
		if (MouseFinger.m_IsMultiTouch)
		{
			if (m_MasterFinger != -1)
			{
				// When multi-touch available

				// Returns list of all fingers that are currently touching the screen
				foreach (Touch touch in Input.touches)
				{
					// Check each finger individually
					if (touch.fingerId == m_MasterFinger)
					{
						// Check if finger is touching the screen...
						// Stationary or Moved touch: 
						// 손가락이 잠시 멈춰도 Ended 입력이 전까지는 touch.phase는 Stationary가 됨.
						if (touch.phase == TouchPhase.Stationary
							|| touch.phase == TouchPhase.Moved)
						{
                            Vector2 pos = touch.position;
							pos.y = Screen.height - pos.y;
							
							if (_rect.Contains (pos))
							{									
								return true;
							}
						}	// if (touch.phase == TouchPhase.
					}	// if (touch.fingerId == m_MasterFinger )
				}	// foreach (Touch touch in Input.touches) 

				// 검출에 실패했으면 리턴 false
				return false;
			}   // if (m_MasterFinger != -1)            
		}   // if (MouseFinger.m_IsMultiTouch)
		else
		{
			if (Input.GetButton("Fire1"))
			{
                Vector2 pos = Input.mousePosition;
				pos.y = Screen.height - pos.y;
				
				if (_rect.Contains (pos))								
					return true;
			}
		}
		
		return false;
	}
	
    public static Vector2 GetTouchPosRatio()
    {
        if (MouseFinger.m_IsMultiTouch)
        {
            // When multi-touch available
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Stationary
                    || touch.phase == TouchPhase.Moved)
                {
                    Vector2 v = touch.position;
                    v.y = Screen.height - v.y;

                    v.x = v.x / (float)Screen.width;
                    v.y = v.y / (float)Screen.height;

                    return v;
                }
            }
        }
        else
        {
            // We access to "Fire1" only for mouse input.
            // Do not use events which are 
            // reserved for multi-touch input devices.
            if (Input.GetButton("Fire1"))
            {
                Vector2 v = Input.mousePosition;
                v.y = Screen.height - v.y;

                v.x = v.x / (float)Screen.width;
                v.y = v.y / (float)Screen.height;

                return v;
            }
        }   // if (MouseFinger.m_IsMultiTouch)

        return new Vector2(0.5f, 0.5f);
	}
	
	// 화면 끌기
	// 주의 하기 :[Fire1]키를 누르고 있을 때
	//		   :[Fire1]키가 떨어졌을 때 한번만 호출 된다.
	// 주의 사항 : 최소 값 + 오차
    public static float UpdateToucheSlide()
    {
        // nothing touched
        if (m_SlideID == -1)
        {
            foreach (Touch touch in Input.touches)
            {
                // down
                if (touch.phase == TouchPhase.Began)
                {
                    m_SlideID = touch.fingerId;
                }
            }
            return 0;
        }


        bool isStillTouched = false;
        foreach (Touch touch in Input.touches)
        {
            if (touch.fingerId == m_SlideID)
            {
                isStillTouched = true;

                // up touch end
                if (touch.phase == TouchPhase.Ended
                    ||touch.phase == TouchPhase.Canceled)
                {
                    m_SlideID = -1;
                }
            }
        }
        if (isStillTouched == false)
        {
            // touched finger is gone
            m_SlideID = -1;
        }
        return 0;
    }

    public static float getSlideValue()
    {
        if (m_SlideID != -1)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.fingerId == m_SlideID)
                    SlideValue = touch.deltaPosition.y;
            }
            return (-SlideValue);
        }
        SlideValue = 0;
        return (-SlideValue);
    }


    static void GUIDrawDebug()
    {
    }
}
