/*
 * Runs the game's equation rules in this process: equations are built from card strings or taken
 * from AppStore levels, then rules, the win test and the level config checks are applied to them.
 * Every test but the translation one calls GameSession.Boot first, because these classes lean on
 * the booted engine's static state. Levels are fetched inside LevelDataTests.InDesign, which puts
 * the player's design back afterwards. WithLine wraps a line in a level instance that has no
 * screen and restores the previous instance when done. Private fields and the translation parser
 * are reached through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules the levels rest on: card strings, the rules the level data names, the win test, the
// level checks, the language files and the expiry check.
public class RuleTests
{
	[Fact]
	public void CardDecoderBuildsSumsProductsQuotientsAndFlippedCards()
	{
		GameSession.Boot();
		bool positive = false;
		MthCardGroupAdd sum = (MthCardGroupAdd)MthCardDecoder.Decode(ref positive, "add(-N3L;-mult(N2L;KeyL);div(KeyL;N4L))");
		Assert.True(positive);
		Assert.Equal(3, sum.m_LEqtGroupElt.Count);
		// "-N3" is a flipped card kept as a plus term; "-mult(..)" is a minus term, face up.
		Assert.False(sum.m_LEqtGroupElt[0].m_Value.m_IsRecto);
		Assert.True(sum.m_LEqtGroupElt[0].m_Positiv);
		Assert.False(sum.m_LEqtGroupElt[1].m_Positiv);
		// The quotient is a product whose second factor is a 4 marked minus, and that prints as a
		// division.
		MthCardGroupMult quotient = (MthCardGroupMult)sum.m_LEqtGroupElt[2].m_Value;
		Assert.False(quotient.m_LEqtGroupElt[1].m_Positiv);
		Assert.Equal("(x/4)", quotient.Print());
	}

	[Fact]
	public void TheLevelsNAddNAndKill0RulesChangeItsEquation()
	{
		GameSession.Boot();
		// The levels are read inside InDesign, so the AppStore design is selected only while they
		// are fetched.
		LevelDataTests.InDesign("AppStore", delegate
		{
			// x + 4 = 3 + 6: the two numbers of the right side become one.
			Assert.Equal("x+4=9", ApplyLevelRule(LevelDataTests.Level(2, "00"), "NAddN"));
			// x + 0 = 7 + 0: both zeros go.
			Assert.Equal("x=7", ApplyLevelRule(LevelDataTests.Level(0, "10"), "Kill0"));
		});
	}

	[Fact]
	public void IsWonOnlyWithTheUnknownFaceUpAndAloneOnOneSide()
	{
		GameSession.Boot();
		Assert.True(IsWon("KeyL", "N7L"));
		Assert.True(IsWon("N7L", "KeyL"));
		// Two cards on one side, or the unknown flipped (leading minus), do not count as a win.
		Assert.False(IsWon("KeyL;N3L", "N7L"));
		Assert.False(IsWon("-KeyL", "N5L"));
	}

	[Fact]
	public void ALevelCannotShowBothRemainingMovesAndAVisibleTimer()
	{
		GameSession.Boot();
		IDictionary<string, object> config = null;
		LevelDataTests.InDesign("AppStore", delegate
		{
			LevelDataTests.Level(0, "00");
			// The level's config is copied, so the changes below leave the loaded level data as it
			// was.
			config = new Dictionary<string, object>((IDictionary<string, object>)((IDictionary<string, object>)MthLevelBk.GetInstance().GetLevelsData()[0])["config"]);
		});
		Assert.Equal(true, config["displayRemainingMoves"]);
		config["timer"] = new Dictionary<string, object> { { "duration", 60 }, { "visible", true } };
		// A visible 60-second timer together with displayRemainingMoves set to true must be
		// refused, and the message must name the conflicting key.
		Exception e = Assert.ThrowsAny<Exception>(() => MthLevelPto.BuildFromJson(config, "Chapter01", "00", true));
		Assert.Contains("displayRemainingMoves", e.Message);
		config["displayRemainingMoves"] = false;
		Assert.True(MthLevelPto.BuildFromJson(config, "Chapter01", "00", true).IsGaugeDisplayed());
	}

	[Fact]
	public void TranslationFilesSkipCommentsUnescapeNewlinesAndRefuseDuplicateKeys()
	{
		// Of five lines, the two comments and the blank one are skipped, and the escaped \n
		// becomes a real newline. Only the first = splits a line, so "{0} = {1}" stays whole.
		Dictionary<string, string> texts = ParseTranslation("# comment\n// comment=too\n\nIntro.Play=Play\\nnow\nScore={0} = {1}\n");
		Assert.Equal(2, texts.Count);
		Assert.Equal("Play\nnow", texts["Intro.Play"]);
		Assert.Equal("{0} = {1}", texts["Score"]);
		Assert.ThrowsAny<ArgumentException>(() => ParseTranslation("A=1\nA=2\n"));
	}

	[Fact]
	public void TheGameRunsOnlyBeforeItsStopDate()
	{
		GameSession.Boot();
		DateTime stop = PrefMgr.StopDate;
		// The stop date is exclusive: one second before it still runs, but the stop instant itself
		// does not.
		Assert.True(PrefMgr.GameCanRun(stop.AddSeconds(-1)));
		Assert.False(PrefMgr.GameCanRun(stop));
		Assert.False(PrefMgr.GameCanRun(stop.AddDays(1)));
		Assert.True(PrefMgr.GameCanRunNow());
	}

	[Fact]
	public void AMinusTermMovedInItsSumStaysMinusAndTheRuleTakesBackItsSnapTargets()
	{
		GameSession.Boot();
		MthCardLine line = new MthCardLine();
		// The equation is 3(1 - 2x) = 5, and the minus product -2x is the second term of the inner
		// sum.
		line.m_LeftSide = MthCardDecoder.DecodeAdd("mult(N3L;add(N1L;-mult(N2L;KeyL)))");
		line.m_RightSide = MthCardDecoder.DecodeAdd("N5L");
		line.m_LeftSide.m_Parent = line.m_RightSide.m_Parent = line;
		MthLevelPto pto = null;
		LevelDataTests.InDesign("AppStore", delegate { pto = LevelDataTests.Level(0, "00"); });
		ScPlayBase scene = ScPlayBase.m_CurrentScene;
		WithLine(line, delegate(MthLevelInst _Inst)
		{
			// The current play scene is pointed at the detached root for the rule calls and set
			// back at the end of the test.
			ScPlayBase.m_CurrentScene = _Inst.m_ScRoot;
			_Inst.m_Pto = pto;
			// The path goes from the left side's first term (the product 3(...)) to its second
			// factor, the sum 1 - 2x.
			MthCardGroupAdd sum = (MthCardGroupAdd)((MthCardGroupMult)_Inst.GetEqtLine().m_LeftSide.m_LEqtGroupElt[0].m_Value).m_LEqtGroupElt[1].m_Value;
			MthCardBase term = sum.m_LEqtGroupElt[1].m_Value;
			RlRuleMoveInAdd rule = new RlRuleMoveInAdd();
			MouseUtil.Evt evt = new MouseUtil.Evt();
			// Checked twice, as each drag start does: the manager holds the one slot (before the 1) once.
			Assert.True(rule.CanExecute(evt, term));
			Assert.True(rule.CanExecute(evt, term));
			RlSnapTarget before1 = Assert.Single(RlSnapMgr.m_LSnapTarget.FindAll(delegate(RlSnapTarget _T) { return _T.m_Rule == rule; }));

			// This simulates a drop: the drag starts, the manager holds a copy of the dragged
			// card, and the private found-slot field is set to the slot before the 1.
			rule.ExecuteDragStart(evt, term);
			_Inst.m_RuleMgr.m_CardDrag = term.Clone();
			typeof(RlRuleSnapTargetBase).GetField("m_RSTFound", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(rule, before1);
			Assert.True(rule.ExecuteSnappingDragEnd(evt, term));
			// After the drop the product comes first and keeps its minus sign, while the 1 after
			// it stays plus, giving -2x + 1.
			Assert.IsType<MthCardGroupMult>(sum.m_LEqtGroupElt[0].m_Value);
			Assert.False(sum.m_LEqtGroupElt[0].m_Positiv);
			Assert.True(sum.m_LEqtGroupElt[1].m_Positiv);

			rule.Abort();
			Assert.DoesNotContain(before1, RlSnapMgr.m_LSnapTarget);
		});
		ScPlayBase.m_CurrentScene = scene;
	}

	[Fact]
	public void AFactorDistributedOverItsSumOffersTheMultiplySlotAndADivisorTheDivideSlot()
	{
		GameSession.Boot();
		// 2(x + 3) = 14 and (x + 4)/2 = 5: the 2 dragged toward the sum.
		Assert.EndsWith("FactorizeAreaMult", Distribute3Slot(6, "11", 0));
		Assert.EndsWith("FactorizeAreaDiv", Distribute3Slot(7, "00", 1));
	}

	static string Distribute3Slot(int _Chapter, string _Id, int _Factor)
	{
		MthLevelPto pto = null;
		LevelDataTests.InDesign("AppStore", delegate { pto = LevelDataTests.Level(_Chapter, _Id); });
		string slot = null;
		WithLine((MthCardLine)pto.m_EqtLine.Clone(), delegate(MthLevelInst _Inst)
		{
			_Inst.m_Pto = pto;
			MthCardGroupMult product = (MthCardGroupMult)_Inst.GetEqtLine().m_LeftSide.m_LEqtGroupElt[0].m_Value;
			RlRuleDistribute3 rule = new RlRuleDistribute3();
			Assert.True(rule.CanExecute(new MouseUtil.Evt(), product.m_LEqtGroupElt[_Factor].m_Value));
			// The slot texture is read from the private m_TexSlot after CanExecute, and only the
			// end of its name is checked.
			slot = ((Texture2D)typeof(RlRuleDistribute3).GetField("m_TexSlot", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(rule)).name;
			rule.Abort();
		});
		return slot;
	}

	// Turns the level's rules on as the level start does, then runs the named rule (the rule manager's
	// own instance) on the level's equation; returns the equation after it.
	static string ApplyLevelRule(MthLevelPto _Pto, string _Rule)
	{
		string result = null;
		WithLine((MthCardLine)_Pto.m_EqtLine.Clone(), delegate(MthLevelInst _Inst)
		{
			// All rules are disabled first, so only those in the level's rule list are active, and
			// the named rule has to be one of them.
			_Inst.m_RuleMgr.DisableAll();
			_Inst.m_RuleMgr.ApplyLRuleInfo(_Pto.m_LRule);
			Assert.True(_Inst.m_RuleMgr.IsRulesActivated(_Rule));
			MthCardLine eqt = _Inst.GetEqtLine();
			// TrySimplify takes the line by ref and must report that it changed something; the
			// printed result is read from eqt.
			Assert.True(_Inst.m_RuleMgr.FindRule(_Rule).TrySimplify(ref eqt, null));
			result = eqt.Print();
		});
		return result;
	}

	static bool IsWon(string _Left, string _Right)
	{
		MthCardLine line = new MthCardLine();
		line.m_LeftSide = MthCardDecoder.DecodeAdd(_Left);
		line.m_RightSide = MthCardDecoder.DecodeAdd(_Right);
		// Each side gets the line as its parent before the line is started.
		line.m_LeftSide.m_Parent = line.m_RightSide.m_Parent = line;
		bool won = false;
		// IsWon takes no line of its own; it works on the level instance that WithLine has just
		// made.
		WithLine(line, delegate { won = MthLevelFunc.IsWon(); });
		return won;
	}

	// The play scene's level instance without its screen: a root that is never woken holds the action
	// manager the rules queue their animations on, and the line is started as MthLevelInst.Start does.
	internal static void WithLine(MthCardLine _Line, Action<MthLevelInst> _Do)
	{
		MthLevelInst before = MthLevelInst.m_Instance;
		GameObject go = new GameObject("ScPlayBase");
		// The object is made inactive before the component is added, so Unity calls none of the
		// root's Awake or Start.
		go.SetActive(false);
		try
		{
			ScPlayBase root = go.AddComponent<ScPlayBase>();
			root.m_ActionMgr = new ActionMgr();
			MthLevelInst inst = new MthLevelInst(root);
			inst.m_EqtLineList.Start(_Line);
			_Do(inst);
		}
		finally
		{
			// The restore happens in finally, so even a failed assertion leaves the previous level
			// instance in place and no stray ScPlayBase object behind.
			MthLevelInst.m_Instance = before;
			UnityEngine.Object.DestroyImmediate(go);
		}
	}

	static Dictionary<string, string> ParseTranslation(string _Text)
	{
		// parse is a private static method; DoNotWrapExceptions lets its ArgumentException reach
		// the caller as it is, not wrapped in a TargetInvocationException.
		MethodInfo parse = typeof(TranslationParser).GetMethod("parse", BindingFlags.Static | BindingFlags.NonPublic);
		return (Dictionary<string, string>)parse.Invoke(null, BindingFlags.DoNotWrapExceptions, null, new object[] { _Text }, null);
	}
}
