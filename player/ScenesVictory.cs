// The scene stand-ins of the chapter-won and game-won screens, built like those of Scenes.cs:
// - ScVictory (ScWin1): the chapter's background, the halo and the dragon (the code sets their texture
//   and grows the dragon from the screen centre), the rate and share buttons (texts drawn below them);
// - ScVictoryAll (ScWinAll): the background, the halo, the rate and share buttons (the code adds one
//   dragon per chapter around the avatar).
using UnityEngine;

public static partial class Scenes
{
	static void RegisterVictory()
	{
		EngineHost.RegisterScene("ScVictory", BuildVictory);
		EngineHost.RegisterScene("ScVictoryAll", BuildVictoryAll);
	}

	static void BuildVictory()
	{
		AddMainCamera();

		new GameObject("ScWin1").AddComponent<ScWin1>();

		AddVictoryParts();
		// Centred: the code sets its inset around the screen centre.
		AddGUITexture("Dragon", 0, 0, 2, 2, 3).transform.localPosition = new Vector3(0.5f, 0.5f, 3);
	}

	static void BuildVictoryAll()
	{
		AddMainCamera();

		new GameObject("ScWinAll").AddComponent<ScWinAll>();

		AddVictoryParts();
	}

	// The background, the halo behind the dragons, and the rate and share buttons on the left.
	static void AddVictoryParts()
	{
		AddGUITexture("Background", 0, 0, 1024, 768, 0);
		AddGUITexture("Halo", 262, 134, 500, 500, 1);
		AddGUITexture("ButRate", 40, 300, 96, 96, 5);
		AddGUITexture("ButFacebook", 40, 160, 96, 96, 5);
	}
}
