/*
 * Shows a tutorial speech bubble holding a message, placed above the first "x" or "-x" string card
 * in the equation line and tilted by 12 degrees. The bubble stays until its optional duration runs
 * out or the player presses inside the cancel rectangle. OnGUI draws the bubble every frame and
 * checks the same press, so either DoAction or OnGUI can end it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionBulleTuto : ActionBase
{
	public bool m_DoAction;
	public Rect m_RctCancel;

	public Texture2D m_Bulle = (Texture2D)Resources.Load("Images/Tutorial/tuto1");
	public Rect m_RctBulle = new Rect(0,0,0,0);

	public ActionDelegate m_CustomAct = new ActionDelegate();
	public string m_Message = string.Empty;
	float m_Duration = -1;
	float m_StartTime;

	public ActionBulleTuto( string _message, float _duration = -1)
	{
		m_Message = _message;
		m_Duration = _duration;

		// The cancel area is the full screen rectangle scaled by 0.7 through ZoomRect.
		m_RctCancel = new Rect(0, 0, Screen.width, Screen.height);
		m_RctCancel = GeometryUtil.ZoomRect(m_RctCancel, 0.7f);
	}

	public override void StartAction()
	{
		m_DoAction = true;
		
		List<MthCardBase> lCards = MthLevelInst.m_Instance.GetEqtLine().GetEqCard();
		MthCardBase TheX = null;
		for(int i =0;i<lCards.Count;i++)
		{
			if( lCards[i] is MthCardEltStr )
			{
				if( ((MthCardEltStr)lCards[i]).m_StrValue == "x" || ((MthCardEltStr)lCards[i]).m_StrValue == "-x")
				{
					TheX = lCards[i];
					break;
				}
			}
		}
		// If no x card is found, m_RctBulle keeps its all-zero size.
		if(TheX != null)
		{
			// The bubble is centred horizontally on the card, with its bottom edge at the card's
			// top. For a texture 200 wide and 150 high over a card at (400,300), the rectangle
			// starts at (300,150).
			m_RctBulle.x = TheX.m_WG2.x-m_Bulle.width/2f;
			m_RctBulle.y = TheX.m_WG2.y-m_Bulle.height;
			m_RctBulle.width = m_Bulle.width;
			m_RctBulle.height = m_Bulle.height;
		}
		

		m_StartTime = Time.time;
		
	}

	public override bool DoAction()
	{
		if(!m_DoAction)
		{
			EndAction();
			return false;
		}

		// A duration of -1 means no time limit; any other value ends the action once that many
		// seconds have passed.
		if(m_Duration != -1 && Time.time-m_StartTime >= m_Duration)
		{
			m_DoAction = false;
		}
		if(MouseFingerAdv.InputButtonDown(m_RctCancel))
		{
			m_DoAction = false;
		}
		return true;
	}

	public override void EndAction()
	{
	}
	public override bool OnGUI()
	{
		if(MouseFingerAdv.InputButtonDown(m_RctCancel))
		{
			m_DoAction = false;
		}
		if(!m_DoAction)
		{
			EndAction();
			return false;
		}
		GUISkin skin = GUI.skin;

		GUI.skin.font = FontMgr.GetFont(FontMgr.Type.Tuto, 3).font;

		GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_RctBulle), m_Bulle);
		// The text area is the bubble with its bottom 5% removed, then scaled by 0.82, which keeps
		// the label inside the drawn bubble.
		Rect RRotate = new Rect(m_RctBulle.x, m_RctBulle.y, m_RctBulle.width, m_RctBulle.height*0.95f);
		Rect R1 = GeometryUtil.ZoomRect(RRotate, 0.82f);
		Color c = GUI.color;

		GUI.color = Color.white;
		

		R1 = GUIUtil.AdaptToScreenR(R1);
		TextAnchor ancEsave = GUI.skin.label.alignment;

		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		// The label is rotated by -12 degrees about its centre, and the rotation is undone right
		// after, so later GUI drawing is not tilted.
		GUIUtility.RotateAroundPivot(-12, R1.center);
		GUI.Label(R1, m_Message);
		
		GUIUtility.RotateAroundPivot(12, R1.center);
		
		GUI.color = c;
		GUI.skin.label.alignment = ancEsave;
		GUI.skin = skin;
		return true;
	}
}
