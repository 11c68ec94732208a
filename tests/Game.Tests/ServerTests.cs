using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

// The jobs that reach the game's servers (profile sync, crash reports, statistics), against the stand-in
// server (stubs/Server) on loopback, reached through the proxy setting as the player is.
public class ServerTests
{
	static readonly string c_Profile = PlayerRun.NewPlayer("Ann");

	// The hosting page's keys, as the web build's page sends them.
	static string[] Page(string _GameName)
	{
		return new string[] { "--page", "init.serverURL=http://game.example", "--page", "init.gameName=" + _GameName,
			"--page", "init.X-CSRF-Token=token", "--page", "init.complete=1" };
	}

	[Fact]
	public void ProfileSavedIsPostedAndAFreshStartWithThePageKeysFetchesItBack()
	{
		using (StandInServer server = new StandInServer(StandInServer.FreePort()))
		{
			PlayerRun.Run(c_Profile, PlayerRun.NewDataDir(), server.Proxy, Page("algebra"));
			server.WaitFor("POST algebra/UserGameStatus: {\"language\":\"English\",\"avatar\":{\"name\":\"Ann\"");

			string output = PlayerRun.Run("frames 90; show", PlayerRun.NewDataDir(), server.Proxy, Page("algebra"));

			Assert.Contains("GET algebra/UserGameStatus: {\"language\"", server.Output);
			Assert.Contains("[log] ScInit SetState: Initialized", output);
			Assert.Contains("Label \"Ann\"", output);
			Assert.Contains("POST algebra/LatestSysInfo: {\"Game\"", server.Output);
		}
	}

	[Fact]
	public void EmptyAnswerOfTheServerLeavesTheLocalProfileAsItIs()
	{
		string data = PlayerRun.NewDataDir();
		PlayerRun.Run(c_Profile, data, null, new string[0]);
		using (StandInServer server = new StandInServer(StandInServer.FreePort()))
		{
			// options and back: the title screen starts again from the prefs
			string output = PlayerRun.Run("frames 90; click 40 720; frames 30; key Escape; frames 40; show", data, server.Proxy, Page("algebra"));

			Assert.Contains("GET algebra/UserGameStatus: {}", server.Output);
			Assert.Contains("Label \"Ann\"", output.Substring(output.LastIndexOf("scene Intro")));
			Assert.Contains("GUITexture \"ButPlay\"", output.Substring(output.LastIndexOf("scene Intro")));
			Assert.Contains("PlayerStatus_Ann_", File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")));
		}
	}

	[Fact]
	public void LevelPlayedSendsItsStartAndEndEventsAndTheWonLevelIsPosted()
	{
		using (StandInServer server = new StandInServer(StandInServer.FreePort()))
		{
			string data = PlayerRun.NewDataDir();
			string output = PlayerRun.Run(c_Profile + "; click 512 540; frames 320; click 870 614; frames 150; "
				+ "drag 508 705 427 330 15; frames 60; click 427 316; frames 240", data, server.Proxy, Page("algebra"));

			Assert.Contains("[GA] design Level:AppDB2/Chapter01/00:Start\n", output);
			Assert.Contains("[GA] design Level:AppDB2/Chapter01/00:End\n", output);
			Assert.Contains("[GA] design Level:AppDB2/Chapter01/00:NbMoves = 3\n", output);
			Assert.Contains("[GA] design Level:AppDB2/Chapter01/00:NbStars = 3\n", output);
			// a production build keeps no local statistics
			Assert.False(File.Exists(Path.Combine(data, "stats_log.txt")));
			server.WaitFor("\"Chapters_AppDB2\":{\"Chapters\":[{\"Index\":0,\"LockState\":2,\"LastLevelWon\":false,\"Levels\":[{\"NumLevel\":\"00\",\"LockState\":0,\"NbStar\":3}");
		}
	}

	[Fact]
	public void ExceptionLoggedIsReportedOnceIn15SecondsAndItsIdKept()
	{
		GameSession.Boot();
		int before = PlayerPrefsX.GetStringList("CrashUUIDs", '\n').Count;
		using (StandInServer server = new StandInServer(InProcessProxy.Port))
		{
			UnityEngine.Debug.LogException(new InvalidOperationException("first fault"));
			UnityEngine.Debug.LogException(new InvalidOperationException("second fault"));
			List<string> ids = PlayerPrefsX.GetStringList("CrashUUIDs", '\n');
			for (int i = 0; i < 300 && ids.Count == before; i++)
			{
				EngineHost.Frame();
				ids = PlayerPrefsX.GetStringList("CrashUUIDs", '\n');
			}

			Assert.Equal(before + 1, ids.Count);
			server.WaitFor("REPORT " + ids[ids.Count - 1] + ": {\"Game\"");
			Assert.Single(Regex.Matches(server.Output, "REPORT "));
			Assert.Contains("\"Condition\":\"InvalidOperationException: first fault\"", server.Output);
		}
	}
}

// The game run in this process (GameSession) reads the proxy setting at its first request: it is set
// before any test runs, to a loopback port kept for the stand-in server.
static class InProcessProxy
{
	public static int Port;

	[ModuleInitializer]
	internal static void SetProxy()
	{
		Port = StandInServer.FreePort();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
	}
}

// The stand-in server (stubs/Server) run on a loopback port for one test; what it prints is kept.
sealed class StandInServer : IDisposable
{
	readonly Process m_Process;
	readonly StringBuilder m_Output = new StringBuilder();
	public readonly string Proxy;

	public StandInServer(int _Port)
	{
		Proxy = "http://127.0.0.1:" + _Port;
		ProcessStartInfo psi = new ProcessStartInfo("dotnet");
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Server.dll"));
		psi.ArgumentList.Add(_Port.ToString());
		psi.RedirectStandardOutput = true;
		psi.UseShellExecute = false;
		m_Process = Process.Start(psi);
		m_Process.OutputDataReceived += delegate(object _Sender, DataReceivedEventArgs _Line)
		{
			lock (m_Output) m_Output.Append(_Line.Data).Append('\n');
		};
		m_Process.BeginOutputReadLine();
		WaitFor("listening on " + Proxy);
	}

	public string Output
	{
		get { lock (m_Output) return m_Output.ToString(); }
	}

	// waits up to 20 s for the server to print _Text
	public void WaitFor(string _Text)
	{
		for (int i = 0; i < 200 && !Output.Contains(_Text); i++) Thread.Sleep(100);
		Assert.Contains(_Text, Output);
	}

	public static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public void Dispose()
	{
		m_Process.Kill(true);
		m_Process.WaitForExit();
		m_Process.Dispose();
	}
}
