/*
 * Shows text on the MthDecorAvatar singleton for a timed period. When _WaitForTextEnd is true, the
 * text is set with an infinite duration; this action keeps running until m_ShowTime seconds have
 * passed and then hides the text itself. Otherwise the decor gets the show time directly, and the
 * action ends on its first DoAction without hiding anything, leaving the text to expire on its
 * own.
 */
using UnityEngine;
using System;

public class ActionAvatarSpeak : ActionBase
{
	bool m_DoAction = true;
	bool m_WaitForTextEnd = true;
	string m_Text = String.Empty;
	float m_ShowTime = 1;

	float m_StartTime = 0;
	float m_DecalX = 0;
	float m_DecalY = 0;
	int m_FontSize = 3;

	bool m_ShowAvatar = true;

	float m_BorderSize = 5;

	public ActionAvatarSpeak( string _text, float _timeShow, float _DecalX =0, float _DecalY = 0, int _fontSize = 3, bool _WaitForTextEnd = true, float _borderSize = 5.0f, bool _showAvatar = true)
	{
		m_ShowTime = _timeShow;
		m_Text = _text;
		m_WaitForTextEnd = _WaitForTextEnd;
		m_DecalX = _DecalX;
		m_DecalY = _DecalY;
		m_FontSize = _fontSize;
		m_BorderSize = _borderSize;
		m_ShowAvatar = _showAvatar;
		if( m_WaitForTextEnd)
		{
			m_DoAction = true;
		}
		else
		{
			m_DoAction = false;
		}
	}

	public override void StartAction ()
	{
		MthDecorAvatar.GetInstance().m_ShowAvatar = m_ShowAvatar;

		if( m_WaitForTextEnd)
		{
			MthDecorAvatar.GetInstance().SetText(m_Text,float.PositiveInfinity,m_DecalX,m_DecalY,m_FontSize,true,m_BorderSize);
		}
		else
		{
			MthDecorAvatar.GetInstance().SetText(m_Text,m_ShowTime,m_DecalX,m_DecalY,m_FontSize,true,m_BorderSize);
		}
		m_StartTime = Time.time;
	}


	public override bool DoAction ()
	{
		if( !m_DoAction )
		{
			EndAction();
			return false;
		}

		// Passing the time limit only clears the flag. The action returns true once more, then
		// ends and hides the text on the following call.
		if(Time.time-m_StartTime > m_ShowTime)
		{
			m_DoAction = false;
		}

		return true;
	}

	public override void EndAction()
	{
		if(m_WaitForTextEnd)
		{
			MthDecorAvatar.GetInstance().HideText();
		}
	}
}
