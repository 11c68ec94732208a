using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

// Runs the start (player/) as a user does, in a process of its own with a fresh data folder: the
// commands go to its standard input, its output comes back.
public static class PlayerRun
{
	public static string Run(string _Commands, out string _DataDir, [CallerFilePath] string _ThisFile = "")
	{
		_DataDir = NewDataDir();
		return Run(_Commands, _DataDir, null, new string[0], _ThisFile);
	}

	public static string NewDataDir()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	}

	// The same in the given data folder, with the player's further arguments and the proxy setting
	// (http_proxy; null for none).
	public static string Run(string _Commands, string _DataDir, string _HttpProxy, string[] _Args, [CallerFilePath] string _ThisFile = "")
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet");
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		psi.ArgumentList.Add("--data");
		psi.ArgumentList.Add(_DataDir);
		foreach (string arg in _Args) psi.ArgumentList.Add(arg);
		if (_HttpProxy != null) psi.Environment["http_proxy"] = _HttpProxy;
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
