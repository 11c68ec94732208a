using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game started once in this process, as the player starts it (the engine and the game keep static
// state), for the tests that call the game's classes directly. Tests of whole jobs run the player
// itself (PlayerRun).
public static class GameSession
{
	static bool m_Started = false;

	public static void Boot([CallerFilePath] string _ThisFile = "")
	{
		if (m_Started) return;
		m_Started = true;
		EngineHost.Reset();
		EngineHost.RootPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_ThisFile), "../.."));
		EngineHost.PersistentPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Scenes.RegisterAll();
		EngineHost.LoadFirstScene(Scenes.c_BootScene);
		for (int i = 0; i < 60; i++) EngineHost.Frame();
	}
}
