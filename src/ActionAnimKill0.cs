/*
 * Plays a sound and a six-frame animation at a given position and zoom, passing timing and drawing
 * to an inner ActionAnim.
 */
using System.Collections.Generic;

using UnityEngine;

public class ActionAnimKill0 : ActionCardBase
{
	public ActionAnim m_Anim;
	public static float HowLong = 0.2f;
	
	private static List<Texture2D> m_LTex;
	public ActionAnimKill0( Vector2 _Pos, Vector2 _Zoom)
	{
		// Eight time slots for six frames: frames are 0.025 s each, and the last frame stays on
		// screen for the final 0.075 s.
		float HowLongPerImage = HowLong / 8f;
		
		m_Anim = new ActionAnim(_Pos, _Zoom, HowLong, HowLongPerImage);
		
		// The frames are loaded once into a static list that every instance shares.
		if (m_LTex == null)
		{
			m_LTex = ActionAnim.LoadImages( 6, "Anims/disparitionZERO/zeroDispa");
		}
		m_Anim.SetAnimImages(m_LTex);
		
	}
	
	public override void StartAction()
	{
		GOMusicMgr.PlayClip2D("Sons/SndEff_A_Kill0", 1f);
		m_Anim.StartAction();
	}

	public override bool DoAction()
	{
		return m_Anim.DoAction();
	}
	
	public override bool OnGUI()
	{
		return m_Anim.OnGUI();
	}
}
