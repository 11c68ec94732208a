/*
 * Shows a modal popup on a textured background with a centred black message and two buttons, and
 * runs an optional callback for the choice made. StartAction blocks input, sizes the popup to the
 * background texture and registers the buttons with ButtonMgr; their InputDown handlers only set
 * m_Result. DoAction runs the matching callback and clears m_DoAction, and the next DoAction or
 * OnGUI call runs EndAction, which removes the buttons and unblocks input.
 */
using System;
using UnityEngine;

public class ActionPopupSolution : ActionBase
{
	public delegate void DelFunc();

	public bool m_DoAction;

	public Rect m_PopupRect = new Rect(0f, 0f, 0f, 0f);

	public Rect m_MessageRect = new Rect(0f, 0f, 0f, 0f);

	public Button m_BtValidation;

	public Button m_BtCancel;

	public int m_Result;

	public bool RecomputeStringSize;

	public string m_Message = string.Empty;

	public Texture2D m_FondPopup = Resources.Load("Images/HUD/popup") as Texture2D;

	public Rect m_rctPopup = new Rect(0f, 0f, 0f, 0f);

	public event ActionPopupSolution.DelFunc m_FuncValide;

	public event ActionPopupSolution.DelFunc m_FuncCancel;

	public ActionPopupSolution(string _message, ActionPopupSolution.DelFunc _funcValide = null, ActionPopupSolution.DelFunc _funcCancel = null)
	{
		this.m_FuncValide = _funcValide;
		this.m_FuncCancel = _funcCancel;
		this.m_Message = _message;
	}

	public override void StartAction()
	{
		ActionBlockInput.ForceUnblockInput();
		ActionBlockInput.ForceBlockInput();
		MthLevelInst.m_Instance.m_State = MthLevelInst.State.ActionRunning;
		// The popup takes the background texture's size and is centred in the reference screen.
		this.m_PopupRect.width = (float)this.m_FondPopup.width;
		this.m_PopupRect.height = (float)this.m_FondPopup.height;
		this.m_PopupRect = new Rect(GUIUtil.IpadScreen.x / 2f - this.m_PopupRect.width / 2f, GUIUtil.IpadScreen.y / 2f - this.m_PopupRect.height / 2f, this.m_PopupRect.width, this.m_PopupRect.height);
		// The validate button is a square whose side is the popup width / 3.5; for example, a
		// 350-wide popup gives a 100×100 button.
		this.m_BtValidation = new Button("BTValidation" + Time.time, new Vector2(0f, 0f), new Vector2(this.m_PopupRect.width / 3.5f, this.m_PopupRect.width / 3.5f));
		this.m_BtCancel = new Button("BTCancel" + Time.time, new Vector2(0f, 0f), new Vector2(70f, 70f));
		// The button's left edge is at the popup's horizontal centre; vertically it sits a fifth
		// of the height plus half its own height above the bottom.
		this.m_BtValidation.m_BtPixelInset.x = this.m_PopupRect.x;
		this.m_BtValidation.m_BtPixelInset.x += this.m_PopupRect.width / 2f;
		this.m_BtValidation.m_BtPixelInset.y = this.m_PopupRect.y + this.m_PopupRect.height - this.m_BtValidation.m_Size.y / 2f;
		this.m_BtValidation.m_BtPixelInset.y -= this.m_PopupRect.height / 5f;
		this.m_BtValidation.m_SelfDraw = false;
		this.m_BtValidation.InputDown += delegate
		{
			this.m_Result = 1;
		};
		// The 70×70 cancel button is offset from the popup's top-left by 1.45 and 2.2 times its
		// size, which is 101.5 and 154.
		this.m_BtCancel.m_BtPixelInset.x = this.m_PopupRect.x + this.m_BtCancel.m_Size.x * 1.45f;
		this.m_BtCancel.m_BtPixelInset.y = this.m_PopupRect.y + this.m_BtCancel.m_Size.y * 2.2f;
		this.m_BtCancel.m_SelfDraw = false;
		this.m_BtCancel.InputDown += delegate
		{
			this.m_Result = -1;
		};
		ButtonMgr.getSingleton().AddBouton(this.m_BtValidation);
		ButtonMgr.getSingleton().AddBouton(this.m_BtCancel);
		this.m_DoAction = true;
		// Zero means no choice yet.
		this.m_Result = 0;
	}

	public override bool DoAction()
	{
		if (!this.m_DoAction)
		{
			this.EndAction();
			return false;
		}
		ActionBlockInput.ForceBlockInput();
		// A positive result means validate and a negative one means cancel; clearing m_DoAction
		// means the callback fires only once.
		if (this.m_Result != 0)
		{
			if (this.m_Result > 0)
			{
				if (this.m_FuncValide != null)
				{
					this.m_FuncValide();
				}
			}
			else if (this.m_FuncCancel != null)
			{
				this.m_FuncCancel();
			}
			this.m_DoAction = false;
		}
		return true;
	}

	public override bool OnGUI()
	{
		if (!this.m_DoAction)
		{
			this.EndAction();
			return false;
		}
		GUISkin skin = GUI.skin;
		// The title font is set before the measurement below and before the label, so both use the
		// same font.
		GUI.skin.font = FontMgr.GetFont(FontMgr.Type.Title, 3).font;
		if (!this.RecomputeStringSize)
		{
			this.RecomputeStringSize = true;
			this.m_MessageRect.width = GUIUtil.MeasureString(this.m_Message).x;
			this.m_MessageRect.width /= GUIUtil.AdaptScreenWidthFactor();
			this.m_MessageRect.height = this.m_PopupRect.height / 4f;
			this.m_MessageRect.x = this.m_PopupRect.center.x - this.m_MessageRect.width / 2f;
			// The message sits at 40% of the popup height, lower than in the plain popup.
			this.m_MessageRect.y = this.m_PopupRect.y + this.m_PopupRect.height / 2.5f;
		}
		GUI.DrawTexture(this.m_PopupRect.AdaptToScreenR(), this.m_FondPopup);
		this.m_BtValidation.Draw();
		this.m_BtCancel.Draw();
		// The text is drawn in black, and the previous colour is restored so later GUI drawing is
		// unaffected.
		Color color = GUI.color;
		GUI.color = Color.black;
		GUI.Label(this.m_MessageRect.AdaptToScreenR(), this.m_Message);
		GUI.color = color;
		GUI.skin = skin;
		return true;
	}

	public override void EndAction()
	{
		// Undoes StartAction's registrations and input block.
		ButtonMgr.getSingleton().RemoveBt(this.m_BtValidation);
		ButtonMgr.getSingleton().RemoveBt(this.m_BtCancel);
		ActionBlockInput.ForceUnblockInput();
	}
}
