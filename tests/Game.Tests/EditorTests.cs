using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using MiniJSON;
using UnityEngine;
using Xunit;

// The makers' tools: the chapter map editor (ScCreateLvl) and the level editor (ScPlayEditor2), through
// their own classes and files.
public class EditorTests
{
	[Fact]
	public void AChapterMapSavedReadsBackWithTheSameNodesAndLinks()
	{
		GameSession.Boot();
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-map-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		List<MthLevelPto> levelsBefore = BtFinder.m_LPto;
		try
		{
			// Three levels, three nodes: 0 -> 1, 0 -> 2, 1 -> 2 (the map has one node a level; the map file
			// reads only how many levels there are).
			BtFinder.m_LPto = new List<MthLevelPto> { null, null, null };
			List<ScCreateLvl.LvlNode> nodes = new List<ScCreateLvl.LvlNode>();
			ScCreateLvl.AddNode(nodes, new Vector2(150, 150));
			ScCreateLvl.AddNode(nodes, new Vector2(230, 200.5f));
			ScCreateLvl.AddNode(nodes, new Vector2(310, 150));
			Assert.True(ScCreateLvl.ConnectNodes(nodes[0], nodes[1]));
			Assert.True(ScCreateLvl.ConnectNodes(nodes[0], nodes[2]));
			Assert.True(ScCreateLvl.ConnectNodes(nodes[1], nodes[2]));
			// A link back the other way is refused.
			Assert.False(ScCreateLvl.ConnectNodes(nodes[2], nodes[0]));
			ScCreateLvl.SaveNodeFile(dir, nodes, "Images/fond/Fond2b", "Images/fond/Fond2bPlan1");

			string bg = null, fg = null;
			List<ScCreateLvl.LvlNode> read = null;
			Assert.True(ScCreateLvl.DecodeChapterInfoFromJSON(File.ReadAllText(dir + "/MenuLvl.txt"), ref bg, ref fg, ref read));
			Assert.Equal("Images/fond/Fond2b", bg);
			Assert.Equal("Images/fond/Fond2bPlan1", fg);
			Assert.Equal(Describe(nodes), Describe(read));
		}
		finally
		{
			BtFinder.m_LPto = levelsBefore;
			Directory.Delete(dir, true);
		}
	}

