/*
 * Scrolls a chapter menu horizontally with momentum. The static position m_T and the velocity m_vx
 * are shared by drag input, the scroll buttons and the per-step physics. UpdateMouse sets m_T from
 * the finger offset while pressed and takes m_vx from SliderUtil samples. RecomputeOffsetAndSpeed
 * then moves m_T by m_vx, damps the velocity and pulls m_T back from overscroll. Subclasses
 * override ConvertXToT and call both methods from their own update loops.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScMenuChapBase : ScBase
{
	public static readonly int NB_ISLANDS = 10;

	/// <summary>
	/// Press time and horizontal travel below which a release counts as a click rather than a drag.
	/// </summary>
	public static float m_TimeMaxClic  = 0.2f;
	public static float m_DistMaxClic  = 80f;

	public float m_TimeButtonDown = 0f;
	public float m_TButtonDown    = 0f;
	
	/// <summary>
	/// Overscroll lets it range from -0.05 to 1.05, and being static it is shared by every
	/// instance.
	/// </summary>
	public static float m_T  = 0; // Chapter position in [0, 1]
	public static  float m_v = 0.02f;

	/// <summary>
	/// Friction applied to m_vx on each RecomputeOffsetAndSpeed call: after 1000 calls the velocity
	/// is about 0.37 of its start value (0.999^1000).
	/// </summary>
	public float m_decreaseVx = 0.999f;
	public bool m_ButtonIsDown = false;
	public double m_vx = 0;

	/// <summary>
	/// Keyed by the selected level design loader key. A key with no entry reads as island 0, and
	/// writes pass through MathUtil.Within with bounds 0 and NB_ISLANDS-1.
	/// </summary>
	private static Dictionary<string, int> m_CurrentIslePerLevelDesign = new Dictionary<string, int>();

	public static int GetCurrentIsleCurrentLevelDesign()
	{
		int ID = 0;
		if (m_CurrentIslePerLevelDesign.ContainsKey(PrefMgr.GetSelectedLevelDesignLoaderKey()))
		{
			ID = m_CurrentIslePerLevelDesign[PrefMgr.GetSelectedLevelDesignLoaderKey()];
		}
		return ID;
	}

	public static void SetCurrentIsleCurrentLevelDesign(int _NewCurrentIsle)
	{
		m_CurrentIslePerLevelDesign[PrefMgr.GetSelectedLevelDesignLoaderKey()] = MathUtil.Within(_NewCurrentIsle, 0, NB_ISLANDS-1);
	}

	/// <summary>
	/// Moves m_T by one step of m_vx, clamps it to [-0.05, 1.05], then damps and corrects the
	/// velocity. ScMenuChapPractice calls it once per FixedUpdate.
	/// </summary>
	protected void RecomputeOffsetAndSpeed()
	{
		float previousT = m_T;
		m_T += (float)m_vx;

		if (m_T < -0.05f)
			m_T = -0.05f;

		if (m_T > 1.05f)
			m_T = 1.05f;
		
		m_vx *= m_decreaseVx;

		// Below zero the velocity is replaced with a small positive push, so a left overscroll
		// always drifts back toward 0, and it stops once 0 is reached.
		if (m_T < 0)
			m_vx = 0.001f;
		else if (previousT < 0)
			m_vx = 0;

		// Past 1.02 the velocity loses 0.001 per call. For example, at 1.04 with zero speed, m_vx
		// becomes -0.001 and m_T starts falling on the next call.
		if (m_T > 1.02f)
			m_vx -= 0.001f;
	}

	// ************
	// ***** MOUSE
	public UnityEngine.Vector3 m_LastPosition    = new UnityEngine.Vector3(-1,-1,-1);
	public UnityEngine.Vector3 m_PosButtonDown   = new UnityEngine.Vector3(-1,-1,-1);

	public static bool IsFeaturedShowButtonScrolling()
	{
		return false;
	}
	
	public Button m_BTScrollRight;
	public Button m_BTScrollLeft;
	
	public Texture2D m_TxtScrollLeftUp;
	public Texture2D m_TxtScrollLeftDown;
	public Texture2D m_TxtScrollRightUp;
	public Texture2D m_TxtScrollRightDown;

	/// <summary>
	/// Builds the left and right scroll buttons, shifted horizontally by their texture width, and
	/// registers them with the ButtonMgr singleton. Holding a button sets m_vx to minus or plus
	/// _speed.
	/// </summary>
	public void InitScrollButton(Vector2 _posBt1, Vector2 _posBt2, float _speed)
	{
		// Buttons Scrolling
		m_TxtScrollLeftUp		= (Texture2D)Resources.Load("Images/IntroDB2/precedent");
		m_TxtScrollLeftDown		= (Texture2D)Resources.Load("Images/IntroDB2/precedent");
		m_TxtScrollRightUp		= (Texture2D)Resources.Load("Images/IntroDB2/suivant");
		m_TxtScrollRightDown	= (Texture2D)Resources.Load("Images/IntroDB2/suivant");
		
		m_BTScrollRight = new Button("ScrollRight", _posBt1, new UnityEngine.Vector2(m_TxtScrollRightUp.width, m_TxtScrollRightUp.height), m_TxtScrollRightUp, null, m_TxtScrollRightDown);
		m_BTScrollRight.m_BtPixelInset.x += m_TxtScrollRightUp.width;
		m_BTScrollLeft = new Button("ScrollLeft", _posBt2, new UnityEngine.Vector2(m_TxtScrollLeftUp.width, m_TxtScrollLeftUp.height), m_TxtScrollLeftUp, null, m_TxtScrollLeftDown);
		m_BTScrollLeft.m_BtPixelInset.x -= m_TxtScrollLeftUp.width;
		
		m_BTScrollLeft.m_ReleaseTime = 0.0f;
		m_BTScrollRight.m_ReleaseTime = 0.0f;
			
		m_BTScrollLeft.Input += delegate() {
			m_vx = -_speed;
			// While held, the scale pulses between 0.75 and 1.25 with Time.time; release or
			// leaving the button resets it to 1.
			m_BTScrollLeft.m_Scale.x = m_BTScrollLeft.m_Scale.y = 1+Mathf.Sin(Time.time*10)*0.25f;
		};
		m_BTScrollLeft.InputUp += delegate() {
			m_BTScrollLeft.m_Scale.x = m_BTScrollLeft.m_Scale.y = 1;
			};
		m_BTScrollLeft.OnInputExit += delegate() {
			m_BTScrollLeft.m_Scale.x = m_BTScrollLeft.m_Scale.y = 1;
		};
			
		m_BTScrollRight.Input += delegate() {
			m_vx = _speed;
			m_BTScrollRight.m_Scale.x = m_BTScrollRight.m_Scale.y = 1+Mathf.Sin(Time.time*10)*0.25f;
			};
		m_BTScrollRight.InputUp += delegate() {
			m_BTScrollRight.m_Scale.x = m_BTScrollRight.m_Scale.y = 1;
		};
		m_BTScrollRight.OnInputExit += delegate() {
			m_BTScrollRight.m_Scale.x = m_BTScrollRight.m_Scale.y = 1;
		};

		ButtonMgr.getSingleton().AddBouton(m_BTScrollLeft);
		ButtonMgr.getSingleton().AddBouton(m_BTScrollRight);
	}
	
	public SliderUtil m_SliderUtil = new SliderUtil();

	/// <summary>
	/// Maps a pixel offset to a position offset relative to one screen width: on a 1024-pixel
	/// screen, a 256-pixel drag moves the position by 0.25.
	/// </summary>
	public virtual float ConvertXToT(float _X, float _CurrentT)
	{
		return _CurrentT + _X/(float)Screen.width;
	}

	/// <summary>
	/// On press, records the press position, time and m_T as the drag origin. While held, m_T is
	/// recomputed from that origin rather than by adding per-frame deltas, so it depends only on
	/// the total finger offset.
	/// </summary>
	protected virtual void UpdateMouse()
	{
		if (MouseFingerAdv.InputButtonDown())
		{
			m_PosButtonDown = m_LastPosition = MouseFingerAdv.InputPos();

			m_TimeButtonDown = Time.time;
			
			m_TButtonDown = m_T;
			
			m_SliderUtil.SetStartingSlidePos(m_T);
		}

		m_ButtonIsDown = false;
		if (!ScMenuChapBase.IsFeaturedShowButtonScrolling() && MouseFingerAdv.InputButton())
		{
			if (m_LastPosition.x != -1)
			{
				m_LastPosition = MouseFingerAdv.InputPos();
				
				m_T = ConvertXToT(m_PosButtonDown.x - m_LastPosition.x, m_TButtonDown);
				
				m_ButtonIsDown = true;
				
				m_SliderUtil.AddSlidePos(m_T);
				
				// Velocity taken from the sampled positions keeps the menu gliding after release,
				// decayed by RecomputeOffsetAndSpeed.
				m_vx = m_SliderUtil.ComputeSpeed();
			}
		}
	}
}
