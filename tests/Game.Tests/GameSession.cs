using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One game per test run, started as the player starts it: the engine and the game keep static state, so
// tests go on from the scene the last one left, as a user would.
public static class GameSession
{
	static bool m_Started = false;
	public static List<string> m_Exceptions = new List<string>();

	public static void Boot([CallerFilePath] string _ThisFile = "")
	{
		if (m_Started) return;
		m_Started = true;
		EngineHost.Reset();
		EngineHost.RootPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_ThisFile), "../.."));
		EngineHost.PersistentPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		EngineHost.LogMessage += delegate(string _Condition, string _Stack, LogType _Type)
		{
			if (_Type == LogType.Exception) m_Exceptions.Add(_Condition + "\n" + _Stack);
		};
		Scenes.RegisterAll();
		EngineHost.LoadFirstScene(Scenes.c_BootScene);
		Frames(60);
	}

	public static void Frames(int _N)
	{
		for (int i = 0; i < _N; i++) EngineHost.Frame();
	}

	// Top-left screen coordinates, as the player's click command.
	public static void Click(float _X, float _Y)
	{
		EngineHost.SetMouse(_X, Screen.height - _Y, true);
		EngineHost.Frame();
		EngineHost.SetMouse(_X, Screen.height - _Y, false);
		EngineHost.Frame();
	}

	public static DrawRecord Drawn(string _KindAndText)
	{
		foreach (DrawRecord d in EngineHost.LastFrameDraws)
			if (d.Kind + " " + (d.Text ?? d.Texture) == _KindAndText) return d;
		throw new Xunit.Sdk.XunitException("not drawn: " + _KindAndText + " in " + Application.loadedLevelName + "; " + string.Join(" | ", EngineHost.LastFrameDraws.ConvertAll(d => d.Kind + " " + (d.Text ?? d.Texture))) + string.Join("\n", m_Exceptions));
	}
}
