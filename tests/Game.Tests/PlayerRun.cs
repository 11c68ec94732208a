using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

// Runs the start (player/) as a user does, in a process of its own with a fresh data folder: the
// commands go to its standard input, its output comes back. _Prefs, when given, is the data folder's
// PlayerPrefs.txt at the start (as a work build's Options leave it, e.g. another level design); _Scene the
// scene to start (--scene) instead of the boot scene; _RootDir the folder the player takes for the repository
// root (it runs there), instead of the repository itself.
public static class PlayerRun
{
	public static string Run(string _Commands, out string _DataDir, string _Platform = null, string _Scene = null, string _Prefs = null, string _RootDir = null, [CallerFilePath] string _ThisFile = "")
	{
		_DataDir = NewDataDir();
		if (_Prefs != null)
		{
			Directory.CreateDirectory(_DataDir);
			File.WriteAllText(Path.Combine(_DataDir, "PlayerPrefs.txt"), _Prefs);
		}
		return RunIn(_DataDir, _Commands, _Platform, _Scene, _RootDir, _ThisFile);
	}

	// The commands of a first start that creates the player _Name on ScProfile3 and comes back to Intro.
	public static string NewPlayer(string _Name)
	{
		return "frames 60; click 800 540; frames 60; type " + _Name + "; frames 2; click 924 688; frames 60";
	}

	public static string NewDataDir()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	}

	// Starts it again on the data folder of an earlier run.
	public static string RunIn(string _DataDir, string _Commands, string _Platform = null, string _Scene = null, string _RootDir = null, [CallerFilePath] string _ThisFile = "")
	{
		List<string> args = new List<string>();
		if (_Platform != null)
		{
			args.Add("--platform");
			args.Add(_Platform);
		}
		if (_Scene != null)
		{
			args.Add("--scene");
			args.Add(_Scene);
		}
		return StartPlayer(_Commands, _DataDir, null, args.ToArray(), _RootDir ?? RootOf(_ThisFile));
	}

	// The same in the given data folder, with the player's further arguments and the proxy setting
	// (http_proxy; null for none).
	public static string Run(string _Commands, string _DataDir, string _HttpProxy, string[] _Args, [CallerFilePath] string _ThisFile = "")
	{
		return StartPlayer(_Commands, _DataDir, _HttpProxy, _Args, RootOf(_ThisFile));
	}

	static string RootOf(string _ThisFile)
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_ThisFile), "../.."));
	}

	static string StartPlayer(string _Commands, string _DataDir, string _HttpProxy, string[] _Args, string _RootDir)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet");
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		psi.ArgumentList.Add("--data");
		psi.ArgumentList.Add(_DataDir);
		foreach (string arg in _Args) psi.ArgumentList.Add(arg);
		if (_HttpProxy != null) psi.Environment["http_proxy"] = _HttpProxy;
		psi.WorkingDirectory = _RootDir;
		psi.RedirectStandardInput = true;
		psi.RedirectStandardOutput = true;
		psi.UseShellExecute = false;
		using (Process p = Process.Start(psi))
		{
			p.StandardInput.Write(_Commands.Replace("; ", "\n") + "\nquit\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}
}
