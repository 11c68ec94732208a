using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootReachesIntroWhichDrawsItsButtonsAndOpensOptions()
	{
		GameSession.Boot();

		Assert.Equal("Intro", Application.loadedLevelName);
		GameSession.Drawn("GUITexture ButCreateProfile");
		GameSession.Drawn("GUITexture ButSide");
		Rect options = GameSession.Drawn("Texture btnOptions").Rect;
		Assert.Empty(GameSession.m_Exceptions);

		GameSession.Click(options.center.x, options.center.y);
		GameSession.Frames(30);
		Assert.Equal("ScOption", Application.loadedLevelName);
	}
}
