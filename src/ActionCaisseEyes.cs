/*
 * Plays a 14-frame eye animation over a crate card, loading each frame from Resources by a
 * zero-padded name. StartAction shows frame 0. Each OnGUI call compares the elapsed time with an
 * accumulated delay, picks the next frame through ComputeNextStep (which can randomly jump back or
 * ahead), and returns false after the last frame. DoAction always returns true, so only OnGUI
 * drives the timing and the end. Nothing is drawn unless m_LaCaisse is set.
 */
using UnityEngine;

public class ActionCaisseEyes : ActionBase
{
	
	private string[] m_NameTex = new string[14];
	private float[] m_Delay = new float[14];
	
	
	enum State
	{
		Waiting = 0,
		SeeEyes=1
	}
	
	public ActionCaisseEyes()
	{
		ComputeNameTex();
		m_Delay[0] = 0.2f;
		m_Delay[1] = 0.1f;
		m_Delay[2] = 0.1f;
		m_Delay[3] = 0.1f;
		m_Delay[4] = 0.7f;
		m_Delay[5] = 0.7f;
		m_Delay[6] = 1.0f;
		m_Delay[7] = 0.1f;
		m_Delay[8] = 0.3f;
		m_Delay[9] = 0.2f;
		m_Delay[10] = 1.0f;
		m_Delay[11] = 0.05f;
		m_Delay[12] = 0.1f;
		m_Delay[13] = 0.1f;
		
	}
	
	public MthCardBase m_LaCaisse;
	public bool m_IsCardNegative;
	
	float m_StartTime;
	int m_Step = -1;
	float m_DelayBeforeNext;
	
	
	
	/// <summary>
	/// The constructor runs this while m_IsCardNegative is still false, so it must be called again
	/// after that flag is set for the names to use the Neg folder.
	/// </summary>
	public void ComputeNameTex()
	{
		for(int i=0;i<m_NameTex.Length;i++)
		{
			string temp = "Anims/animCarteCaisseYeux";
			
			if (m_IsCardNegative)
				temp +="Neg";
			
			// For example, index 0 on a negative card gives
			// "Anims/animCarteCaisseYeuxNeg/caisseEye_0001".
			m_NameTex[i] = temp+"/caisseEye_"+(i+1).ToString().PadLeft(4,'0');
		}
	}
	
	public override void StartAction()
	{
		m_StartTime = Time.time;
		m_Step =0;
		m_DelayBeforeNext = m_Delay[m_Step];
		
		m_CurrentTex = (Texture2D)(Resources.Load(m_NameTex[m_Step]));
	}
	
	public override bool DoAction()
	{
		return true;
	}
	public int ComputeNextStep()
	{
		// Frame 3 jumps to 11 with a 25% chance. Frames 4 and 6 jump to each other with a 30%
		// chance, so they can repeat; 5 jumps to 7 and 7 jumps to 10 with a 30% chance. Otherwise
		// the frame advances by one.
		switch(m_Step)
		{
		case 3:
			if (UnityEngine.Random.Range(0,100) < 25) {
				return 11;}
			break;
			
		case 4:
			if (UnityEngine.Random.Range(0,100) < 30) {
				return 6;}
			break;
			
		case 5:
			if (UnityEngine.Random.Range(0,100) < 30) {
				return 7;}
			break;
			
		case 6:
			if (UnityEngine.Random.Range(0,100) < 30) {
				return 4;}
			break;
			
		case 7:
			if (UnityEngine.Random.Range(0,100) < 30) {
				return 10;}
			break;
		}
		
		return m_Step+1;
	}
	private Texture2D m_CurrentTex;
	public override bool OnGUI()
	{
		
		// m_DelayBeforeNext adds up from the start time, so each change is measured against total
		// elapsed time and a late frame does not push back the later ones.
		if(Time.time-m_StartTime > m_DelayBeforeNext)
		{
			m_Step= ComputeNextStep();
			
			
			
			// Step 13 leads to 14, which equals the array length and ends the animation.
			if(m_Step == m_Delay.Length)
			{
				m_Step = -1;
				return false;
			}
			
			m_DelayBeforeNext += m_Delay[m_Step];
			
			
			
			m_CurrentTex = (Texture2D)(Resources.Load(m_NameTex[m_Step]));
			
			
		}
		
		if(m_Step >=0 && m_CurrentTex != null && m_LaCaisse != null)
		{
			Rect rTemp = GUIUtil.AdaptToScreenR(m_LaCaisse.m_WG2);
			GUI.DrawTexture(rTemp, m_CurrentTex);
		}
		return true;
	}

	public override void EndAction ()
	{
		m_Step = -1;
	}
}
