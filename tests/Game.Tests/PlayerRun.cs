using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

// Runs the start (player/) as a user does, in a process of its own with a fresh data folder: the
// commands go to its standard input, its output comes back. _Prefs, if given, are the lines of a
// PlayerPrefs.txt the data folder starts with (settings an earlier run saved); _Scene, if given, is the
// scene it starts with (--scene).
public static class PlayerRun
{
	public static string Run(string _Commands, out string _DataDir, string _Prefs = null, string _Scene = null, [CallerFilePath] string _ThisFile = "")
	{
		_DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		if (_Prefs != null)
		{
			Directory.CreateDirectory(_DataDir);
			File.WriteAllText(Path.Combine(_DataDir, "PlayerPrefs.txt"), _Prefs);
		}
		ProcessStartInfo psi = new ProcessStartInfo("dotnet");
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		psi.ArgumentList.Add("--data");
		psi.ArgumentList.Add(_DataDir);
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
