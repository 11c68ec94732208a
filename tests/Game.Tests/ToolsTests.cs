using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The expiry screen and the makers' tools. The work build is a test's own setting, set back at the end.
public class ToolsTests
{
	[Fact]
	public void AWorkBuildStartLandsOnTheExpiryScreenWithItsStopDateAndAProductionOneOnIntro()
	{
		GameSession.Boot();
		FieldInfo loadingState = typeof(PrefMgr).GetField("m_LoadingState", BindingFlags.Static | BindingFlags.NonPublic);
		FieldInfo stopDate = typeof(PrefMgr).GetField("m_StopDate", BindingFlags.Static | BindingFlags.NonPublic);
		object loaded = loadingState.GetValue(null);
		DateTime prodStopDate = PrefMgr.StopDate;
		try
		{
			// A new start of a work build: the settings load afresh, the stop date is two months after the build.
			PrefMgr.m_ProdVersion = false;
			loadingState.SetValue(null, Enum.Parse(loadingState.FieldType, "Unloaded"));
			Application.LoadLevel("Intro");
			RunFrames(90);
			Assert.Equal("ScGameExpired", Application.loadedLevelName);
			Assert.Equal(new DateTime(2013, 9, 12, 18, 16, 42).ToString("D"), GameObject.Find("StopDate").guiText.text);
			EngineHost.PressKey(KeyCode.Escape);
			RunFrames(30);
			Assert.Equal("ScGameExpired", Application.loadedLevelName);
		}
		finally
		{
			PrefMgr.m_ProdVersion = true;
			stopDate.SetValue(null, prodStopDate);
			loadingState.SetValue(null, loaded);
		}
		Application.LoadLevel("Intro");
		RunFrames(90);
		Assert.Equal("Intro", Application.loadedLevelName);
	}

	[Fact]
	public void FourTapsOnAlternateBottomCornersOpenTheDebugOverlayInALevel()
	{
		GameSession.Boot();
		try
		{
			PrefMgr.m_ProdVersion = false;
			// The Dream storyboard's skip button starts the first level.
			Application.LoadLevel("IntroDream");
			RunFrames(5);
			Tap(940, 50);
			RunFrames(120);
			Assert.Equal("MathPlay", Application.loadedLevelName);
			// A move for the rule history: the deck card -2 dragged onto the 2 beside the box.
			for (int i = 0; i <= 15; i++)
			{
				EngineHost.SetMouse(508 - 81 * i / 15f, 63 + 375 * i / 15f, true);
				EngineHost.Frame();
			}
			Tap(427, 438);
			RunFrames(60);
			for (int i = 0; i < 4; i++)
			{
				Tap(i % 2 == 0 ? 5 : 1019, 5);
				RunFrames(15);
			}
			Assert.Equal(DebugMgr.ShowDebugStatus.All, DebugMgr.m_ShowDebug);
			Assert.Contains(EngineHost.LastFrameDraws, d => d.Text == "Last mouse up:");
			Assert.Contains(EngineHost.LastFrameDraws, d => d.Text != null && d.Text.StartsWith("Evt: ") && d.Text.Contains("AfterFirstUp"));
			Assert.Contains(EngineHost.LastFrameDraws, d => d.Text != null && d.Text.StartsWith("Rule: "));
		}
		finally
		{
			PrefMgr.m_ProdVersion = true;
			DebugMgr.m_ShowDebug = DebugMgr.ShowDebugStatus.Nothing;
			Application.LoadLevel("Intro");
			RunFrames(60);
		}
	}

	[Fact]
	public void ScreenShotToolWritesACapturePerScreenForOneLanguage()
	{
		GameSession.Boot();
		string dir = Path.GetFullPath(Path.Combine(EngineHost.RootPath, "target/Screenshots/English"));
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
		string data;
		string output = PlayerRun.Run("frames 3300", out data, _Scene: "ScreenShotMgr");

		foreach (string screen in new string[] { "Intro", "ScOption", "ScMenuLevel1", "C01L01", "C05L08", "ScVictory5", "ScAbout" })
			Assert.True(File.Exists(Path.Combine(dir, screen + ".png")), screen);
		// ScWin2 is not in use: its screens are not in the build, and the tool goes on.
		Assert.Contains("[error] Level 'ScVictory5' (-1) couldn't be loaded because it has not been added to the build settings.", output);
	}

	static void Tap(float _X, float _Y)
	{
		EngineHost.SetMouse(_X, _Y, true);
		EngineHost.Frame();
		EngineHost.SetMouse(_X, _Y, false);
		EngineHost.Frame();
	}

	static void RunFrames(int _Count)
	{
		for (int i = 0; i < _Count; i++) EngineHost.Frame();
	}
}
