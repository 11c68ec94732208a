using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The makers' two test scenes: ScTest (the solver over every level, to ./Target/Test.csv) and ScTest2
// (the recorded solutions replayed in MathPlay, exported to Target/SolutionTest.xml), started as the
// engine's editor starts a scene.
public class SolverSceneTests
{
	[Fact]
	public void ScTestWritesARowPerLevelOfTheDesignEachTrue()
	{
		string data;
		File.Delete(Path.Combine(RepoRoot(), "Target", "Test.csv"));
		// The ten-chapter design: ScTest goes over chapters 1 to 10.
		string output = PlayerRun.Run("frames 5", out data, _Scene: "ScTest", _Prefs: "S\tLevelDesign\tAppStore\n");

		Assert.DoesNotContain("[exception]", output);
		string[] rows = File.ReadAllLines(Path.Combine(RepoRoot(), "Target", "Test.csv"));
		Assert.Equal(40, rows.Count(r => r.StartsWith("Index-> ")));
		Assert.All(rows.Where(r => r.StartsWith("Index-> ")), r => Assert.EndsWith(";TRUE;", r));
		Assert.Equal(10, rows.Count(r => r == "Result;--;--;--;100% TRUE"));
		Assert.Contains("Index-> 4     ID-> 11;(x/2)+3=7;(8);(8);TRUE;", rows);
	}

	[Fact]
	public void ScTest2ReplaysTheRecordsOfAChapterAndExportsTheResults()
	{
		string data;
		string xml = Path.Combine(RepoRoot(), "Target", "SolutionTest.xml");
		File.Delete(xml);
		// Chapters 1 (every level recorded) and 2 (none recorded) of practice, Start, then Export.
		string output = PlayerRun.Run("frames 5; click 120 65; click 120 105; frames 2; click 325 270; frames 5000; show; "
			+ "click 610 30; frames 5", out data, _Scene: "ScTest2");

		string scenes = string.Join(" ", output.Split('\n').Where(l => l.StartsWith("[scene] ")));
		Assert.Equal("[scene] ScTest2 [scene] MathPlay [scene] ScVictory [scene] MathPlay [scene] ScVictory [scene] ScTest2", scenes);
		Assert.Contains("Label \"Chapter 1 - lvl 2 :TRUE\"", output);
		Assert.DoesNotContain("[exception]", output);
		string results = File.ReadAllText(xml);
		Assert.Contains("<string>Chapter 1 - lvl 0 :TRUE</string>\n  <string>Chapter 1 - lvl 1 :TRUE</string>\n  <string>Chapter 1 - lvl 2 :TRUE</string>", results);
		// A level without a record is reported FALSE and the test goes on.
		Assert.Contains("<string>Chapter 2 - lvl 0 :FALSE</string>", results);
		Assert.Contains("<string>Chapter 2 - lvl 2 :FALSE</string>", results);
	}

	[Fact]
	public void ABestSolutionThatIsNotTheSolvedEquationGivesFalse()
	{
		GameSession.Boot();
		// x + 2 = 6 whose best solution says 5.
		IDictionary<string, object> config = (IDictionary<string, object>)MiniJSON.Json.Deserialize(
			"{\"expressionLeft\":[{\"elt\":\"Key\",\"position\":[0,0]},{\"elt\":\"N2\",\"position\":[1,0]}],"
			+ "\"expressionRight\":[{\"elt\":\"N6\",\"position\":[0,0]}],\"deck\":[\"-N2\"],"
			+ "\"rules\":[{\"name\":\"DeckToAdd\",\"config\":\"auto\"},{\"name\":\"NAddN\",\"config\":\"auto\"}],"
			+ "\"preferedCardType\":\"pokemon\",\"displayRemainingMoves\":true,\"formatInLine\":false,"
			+ "\"bestCount\":2,\"bestSolution\":[\"N5\"],\"backgroundImage\":\"\"}");
		MthLevelPto level = MthLevelPto.BuildFromJson(config, "Chapter01", "00", true);
		GameObject go = new GameObject("ScTest");
		try
		{
			string row = go.AddComponent<ScTest>().ApplyTest(level);
			Assert.EndsWith(";x+2=6;(5);(4);FALSE;", row);
		}
		finally
		{
			Object.DestroyImmediate(go);
		}
	}

	static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string _ThisFile = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_ThisFile), "../.."));
	}
}