	// The makers' path in the player: a chapter and a level built in the editors, saved, started again,
	// reloaded and played to its win. The player runs in a folder of its own (Assets and src linked),
	// so the editors' files land there.
	[Fact]
	public void ALevelBuiltInTheEditorIsSavedReloadedAndPlayTestedToItsWin()
	{
		string root = WorkTree();
		try
		{
			string data;
			string output = PlayerRun.Run(
				// Chapter editor: a new chapter (Nouveau), opened, Creation Eqt: the level editor.
				"frames 8; click 385 514; frames 8; click 507 172; frames 8; click 924 708; frames 30; "
				// A new level (0 + x = 0), chosen in the browser.
				+ "click 385 514; frames 8; click 500 172; frames 10; click 500 172; frames 38; "
				// Deck panel: Choix, cards 3 and 5, Choix, closed; parameters: guidance off; Sauvegarder. The
				// panels' buttons lie in the tool bar's hit area and pick a tool: choosing the level again
				// starts it with the normal tool.
				+ "click 115 704; frames 8; click 340 645; frames 8; click 340 120; frames 8; click 480 120; frames 8; "
				+ "click 340 645; frames 30; click 700 740; frames 30; click 179 704; frames 8; click 101 79; frames 8; "
				+ "click 700 740; frames 8; click 919 718; frames 8; click 512 32; frames 8; click 500 172; frames 10; click 500 172; frames 60; "
				// The equation 3 + x = 5: the deck's 3 and 5 dropped on the zeros.
				+ "drag 581 714 71 153 15; frames 60; drag 652 714 573 68 15; frames 60; "
				// The deck becomes -3 (Choix: -3, 5 and 1 off), Sauvegarder, the level chosen again.
				+ "click 115 704; frames 8; click 340 645; frames 8; click 340 200; frames 8; click 480 120; frames 8; click 190 120; frames 8; "
				+ "click 340 645; frames 30; click 700 740; frames 30; click 919 718; frames 8; click 512 32; frames 8; click 500 172; frames 8; click 500 172; frames 60; "
				// Rules panel: all rules, closed; Sauvegarder; the level chosen again.
				+ "click 51 704; frames 8; click 121 187; frames 8; click 800 755; frames 8; click 919 718; frames 8; "
				+ "click 512 32; frames 8; click 500 172; frames 10; click 500 172; frames 60; show; "
				// Record Test, Tester: -3 on the 3, -3 on the 5, the zero tapped: x = 2.
				+ "click 919 628; frames 8; click 919 668; frames 60; "
				+ "drag 416 705 71 138 15; frames 60; drag 416 705 573 68 15; frames 60; click 71 138; frames 90; show; "
				// Retour Editor (the recording saved), Sauvegarder (best count and solution).
				+ "click 919 718; frames 30; click 919 718; frames 10; "
				// Tester: Solve, Next, Next, Prec; Retour Editor; Tester, Play Solution (the recording).
				+ "click 919 668; frames 60; click 864 40; frames 8; click 964 40; frames 8; click 964 40; frames 8; show; click 764 40; frames 8; "
				+ "click 919 718; frames 30; click 919 668; frames 60; click 919 668; frames 300; show; click 919 718; frames 30; "
				// Compare, Solver, Solve (on the board); the browser: Dupliquer twice (three levels).
				+ "click 924 30; frames 8; click 814 30; frames 8; click 814 414; frames 10; "
				+ "click 512 32; frames 10; click 512 514; frames 10; click 512 514; frames 10; click 512 32; frames 10; "
				// Back to the chapter editor: Save (the map of the three levels), Gen Liste Eqt.
				+ "click 32 32; frames 60; click 85 728; frames 10; click 110 668; frames 10; show",
				out data, _Scene: "ScCreateChapter", _RootDir: root);

			Assert.DoesNotContain("[exception]", output);
			Assert.Contains("[scene] MathPlay", output);
			// The play test's win: x = 2 in three moves, the best count taken from it.
			Assert.Contains("Texture tex=2 @ 541,36,64,64\n", output);
			Assert.Contains("Label \"Count 3\"", output);
			Assert.Contains("Label \"2/3\"", output);
			Assert.Contains("Label \"Watch it again?\"", output);
			Assert.Contains("[log] x=2\n", output);
			Assert.Contains("[scene] ScCreateChapter\nscene ScCreateChapter", output);
			Assert.True(File.Exists(root + "/Target/Records/Ch01-Lvl0.txt"));
			Assert.Contains("Chapitre :", File.ReadAllText(root + "/Target/ListeEquation.txt"));
			Assert.Equal(File.ReadAllText(root + "/Target/ChaptersData/01/MenuLvl.txt"), File.ReadAllText(root + "/Data/MenuLevel01.txt"));
			Assert.Equal(File.ReadAllText(root + "/Target/ChaptersData/01/ChapterData.txt"), File.ReadAllText(root + "/Data/Chapter01.txt"));

			Dictionary<string, object> chapter = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(root + "/Target/ChaptersData/01/ChapterData.txt"));
			List<object> levels = (List<object>)chapter["levels"];
			Assert.Equal(3, levels.Count);
			Dictionary<string, object> config = (Dictionary<string, object>)((Dictionary<string, object>)levels[0])["config"];
			Assert.Equal("N3 Key = N5", Elts(config["expressionLeft"]) + " = " + Elts(config["expressionRight"]));
			Assert.Equal("-N3 Bubble N0 Key", string.Join(" ", (List<object>)config["deck"]));
			Assert.Equal(3, config["bestCount"]);
			Assert.Equal("N2", string.Join(" ", (List<object>)config["bestSolution"]));
			Assert.Equal(false, config["guidance"]);
			Assert.Contains("\"NbrLevel\":3", File.ReadAllText(root + "/Target/ChaptersData/01/MenuLvl.txt"));

			// Started again: the chapter opens with its three nodes, the level loads as saved and is won.
			output = PlayerRun.Run("frames 5; click 507 172; frames 10; click 507 172; frames 10; show; "
				+ "click 924 708; frames 30; click 500 172; frames 10; click 500 172; frames 60; show; click 919 668; frames 60; "
				+ "drag 416 705 71 138 15; frames 60; drag 416 705 573 68 15; frames 60; click 71 138; frames 90; show",
				out data, _Scene: "ScCreateChapter", _RootDir: root);

			Assert.DoesNotContain("[exception]", output);
			Assert.Contains("Texture tex=btnLevelOpen @ 150,150,64,64\n  TextField \"3+x=5\" @ 214,150,100,20\n", output);
			Assert.Contains("Texture tex=btnLevelOpen @ 310,150,64,64\n  TextField \"3+x=5\" @ 374,150,100,20\n", output);
			Assert.Contains("Texture tex=3 @ 39,106,64,64\n", output);
			Assert.Contains("TextField \"3\" @ 515,728,50,25", output);
			Assert.Contains("Label \"Count 3\"", output);
			Assert.Contains("Texture tex=2 @ 541,36,64,64\n", output);
		}
		finally
		{
			Directory.Delete(root, true);
		}
	}

	// The older editor's scene: its level loads by name with the deck made from its equation, Back
	// leads to Intro.
	[Fact]
	public void TheOlderEditorLoadsItsLevelAndGoesBackToIntro()
	{
		string data;
		string output = PlayerRun.Run("frames 60; show; key Escape; frames 60", out data, _Scene: "ScPlayEditor");

		Assert.Contains("[GA] design Level:AppDB2/Chapter05/10:Start", output);
		Assert.Contains("Texture tex=BulleA", output);
		Assert.Contains("Texture tex=4 @ 706,673,64,64", output);
		Assert.Contains("[scene] ScPlayEditor\nscene ScPlayEditor", output);
		Assert.Contains("[scene] Intro", output);
		Assert.DoesNotContain("[exception]", output);
	}

	// The elements of an expression, in order.
	static string Elts(object _Expression)
	{
		List<string> elts = new List<string>();
		foreach (object e in (List<object>)_Expression) elts.Add((string)((Dictionary<string, object>)e)["elt"]);
		return string.Join(" ", elts);
	}

	// A folder the player takes for the repository root: the repository's Assets and src linked in.
	static string WorkTree([CallerFilePath] string _ThisFile = "")
	{
		string repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_ThisFile), "../.."));
		string root = Path.Combine(Path.GetTempPath(), "game-tests-root-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(root);
		Directory.CreateSymbolicLink(root + "/Assets", repo + "/Assets");
		Directory.CreateSymbolicLink(root + "/src", repo + "/src");
		return root;
	}

	// What the editor writes for a level (MthLevelPto.DataToJson, as ChapterData.txt holds it) reads back
	// as the same level: every level of the three designs, timers, tutorials, rules and optional fields
	// included.
	[Fact]
	public void ALevelWrittenAsJsonReadsBackTheSame()
	{
		GameSession.Boot();
		int nbLevels = 0;
		foreach (string design in new string[] { "AppStore", "AppDB2", "Practice" })
		{
			LevelDataTests.InDesign(design, delegate
			{
				LevelDataTests.ForEachLevel(delegate(int _Chapter, MthLevelPto _Level)
				{
					nbLevels++;
					string written = Json.Serialize(_Level.DataToJson()["config"]);
					MthLevelPto read = MthLevelPto.BuildFromJson((Dictionary<string, object>)Json.Deserialize(written), "written", _Level.m_LevelId, true);
					Assert.Equal(written, Json.Serialize(read.DataToJson()["config"]));
				});
			});
		}
		Assert.True(nbLevels > 90, nbLevels + " levels");
	}

	// Each node with its place and the ids it links to, in id order.
	static string Describe(List<ScCreateLvl.LvlNode> _Nodes)
	{
		List<string> lines = new List<string>();
		foreach (ScCreateLvl.LvlNode node in _Nodes)
		{
			List<int> next = new List<int>();
			foreach (ScCreateLvl.LvlNode n in node.m_LNodesNext) next.Add(n.m_LvlID);
			List<int> prec = new List<int>();
			foreach (ScCreateLvl.LvlNode n in node.m_LNodesPrec) prec.Add(n.m_LvlID);
			next.Sort();
			prec.Sort();
			lines.Add(node.m_LvlID + " @" + node.m_IcoPosition + " next " + string.Join(",", next) + " prec " + string.Join(",", prec));
		}
		lines.Sort();
		return string.Join("\n", lines);
	}
}
