/*
 * Shows a texture in two timed stages and draws a translated, rotated text label over it.
 * StartAction must run before OnGUI, since it builds the action list that OnGUI drives and whose
 * result OnGUI returns.
 */
using UnityEngine;

public class MthTutoFadeScreen : MthTutoBase
{
	public override void StartAction()
	{
		base.StartAction();
		this.PrepareAction();
		this.m_ActionParallel.StartAction();
	}

	public void PrepareAction()
	{
		this.m_ActionParallel = new ActionParallel();
		ActionSerie actionSerie = new ActionSerie();
		// The first display lasts 2.5 seconds; the second, added after it in the same series, runs
		// only when the first has ended.
		ActionShowTexture actionShowTexture = new ActionShowTexture(Vector2.zero, Vector2.one, 0f, 1f, this.m_Tex, 2.5f, false);
		actionSerie.AddAction(actionShowTexture);
		actionShowTexture = new ActionShowTexture(Vector2.zero, Vector2.one, this.m_Tex, 100.5f);
		actionSerie.AddAction(actionShowTexture);
		this.m_ActionParallel.AddAction(actionSerie);
	}

	public override bool OnGUI()
	{
		bool result = this.m_ActionParallel.OnGUI();
		Rect mTextArea = new Rect(this.m_TextePos.x, this.m_TextePos.y, 500f, 500f);
		Vector2 pivotPoint = GUIUtil.AdaptToScreen(this.m_TextePos);
		mTextArea = GUIUtil.AdaptToScreenR(mTextArea);
		// RotateAroundPivot takes degrees, so m_TexteAlpha is a rotation angle about the text's
		// top-left corner.
		GUIUtility.RotateAroundPivot(this.m_TexteAlpha, pivotPoint);
		GUISkin skin = GUI.skin;
		GUI.skin.font = FontMgr.GetFontTuto(3).font;
		GUI.Label(mTextArea, TextMgr.Get(this.m_Texte));
		// Rotating back by the same angle undoes the rotation for GUI drawn after this label.
		GUIUtility.RotateAroundPivot(-this.m_TexteAlpha, pivotPoint);
		GUI.skin = skin;
		return result;
	}

	public override void EndAction()
	{
		base.EndAction();
		// The texture reference is dropped when the step ends.
		this.m_Tex = null;
	}

	public Texture2D m_Tex;

	public string m_Texte;

	public Vector2 m_TextePos;

	public float m_TexteAlpha;
}
