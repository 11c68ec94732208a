using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

// Runs the start (player/) as a user does, in a process of its own with a fresh data folder: the
// commands go to its standard input, its output comes back. _Prefs, when given, is the data folder's
// PlayerPrefs.txt at the start (as a work build's Options leave it, e.g. another level design).
public static class PlayerRun
{
	public static string Run(string _Commands, out string _DataDir, string _Platform = null, string _Scene = null, string _Prefs = null, [CallerFilePath] string _ThisFile = "")
	{
		_DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		if (_Prefs != null)
		{
			Directory.CreateDirectory(_DataDir);
			File.WriteAllText(Path.Combine(_DataDir, "PlayerPrefs.txt"), _Prefs);
		}
		return RunIn(_DataDir, _Commands, _Platform, _Scene, _ThisFile);
	}

	// Starts it again on the data folder of an earlier run.
	public static string RunIn(string _DataDir, string _Commands, string _Platform = null, string _Scene = null, [CallerFilePath] string _ThisFile = "")
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet");
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		psi.ArgumentList.Add("--data");
		psi.ArgumentList.Add(_DataDir);
		if (_Platform != null)
		{
			psi.ArgumentList.Add("--platform");
			psi.ArgumentList.Add(_Platform);
		}
		if (_Scene != null)
		{
			psi.ArgumentList.Add("--scene");
			psi.ArgumentList.Add(_Scene);
		}
		psi.WorkingDirectory = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_ThisFile), "../.."));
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
