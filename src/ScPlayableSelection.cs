/*
 * Picks the scene component for the current level type on Awake, ScPlayHelp for both game types or
 * ScPlayEditor2, then removes itself.
 */
using System;
using UnityEngine;

public class ScPlayableSelection : MonoBehaviour
{
	public void Awake()
	{
		switch (ScInfoMgr.m_LevelType)
		{
		case ScInfoMgr.LevelType.Game:
			base.gameObject.AddComponent<ScPlayHelp>();
			break;
		case ScInfoMgr.LevelType.Editor:
			base.gameObject.AddComponent<ScPlayEditor2>();
			break;		
		case ScInfoMgr.LevelType.GameNoHelp:
			base.gameObject.AddComponent<ScPlayHelp>();
			break;		
		}
		UnityEngine.Object.Destroy(this);
	}
}
