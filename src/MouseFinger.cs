using UnityEngine;

public class MouseFinger
{
    /// <summary>
    /// Selects the input source for every test. When true, Input.touches is read; when false, the
    /// "Fire1" button is read together with Input.mousePosition.
    /// </summary>
    public static bool m_IsMultiTouch = false;

  	// Return true if the given sprite has a touch hit on this frame
    public static bool TestButtonDown(GameObject _btnGao)
    {
        // A null or inactive object never reports a hit.
        return _btnGao != null
            && _btnGao.activeSelf
            && TestButtonDown(_btnGao.guiTexture);
    }

    public static bool TestButtonUp(GameObject _btnGao)
    {
        return _btnGao != null
            && _btnGao.activeSelf
            && TestButtonUp(_btnGao.guiTexture);
    }

    public static bool TestButtonDown(GUIElement _gt)
    {
        if (m_IsMultiTouch)
        {
            // When multi-touch available
            foreach (Touch touch in Input.touches)
            {
                // Only the first touch that began this frame is hit-tested. Its result is returned
                // even when a later new touch lies on the element.
                if (touch.phase == TouchPhase.Began)
                    return HitTest(_gt, touch.position);
            }
        }
        else
        {
            // We access to "Fire1" only for mouse input.
            // Do not use events which are 
            // reserved for multi-touch input devices.
            if (Input.GetButtonDown("Fire1"))
                return HitTest(_gt, Input.mousePosition);
        }

        return false;
    }

    public static bool TestButtonUp(GUIElement _gt)
    {
        if (m_IsMultiTouch)
        {
            // When multi-touch available
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Ended)
                    return HitTest(_gt, touch.position);
            }
        }
        else
        {
            // We access to "Fire1" only for mouse input.
            // Do not use events which are 
            // reserved for multi-touch input devices.
            if (Input.GetButtonUp("Fire1"))
                return HitTest(_gt, Input.mousePosition);
        }

        return false;
    }

    static bool HitTest(GUIElement _gt, Vector2 pos)
    {
        // Screen coordinates are passed without flipping y, because GUIElement.HitTest takes
        // screen positions with the origin at the bottom left.
        return _gt.HitTest(new Vector3(pos.x, pos.y, 0));
    }

    public static bool TestButtonDown(Rect _Where)
    {
        if (m_IsMultiTouch)
        {
            // When multi-touch available
            foreach (Touch touch in Input.touches)
            {
                Vector2 pos = touch.position;

                // Unlike the GUIElement version, every touch that began this frame is tested, and
                // any one inside the rect is enough.
                if (touch.phase == TouchPhase.Began)
                {
                    // Touch positions have their origin at the bottom left, but Rect uses GUI
                    // space with the origin at the top left, so y is flipped. For example, with a
                    // screen height of 800, a touch at y 100 becomes 700.
                    pos.y = Screen.height - pos.y;
                    if (_Where.Contains(pos))
                        return true;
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

                return _Where.Contains(pos);
            }
        }

        return false;
    }

    public static bool TestButtonUp(Rect _Where)
    {
        if (m_IsMultiTouch)
        {
            // When multi-touch available
            foreach (Touch touch in Input.touches)
            {
                Vector2 pos = touch.position;
                if (touch.phase == TouchPhase.Ended)
                {
                    pos.y = Screen.height - pos.y;
                    if (_Where.Contains(pos))
                        return true;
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
                return _Where.Contains(pos);
            }
        }
        return false;
    }

    // Return true if the given sprite has a single/multi finger touch 
    //  hit on this frame
    // !이 함수는 _Where 안에 손가락이나 마우스가 존재하면 항상 참을 반환함.
    public static bool TestButton(Rect _Where)
    {
        if (m_IsMultiTouch)
        {
            // When multi-touch available
            foreach (Touch touch in Input.touches)
            {
                Vector2 pos = touch.position;
                // Every phase except Canceled counts, so touches that begin or end this frame also
                // hold the button.
                if (touch.phase != TouchPhase.Canceled)
                {
                    pos.y = Screen.height - pos.y;
                    if (_Where.Contains(pos))
                        return true;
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
                Vector2 pos = Input.mousePosition;
                pos.y = Screen.height - pos.y;
                return _Where.Contains(pos);
            }
        }
        return false;
    }
}
