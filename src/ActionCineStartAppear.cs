/*
 * Starts the cinema-screen intro on the scene's decor. Only in the Dream game mode, it also hides
 * or shows the avatar according to the constructor flag. DoAction returns false at once.
 */
using UnityEngine;

public class ActionCineStartAppear : ActionBase {

	bool m_HideAvatar = true;
	public ActionCineStartAppear (bool _HideAvatar = true)
	{
		m_HideAvatar = _HideAvatar;
	}
	public override void StartAction ()
	{

		ScPlayBase.m_CurrentScene.m_MthDecor.InitCine(true);

		if(PrefMgr.m_Game == PrefMgr.Game.Dream)
		{
			((ScPlayHelp)ScPlayBase.m_CurrentScene).m_MthDecorAvatar.m_ShowAvatar = !m_HideAvatar;
		}
	}

	public override bool DoAction ()
	{
		return false;
	}

}
