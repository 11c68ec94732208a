using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

// Runs the start (player/) as a user does, in a process of its own with a fresh data folder: the
// commands go to its standard input, its output comes back.
public static class PlayerRun
{
	// _Scene: the scene to start (--scene) instead of the boot scene; _RootDir: the folder the player
	// takes for the repository root (it runs there), instead of the repository itself.
	public static string Run(string _Commands, out string _DataDir, string _Scene = null, string _RootDir = null, [CallerFilePath] string _ThisFile = "")
	{
		_DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		ProcessStartInfo psi = new ProcessStartInfo("dotnet");
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		psi.ArgumentList.Add("--data");
		psi.ArgumentList.Add(_DataDir);
		if (_Scene != null)
		{
			psi.ArgumentList.Add("--scene");
			psi.ArgumentList.Add(_Scene);
		}
		psi.WorkingDirectory = _RootDir ?? Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_ThisFile), "../.."));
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
