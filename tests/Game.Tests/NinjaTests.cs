using UnityEngine;
using Xunit;

// The ninja tool and the level that teaches it (AppStore 8-4, x + 5 = 9 + 5, MthTutoNinja2Sides).
public class NinjaTests
{
	[Fact]
	public void OnTheNinjaLevelSwipingACardThenItsTwinTakesBothAwayAndWins()
	{
		// An ALLOPEN player with the AppStore design picks chapter 8, level 4, the ninja tool from the
		// bar, then swipes the left 5 and the right 5 fast and diagonally.
		string data;
		string output = PlayerRun.Run(PlayerRun.NewPlayer("ALLOPEN") + "; "
			+ "click 512 540; frames 120; drag 900 400 200 400 20; frames 60; drag 600 400 400 400 20; frames 60; "
			+ "click 496 380; frames 120; click 500 140; frames 200; click 50 648; frames 30; show; "
			+ "drag 185 335 265 275 3; frames 200; drag 685 335 765 275 3; frames 300; show", out data, _Prefs: "S\tLevelDesign\tAppStore\n");

		Assert.Contains("[GA] design Level:AppStore/Chapter08/11:Start", output);
		Assert.Contains("Texture tex=ToolNinjaOn @ 10,608,80,80", output);
		Assert.Contains("Level:AppStore/Chapter08/11:NbMoves = 2", output);
		Assert.Contains("Level:AppStore/Chapter08/11:NbStars = 3", output);
		Assert.Contains("GUITexture \"EtoileM3_3\"", output);
		Assert.DoesNotContain("[exception]", output);
	}

	[Fact]
	public void ASlowOrStraightDragAcrossACardLeavesTheEquationAsItWas()
	{
		GameSession.Boot();
		MthLevelPto pto = null;
		LevelDataTests.InDesign("AppStore", delegate { pto = LevelDataTests.Level(7, "11"); });
		RuleTests.WithLine((MthCardLine)pto.m_EqtLine.Clone(), delegate(MthLevelInst _Inst)
		{
			_Inst.m_RuleMgr.DisableAll();
			_Inst.m_RuleMgr.ApplyLRuleInfo(pto.m_LRule);
			RlRuleNinja2Sides ninja = ((RlToolNinja)_Inst.m_RuleMgr.m_ToolMgr.GetTool("RlToolNinja")).m_RuleNinja;
			Assert.True(ninja.IsActive());
			MthCardBase five = ((MthCardGroupAdd)_Inst.GetEqtLine().m_LeftSide).m_LEqtGroupElt[1].m_Value;
			// The play scene's root makes its mouse reader at its start, which sets the swipe length.
			new MouseUtil();

			// Fast but straight across, then diagonal but over two seconds.
			Assert.False(DragAcross(ninja, five, new Vector2(180, 320), new Vector2(270, 320), 0));
			Assert.False(DragAcross(ninja, five, new Vector2(185, 335), new Vector2(265, 275), 2));
			Assert.False(RlRuleNinja2Sides.m_IsFirstCardSwiped);
			Assert.Equal("x+5=9+5", _Inst.GetEqtLine().Print());
		});
	}

	// A drag of the card from _From to _To that began _Seconds ago, ended as the rule manager ends it:
	// the rule takes the card, then the drag end, then the rule is aborted for the next drag. A swipe
	// the rule accepts goes on to refresh the board, which this instance without a screen lacks.
	static bool DragAcross(RlRuleNinja2Sides _Rule, MthCardBase _Card, Vector2 _From, Vector2 _To, float _Seconds)
	{
		MouseUtil.Evt evt = new MouseUtil.Evt();
		evt.m_StartPos = _From;
		evt.m_Pos = _To;
		evt.m_Time = Time.time - _Seconds;
		Assert.True(_Rule.CanExecute(evt, _Card));
		bool executed = _Rule.ExecuteDragEnd(evt, _Card);
		_Rule.Abort();
		return executed;
	}
}
