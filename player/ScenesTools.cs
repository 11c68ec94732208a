// The scene stand-ins of the expiry screen, of the classes whose scene name is not in the code (the
// engine's scenes held them; the names are those of jobs.md) and of the makers' tools, built like those
// of Scenes.cs.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterTools()
	{
		EngineHost.RegisterScene("ScGameExpired", BuildGameExpired);
		EngineHost.RegisterScene("IntroDream", BuildIntroDream);
		EngineHost.RegisterScene("ScreenShotMgr", BuildScreenShotMgr);
		EngineHost.RegisterScene("FPSCounter", BuildFPSCounter);
		EngineHost.RegisterScene("ScTestFacebook", delegate { new GameObject("ScTestFacebook").AddComponent<ScTestFacebook>(); });
		EngineHost.RegisterScene("TestMobileTexture", BuildTestMobileTexture);
	}

	// The game has stopped (ScIntro loads this past PrefMgr's stop date): the date, and no way out.
	static void BuildGameExpired()
	{
		AddMainCamera();

		new GameObject("ScGameExpired").AddComponent<ScGameExpired>();

		AddGUIText("StopDate", 412, 370, string.Empty);
	}

	// The Dream game's storyboard (ScIntroDream): seven frames, centred on the screen by the code, each
	// shown for 3 s, then the first level; the skip button in the bottom-right corner. Like Intro, it does
	// not create the managers: the scene brings them.
	static void BuildIntroDream()
	{
		AddBootLoader();
		AddMainCamera();

		ScIntroDream intro = new GameObject("ScIntroDream").AddComponent<ScIntroDream>();

		for (int i = 0; i < 7; i++)
		{
			AddGUITexture("storyboard" + i, 0, 0, 1024, 579, 1).transform.localPosition = new Vector3(0.5f, 0.5f, 1);
		}
		intro.m_ButSkip = AddGUITexture("ButSkip", 880, 20, 120, 64, 5);
	}

	// The screenshot tool: kept across scenes, it walks the screens itself (from Intro).
	static void BuildScreenShotMgr()
	{
		new GameObject("ScreenShotMgr").AddComponent<ScreenShotMgr>();
	}

	// Frames per second in the top-left corner (work builds only: the text stays empty otherwise).
	static void BuildFPSCounter()
	{
		AddMainCamera();

		AddGUIText("FPSCounter", 10, 10, string.Empty).AddComponent<FPSCounter>();
	}

	// The movie plugin's test: one button plays, pauses and resumes the movie.
	static void BuildTestMobileTexture()
	{
		AddMainCamera();

		GameObject go = new GameObject("TestMobileTexture");
		go.AddComponent<TestMobileTexture>();
		go.GetComponent<MobileMovieTexture>().Path = "IntroDream.mp4";
	}
}
