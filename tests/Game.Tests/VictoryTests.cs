using System.IO;
using Xunit;

// The chapter-won and game-won screens, and practice progress kept apart from the story, run through
// the start as a user runs them.
public class VictoryTests
{
	// A new player (Ann) at the title screen: wins level 1-1 through its cut-scene, then stands on the
	// score menu.
	static readonly string c_AnnWinsLevel1 = PlayerRun.NewPlayer("Ann") + "; "
		+ "click 512 540; frames 320; click 870 614; frames 150; drag 508 705 427 330 15; frames 60; click 427 316; frames 240; ";

	[Fact]
	public void ChapterOneWonLeadsThroughScVictoryToTheChapterMenuWithChapterTwoOpen()
	{
		string data;
		// Levels 1-2 to 1-8 played one after the other (Play next on each score menu), then Next.
		string output = PlayerRun.Run(c_AnnWinsLevel1
			+ "click 512 584; frames 150; drag 508 705 427 316 15; frames 60; click 427 316; frames 240; "
			+ "click 512 584; frames 150; drag 508 705 712 312 15; frames 60; click 712 312; frames 240; "
			+ "click 512 584; frames 150; drag 313 316 427 316 15; frames 60; drag 508 705 427 316 15; frames 60; click 427 316; frames 240; "
			+ "click 512 584; frames 150; click 427 316; frames 240; "
			+ "click 512 584; frames 150; drag 508 705 427 316 15; frames 60; click 427 316; frames 240; "
			+ "click 512 584; frames 150; drag 826 312 712 312 15; frames 60; drag 508 705 712 312 15; frames 60; click 712 312; frames 240; "
			+ "click 512 584; frames 150; drag 508 705 427 316 15; frames 60; click 427 316; frames 90; drag 826 312 598 312 15; frames 200; "
			+ "click 512 584; frames 100; show; click 870 576; frames 100; show", out data);

		Assert.Contains("[scene] ScVictory\nscene ScVictory\n", output);
		Assert.Contains("Label \"Chapter 1 complete!\"", output);
		Assert.Contains("Label \"24\"", output);
		string menu = output.Substring(output.LastIndexOf("[scene] "));
		Assert.StartsWith("[scene] ScMenuChap\n", menu);
		// Chapter 2's island carries its dragon, the others their padlock.
		Assert.Contains("tex=L2_01", menu);
		Assert.DoesNotContain("[exception]", output);
		string prefs = File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")).Replace("\\", "");
		Assert.Contains("\"Chapters_AppDB2\":{\"Chapters\":[{\"Index\":0,\"LockState\":2,\"LastLevelWon\":true", prefs);
	}

	[Fact]
	public void LastChapterWonLeadsToScVictoryAllWhichOpensPractice()
	{
		string data;
		// The ten-chapter design (saved by a work build's options); OPENLEVELS opens the levels but not
		// practice. Chapter 10 (the chapter menu scrolled to its end), levels 10-1 and 10-2 for the
		// stars 10-4 asks, then 10-4; ScVictory's Next, ScVictoryAll, a tap.
		string output = PlayerRun.Run(PlayerRun.NewPlayer("OPENLEVELS") + "; "
			+ "click 512 540; frames 120; drag 1000 600 79 600 30; click 512 100; drag 1000 600 79 600 30; click 512 100; "
			+ "drag 1000 600 79 600 30; click 512 100; drag 1000 600 79 600 30; click 512 100; drag 1000 600 325 600 30; click 512 100; "
			+ "frames 30; click 475 380; frames 120; click 170 140; frames 600; "
			+ "drag 508 705 612 384 15; frames 60; drag 508 687 144 388 15; frames 60; drag 144 388 176 312 15; frames 60; click 176 312; frames 240; "
			+ "click 512 584; frames 150; click 112 312; click 112 312; frames 60; drag 508 705 612 384 15; frames 60; "
			+ "drag 508 685 104 388 15; frames 60; drag 104 388 72 312 15; frames 60; click 72 312; frames 240; "
			+ "click 32 32; frames 120; click 500 140; frames 200; drag 462 705 222 312 15; frames 120; click 222 312; frames 60; "
			+ "drag 554 705 720 312 15; frames 60; drag 554 696 612 312 15; frames 60; drag 554 691 112 312 15; frames 60; "
			+ "drag 144 388 112 312 15; frames 60; click 112 312; frames 240; click 512 584; frames 100; "
			+ "click 870 576; frames 100; show; click 600 400; frames 100", out data, _Prefs: "S\tLevelDesign\tAppStore\n");

		Assert.Contains("[scene] ScVictory\n[scene] ScVictoryAll\nscene ScVictoryAll\n", output);
		Assert.Contains("GUITexture \"Dragon10\" tex=L10_08", output);
		Assert.Contains("Label \"9/120\"", output);
		Assert.EndsWith("[scene] Intro\n", output);
		Assert.DoesNotContain("[exception]", output);
		Assert.Contains("PracticeIsOpen\t1", File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")));
	}

	[Fact]
	public void PracticeChapterWonShowsItsStarsInPracticeOnly()
	{
		string data;
		// Back to the title screen, side B, practice chapter 1 and its three levels, ScVictory's Next;
		// then Back, side A and Play: the story's chapter menu.
		string output = PlayerRun.Run(c_AnnWinsLevel1
			+ "click 32 32; frames 100; click 32 32; frames 100; click 32 32; frames 100; click 940 708; frames 10; click 512 640; frames 60; "
			+ "click 250 200; frames 60; click 400 270; frames 150; drag 508 705 427 316 15; frames 60; click 427 316; frames 240; "
			+ "click 512 584; frames 150; drag 508 705 427 316 15; frames 60; click 427 316; frames 240; "
			+ "click 512 584; frames 150; drag 508 705 712 312 15; frames 60; click 712 312; frames 240; "
			+ "click 512 584; frames 100; click 870 576; frames 100; show; "
			+ "click 32 32; frames 100; click 940 708; frames 10; click 512 540; frames 100; show", out data);

		Assert.Contains("[scene] ScVictory\n[scene] ScMenuChapPractice\nscene ScMenuChapPractice\n", output);
		Assert.Contains("Label \"9/9\"", output);
		string story = output.Substring(output.LastIndexOf("[scene] "));
		Assert.StartsWith("[scene] ScMenuChap\n", story);
		Assert.Contains("Label \"3/24\"", story);
		Assert.DoesNotContain("tex=L2_01", story);
		Assert.DoesNotContain("[exception]", output);
	}
}
