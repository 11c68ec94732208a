using System;
using System.Collections.Generic;
using System.IO;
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
			// Three levels, three nodes: 0 -> 1, 0 -> 2, 1 -> 2 (the map has one node a level).
			BtFinder.m_LPto = new List<MthLevelPto> { MthLevelPto.CreateEmptyLvlPto(), MthLevelPto.CreateEmptyLvlPto(), MthLevelPto.CreateEmptyLvlPto() };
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
