// The scene and prefab stand-ins of the game-server sync (web build), built like those of Scenes.cs: the
// boot scene's second BootLoader brings, once and kept across scenes, the object "FlashBinding" that the
// hosting page's keys reach through FlashToUnity.notify (FlashBinding), and the GameServerController they
// set up. ScInit, in the boot scene, calls back into both.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterServer()
	{
		EngineHost.RegisterPrefab("Prefab/GameServerPref", BuildGameServerPref);
	}

	static void BuildGameServerPref(GameObject _Go)
	{
		GameObject binding = new GameObject("FlashBinding");
		binding.transform.parent = _Go.transform;
		binding.AddComponent<FlashBinding>();
		binding.AddComponent<GameServerController>();
	}

	static void AddGameServerLoader()
	{
		BootLoader loader = new GameObject("BootLoader").AddComponent<BootLoader>();
		loader.prefab = Resources.Load("Prefab/GameServerPref");
		loader.key = "GameServerPref";
	}
}
