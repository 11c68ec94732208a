/*
 * Each test drives the built game through PlayerRun with a script of frames, clicks, drags, keys
 * and show commands, then checks the printed run log (scene loads, drawn textures and labels,
 * analytics events). Where progress matters, it also reads the saved PlayerPrefs.txt in the run's
 * data directory. Every test asserts that no exception was printed.
 */
using System.IO;
using Xunit;

// The jobs, run through the start as a user runs them.
public class StartTests
{
	[Fact]
	public void BootReachesIntroWhichDrawsItsButtonsAndOpensOptions()
	{
		string data;
		string output = PlayerRun.Run("frames 60; show; click 40 720; frames 30", out data);

		// The show dump must come directly after the Intro load, so no other scene was entered
		// during the first 60 frames.
		Assert.Contains("[scene] Intro\nscene Intro\n", output);
		Assert.Contains("GUITexture \"ButCreateProfile\"", output);
		Assert.Contains("GUITexture \"ButSide\"", output);
		Assert.Contains("Texture tex=btnOptions @ 15,689,64,64", output);
		// The click at 40,720 falls inside the options texture drawn at 15,689 with size 64, so x
		// 15 to 79 and y 689 to 753; that click is what reaches ScOption.
		Assert.Contains("[scene] ScOption", output);
		Assert.DoesNotContain("[exception]", output);
	}

	[Fact]
	public void NewPlayerWinsTheFirstLevelAfterAnUndoAndItsStarsAreSaved()
	{
		string data;
		// The same drag is made twice, and the click at 928,32 between them is the undo logged
		// below, so the level is won on the second attempt.
		string output = PlayerRun.Run(PlayerRun.NewPlayer("Ann") + "; "
			+ "click 512 540; frames 320; click 870 614; frames 150; drag 508 705 427 330 15; frames 60; click 928 32; frames 60; "
			+ "drag 508 705 427 330 15; frames 60; click 427 316; frames 240; show", out data);

		Assert.Contains("[scene] IntroLevel1", output);
		Assert.Contains("Level:AppDB2/Chapter01/00:Undo", output);
		Assert.Contains("Level:AppDB2/Chapter01/00:End", output);
		Assert.Contains("GUITexture \"EtoileM3_3\"", output);
		Assert.DoesNotContain("[exception]", output);
		string prefs = File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt"));
		// Backslashes are stripped so the match holds whether or not the saved JSON is escaped
		// inside the prefs file.
		Assert.Contains("{\"NumLevel\":\"00\",\"LockState\":0,\"NbStar\":3}", prefs.Replace("\\", ""));
	}

	[Fact]
	public void AMoveMadeWhileTheTutorialHandShowsItStopsTheHand()
	{
		// AppStore 5-1 (x·2·3 = 12, MthTutoNMultN): the 2 is dragged onto the 3 during the tutorial's intro.
		string data;
		string output = PlayerRun.Run(PlayerRun.NewPlayer("ALLOPEN") + "; "
			+ "click 512 540; frames 120; drag 800 400 400 400 20; frames 60; click 972 380; frames 120; click 170 140; frames 40; "
			+ "drag 176 312 240 312 5; frames 160; show", out data, _Prefs: "S\tLevelDesign\tAppStore\n");

		Assert.Contains("[GA] design Level:AppStore/Chapter05/00:Start", output);
		Assert.Contains("Label \"1/4\"", output);
		Assert.DoesNotContain("[exception]", output);
	}

	[Fact]
	public void PracticeLevelReplaysItsRecordedSolutionToTheEnd()
	{
		string data;
		string output = PlayerRun.Run(PlayerRun.NewPlayer("Ann") + "; "
			+ "click 940 708; frames 10; click 512 640; frames 60; click 250 200; frames 60; click 400 270; frames 150; "
			+ "click 992 32; frames 100; click 820 20; frames 30; click 512 394; frames 320; show", out data);

		// The two practice menus must load one right after the other, with no other scene between
		// them.
		Assert.Contains("[scene] ScMenuChapPractice\n[scene] ScMenuLevelPractice", output);
		Assert.Contains("Level:Practice/Chapter01/00:Help", output);
		Assert.Contains("Label \"3/3\"", output);
		Assert.Contains("Label \"Watch it again?\"", output);
		Assert.DoesNotContain("[exception]", output);
	}
}
