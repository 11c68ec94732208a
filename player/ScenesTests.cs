// The scene stand-ins of the makers' two test scenes, built like those of Scenes.cs:
// - ScTest (no scene name in the code; registered under its class name): the solver test, which writes
//   ./Target/Test.csv at its start and lists the results (drawn by the code);
// - ScTest2: the recorded-solution test: chapter toggles, Start and Export (drawn by the code); the
//   levels are replayed in MathPlay, and ScVictory sends each chapter's end back to ScTest2.Next.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterTestScenes()
	{
		EngineHost.RegisterScene("ScTest", BuildTest);
		EngineHost.RegisterScene("ScTest2", BuildTest2);
	}

	static void BuildTest()
	{
		AddMainCamera();

		new GameObject("ScTest").AddComponent<ScTest>();
	}

	// Like Intro, ScTest2 loads the settings and wakes the managers itself but does not create the
	// managers prefab: the scene brings it.
	static void BuildTest2()
	{
		AddBootLoader();
		AddMainCamera();

		new GameObject("ScTest2").AddComponent<ScTest2>();
	}
}
