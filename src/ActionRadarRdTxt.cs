/*
 * Card action with a radar texture field that does nothing on any call and never ends by itself.
 */
using UnityEngine;

// Action Radar RdTxt
public class ActionRadarRdTxt : ActionCardBase
{
	public Texture2D m_TexRadar = null;

	public ActionRadarRdTxt()
		: base()
	{}

	override public void StartAction() 
	{}


	override public bool DoAction()
	{
		return true;
	}

	override public bool OnGUI()
	{
		return true;
	}

	override public void EndAction()
	{}
}
