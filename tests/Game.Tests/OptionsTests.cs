/*
 * Each test starts the player in a new process with a fresh data folder through PlayerRun.Run,
 * sends it a script of frames and clicks at screen coordinates, and checks what it prints. The
 * first test also reads the PlayerPrefs.txt that the run leaves in that folder, whose path comes
 * back through the out parameter.
 */
using System.IO;
using Xunit;

// Options, About, rating and sharing, run through the start as a user runs them.
public class OptionsTests
{
	[Fact]
	public void FrenchFlagTurnsTheMenusFrenchAndOptionsAreSavedAndBackReturnsWhereItCameFrom()
	{
		string data;
		// The click at 32 32 leaves Options, and the second show prints the screen it returns to.
		string output = PlayerRun.Run("frames 60; click 40 720; frames 30; click 537 166; frames 5; click 428 400; frames 5; "
			+ "click 308 460; frames 5; show; click 32 32; frames 40; show", out data);

		Assert.Contains("GUIText \"Langue\"", output);
		Assert.Contains("GUIText \"6\" @ 360,380", output);
		Assert.Contains("GUIText \"4\" @ 360,440", output);
		Assert.DoesNotContain("GUIText \"AppDB2\"", output);
		Assert.Contains("[scene] Intro\nscene Intro\n", output);
		Assert.Contains("Label \"Profils\"", output);
		Assert.DoesNotContain("[exception]", output);
		// Each line of the prefs file is a tag, a key and a value, separated by tabs.
		string prefs = File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt"));
		Assert.Contains("S\tLanguageName\tFrench", prefs);
		Assert.Contains("I\tMusicVol\t61", prefs);
		Assert.Contains("I\tSoundEffectVol\t41", prefs);
	}

	[Fact]
	public void AboutShowsCreditsAndVersionAndItsLinksAndShareOpenTheirAddresses()
	{
		string data;
		string output = PlayerRun.Run("frames 60; click 52 52; frames 30; show; click 160 568; frames 2; click 360 248; frames 2; "
			+ "click 32 32; frames 40", out data);

		Assert.Contains("[scene] ScAbout", output);
		Assert.Contains("Label \"version: AlgebraCards 2.0.2_20130712181642\"", output);
		Assert.Contains("Label \"Paul Durand\"", output);
		Assert.Contains("[Application] OpenURL: http://company.example/privacy\n", output);
		// The link and the redirect_uri values are expected percent-encoded inside the share URL.
		Assert.Contains("[Application] OpenURL: https://www.facebook.com/dialog/feed?app_id=FACEBOOK_APP_ID"
			+ "&link=http%3A%2F%2Fproduct.example%2F&picture=&name=&caption=&description="
			+ "&redirect_uri=http%3A%2F%2Fwww.product.example%2Ffbresponse.php\n", output);
		// EndsWith also checks that Intro is the last scene entered and that nothing is printed
		// after it.
		Assert.EndsWith("[scene] Intro\n", output);
		Assert.DoesNotContain("[exception]", output);
	}

	[Fact]
	public void RateOpensTheStoreOfEachPlatform()
	{
		string[] platforms = { "IPhonePlayer", "OSXPlayer", "Android" };
		// The entries match platforms by index, and Android's entry is an Intent call logged
		// through AndroidJavaObject rather than an OpenURL.
		string[] opened = {
			"[Application] OpenURL: itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=1000000001\n",
			"[Application] OpenURL: macappstore://itunes.apple.com/app/id1000000002\n",
			"[AndroidJavaObject] com.unity3d.player.UnityPlayer.currentActivity.startActivity(new android.content.Intent("
				+ "android.intent.action.VIEW, android.net.Uri.parse(market://details?id=com.example.algebracards)))\n" };
		for (int i = 0; i < platforms.Length; i++)
		{
			string data;
			// The platform becomes --platform, and each pass starts a new process with its own
			// data folder.
			string output = PlayerRun.Run("frames 60; click 52 52; frames 30; click 160 248; frames 2", out data, platforms[i]);

			Assert.Contains(opened[i], output);
			Assert.DoesNotContain("[exception]", output);
		}
	}
}
