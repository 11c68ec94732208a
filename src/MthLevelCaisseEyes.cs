/*
 * Runs a timer that periodically plays an eye animation on a random card: StartEyes arms the
 * timer, FixedUpdate calls RepeatEyes once it has passed, and RepeatEyes picks a card and re-arms
 * the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class MthLevelCaisseEyes
{
	private static float m_StartTime;
	private static float m_NextTime;
	
	/// <summary>
	/// A single shared action, reconfigured and attached to each card it animates.
	/// </summary>
	private static ActionCaisseEyes m_ACE = new ActionCaisseEyes();
	
	public static void StartEyes()
	{
		// First trigger comes 18 or 19 s later, since the int Random.Range excludes 5.
		m_NextTime = Time.time + 15f + Random.Range(3, 5);
	}
	
	public static void RepeatEyes()
	{
		List<MthCardBase> AllX = MthLevelFunc.FindAllX();
		
		if(AllX.Count > 0 )
		{
			// Picks a random unknown card. Only Pokemon-type string cards animate, but the timer
			// resets either way.
			int rnd = Random.Range(0, AllX.Count);
			
			MthCardEltStr cardString = AllX[rnd] as MthCardEltStr;
			if (cardString != null && cardString.m_Pto.m_CardType == MthCardPto.CardType.Pokemon)
			{
				m_ACE.m_IsCardNegative = cardString.m_StrValue == "-x";
				m_ACE.ComputeNameTex();
				m_ACE.m_LaCaisse = AllX[rnd];
				
				m_ACE.StartAction();
				
				cardString.m_ActionDraw = m_ACE;
			}
			// Next trigger comes 13 to 16 s later. With no cards the timer is not re-armed, so
			// RepeatEyes runs again on the next FixedUpdate.
			m_NextTime = Time.time+5f + Random.Range(8, 12);
		}
	}
	
	public static void FixedUpdate()
	{
		if (Time.time - m_NextTime > 0)
		{
			RepeatEyes();
		}
	}
	
}
