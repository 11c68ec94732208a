using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The player profiles: created on the main profile screen and found again after a restart, and the
// rules that screen rests on (rename and delete, a magic name, the name filter).
public class ProfileTests
{
	[Fact]
	public void AProfileCreatedOnScProfile3IsTheSelectedPlayerAfterAFreshStart()
	{
		string data;
		// The carousel dragged one picture to the left coasts on to the fourth avatar.
		PlayerRun.Run("frames 60; click 800 540; frames 60; drag 700 40 500 40 10; frames 90; "
			+ "type Ann; frames 2; click 924 688; frames 60", out data);
		string output = PlayerRun.RunIn(data, "frames 60; show");

		Assert.Contains("Label \"Ann\"", output);
		Assert.Contains("Texture tex=avata4 @ 488,286,64,64", output);
		Assert.Contains("GUITexture \"ButPlay\"", output);
		Assert.DoesNotContain("[exception]", output);
	}

	[Fact]
	public void RenamingKeepsTheProgressUnderTheNewNameAndDeletingLeavesNothing()
	{
		GameSession.Boot();
		PlPlayerMgr.CreatePlayer("Ren", 3);
		Assert.False(PlPlayerMgr.m_CurrentPlayer.IsLevelDesignFullyOpen());
		PlPlayerMgr.OpenAllCurrentPlayer();

		PlPlayerMgr.ModifyCurrentPlayer("Ren2", 5);
		PlPlayerMgr.SaveCurrentPlayer();
		Assert.Equal(new List<string> { "Ren2" }, PlayerNames("Ren"));
		Assert.False(PreviewLabs.PlayerPrefs.HasKey("PlayerStatus_Ren_3.txt"));
		PlPlayerStatus saved = new PlPlayerStatus();
		saved.Load("Ren2_5.txt");
		saved.SetCurrentLevelDesign(PrefMgr.GetSelectedLevelDesignLoaderKey());
		Assert.True(saved.IsLevelDesignFullyOpen());

		PlPlayerMgr.DestroyCurrentPlayer();
		Assert.Empty(PlayerNames("Ren"));
		Assert.False(PreviewLabs.PlayerPrefs.HasKey("PlayerStatus_Ren2_5.txt"));
	}

	[Fact]
	public void TheOlderEditScreenPlaysOnlyWithANameLeftInTheField()
	{
		string data;
		// A picture chosen, the name field emptied: Play stays; a name typed: Play creates the player.
		string output = PlayerRun.Run("frames 10; click 416 184; frames 5; click 400 520; frames 2; key Backspace; key Backspace; "
			+ "key Backspace; frames 5; click 512 700; frames 30; show; click 400 520; frames 2; type Bo; frames 2; click 512 700; frames 30",
			out data, _Scene: "ScProfileEdit");

		Assert.Contains("scene ScProfileEdit\n", output);
		Assert.EndsWith("[scene] ScMenuChap\n", output);
		Assert.Contains("S\tPlayers\tJoe_1.txt\\nBo_2.txt\n", File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")));
	}

	[Fact]
	public void TheNameAllOpenOpensEveryChapterAndPractice()
	{
		string data;
		string output = PlayerRun.Run(PlayerRun.NewPlayer("ALLOPEN") + "; "
			+ "show; click 512 540; frames 60", out data);

		// The last chapter's dragon shows its last level, and Play skips the first level's cut-scene.
		Assert.Contains("GUITexture \"dragon10\" tex=L10_08", output);
		Assert.Contains("[scene] ScMenuChap", output);
		string prefs = File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt"));
		Assert.Contains("PracticeIsOpen\t1", prefs);
		Assert.DoesNotContain("\"FullyOpen\":false", prefs.Replace("\\", ""));
	}

	[Fact]
	public void TypedNamesLoseForbiddenCharactersAndStopAtTenLetters()
	{
		GameSession.Boot();
		ScMenuProfileText2 text = new ScMenuProfileText2();
		Assert.Equal("Joe", Typed(text, "Jo:e?/"));
		Assert.True(text.m_IsValidText);
		Assert.Equal("  ", Typed(text, " *<> "));
		Assert.False(text.m_IsValidText);
		Assert.Equal("ABCDEFGHIJ", Typed(text, "ABCDEFGHIJKL"));
		Assert.True(text.m_IsValidText);
		Assert.Equal("ABCDEFGHI", Typed(text, "ABCDEFGHI;"));

		// The older screen's keyboard filters the same way.
		ScMenuProfileText older = new ScMenuProfileText();
		older.Start(string.Empty);
		EngineHost.TypeText("Jo:e?/");
		older.Update();
		EngineHost.Frame();
		Assert.Equal("Joe", older.m_Text);
		Assert.True(older.m_IsValidText);
	}

	static string Typed(ScMenuProfileText2 _Text, string _Keys)
	{
		_Text.Start(string.Empty);
		EngineHost.TypeText(_Keys);
		_Text.Update();
		EngineHost.Frame();
		return _Text.m_Text;
	}

	static List<string> PlayerNames(string _Prefix)
	{
		List<string> names = new List<string>();
		foreach (PlPlayerAvatar avatar in PlPlayerMgr.GetLPlayer())
		{
			if (avatar.m_Name.StartsWith(_Prefix)) names.Add(avatar.m_Name);
		}
		return names;
	}
}
