/*
 * Shows a modal confirm/cancel popup with a message and the player's avatar, and runs an optional
 * callback for the choice made. StartAction blocks input, lays the popup out in the iPad reference
 * space and registers two buttons with ButtonMgr; each button's InputDown handler only records the
 * choice in m_Result. DoAction reads m_Result, calls the matching callback and clears m_DoAction.
 * The next DoAction or OnGUI call then runs EndAction and returns false, which removes the buttons
 * and unblocks input.
 */
using UnityEngine;

public class ActionPopup : ActionBase
{
	public delegate void DelFunc();

	public bool m_DoAction;

	public Rect m_PopupRect = new Rect(0f, 0f, 0f, 0f);

	public Rect m_MessageRect = new Rect(0f, 0f, 0f, 0f);

	public Rect m_AvatarRect = new Rect(0f, 0f, 0f, 0f);

	public Button m_BtValidation;

	public Button m_BtCancel;

	public int m_Result;

	public bool RecomputeStringSize;

	public Texture2D m_AvatarTxt = PlPlayerMgr.GetCurrentAvatarIntroTex();

	public string m_Message = string.Empty;

	public Texture2D m_TxtValidation = Resources.Load("Images/Fx/Tick64") as Texture2D;

	public Texture2D m_TxtCancel = Resources.Load("Images/Fx/Cross64") as Texture2D;

	public event ActionPopup.DelFunc m_FuncValide;

	public event ActionPopup.DelFunc m_FuncCancel;

	public ActionPopup(string _message, ActionPopup.DelFunc _funcValide = null, ActionPopup.DelFunc _funcCancel = null)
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
		// The popup is half the reference width and 30% of its height, centred; with a 1024×768
		// reference this gives a 512×230.4 rect at (256, 268.8).
		this.m_PopupRect.width = GUIUtil.IpadScreen.x * 50f / 100f;
		this.m_PopupRect.height = GUIUtil.IpadScreen.y * 30f / 100f;
		this.m_PopupRect = new Rect(GUIUtil.IpadScreen.x / 2f - this.m_PopupRect.width / 2f, GUIUtil.IpadScreen.y / 2f - this.m_PopupRect.height / 2f, this.m_PopupRect.width, this.m_PopupRect.height);
		this.m_BtValidation = new Button("BTValidation" + Time.time, new Vector2(0f, 0f), new Vector2((float)this.m_TxtValidation.width, (float)this.m_TxtValidation.height), this.m_TxtValidation, null, null);
		this.m_BtCancel = new Button("BTValidation" + Time.time, new Vector2(0f, 0f), new Vector2((float)this.m_TxtCancel.width, (float)this.m_TxtCancel.height), this.m_TxtCancel, null, null);
		// The validate button sits a quarter of the popup width in from the left edge plus half
		// its own width, and a fifth of the height plus half its own height above the bottom.
		this.m_BtValidation.m_BtPixelInset.x = this.m_PopupRect.x + this.m_BtValidation.m_Size.x / 2f;
		this.m_BtValidation.m_BtPixelInset.x += this.m_PopupRect.width / 4f;
		this.m_BtValidation.m_BtPixelInset.y = this.m_PopupRect.y + this.m_PopupRect.height - this.m_BtValidation.m_Size.y / 2f;
		this.m_BtValidation.m_BtPixelInset.y -= this.m_PopupRect.height / 5f;
		// OnGUI draws the buttons itself, after the background box, so they appear over it.
		this.m_BtValidation.m_SelfDraw = false;
		// The handler only records the choice; the callback runs later, in DoAction.
		this.m_BtValidation.InputDown += delegate
		{
			this.m_Result = 1;
		};
		// Mirrors the validate button's placement from the popup's right edge.
		this.m_BtCancel.m_BtPixelInset.x = this.m_PopupRect.x + this.m_PopupRect.width - this.m_BtCancel.m_Size.x / 2f;
		this.m_BtCancel.m_BtPixelInset.x -= this.m_PopupRect.width / 4f;
		this.m_BtCancel.m_BtPixelInset.y = this.m_PopupRect.y + this.m_PopupRect.height - this.m_BtCancel.m_Size.y / 2f;
		this.m_BtCancel.m_BtPixelInset.y -= this.m_PopupRect.height / 5f;
		this.m_BtCancel.m_SelfDraw = false;
		this.m_BtCancel.InputDown += delegate
		{
			this.m_Result = -1;
		};
		ButtonMgr.getSingleton().AddBouton(this.m_BtValidation);
		ButtonMgr.getSingleton().AddBouton(this.m_BtCancel);
		this.m_DoAction = true;
		// Zero means no choice yet; 1 is validate and -1 is cancel.
		this.m_Result = 0;
		// The avatar keeps its texture's own size and is inset by a fifteenth of the popup width
		// and a fifth of its height.
		this.m_AvatarRect = new Rect(this.m_PopupRect.x + this.m_PopupRect.width / 15f, this.m_PopupRect.y + this.m_PopupRect.height / 5f, (float)this.m_AvatarTxt.width, (float)this.m_AvatarTxt.height);
	}

	public override bool DoAction()
	{
		// Once a choice has been handled, the action cleans up and returns false to report that it
		// has finished.
		if (!this.m_DoAction)
		{
			this.EndAction();
			return false;
		}
		ActionBlockInput.ForceBlockInput();
		// Each callback is optional, and clearing m_DoAction makes sure only one of them runs,
		// once.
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
		// The message layout is computed on the first OnGUI call only, and the flag caches it.
		if (!this.RecomputeStringSize)
		{
			this.RecomputeStringSize = true;
			this.m_MessageRect.width = GUIUtil.MeasureString(this.m_Message).x;
			// Converts the measured width into the same reference units as the popup rect, which
			// AdaptToScreenR later scales to the screen.
			this.m_MessageRect.width /= GUIUtil.AdaptScreenWidthFactor();
			this.m_MessageRect.height = this.m_PopupRect.height / 4f;
			this.m_MessageRect.x = this.m_PopupRect.center.x - this.m_MessageRect.width / 2f;
			this.m_MessageRect.y = this.m_PopupRect.y + this.m_PopupRect.height / 5f;
		}
		GUI.Box(this.m_PopupRect.AdaptToScreenR(), string.Empty);
		this.m_BtValidation.Draw();
		this.m_BtCancel.Draw();
		GUI.Label(this.m_MessageRect.AdaptToScreenR(), this.m_Message);
		GUI.DrawTexture(this.m_AvatarRect.AdaptToScreenR(), this.m_AvatarTxt);
		return true;
	}

	public override void EndAction()
	{
		// Unregisters both buttons and lifts the input block taken in StartAction.
		ButtonMgr.getSingleton().RemoveBt(this.m_BtValidation);
		ButtonMgr.getSingleton().RemoveBt(this.m_BtCancel);
		ActionBlockInput.ForceUnblockInput();
	}
}
